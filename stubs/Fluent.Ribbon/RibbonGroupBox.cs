// Stand-in for Fluent.RibbonGroupBox: a group box laying out its controls in a row. A ComboBox
// or TextBox of this library is shown under a label holding its Header.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace Fluent
{
    [ContentProperty("Items")]
    public class RibbonGroupBox : GroupBox
    {
        public RibbonGroupBox()
        {
            Margin = new Thickness(2, 0, 2, 0);
            WrapPanel panel = new WrapPanel();
            Content = panel;
            Items = new GroupItems(panel);
        }

        public Collection<UIElement> Items { get; }

        /// <summary>
        /// Keeps the panel's children in step with the items, each item in its shown form.
        /// </summary>
        private class GroupItems : Collection<UIElement>
        {
            private readonly WrapPanel panel;

            public GroupItems(WrapPanel panel)
            {
                this.panel = panel;
            }

            protected override void InsertItem(int index, UIElement item)
            {
                base.InsertItem(index, item);
                panel.Children.Insert(index, Shown(item));
            }

            protected override void SetItem(int index, UIElement item)
            {
                base.SetItem(index, item);
                panel.Children.RemoveAt(index);
                panel.Children.Insert(index, Shown(item));
            }

            protected override void RemoveItem(int index)
            {
                base.RemoveItem(index);
                panel.Children.RemoveAt(index);
            }

            protected override void ClearItems()
            {
                base.ClearItems();
                panel.Children.Clear();
            }

            /// <summary>
            /// The item itself, or for a ComboBox or TextBox a panel with a label bound to its
            /// Header above it (the item is added before XAML sets its Header).
            /// </summary>
            private static UIElement Shown(UIElement item)
            {
                FrameworkElement element = item as FrameworkElement;
                DependencyProperty header = item is ComboBox ? ComboBox.HeaderProperty : item is TextBox ? TextBox.HeaderProperty : null;
                if (header == null)
                {
                    if (element != null)
                    {
                        element.Margin = new Thickness(3);
                        element.VerticalAlignment = VerticalAlignment.Center;
                    }
                    return item;
                }

                TextBlock label = new TextBlock();
                label.SetBinding(TextBlock.TextProperty, new Binding { Path = new PropertyPath(header), Source = item });
                element.MinWidth = 140;
                StackPanel labelled = new StackPanel { Margin = new Thickness(3) };
                labelled.Children.Add(label);
                labelled.Children.Add(item);
                return labelled;
            }
        }
    }
}

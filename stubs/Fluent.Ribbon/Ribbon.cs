// Stand-in for Fluent.Ribbon, Fluent.Backstage and Fluent.BackstageTabControl. The ribbon is a
// strip with a «Файл» button that drops down the backstage (Menu) and the ToolBarItems on the
// right, over a tab control holding the RibbonTabItem children.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace Fluent
{
    [ContentProperty("Tabs")]
    public class Ribbon : ContentControl
    {
        private readonly TabControl tabs = new TabControl();
        private readonly StackPanel toolBar = new StackPanel { Orientation = Orientation.Horizontal };
        private readonly ToggleButton menuButton = new ToggleButton { Content = "Файл", Padding = new Thickness(12, 2, 12, 2) };
        private readonly Border menuBorder = new Border
        {
            Background = SystemColors.WindowBrush,
            BorderBrush = Brushes.Gray,
            BorderThickness = new Thickness(1),
            Padding = new Thickness(4)
        };
        private readonly Popup menuPopup = new Popup { StaysOpen = false, Placement = PlacementMode.Bottom };

        public Ribbon()
        {
            menuPopup.PlacementTarget = menuButton;
            menuPopup.Child = menuBorder;
            menuPopup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = menuButton, Mode = BindingMode.TwoWay });
            // While the menu is open, a click on its button only closes it (the click outside
            // the popup does), instead of closing and opening it again.
            menuPopup.Opened += (s, e) => menuButton.IsHitTestVisible = false;
            menuPopup.Closed += (s, e) => menuButton.IsHitTestVisible = true;
            // A command chosen in the menu closes it.
            menuBorder.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => menuPopup.IsOpen = false));

            DockPanel header = new DockPanel { LastChildFill = false };
            header.Children.Add(menuButton);
            header.Children.Add(menuPopup);
            DockPanel.SetDock(toolBar, Dock.Right);
            header.Children.Add(toolBar);

            DockPanel root = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            root.Children.Add(header);
            root.Children.Add(tabs);
            Content = root;
        }

        public UIElement Menu
        {
            get { return menuBorder.Child; }
            set { menuBorder.Child = value; }
        }

        public UIElementCollection ToolBarItems
        {
            get { return toolBar.Children; }
        }

        public ItemCollection Tabs
        {
            get { return tabs.Items; }
        }
    }

    public class Backstage : ContentControl
    {
    }

    public class BackstageTabControl : ItemsControl
    {
        public BackstageTabControl()
        {
            MinWidth = 180;
        }
    }
}

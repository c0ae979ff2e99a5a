// Stand-in for the Fluent.Ribbon controls Button, CheckBox, ComboBox and TextBox: the WPF
// controls with a Header. Button and CheckBox show the header as their content while no
// other content is set; RibbonGroupBox shows it as a label over a ComboBox or TextBox.
using System.Windows;

namespace Fluent
{
    /// <summary>
    /// Size is a plain property that nothing in these classes reads, so a button looks the same at
    /// Large, Middle or Small. In Fluent.Ribbon the size changes the button's layout.
    /// </summary>
    public enum RibbonControlSize
    {
        Large,
        Middle,
        Small
    }

    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(Button), new PropertyMetadata(null, OnHeaderChanged));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public Button()
        {
            Padding = new Thickness(8, 3, 8, 3);
        }

        public RibbonControlSize Size { get; set; }

        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ShowHeaderAsContent((System.Windows.Controls.ContentControl)d, e);
        }

        internal static void ShowHeaderAsContent(System.Windows.Controls.ContentControl control, DependencyPropertyChangedEventArgs e)
        {
            if (control.Content == null || Equals(control.Content, e.OldValue))
            {
                control.Content = e.NewValue;
            }
        }
    }

    public class CheckBox : System.Windows.Controls.CheckBox
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(CheckBox), new PropertyMetadata(null, OnHeaderChanged));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        private static void OnHeaderChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Button.ShowHeaderAsContent((System.Windows.Controls.ContentControl)d, e);
        }
    }

    public class ComboBox : System.Windows.Controls.ComboBox
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(ComboBox));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }

    public class TextBox : System.Windows.Controls.TextBox
    {
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
            "Header", typeof(object), typeof(TextBox));

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }
    }
}

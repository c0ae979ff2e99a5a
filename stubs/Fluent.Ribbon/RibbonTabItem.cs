// Stand-in for Fluent.RibbonTabItem: a tab of the ribbon showing its groups side by side.
// Selecting the tab, by a click or through IsSelected, raises RequestBringIntoView on it once.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Fluent
{
    [ContentProperty("Groups")]
    public class RibbonTabItem : TabItem
    {
        private readonly WrapPanel groups = new WrapPanel { Margin = new Thickness(2) };
        private bool focusing;

        static RibbonTabItem()
        {
            // WPF also raises RequestBringIntoView when the tab takes keyboard focus, right after
            // a click selected it; that second one is stopped here, before the tab's handlers.
            EventManager.RegisterClassHandler(typeof(RibbonTabItem), RequestBringIntoViewEvent,
                new RequestBringIntoViewEventHandler((s, e) => e.Handled |= ((RibbonTabItem)s).focusing));
        }

        public RibbonTabItem()
        {
            Content = groups;
        }

        public UIElementCollection Groups
        {
            get { return groups.Children; }
        }

        protected override void OnSelected(RoutedEventArgs e)
        {
            base.OnSelected(e);
            BringIntoView();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            focusing = true;
            try
            {
                base.OnGotFocus(e);
            }
            finally
            {
                focusing = false;
            }
        }
    }
}

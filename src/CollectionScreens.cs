/*
 * Keeps a list of screens, each paired with its ribbon tab and a string id, and shows one screen
 * at a time by id. addScreen appends to three parallel lists, so position i in screens, ids and
 * tabItems always refers to the same entry. showById finds the matching entry, hides every screen
 * before revealing it, selects its tab and records the id in selectedId. Only selectedTabItem and
 * selectedId take part in serialization.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Runtime.Serialization.Formatters.Binary;

using Fluent;


namespace RoadApp
{
    [Serializable]
    public class CollectionScreens
    {
        /// <summary>
        /// The three lists are excluded from serialization because they hold live WPF controls.
        /// </summary>
        [NonSerialized]
        List<ScrollViewer> screens;
        [NonSerialized]
        List<string> ids;
        [NonSerialized]
        List<RibbonTabItem> tabItems;

        int selectedTabItem = 0;
        
        public string selectedId = "common";

        public CollectionScreens()
        {
            screens = new List<ScrollViewer>();
            ids = new List<string>();
            tabItems = new List<RibbonTabItem>();

        }
        public void addScreen(ScrollViewer sv, RibbonTabItem tabItem, string id)
        {
            screens.Add(sv);
            ids.Add(id);
            tabItems.Add(tabItem);
        }
        private void TabItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            
        }
        /// <summary>
        /// Walks the lists with a shared counter, so the lambda can reach ids[i] and tabItems[i]
        /// beside each screen. An unknown id changes nothing. With a duplicate id, every match is
        /// handled in turn, so the last match stays visible and selectedId still equals id.
        /// </summary>
        public void showById(string id)
        {
            int i = 0;
            screens.ForEach((sv) =>
            {
                

                if (ids[i] == id)
                {
                    // The screen is already visible when its id is selected again, so hiding and
                    // re-showing is skipped.
                    if (sv.Visibility != Visibility.Visible)
                    {
                        hideAll();
                        sv.Visibility = Visibility.Visible;
                    }

                    tabItems[i].IsSelected = true;
                    
                    selectedId = id;
                }
                i++;
            });
        }
        public void hideAll()
        {
            screens.ForEach((sv) =>
            {
                sv.Visibility = Visibility.Hidden;
            });

        }
    }

}

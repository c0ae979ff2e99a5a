/*
 * A series with a display name and description, holding bars in an observable collection that
 * bound views can track.
 */
using System.Collections.ObjectModel;
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;


namespace RoadApp
{
    public class SeriesData
    {
        public string SeriesDisplayName { get; set; }
        public string SeriesDescription { get; set; }
        public ObservableCollection<NdsComparisonBar> Items { get; set; }
    }
}

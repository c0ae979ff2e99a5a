// Stand-in for Fluent.ColorGallery: only the shared list of recent colours.
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Fluent
{
    public static class ColorGallery
    {
        public static ObservableCollection<Color> RecentColors { get; } = new ObservableCollection<Color>();
    }
}

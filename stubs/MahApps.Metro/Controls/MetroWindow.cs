// Stand-in for MahApps.Metro.Controls.MetroWindow: a plain WPF window.
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}

// Stand-in for MahApps.Metro.Controls.MetroContentControl: a plain content control.
using System.Windows.Controls;

namespace MahApps.Metro.Controls
{
    public class MetroContentControl : ContentControl
    {
    }
}

using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Behaviours;
using MahApps.Metro.Actions;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Xml.Serialization;
using De.TorstenMandelkow.MetroChart;

namespace RoadApp

{
    public partial class UserVariant : MetroContentControl
    {
        public UserVariant()
        {
            // InitializeComponent builds the layout from UserVariant.xaml; the named grids,
            // splitters and report boxes exist as fields only after this call.
            InitializeComponent();
        }
    }
}

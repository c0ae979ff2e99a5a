/*
 * Code-behind for a MahApps Metro content control whose constructor only loads its XAML layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Xml.Serialization;

namespace RoadApp

{
    public partial class UserVariant : MetroContentControl
    {
        public UserVariant()
        {
            InitializeComponent();
        }
    }
}

/*
 * Start dialog that offers two choices, opening a saved project or creating a new one. Both
 * actions are forwarded to the MainWindow passed to the constructor, which the dialog keeps for
 * its whole lifetime.
 */
using MahApps.Metro.Controls;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;
using MahApps.Metro.Controls.Dialogs;

namespace RoadApp
{
    /// <summary>
    /// Логика взаимодействия для MainWindowProjectIO.xaml
    /// </summary>
    public partial class MainWindowProjectIO : MetroWindow
    {

        MainWindow context;

        public MainWindowProjectIO(MainWindow c)
        {
            context = c;
            InitializeComponent();
            
        }

        private void btnOpenProject_Click(object sender, RoutedEventArgs e)
        {
            // projectOpenFromFile closes this dialog (startWindow) once a project is opened.
            context.projectOpenFromFile();
        }

        private void btnCreateNewProject_Click(object sender, RoutedEventArgs e)
        {
            context.projectCreateNew();
            // On the create path the dialog closes itself here, because projectCreateNew is not
            // shown to close it.
            this.Close();
        }

        
    }
}

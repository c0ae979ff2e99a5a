using System.Linq;
using System.Windows;

namespace RoadApp
{
    /// <summary>
    /// The program starts at the licence window. Its constructor opens MainWindow and closes
    /// itself when Key.lic holds a valid key; otherwise it stays open to take a key.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            Registration registration = new Registration();
            // A window closed before it was shown leaves the application's window list.
            if (Windows.OfType<Registration>().Contains(registration))
            {
                registration.Show();
            }
            else if (Windows.Count == 0)
            {
                Shutdown();
            }
        }
    }
}

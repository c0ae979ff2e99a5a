/*
 * Gates the app behind a license file named Key.lic in the application directory. The constructor
 * loads and checks that file against this computer's id, opens MainWindow and closes itself when
 * the license holds. When the license does not hold, the registration form is shown. The OK button
 * checks a typed key, writes the license file and then opens MainWindow. Window_Loaded fills the
 * product id box with the computer id that the key is checked against.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace RoadApp
{
    /// <summary>
    /// Логика взаимодействия для Registration.xaml
    /// </summary>
    public partial class Registration : MetroWindow
    {
        /// <summary>
        /// Set to true only after a key has been installed through the OK button.
        /// </summary>
        public bool Флаг = false;
        private string getComputerId = string.Empty;

        const int ProductCode = 1;
        public Registration()
        {
            this.getComputerId = FoxLearn.License.ComputerInfo.GetComputerId();
            FoxLearn.License.KeyManager k = new FoxLearn.License.KeyManager(this.getComputerId);
            FoxLearn.License.LicenseInfo license = new FoxLearn.License.LicenseInfo();
            // The path is built from the base directory, so the license is read from beside the
            // executable whatever the current directory is.
            int _errorCode = k.LoadSuretyFile(string.Format(@"{0}\Key.lic", AppDomain.CurrentDomain.BaseDirectory), ref license);
            // An error code of -1 skips the whole check and falls through to the registration
            // form.
            if (_errorCode != -1)
            {
                string productKey = license.ProductKey;
                if (k.ValidKey(ref productKey))
                {
                    FoxLearn.License.KeyValuesClass pk = new FoxLearn.License.KeyValuesClass();
                    if (k.DisassembleKey(productKey, ref pk))
                    {
                        if (pk.Type == FoxLearn.License.LicenseType.TRIAL)
                        {
                            // The license counts as expired when zero or fewer whole days remain:
                            // an expiration date equal to today gives 0 days and is rejected.
                            if ((pk.Expiration - DateTime.Now.Date).Days <= 0)
                            {
                                MessageBox.Show("Лицензия истекла."
        , "Сообщение", MessageBoxButton.OK, MessageBoxImage.Information);
                                this.Close();
                            }
                            else
                            {
                                MainWindow w = new MainWindow();
                                w.Show();
                                this.Close();
                            }
                        }
                        else
                        {
                            MainWindow w = new MainWindow();
                            w.Show();
                            this.Close();
                        }
                    }
                }
            }

            // Reached after every branch, including the ones that have already opened MainWindow
            // and closed this one.
            this.InitializeComponent();
        }

        /// <summary>
        /// The key manager is seeded from the product id text box, which Window_Loaded fills with
        /// the computer id. A key that validates but cannot be disassembled leaves the window open
        /// with no message.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            FoxLearn.License.KeyManager k = new FoxLearn.License.KeyManager(txtBoxProductID.Text);
            string productKey = txtBoxProductKey.Text;
            if (k.ValidKey(ref productKey))
            {
                FoxLearn.License.KeyValuesClass pk = new FoxLearn.License.KeyValuesClass();
                if (k.DisassembleKey(productKey, ref pk))
                {
                    FoxLearn.License.LicenseInfo license = new FoxLearn.License.LicenseInfo();
                    license.ProductKey = productKey;
                    license.FullName = "ForLearn"; ;
                    // Only trial licenses store an expiration day, month and year.
                    if (pk.Type == FoxLearn.License.LicenseType.TRIAL)
                    {
                        license.Day = pk.Expiration.Day;
                        license.Month = pk.Expiration.Month;
                        license.Year = pk.Expiration.Year;
                    }

                    k.SaveSuretyFile(string.Format(@"{0}\Key.lic", AppDomain.CurrentDomain.BaseDirectory), license);
                    MessageBox.Show("Лицензия успешно установлена."
        , "Сообщение", MessageBoxButton.OK, MessageBoxImage.Information);
                    Флаг = true;
                    MainWindow w = new MainWindow();
                    w.Show();
                    this.Close();
                }

            }
            else
            {
                // An invalid key closes the window instead of letting the user try again.
                MessageBox.Show("Неверно указан ключ продукта."
        , "Сообщение", MessageBoxButton.OK, MessageBoxImage.Information);
                this.Close();
            }

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            txtBoxProductID.Text = getComputerId;

        }
    }
}

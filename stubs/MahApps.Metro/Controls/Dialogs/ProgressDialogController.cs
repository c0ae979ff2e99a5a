// Stand-in for MahApps.Metro.Controls.Dialogs.ProgressDialogController: drives a small window
// with a title, a message and a progress bar. Its members may be called from any thread.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MahApps.Metro.Controls.Dialogs
{
    public class ProgressDialogController
    {
        private readonly Window owner;
        private readonly Window dialog;
        private readonly ProgressBar bar = new ProgressBar { Height = 20, Margin = new Thickness(0, 10, 0, 0) };
        private double minimum;
        private double maximum = 1;
        private double value;
        private int updatePending;
        private bool closing;

        internal ProgressDialogController(Window owner, string title, string message)
        {
            this.owner = owner;
            StackPanel panel = new StackPanel { Margin = new Thickness(15) };
            panel.Children.Add(new TextBlock { Text = title, FontSize = 16, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(new TextBlock { Text = message, Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap });
            panel.Children.Add(bar);
            dialog = new Window
            {
                Title = title,
                Content = panel,
                Width = 500,
                SizeToContent = SizeToContent.Height,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                WindowStartupLocation = owner.IsLoaded ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen
            };
            if (owner.IsLoaded)
            {
                dialog.Owner = owner;
            }
            // The user cannot close the window; only CloseAsync does.
            dialog.Closing += (s, e) => e.Cancel = !closing;
            owner.IsEnabled = false;
            dialog.Show();
        }

        public double Minimum
        {
            get { return minimum; }
            set { minimum = value; ScheduleUpdate(); }
        }

        public double Maximum
        {
            get { return maximum; }
            set { maximum = value; ScheduleUpdate(); }
        }

        public void SetProgress(double value)
        {
            this.value = value;
            ScheduleUpdate();
        }

        public Task CloseAsync()
        {
            return dialog.Dispatcher.InvokeAsync(() =>
            {
                closing = true;
                owner.IsEnabled = true;
                dialog.Close();
                owner.Activate();
            }).Task;
        }

        /// <summary>
        /// Posts one update of the bar to the dialog's thread; calls made before it runs are
        /// folded into it, so a fast worker does not flood the dispatcher.
        /// </summary>
        private void ScheduleUpdate()
        {
            if (Interlocked.Exchange(ref updatePending, 1) == 0)
            {
                dialog.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
                {
                    Interlocked.Exchange(ref updatePending, 0);
                    bar.Minimum = minimum;
                    bar.Maximum = maximum;
                    bar.Value = value;
                }));
            }
        }
    }
}

// Stand-in for MahApps.Metro.Controls.Dialogs.DialogManager: shows messages as WPF message
// boxes owned by the window and progress in a small window owned by it.
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    public enum MessageDialogResult
    {
        Affirmative,
        Negative
    }

    public static class DialogManager
    {
        /// <summary>
        /// Shows the message once the caller has returned to the window's dispatcher; the task
        /// ends when the user closes it. OK is Affirmative, Cancel or closing is Negative.
        /// </summary>
        public static async Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative)
        {
            MessageBoxButton buttons = style == MessageDialogStyle.AffirmativeAndNegative ? MessageBoxButton.OKCancel : MessageBoxButton.OK;
            MessageBoxResult result = await window.Dispatcher.InvokeAsync(() => MessageBox.Show(window, message, title, buttons));
            return result == MessageBoxResult.OK ? MessageDialogResult.Affirmative : MessageDialogResult.Negative;
        }

        /// <summary>
        /// Opens the progress window over the given window, which stays disabled until the
        /// controller is closed.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message)
        {
            return window.Dispatcher.InvokeAsync(() => new ProgressDialogController(window, title, message)).Task;
        }
    }
}

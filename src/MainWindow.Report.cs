/*
 * Asks for a .docx path on the UI thread, writes the report with WordReport.Save on the calling
 * thread, and then shows either a success message or the exception's message through the window's
 * dialogs.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace RoadApp
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Runs on its own thread (btnSaveReportWord_Click): the file dialog and the messages are
        /// reached through the window's Dispatcher.
        /// </summary>
        private void p_save_to_word()
        {
            string path = null;
            // Dispatcher.Invoke blocks until the dialog closes, so path is already set, or still
            // null, when the check below runs.
            Dispatcher.Invoke(() =>
            {
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
                saveFileDialog.Filter = "Документ Word (*.docx)|*.docx";
                saveFileDialog.FileName = "Отчет - " + summary.ObjectName + ".docx";
                if (saveFileDialog.ShowDialog(this) == true) path = saveFileDialog.FileName;
            });
            // A cancelled dialog leaves path null, so nothing is written and no message appears.
            if (path == null) return;

            try
            {
                WordReport.Save(summary, path);
                Dispatcher.Invoke(() => DialogManager.ShowMessageAsync(this, "Отчет сохранен", "Отчет сохранен в файл " + path));
            }
            catch (System.Exception ex)
            {
                // Any exception from Save ends up here, and only its Message is shown to the user.
                Dispatcher.Invoke(() => DialogManager.ShowMessageAsync(this, "Произошла ошибка при сохранении отчета", ex.Message));
            }
        }
    }
}

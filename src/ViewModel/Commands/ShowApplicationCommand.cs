/*
 * Restores the main window from the tray: its taskbar entry comes back, the tray icon is hidden,
 * and the window gets focus.
 */
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    /// <summary>
    /// Brings the window back from the tray: the reverse of MinimizeToTrayApplicationCommand.
    /// </summary>
    public class ShowApplicationCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            View.Windows.MainWindow window = (View.Windows.MainWindow)System.Windows.Application.Current.MainWindow;
            window.ShowInTaskbar = true;
            window.Notify.Visibility = System.Windows.Visibility.Collapsed;
            // Normal undoes a minimized state; Activate then brings the window to the front.
            window.WindowState = System.Windows.WindowState.Normal;
            window.Activate();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

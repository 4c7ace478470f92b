/*
 * Minimizes the main window into the tray: the window is minimized and hidden from the taskbar,
 * and the tray icon is made visible. The visible tray icon also lets new messages show balloon
 * tips. The command is disabled while the window is minimized.
 */
using System;
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class MinimizeToTrayApplicationCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
            ((View.Windows.MainWindow)System.Windows.Application.Current.MainWindow).Notify.Visibility = System.Windows.Visibility.Visible;
            ((View.Windows.MainWindow)System.Windows.Application.Current.MainWindow).ShowInTaskbar = false;
            
            // This makes CommandManager query CanExecute again now, which disables both minimize
            // commands until the window leaves the minimized state.
            CommandManager.InvalidateRequerySuggested();
        }

        public bool CanExecute(object parameter)
        {
            return !(System.Windows.Application.Current.MainWindow.WindowState == System.Windows.WindowState.Minimized);
        }

        /// <summary>
        /// Follows the CommandManager, so the buttons are queried again once the window is back.
        /// </summary>
        public event System.EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion
    }
}

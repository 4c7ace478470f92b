/*
 * Minimizes the main window to the taskbar: the window is minimized, the tray icon hidden and the
 * taskbar button shown. The command is disabled while the window is minimized.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class MinimizeApplicationCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.WindowState.Minimized;
            ((View.Windows.MainWindow)System.Windows.Application.Current.MainWindow).Notify.Visibility = System.Windows.Visibility.Collapsed;
            ((View.Windows.MainWindow)System.Windows.Application.Current.MainWindow).ShowInTaskbar = true;
            // This makes CommandManager query CanExecute again at once, so buttons bound to this
            // command and the tray command become disabled now that the window is minimized.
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

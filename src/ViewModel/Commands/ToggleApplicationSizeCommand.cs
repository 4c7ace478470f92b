/*
 * Switches the main window between maximized and normal size. The command is always enabled.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class ToggleApplicationSizeCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            Console.WriteLine("sss");
            // Any state other than Maximized, including Minimized, switches to Maximized.
            System.Windows.Application.Current.MainWindow.WindowState = System.Windows.Application.Current.MainWindow.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            // Raising CanExecuteChanged makes bound controls query CanExecute again after the
            // change.
            if (this.CanExecuteChanged != null)
            {
                this.CanExecuteChanged(this, System.EventArgs.Empty);
            }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

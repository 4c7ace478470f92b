using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class CloseApplicationCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// Removes the tray icon first, so none is left behind, then ends the program.
        /// </summary>
        public void Execute(object parameter)
        {
            ((View.Windows.MainWindow)System.Windows.Application.Current.MainWindow).Notify.Dispose();
            System.Windows.Application.Current.Shutdown();
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

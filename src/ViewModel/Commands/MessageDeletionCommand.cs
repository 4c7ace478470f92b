/*
 * Deletes a Message passed as the command parameter through the main view model's DBWrapper. The
 * command always reports itself as executable.
 */
using System;
using Send2Phone.Model;
using Send2Phone.ViewModel;
using Send2Phone.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Send2Phone.ViewModel.Commands
{
    public class MessageDeletionCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // Invoke blocks the caller until the deletion has run on the UI thread. Background
            // priority lets pending input and rendering go first.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                // If the parameter is not a Message, this cast throws inside the dispatched
                // action.
                Message message = (Message)parameter;
                mainViewModel.DBWrapper.DeleteMessage(message);
                
            }), DispatcherPriority.Background);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

/*
 * Deletes the chat of the Phone passed as the command parameter by handing it to the main view
 * model's DBWrapper. The command is always enabled.
 */
using System;
using Send2Phone.Model;
using Send2Phone.ViewModel;
using Send2Phone.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class ChatDeletionCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // This runs on the calling thread without going through the dispatcher. The view model
            // is found through the main window's DataContext.
            MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
            Phone phone = (Phone)parameter;
            mainViewModel.DBWrapper.DeleteChat(phone);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

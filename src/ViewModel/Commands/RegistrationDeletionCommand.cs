/*
 * Deletes the registration of the Phone passed as the parameter through the main view model's
 * DBWrapper. The command is always enabled.
 */
using System;
using System.Windows.Input;

using Send2Phone.ViewModel.ViewModels;
using System.Windows;
using System.Windows.Threading;
using Send2Phone.Model;

namespace Send2Phone.ViewModel.Commands
{
    public class RegistrationDeletionCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // The caller blocks until the deletion has run on the UI thread at Background
            // priority. A parameter that is not a Phone makes the cast inside throw.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                Phone phone = (Phone)parameter;
                mainViewModel.DBWrapper.DeleteRegistration(phone);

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

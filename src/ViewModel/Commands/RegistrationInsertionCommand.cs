/*
 * Completes a pairing on the UI thread and then switches the page, for a REGISTER task that may
 * arrive on the socket's thread.
 */
using Send2Phone.Helper;
using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Send2Phone.ViewModel.Commands
{
    public class RegistrationInsertionCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// The parameter is the REGISTER task: its phone is stored, listed and the device list
        /// is shown.
        /// </summary>
        public void Execute(object parameter)
        {
            // Invoke waits until the work has run, so the phone is added to the bound collection
            // on the UI thread before the page change below.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                Model.Task task = (Model.Task)parameter;
                // The task's time becomes the pairing date, which DetailsWindow reads as Unix
                // seconds.
                Phone phone = new Phone(task.id, task.computer_id, task.phone_id, task.computer_name, task.phone_name, task.time, new ObservableCollection<Message>());
                // Storing comes first, so an insert that throws leaves the list unchanged.
                mainViewModel.DBWrapper.InsertRegistration(phone);
                mainViewModel.DevicesViewModel.Phones.Add(phone);
            }), DispatcherPriority.Background);
            CommandHelper.ViewChanged.Execute(ViewModels.View.Devices);
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

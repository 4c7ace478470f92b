/*
 * Renames one side of a registration from a Model.Task and passes the rebuilt Phone to DBWrapper
 * and DevicesViewModel on the UI thread.
 */
using Send2Phone.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Send2Phone.ViewModel.ViewModels;

namespace Send2Phone.ViewModel.Commands
{
    public class RegistrationUpdateCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                Send2Phone.Model.Task task = (Send2Phone.Model.Task)parameter;
                string phoneName = task.phone_name;
                string computerName = task.computer_name;
                // task.message carries the new name for the side that did not send the task. If
                // the phone sent it, the computer name changes; otherwise the phone name changes.
                // The other name is kept as given in the task.
                if (task.from.Equals(task.phone_id))
                {
                    computerName = task.message;
                }
                else
                {
                    phoneName = task.message;
                }
                // The rebuilt Phone starts with an empty message collection and takes its ids and
                // time from the task.
                Phone p = new Phone(task.id, task.computer_id, task.phone_id, computerName, phoneName, task.time, new ObservableCollection<Message>());
                mainViewModel.DBWrapper.UpdateRegistration(p);
                mainViewModel.DevicesViewModel.UpdatePhone(p);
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

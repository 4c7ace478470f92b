using Send2Phone.ViewModel.ViewModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace Send2Phone.ViewModel.Commands
{
    public class ViewChangedCommand : ICommand
    {
        #region ICommand Members

        /// <summary>
        /// The parameter is the View to show. Runs on the UI thread, as the socket's handlers
        /// call it from their own thread.
        /// </summary>
        public void Execute(object parameter)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                mainViewModel.ChangeView((ViewModels.View)parameter);
            }));
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

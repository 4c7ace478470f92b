/*
 * Gives every view model one way to raise PropertyChanged by property name; nothing is raised
 * without subscribers.
 */
using System.ComponentModel;

namespace Send2Phone.ViewModel.ViewModels
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}

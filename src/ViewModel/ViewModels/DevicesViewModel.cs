/*
 * Keeps the paired phones and the selected one, applies message and phone changes to the matching
 * in-memory entries, and sends deletions to storage through CommandHelper.
 */
using Send2Phone.Helper;
using Send2Phone.Model;
using System.Collections.ObjectModel;
using System.Linq;

namespace Send2Phone.ViewModel.ViewModels
{
    public class DevicesViewModel : ViewModelBase
    {
        private ObservableCollection<Phone> phones = new ObservableCollection<Phone>();
        private Phone selectedItem;

        public ObservableCollection<Phone> Phones
        {
            get { return phones; }
            set { phones = value; OnPropertyChanged("Phones"); }
        }

        public Phone SelectedItem
        {
            get { return selectedItem; }
            set { selectedItem = value; OnPropertyChanged("SelectedItem"); }
        }

        public void AddMessage(Message message)
        {
            // A message goes to the phone whose phone_id equals its senderName; one that matches
            // no phone is dropped.
            Phone phone = Phones.FirstOrDefault(p => p.phone_id == message.senderName);
            if (phone != null)
                phone.Entries.Add(message);
        }

        public void UpdateMessage(Message message)
        {
            // ToList takes a snapshot first; each entry with the same id, in any phone, gets the
            // new progress, loading flag, time and path, while text and type stay.
            foreach (Message entry in Phones.SelectMany(p => p.Entries).Where(m => m.id == message.id).ToList())
            {
                entry.Progress = message.Progress;
                entry.IsLoading = message.IsLoading;
                entry.Timestamp = message.Timestamp;
                entry.Path = message.Path;
            }
        }

        public void UpdatePhone(Phone phone)
        {
            // Only the two names are copied to every listed phone with the same id.
            foreach (Phone listed in Phones.Where(p => p.id == phone.id))
            {
                listed.ComputerName = phone.ComputerName;
                listed.PhoneName = phone.PhoneName;
            }
        }

        public void removeSelectedPhone()
        {
            // The selection is read first because it is cleared at the end; registration and chat
            // leave storage before the phone leaves the list.
            Phone phone = SelectedItem;
            CommandHelper.DeleteRegistration.Execute(phone);
            CommandHelper.DeleteChat.Execute(phone);
            Phones.Remove(phone);
            SelectedItem = null;
        }

        public void removeSelectedMessage(Message message)
        {
            CommandHelper.DeleteMessage.Execute(message);
            // The message is removed from every phone's list, as the caller does not say which
            // phone owns it.
            foreach (Phone phone in Phones)
                phone.Entries.Remove(message);
        }
    }
}

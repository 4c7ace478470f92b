/*
 * Holds one pairing's ids, both names, the pairing time and the chat list; only PhoneName raises a
 * change notification when set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Send2Phone.Model
{
    /// <summary>
    /// A paired phone, as stored in registration_entries, with its chat in Entries.
    /// </summary>
    public class Phone : INotifyPropertyChanged
    {
        private string phoneName;

        public event PropertyChangedEventHandler PropertyChanged;

        public string id { get; set; }
        public string computer_id { get; set; }
        public string phone_id { get; set; }
        public string ComputerName { get; set; }
        public string date { get; set; }
        /// <summary>
        /// This is the list ChatViewModel.Messages shows for the selected phone; DevicesViewModel
        /// adds, updates and removes messages in it.
        /// </summary>
        public ObservableCollection<Message> Entries { get; set; }

        public string PhoneName
        {
            get { return phoneName; }
            set
            {
                phoneName = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("PhoneName"));
            }
        }

        public Phone(string id, string computer_id, string phone_id, string computerName, string phoneName, string date, ObservableCollection<Message> entries)
        {
            this.id = id;
            this.computer_id = computer_id;
            this.phone_id = phone_id;
            this.ComputerName = computerName;
            // The field is assigned instead of PhoneName, so construction raises no event.
            this.phoneName = phoneName;
            this.date = date;
            this.Entries = entries;
        }
    }
}

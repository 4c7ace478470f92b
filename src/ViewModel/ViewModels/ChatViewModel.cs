/*
 * Holds the open chat's state: the message list, the selected message, three flags the view binds
 * to, and a ScrollDown event raised through InvokeScrollDown.
 */
using Send2Phone.Model;
using System.Collections.ObjectModel;

namespace Send2Phone.ViewModel.ViewModels
{
    public class ChatViewModel : ViewModelBase
    {
        private ObservableCollection<Message> messages = new ObservableCollection<Message>();
        private Message selectedMessage;
        private bool currentlyOverData;
        /// <summary>
        /// Both flags start true, matching an empty text box and an empty list before any chat is
        /// loaded.
        /// </summary>
        private bool txtBoxEmpty = true;
        private bool messagesEmpty = true;

        public event ScrollDown ScrollDown;

        /// <summary>
        /// The open chat: the selected phone's Entries.
        /// </summary>
        public ObservableCollection<Message> Messages
        {
            get { return messages; }
            // MessagesEmpty follows the count at the moment the list is replaced; later adds or
            // removes on the same collection leave it as it was.
            set { messages = value; OnPropertyChanged("Messages"); MessagesEmpty = value.Count == 0; }
        }

        public Message SelectedMessage
        {
            get { return selectedMessage; }
            set { selectedMessage = value; OnPropertyChanged("SelectedMessage"); }
        }

        public bool CurrentlyOverData
        {
            get { return currentlyOverData; }
            set { currentlyOverData = value; OnPropertyChanged("CurrentlyOverData"); }
        }

        public bool TxtBoxEmpty
        {
            get { return txtBoxEmpty; }
            set { txtBoxEmpty = value; OnPropertyChanged("TxtBoxEmpty"); }
        }

        public bool MessagesEmpty
        {
            get { return messagesEmpty; }
            set { messagesEmpty = value; OnPropertyChanged("MessagesEmpty"); }
        }

        public void InvokeScrollDown()
        {
            // Raising does nothing while no handler is attached.
            if (ScrollDown != null)
                ScrollDown();
        }
    }
}

/*
 * Holds one chat entry's data and tells bindings about the two values a running transfer changes
 * while the entry is shown: Progress and IsLoading.
 */
using System.ComponentModel;

namespace Send2Phone.Model
{
    /// <summary>
    /// One chat entry: a text, a link or a file, sent by this computer (OwnMessage) or received
    /// from the phone whose phone_id is senderName.
    /// </summary>
    public class Message : INotifyPropertyChanged
    {
        /// <summary>
        /// Progress runs from NOT_LOADED to LOADED; the transfers report at most 99 until they
        /// finish, so Transmitted turns true only once a file is fully sent or fetched.
        /// </summary>
        public const int NOT_LOADED = 0;
        public const int LOADED = 100;

        private int progress;
        private bool isLoading;

        public event PropertyChangedEventHandler PropertyChanged;

        public string id { get; set; }
        public string senderName { get; set; }
        public string Msg { get; set; }
        public string url { get; set; }
        public string Path { get; set; }
        public string Timestamp { get; set; }
        public bool OwnMessage { get; set; }
        public string Type { get; set; }

        public int Progress
        {
            get { return progress; }
            // Transmitted is derived from Progress, so both names are raised; the other properties
            // raise nothing when set.
            set { progress = value; OnPropertyChanged("Progress"); OnPropertyChanged("Transmitted"); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// IsMessage and IsLink compare Type exactly, so a file's MIME type makes both false.
        /// </summary>
        public bool IsMessage { get { return Type == "message/msg"; } }

        public bool IsLink { get { return Type == "message/www"; } }

        public bool Transmitted { get { return Progress == LOADED; } }

        public Message(string id, string senderName, string msg, string url, string path, string timestamp, bool ownMessage, string type, int progress)
        {
            this.id = id;
            this.senderName = senderName;
            this.Msg = msg;
            this.url = url;
            this.Path = path;
            this.Timestamp = timestamp;
            this.OwnMessage = ownMessage;
            this.Type = type;
            // The field is set instead of Progress, so building a message raises no event.
            this.progress = progress;
        }

        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}

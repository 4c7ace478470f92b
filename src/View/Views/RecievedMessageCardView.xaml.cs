/*
 * Code-behind for a list item that shows one received chat entry, whose DataContext is expected to
 * be a Model.Message. Selection tracks whether any of the text is highlighted. text_MouseUp reads
 * it so that a click ending a selection does not also open a link. Mouse enter and leave switch
 * the cursor only for entries that are neither plain messages nor links.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for RecievedMessageCardView.xaml
    /// </summary>
    public partial class RecievedMessageCardView : ListBoxItem, System.ComponentModel.INotifyPropertyChanged
    {
        private bool selection;
        /// <summary>
        /// Every set raises PropertyChanged, even when the value has not changed.
        /// </summary>
        public bool Selection
        {
            get
            {
                return selection;
            }
            set
            {
                selection = value;
                OnPropertyChanged("Selection");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public RecievedMessageCardView()
        {
            InitializeComponent();
            Selection = false;
        }

        private void text_SelectionChanged(object sender, RoutedEventArgs e)
        {
            if (text.SelectionLength > 0)
            {
                Selection = true;
            }
            else
            {
                Selection = false;
            }

            Console.WriteLine("sss  " + Selection.ToString());

            // Raises the change a second time, because the setter above has already notified once.
            OnPropertyChanged("Selection");
        }

        protected void OnPropertyChanged(string infoText)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(infoText));
        }

        private void text_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Model.Message msg = DataContext as Model.Message;
            Uri uri;
            // Opens the link only when nothing is selected, the entry is flagged as a link, and
            // its text parses as an absolute http or https address. It launches the default
            // handler for that address and ignores any failure.
            if (!Selection && msg.IsLink && TryGetWebUri(msg.Msg, out uri))
            {
                try
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(uri.AbsoluteUri));
                }
                catch
                {

                }
            }
        }

        private static bool TryGetWebUri(string text, out Uri uri)
        {
            // Trims surrounding whitespace first. Null or relative text fails TryCreate, and the
            // scheme check rejects absolute addresses with other schemes such as ftp or mailto.
            return Uri.TryCreate(text == null ? null : text.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void text_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Model.Message msg = DataContext as Model.Message;
                // Sets the hand cursor only when both IsMessage and IsLink are false. If
                // DataContext is not a Message, msg is null, the access throws, and the catch sets
                // the arrow cursor.
                if (!msg.IsMessage && !msg.IsLink)
                {
                    Cursor = System.Windows.Input.Cursors.Hand;
                }
            }
            catch
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }

        private void text_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Model.Message msg = DataContext as Model.Message;
                if (!msg.IsMessage && !msg.IsLink)
                {
                    Cursor = System.Windows.Input.Cursors.Arrow;
                }
            }
            catch
            {
                Cursor = System.Windows.Input.Cursors.Arrow;
            }
        }
    }
}

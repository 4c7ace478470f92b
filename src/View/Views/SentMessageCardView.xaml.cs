/*
 * Code-behind for a list item that shows one sent chat entry, expected to have a Model.Message as
 * DataContext. Selection is true while part of the text is highlighted. text_MouseUp checks it so
 * that finishing a text selection on a link does not open that link. Entering and leaving the text
 * swaps the cursor only for entries that are neither plain messages nor links.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for SentMessageCardView.xaml
    /// </summary>
    public partial class SentMessageCardView : System.Windows.Controls.ListBoxItem, System.ComponentModel.INotifyPropertyChanged
    {
        private bool selection;
        /// <summary>
        /// Each assignment notifies listeners, including one that repeats the current value.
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

        public SentMessageCardView()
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

            // A second notification after the one the setter already sent.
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
            // Requires three things: no highlighted text, IsLink set, and Msg forming an absolute
            // http or https address. Only then does it start the system's default handler for the
            // address, and any exception from that start is discarded.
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
            // Whitespace around the text is trimmed. Null or relative input makes TryCreate return
            // false, and absolute addresses whose scheme is not http or https are refused.
            return Uri.TryCreate(text == null ? null : text.Trim(), UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }

        private void text_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            try
            {
                Model.Message msg = DataContext as Model.Message;
                // Only entries with IsMessage and IsLink both false get the hand cursor. A
                // DataContext that is not a Message leaves msg null, and the resulting exception
                // falls into the catch, which sets the arrow cursor.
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

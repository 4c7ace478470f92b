/*
 * Asks before clearing a phone's chat; Yes deletes the stored chat through CommandHelper, then
 * empties Entries so the open chat list empties too.
 */
using Send2Phone.Helper;
using Send2Phone.Model;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class ConfirmChatDeletionWindow : Window
    {
        private Phone phone;

        public ConfirmChatDeletionWindow(Phone phone)
        {
            this.phone = phone;
            InitializeComponent();
        }

        private void OnYesEvent(object sender, RoutedEventArgs e)
        {
            CommandHelper.DeleteChat.Execute(phone);
            phone.Entries.Clear();
            Close();
        }
    }
}

using Send2Phone.Model;
using System;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class ChatDetailsWindow : Window
    {
        /// <summary>
        /// Shows who sent the message (this computer for own messages, else the phone), its
        /// local date and time, and its text.
        /// </summary>
        public ChatDetailsWindow(Phone phone, Message message)
        {
            InitializeComponent();
            this.senderName.Text = "From: " + (message.OwnMessage ? phone.ComputerName : phone.PhoneName);
            this.sentDate.Text = "Sent: " + DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(message.Timestamp)).LocalDateTime;
            this.messageText.Text = message.Msg;
        }
    }
}

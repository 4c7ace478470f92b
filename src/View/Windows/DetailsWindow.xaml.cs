using Send2Phone.Model;
using System;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class DetailsWindow : Window
    {
        /// <summary>
        /// Shows the pairing: the phone's and the computer's names and the local pairing date.
        /// </summary>
        public DetailsWindow(Phone phone)
        {
            InitializeComponent();
            this.phoneName.Text = "Phone: " + phone.PhoneName;
            this.computerName.Text = "Computer: " + phone.ComputerName;
            this.pairingDate.Text = "Paired on: " + DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(phone.date)).LocalDateTime;
        }
    }
}

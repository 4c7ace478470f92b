using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class ConfirmDeviceDeletionWindow : Window
    {
        private Phone phone;

        public ConfirmDeviceDeletionWindow(Phone phone)
        {
            this.phone = phone;
            InitializeComponent();
        }

        /// <summary>
        /// Sends DELETE_DEVICE for the phone. The relay echoes it, and the socket's DELETE_DEVICE
        /// handler then removes the phone, its chat and its menu entry.
        /// </summary>
        private void OnYesEvent(object sender, RoutedEventArgs e)
        {
            MainViewModel mv = (MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext;
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            mv.WebSocket.SendMessage(new Model.Task(phone.id, phone.computer_id, phone.phone_id, phone.computer_id, phone.phone_id,
                                                    phone.ComputerName, phone.PhoneName, Task.Type.DELETE_DEVICE, timestamp, "", Guid.NewGuid().ToString(), ""));
            Close();
        }
    }
}

/*
 * Renames a registered phone: the box starts with the current phone name, and OK sends a
 * RENAME_REG task with the new name over the main view model's WebSocket, then closes. OK is
 * disabled while the box is empty.
 */
using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Windows
{
    public partial class RenameWindow : Window
    {
        private Phone registration;
        private string Title;
        public RenameWindow(Phone selectedItem)
        {
            this.registration = selectedItem;
            InitializeComponent();
            this.txtResponse.Text = selectedItem.PhoneName;
        }

        private void onRenameDeviceEvent(object sender, RoutedEventArgs e)
        {
            MainViewModel mv = (MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext;
            var startDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            var ts = DateTime.UtcNow - startDate;
            // Whole seconds since the Unix epoch in UTC, truncated by the cast, so 90.7 seconds
            // gives "90".
            string timestamp = ((long)ts.TotalSeconds).ToString();
            // The task carries the registration's ids and names, the timestamp, the new name and a
            // fresh GUID; the window closes without waiting for any reply.
            mv.WebSocket.SendMessage(new Model.Task(this.registration.id, this.registration.computer_id, this.registration.phone_id, this.registration.computer_id, this.registration.phone_id,
                                                    this.registration.ComputerName, this.registration.PhoneName, Task.Type.RENAME_REG, timestamp, this.txtResponse.Text, Guid.NewGuid().ToString(), ""));
            Close();
        }

        private void OnEndWindowEvent(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void txtResponse_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only an empty box disables OK, so a name of only spaces can still be sent.
            if (txtResponse.Text.Length == 0)
                this.btnOk.IsEnabled = false;
            else
                this.btnOk.IsEnabled = true;
        }
    }
}

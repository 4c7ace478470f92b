using AbCommons.Models;
using Send2Phone.Model;
using Send2Phone.ViewModel.Commands;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Send2Phone
{
    public partial class App : Application
    {
        public static AppInformation AppInformation { get; } = new AppInformation { Name = "Send2Phone", Version = "1.0.0" };

        /// <summary>
        /// Opens the main window. The arguments "&lt;file&gt;" "&lt;phone_id&gt;", which the
        /// Explorer menu entry passes, send that file to that phone once the relay is connected,
        /// at once when it connected before the window was shown.
        /// </summary>
        private void OnStartup(object sender, StartupEventArgs e)
        {
            View.Windows.MainWindow window = new View.Windows.MainWindow();
            window.Show();
            if (e.Args.Length != 2)
                return;

            MainViewModel model = (MainViewModel)window.DataContext;
            Phone phone = model.DevicesViewModel.Phones.FirstOrDefault(p => p.phone_id == e.Args[1]);
            if (phone == null)
                return;
            EventHandler send = null;
            int sent = 0;
            send = delegate
            {
                model.WebSocket.websocket.Opened -= send;
                if (Interlocked.Exchange(ref sent, 1) == 0)
                    model.Tasks = new ObservableCollection<Load> { new UploadCommand(e.Args[0], null, phone, model) };
            };
            model.WebSocket.websocket.Opened += send;
            if (model.WebSocket.websocket.State == WebSocket4Net.WebSocketState.Open)
                send(null, EventArgs.Empty);
        }
    }
}

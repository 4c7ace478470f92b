/*
 * Ties the program together: Init reads or creates the id files, loads the paired phones from the
 * database, creates the relay socket and picks the first page. Transfers go through Tasks, which
 * starts each one on the thread pool and keeps it in a locked list until it ends, so
 * CancelAffectedTask can stop it by message id. Page changes go out through the ViewChanged event.
 */
using AbCommons.Helper;
using AbRegistration.Model.Api;
using Send2Phone.Helper;
using Send2Phone.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;

namespace Send2Phone.ViewModel.ViewModels
{
    public class MainViewModel : ViewModelBase
    {
        private bool backBtnVisible;
        /// <summary>
        /// Used from the UI thread and from the pool threads where transfers end, so every access
        /// takes its lock.
        /// </summary>
        private readonly List<Load> runningTasks = new List<Load>();

        public event ViewChanged ViewChanged;

        public string RegID { get; set; }
        public string PCID { get; set; }
        public DatabaseWrapper DBWrapper { get; set; }
        public Model.WebSocket WebSocket { get; set; }
        public DevicesViewModel DevicesViewModel { get; } = new DevicesViewModel();
        public ChatViewModel ChatViewModel { get; } = new ChatViewModel();
        public SettingsViewModel SettingsViewModel { get; } = new SettingsViewModel();
        public QRViewModel QRViewModel { get; } = new QRViewModel();

        public bool BackBtnVisible
        {
            get { return backBtnVisible; }
            set { backBtnVisible = value; OnPropertyChanged("BackBtnVisible"); }
        }

        /// <summary>
        /// Setting a list starts each transfer in it off the UI thread; the getter returns the
        /// transfers still running.
        /// </summary>
        public ObservableCollection<Load> Tasks
        {
            // Returns a copy, so a caller can enumerate it while transfers end and remove
            // themselves.
            get { lock (runningTasks) return new ObservableCollection<Load>(runningTasks); }
            set
            {
                foreach (Load load in value)
                {
                    lock (runningTasks) runningTasks.Add(load);
                    // ContinueWith runs whether the transfer completed, failed or was cancelled,
                    // so each transfer leaves the list once it ends.
                    System.Threading.Tasks.Task.Run(() => load.TransmitFile()).ContinueWith(_ =>
                    {
                        lock (runningTasks) runningTasks.Remove(load);
                    });
                }
            }
        }

        public void CancelAffectedTask(Message message)
        {
            lock (runningTasks)
            {
                // Each listed transfer whose id equals the message id is cancelled; one that has
                // already ended is no longer listed, so nothing happens for it.
                foreach (Load load in runningTasks.Where(l => l.id == message.id))
                    load.ct.Cancel();
            }
        }

        public void ChangeView(View view)
        {
            if (ViewChanged != null)
                ViewChanged(view, false);
        }

        public void Init()
        {
            string dataPath = Path.Combine(ApplicationHelper.GetApplicationLocalAppDataPath(App.AppInformation), "Data");
            Directory.CreateDirectory(dataPath);

            string idFile = Path.Combine(dataPath, "ID.txt");
            // A missing or empty ID file gives an empty RegID.
            RegID = File.Exists(idFile) ? File.ReadAllLines(idFile).FirstOrDefault() ?? "" : "";

            string pcidFile = Path.Combine(dataPath, "PCID.txt");
            // The computer id is made on the first start only and read back from the file
            // afterwards.
            if (!File.Exists(pcidFile))
                File.WriteAllLines(pcidFile, new string[] { Guid.NewGuid().ToString() });
            PCID = File.ReadAllLines(pcidFile)[0];

            string dlPathFile = Path.Combine(dataPath, "DLPath.txt");
            // The download folder file is only given a default here; this class does not read it.
            if (!File.Exists(dlPathFile))
                File.WriteAllLines(dlPathFile, new string[] { Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Send2Phone\ReceivedFiles" });

            DBWrapper = new DatabaseWrapper();
            // The list is replaced, not filled, so the setter raises PropertyChanged for the new
            // list.
            DevicesViewModel.Phones = DBWrapper.readRegistrations();
            WebSocket = new Model.WebSocket(Globals.getRelayServerPath());

            // The QR code shows the online state; a closed relay connection is opened again
            // once the network is back, and websocket_Opened retries what is unsent.
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
            {
                // The event arrives off the UI thread, so the online state is passed on through
                // the dispatcher.
                Application.Current.Dispatcher.Invoke(() => QRViewModel.InvokeConnectionChanged(e.IsAvailable));
                if (e.IsAvailable && WebSocket.websocket.State == WebSocket4Net.WebSocketState.Closed)
                    WebSocket.websocket.Open();
            };

            // The first page: Premium when HasProgramExpired reports true, QR for pairing when no
            // phone is paired, else the device list.
            if (RegistrationApi.HasProgramExpired(App.AppInformation, 30, false))
                ChangeView(View.Premium);
            else if (DevicesViewModel.Phones.Count == 0)
                ChangeView(View.QR);
            else
                ChangeView(View.Devices);
        }

        public static class InternetAvailability
        {
            public static bool IsInternetAvailable()
            {
                // True when any network interface is up; this does not prove the relay can be
                // reached.
                return NetworkInterface.GetIsNetworkAvailable();
            }
        }
    }
}

/*
 * A user control that sends typed text or chosen files to the phone selected in the shared
 * MainViewModel, taken from the main window's DataContext. Text goes through IsValidUrl to pick a
 * "message/www" or "message/msg" type. It is then logged with CommandHelper.InsertMessage and sent
 * as a Task over model.WebSocket. Dropped or picked files become UploadCommand entries that
 * replace model.Tasks. txtBox_TextChanged keeps ChatViewModel.TxtBoxEmpty current, and
 * sendBtn_Click reads that flag to choose between opening a file dialog and sending text.
 */
using Send2Phone.Helper;
using Send2Phone.Model;
using Send2Phone.View.Windows;
using Send2Phone.ViewModel.Commands;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for MessageInputView.xaml
    /// </summary>
    public partial class MessageInputView : UserControl
    {
        private MainViewModel model;

        public MessageInputView()
        {
            // The view model is read before InitializeComponent, so Application.Current.MainWindow
            // must already be a MainWindow; if no main window is set, reading DataContext throws.
            this.model = (MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext;
            InitializeComponent();
            // A preview handler on the control sees Return before the text box does, which is how
            // Return can send the message.
            PreviewKeyDown += OnButtonKeyDown;
        }

        private void OnDragOver(object sender, System.Windows.DragEventArgs e)
        {
            // Accepting every effect lets both file drops and text drops reach OutputFolderDrop.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        private void OutputFolderDrop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                e.Handled = true;
                List<string> paths = new List<string>();

                // For a text-only drag there is no FileDrop data, so fileNames is null and the
                // foreach throws. Control then passes to the catch block, which appends the
                // dropped text instead.
                var fileNames = (string[])e.Data.GetData(DataFormats.FileDrop, false);


                foreach (string path in fileNames)
                {
                    // Folders are expanded to their top-level files only, because
                    // Directory.GetFiles is called without a search option; subfolders are not
                    // walked.
                    if (Directory.Exists(path))
                        paths.AddRange(Directory.GetFiles(path));
                    else paths.Add(path);
                }

                ObservableCollection<Load> list = new ObservableCollection<Load>();
                foreach (string path in paths)
                {
                    list.Add(new UploadCommand(path,null,null,model));
                }
                // The new collection replaces any pending tasks rather than adding to them.
                model.Tasks = list;
            }
            catch
            {
                txtBox.Text += e.Data.GetData(DataFormats.Text);
                e.Handled = true;
            }
        }

        private void sendBtn_Click(object sender, RoutedEventArgs e)
        {
            // Get UNIX time
            DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan t = DateTime.UtcNow - UnixEpoch;
            // Truncated to whole seconds, so 90.7 seconds after the epoch gives "90".
            String timestamp = ((long)t.TotalSeconds).ToString();
            Task task = null;
            Phone phone = model.DevicesViewModel.SelectedItem;
            String guid = Guid.NewGuid().ToString();

            // If the textfield is empty, open a UploadDialog
            if (model.ChatViewModel.TxtBoxEmpty)
            {
                System.Windows.Forms.OpenFileDialog uploadDialog = new System.Windows.Forms.OpenFileDialog();

                uploadDialog.Multiselect = true;

                uploadDialog.Filter = "All files (*.*)|*.*";

                uploadDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);

                // Cancelling the dialog leaves model.Tasks unchanged.
                if (uploadDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    ObservableCollection<Load> list = new ObservableCollection<Load>();
                    foreach (string path in uploadDialog.FileNames)
                    {
                        list.Add(new UploadCommand(path,null,null,model));
                    }
                    model.Tasks = list;
                }
            }

            // otherwise send the text to selected phone, and log in messages table
            else
            {
                String message = txtBox.Text;
                bool isUrl = IsValidUrl(message);
                String type = "message/msg";
                if (isUrl)
                {
                    if (!message.StartsWith("http://") && !message.StartsWith("https://"))
                    {
                        message = "http://" + message;
                    }
                    type = "message/www";
                }

                // The same guid goes into the logged Message and the sent Task, linking the stored
                // row to the task.
                Message msg = new Message(guid, phone.phone_id, message, "", "", timestamp, true, type, Message.NOT_LOADED);

                CommandHelper.InsertMessage.Execute(msg);

                task = new Task(phone.id, phone.computer_id, phone.phone_id, phone.computer_id, phone.phone_id, phone.ComputerName, phone.PhoneName, Task.Type.MESSAGE,
                    timestamp, message, guid, "");

                Console.WriteLine("task:       " + Newtonsoft.Json.JsonConvert.SerializeObject(task));
                model.WebSocket.SendMessage(task);
                // Clearing fires txtBox_TextChanged, which sets TxtBoxEmpty back to true so the
                // next click opens the file dialog.
                txtBox.Clear();
            }
        }

        private void OnButtonKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Only Right Shift suppresses sending; Left Shift+Return still sends. The event is
                // not marked handled, so the text box still receives the key.
                if (Keyboard.IsKeyDown(Key.RightShift))
                {
                    return;
                }
                else
                {
                    // Get UNIX time
                    DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                    TimeSpan t = DateTime.UtcNow - UnixEpoch;
                    String timestamp = ((long)t.TotalSeconds).ToString();
                    Task task = null;
                    Phone phone = model.DevicesViewModel.SelectedItem;
                    String guid = Guid.NewGuid().ToString();

                    // Unlike the button, Return with an empty box does nothing and opens no file
                    // dialog.
                    if (txtBox.Text.Length > 0)
                    {
                        // send the text to selected phone, and log in messages table
                        String message = txtBox.Text;
                        bool isUrl = IsValidUrl(message);
                        String type = "message/msg";
                        if (isUrl)
                        {
                            if (!message.StartsWith("http://") && !message.StartsWith("https://"))
                            {
                                message = "http://" + message;
                            }
                            type = "message/www";
                        }

                        Message msg = new Message(guid, phone.phone_id, message, "", "", timestamp, true, type, Message.NOT_LOADED);

                        CommandHelper.InsertMessage.Execute(msg);

                        task = new Task(phone.id, phone.computer_id, phone.phone_id, phone.computer_id, phone.phone_id, phone.ComputerName, phone.PhoneName, Task.Type.MESSAGE,
                            timestamp, message, guid, "");

                        model.WebSocket.SendMessage(task);

                        // The clear runs on a thread-pool continuation after 200 ms, so it must be
                        // marshalled back through the dispatcher to touch txtBox. It therefore
                        // happens after the text box has processed the unhandled Return.
                        System.Threading.Tasks.Task.Delay(200).ContinueWith(_ => Application.Current.Dispatcher.Invoke(() => {
                            txtBox.Clear();
                        }));
                    }
                }
            }
        }

        private void txtBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (txtBox.Text.Length == 0)
            {
                model.ChatViewModel.TxtBoxEmpty = true;
            }
            else
            {
                model.ChatViewModel.TxtBoxEmpty = false;
            }
        }

        public static bool IsValidUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) { return false; }

            if (!(url.StartsWith("http://") || url.StartsWith("https://")))
            {
                url = "http://" + url;
            }

            Uri uri;
            bool result = Uri.TryCreate(url, UriKind.Absolute, out uri)
                             && uri.Host.Replace("www.", "").Split('.').Count() > 1
                                     && uri.HostNameType == UriHostNameType.Dns
                                     && (uri.Host.Length > uri.Host.LastIndexOf(".") + 1)
                                     && !(url.Length > 255);

            return result;
        }
    }
}

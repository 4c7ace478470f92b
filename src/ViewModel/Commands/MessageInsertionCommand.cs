/*
 * Turns an incoming Model.Task or a ready Message into a stored chat message and shows it. A Task
 * is classified as a file on the web server, a web link or plain text, and that choice fixes its
 * MIME type, local path and load state. The message is then stored through DBWrapper and added to
 * DevicesViewModel, and the chat scrolls down. A balloon tip announces it while the tray icon is
 * visible. A file message also gets a DownloadCommand placed in the view model's Tasks.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using System.Management;
using Send2Phone.Helper;

namespace Send2Phone.ViewModel.Commands
{
    public class MessageInsertionCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Message message = null;

                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                // Only an object whose exact type is Model.Task takes this branch; anything else
                // is cast to Message below.
                if (parameter.GetType() == typeof(Model.Task))
                {
                    Model.Task task = (Model.Task)parameter;

                    mainViewModel.ChatViewModel.MessagesEmpty = false;

                    Uri uriResult;
                    // A file counts only if task.url is an absolute http or https URI that also
                    // contains the web server path.
                    bool isUrl = Uri.TryCreate(task.url, UriKind.Absolute, out uriResult)
                             && task.url.Contains(Globals.getWebServerPath())
                             && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
                    Uri uriResult2;
                    // Web links are detected on the message text, not on the url field.
                    bool isWWW = Uri.TryCreate(task.message, UriKind.Absolute, out uriResult2)
                             && (uriResult2.Scheme == Uri.UriSchemeHttp || uriResult2.Scheme == Uri.UriSchemeHttps);

                    // Each two-character "\/" sequence becomes a single slash, e.g. "a\/b"
                    // becomes "a/b".
                    string msgURL = task.url.Replace("\\/", "/");/*URL*/
                    string msgData = task.message;
                    int msgProgress = Message.LOADED;
                    string msgPath = "";
                    string msgType = "message/msg";
                    
                    if (!Directory.Exists(Globals.personalPath()))
                    {
                        Directory.CreateDirectory(Globals.personalPath());
                    }
                    if (isUrl)
                    {
                        // The file name comes from the message text after its last slash. For
                        // example, "dir/photo.JPG" gives "photo.JPG", and lowercasing gives the
                        // extension ".jpg".
                        string filename = Path.GetFileName(msgData.Substring(msgData.LastIndexOf("/") + 1));
                        msgType = MimeMapper.GetMimeMapping(Path.GetExtension(filename).ToLower());
                        // An extension that MimeMapper does not know falls back to file/others.
                        if (msgType == null)
                        {
                            msgType = "file/others";

                        }
                        // A file message starts as not loaded, with a path under the personal
                        // folder.
                        msgProgress = Message.NOT_LOADED;
                        msgPath = Globals.personalPath() + "\\" + filename;
                    }
                    else if (isWWW)
                    {
                        if (!msgURL.StartsWith("http://") && !msgURL.StartsWith("https://"))
                            msgURL = "https://" + msgURL;
                        msgType = "message/www";
                    }

                    Console.WriteLine("Och neeee ey, "+msgProgress);
                    // A message built from a Task is stored with transmitted set to false and the
                    // phone id as owner.
                    message = new Message(task.message_id, task.phone_id, task.message, msgURL, msgPath, task.time, false, msgType, msgProgress);
                }
                else
                {
                    mainViewModel.ChatViewModel.MessagesEmpty = false;

                    message = (Message)parameter;
                }
                
                mainViewModel.DBWrapper.InsertMessage(message);
                mainViewModel.DevicesViewModel.AddMessage(message);
                mainViewModel.ChatViewModel.InvokeScrollDown();
                // The balloon appears only while the tray icon is shown, which is the state set by
                // minimizing to the tray.
                if (((View.Windows.MainWindow)Application.Current.MainWindow).Notify.Visibility == System.Windows.Visibility.Visible)
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        ((View.Windows.MainWindow)Application.Current.MainWindow).Notify.ShowBalloonTip((string)Application.Current.Resources["Send2Phone.newMessage"], message.Msg, BalloonIcon.Info);
                    }));
                }

                if (parameter.GetType() == typeof(Model.Task))
                {
                    // Only non-link messages with a url get a download. The new one-item
                    // collection replaces whatever Tasks held before.
                    if (message.url.Length > 0 && !message.IsLink)
                    {
                        message.IsLoading = true;
                        Load download = new DownloadCommand(message, (Model.Task)parameter, mainViewModel);
                        ObservableCollection<Model.Load> tasks = new ObservableCollection<Model.Load>();
                        tasks.Add(download);
                        mainViewModel.Tasks=tasks;
                    }
                }
            }), DispatcherPriority.Background);
            return;
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

/*
 * Applies a change to an existing chat message, either rebuilt from a Model.Task or passed in as a
 * Message. The Task path classifies the content much like the insertion command, works out owner
 * and direction from the sender, and then updates DBWrapper and DevicesViewModel. The Message path
 * stores only transmitted messages, but it always refreshes the loading flag and the devices view.
 * Both paths run synchronously on the UI thread.
 */
using Send2Phone.Model;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Send2Phone.ViewModel.ViewModels;
using Send2Phone.Helper;

namespace Send2Phone.ViewModel.Commands
{
    public class MessageUpdateCommand : ICommand
    {
        #region ICommand Members

        public void Execute(object parameter)
        {
            // Send is the highest dispatcher priority, so this update runs ahead of items queued
            // at Background priority, which the insertion and deletion commands use.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
            {
                MainViewModel mainViewModel = ((View.Windows.MainWindow)Application.Current.MainWindow).DataContext as MainViewModel;
                Message message=null;
                if (parameter.GetType() == typeof(Send2Phone.Model.Task))
                {
                    Model.Task task = (Model.Task)parameter;

                    Uri uriResult;
                    // Unlike insertion, any absolute http or https url counts as a file here,
                    // whether or not it points at the web server.
                    bool isUrl = Uri.TryCreate(task.url, UriKind.Absolute, out uriResult)
                             && (uriResult.Scheme == Uri.UriSchemeHttp || uriResult.Scheme == Uri.UriSchemeHttps);
                    Uri uriResult2;
                    bool isWWW = Uri.TryCreate(task.message, UriKind.Absolute, out uriResult2)
                             && (uriResult2.Scheme == Uri.UriSchemeHttp || uriResult2.Scheme == Uri.UriSchemeHttps);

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
                        string filename = Path.GetFileName(msgData.Substring(msgData.LastIndexOf("/") + 1));
                        msgType = MimeMapper.GetMimeMapping(Path.GetExtension(filename));
                        if (msgType == null)
                        {
                            msgType = "file/others";
                        }
                        msgProgress = Message.NOT_LOADED;
                        msgPath = Globals.personalPath() + "/" + filename;
                    }
                    else if (isWWW)
                    {
                        if (!msgURL.StartsWith("http://") && !msgURL.StartsWith("https://"))
                            msgURL = "http://" + msgURL;
                        msgType = "message/www";
                    }

                    bool transmitted = false;
                    string messageOwner = task.computer_id;
                    // When the sender is this computer, the phone becomes the owner and the
                    // message counts as transmitted; otherwise the computer owns it. For example,
                    // from equal to computer_id gives owner phone_id and transmitted true.
                    if (task.from.Equals(task.computer_id))
                    {
                        messageOwner = task.phone_id;
                        transmitted = true;
                    }

                    message = new Message(task.message_id, messageOwner, task.message, msgURL, msgPath, task.time, transmitted, msgType, msgProgress);
                    // A progress value strictly between NOT_LOADED and LOADED means a transfer is
                    // running; a value at either end clears the flag.
                    if (message.Progress < Message.LOADED && message.Progress > Message.NOT_LOADED)
                    {
                        message.IsLoading = true;
                    }
                    else
                    {
                        message.IsLoading = false;
                    }
                    
                    // A file sent from this computer is skipped here, so neither the database nor
                    // the devices view is updated for it.
                    if (!(transmitted && isUrl)) {
                        mainViewModel.DBWrapper.UpdateMessage(message);
                        mainViewModel.DevicesViewModel.UpdateMessage(message);
                    }
                }
                else
                {
                    message = (Message)parameter;
                    // Only transmitted messages are written back and scroll the chat. Other
                    // messages are just refreshed in the devices view below.
                    if (message.Transmitted)
                    {
                        mainViewModel.DBWrapper.UpdateMessage(message);
                        mainViewModel.ChatViewModel.InvokeScrollDown();
                    }
                    if (message.Progress < Message.LOADED && message.Progress > Message.NOT_LOADED)
                    {
                        message.IsLoading = true;
                    }
                    else
                    {
                        message.IsLoading = false;
                    }
                    Console.WriteLine(message.Progress + " and " + message.IsLoading.ToString());
                    mainViewModel.DevicesViewModel.UpdateMessage(message);
                }                
            }));
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event System.EventHandler CanExecuteChanged;

        #endregion
    }
}

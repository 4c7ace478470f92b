/*
 * Shows the chat for the selected device and turns user gestures into work for the shared main
 * view model. The constructor takes the MainViewModel from the main window's DataContext, binds
 * the message list later at background priority and subscribes to the chat view model's ScrollDown
 * event. Dropped files or folders become UploadCommand items, and clicking an untransmitted file
 * message schedules a DownloadCommand; each batch is handed over by assigning a new collection to
 * model.Tasks. The context-menu handlers act on chatViewModel.SelectedMessage, which the
 * mouse-down handlers set from the clicked list item.
 */
using static Send2Phone.Helper.CommandHelper;
using Send2Phone.Model;
using Send2Phone.View.Windows;
using Send2Phone.ViewModel.Commands;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Task = System.Threading.Tasks.Task;

namespace Send2Phone.View.Views
{
    public partial class ChatView : PageBase
    {
        private MainViewModel model;
        private ChatViewModel chatViewModel;
        private DevicesViewModel devicesViewModel;

        public ChatView()
        {
            this.InitializeComponent();

            // All three references come from the same main window DataContext, so the casts throw
            // if the main window is not a MainWindow whose DataContext is a MainViewModel.
            this.chatViewModel = ((MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext).ChatViewModel;
            this.devicesViewModel = ((MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext).DevicesViewModel;
            this.model = (MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext;
            this.DataContext = chatViewModel;
            // Queued at Background priority, so binding and the first scroll run after the
            // constructor returns and after higher-priority dispatcher work such as layout.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                this.messagesList.ItemsSource = chatViewModel.Messages;
                this.chatViewModel.ScrollDown += ScrollDown;

                ScrollDown();
            }));
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        private void OutputFolderDrop(object sender, DragEventArgs e)
        {
            try
            {
                e.Handled = true;
                List<String> filenames = new List<string>();
                // If the payload is not a FileDrop string array, the cast or the null loop throws,
                // and the catch below marks the event unhandled.
                foreach (string s in (string[])e.Data.GetData(DataFormats.FileDrop, false))
                {
                    if (Directory.Exists(s))
                    {
                        // Directory.GetFiles returns only the folder's top-level files, so
                        // dropping a folder holding a.txt and a subfolder queues only a.txt.
                        filenames.AddRange(Directory.GetFiles(s));
                    }
                    else
                    {
                        filenames.Add(s);
                    }
                }
                var list = new System.Collections.ObjectModel.ObservableCollection<Send2Phone.Model.Load>();
                foreach (string filename in filenames)
                {
                    list.Add(new UploadCommand(filename,null,null, this.model));
                }

                // Assigning a new collection hands the whole drop to the main view model through
                // the Tasks setter.
                this.model.Tasks = list;
            }
            catch
            {
                e.Handled = false;
            }
        }

        public void ScrollDown()
        {
            // The 500 ms delay runs on a thread-pool continuation, so the UI work is marshalled
            // back with Dispatcher.Invoke, because WPF elements can only be touched on their
            // dispatcher thread.
            Task.Delay(500).ContinueWith((Task _) =>
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    //Scroll down messages
                    this.messagesList.Items.MoveCurrentToLast();
                    this.messagesList.ScrollIntoView(this.messagesList.Items.CurrentItem);
                    // Both calls are made so that the input box gets logical focus and keyboard
                    // focus, and typing goes straight into it after the scroll.
                    msgInputView.txtBox.Focus();
                    Keyboard.Focus(msgInputView.txtBox);
                }, System.Windows.Threading.DispatcherPriority.Background);
            });
        }

        private void messagesList_RightMouseDown(object sender, MouseEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;

            // ContainerFromElement walks up from the clicked element to its ListBoxItem; it is
            // null for clicks outside any item, which leaves SelectedMessage unchanged.
            var item = ItemsControl.ContainerFromElement(sender as ListBox, source) as ListBoxItem;
            if (item != null)
            {
                Message msg = (Message)item.DataContext;
                this.chatViewModel.SelectedMessage = msg;
            }

            // CurrentlyOverData simply mirrors whether the cursor override is currently the hand
            // cursor.
            if (Mouse.OverrideCursor == Cursors.Hand)
            {
                this.chatViewModel.CurrentlyOverData = true;
            }
            else
                this.chatViewModel.CurrentlyOverData = false;
        }

        private void messagesList_LeftMouseDown(object sender, MouseEventArgs e)
        {
            DependencyObject source = e.OriginalSource as DependencyObject;

            var item = ItemsControl.ContainerFromElement(sender as ListBox, source) as ListBoxItem;
            if (item != null)
            {
                Message msg = (Message)item.DataContext;
                this.chatViewModel.SelectedMessage = msg;
                // File
                if (!msg.IsLink && !msg.IsMessage)
                {
                    // With the outer check, this reduces to testing that the file is neither
                    // transmitted nor already loading.
                    if (!msg.IsMessage && !msg.IsLink && !msg.Transmitted && !msg.IsLoading)
                    {
                        // IsLoading is set first, so a second click during the wait goes to the
                        // else branch, where the IsLoading check keeps the file from being opened.
                        msg.IsLoading = true;
                        Send2Phone.Helper.CommandHelper.UpdateMessage.Execute(msg);
                        // The download is queued two seconds after UpdateMessage runs. The
                        // continuation runs on a thread-pool thread, so the Tasks setter is called
                        // off the UI thread.
                        Task.Delay(2000).ContinueWith((Task _) =>
                        {
                            ObservableCollection<Load> list = new ObservableCollection<Load>();
                            // The task is built from the model's RegID and PCID and the machine
                            // name, with type MESSAGE and the other fields empty.
                            list.Add(new DownloadCommand(msg, new Model.Task(this.model.RegID, this.model.PCID, "", this.model.PCID, "", Environment.MachineName, "", Model.Task.Type.MESSAGE, "", "", "", ""), this.model));
                            this.model.Tasks = list;
                        });
                    }
                    else
                    {
                        if (!msg.IsLoading)
                        {
                            try
                            {
                                // This opens the lower-cased path with its associated program; if
                                // that throws, for example because no association exists, the
                                // Windows "Open with" dialog is shown through rundll32 instead.
                                System.Diagnostics.Process.Start(msg.Path.ToLower());
                            }
                            catch
                            {
                                System.Diagnostics.Process.Start("rundll32.exe", string.Format("shell32.dll,OpenAs_RunDLL {0}", msg.Path.ToLower()));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any task tied to the message is cancelled before the message is removed, and then the
        /// selection is cleared.
        /// </summary>
        private void OnDeleteMessageEvent(object sender, RoutedEventArgs e)
        {
            ((MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext).CancelAffectedTask(this.chatViewModel.SelectedMessage);
            ((MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext).DevicesViewModel.removeSelectedMessage(this.chatViewModel.SelectedMessage);
            this.chatViewModel.SelectedMessage = null;
        }

        private void OnMessageDetailsEvent(object sender, RoutedEventArgs e)
        {
            // The Timestamp string is read as Unix seconds, and a non-numeric value makes Convert
            // throw.
            long unixTimeStamp = Convert.ToInt64(this.chatViewModel.SelectedMessage.Timestamp);
            System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dtDateTime.AddSeconds(unixTimeStamp).ToLocalTime();
            string sendername = this.devicesViewModel.SelectedItem.ComputerName;
            if (!this.chatViewModel.SelectedMessage.OwnMessage)
                sendername = this.devicesViewModel.SelectedItem.PhoneName;
            var text = this.chatViewModel.SelectedMessage.Msg;
            if (text.Length > 30)
                text = text.Substring(0, 30) + "...";
            // ShowDialog blocks until the modal details window closes.
            ChatDetailsWindow chatDetailsWindow = new ChatDetailsWindow(this.devicesViewModel.SelectedItem, this.chatViewModel.SelectedMessage);
            chatDetailsWindow.ShowDialog();
        }

        private void OnCopyEvent(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(this.chatViewModel.SelectedMessage.Msg);
        }

        private void OnShowFilesEvent(object sender, RoutedEventArgs e)
        {
            // The folder is the path up to its last backslash, so "C:\Data\a.txt" opens "C:\Data"
            // in Explorer; a path with no backslash gives -1 and Substring throws.
            Process.Start(this.chatViewModel.SelectedMessage.Path.Substring(0, this.chatViewModel.SelectedMessage.Path.LastIndexOf('\\')));
        }

        private void OnOpenWith(object sender, RoutedEventArgs e)
        {
            System.Console.WriteLine("ssss   " + this.chatViewModel.SelectedMessage.Path.ToLower());
            // The "Open with" dialog is tried first, then the default association, then the dialog
            // once more.
            try
            {
                System.Diagnostics.Process.Start("rundll32.exe", string.Format("shell32.dll,OpenAs_RunDLL {0}", this.chatViewModel.SelectedMessage.Path.ToLower()));
            }
            catch
            {
                try
                {
                    System.Diagnostics.Process.Start(this.chatViewModel.SelectedMessage.Path.ToLower());
                }
                catch
                {
                    System.Diagnostics.Process.Start("rundll32.exe", string.Format("shell32.dll,OpenAs_RunDLL {0}", this.chatViewModel.SelectedMessage.Path.ToLower()));
                }
            }
        }
    }
}

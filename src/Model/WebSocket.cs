/*
 * Keeps one WebSocket4Net connection to the relay and translates between it and MainViewModel.
 * When the socket opens, it announces this PC with a FETCH and reports the license state to each
 * phone. It then queues uploads and downloads for unfinished entries and resends messages that
 * were never sent. Incoming JSON becomes a Task and is handled by type through CommandHelper
 * commands or dialogs. Each FETCH reply triggers the next FETCH. Errors and closes both reset
 * in-progress entries so that the next open picks them up again.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;
using WebSocket4Net;
using SuperSocket.ClientEngine;
using System.Windows.Threading;
using Newtonsoft.Json;
using Send2Phone.ViewModel.ViewModels;
using Send2Phone.Helper;
using Send2Phone.View.Windows;
using Send2Phone.ViewModel.Commands;
using AbCommons.Helper;
using System.Threading.Tasks;

namespace Send2Phone.Model
{
  public class WebSocket
  {
    public WebSocket4Net.WebSocket websocket;
    private MainViewModel model;
    /// <summary>
    /// Holds Unix seconds as a string and is refreshed on open and on each FETCH reply; a REGISTER
    /// reply reuses whichever value was stored last.
    /// </summary>
    private String time;

    public WebSocket(String url)
    {
      // The client is built on the UI thread at Send priority, and all four handlers are attached
      // before Open() is called.
      Application.Current.Dispatcher.Invoke(DispatcherPriority.Send, new Action(delegate
      {
        websocket = new WebSocket4Net.WebSocket(url, "", null, null, "", "", WebSocketVersion.None, null);
        websocket.Opened += new EventHandler(websocket_Opened);
        websocket.Error += new EventHandler<SuperSocket.ClientEngine.ErrorEventArgs>(websocket_Error);
        websocket.Closed += new EventHandler(websocket_Closed);
        websocket.MessageReceived += new EventHandler<MessageReceivedEventArgs>(websocket_MessageReceived);
        websocket.Open();
        // The main window's DataContext must be a MainViewModel, or this cast throws.
        this.model = (MainViewModel)((MainWindow)Application.Current.MainWindow).DataContext;
      }));
    }

    public void SendMessage(Task task)
    {
      Console.WriteLine("task:       " + JsonConvert.SerializeObject(task));
      // A MESSAGE body is encrypted with the task's id as key only when HasProgramExpired returns
      // false. The task passed in is changed in place, so its message stays encrypted after the
      // call.
      if (!AbRegistration.Model.Api.RegistrationApi.HasProgramExpired(App.AppInformation, 30, false))
      {
        if (task.type.Equals(Task.Type.MESSAGE))
        {
          task.message = AES256Encryptor.Encrypt(task.message, task.id);
        }
      }

      websocket.Send(JsonConvert.SerializeObject(task));
    }

    private void websocket_Opened(object sender, EventArgs e)
    {
      Console.WriteLine("OPENED!");

      // Truncates to whole seconds since the epoch; for example, 1234.9 elapsed seconds gives
      // "1234".
      DateTime zuluTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      TimeSpan difference = DateTime.UtcNow - zuluTime;
      time = ((Int64)difference.TotalSeconds).ToString();
      SendMessage(new Task(model.RegID, model.PCID, "", model.PCID, "", Environment.MachineName, "", Task.Type.FETCH, time, "", Guid.NewGuid().ToString(),""));

      ObservableCollection<Load> cmds = new ObservableCollection<Load>();
      foreach (Phone reg in model.DevicesViewModel.Phones)
      {
          var val = AbRegistration.Model.Api.RegistrationApi.HasProgramExpired(App.AppInformation, 30, false);
          var app_version = App.AppInformation.Version;
          // PREMIUM carries the negated expiry check as "True" or "False" in message and the app
          // version in url.
          SendMessage(new Task(model.RegID, model.PCID, reg.phone_id, model.PCID, reg.phone_id, Environment.MachineName, "", Task.Type.PREMIUM, time, (!val).ToString(), Guid.NewGuid().ToString(), app_version));
          // Entries are handled concurrently, so every Add to cmds is locked, and SendMessage may
          // run on several threads at once.
          Parallel.ForEach(reg.Entries, entry =>
          {
            // Entries with a url and NOT_LOADED progress become an upload if own, otherwise a
            // download. Entries with no url and NOT_LOADED are resent as a plain MESSAGE. Any
            // entry whose progress is not NOT_LOADED enters this branch, matches neither inner
            // test and is skipped.
            if ((!entry.url.Length.Equals(0)) || (!entry.Progress.Equals(Message.NOT_LOADED)))
            {
              if (!entry.url.Length.Equals(0) && entry.OwnMessage && entry.Progress.Equals(Message.NOT_LOADED))
              {
                // IsLoading marks the entry so that websocket_Error and websocket_Closed reset it
                // if the connection drops.
                entry.IsLoading = true;
                model.DevicesViewModel.UpdateMessage(entry);
                lock (cmds)
                {
                  cmds.Add(new UploadCommand(entry.Path, entry.id, reg, model));
                }
              }
              else
              {
                if (!entry.url.Length.Equals(0) && !entry.OwnMessage && entry.Progress.Equals(Message.NOT_LOADED))
                {
                  Task task = new Task(reg.id, reg.computer_id, reg.phone_id, reg.computer_id, reg.phone_id, reg.ComputerName, reg.PhoneName, Task.Type.MESSAGE, time, entry.Msg, entry.id, entry.url);
                  entry.IsLoading = true;
                  model.DevicesViewModel.UpdateMessage(entry);
                  lock (cmds)
                  {
                    cmds.Add(new DownloadCommand(entry, task, model));
                  }
                }
              }
            }
            else
            {
              SendMessage(new Task(reg.id, reg.computer_id, reg.phone_id, reg.computer_id, reg.phone_id, reg.ComputerName, reg.PhoneName, Task.Type.MESSAGE, time, entry.Msg, entry.id,""));
            }
          });
        
      }
      // The task list is replaced once, after every phone's entries have been scanned.
      model.Tasks = cmds;
    }

    private void websocket_Error(object sender, SuperSocket.ClientEngine.ErrorEventArgs e)
    {
      Console.WriteLine("S2P-Socket-Error: " + e.Exception.ToString());
      // Every entry still marked as loading goes back to NOT_LOADED and is refreshed through the
      // dispatcher, so the next Opened pass queues it again.
      foreach (Phone reg in model.DevicesViewModel.Phones)
      {
        foreach (Message entry in reg.Entries)
        {
          if (entry.IsLoading)
          {
            entry.IsLoading = false;
            entry.Progress = Message.NOT_LOADED;
            Application.Current.Dispatcher.Invoke(() => CommandHelper.UpdateMessage.Execute(entry), DispatcherPriority.Background);
          }
        }
      }
    }

    private void websocket_Closed(object sender, EventArgs e)
    {
      Console.WriteLine("Socket closed!");
      // This is the same reset as in websocket_Error, so a close and an error leave entries in the
      // same state.
      foreach (Phone reg in model.DevicesViewModel.Phones)
      {
        foreach (Message entry in reg.Entries)
        {
          if (entry.IsLoading)
          {
            entry.IsLoading = false;
            entry.Progress = Message.NOT_LOADED;
            Application.Current.Dispatcher.Invoke(() => CommandHelper.UpdateMessage.Execute(entry), DispatcherPriority.Background);
          }
        }
      }
    }

    private void websocket_MessageReceived(object sender, MessageReceivedEventArgs e)
    {
      Console.WriteLine("MSG:      " + e.Message);
      // Type values with no case here (UPDATE, REG_UPDATE, PREMIUM) are dropped.
      if (e.Message != null)
      {
        Task task = JsonConvert.DeserializeObject<Task>(e.Message);
        switch (task.type)
        {
          case Task.Type.FETCH:
            // If the server's id differs from RegID, it replaces RegID and is saved as the only
            // line of Data\ID.txt under local app data.
            if (!task.id.Equals(model.RegID))
            {
              model.RegID = task.id;
              var path = Path.Combine(ApplicationHelper.GetApplicationLocalAppDataPath(App.AppInformation), "Data");
              File.Delete(Path.Combine(path,"ID.txt"));
              File.WriteAllLines(Path.Combine(path, "ID.txt"), new String[] { task.id });
            }
            DateTime zuluTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            TimeSpan difference = DateTime.UtcNow - zuluTime;
            time = ((Int64)difference.TotalSeconds).ToString();
            // Answering with a new FETCH makes each server reply trigger the next request.
            SendMessage(new Task(model.RegID, model.PCID, "", model.PCID, "", Environment.MachineName, "", Task.Type.FETCH, time, "", Guid.NewGuid().ToString(),""));
            break;

          case Task.Type.REGISTER:
            //check if already registered
            Boolean double_reg = false;
            foreach (Phone r in model.DevicesViewModel.Phones)
            {
              // A phone counts as a duplicate only when both computer_id and phone_id match.
              if (r.computer_id.Equals(task.computer_id) && r.phone_id.Equals(task.phone_id))
              {
                double_reg = true;
              }
            }
            var license_val = AbRegistration.Model.Api.RegistrationApi.HasProgramExpired(App.AppInformation, 30, false);
            var app_version = App.AppInformation.Version;
            // PREMIUM is sent for duplicates too, stamped with the time last stored by open or
            // FETCH.
            SendMessage(new Task(model.RegID, model.PCID, task.phone_id, model.PCID, task.phone_id, Environment.MachineName, "", Task.Type.PREMIUM, time, (!license_val).ToString(), Guid.NewGuid().ToString(), app_version));
            if (double_reg)
            {
              CommandHelper.ViewChanged.Execute(ViewModel.ViewModels.View.Devices);
              Application.Current.Dispatcher.Invoke(delegate
              {
                AlreadyRegisteredWindow alert = new AlreadyRegisteredWindow();
                alert.ShowDialog();
              });
            }
            else
            {
              CommandHelper.InsertRegistration.Execute(task);
            }
            break;

          case Task.Type.REGISTER_ERROR:
            CommandHelper.ViewChanged.Execute(ViewModel.ViewModels.View.Devices);
            Application.Current.Dispatcher.Invoke(delegate
            {
              AlreadyRegisteredWindow alert = new AlreadyRegisteredWindow();
              alert.ShowDialog();
            });
            break;

          case Task.Type.DELETE_DEVICE:
            CommandHelper.ViewChanged.Execute(ViewModel.ViewModels.View.Devices);
            Application.Current.Dispatcher.Invoke(delegate
            {
                for(int i = 0; i < model.DevicesViewModel.Phones.Count; i++)
                {
                    Phone item = model.DevicesViewModel.Phones[i];
                    if (task.phone_id.Equals(item.phone_id) && task.computer_id.Equals(item.computer_id))
                    {
                      // SelectedItem is set right before removeSelectedPhone, which takes no
                      // argument, for each matching phone on the UI thread.
                      model.DevicesViewModel.SelectedItem = item;
                      model.DevicesViewModel.removeSelectedPhone();
                    }
                }
            });
            break;

          case Task.Type.MESSAGE:
            // Decryption mirrors SendMessage: only when the same expiry check returns false is the
            // body decrypted with the task id as key.
            if (!AbRegistration.Model.Api.RegistrationApi.HasProgramExpired(App.AppInformation, 30, false))
            {
              task.message = AES256Encryptor.Decrypt(task.message, task.id);
            }
            
            //if message is from own machine
            if (task.from.Equals(task.computer_id))
            {
              CommandHelper.UpdateMessage.Execute(task);
            }
            else
            {
              CommandHelper.InsertMessage.Execute(task);
            }
            break;

          case Task.Type.RENAME_REG:
              CommandHelper.UpdateRegistration.Execute(task);
            break;
        }
      }
    }
  }
}

/*
 * Bundles a Task, its Message, the WebSocket, the MainViewModel and a CancellationToken into one
 * object; the constructor stores each argument as given, and every property stays settable
 * afterwards.
 */
using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System.Threading;

namespace Send2Phone.Helper
{
  public class LoadObj
  {
    public Task task { get; set; }
    public Message msg { get; set; }
    public WebSocket socket { get; set;}
    public MainViewModel model { get; set; }
    public CancellationToken ct { get; set; }

    public LoadObj(Task task, Message msg, WebSocket socket, MainViewModel model, CancellationToken ct)
    {
      this.task = task;
      this.msg = msg;
      this.socket = socket;
      this.model = model;
      this.ct = ct;
    }
  }
}

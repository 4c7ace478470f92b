using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Net;
using System.Threading;

namespace Send2Phone.ViewModel.Commands
{
    /// <summary>
    /// Fetches a file that a phone announced from its address in the upload folder into the
    /// message's Path in the download folder.
    /// </summary>
    public class DownloadCommand : Load
    {
        public string id { get; set; }
        public CancellationTokenSource ct { get; set; } = new CancellationTokenSource();

        private readonly Message message;

        /// <summary>
        /// The task is the MESSAGE that announced the file; the message holds its address.
        /// </summary>
        public DownloadCommand(Message message, Model.Task task, MainViewModel model)
        {
            this.message = message;
            this.id = message.id;
        }

        public async System.Threading.Tasks.Task TransmitFile()
        {
            try
            {
                using (WebClient client = new WebClient())
                using (ct.Token.Register(client.CancelAsync))
                {
                    client.DownloadProgressChanged += (sender, e) => UploadCommand.ShowProgress(message, Math.Min(e.ProgressPercentage, 99));
                    await client.DownloadFileTaskAsync(new Uri(message.url), message.Path);
                }
                UploadCommand.ShowProgress(message, Message.LOADED);
            }
            catch (Exception)
            {
                // Cancelled or failed: NOT_LOADED, so a click or the next connection retries it.
                UploadCommand.ShowProgress(message, Message.NOT_LOADED);
            }
        }
    }
}

using AbRegistration.Model.Api;
using Send2Phone.Helper;
using Send2Phone.Model;
using Send2Phone.View.Windows;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;

namespace Send2Phone.ViewModel.Commands
{
    /// <summary>
    /// Sends one file to a phone: it is put into the upload folder under its own address, then
    /// announced with a MESSAGE task carrying the file name and that address.
    /// </summary>
    public class UploadCommand : Load
    {
        public string id { get; set; }
        public CancellationTokenSource ct { get; set; } = new CancellationTokenSource();

        private readonly string path;
        private readonly bool isNew;
        private readonly Phone phone;
        private readonly MainViewModel model;

        /// <summary>
        /// A null id makes a new message; an existing id and phone retry that message's upload.
        /// Without a phone the file goes to the selected one.
        /// </summary>
        public UploadCommand(string path, string id, Phone phone, MainViewModel model)
        {
            this.path = path;
            this.isNew = id == null;
            this.id = id ?? Guid.NewGuid().ToString();
            this.phone = phone ?? model.DevicesViewModel.SelectedItem;
            this.model = model;
        }

        public async System.Threading.Tasks.Task TransmitFile()
        {
            bool lite = RegistrationApi.HasProgramExpired(App.AppInformation, 30, false);
            if (new FileInfo(path).Length > (lite ? Globals.MAX_SIZE_LITE_REG : Globals.MAX_SIZE_REG))
            {
                Application.Current.Dispatcher.Invoke(() => new FileTooBigWindow(lite).ShowDialog());
                return;
            }

            string fileName = Path.GetFileName(path);
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            Message message;
            if (isNew)
            {
                string type = MimeMapper.GetMimeMapping(Path.GetExtension(fileName).ToLower()) ?? "file/others";
                string url = Globals.getWebServerPath() + id + "/" + Uri.EscapeDataString(fileName);
                message = new Message(id, phone.phone_id, fileName, url, path, timestamp, true, type, Message.NOT_LOADED);
                CommandHelper.InsertMessage.Execute(message);
            }
            else
            {
                message = phone.Entries.First(m => m.id == id);
            }

            try
            {
                HttpWebRequest request = WebRequest.CreateHttp(message.url);
                request.Method = "PUT";
                request.AllowWriteStreamBuffering = false;
                using (ct.Token.Register(request.Abort))
                using (FileStream file = File.OpenRead(path))
                {
                    request.ContentLength = file.Length;
                    using (Stream upload = await request.GetRequestStreamAsync())
                    {
                        byte[] buffer = new byte[81920];
                        int read;
                        while ((read = await file.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await upload.WriteAsync(buffer, 0, read, ct.Token);
                            ShowProgress(message, (int)(file.Position * 99 / Math.Max(1, file.Length)));
                        }
                    }
                    using (await request.GetResponseAsync()) { }
                }
                ShowProgress(message, Message.LOADED);
                model.WebSocket.SendMessage(new Model.Task(phone.id, phone.computer_id, phone.phone_id, phone.computer_id, phone.phone_id, phone.ComputerName, phone.PhoneName,
                    Model.Task.Type.MESSAGE, timestamp, fileName, id, message.url));
            }
            catch (Exception)
            {
                // Cancelled or failed: NOT_LOADED, so the next connection retries it.
                ShowProgress(message, Message.NOT_LOADED);
            }
        }

        /// <summary>
        /// Shows a transfer's progress, writing the message once it is LOADED.
        /// </summary>
        internal static void ShowProgress(Message message, int progress)
        {
            if (message.Progress != progress || progress == Message.NOT_LOADED)
            {
                message.Progress = progress;
                CommandHelper.UpdateMessage.Execute(message);
            }
        }
    }
}

/*
 * Draws a QR code as the panel background, encoding the registration and PC identifiers, the
 * machine name, a trial-state flag and a connectivity flag. The constructor draws it once using a
 * live internet check. Each ConnectionChanged event from the QR view model redraws it with the
 * reported connection state instead. GenerateQR renders the text as a 230-pixel PNG in memory and
 * wraps it in a WPF ImageBrush.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Hardcodet.Wpf.TaskbarNotification;
using Newtonsoft.Json;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;
using Send2Phone.Model;

using System.Drawing.Imaging;
using Send2Phone.ViewModel.ViewModels;
using Send2Phone.View.Windows;
using AbRegistration.Model.Api;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for QRView.xaml
    /// </summary>
    public partial class QRView : PageBase
    {

        private static BarcodeWriter writer = new BarcodeWriter();

        /// <summary>
        /// True while HasProgramExpired returns false; it is evaluated once per view instance, so
        /// it stays fixed while the view exists.
        /// </summary>
        private bool reg = !RegistrationApi.HasProgramExpired(App.AppInformation, 30, false);

        /// <summary>
        /// Needs App.Current.MainWindow to be a MainWindow whose DataContext is a MainViewModel;
        /// otherwise model is null and the constructor throws when it reads RegID.
        /// </summary>
        private MainViewModel model = ((App.Current.MainWindow as MainWindow).DataContext as MainViewModel);

        public QRView()
        {
            this.InitializeComponent();
            var avail = MainViewModel.InternetAvailability.IsInternetAvailable();
            // The payload is the prefix, RegID, PCID, machine name, then reg and availability as
            // True/False, joined by the &, &, $ and % separators.
            pnlQRBox.Background = GenerateQR("send2phone" + model.RegID + "&" + model.PCID + "&" + Environment.MachineName + "$" + reg.ToString() + "%" + avail.ToString());
            model.QRViewModel.ConnectionChanged += ConnectionChanged;
        }

        private void ConnectionChanged(bool conn)
        {
            Console.Write("Connection: " + conn.ToString());
            this.pnlQRBox.Background = 
                GenerateQR("send2phone" + model.RegID + "&" + model.PCID + "&" 
                + Environment.MachineName + "$" + reg.ToString() + "%" + conn.ToString());
        }

        private ImageBrush GenerateQR(string text)
        {
            QrCodeEncodingOptions options = new QrCodeEncodingOptions
            {
                DisableECI = true,
                CharacterSet = "UTF-8",
                Width = 230,
                Height = 230
            };

            writer = new BarcodeWriter();
            writer.Format = BarcodeFormat.QR_CODE;
            writer.Options = options;
            ZXing.BarcodeWriter barcodeWriter = new ZXing.BarcodeWriter();
            barcodeWriter.Options = options;
            barcodeWriter.Format = BarcodeFormat.QR_CODE;
            using (var qr = barcodeWriter.Write(text))
            using (var bmp = new System.Drawing.Bitmap(qr))
            using (MemoryStream memory = new MemoryStream())
            {
                bmp.Save(memory, ImageFormat.Png);
                // Rewinds the stream so the BitmapImage reads the PNG from its start; OnLoad makes
                // EndInit read the whole stream, so disposing it after return does not affect the
                // image.
                memory.Position = 0;
                BitmapImage bitmapimage = new BitmapImage();
                bitmapimage.BeginInit();
                bitmapimage.StreamSource = memory;
                bitmapimage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapimage.EndInit();

                return new System.Windows.Media.ImageBrush(bitmapimage);
            }
        }
    }
}

/*
 * Hosts the application: it creates the MainViewModel, makes it the DataContext and subscribes to
 * ViewChanged before calling Init, so any view change raised during Init reaches the handler. Each
 * view change trims memory, builds a new page for the requested view, updates the back button on
 * both the view model and the title bar, and shows the page in PageSwitcher.
 */
using static Send2Phone.Helper.CommandHelper;
using Send2Phone.View.Views;
using Send2Phone.ViewModel.ViewModels;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class MainWindow : Window
    {
        private MainViewModel mainViewModel;
        private DevicesViewModel deviceViewModel;
        private bool _fullscreenEnabled = true;

        public MainWindow()
        {
            this.InitializeComponent();

            mainViewModel = new MainViewModel();
            this.DataContext = mainViewModel;
            mainViewModel.ViewChanged += MainViewModel_ViewChanged;
            mainViewModel.Init();
        }

        private void MainViewModel_ViewChanged(Send2Phone.ViewModel.ViewModels.View view, bool fullscreen)
        {
            // Dispatcher.Invoke runs synchronously on the UI thread, so ViewChanged may be raised
            // from background threads.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                // The working set is trimmed and a full garbage collection is forced before each
                // new page is built.
                MinimizeFootprint();
                minimizeMemory();
                // Page stays null for any View value without a case, and the BackVisible read
                // below would then throw.
                Send2Phone.View.Views.PageBase page = null;
                switch (view)
                {
                    case Send2Phone.ViewModel.ViewModels.View.Devices:
                        page = new DeviceView();
                        break;

                    case Send2Phone.ViewModel.ViewModels.View.Chat:
                        page = new ChatView();
                        break;

                    case Send2Phone.ViewModel.ViewModels.View.About:
                        page = new AboutView();
                        break;

                    case Send2Phone.ViewModel.ViewModels.View.Settings:
                        page = new SettingsView();
                        break;

                    case Send2Phone.ViewModel.ViewModels.View.QR:
                        page = new QRView();
                        break;

                    case Send2Phone.ViewModel.ViewModels.View.Premium:
                        page = new PremiumWarningView();
                        break;
                }

                mainViewModel.BackBtnVisible = page.BackVisible;
                this.titlebar.changeBackVisibility(page.BackVisible);

                this.PageSwitcher.ShowPage(page);
            }));
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            CloseApplication.Execute(null);
        }

        #region Reduce memory foot print

        [DllImport("psapi.dll", EntryPoint = "EmptyWorkingSet")]
        private static extern int EmptyWorkingSet(IntPtr hwProc);

        private static void MinimizeFootprint()
        {
            // EmptyWorkingSet asks Windows to page out the process's working set; its return value
            // is ignored.
            EmptyWorkingSet(System.Diagnostics.Process.GetCurrentProcess().Handle);
        }

        private static void minimizeMemory()
        {
            // Collecting again after the finalizers run also reclaims objects that were released
            // by those finalizers.
            GC.Collect(GC.MaxGeneration);
            GC.WaitForPendingFinalizers();
            GC.Collect();
        }
        #endregion Reduce memory foot print
    }
}

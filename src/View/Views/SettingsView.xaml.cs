/*
 * Settings page code-behind that lets the user choose a save folder and opens a purchase page. The
 * chosen folder goes into the shared SettingsViewModel taken from the main window, and the
 * Settings view is then requested again.
 */
using AbCommons;
using AbRegistration.Model.Api;
using Send2Phone.Helper;
using Send2Phone.ViewModel.ViewModels;
using Send2Phone.View.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : PageBase
    {
        private SettingsViewModel settingsViewModel;

        public SettingsView()
        {
            // Assumes the main window is a MainWindow whose DataContext is a MainViewModel.
            settingsViewModel = ((App.Current.MainWindow as MainWindow).DataContext as MainViewModel).SettingsViewModel;
            InitializeComponent();
        }

        private void changePath(object sender, MouseButtonEventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = "Custom Description";
            // Cancelling the dialog leaves PathToSave unchanged and skips the view change.
            if (fbd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                settingsViewModel.PathToSave = fbd.SelectedPath;
                CommandHelper.ViewChanged.Execute(Send2Phone.ViewModel.ViewModels.View.Settings);
            }
        }

        private void PremiumBuy(object sender, MouseButtonEventArgs e)
        {
            // Zero or fewer remaining days opens the after-trial purchase page; any positive count
            // opens the within-trial page.
            if (RegistrationApi.GetDaysUntilProgramExpires(App.AppInformation, 30, false) <= 0)
            {
                System.Diagnostics.Process.Start("https://go.vendor.example/windows-in-app-buy-after-trial-s2p");
            }
            else
            {
                System.Diagnostics.Process.Start("https://go.vendor.example/windows-in-app-buy-within-trial-s2p");
            }
             
        }
    }
}

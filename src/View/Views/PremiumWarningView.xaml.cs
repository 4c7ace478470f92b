/*
 * Offers a choice after the trial: the buy handler opens the store page through Process.Start, and
 * the stay-basic handler runs the shared ViewChanged command to return to the Devices view.
 */
using static Send2Phone.Helper.CommandHelper;
using System.Diagnostics;
using System.Windows.Input;

namespace Send2Phone.View.Views
{
    public partial class PremiumWarningView : PageBase
    {
        public PremiumWarningView()
        {
            InitializeComponent();
        }

        private void PremiumBuy(object sender, MouseButtonEventArgs e)
        {
            Process.Start("https://store.example/windows-in-app-buy-after-trial-s2p");
        }

        private void StayBasic(object sender, MouseButtonEventArgs e)
        {
            ViewChanged.Execute(Send2Phone.ViewModel.ViewModels.View.Devices);
        }
    }
}

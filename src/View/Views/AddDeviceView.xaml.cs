using System.Windows.Controls;

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for AddDeviceView.xaml
    /// </summary>
    public partial class AddDeviceView : UserControl
    {
        /// <summary>
        /// Plain UserControl, not a PageBase, so it is not a page the main window switches to.
        /// </summary>
        public AddDeviceView()
        {
            this.InitializeComponent();
        }
    }
}

namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for AboutView.xaml
    /// </summary>
    public partial class AboutView : PageBase
    {
        /// <summary>
        /// Static page; all content is in the XAML.
        /// </summary>
        public AboutView()
        {
            this.InitializeComponent();
        }
    }
}

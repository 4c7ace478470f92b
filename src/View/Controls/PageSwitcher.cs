using Send2Phone.View.Views;
using System.Windows.Controls;

namespace Send2Phone.View.Controls
{
    /// <summary>
    /// The main window's page area: it shows one page at a time.
    /// </summary>
    public class PageSwitcher : ContentControl
    {
        public void ShowPage(PageBase page)
        {
            Content = page;
        }
    }
}

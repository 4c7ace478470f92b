/*
 * Passes the online state on to subscribers of ConnectionChanged; nothing is raised while none is
 * attached.
 */
namespace Send2Phone.ViewModel.ViewModels
{
    public class QRViewModel
    {
        public event ConnectionChanged ConnectionChanged;

        public void InvokeConnectionChanged(bool connected)
        {
            if (ConnectionChanged != null)
                ConnectionChanged(connected);
        }
    }
}

/*
 * Declares callbacks for connection, view and scroll changes, and the screens a view change can
 * select.
 */
namespace Send2Phone.ViewModel.ViewModels
{
    public delegate void ConnectionChanged(bool conn);

    public delegate void ViewChanged(View view, bool fullscreen);

    public delegate void ScrollDown();

    public enum View { Devices, Settings, About, Chat, QR, Premium }
}

/*
 * Exposes one shared instance of each command as a static readonly field, so every caller that
 * reads a field gets the same command object. The instances are created once, when the class is
 * first used, and the fields cannot be reassigned.
 */
using Send2Phone.ViewModel.Commands;

namespace Send2Phone.Helper
{
    public static class CommandHelper
    {
        /// <summary>
        /// Commands that act on the application window and the current view.
        /// </summary>
        public static readonly CloseApplicationCommand CloseApplication = new CloseApplicationCommand();
        public static readonly ShowApplicationCommand ShowApplication = new ShowApplicationCommand();
        public static readonly MinimizeApplicationCommand MinimzeApplication = new MinimizeApplicationCommand();
        public static readonly MinimizeToTrayApplicationCommand MinimzeToTrayApplication = new MinimizeToTrayApplicationCommand();
        public static readonly ToggleApplicationSizeCommand ToggleApplication = new ToggleApplicationSizeCommand();
        public static readonly ViewChangedCommand ViewChanged = new ViewChangedCommand();

        /// <summary>
        /// Commands that insert, update or delete registrations, chats and messages.
        /// </summary>
        public static readonly RegistrationInsertionCommand InsertRegistration = new RegistrationInsertionCommand();
        public static readonly RegistrationDeletionCommand DeleteRegistration = new RegistrationDeletionCommand();
        public static readonly RegistrationUpdateCommand UpdateRegistration = new RegistrationUpdateCommand();
        public static readonly ChatDeletionCommand DeleteChat = new ChatDeletionCommand();
        public static readonly MessageInsertionCommand InsertMessage = new MessageInsertionCommand();
        public static readonly MessageUpdateCommand UpdateMessage = new MessageUpdateCommand();
        public static readonly MessageDeletionCommand DeleteMessage = new MessageDeletionCommand();
    }
}

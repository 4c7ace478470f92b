/*
 * Exposes the download folder as a bindable setting: reading goes through Globals.personalPath,
 * and writing stores the new path as the only line of DLPath.txt in the program's Data folder,
 * then raises a change notification.
 */
using AbCommons.Helper;
using Send2Phone.Helper;
using System.IO;

namespace Send2Phone.ViewModel.ViewModels
{
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// The download folder, kept in DLPath.txt where Globals.personalPath reads it.
        /// </summary>
        public string PathToSave
        {
            get { return Globals.personalPath(); }
            set
            {
                // WriteAllLines replaces the whole file, so only the latest folder is kept.
                File.WriteAllLines(Path.Combine(ApplicationHelper.GetApplicationLocalAppDataPath(App.AppInformation), "Data", "DLPath.txt"), new string[] { value });
                OnPropertyChanged("PathToSave");
            }
        }
    }
}

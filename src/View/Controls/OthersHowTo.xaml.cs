/*
 * Sets up a help panel and fills its storePath text with the ReceivedFiles folder under Send2Phone
 * in the user's Personal (Documents) folder.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Controls
{
    /// <summary>
    /// Interaction logic for OthersHowTo.xaml
    /// </summary>
    public partial class OthersHowTo : UserControl
    {
        public OthersHowTo()
        {
            InitializeComponent();
            this.storePath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\Send2Phone\ReceivedFiles";
        }
    }
}

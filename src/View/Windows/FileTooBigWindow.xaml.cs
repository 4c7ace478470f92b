/*
 * Tells the user that a file is too big. The constructor picks the lite or premium wording from
 * application resources by key, and the button handler just closes the window.
 */
using static Send2Phone.Helper.CommandHelper;
using System.Windows;

namespace Send2Phone.View.Windows
{
    public partial class FileTooBigWindow : Window
    {
        public FileTooBigWindow(bool lite)
        {           
            this.InitializeComponent();
            if (lite)            
                this.fileTooBigTxt.Text = (string)System.Windows.Application.Current.Resources["Send2Phone.fileTooBigForLite"];           
            else            
                this.fileTooBigTxt.Text = (string)System.Windows.Application.Current.Resources["Send2Phone.fileTooBigForPre"];            
        }

        private void OnEndWindowEvent(object sender,RoutedEventArgs e)
        {
            Close();
        }
    }
}

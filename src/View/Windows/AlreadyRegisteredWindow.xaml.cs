using System.Windows;

namespace Send2Phone.View.Windows
{
    /// <summary>
    /// Tells that a phone that asked to pair is already paired; OK closes it (IsCancel).
    /// </summary>
    public partial class AlreadyRegisteredWindow : Window
    {
        public AlreadyRegisteredWindow()
        {
            InitializeComponent();
        }
    }
}

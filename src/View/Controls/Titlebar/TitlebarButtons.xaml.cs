/*
 * Hosts the title bar buttons, binding them to the control itself, and fades the back button in or
 * out over 0.2 seconds with eased opacity animations.
 */
using Artefact.Animation;
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Controls.Titlebar
{
    /// <summary>
    /// Interaction logic for TitlebarButtons.xaml
    /// </summary>
    public partial class TitlebarButtons : UserControl
    {
        public TitlebarButtons()
        {
            this.DataContext = this;
            InitializeComponent();
        }

        public void changeBackVisibility(bool visible)
        {
            double duration = 0.2;
            if (visible == true)
            {
                // The button is made visible before it fades in, otherwise the opacity change
                // would not be seen.
                this.titlebarBtns.BackBtn.Visibility = Visibility.Visible;
                ArtefactAnimator.AddEase(titlebarBtns.BackBtn, UIElement.OpacityProperty, 1, duration, AnimationTransitions.CubicEaseIn, 0);
            }
            else
            {
                // Hiding waits until the fade-out finishes, and Hidden, unlike Collapsed, keeps
                // the button's layout space.
                ArtefactAnimator.AddEase(titlebarBtns.BackBtn, UIElement.OpacityProperty, 0, duration, AnimationTransitions.CubicEaseOut, 0).
                    OnComplete(delegate(EaseObject o, double percentage)
                    {
                        this.titlebarBtns.BackBtn.Visibility = Visibility.Hidden;
                    });
            }
        }
    }
}

/*
 * A base UserControl with a bool dependency property registered as "BackVisibility", which the
 * BackVisible wrapper reads and writes.
 */
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Views
{
    public class PageBase : UserControl
    {
        public static DependencyProperty BackProperty =
            DependencyProperty.Register("BackVisibility", typeof(bool), typeof(PageBase));

        public bool BackVisible
        {
            get { return (bool)GetValue(BackProperty); }
            set { SetValue(BackProperty, value); }
        }
    }
}

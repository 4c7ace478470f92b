// Stand-in for Hardcodet.NotifyIcon.Wpf (not served), written from the program's calls.
// Only the members the program calls; the tray icon is a System.Windows.Forms.NotifyIcon.
using System;
using System.Drawing;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Forms = System.Windows.Forms;

namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// This stub offers only None and Info; the library's BalloonIcon also has Warning and Error.
    /// </summary>
    public enum BalloonIcon
    {
        None,
        Info
    }

    /// <summary>
    /// The tray icon shows while Visibility is Visible; a double-click runs DoubleClickCommand.
    /// </summary>
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register("ToolTipText", typeof(string), typeof(TaskbarIcon),
                new PropertyMetadata(string.Empty, (d, e) => ((TaskbarIcon)d).notifyIcon.Text = (string)e.NewValue));

        public static readonly DependencyProperty DoubleClickCommandProperty =
            DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(TaskbarIcon));

        private readonly Forms.NotifyIcon notifyIcon = new Forms.NotifyIcon();

        public TaskbarIcon()
        {
            Assembly entry = Assembly.GetEntryAssembly();
            notifyIcon.Icon = entry != null ? Icon.ExtractAssociatedIcon(entry.Location) : SystemIcons.Application;
            notifyIcon.DoubleClick += NotifyIcon_DoubleClick;
            notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        public string ToolTipText
        {
            get { return (string)GetValue(ToolTipTextProperty); }
            set { SetValue(ToolTipTextProperty, value); }
        }

        public ICommand DoubleClickCommand
        {
            get { return (ICommand)GetValue(DoubleClickCommandProperty); }
            set { SetValue(DoubleClickCommandProperty, value); }
        }

        public void ShowBalloonTip(string title, string message, BalloonIcon icon)
        {
            notifyIcon.ShowBalloonTip(3000, title, message, icon == BalloonIcon.Info ? Forms.ToolTipIcon.Info : Forms.ToolTipIcon.None);
        }

        public void Dispose()
        {
            notifyIcon.Visible = false;
            notifyIcon.Dispose();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
                notifyIcon.Visible = Visibility == Visibility.Visible;
        }

        private void NotifyIcon_DoubleClick(object sender, EventArgs e)
        {
            ICommand command = DoubleClickCommand;
            // This stub always passes null as the command parameter, while the library's
            // TaskbarIcon passes its DoubleClickCommandParameter, which the stub lacks.
            if (command != null && command.CanExecute(null))
                command.Execute(null);
        }
    }
}

using Send2Phone.Model;
using Send2Phone.ViewModel.ViewModels;
using Send2Phone.View.Windows;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Send2Phone.Helper;
namespace Send2Phone.View.Views
{
    /// <summary>
    /// Interaction logic for DeviceView.xaml
    /// </summary>
    public partial class DeviceView : PageBase
    {
        private DevicesViewModel devicesViewModel;
        public DeviceView()
        {
            InitializeComponent();
            // The main window must already exist with a MainViewModel as DataContext, or this
            // throws. The view shares that model's DevicesViewModel rather than owning one.
            devicesViewModel = ((App.Current.MainWindow as MainWindow).DataContext as MainViewModel).DevicesViewModel;
            DataContext = devicesViewModel;
        }

        /// <summary>
        /// Hooked to PreviewMouseLeftButtonDown on each item, so it runs on every click, even on
        /// the selected row, and before the ListBox changes selection. It sets SelectedItem itself
        /// and then opens the chat for that phone, unless the click is on the row's Rename button.
        /// </summary>
        private void ListBoxSelectionChanged(object sender, RoutedEventArgs e)
        {
            Phone p = (Phone)(sender as ListBoxItem).DataContext;
            devicesViewModel.SelectedItem = p;
            for (DependencyObject d = e.OriginalSource as Visual; d != null && d != sender; d = VisualTreeHelper.GetParent(d))
                if (d is Button) return;
            ((App.Current.MainWindow as MainWindow).DataContext as MainViewModel).ChatViewModel.Messages = p.Entries;
            CommandHelper.ViewChanged.Execute(Send2Phone.ViewModel.ViewModels.View.Chat);
        }

        /// <summary>
        /// Each dialog receives whatever SelectedItem holds when the menu item is clicked.
        /// </summary>
        private void OnDeleteDeviceEvent(object sender, RoutedEventArgs e)
        {
            ConfirmDeviceDeletionWindow cldw = new ConfirmDeviceDeletionWindow(devicesViewModel.SelectedItem);
            cldw.ShowDialog();
        }

        private void OnDeleteChatEvent(object sender, RoutedEventArgs e)
        {
            ConfirmChatDeletionWindow cldw = new ConfirmChatDeletionWindow(devicesViewModel.SelectedItem);
            cldw.ShowDialog();
        }

        /// <summary>
        /// From the template's Rename button, the container's preview handler has already run, so
        /// SelectedItem is the clicked row's phone.
        /// </summary>
        private void OnDeviceRenameEvent(object sender, RoutedEventArgs e)
        {
            RenameWindow rw = new RenameWindow(devicesViewModel.SelectedItem);
            rw.ShowDialog();
        }

        private void OnDeviceDetailsEvent(object sender, RoutedEventArgs e)
        {
            DetailsWindow dw = new DetailsWindow(devicesViewModel.SelectedItem);
            dw.ShowDialog();
        }
    }
}

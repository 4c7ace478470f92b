/*
 * Turns files and folders dropped onto the control into upload tasks for the main window's view
 * model. While dragging over, every drop effect is offered. On a drop, folders are flattened into
 * their files, each path is wrapped in an upload command, and the view model's task list is
 * replaced.
 */
using Send2Phone.Model;
using Send2Phone.ViewModel.Commands;
using Send2Phone.ViewModel.ViewModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;

namespace Send2Phone.View.Controls
{
    /// <summary>
    /// Interaction logic for FirstMessageView.xaml
    /// </summary>
    public partial class FirstMessageView : UserControl
    {
        private MainViewModel model;

        public FirstMessageView()
        {
            // The cast fails unless the main window already exists and its DataContext is a
            // MainViewModel.
            model = (MainViewModel)Application.Current.MainWindow.DataContext;
            InitializeComponent();
        }

        private void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        private void OutputFolderDrop(object sender, DragEventArgs e)
        {
            e.Handled = true;
            string[] dropped = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if (dropped == null)
            {
                return;
            }
            List<string> paths = new List<string>();
            foreach (string i in dropped)
            {
                if (Directory.Exists(i))
                {
                    // Only the folder's top-level files are added; subfolders are skipped.
                    paths.AddRange(Directory.GetFiles(i));
                }
                else
                {
                    paths.Add(i);
                }
            }
            ObservableCollection<Load> tasks = new ObservableCollection<Load>();
            foreach (string path in paths)
            {
                tasks.Add(new UploadCommand(path, null, null, model));
            }
            // Replaces any previous task list instead of appending to it.
            model.Tasks = tasks;
        }
    }
}

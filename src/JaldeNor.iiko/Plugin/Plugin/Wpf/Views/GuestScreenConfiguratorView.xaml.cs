/*
 * Code-behind for the settings window; saving stores the edits through the view model bound as
 * DataContext and then closes the window.
 */
using System.Windows;
using Plugin.App.Wpf.ViewModels;

namespace Plugin.App.Wpf.Views
{
    public partial class GuestScreenConfiguratorView : Window
    {
        public GuestScreenConfiguratorView()
        {
            InitializeComponent();
        }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            ((GuestScreenConfiguratorViewModel)DataContext).Save();
            Close();
        }
    }
}

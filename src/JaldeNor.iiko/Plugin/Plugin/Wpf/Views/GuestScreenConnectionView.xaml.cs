/*
 * WPF window whose code-behind only loads its XAML; DialogService sets its DataContext.
 */
using System.Windows;

namespace Plugin.App.Wpf.Views
{
    public partial class GuestScreenConnectionView : Window
    {
        public GuestScreenConnectionView()
        {
            InitializeComponent();
        }
    }
}

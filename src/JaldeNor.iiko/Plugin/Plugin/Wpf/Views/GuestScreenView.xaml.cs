/*
 * Code-behind for the guest-screen window: once loaded, it shows the view model's page in the
 * browser control and reloads it each time the page changes.
 */
using System;
using System.Windows;
using Plugin.App.Wpf.ViewModels;

namespace Plugin.App.Wpf.Views
{
    public partial class GuestScreenView : Window
    {
        public GuestScreenView()
        {
            InitializeComponent();
            Loaded += (sender, args) =>
            {
                var viewModel = (GuestScreenViewModel)DataContext;
                Browser.NavigateToString(viewModel.Page);
                // BeginInvoke moves each reload onto this window's dispatcher, because the change
                // event can arrive on another thread.
                viewModel.PropertyChanged += (s, e) => Dispatcher.BeginInvoke(new Action(() => Browser.NavigateToString(viewModel.Page)));
            };
        }
    }
}

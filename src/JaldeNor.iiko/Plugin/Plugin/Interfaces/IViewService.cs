/*
 * Contract for opening the plugin's windows; showing the guest screen also returns its view model.
 */
using Plugin.App.Wpf.ViewModels;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        void ShowGuestScreenConnection();

        void ShowGuestScreenConfigurator();

        GuestScreenViewModel ShowGuestScreen();
    }
}

/*
 * Opens the plugin's WPF windows through the injected dialog service, each attached as
 * ProcessAttachingType.Local. The connection and configurator windows use ShowDialog. The guest
 * screen uses Show on a non-primary display, and its view model is returned.
 */
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        private readonly IDialogService _dialogService;
        private readonly Serilog.ILogger _logger;

        public ViewService(IDialogService dialogService, Serilog.ILogger logger)
        {
            _dialogService = dialogService;
            _logger = logger;
        }

        public void ShowGuestScreenConnection()
        {
            _dialogService.ShowDialog<GuestScreenConnectionViewModel>(ProcessAttachingType.Local);
        }

        public void ShowGuestScreenConfigurator()
        {
            _dialogService.ShowDialog<GuestScreenConfiguratorViewModel>(ProcessAttachingType.Local);
        }

        public GuestScreenViewModel ShowGuestScreen()
        {
            // The predicate asks for any display that is not the primary one. A null result below
            // means only one display is attached.
            var secondaryScreen = ScreenHelper.GetScreen(item => !item.Primary);
            if (secondaryScreen == null)
            {
                _logger.Information("Гостевой экран отсутствует, вывод QR кода для гостя не производится.");
                // Callers get null instead of a view model on a single-display setup and must
                // check for it.
                return null;
            }

            _logger.Debug("Сработал метод показа гостевого экрана.");

            return _dialogService.Show<GuestScreenViewModel>(ProcessAttachingType.Local, secondaryScreen);
        }
    }
}

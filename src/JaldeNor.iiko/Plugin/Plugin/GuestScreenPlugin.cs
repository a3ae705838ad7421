/*
 * Builds an Autofac container for the plugin's services, logger, workers and view models, rooted
 * in a "GuestScreen" folder beside the plugin assembly. It then adds two plugin-menu buttons whose
 * handlers open the connection and settings windows through the resolved view service.
 * BuildContainer eagerly resolves every registered type marked with PrecreationAttribute, so those
 * components are built while the plugin loads rather than on first use. Dispose releases the
 * buttons first and then the container, which disposes the components it owns.
 */
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using Autofac;
using LazyCache;
using LazyCache.Providers;
using Microsoft.Extensions.Caching.Memory;
using Plugin.App.Interfaces;
using Plugin.App.Services;
using Plugin.App.Workers;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Models;
using Plugin.Sdk.Wpf.Services;
using Resto.Front.Api;
using Serilog;
using TerminalService.Sdk.Services;

namespace Plugin.App
{
    [PluginLicenseModuleId(GeneralConstantsService.PluginLicense)]
    public sealed class GuestScreenPlugin : IFrontPlugin
    {
        /// <summary>
        /// Holds the disposables returned for each menu button so one Dispose call releases both
        /// together.
        /// </summary>
        private readonly CompositeDisposable _buttons = new CompositeDisposable();
        private readonly IContainer _container;

        public GuestScreenPlugin()
        {
            // With the assembly at C:\Plugins\X\Plugin.dll, the folder is
            // C:\Plugins\X\GuestScreen; both the log file and the terminal service use it.
            _container = BuildContainer(Path.Combine(Path.GetDirectoryName(typeof(GuestScreenPlugin).Assembly.Location), "GuestScreen"));

            var viewService = _container.Resolve<IViewService>();
            _buttons.Add(PluginContext.Operations.AddButtonToPluginsMenu("Гостевой экран: подключение", viewService.ShowGuestScreenConnection));
            _buttons.Add(PluginContext.Operations.AddButtonToPluginsMenu("Гостевой экран: настройки", viewService.ShowGuestScreenConfigurator));
        }

        public static IContainer BuildContainer(string folder)
        {
            var builder = new ContainerBuilder();
            // Host objects are marked externally owned so disposing the container never disposes
            // PluginContext's notifications or operations.
            builder.RegisterInstance(PluginContext.Notifications).ExternallyOwned();
            builder.RegisterInstance(PluginContext.Operations).ExternallyOwned();
            builder.RegisterInstance(new CachingService(new MemoryCacheProvider(new MemoryCache(new MemoryCacheOptions())))).As<IAppCache>();
            builder.RegisterInstance(new LoggerConfiguration().MinimumLevel.Debug().WriteTo.File(Path.Combine(folder, "plugin.log")).CreateLogger()).As<ILogger>();
            builder.RegisterInstance(new LocalTerminalService(folder)).AsImplementedInterfaces();
            builder.RegisterTypes(typeof(GeneralConstantsService), typeof(ContextService), typeof(LoyaltyService), typeof(ViewService), typeof(DialogService))
                .AsImplementedInterfaces().SingleInstance();
            // These are exposed only under their direct base class, so consumers must depend on
            // that base type; resolving the concrete class fails.
            builder.RegisterTypes(typeof(GuestScreenRemoteConfigurationService), typeof(ExampleResourceService)).As(type => type.BaseType).SingleInstance();
            builder.RegisterTypes(typeof(GeneralTerminalInfo), typeof(SecondScreenDisplayWorker)).SingleInstance();
            // No lifetime is given, so Autofac builds a new view model on every resolve and each
            // window gets fresh state.
            builder.RegisterTypes(typeof(GuestScreenViewModel), typeof(GuestScreenConnectionViewModel), typeof(GuestScreenConfiguratorViewModel));

            var container = builder.Build();
            // IsDefined is called with inherit false, so only types that carry the attribute
            // themselves are precreated; the resolved instances are discarded but stay tracked by
            // the container.
            container.ComponentRegistry.Registrations
                .Select(registration => registration.Activator.LimitType)
                .Where(type => type.IsDefined(typeof(PrecreationAttribute), false))
                .ToList()
                .ForEach(type => container.Resolve(type));

            return container;
        }

        public void Dispose()
        {
            _buttons.Dispose();
            _container.Dispose();
        }
    }
}

/*
 * Supplies the guest screen configuration through the shared remote configuration base. It gives
 * the file name the configuration is stored under and the defaults produced by GetDefaultConfig.
 */
using LazyCache;
using Plugin.App.Models.Config;
using Plugin.Sdk.Models;
using Plugin.Sdk.Services;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public sealed class GuestScreenRemoteConfigurationService : RemoteConfigurationService<GuestScreenConfig>
    {
        public GuestScreenRemoteConfigurationService(
            ITerminalService terminalService,
            GeneralTerminalInfo generalTerminal,
            IAppCache appCache,
            ILogger logger)
            : base(terminalService, generalTerminal, appCache, logger)
        {
        }

        protected override string ConfigFileName { get; } = "guest_screen_config.json";

        /// <summary>
        /// Passes straight through to the base implementation.
        /// </summary>
        public override void Save(GuestScreenConfig config)
        {
            base.Save(config);
        }

        protected override GuestScreenConfig GetDefaultConfig()
        {
            // Defaults turn on the plugin, the web view and the app, with no HTML template, a QR
            // code expiration value of 5 and an empty connection list.
            return new GuestScreenConfig
            {
                PluginEnabled = true,
                WebViewSettings = new WebViewSettings
                {
                    HtmlTemplate = null,
                    Enabled = true
                },
                AppSettings = new AppSettings
                {
                    Enabled = true,
                    QRCodeExpirationTime = 5,
                    Connections = new System.Collections.Generic.List<AppConnection>()
                }
            };
        }
    }
}

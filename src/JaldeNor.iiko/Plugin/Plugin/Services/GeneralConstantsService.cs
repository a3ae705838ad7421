/*
 * Serves fixed settings through IGeneralConstantsService: license module id, version, endpoints
 * for Sentry and logs, project and component identifiers, release type and connection options.
 * Each member returns a literal or constant, so changing a value means editing this class.
 */
using Plugin.Sdk.Interfaces;

namespace Plugin.App.Services
{
    public sealed class GeneralConstantsService : IGeneralConstantsService
    {
        /// <summary>
        /// Being const, these two values are compiled into any assembly that reads them directly.
        /// The properties below read them through this class instead.
        /// </summary>
        public const int PluginLicense = 21016318;
        public const string Version = "0.4.2";

        public int PluginLicenseModuleId => PluginLicense;

        public string IikoUserPin => "USER_PIN";

        public string ReleaseVersion => Version;

        public string SentryDsn => "https://SENTRY_PUBLIC_KEY@sentry.tracking.example/50";

        public string ElkUrl => "https://logs.elk.example";

        public string ProjectName => "iiko-braleria-guest-screen";

        public string ReleaseType => "dev";

        public string AppMetricaToken => string.Empty;

        public string ComponentKey => "iiko-braleria-guest-screen";

        public string ComponentToken => "COMPONENT_TOKEN";

        public bool MqConnection => true;

        public int ConectionInterval => 1;
    }
}

/*
 * Resource service for the guest screen that loads its resources on construction and always
 * reports the light theme.
 */
using Plugin.App.Models.Config;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Services;

namespace Plugin.App.Services
{
    public class ExampleResourceService : ResourceService
    {
        public ExampleResourceService(RemoteConfigurationService<GuestScreenConfig> config)
        {
            Load();
        }

        protected override bool IsDarkTheme => false;
    }
}

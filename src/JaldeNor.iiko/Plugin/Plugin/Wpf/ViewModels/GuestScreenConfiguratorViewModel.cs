/*
 * Edits a detached copy of the remote guest-screen configuration and writes it back only when Save
 * is called.
 */
using Newtonsoft.Json;
using Plugin.App.Models.Config;
using Plugin.Sdk.Services;

namespace Plugin.App.Wpf.ViewModels
{
    public class GuestScreenConfiguratorViewModel
    {
        private readonly RemoteConfigurationService<GuestScreenConfig> _configurationService;

        public GuestScreenConfiguratorViewModel(RemoteConfigurationService<GuestScreenConfig> configurationService)
        {
            _configurationService = configurationService;
            // A JSON round trip makes a deep copy, so form edits never touch the object returned
            // by Get(); closing without Save discards them.
            Config = JsonConvert.DeserializeObject<GuestScreenConfig>(JsonConvert.SerializeObject(configurationService.Get()));
        }

        public GuestScreenConfig Config { get; }

        public void Save()
        {
            _configurationService.Save(Config);
        }
    }
}

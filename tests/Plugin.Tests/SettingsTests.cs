/*
 * These tests check that settings come as defaults until saved and that a saved value is read back
 * by a container rebuilt over the same folder. They also check that the configurator's edits reach
 * the stored settings only through Save.
 */
using System.IO;
using Autofac;
using Plugin.App.Models.Config;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Services;
using Xunit;

namespace Plugin.App.Tests
{
    public class SettingsTests : PluginTest
    {
        [Fact]
        public void GivesTheDefaultsUntilSavedThenWhatTheTerminalServiceKeeps()
        {
            var config = Settings.Get();
            // The defaults are expected to have the plug-in and web view enabled, no HTML template
            // and loyalty off.
            Assert.True(config.PluginEnabled && config.WebViewSettings.Enabled && config.WebViewSettings.HtmlTemplate == null);
            Assert.False(config.LoyaltySettings.LoyaltyEnabled);
            config.AppSettings.QRCodeExpirationTime = 9;
            Settings.Save(config);

            // The first container is disposed and a new one is built over the same Folder. The
            // restarted container is expected to read 9 back from the file that Save wrote there.
            Container.Dispose();
            using (var restarted = GuestScreenPlugin.BuildContainer(Folder))
            {
                Assert.Equal(9, restarted.Resolve<RemoteConfigurationService<GuestScreenConfig>>().Get().AppSettings.QRCodeExpirationTime);
            }
        }

        [Fact]
        public void ConfiguratorSavesOnlyWhenAsked()
        {
            var configurator = Container.Resolve<GuestScreenConfiguratorViewModel>();
            // The configurator's Config must be a separate copy, so this edit leaves the stored
            // PluginEnabled true until Save runs.
            configurator.Config.PluginEnabled = false;
            Assert.True(Settings.Get().PluginEnabled);

            configurator.Save();
            Assert.False(Settings.Get().PluginEnabled);
            // The file is searched for in all subfolders of Folder. Indented JSON writes a space
            // after the colon, which the expected text includes.
            Assert.Contains("\"PluginEnabled\": false", File.ReadAllText(Directory.GetFiles(Folder, "guest_screen_config.json", SearchOption.AllDirectories)[0]));
        }
    }
}

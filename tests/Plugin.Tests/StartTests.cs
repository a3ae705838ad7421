/*
 * Creating the plug-in should add two menu buttons to Front and start a worker, whose log reports
 * that no guest screen is present. Disposing the plug-in should remove the buttons and log that
 * the worker stopped.
 */
using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Plugin.App.Tests
{
    public class StartTests : PluginTest
    {
        [Fact]
        public void AddsTheMenuButtonsAndStartsTheWorkerUntilDisposed()
        {
            var log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GuestScreen", "plugin.log");
            // The log lies beside the test binaries rather than in Folder, so it is deleted first
            // to keep earlier runs' lines out of the asserts. Deleting a missing file does not
            // throw.
            File.Delete(log);

            var plugin = new GuestScreenPlugin();
            Assert.Equal(new[] { "Гостевой экран: подключение", "Гостевой экран: настройки" }, Front.Buttons.Keys);
            // The test waits up to ten seconds for the worker to log the missing guest screen.
            Assert.True(SpinWait.SpinUntil(() => File.ReadAllText(log).Contains("Гостевой экран отсутствует"), 10000));
            plugin.Dispose();

            // Disposing the plug-in must dispose every handle returned by AddButtonToPluginsMenu,
            // which empties Buttons.
            Assert.Empty(Front.Buttons);
            Assert.Contains("Воркер SecondScreenDisplayWorker остановлен", File.ReadAllText(log));
        }
    }
}

using System;
using System.IO;
using Autofac;
using Plugin.App.FrontStandIn;
using Plugin.App.Models.Config;
using Plugin.Sdk.Services;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.App.Tests
{
    public abstract class PluginTest : IDisposable
    {
        protected PluginTest()
        {
            // Front's constructor overwrites the static PluginContext services. Tests share those
            // statics, which is why parallel test runs are disabled for this assembly.
            Front = Front.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "example.json"));
            Container = GuestScreenPlugin.BuildContainer(Folder);
        }

        /// <summary>
        /// The auto-property initializer runs before the constructor body, so BuildContainer
        /// already sees this folder. The new GUID keeps each test's saved files apart.
        /// </summary>
        protected string Folder { get; } = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        protected Front Front { get; }

        protected IContainer Container { get; }

        /// <summary>
        /// The container is resolved on every read; callers use it to get or change the cached
        /// GuestScreenConfig.
        /// </summary>
        protected RemoteConfigurationService<GuestScreenConfig> Settings => Container.Resolve<RemoteConfigurationService<GuestScreenConfig>>();

        public void Dispose()
        {
            Container.Dispose();
        }
    }
}

/*
 * These tests check the plug-in's view models. The guest-screen page embeds the context as JSON
 * and follows order changes. A configured HTML template takes the context in place of its
 * placeholder, and Close shuts down the view model's dispatcher. The connection payload names this
 * terminal and carries a PNG QR code, and windows get the light theme.
 */
using System.Threading;
using Autofac;
using Newtonsoft.Json.Linq;
using Plugin.App.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Services;
using TerminalService.Sdk.Interfaces;
using Xunit;

namespace Plugin.App.Tests
{
    public class ViewTests : PluginTest
    {
        [Fact]
        public void GuestScreenPageHoldsTheContextAndFollowsIt()
        {
            var viewModel = Container.Resolve<GuestScreenViewModel>();
            // The page already declares the context, starting with TerminalId, before any order is
            // opened.
            Assert.Contains("var context = {\"TerminalId\"", viewModel.Page);
            Front.Play(Front.Steps[1]);
            // After step 1 opens an order, the same view model's Page includes the order's item
            // names.
            Assert.Contains("\"Name\":\"Капучино\"", viewModel.Page);
        }

        [Fact]
        public void GuestScreenShowsTheTemplateAndCloseEndsItsDispatcher()
        {
            // The template is set on the cached config without Save. The assert below expects
            // {{context}} to be replaced by the context JSON, so the page begins with
            // <p>{"TerminalId".
            Settings.Get().WebViewSettings.HtmlTemplate = "<p>{{context}}";
            GuestScreenViewModel viewModel = null;
            // The view model is built on a thread of its own, which is joined before the asserts.
            var thread = new Thread(() => viewModel = Container.Resolve<GuestScreenViewModel>());
            thread.Start();
            thread.Join();

            Assert.StartsWith("<p>{\"TerminalId\"", viewModel.Page);
            viewModel.Close();
            // HasShutdownStarted shows that Close began shutting down the dispatcher the view
            // model holds.
            Assert.True(viewModel.Dispatcher.HasShutdownStarted);
        }

        [Fact]
        public void ConnectionQrCodeHoldsThisTerminal()
        {
            var viewModel = Container.Resolve<GuestScreenConnectionViewModel>();
            var payload = JObject.Parse(viewModel.Payload);
            var terminal = payload["terminal_info"];
            // The payload's connection part carries the device GUID from IDeviceService and the
            // component name. Its terminal_info part nests the names of the terminal, its group
            // and its restaurant.
            Assert.Equal($"{Container.Resolve<IDeviceService>().TryGetDeviceGuid()} iiko-braleria-guest-screen Касса 1 Зал Северная Звезда",
                $"{payload["connection"]["terminal_id"]} {payload["connection"]["component_name"]} {terminal["terminal"]["name"]} {terminal["terminal_group"]["name"]} {terminal["restaurant"]["name"]}");
            // A PNG file starts with byte 0x89 followed by the ASCII letters PNG, so bytes 1 to 3
            // identify the format.
            Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(viewModel.QrCode, 1, 3));
        }

        [Fact]
        public void WindowsTakeTheLightTheme()
        {
            // The expected path is the light theme's resource inside the Stubs assembly.
            Assert.Equal("/Stubs;component/Themes/Light.xaml", Container.Resolve<ResourceService>().Theme);
        }
    }
}

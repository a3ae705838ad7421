/*
 * Produces the guest-screen HTML by putting the serialized context into a template, and rebuilds
 * it whenever the context service publishes a new context. The template comes from the remote
 * configuration, or from the embedded guest-screen.html resource when that is null.
 * PropertyChanged is raised on whatever thread the observable emits on, so the view must marshal
 * to its own dispatcher.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Threading;
using Newtonsoft.Json;
using Plugin.App.Interfaces;
using Plugin.App.Models.Config;
using Plugin.App.Models.GuestScreen;
using Plugin.Sdk.Services;

namespace Plugin.App.Wpf.ViewModels
{
    public class GuestScreenViewModel : INotifyPropertyChanged, IDisposable
    {
        private readonly string _template;
        private readonly IDisposable _subscription;

        public GuestScreenViewModel(IContextService contextService, RemoteConfigurationService<GuestScreenConfig> configurationService)
        {
            // Close shuts down this dispatcher, which belongs to whichever thread constructed the
            // view model.
            Dispatcher = Dispatcher.CurrentDispatcher;
            _template = configurationService.Get().WebViewSettings.HtmlTemplate
                ?? new StreamReader(GetType().Assembly.GetManifestResourceStream("guest-screen.html")).ReadToEnd();
            Page = MakePage(contextService.GuestScreenContext);
            _subscription = contextService.ContextChanged.Subscribe(context =>
            {
                Page = MakePage(context);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Page)));
            });
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Dispatcher Dispatcher { get; }

        public string Page { get; private set; }

        public void Close()
        {
            Dispatcher.InvokeShutdown();
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }

        private string MakePage(GuestScreenContext context)
        {
            // Every {{context}} marker is replaced; for example, var c={{context}}; becomes var
            // c={"TerminalId":...};.
            return _template.Replace("{{context}}", JsonConvert.SerializeObject(context));
        }
    }
}

// Stand-in for the maker's Plugin.Sdk.Wpf: theme, dialog service, screens.
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Autofac;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Screen = System.Windows.Forms.Screen;

namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType
    {
        Local,
    }
}

namespace Plugin.Sdk.Wpf.Helpers
{
    public static class ScreenHelper
    {
        public static Screen GetScreen(Func<Screen, bool> predicate)
        {
            return Screen.AllScreens.FirstOrDefault(predicate);
        }
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        T ShowDialog<T>(ProcessAttachingType attachingType);

        T Show<T>(ProcessAttachingType attachingType, Screen screen);
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public abstract class ResourceService
    {
        protected abstract bool IsDarkTheme { get; }

        public string Theme { get; private set; }

        public void Load()
        {
            Theme = $"/Stubs;component/Themes/{(IsDarkTheme ? "Dark" : "Light")}.xaml";
        }
    }

    public class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;
        private readonly ResourceService _resourceService;

        public DialogService(ILifetimeScope scope, ResourceService resourceService)
        {
            _scope = scope;
            _resourceService = resourceService;
        }

        public T ShowDialog<T>(ProcessAttachingType attachingType)
        {
            return Open<T>(null);
        }

        public T Show<T>(ProcessAttachingType attachingType, Screen screen)
        {
            return Open<T>(screen);
        }

        private T Open<T>(Screen screen)
        {
            var opened = new TaskCompletionSource<T>();
            var thread = new Thread(() =>
            {
                try
                {
                    using (var scope = _scope.BeginLifetimeScope())
                    {
                        var viewModel = scope.Resolve<T>();
                        ShowView(viewModel, screen);
                        opened.SetResult(viewModel);
                        if (screen != null)
                        {
                            Dispatcher.Run();
                        }
                    }
                }
                catch (Exception e)
                {
                    opened.TrySetException(e);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            return opened.Task.GetAwaiter().GetResult();
        }

        private void ShowView(object viewModel, Screen screen)
        {
            var name = viewModel.GetType().FullName.Replace("ViewModel", "View");
            var view = (Window)Activator.CreateInstance(viewModel.GetType().Assembly.GetType(name, true));
            view.Resources.MergedDictionaries.Add((ResourceDictionary)Application.LoadComponent(new Uri(_resourceService.Theme, UriKind.Relative)));
            view.DataContext = viewModel;
            if (screen == null)
            {
                view.ShowDialog();
                return;
            }

            view.Left = screen.Bounds.Left;
            view.Top = screen.Bounds.Top;
            view.Width = screen.Bounds.Width;
            view.Height = screen.Bounds.Height;
            view.Show();
        }
    }
}

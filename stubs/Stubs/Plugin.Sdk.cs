// Stand-in for the maker's Plugin.Sdk: settings per terminal, terminal info, attributes.
using System;
using LazyCache;
using Newtonsoft.Json;
using Plugin.Sdk.Models;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;
using TerminalService.Sdk.Interfaces;

namespace Plugin.Sdk.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PrecreationAttribute : Attribute
    {
    }
}

namespace Plugin.Sdk.Interfaces
{
    public interface IGeneralConstantsService
    {
        string ComponentKey { get; }
    }
}

namespace Plugin.Sdk.Models
{
    public class GeneralTerminalInfo
    {
        public GeneralTerminalInfo(IOperationService operationService)
        {
            Terminal = operationService.GetHostTerminal();
        }

        public ITerminal Terminal { get; }
    }
}

namespace Plugin.Sdk.Services
{
    public abstract class RemoteConfigurationService<T>
    {
        private readonly ITerminalService _terminalService;
        private readonly GeneralTerminalInfo _generalTerminal;
        private readonly IAppCache _appCache;
        private readonly ILogger _logger;

        protected RemoteConfigurationService(
            ITerminalService terminalService,
            GeneralTerminalInfo generalTerminal,
            IAppCache appCache,
            ILogger logger)
        {
            _terminalService = terminalService;
            _generalTerminal = generalTerminal;
            _appCache = appCache;
            _logger = logger;
        }

        protected abstract string ConfigFileName { get; }

        protected abstract T GetDefaultConfig();

        public T Get()
        {
            return _appCache.GetOrAdd(ConfigFileName, () =>
            {
                var json = _terminalService.ReadFile(_generalTerminal.Terminal.Id, ConfigFileName);
                return json == null ? GetDefaultConfig() : JsonConvert.DeserializeObject<T>(json);
            });
        }

        public virtual void Save(T config)
        {
            _terminalService.WriteFile(_generalTerminal.Terminal.Id, ConfigFileName, JsonConvert.SerializeObject(config, Formatting.Indented));
            _appCache.Add(ConfigFileName, config);
            _logger.Information("Настройки {File} сохранены", ConfigFileName);
        }
    }

    public static class OrderExtensions
    {
        public static string TryGetOrderExternalDataByKey(this IOrder order, string key)
        {
            return PluginContext.Operations.GetOrderExternalData(order, key);
        }
    }
}

/*
 * Builds the loyalty block shown on the guest screen from string values stored as external data on
 * an order. The loyalty switches in the current remote configuration decide which figures are
 * read. ApplyLoyaltyToGuestScreenContext writes the enabled flag and that block into the context's
 * Order, so the Order must already be set. Numeric values that are missing or not integers become
 * 0. Recommendations are a comma-separated list of product ids resolved through the operation
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Plugin.App.Interfaces;
using Plugin.App.Models.Config;
using Plugin.App.Models.GuestScreen;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Serilog;

namespace Plugin.App.Services
{
    public sealed class LoyaltyService : ILoyaltyService
    {
        /// <summary>
        /// Keys of the order external data entries that hold loyalty values.
        /// </summary>
        private const string RecomendationsKey = "gs-recomendations";
        private const string ClientPointsTotalKey = "gs-client-points-total";
        private const string ClientPointsAvailableKey = "gs-client-points-available";
        private const string OrderPointsSpentKey = "gs-order-points-spent";
        private const string OrderPointsEarnedKey = "gs-order-points-total";
        private const string PromotionsAppliedKey = "gs-promotions-applied";

        private const string AnonymousGreetingText = "Подключись к\u00A0программе лояльности";
        private const string AnonymousLoyaltyText = "и\u00A0получи 500 баллов";
        private const string AnonymousImage = "здесь содержимое QR кода";
        private const string ClientGreetingMessage = "Рады Вас видеть в сети ресторанов Северная Звезда";

        private readonly RemoteConfigurationService<GuestScreenConfig> _configurationService;
        private readonly IOperationService _operationService;
        private readonly ILogger _logger;

        public LoyaltyService(
            RemoteConfigurationService<GuestScreenConfig> configurationService,
            IOperationService operationService,
            ILogger logger)
        {
            _configurationService = configurationService;
            _operationService = operationService;
            _logger = logger;
        }

        public LoyaltyData GetLoyaltyContext(IOrder order)
        {
            // Configuration is read on every call, so changes to it apply at the next rebuild.
            var loyaltySettings = _configurationService.Get().LoyaltySettings;

            if (!loyaltySettings.LoyaltyEnabled)
            {
                // With loyalty off, a default LoyaltyData is returned and no external data is
                // read.
                return new LoyaltyData();
            }

            var loyaltyData = new LoyaltyData
            {
                Recomendations = GetRecomendations(order),
                PromotionsApplied = GetPromotionsApplied(order),
                ClientGreetingMessage = ClientGreetingMessage,
                AnonymousGreetingText = AnonymousGreetingText,
                AnonymousLoyaltyText = AnonymousLoyaltyText,
                AnonymousImage = AnonymousImage,
            };

            // The client total shows when either spending or earning is on. Spending adds spent
            // and available points, and earning adds earned points. For example, with spending on
            // only, earned points keep their default.
            if (loyaltySettings.BonusSpendEnabled || loyaltySettings.BonusEarnEnabled)
            {
                loyaltyData.ClientPointsTotal = GetClientPointsTotal(order);
            }

            if (loyaltySettings.BonusSpendEnabled)
            {
                loyaltyData.OrderPointsSpent = GetOrderPointsSpent(order);
                loyaltyData.ClientPointsAvailable = GetClientPointsAvailable(order);
            }

            if (loyaltySettings.BonusEarnEnabled)
            {
                loyaltyData.OrderPointsEarned = GetOrderPointsEarned(order);
            }

            return loyaltyData;
        }

        public void ApplyLoyaltyToGuestScreenContext(IOrder order, GuestScreenContext guestScreenContext)
        {
            // This reads the configuration separately from GetLoyaltyContext. It needs
            // guestScreenContext.Order to be non-null.
            guestScreenContext.Order.LoyaltyEnabled = _configurationService.Get().LoyaltySettings.LoyaltyEnabled;
            guestScreenContext.Order.Loyalty = GetLoyaltyContext(order);

            _logger.Information("Loyalty data applied to GuestScreenContext successfully.");
        }

        private List<Recomendation> GetRecomendations(IOrder order)
        {
            var recomendations = new List<Recomendation>();
            var recomendationsString = order.TryGetOrderExternalDataByKey(RecomendationsKey);

            _logger.Debug("[GetRecomendations] Raw recomendations string: '" + recomendationsString + "'");

            if (!string.IsNullOrWhiteSpace(recomendationsString))
            {
                // Entries that are not valid GUIDs map to Guid.Empty and are dropped, so
                // "x,,<valid id>" yields one id. Duplicates are kept, so a repeated id gives two
                // recommendations.
                var guids = recomendationsString
                    .Split(',')
                    .Select(x => Guid.TryParse(x, out var val) ? val : Guid.Empty)
                    .Where(id => id != Guid.Empty)
                    .ToList();

                _logger.Debug(string.Format("[GetRecomendations] Parsed {0} valid GUID(s): {1}", guids.Count, string.Join(", ", guids)));

                foreach (var id in guids)
                {
                    var product = _operationService.GetProductById(id);
                    // Ids with no matching product are skipped. The rest keep their list order.
                    if (product == null)
                    {
                        _logger.Debug(string.Format("[GetRecomendations] Product not found for ID: {0}", id));
                        continue;
                    }

                    recomendations.Add(new Recomendation
                    {
                        Name = product.Name,
                        Price = product.Price,
                    });

                    _logger.Debug(string.Format("[GetRecomendations] Added recommendation: {0} ({1:C})", product.Name, product.Price));
                }
            }

            return recomendations;
        }

        /// <summary>
        /// A missing value makes int.TryParse fail and return 0. "120" gives 120, while "12.5"
        /// gives 0. The same rule holds for the parsers below.
        /// </summary>
        private int GetClientPointsAvailable(IOrder order)
        {
            var value = order.TryGetOrderExternalDataByKey(ClientPointsAvailableKey);
            if (!int.TryParse(value, out int result))
            {
                return 0;
            }

            return result;
        }

        private int GetClientPointsTotal(IOrder order)
        {
            var value = order.TryGetOrderExternalDataByKey(ClientPointsTotalKey);
            if (!int.TryParse(value, out int result))
            {
                return 0;
            }

            return result;
        }

        private int GetOrderPointsSpent(IOrder order)
        {
            var value = order.TryGetOrderExternalDataByKey(OrderPointsSpentKey);
            if (!int.TryParse(value, out int result))
            {
                return 0;
            }

            return result;
        }

        private int GetOrderPointsEarned(IOrder order)
        {
            var value = order.TryGetOrderExternalDataByKey(OrderPointsEarnedKey);
            if (!int.TryParse(value, out int result))
            {
                return 0;
            }

            return result;
        }

        /// <summary>
        /// The promotions value is parsed as a whole number, just like the point counts.
        /// </summary>
        private int GetPromotionsApplied(IOrder order)
        {
            var value = order.TryGetOrderExternalDataByKey(PromotionsAppliedKey);
            if (!int.TryParse(value, out int result))
            {
                return 0;
            }

            return result;
        }
    }
}

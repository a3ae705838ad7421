/*
 * Keeps one guest screen context object in step with the order that is open on the front terminal,
 * and publishes it to subscribers. Screen change events drive it. Entering a screen that carries a
 * non-delivery order starts a throttled subscription to that order's change events. Leaving for a
 * screen with no order clears the order part of the context. Every rebuild goes through
 * ChangeContext, which is serialized by a one-slot semaphore and fills in items, discount total,
 * client and loyalty data in place. NotifyChanged then emits only when the JSON form differs from
 * the last one sent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using LazyCache;
using Newtonsoft.Json;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models.GuestScreen;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;
using Serilog;
using TerminalService.Sdk.Interfaces;
using Client = Plugin.App.Models.GuestScreen.Client;
using ModifierItem = Plugin.App.Models.GuestScreen.ModifierItem;
using Order = Plugin.App.Models.GuestScreen.Order;
using OrderItem = Plugin.App.Models.GuestScreen.OrderItem;
using ProductItem = Plugin.App.Models.GuestScreen.ProductItem;
using IClient = Resto.Front.Api.Data.Brd.IClient;

namespace Plugin.App.Services
{
    public class ContextService : IDisposable, IContextService
    {
        private const string GreetingMessage = "Добро пожаловать";
        private const string IikoCurrentScreenKey = "current-screen";

        /// <summary>
        /// Quiet period for order change events. A burst of changes within 400 ms collapses into
        /// one rebuild that uses the last order state in the burst.
        /// </summary>
        private readonly TimeSpan OrderChangedThrottleValue = TimeSpan.FromMilliseconds(400);

        private readonly CompositeDisposable _subscription = new CompositeDisposable();
        /// <summary>
        /// One-slot lock so only one ChangeContext body runs at a time. Throttled order events can
        /// arrive on a scheduler thread while screen events arrive from the notification stream,
        /// and both change the same context object.
        /// </summary>
        private readonly SemaphoreSlim _changeContextLock = new SemaphoreSlim(1, 1);

        private readonly Guid TerminalId;
        private readonly INotificationService _notificationService;
        private readonly IOperationService _operationService;
        private readonly ILoyaltyService _loyaltyService;

        private readonly IAppCache _appCache;

        private readonly Serilog.ILogger _logger;

        private readonly ISubject<GuestScreenContext> _contextChanged = new Subject<GuestScreenContext>();

        /// <summary>
        /// Subscription for the order currently tracked. Null means no order is tracked, and
        /// OnScreenChanged uses this to decide whether leaving an order screen must clear the
        /// context.
        /// </summary>
        private IDisposable orderSubscription;

        /// <summary>
        /// JSON snapshot of the last state sent, or of the initial state. It lets NotifyChanged
        /// skip rebuilds that change nothing.
        /// </summary>
        private string _lastContextJson;

        public ContextService(
            INotificationService notificationService,
            IDeviceService deviceService,
            IOperationService operationService,
            ILoyaltyService loyaltyService,
            IAppCache appCache,
            Serilog.ILogger logger)
        {
            _notificationService = notificationService;
            _operationService = operationService;
            _loyaltyService = loyaltyService;
            _appCache = appCache;
            _logger = logger;

            _subscription.Add(_notificationService.ScreenChanged.Subscribe(OnScreenChanged));

            TerminalId = deviceService.TryGetDeviceGuid();

            GuestScreenContext = new GuestScreenContext
            {
                TerminalId = TerminalId,
                GreetingText = GetGreetingMessage(null),

                GreetingPromoImages = new List<string>
                {
                    "https://appassets.example/banner.jpg",
                },
                GreetingLogoImage = "https://appassets.example/logo.jpg",
            };

            // Seeding the snapshot here means a first rebuild that leaves the context as built
            // stays silent.
            _lastContextJson = JsonConvert.SerializeObject(GuestScreenContext);
        }

        public GuestScreenContext GuestScreenContext { get; private set; }

        /// <summary>
        /// Subscribers receive the same mutable GuestScreenContext instance on every emission, not
        /// a separate snapshot.
        /// </summary>
        public IObservable<GuestScreenContext> ContextChanged => _contextChanged.AsObservable();

        private void OnScreenChanged(IScreen screen)
        {
            var className = screen.GetType().Name;
            // The class name goes through the cache because ChangeContext reads the current screen
            // from there, not from this argument.
            _appCache.Add(IikoCurrentScreenKey, className);
            _logger.Debug("Current Screen: {0}", className);

            if (screen is IScreenWithOrder screenWithOrder)
            {
                // crutch to skip IDeliveryOrder orders
                if (screenWithOrder.Order is IDeliveryOrder)
                {
                    return;
                }

                // A new subscription starts only when none exists or the context shows another
                // order id. Returning to the screen of the order already tracked does nothing.
                if (orderSubscription == null || GuestScreenContext.Order?.Id != screenWithOrder.Order.Id)
                {
                    orderSubscription?.Dispose();
                    _logger.Information("Начата работа с заказом {Num}:{Id}", screenWithOrder.Order.Number, screenWithOrder.Order.Id);

                    InitializeOrder();
                    // Immediate rebuild for the new order, because the throttled stream below only
                    // reacts to later changes.
                    ChangeContext(screenWithOrder.Order);
                    // The filter compares against the id of the order on this screen, captured
                    // when the subscription was made. Throttle holds each event for 400 ms and
                    // drops it if a newer one arrives in that time.
                    orderSubscription = _notificationService.OrderChanged
                        .Select(args => args.Entity)
                        .Where(order => order.Id.Equals(screenWithOrder.Order.Id))
                        .Throttle(OrderChangedThrottleValue)
                        .Subscribe(order =>
                        {
                            ChangeContext(order);
                        });

                    return;
                }
            }
            else if (orderSubscription != null)
            {
                _logger.Information("Закончена работа с заказом, произошла отписка от контекста заказа");
                // Resets the context to the greeting-only state. Nulling the field makes the next
                // order screen subscribe afresh.
                ChangeContext(null);
                orderSubscription?.Dispose();
                orderSubscription = null;
            }
        }

        /// <summary>
        /// Callers do not wait for this method. If another rebuild holds the lock, this one resumes
        /// after it releases, and errors are only logged.
        /// </summary>
        private async void ChangeContext(IOrder order)
        {
            await _changeContextLock.WaitAsync();

            try
            {
                GuestScreenContext.CurrentIikoScreen = _appCache.Get<string>(IikoCurrentScreenKey);

                if (order == null)
                {
                    GuestScreenContext.OrderOpened = false;
                    GuestScreenContext.Order = null;
                    // With no order the greeting falls back to the text without a name.
                    GuestScreenContext.GreetingText = GetGreetingMessage(null);
                }
                else
                {
                    GuestScreenContext.OrderOpened = true;
                    GuestScreenContext.Order = new Order
                    {
                        Id = order.Id,
                        Number = order.Number,
                        OrderItems = GetItemsFromOrder(order),
                        DiscountAmount = GetDiscountAmount(order)
                    };

                    // Order must be assigned before these calls, because both the client info and
                    // the loyalty service write into GuestScreenContext.Order.
                    var client = GetClient(order);
                    ApplyClientInfo(client);

                    _loyaltyService.ApplyLoyaltyToGuestScreenContext(order, GuestScreenContext);
                }

                // Comparing and updating the snapshot inside the lock keeps two rebuilds from both
                // seeing the same old snapshot.
                NotifyChanged();
            }
            catch (Exception e)
            {
                _logger.Error(e, "Ошибка смены контекста заказа");
            }
            finally
            {
                // Released in finally so a failed rebuild cannot block all later ones.
                _changeContextLock.Release();
            }
        }

        /// <summary>
        /// Creates an empty order with client and loyalty placeholders only when Order is null. An
        /// existing Order is left as is.
        /// </summary>
        private void InitializeOrder()
        {
            if (GuestScreenContext.Order == null)
            {
                GuestScreenContext.Order = new Order
                {
                    Client = new Client(),
                    Loyalty = new LoyaltyData()
                };
            }
        }

        private decimal GetDiscountAmount(IOrder order)
        {
            var discounts = order.AppliedDiscounts;
            // No discounts give 0. Otherwise the sums are added, for example 50 and 25.5 give
            // 75.5.
            if (discounts == null)
            {
                return decimal.Zero;
            }

            return discounts.Sum(x => x.DiscountSum);
        }

        private void NotifyChanged()
        {
            // The context is changed in place, so a reference check would always match. Comparing
            // serialized text detects real value changes.
            var currentJson = JsonConvert.SerializeObject(GuestScreenContext);
            if (currentJson != _lastContextJson)
            {
                _contextChanged.OnNext(GuestScreenContext);
                _lastContextJson = currentJson;
            }
        }

        private string GetGreetingMessage(string name)
        {
            // A null, empty or whitespace-only name gives the plain greeting.
            return string.IsNullOrWhiteSpace(name)
                ? $"Добро пожаловать!"
                : $"Добро пожаловать, {name}!";
        }

        private void ApplyClientInfo(IClient client)
        {
            if (client == null)
            {
                GuestScreenContext.GreetingText = GetGreetingMessage(null);
                GuestScreenContext.Order.Client = null;
                return;
            }

            // If both name and surname are null, the joined string is a single space. That counts
            // as blank and yields the plain greeting.
            GuestScreenContext.GreetingText = GetGreetingMessage($"{client.Name} {client.Surname}");
            // The phone is the value of the first phone marked main. It is null when there are no
            // phones or none is main.
            GuestScreenContext.Order.Client = new Client
            {
                Name = client.Name,
                Surname = client.Surname,
                CardNumber = client.CardNumber,
                PhoneNumber = client.Phones?.FirstOrDefault(x => x.IsMain)?.Value,
            };
        }

        private IClient GetClient(IOrder order)
        {
            // Only the first customer id is used. An empty list yields Guid.Empty, so no client is
            // looked up.
            var customerId = order.CustomerIds.FirstOrDefault();
            if (customerId == default(Guid))
            {
                return null;
            }

            return _operationService.TryGetClientById(customerId);
        }

        /// <summary>
        /// Product, service and compound items are mapped. Any other item kind becomes null and is
        /// filtered out below.
        /// </summary>
        private List<OrderItem> GetItemsFromOrder(IOrder order)
        {
            return order.Items
                .Select(item =>
                {
                    // Amount is cast to int, which truncates toward zero, so an amount of 1.5
                    // shows as 1.
                    if (item is IOrderProductItem productItem)
                    {
                        return new OrderItem
                        {
                            ItemType = OrderItemType.Product,

                            Primary = new ProductItem()
                            {
                                Name = productItem.Product.Name,
                                Price = productItem.Price,
                                Quantity = (int)productItem.Amount,
                            },

                            Modifiers = GetModifiers(productItem.AssignedModifiers),
                        };
                    }

                    // Service items always show quantity 1 and carry no modifiers.
                    if (item is IOrderServiceItem serviceItem)
                    {
                        return new OrderItem
                        {
                            ItemType = OrderItemType.Service,

                            Primary = new ProductItem()
                            {
                                Name = serviceItem.Service.Name,
                                Price = serviceItem.Price,
                                Quantity = 1,
                            },
                        };
                    }

                    // Each half of a compound item carries its own modifiers, and the modifiers
                    // common to both sit on the outer item.
                    if (item is IOrderCompoundItem compoundItem)
                    {
                        return new OrderItem
                        {
                            ItemType = OrderItemType.Compound,

                            Primary = new ProductItem()
                            {
                                Name = compoundItem.PrimaryComponent.Product.Name,
                                Price = compoundItem.PrimaryComponent.Price,
                                Quantity = 1,
                                Modifiers = GetModifiers(compoundItem.PrimaryComponent.Modifiers),
                            },

                            Secondary = new ProductItem()
                            {
                                Name = compoundItem.SecondaryComponent.Product.Name,
                                Price = compoundItem.SecondaryComponent.Price,
                                Quantity = 1,
                                Modifiers = GetModifiers(compoundItem.SecondaryComponent.Modifiers),
                            },

                            Modifiers = GetModifiers(compoundItem.CommonModifiers),
                        };
                    }

                    return null;
                })
                .Where(x => x != null)
                .ToList();
        }

        private List<ModifierItem> GetModifiers(IReadOnlyList<IOrderModifierItem> modifiers)
        {
            // Null or empty input gives null rather than an empty list.
            if (modifiers == null || modifiers.Count < 1)
            {
                return null;
            }

            return modifiers
                .Select(x => new ModifierItem
                {
                    Name = x.Product.Name,
                    Price = x.Price,
                    Quantity = (int)x.Amount,
                })
                .ToList();
        }

        /// <summary>
        /// Ends both the screen change subscription and any current order subscription.
        /// </summary>
        public void Dispose()
        {
            _subscription?.Dispose();
            orderSubscription?.Dispose();
        }
    }
}

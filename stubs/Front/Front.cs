// Stand-in for iiko Front: hosts the plug-in past its licence check and plays a cashier's steps.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Resto.Front.Api;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;

namespace Plugin.App.FrontStandIn
{
    public class Front : INotificationService, IOperationService
    {
        private readonly Subject<IScreen> _screens = new Subject<IScreen>();
        private readonly Subject<EntityChangedEventArgs<IOrder>> _orders = new Subject<EntityChangedEventArgs<IOrder>>();

        public Front()
        {
            // Registers this object as PluginContext's notification and operation services. In
            // iiko Front, the host fills PluginContext itself when it loads a plug-in.
            PluginContext.Notifications = this;
            PluginContext.Operations = this;
        }

        public Organization Terminal { get; set; }

        public List<Product> Products { get; set; } = new List<Product>();

        public List<Customer> Customers { get; set; } = new List<Customer>();

        public List<Order> Orders { get; set; } = new List<Order>();

        public List<DeliveryOrder> DeliveryOrders { get; set; } = new List<DeliveryOrder>();

        public List<Step> Steps { get; set; } = new List<Step>();

        public Dictionary<string, Action> Buttons { get; } = new Dictionary<string, Action>();

        public IObservable<IScreen> ScreenChanged => _screens;

        public IObservable<EntityChangedEventArgs<IOrder>> OrderChanged => _orders;

        public static void Main(string[] args)
        {
            var front = Read(args[0]);
            // Creates the plug-in directly and disposes it after the last step. iiko Front loads
            // its plug-ins on its own and keeps them running while it runs.
            using (new GuestScreenPlugin())
            {
                foreach (var step in front.Steps)
                {
                    front.Play(step);
                    Thread.Sleep(TimeSpan.FromSeconds(step.Wait));
                }
            }
        }

        public static Front Read(string path)
        {
            return JsonConvert.DeserializeObject<Front>(File.ReadAllText(path), new JsonSerializerSettings { ContractResolver = new DataContractResolver() });
        }

        public void Play(Step step)
        {
            if (step.Open != null)
            {
                _screens.OnNext(new OrderEditScreen { Order = Orders.Concat(DeliveryOrders).First(order => order.Id == step.Open) });
            }

            if (step.Change != null)
            {
                Orders.RemoveAll(order => order.Id == step.Change.Id);
                Orders.Add(step.Change);
                _orders.OnNext(new EntityChangedEventArgs<IOrder>(step.Change));
            }

            if (step.Leave)
            {
                _screens.OnNext(new MainScreen());
            }

            if (step.Press != null)
            {
                try
                {
                    Buttons[step.Press]();
                }
                catch (Exception e)
                {
                    Console.WriteLine($"Кнопка «{step.Press}»: {e.GetType().Name}: {e.Message}");
                }
            }
        }

        public IClient TryGetClientById(Guid id)
        {
            return Customers.FirstOrDefault(customer => customer.Id == id);
        }

        public IProduct GetProductById(Guid id)
        {
            return Products.FirstOrDefault(product => product.Id == id);
        }

        public string GetOrderExternalData(IOrder order, string key)
        {
            return ((Order)order).ExternalData.TryGetValue(key, out var value) ? value : null;
        }

        public ITerminal GetHostTerminal()
        {
            return Terminal;
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action callback)
        {
            Buttons.Add(caption, callback);
            return Disposable.Create(() => Buttons.Remove(caption));
        }

        private class DataContractResolver : DefaultContractResolver
        {
            public override JsonContract ResolveContract(Type type)
            {
                var resto = type.IsInterface && type.Namespace.StartsWith("Resto");
                return base.ResolveContract(resto ? typeof(Front).Assembly.GetTypes().First(type.IsAssignableFrom) : type);
            }
        }
    }

    public class Step
    {
        public Guid? Open { get; set; }

        public Order Change { get; set; }

        public bool Leave { get; set; }

        public string Press { get; set; }

        public double Wait { get; set; } = 1;
    }

    public class Organization : ITerminal, ITerminalsGroup, IRestaurant
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public ITerminalsGroup Group { get; set; }

        public IRestaurant Restaurant { get; set; }
    }

    public class Product : IProduct
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public decimal Price { get; set; }
    }

    public class Customer : IClient
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string CardNumber { get; set; }

        public IReadOnlyList<IPhone> Phones { get; set; }
    }

    public class Phone : IPhone
    {
        public string Value { get; set; }

        public bool IsMain { get; set; }
    }

    public class Discount : IDiscountItem
    {
        public decimal DiscountSum { get; set; }
    }

    public class Line : IOrderProductItem, IOrderModifierItem, IOrderCompoundItemComponent
    {
        public IProduct Product { get; set; }

        public decimal Price { get; set; }

        public decimal Amount { get; set; } = 1;

        public IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; set; }

        public IReadOnlyList<IOrderModifierItem> Modifiers { get; set; }
    }

    public class ServiceItem : IOrderServiceItem
    {
        public IProduct Service { get; set; }

        public decimal Price { get; set; }
    }

    public class CompoundItem : IOrderCompoundItem
    {
        public IOrderCompoundItemComponent PrimaryComponent { get; set; }

        public IOrderCompoundItemComponent SecondaryComponent { get; set; }

        public IReadOnlyList<IOrderModifierItem> CommonModifiers { get; set; }
    }

    public class Order : IOrder
    {
        public Guid Id { get; set; }

        public int Number { get; set; }

        public List<Line> Products { get; set; } = new List<Line>();

        public List<ServiceItem> Services { get; set; } = new List<ServiceItem>();

        public List<CompoundItem> Compounds { get; set; } = new List<CompoundItem>();

        public IReadOnlyList<IOrderRootItem> Items => Products.Concat<IOrderRootItem>(Services).Concat(Compounds).ToList();

        public IReadOnlyList<IDiscountItem> AppliedDiscounts { get; set; }

        public IReadOnlyList<Guid> CustomerIds { get; set; } = new List<Guid>();

        public Dictionary<string, string> ExternalData { get; set; } = new Dictionary<string, string>();
    }

    public class DeliveryOrder : Order, IDeliveryOrder
    {
    }

    public class OrderEditScreen : IScreenWithOrder
    {
        public IOrder Order { get; set; }
    }

    public class MainScreen : IScreen
    {
    }
}

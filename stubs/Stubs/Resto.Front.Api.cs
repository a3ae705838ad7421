// Stand-in for iiko Front's plug-in API (Resto.Front.Api).
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PluginLicenseModuleIdAttribute : Attribute
    {
        /// <summary>
        /// The module id is discarded here. iiko Front reads it to check the plug-in's licence.
        /// </summary>
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }

    public static class PluginContext
    {
        public static INotificationService Notifications { get; set; }

        public static IOperationService Operations { get; set; }
    }

    public interface INotificationService
    {
        IObservable<IScreen> ScreenChanged { get; }

        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
    }

    public interface IOperationService
    {
        IClient TryGetClientById(Guid id);

        IProduct GetProductById(Guid id);

        string GetOrderExternalData(IOrder order, string key);

        ITerminal GetHostTerminal();

        IDisposable AddButtonToPluginsMenu(string caption, Action callback);
    }

    public interface ITerminal
    {
        Guid Id { get; }

        string Name { get; }

        ITerminalsGroup Group { get; }
    }

    public interface ITerminalsGroup
    {
        Guid Id { get; }

        string Name { get; }

        IRestaurant Restaurant { get; }
    }

    public interface IRestaurant
    {
        Guid Id { get; }

        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<T> : EventArgs
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient
    {
        string Name { get; }

        string Surname { get; }

        string CardNumber { get; }

        IReadOnlyList<IPhone> Phones { get; }
    }

    public interface IPhone
    {
        string Value { get; }

        bool IsMain { get; }
    }
}

namespace Resto.Front.Api.Data.Screens
{
    public interface IScreen
    {
    }

    public interface IScreenWithOrder : IScreen
    {
        IOrder Order { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    /// <summary>
    /// iiko's IOrder has many more members than the five declared here, such as the order's status
    /// and sums.
    /// </summary>
    public interface IOrder
    {
        Guid Id { get; }

        int Number { get; }

        IReadOnlyList<IOrderRootItem> Items { get; }

        IReadOnlyList<IDiscountItem> AppliedDiscounts { get; }

        IReadOnlyList<Guid> CustomerIds { get; }
    }

    public interface IProduct
    {
        string Name { get; }

        decimal Price { get; }
    }

    public interface IDeliveryOrder : IOrder
    {
    }

    public interface IDiscountItem
    {
        decimal DiscountSum { get; }
    }

    public interface IOrderRootItem
    {
    }

    public interface IOrderModifierItem
    {
        IProduct Product { get; }

        decimal Price { get; }

        decimal Amount { get; }
    }

    public interface IOrderProductItem : IOrderRootItem
    {
        IProduct Product { get; }

        decimal Price { get; }

        decimal Amount { get; }

        IReadOnlyList<IOrderModifierItem> AssignedModifiers { get; }
    }

    public interface IOrderServiceItem : IOrderRootItem
    {
        IProduct Service { get; }

        decimal Price { get; }
    }

    public interface IOrderCompoundItemComponent
    {
        IProduct Product { get; }

        decimal Price { get; }

        IReadOnlyList<IOrderModifierItem> Modifiers { get; }
    }

    public interface IOrderCompoundItem : IOrderRootItem
    {
        IOrderCompoundItemComponent PrimaryComponent { get; }

        IOrderCompoundItemComponent SecondaryComponent { get; }

        IReadOnlyList<IOrderModifierItem> CommonModifiers { get; }
    }
}

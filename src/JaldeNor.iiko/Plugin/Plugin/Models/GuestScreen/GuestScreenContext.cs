/*
 * Data describing what the guest screen displays: terminal, current screen, greeting content, and
 * the open order with its items, client and loyalty figures. GuestScreenViewModel serializes the
 * whole tree with Newtonsoft.Json and places it in the HTML template. Property names therefore
 * become the JSON keys the page reads, so renaming one changes what the page receives. Lists are
 * not initialized and serialize as null unless they are filled.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Enums;

namespace Plugin.App.Models.GuestScreen
{
    public class GuestScreenContext
    {
        public Guid TerminalId { get; set; }

        public string CurrentIikoScreen { get; set; }

        public string GreetingText { get; set; }

        public List<string> GreetingPromoImages { get; set; }

        public string GreetingLogoImage { get; set; }

        public bool OrderOpened { get; set; }

        /// <summary>
        /// This is the namespace's own Order class, not the front-office IOrder; ILoyaltyService
        /// works between the two.
        /// </summary>
        public Order Order { get; set; }
    }

    public class Order
    {
        public Guid Id { get; set; }

        public int Number { get; set; }

        public List<OrderItem> OrderItems { get; set; }

        public decimal DiscountAmount { get; set; }

        public Client Client { get; set; }

        public bool LoyaltyEnabled { get; set; }

        public LoyaltyData Loyalty { get; set; }
    }

    /// <summary>
    /// Modifiers can hang both on the item and on each ProductItem, so the page may find them at
    /// either level.
    /// </summary>
    public class OrderItem
    {
        public OrderItemType ItemType { get; set; }

        public ProductItem Primary { get; set; }

        public ProductItem Secondary { get; set; }

        public List<ModifierItem> Modifiers { get; set; }
    }

    public class ProductItem
    {
        public string Name { get; set; }

        public decimal Price { get; set; }

        public int Quantity { get; set; }

        public List<ModifierItem> Modifiers { get; set; }
    }

    public class ModifierItem
    {
        public string Name { get; set; }

        public decimal Price { get; set; }

        public int Quantity { get; set; }
    }

    public class Client
    {
        public string Name { get; set; }

        public string Surname { get; set; }

        public string CardNumber { get; set; }

        public string PhoneNumber { get; set; }
    }

    public class LoyaltyData
    {
        /// <summary>
        /// The spelling Recomendation is carried into the JSON keys, and the page expects it as
        /// written.
        /// </summary>
        public List<Recomendation> Recomendations { get; set; }

        public int PromotionsApplied { get; set; }

        public string ClientGreetingMessage { get; set; }

        public string AnonymousGreetingText { get; set; }

        public string AnonymousLoyaltyText { get; set; }

        public string AnonymousImage { get; set; }

        /// <summary>
        /// Loyalty points are whole numbers, while prices and discounts use decimal.
        /// </summary>
        public int ClientPointsTotal { get; set; }

        public int ClientPointsAvailable { get; set; }

        public int OrderPointsSpent { get; set; }

        public int OrderPointsEarned { get; set; }
    }

    public class Recomendation
    {
        public string Name { get; set; }

        public decimal Price { get; set; }
    }
}

using System;
using System.Linq;
using System.Threading;
using Autofac;
using Plugin.App.FrontStandIn;
using Plugin.App.Interfaces;
using Plugin.App.Models.Config;
using Xunit;

namespace Plugin.App.Tests
{
    public class ContextTests : PluginTest
    {
        [Fact]
        public void FollowsTheOpenOrderAndGoesBackToTheGreeting()
        {
            var service = Container.Resolve<IContextService>();
            var changes = 0;
            // The asserts below expect this count to be 1 after step 1, 2 after step 2 and 3 after
            // steps 3 and 4. Steps 3 and 4 together therefore raise only one push.
            service.ContextChanged.Subscribe(changed => changes++);
            // The context is fetched once and read again after every step, so the test relies on
            // the service updating this same object in place.
            var context = service.GuestScreenContext;

            Front.Play(Front.Steps[1]);
            var items = context.Order.OrderItems;
            // Each item renders as its type, primary name, quantity and first modifier name. The
            // service item's Modifiers is null, so ?. leaves a blank and gives "Обслуживание 1 "
            // with a trailing space. An empty list there would throw at [0] instead.
            Assert.Equal("Product Капучино 2 Сироп, Service Обслуживание 1 , Compound Пицца Маргарита 1 Сырный бортик",
                string.Join(", ", items.Select(item => $"{item.ItemType} {item.Primary.Name} {item.Primary.Quantity} {item.Modifiers?[0].Name}")));
            // The compound's second half keeps its own name and its own modifier list, apart from
            // the primary half.
            Assert.Equal("Пицца Пепперони Халапеньо", $"{items[2].Secondary.Name} {items[2].Secondary.Modifiers[0].Name}");
            // At this point the greeting names the client, and changes is 1 because only the
            // opening has been pushed.
            Assert.Equal("75 Добро пожаловать, Анна Иванова! +70000000002 1", $"{context.Order.DiscountAmount} {context.GreetingText} {context.Order.Client.PhoneNumber} {changes}");
            Assert.True(context.OrderOpened);

            Front.Play(Front.Steps[2]);
            // The change's effect is awaited for up to five seconds rather than asserted at once.
            Assert.True(SpinWait.SpinUntil(() => changes == 2, 5000));
            // Single() fails unless the changed order holds exactly one item.
            Assert.Equal("Латте", context.Order.OrderItems.Single().Primary.Name);

            Front.Play(Front.Steps[3]);
            Front.Play(Front.Steps[4]);
            // After leaving, OrderOpened is false and the greeting drops the client's name.
            Assert.Equal("False Добро пожаловать! 3", $"{context.OrderOpened} {context.GreetingText} {changes}");

            // The new order is added to Front.Orders so that an Open step can find it. Play looks
            // the id up with First, which throws when it is missing.
            var next = new Order { Id = Guid.NewGuid(), Products = { new Line() } };
            Front.Orders.Add(next);
            // Replaying step 1 opens the example order first, so the wait below passes only once
            // the context has moved on to next.
            Front.Play(Front.Steps[1]);
            Front.Play(new Step { Open = next.Id });
            // The change replaces next in Orders with an order that has no items and pushes it as
            // changed.
            Front.Play(new Step { Change = new Order { Id = next.Id } });
            Assert.True(SpinWait.SpinUntil(() => context.Order.Id == next.Id, 5000));
        }

        [Fact]
        public void LoyaltyComesFromTheOrdersExternalDataAsTheSettingsSwitchIt()
        {
            var context = Container.Resolve<IContextService>().GuestScreenContext;
            // Each call sets the loyalty switches, opens step 1's order and takes its Loyalty
            // object, then plays step 3 to leave. The fields are read only after leaving, so this
            // relies on the captured object keeping its values.
            string Open(bool enabled, bool spend)
            {
                // Get returns the cached config, so replacing LoyaltySettings on it changes what
                // the service reads without a Save.
                Settings.Get().LoyaltySettings = new LoyaltySettings { LoyaltyEnabled = enabled, BonusSpendEnabled = spend, BonusEarnEnabled = true };
                Front.Play(Front.Steps[1]);
                var loyalty = context.Order.Loyalty;
                Front.Play(Front.Steps[3]);
                return $"{loyalty.ClientPointsTotal} {loyalty.ClientPointsAvailable} {loyalty.OrderPointsSpent} {loyalty.OrderPointsEarned} {loyalty.PromotionsApplied} "
                    + string.Join(",", loyalty.Recomendations?.Select(product => $"{product.Name} {product.Price}") ?? new string[0]);
            }

            // With everything on, all figures are expected, and the recommendation is rendered as
            // name and price.
            Assert.Equal("1200 900 100 45 2 Чизкейк 250", Open(true, true));
            // With spending off, available and spent points read 0, while the total, earned points
            // and promotions stay as before.
            Assert.Equal("1200 0 0 45 2 Чизкейк 250", Open(true, false));
            // With loyalty off, every figure is 0 and Recomendations is null. The ?? then joins an
            // empty array, so the string ends in a space.
            Assert.Equal("0 0 0 0 0 ", Open(false, true));
        }
    }
}

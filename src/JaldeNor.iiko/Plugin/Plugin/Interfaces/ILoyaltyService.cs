/*
 * Contract for copying loyalty data from a front-office order into a guest-screen context.
 */
using Plugin.App.Models.GuestScreen;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    public interface ILoyaltyService
    {
        void ApplyLoyaltyToGuestScreenContext(IOrder order, GuestScreenContext guestScreenContext);
    }
}

/*
 * Exposes the current guest-screen context and a stream of each replacement context.
 */
using System;
using Plugin.App.Models.GuestScreen;

namespace Plugin.App.Interfaces
{
    public interface IContextService
    {
        GuestScreenContext GuestScreenContext { get; }

        IObservable<GuestScreenContext> ContextChanged { get; }
    }
}

/*
 * Zenject signal that passes an ItemsExchange plus an Action that takes an ItemsExchange back.
 */
using Survival.Controllers;
using Survival.Windows;
using System;
using Zenject;

namespace Survival.Signals
{
    public class AddPurchasedItems : Signal<InventoryObserver.ItemsExchange, Action<InventoryObserver.ItemsExchange>, AddPurchasedItems>
    {
    }
}

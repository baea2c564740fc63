/*
 * Handles the dublon signals: it pays now, pays after a confirmation, or adds to the balance.
 */
using System;
using Acme.Interfaces;
using Dublons.Signals;

namespace Dublons
{
    public class DublonsManager
    {
        private readonly ICurrencyAmount _balance;

        public DublonsManager(DublonSignals signals, ICurrencyAmount balance)
        {
            _balance = balance;
            // Subscriptions happen once, in the constructor, and are never removed here.
            signals.DublonSubtract.Listen(OnSubtract);
            signals.DublonDelayedSubtract.Listen(OnDelayedSubtract);
            signals.DublonAdd.Listen(OnAdd);
        }

        /// <summary>
        /// A balance of 10 can pay a cost of 10 but not 11, and a negative cost is always refused.
        /// </summary>
        private bool CanPay(int cost) => cost >= 0 && _balance.Currency >= cost;

        private void OnSubtract(int cost, Action onPaid, Action onNotEnough, string placement)
        {
            if (!CanPay(cost))
            {
                // When the payment fails, only onNotEnough runs, and the balance stays as it was.
                onNotEnough?.Invoke();
                return;
            }

            _balance.Take(cost);
            onPaid?.Invoke();
        }

        // Asks first: onEnough gets the action that pays.
        private void OnDelayedSubtract(int cost, Action<Action> onEnough, Action onPaid, string placement)
        {
            // When the balance is too low, nothing is called at all.
            if (CanPay(cost))
            {
                // The action given to onEnough checks the balance again at call time, with no
                // not-enough callback, so it does nothing if the balance has dropped in the
                // meantime.
                onEnough?.Invoke(() => OnSubtract(cost, onPaid, null, placement));
            }
        }

        /// <summary>
        /// The amount is added without any check.
        /// </summary>
        private void OnAdd(int amount, string placement) => _balance.Give(amount);
    }
}

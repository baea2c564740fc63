using System;
using Zenject;

namespace Dublons.Signals
{
    public class DublonSignals
    {
        public readonly Subtract DublonSubtract;
        public readonly DelayedSubtract DublonDelayedSubtract;
        public readonly Add DublonAdd;

        public DublonSignals(Subtract subtract, DelayedSubtract delayedSubtract, Add add)
        {
            DublonSubtract = subtract;
            DublonDelayedSubtract = delayedSubtract;
            DublonAdd = add;
        }

        // cost, on paid, on not enough, placement
        public class Subtract : Signal<int, Action, Action, string, Subtract> {}
        // cost, on enough (given the action that pays), on paid, placement
        public class DelayedSubtract : Signal<int, Action<Action>, Action, string, DelayedSubtract> {}
        // amount, placement
        public class Add : Signal<int, string, Add> {}
    }
}

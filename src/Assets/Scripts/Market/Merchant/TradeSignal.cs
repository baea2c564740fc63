/*
 * Declares TradeSignal in the merchant namespace as a class with no members.
 */
using Acme.Signals;

namespace Acme.Merchant
{
    public class TradeSignal
    {
    }
}

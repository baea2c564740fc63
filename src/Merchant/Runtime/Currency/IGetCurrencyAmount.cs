/*
 * Read-only view of a currency amount, extended by ICurrencyAmount.
 */
namespace Acme.Interfaces
{
    public interface IGetCurrencyAmount
    {
        int Currency { get; }
    }
}

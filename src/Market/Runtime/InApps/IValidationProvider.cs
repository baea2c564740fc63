/*
 * An empty interface, bound to ValidationProvider in the market installer.
 */
namespace Acme.Market
{
    public interface IValidationProvider
    {
    }
}

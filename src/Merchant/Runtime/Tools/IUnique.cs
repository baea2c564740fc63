/*
 * Anything identified by a string Uid.
 */
namespace Acme.Merchant
{
    public interface IUnique
    {
        string Uid { get; }
    }
}

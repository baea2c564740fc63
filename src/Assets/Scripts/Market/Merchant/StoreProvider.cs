/*
 * Declares StoreProvider in the merchant namespace as a class with no members.
 */
using Zenject;

namespace Acme.Merchant
{
    public class StoreProvider
    {
    }
}

/*
 * Generic lookup returning a T for a string uid.
 */
namespace Acme.Merchant
{
    public interface IGet<T>
    {
        T Get(string uid);
    }
}

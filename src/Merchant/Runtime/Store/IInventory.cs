/*
 * Tracks product quantities: add, remove, set and count per product, plus lookup by uid string.
 */
namespace Acme.Merchant
{
    public interface IInventory
    {
        void Add(Product product, int quantity);
        void Remove(Product product, int quantity);

        int Count(Product product);
        void Set(Product product, int quantity);

        Product Find(string uid);
    }
}

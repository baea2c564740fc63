/*
 * Adds Give and Take by amount on top of a readable currency value.
 */
namespace Acme.Interfaces
{
    public interface ICurrencyAmount : IGetCurrencyAmount
    {        
        void Give(int amount);
        void Take(int amount);        
    }
	
}

/*
 * A pausable component, initialized with a locator controller and a float radius.
 */
namespace Survival.Ai.Components.Interfaces
{
    public interface ILocator : IPause
    {
        void InitializeLocator(ILocatorController locatorController, float radius);
    }
}

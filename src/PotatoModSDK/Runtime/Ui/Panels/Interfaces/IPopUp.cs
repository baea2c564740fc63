/*
 * Empty interface: implementing it adds the type and no members.
 */
namespace Acme.Gui.Interfaces
{
    public interface IPopUp
    {
    }
}

/*
 * An empty class that holds no data or behaviour.
 */
namespace Panels.Description.Scripts
{
    public class Description
    {
    }
}

/*
 * Zenject signal that carries a construction uid to request a build place.
 */
using Zenject;

namespace Construct.Model
{
  public class FindConstructionPlace : Signal<string, FindConstructionPlace>
  {

  }
}

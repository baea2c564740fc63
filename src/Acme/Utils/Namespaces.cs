// Namespaces of the utils library that the game's files import but use nothing from.
namespace Acme.Utils.Extensions
{
}

namespace Acme.Utils.Attributes
{
}

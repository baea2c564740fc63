namespace Acme.Utils.Extensions
{
}

namespace Acme.Utils.Attributes
{
}

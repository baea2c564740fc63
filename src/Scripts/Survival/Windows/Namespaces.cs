namespace Acme.Joys.JoysAdditionals
{
}

namespace Drawers
{
}

namespace Survival.GlobalMap.Supports.Services
{
}

namespace UnityStore
{
}

namespace Survival.Controllers.Providers
{
}

namespace Survival.Controllers.Services
{
}

namespace Construct.Bottom.Manager
{
}

namespace Construct.Bottom.ToolBar.Panel
{
}

namespace Construct.Recipes
{
}

namespace Survival.Models.Animal
{
}

namespace Acme.Core.Interfaces
{
}

namespace Acme.Other
{
}

namespace Acme.Analytics.Methods
{
}

namespace Acme.Localization.Core
{
}

namespace Acme.Actions.Enums
{
}

namespace Acme.Utilities.Debuging
{
}

namespace Acme.Alerts
{
}

namespace Publishing
{
}

namespace ReanimationContainers.Controllers
{
}

namespace Game.Connectors
{
}

namespace Toolbox
{
}

namespace WindowsLogic.Locator
{
}

namespace Survival.Preferences.Signals
{
}

namespace InteractableDescription.Views.Base
{
}

namespace InteractableInterface.Enums
{
}

namespace InteractableInterface.Views
{
}

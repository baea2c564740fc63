// Namespaces of the quests that the game's files import but use nothing from.
namespace Tutorial.Signals
{
}

namespace Quests.SandBox
{
}

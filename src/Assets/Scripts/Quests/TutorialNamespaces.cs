namespace Tutorial.Signals
{
}

namespace Quests.SandBox
{
}

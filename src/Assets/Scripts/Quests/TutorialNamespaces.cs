// A namespace of the tutorial that the game's files import but use nothing from.
namespace Tutorial.Signals
{
}

namespace Survival.Activities
{
    // GameInstaller hands it the belt and backpack stacks; nothing in the game creates or calls it.
    public class PickWithItem
    {
    }
}

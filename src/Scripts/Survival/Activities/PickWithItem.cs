namespace Survival.Activities
{
    // GameInstaller hands the belt and backpack stacks to the tools that pick resources (PickResource).
    public class PickWithItem
    {
    }
}

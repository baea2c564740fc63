namespace Survival.Activities
{
    // GameInstaller hands it the belt and backpack stacks: the base of the activities that pick resources with a tool.
    public class PickWithItem
    {
    }
}

/*
 * Names the three restorable needs: health, hunger and thirst.
 */
namespace Survival.Widgets.Enums
{
    public enum RestoringType
    {
        Health,
        Hunger,
        Thirst
    }
}

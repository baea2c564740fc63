/*
 * Item description variants such as food, station, tools and cloth.
 */
namespace InteractableDescription.Views
{
    public enum ItemDescriptionType
    {
        None,
        Item,
        Food,
        Station,
        Tools,
        ItemFind,
        Cloth,
    }
}

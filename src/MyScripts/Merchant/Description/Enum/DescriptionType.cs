/*
 * Order differs from ObjectDescriptionType, so the numeric values don't line up, e.g. Quest is 2
 * here but Link is 2 there.
 */
namespace InteractableDescription.Enums
{
    public enum DescriptionType
    {
        None,
        Simple,
        Quest,
        Link,
        Item,
        Food,
        ItemFind,
        Cloth
    }
}

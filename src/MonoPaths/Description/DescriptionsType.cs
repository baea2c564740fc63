/*
 * Object description categories, from standard text to item find.
 */
namespace InteractableDescription.Enums
{
    public enum ObjectDescriptionType
    {
        None,
        Standart,
        Link,
        Quest,
        Item,
        Food,
        ItemFind
    }
}

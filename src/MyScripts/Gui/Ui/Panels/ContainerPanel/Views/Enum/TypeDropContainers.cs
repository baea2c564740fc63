/*
 * Kinds of drop containers, including enemy drops, seasonal gift boxes, fishing trophies, super
 * boxes and event boxes.
 */
namespace DropContainers01
{
    public enum TypeDropContainers
    {
        Enemy,
        Open,
        Close,
        Close2,
        Main,
        Support_Item,
        ChristmasGiftbox1,
        ChristmasGiftbox2,
        ChristmasGiftbox3,
        ChristmasGiftbox4,
        FishingTrophies,
        SuperBox,
        Event
    }
}

/*
 * What an interaction does: nothing, take, give, enter area, dialog, popup or long unlock.
 */
namespace InteractionObjects.Model
{
    public enum InteractionRules
    {
        NothingDo,
        Take,
        Give,
        EnterArea,
        Dialog,
        PopUp,
        LongUnlock
    }
}

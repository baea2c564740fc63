/*
 * Identifiers for observables. Only the quest start uid is listed.
 */
namespace Observer
{
    public enum ObservableId
    {
        QuestStartUid
    }
}

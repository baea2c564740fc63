/*
 * Receives the end of a drag through EndDrag.
 */
namespace InteractionObjects.LongUnlock
{
    public interface IEndDrag
    {
        void EndDrag();
    }
}

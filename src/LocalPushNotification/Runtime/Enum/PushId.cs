/*
 * Same six ids as LocalPushIDs, 201 to 206, so casts between the two keep their values.
 */
namespace Push.Local
{
    public enum PushId
    {
        First = 201,
        Second = 202,
        Third = 203,
        Fourth = 204,
        Fifth = 205,
        Sixth = 206
    }
}

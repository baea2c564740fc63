/*
 * Notification ids numbered 201 through 206, identical in value to PushId.
 */
namespace Push.Local
{
    public enum LocalPushIDs
    {
        First = 201,
        Second = 202,          
        Third = 203,
        Fourth = 204,
        Fifth = 205,
        Sixth = 206  
    }
}

/*
 * Declares CameraState as a struct with no fields or members.
 */
namespace Cinemachine
{
    public struct CameraState
    {
    }
}

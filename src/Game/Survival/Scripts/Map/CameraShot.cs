/*
 * Names the two camera framings, far and close, used on the map.
 */
namespace Signal
{
    public enum CameraShot
    {
        Far,
        Close
    }
}

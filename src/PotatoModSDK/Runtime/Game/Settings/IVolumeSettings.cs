/*
 * Music and sound volume as separate settable floats.
 */
namespace Acme.Interfaces
{
    public interface IVolumeSettings
    {
        float Music { get; set; }
        float Sound { get; set; }
    }
}

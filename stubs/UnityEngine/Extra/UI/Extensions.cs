// Stand-in for the Unity UI Extensions package (imported, unused) and the ToJ alpha mask, which holds its switch.
namespace UnityEngine.UI.Extensions
{
    internal static class Imported { }
}

namespace ToJ
{
    public class Mask : UnityEngine.MonoBehaviour
    {
        public bool IsMaskingEnabled { get; set; } = true;
    }
}

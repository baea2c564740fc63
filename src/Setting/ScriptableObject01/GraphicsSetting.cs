/*
 * Empty asset type, creatable from the Settings/Graphics menu.
 */
using UnityEngine;

namespace Setting.ScriptableObject01
{
    [CreateAssetMenu(menuName = "Settings/Graphics", fileName = "GraphicsSetting")]
    public class GraphicsSetting : ScriptableObject
    {
    }
}

/*
 * Empty MonoBehaviour; it adds only its type to a GameObject.
 */
using UnityEngine;

namespace Survival.Islands.View
{
    public class ExitFromScene : MonoBehaviour
    {
    }
}

/*
 * An empty component class with no behaviour of its own.
 */
using UnityEngine;

namespace Other.UISupport
{
    public class AimCursor : MonoBehaviour
    {
    }
}

/*
 * Defines an empty component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Survival.Views.Other
{
    public class ClothDragRelease : MonoBehaviour
    {
    }
}

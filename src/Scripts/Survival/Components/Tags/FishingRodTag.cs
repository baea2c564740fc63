/*
 * Empty marker component; it carries no data or behavior.
 */
using UnityEngine;

namespace Survival.Components.Tags
{
    public class FishingRodTag : MonoBehaviour
    {
        
    }
}

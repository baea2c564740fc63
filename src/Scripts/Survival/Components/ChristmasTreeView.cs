/*
 * Turns on decoration objects by index; a missing array or too large an index is ignored, and
 * nothing here turns them off.
 */
using UnityEngine;

namespace Survival.Components
{
    public class ChristmasTreeView : MonoBehaviour
    {
        [SerializeField] private GameObject[] _decorations;

        public void Show(int index)
        {
            if (_decorations != null && index < _decorations.Length)
            {
                _decorations[index].SetActive(true);
            }
        }
    }
}

/*
 * Act hides the assigned element by deactivating it; this component's own object stays active.
 */
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class ResChangerView : MonoBehaviour
    {
        [SerializeField] private GameObject _disableElement;

        public void Act()
        {
            _disableElement.SetActive(false);
        }
    }
}

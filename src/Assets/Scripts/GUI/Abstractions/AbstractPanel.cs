/*
 * Base panel that shows by activating its GameObject and hides by deactivating it. Attach(parent)
 * also reparents it while keeping its local position, rotation and scale.
 */
using UnityEngine;

namespace Acme.Gui.Abstractions
{
    public class AbstractPanel : MonoBehaviour
    {
        public virtual void Attach(Transform parent)
        {
            transform.SetParent(parent, false);
            gameObject.SetActive(true);
        }

        public virtual void Attach()
        {
            gameObject.SetActive(true);
        }

        public virtual void Detach()
        {
            gameObject.SetActive(false);
        }

        public virtual void Unlisten()
        {
        }
    }
}

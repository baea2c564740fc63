using UnityEngine;

namespace Survival.Widgets {
    /// <summary>
    /// The animation event calls this method by name, so renaming OnAnimationDone breaks that call.
    /// </summary>
    public class AnimationDoneDisable : MonoBehaviour {
        // вызывается в конце анимации (через event animation)
        public void OnAnimationDone() {
            gameObject.SetActive(false);
        }
    }
}

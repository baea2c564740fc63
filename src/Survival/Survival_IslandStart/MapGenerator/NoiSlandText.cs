/*
 * Places a text popup at a position, activates it, raises its text's sorting order to 10 and fires
 * the "Show" trigger, caching the child MeshRenderer and Animator on first use. EndAnimation
 * deactivates it again.
 */
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapGenerator
{
    public class NoIslandText : MonoBehaviour
    {
        private Animator _animator;
        private MeshRenderer _text;

        public void Show(Vector3 position)
        {
            gameObject.transform.position = position;
            gameObject.SetActive(true);
            if (_text == null)
                _text = GetComponentInChildren<MeshRenderer>();
            _text.sortingOrder = 10;
            if (_animator == null)
                _animator = GetComponent<Animator>();
            _animator.SetTrigger("Show");
        }

        public void EndAnimation()
        {
            gameObject.SetActive(false);
        }
    }
}

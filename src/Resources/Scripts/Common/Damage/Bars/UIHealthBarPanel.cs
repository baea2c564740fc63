/*
 * A single health bar widget: a slider holds the value, and a cached visibility flag lets repeated
 * Show calls with the same state skip SetActive.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DamageSystem.HealthBar
{
    public class UIHealthBarPanel : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
        
        [HideInInspector]
        public bool AvailableToShow;

        private bool _isShow;

        public void SetNormalizedValue(float value)
        {
            _slider.value = value;
        }

        public void Show(bool cond)
        {
            if (_isShow != cond)
            {
                gameObject.SetActive(cond);
                _isShow = cond;
            }
        }

        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void Destroy()
        {
            // Unity's overloaded equality treats a destroyed object as null, so a second call does
            // nothing.
            if (this != null && gameObject != null)
            {
                Destroy(gameObject);
            }
        }
    }
}

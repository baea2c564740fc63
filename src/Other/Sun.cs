/*
 * Turns the object around its X axis once per day duration and keeps the day fraction in State,
 * from 0 up to 1.
 */
using UnityEngine;

namespace Other
{
    public class Sun : MonoBehaviour
    {
        [SerializeField] private float _dayDuration = 600f;

        public float State { get; private set; }

        private void Update()
        {
            // Repeat wraps past 1; for example, 0.999 plus 0.002 gives 0.001.
            State = Mathf.Repeat(State + Time.deltaTime / _dayDuration, 1f);
            transform.rotation = Quaternion.Euler(State * 360f, 0f, 0f);
        }

        public void Show(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}

/*
 * Lets code that is not a component start and stop coroutines on this component's object.
 */
using System.Collections;
using UnityEngine;

namespace Other
{
    public class UnityHelper : MonoBehaviour
    {
        public Coroutine StartRoutine(IEnumerator routine)
        {
            return StartCoroutine(routine);
        }

        public void StopRoutine(Coroutine routine)
        {
            StopCoroutine(routine);
        }
    }
}

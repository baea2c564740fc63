/*
 * Moves the object to a position and plays its ParticleSystem. An optional callback runs after
 * twice the system's main duration.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Survival.Islands.ResOnIsland
{
    public class Spark : MonoBehaviour
    {
        public void Show(Vector3 pos, Action act = null)
        {
            transform.position = pos;
            var anim = GetComponent<ParticleSystem>();
            anim.Play();

            if (act != null)
            {
                // A main duration of 1.5 seconds delays the callback by 3 seconds. Unity stops the
                // coroutine if the object is deactivated or destroyed, and the callback then never
                // runs.
                StartCoroutine(OnAct(anim.main.duration* 2, act));
            }
        }

        private IEnumerator OnAct(float time, Action act)
        {
            yield return new WaitForSeconds(time);
            if (act != null)
            {
                act();
            }
        }
    }
}

/*
 * Sweeps the object's x position from startX toward endX at speed units per second, one frame at a
 * time. It then waits delay seconds and restarts from startX, looping for as long as the coroutine
 * begun in Start runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class LogoSpecularityAnimator : MonoBehaviour
{

    public float startX;
    public float endX;
    public float speed;
    public float delay;

    private void Start()
    {
        StartCoroutine(AnimateSpecularity());
    }

    private void Update()
    {
        
    }

    IEnumerator AnimateSpecularity()
    {
        while (true)
        {
            transform.position = new Vector3(startX, transform.position.y, transform.position.z);

            // If startX is already at or past endX, each cycle consists only of the delay.
            while (transform.position.x < endX)
            {
                transform.position += new Vector3(Time.deltaTime * speed, 0f, 0f);
                yield return null;
            }

            yield return new WaitForSeconds(delay);
        }
    }
}

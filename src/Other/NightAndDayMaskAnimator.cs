/*
 * Pulses the scale between 0 and maxScale; sin(x - pi/2) + 1 equals 1 - cos(x), so scale is 0 at
 * time 0 and peaks at time pi / speed.
 */
using UnityEngine;

public class NightAndDayMaskAnimator : MonoBehaviour
{
	public float speed;
	public float maxScale = 1.0f;
	
	void Start()
	{	
		transform.localScale = new Vector3(0f, 0f, 0f);
	}
	
	void Update ()
	{
		float scale = (Mathf.Sin(Time.time * speed - Mathf.PI * 0.5f) + 1.0f) * 0.5f * maxScale;
		transform.localScale = new Vector3(scale, scale, scale);
	}
}

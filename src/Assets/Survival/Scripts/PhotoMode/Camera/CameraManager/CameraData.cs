/*
 * Shared, serializable camera state that SphereMove edits and CameraView applies each frame. The
 * defaults are a 20° rotation about X, shoulder -6, centre (1,0,1) and perspective.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera01
{
    [System.Serializable]
	public class CameraData
	{
		public CameraData()
		{
			Rotation = Quaternion.AngleAxis(20, Vector3.right);
			Shoulder = -6f;
			Center = new Vector3(1, 0, 1);
			Orthographic = false;
		}

		public bool isCenter = true;
		public bool isRotation = true;
		public bool isShoulder = true;

		public bool Orthographic;
		public Vector3 Center;
		public Quaternion Rotation;
		public float Shoulder;

		public Controllers.CameraControllers Controller;
	}
}

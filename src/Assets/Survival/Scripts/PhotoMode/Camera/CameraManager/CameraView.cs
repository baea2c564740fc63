/*
 * Applies the shared CameraData every LateUpdate. The centre transform takes Rotation and Center,
 * this object's local Z takes Shoulder, and the camera's projection follows Orthographic. Each is*
 * flag lets its part be skipped. Nothing is applied until Listen supplies the data.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera01
{
	public class CameraView : MonoBehaviour
	{
		private CameraData _cameraData;
		private Camera _camera;
		[SerializeField] private Transform _center;

		private void Awake()
		{
			_camera = gameObject.GetComponent<Camera>();
			if(_camera == null)
			{
				Debug.LogErrorFormat("[{0}] _camera == null", GetType());
			}
		}

		private float Shoulder
		{
			set
			{
				// Only local Z changes. With a negative shoulder, the camera sits that far back
				// along its parent's Z axis.
				var newDefaultSchoulderPos = new Vector3(
					transform.localPosition.x,
					transform.localPosition.y,
					value
				);
				transform.localPosition = newDefaultSchoulderPos;
			}
		}

		private Vector3 Center
		{
			set
			{
				_center.position = value;
			}
		}

		public void Listen(CameraData cameraData)
		{
			_cameraData = cameraData;
		}

		private void LateUpdate()
		{
			if (_cameraData == null || _center == null)
				return;

			_camera.orthographic = _cameraData.Orthographic;
			if (_cameraData.isRotation)
				_center.rotation = _cameraData.Rotation;
			if (_cameraData.isCenter)
				Center = _cameraData.Center;
			if (_cameraData.isShoulder)
				Shoulder = _cameraData.Shoulder;
		}
	}
}

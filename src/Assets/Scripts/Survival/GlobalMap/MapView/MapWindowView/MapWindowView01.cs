/*
 * Keeps a map window hidden until it is asked for. Awake deactivates the object and wraps its
 * camera in a CameraOnOffController, and Show switches the object and the camera together.
 */
using Survival.PhotoMode.Camera01;
using UnityEngine;

namespace Survival.GlobalMap.MapView.MapWindowView
{
	public class MapWindowView01 : MonoBehaviour
	{
		[SerializeField] private Camera _myCamera;

		private CameraOnOffController _cameraOnOffController;

		private void Awake()
		{
			gameObject.SetActive(false);
			_cameraOnOffController = new CameraOnOffController(_myCamera);
		}

		public Camera GetCamera()
		{
			return _myCamera;
		}

		public void Show(bool show)
		{
			gameObject.SetActive(show);
			_cameraOnOffController.Show(show);
		}
	}
}

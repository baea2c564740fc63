/*
 * Turns joystick axis values into edits of the shared CameraData. Sideways turns the yaw, UpDown
 * tilts the pitch between 2 and 90 degrees, and Pitch moves the shoulder distance between -30 and
 * -1. The constructor subscribes these handlers, so every axis Set changes the data that
 * CameraView applies each frame.
 */
using UnityEngine;

namespace Survival.PhotoMode.Camera01.Controllers
{
	public class SphereMove
	{
		private const int MAX_RADIUS = 30;

		private Joystick01 _joystick;
		private CameraData _data;

		public SphereMove(Joystick01 joystick, CameraData data)
		{
			_joystick = joystick;
			_data = data;

			Initialize();
		}

		private void Initialize()
		{
			_joystick.Sideways.SetFeedback(Sideways);
			_joystick.UpDown.SetFeedback(UpDown);
			_joystick.Pitch.SetFeedback(Pitch);
		}
		private void Pitch(float x)
		{
			// Shoulder is negative distance. Adding x and clamping keeps it in -30..-1, so it
			// never reaches zero or turns positive.
			var newSholder = _data.Shoulder + x;
			if (newSholder > -1)
				newSholder = -1;
			if (newSholder < -MAX_RADIUS)
				newSholder = -MAX_RADIUS;

			_data.Shoulder = newSholder;
			CorrectAngle(newSholder);
		}

		private void UpDown(float x)
		{
			var rotation = _data.Rotation.eulerAngles;
			var angleX = rotation.x + x;

			if (angleX < 2)
				angleX = 2;
			if (angleX > 90)
				angleX = 90;

			_data.Rotation.eulerAngles = new Vector3(angleX, rotation.y, rotation.z);
			CorrectAngle(_data.Shoulder);
		}

		private void Sideways(float y)
		{
			var rotation = _data.Rotation.eulerAngles;
			_data.Rotation.eulerAngles = new Vector3(rotation.x, rotation.y - y, rotation.z);
		}

		private void CorrectAngle(float shoulder)
		{
			var rotation = _data.Rotation.eulerAngles;

			// When the shoulder is in (-5, -1], the minimum tilt rises as the camera gets closer.
			// At shoulder -2 the restraint is 3*-2+17 = 11, so a tilt of 5 is raised to 11. At -1
			// the restraint is 14.
			var restraint = 3 * shoulder + 17;
			if (shoulder <= -1 && shoulder > -5 &&
			    rotation.x < restraint
			)
			{
				_data.Rotation.eulerAngles = new Vector3(
					restraint, rotation.y, rotation.z
				);
			}
		}
	}
}

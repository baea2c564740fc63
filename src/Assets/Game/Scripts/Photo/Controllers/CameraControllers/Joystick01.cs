/*
 * Six axes that each store a value through the base Axis and then pass the same value to a
 * callback. Consumers attach the callback with SetFeedback, and input widgets call Set.
 */
using Acme.Joys;

namespace Survival.PhotoMode.Camera01.Controllers
{
	public class AxisActive : Axis
	{
		System.Action<float> _feedback = (f) =>{};

		public void SetFeedback(System.Action<float> feedback)
		{
			_feedback = feedback;
		}

		/// <summary>
		/// Set hides the base Set with new rather than overriding it, so calls made through an Axis
		/// reference skip the feedback.
		/// </summary>
		public new void Set(float value)
		{
			base.Set(value);
			_feedback(value);
		}
	}

public class Joystick01
{
	public AxisActive Straight = new AxisActive();

	public AxisActive Sideways = new AxisActive();

	public AxisActive UpDown = new AxisActive();

	public AxisActive Pitch = new AxisActive();

	public AxisActive Yaw = new AxisActive();

	public AxisActive Roll = new AxisActive();
}
}

/*
 * Turns the character preview from horizontal touchpad drags. Each delta times 25 is subtracted
 * from a running yaw, so a delta of 0.2 turns it back 5 degrees.
 */
using Survival.Widgets.UI.Controll;

namespace Survival.Player3d
{
	public class Player3dManager
	{
		readonly Player3dView _view;

		private const float ROTATE_SPEED = 25f;

		private float _angle;


		public Player3dManager(Player3dView view)
		{
			_view = view;
		}

		public void Listen(UITouchpad touchpad)
		{
			touchpad.Listen(OnMoveX, null);
		}
		
		
		private void OnMoveX(float delta)
		{
			_angle -= delta * ROTATE_SPEED;
			_view.SetAngle(_angle);
		}
	}
}

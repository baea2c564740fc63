/*
 * The camera controllers that photo mode can use; SphereMove is the only one.
 */
namespace Survival.PhotoMode.Camera01.Controllers
{
	public enum CameraControllers
	{
		SphereMove
	}
}

/*
 * Lists the states an advertise provider's GetState can return.
 */
namespace Advertising.Enums
{
	public enum AdState
	{
		Idle,
		Loading,
		Ready,
		NotReady
	}
}

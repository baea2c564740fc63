/*
 * Classifies construct sections; values are fixed explicitly from 0 to 6, with None as 0.
 */
namespace Construct
{
	public enum SectionType
	{
		None           = 0,
		Ground         = 1,
		Wall           = 2,
		Center         = 3,
		InWater        = 4,
		InWaterConnected = 5,
		AirGround      = 6
	}
}

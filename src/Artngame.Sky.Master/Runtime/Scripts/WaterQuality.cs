namespace Artngame.SKYMASTER
{
	/// <summary>
	/// WATER QUALITY SETTINGS
	/// </summary>
	public enum WaterQuality
	{
		/// <summary>
		/// Values are explicit, so reordering members keeps them; Low is the default.
		/// </summary>
		High = 2,
		Medium = 1,
		Low = 0
	}
}

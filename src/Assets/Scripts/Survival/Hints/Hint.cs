/*
 * Serialized hint entry: uid, sort order and visibility flag.
 */
namespace Survival.Hints
{
	[System.Serializable]
	public class Hint
	{
		public string Uid;
		public int Order;
		public bool Visible;
	}
}

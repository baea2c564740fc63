/*
 * A splash entry made of an icon, a text and a background.
 */
namespace Survival01
{
	public struct SplashSub
	{
		public string Icon;
		public string Text;
		public string Background;

		public SplashSub(string icon, string text, string background)
		{
			Icon = icon;
			Text = text;
			Background = background;
		}
	}
}

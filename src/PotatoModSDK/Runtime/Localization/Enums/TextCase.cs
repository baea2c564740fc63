/*
 * Text casing options as hex values: None 0, Lowwer 1, Upper 2.
 */
namespace Acme.Localization.Enums
{
	public enum TextCase
	{
		None   = 0x00,
		Lowwer = 0x01,
		Upper  = 0x02
	}
}

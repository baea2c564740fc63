/*
 * Lists available languages, gets or sets the current one, and steps forward or back through them.
 */
using Acme.Localization.Enums;

namespace Acme.Localization.Interfaces
{
	public interface ILocalizationLanguage
    {
		Language[] AvailableLanguages { get; }
		Language CurrentLanguage { get; set; }

        void NextLanguage();
        void PreviousLanguage();
    }
}

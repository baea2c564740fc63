/*
 * Looks up localized strings by id, by combined domain key, or by separate domain and key,
 * optionally for a given Language. Id returns an id string for a domain and key, and a
 * language-change signal is exposed.
 */
using Acme.Localization.Enums;
using Acme.Localization.Signals;

namespace Acme.Localization.Interfaces
{
	public interface ILocalizationInternal
    {
		string GetById(string id);

		string Get(string domainKey);		
		string Get(string domain, string key, bool ignoreExeption = false);
		string Get(string domain, string key, Language language);

		string Id(string domain, string key);

        LocalizationSignal.OnLanguageChanged OnLanguageChanged { get; }
	}
}

/*
 * Looks up strings by domain key and manages change listeners.
 */
using System;

namespace Acme.Localization.Interfaces
{
	public interface ILocalization
    {
		string Get(string domainKey);

		void Listen(Action listener);
		void Unlisten(Action listener);
	}
}

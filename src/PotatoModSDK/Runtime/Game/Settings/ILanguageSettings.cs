/*
 * Stores the current language as a settable string.
 */
namespace Acme.Interfaces
{
    public interface ILanguageSettings
    {
        string CurrentLanguage { get; set; }
    }
}

/*
 * Asset holding the server validation URL and an Apple app id; an empty URL passed to
 * ValidatorListener yields an immediate invalid reply.
 */
using UnityEngine;

namespace Acme.Market
{
    [CreateAssetMenu(menuName = "Acme/Market/Validator Settings Data Base", fileName = "ValidatorSettingsDataBase")]
    public class ValidatorSettingsDataBase : ScriptableObject
    {
        [SerializeField] private string _appleId;
        [SerializeField] private string _serverValidationUrl;

        public string ServerValidationUrl => _serverValidationUrl;

        public string AppleId => _appleId;
    }
}

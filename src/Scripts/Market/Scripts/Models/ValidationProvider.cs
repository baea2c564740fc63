/*
 * Holds the validator settings and creates a ValidatorListener on a new GameObject to run
 * validation requests.
 */
using UnityEngine;

namespace Acme.Market
{
    public class ValidationProvider : IValidationProvider
    {
        private readonly IValidator _validator;
        private readonly ValidatorSettingsDataBase _settingsDataBase;

        public ValidationProvider(ValidatorSettingsDataBase settingsDataBase)
        {
            this._settingsDataBase = settingsDataBase;

            // The component's Awake renames this new GameObject and keeps it across scene loads.
            var listner = new GameObject();
            _validator = listner.AddComponent<ValidatorListener>() as ValidatorListener;
        }
    }
}

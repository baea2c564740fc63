/*
 * Fills the sibling Text component with the string the injected LocalizationManager returns for a
 * domain and key; Set works only after injection.
 */
using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Acme.Localization.Components
{
    [RequireComponent(typeof(Text))]
    public class TextLocalization : MonoBehaviour
    {
        [Inject]
        private LocalizationManager _localization;

        public void Set(string domain, string key)
        {
            GetComponent<Text>().text = _localization.Get(domain, key);
        }
    }
}

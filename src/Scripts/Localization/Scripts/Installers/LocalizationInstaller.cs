/*
 * Registers the localization services with the Zenject container: the serialized text data,
 * language groups and allowed language list as instances, the language detector and text provider
 * as single interface bindings, and the manager under all its interfaces and its own type.
 */
using Acme.Localization.Controllers;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using UnityEngine;
using Zenject;

namespace Acme.Localization.Installers
{
    public class LocalizationInstaller : MonoInstaller
    {
        [SerializeField] private PlainLocalizationData _data;
        [SerializeField] private LanguageGroups _groups;
        /// <summary>
        /// Unless changed in the inspector, only English is offered.
        /// </summary>
        [SerializeField] private Language[] _languages = { Language.English };

        public override void InstallBindings()
        {
            Container.DeclareSignal<LocalizationSignal.OnLanguageChanged>();
            Container.BindInstance(_data);
            Container.BindInstance(_groups);
            Container.BindInstance(_languages);
            Container.Bind<ILocalizationLanguage>().To<LanguageDetector>().AsSingle();
            Container.Bind<ILocalizationInternal>().To<PlainLocalizationProvider>().AsSingle();
            Container.BindInterfacesAndSelfTo<LocalizationManager>().AsSingle();
        }
    }
}

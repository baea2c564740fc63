/*
 * Builds description prefabs through the container: one shared link popup, created when first
 * resolved; a station push listener, created eagerly at startup; and one instance of each
 * description view prefab.
 */
using System.Collections.Generic;
using InteractableDescription.Views;
using LocalPushNotification.StationPush;
using UnityEngine;
using Zenject;

namespace InteractableDescription.Installer
{
    [CreateAssetMenu(menuName = "Description/PrefabInstaller", fileName = "PrefabInstaller")]
    public class DescriptionPrefabInstaller : ScriptableObjectInstaller<DescriptionPrefabInstaller>
    {
        [SerializeField] 
        private LinkObjectDescription _linkDescription;

        [SerializeField] 
        private List<BaseDescription> _descriptions;
        
        [SerializeField]
        private StationPushListener _stationPush;
        
        public override void InstallBindings()
        {
            Container.Bind<LinkObjectDescription>().FromComponentInNewPrefab(_linkDescription).AsSingle();
            Container.Bind<StationPushListener>().FromComponentInNewPrefab(_stationPush).AsSingle().NonLazy();
            foreach (var description in _descriptions)
            {
                // Each view binding is conditional on DescriptionManager, so its
                // List<BaseDescription> constructor parameter receives one instantiated prefab per
                // list entry.
                Container.Bind<BaseDescription>().FromComponentInNewPrefab(description).WhenInjectedInto<DescriptionManager>();   
            }
        }
    }
}

/*
 * Asset-based installer that binds the event and camera panels as single instances created from
 * their prefabs and registers the location database. It then instantiates every location prefab in
 * the database through the container and binds each one's LocationView under that view's Uid.
 */
using Acme.Helpers;
using Other;
using Survival.Map;
using UnityEngine;
using Zenject;

namespace Installers
{
    [CreateAssetMenu(menuName = "Settings/Map", fileName = "MapSettings")]
    public class MapSettings : ScriptableObjectInstaller
    {
        #region Inspector

        [SerializeField] 
        private SidePanel _sidePanel;
        
        [SerializeField] 
        private EventPanel _eventPanel;
        
        [SerializeField]
        private CameraPanel _mapCamPanel;
        
        [SerializeField]
        private LocationsDb _dataBase;
        
        #endregion
        
        public override void InstallBindings()
        {
            Container.Bind<EventPanel>().FromComponentInNewPrefab(_eventPanel).AsSingle();
            Container.Bind<CameraPanel>().FromComponentInNewPrefab(_mapCamPanel).AsSingle();
            
            Container.BindInstance(_dataBase);

            Container.Bind<AudioPlayer>().FromComponentInHierarchy().AsSingle();
            
            // InstantiatePrefab lets the container inject the new objects. Binding by Uid lets a
            // consumer ask for one location's view by id, but two locations sharing a Uid would
            // give two bindings under the same id.
            foreach (var location in _dataBase.Locations)
            {
                var instance = Container.InstantiatePrefab(location);
                var loca = instance.GetComponent<LocationView>();
                var uid = loca.Uid;
                
                Container.Bind<LocationView>().WithId(uid).FromInstance(instance.GetComponent<LocationView>()).AsCached();
                instance.Activate();
            }
        }
    }
}

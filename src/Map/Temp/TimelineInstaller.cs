/*
 * Zenject installer asset that binds its serialized TimelineAsset array, along with the array's
 * interfaces, so that only MapCameraManager receives it by injection.
 */
using UnityEngine;
using UnityEngine.Timeline;
using Zenject;

namespace Survival.Map
{
    [CreateAssetMenu(menuName = "Timeline/Installer", fileName = "TimelinesInstaller")]
    public class TimelinesInstaller : ScriptableObjectInstaller
    {
        [SerializeField] private TimelineAsset[] _timelines;

        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<TimelineAsset[]>().FromInstance(_timelines)
                .WhenInjectedInto<MapCameraManager>();
        }
    }
}

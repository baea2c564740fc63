/*
 * Declares the UnloadLevel signal and binds one shared LevelManager, which fires that signal.
 */
using LoadLevelManager.Signals;
using Zenject;

namespace LoadLevelManager
{
    public class LevelManagerInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.DeclareSignal<UnloadLevel>();
            Container.Bind<LevelManager>().AsSingle();
        }
    }
}

using System;
using System.Linq;
using System.Reflection;
using Construct;
using Construct.Controllers;
using Dialogs.Signals;
using Host;
using Installers;
using Save;
using Survival.Controllers;
using Survival.Drag;
using UnityEngine;
using UnityEngine.StandIn;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Crafting
{
    // The Game scene started by the host after the splash's ProjectContext, as Play does; returns the scene's container.
    public static class GameScene
    {
        public static DiContainer Start()
        {
            GameHost.Start("Splash");
            var project = ProjectContext.Instance.Container;
            // what the inventory and quests areas bind (on their branches): the scene's own bindings win over these
            Fallback<ExtendableBackpackSettings>(project, () => project.BindInstance(ScriptableObject.CreateInstance<ExtendableBackpackSettings>()));
            Fallback<DialogSignals>(project, () =>
            {
                project.DeclareSignal<StartDialog>();
                project.Bind<DialogSignals>().AsSingle();
            });
            Engine.LoadSceneNow("Game");
            GameHost.Run(0.5f);
            return Object.FindObjectOfType<SceneContext>().Container;
        }

        // What SaveGameManager.Load does when the HUD comes up, where it does not yet: a new game's player and raft, or the saved raft.
        public static void NewOrSavedGame(DiContainer c)
        {
            if (c.Resolve<Construct.Model.Building>().GetSectionsByAir(Air.Ground).Any())
            {
                return;
            }

            if (c.Resolve<PlayerManager>().LoadData() == null)
            {
                c.Resolve<PlayerManager>().Create();
                c.Resolve<SaveGameManager>().CreateStartingRaft();
                return;
            }

            c.Resolve<PlayerManager>().Load();
            c.Resolve<Builder>().Load();
        }

        // A component that a part of a window prefab holds in the game (the part is blank here): the installer's prefab field, the part's.
        public static void Holds<T>(string window, string part) where T : Component
        {
            var prefab = Field(Object.FindObjectOfType<SceneContext>().ScriptableObjectInstallers.OfType<PrefabsInstaller>().Single(), window);
            ((Component)Field(prefab, part)).gameObject.AddComponent<T>();
        }

        private static object Field(object target, string name)
        {
            var type = target.GetType();
            while (type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic) == null)
            {
                type = type.BaseType;
            }

            return type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Fallback<T>(DiContainer project, Action bind)
        {
            try
            {
                project.Resolve<T>();
            }
            catch (ZenjectException)
            {
                bind();
            }
        }
    }
}

using System.Linq;
using System.Reflection;
using Construct;
using Construct.Controllers;
using Host;
using Installers;
using Save;
using Survival.Controllers;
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
            Engine.LoadSceneNow("Game");
            GameHost.Run(0.5f);
            return Object.FindObjectOfType<SceneContext>().Container;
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
    }
}

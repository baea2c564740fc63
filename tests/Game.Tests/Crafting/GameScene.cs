using Host;
using Survival.Controllers;
using UnityEngine;
using UnityEngine.StandIn;
using Zenject;
using Object = UnityEngine.Object;

namespace Game.Tests.Crafting
{
    // The Game scene started by the host after the splash's ProjectContext, as Play does, for a player whose save holds the given dublons (a game played before); returns the scene's container.
    public static class GameScene
    {
        public static DiContainer Start(int dublons = 0)
        {
            Play();
            if (dublons > 0)
            {
                var player = ProjectContext.Instance.Container.Resolve<PlayerManager>();
                player.GetPlayerJson().Dublon = dublons;
                player.Save();
                Play();
            }

            return Object.FindObjectOfType<SceneContext>().Container;
        }

        private static void Play()
        {
            GameHost.Start("Splash");
            Engine.LoadSceneNow("Game");
            GameHost.Run(0.5f);
        }
    }
}

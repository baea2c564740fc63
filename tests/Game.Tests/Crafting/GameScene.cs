using Zenject;

namespace Game.Tests.Crafting
{
    // The Game scene started from Play (the splash, the main screen's Play button); returns the scene's container.
    public static class GameScene
    {
        public static DiContainer Start() => Quests.QuestsTests.StartGame();
    }
}

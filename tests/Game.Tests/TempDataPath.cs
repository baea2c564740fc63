using System;
using System.IO;
using UnityEngine.StandIn;

namespace Game.Tests
{
    // Saved data in a folder of its own for one test; Engine.Reset() in between two runs is a restart.
    public sealed class TempDataPath : IDisposable
    {
        /// <summary>
        /// Kept for Dispose; when unset it is null, and setting null removes the variable again.
        /// </summary>
        private readonly string _old = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        private readonly string _path = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

        public TempDataPath()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _path);
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", _old);
            // Only there if a run wrote saved data.
            if (Directory.Exists(_path)) Directory.Delete(_path, true);
        }
    }
}

// dotnet run --project host -- [Scene] [seconds]: starts the game at the scene (the first one by default)
// and runs its frames for the seconds of game time (10 by default) or until the game quits.
using System;
using System.Globalization;
using Host;
using UnityEngine;

var scene = args.Length > 0 ? args[0] : null;
var seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 10f;
foreach (var name in GameHost.Missing)
{
    Console.WriteLine($"[host] installer not in the build yet: {name}");
}

GameHost.Start(scene);
GameHost.Run(seconds);
Console.WriteLine($"[host] stopped in scene {UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} after {Time.time:0.0} s");

// The start: registers the scenes, loads Menu and runs each line of standard input as the player's
// input (see Scenes.Run), printing what the screen shows after each.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Register();
SceneManager.LoadScene("Menu");
Host.RunFrame(Scenes.Frame);
Console.WriteLine(Scenes.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine(Scenes.Run(line));
}

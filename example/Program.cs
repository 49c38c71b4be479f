// The start: does the engine's part of starting the game. Builds each scene when it loads, loads
// Scene0_MainMenu, then runs the typed commands of Host.Run, one a line, until `quit`, the end of
// the input or Application.Quit.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

bool quitting = false;
Application.quitting += () =>
{
    quitting = true;
    Console.WriteLine("[quit]");
};
Scenes.Register();
// The Input Manager's mouse wheel axis, still until a command turns it.
EngineHost.SetAxis("Mouse ScrollWheel", 0f);
SceneManager.LoadScene(Scenes.MainMenu);
Host.Frames(1);
Host.ReportTexts();

string line;
while (!quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
    Host.Run(line);

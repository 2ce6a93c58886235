// The host's start: shows the main menu, then reads "Component.Method [number]" a line at a time,
// calls it as a button press would, and prints the screen. End of input or ExitGame ends it.
using System;
using UnityEngine;

var scene = Scene.Build();
bool quit = false;
Application.quitting += () => quit = true;
Console.Write(scene.Screen());
string line;
while (!quit && (line = Console.ReadLine()) != null)
{
    if (line.Trim().Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    try
    {
        scene.Press(line);
    }
    catch (Exception e)
    {
        Console.Error.WriteLine("error: " + (e.InnerException ?? e).Message);
    }
    if (!quit) Console.Write(scene.Screen());
}

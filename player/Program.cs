// The example host: starts the Boot scene (or the one named) and reads commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

string scene = args.Length > 0 ? args[0] : "Boot";
Host.Start(scene);
while (!Application.QuitRequested)
{
    Console.Write("> ");
    string line = Console.ReadLine();
    if (line == null) break;
    string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string arg = words.Length > 1 ? words[1] : null;
    switch (words[0])
    {
        case "wait": Host.Wait(float.Parse(arg ?? "1", CultureInfo.InvariantCulture)); break;
        case "tap": Host.Tap(); break;
        case "back": Host.Back(); break;
        case "click": Host.Click(arg ?? ""); break;
        case "show": Console.Write(Host.Show(arg)); break;
        case "pause": Host.Pause(true); break;
        case "resume": Host.Pause(false); break;
        case "quit": return;
        default: Console.WriteLine("commands: wait S, tap, back, click NAME, show [NAME], pause, resume, quit"); break;
    }
}

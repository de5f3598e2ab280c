using System.Collections.Concurrent;
using System.Diagnostics;
using Example;
using UnityEngine;

// Reads one command a line while the game's frames run, about 50 a second; the end of input or
// "quit" leaves the world and unloads the plug-ins.
var host = new GameHost(args);
host.LoadPlugins();
host.OpenWorld();

var lines = new BlockingCollection<string?>();
new Thread(() =>
{
    string? line;
    while ((line = Console.In.ReadLine()) != null)
        lines.Add(line);
    lines.Add(null);
}) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
double last = 0;
bool running = true;
while (running)
{
    if (Engine.Now >= host.WaitUntil && lines.TryTake(out string? line))
        running = line != null && host.Execute(line);
    double now = clock.Elapsed.TotalSeconds;
    host.Frame(now - last);
    last = now;
    Thread.Sleep(20);
}

host.Quit();

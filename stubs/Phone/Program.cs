// The device: starts the app and reads a person's commands from standard input (see README).
using System.Collections.Concurrent;
using Microsoft.Maui;
using SOLNERIO.Phone;

var host = new PhoneHost(Console.Out);
host.Start();
Console.Write(host.Screen());
// Commands are read aside; this, the main thread, runs the app's queued work while it waits for the next, as a device does.
var lines = new BlockingCollection<string>();
new Thread(() => { string l; while ((l = Console.ReadLine()) != null) lines.Add(l); lines.CompleteAdding(); }) { IsBackground = true }.Start();
while (!lines.IsCompleted)
{
    if (!lines.TryTake(out var line, 50)) { DeviceHost.RunMainThread(); continue; }
    if (!host.Run(line)) break;
    if (!line.StartsWith("screen")) Console.Write(host.Screen());
}
return 0;

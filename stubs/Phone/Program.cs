// The device: starts the app and reads a person's commands from standard input (see README).
using SOLNERIO.Phone;

var host = new PhoneHost(Console.Out);
host.Start();
Console.Write(host.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!host.Run(line)) break;
    if (!line.StartsWith("screen")) Console.Write(host.Screen());
}
return 0;

// Starts one game client per name given and plays the lines read as `<client> <verb> ...`.
using System;

var host = new Host(args);
string line;
while ((line = Console.ReadLine()) != null)
{
    string output = host.Run(line);
    if (output.Length > 0) Console.WriteLine(output);
}

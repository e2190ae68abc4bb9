// The host's part: one game client per player, each in its own load context so that each has its own
// statics, all on the one in-process server; it passes typed commands on and advances simulated time.
// It talks to the clients by reflection, with strings only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

public class Host
{
    /// <summary>Loads the game, the stand-ins and this program anew; the server comes from the default context.</summary>
    class PlayerContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name != "PhotonServer" && File.Exists(file) ? LoadFromAssemblyPath(file) : null;
        }
    }

    const int FramesPerLine = 40; // 2 simulated seconds
    readonly List<(string Name, Type Client)> clients = new List<(string, Type)>();

    public Host(params string[] names)
    {
        foreach (var name in names)
        {
            var client = new PlayerContext().LoadFromAssemblyPath(typeof(Host).Assembly.Location).GetType("Client");
            clients.Add((name, client));
            Call(client, "Boot");
        }
        Frames(FramesPerLine);
    }

    /// <summary>Runs one line `<client> <verb> ...`, then 2 simulated seconds; gives what was printed.</summary>
    public string Run(string line)
    {
        var words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        var client = clients.FirstOrDefault(c => c.Name == words[0]);
        if (client.Client == null) return $"unknown client {words[0]}";
        var output = Lines(client.Name, Call(client.Client, "Command", words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : ""));
        return string.Join("\n", output.Concat(Frames(FramesPerLine)));
    }

    List<string> Frames(int count)
    {
        var output = new List<string>();
        for (int i = 0; i < count; i++)
            foreach (var (name, client) in clients) output.AddRange(Lines(name, Call(client, "Frame")));
        return output;
    }

    static IEnumerable<string> Lines(string name, string text)
        => text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(line => $"{name}: {line}");

    static string Call(Type client, string method, params object[] arguments)
        => (string)client.GetMethod(method).Invoke(null, arguments) ?? "";
}

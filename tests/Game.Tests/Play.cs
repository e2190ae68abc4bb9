using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PhotonServer;
using Xunit;

// The game keeps its state in statics and every client of the process shares the one server.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example host by the commands a player types.</summary>
static class Play
{
    static int rooms;

    /// <summary>A room code no other test uses: the server lives as long as the process.</summary>
    public static string Room() => "room" + ++rooms;

    public static string Do(this Host host, params string[] lines) => string.Join("\n", lines.Select(host.Run));

    /// <summary>Takes each player from the title to the lobby of the room, with their own name.</summary>
    public static Host Enter(this Host host, string room, params string[] names)
    {
        foreach (var name in names)
            host.Do($"{name} click Button", $"{name} type Name {name}", $"{name} type Room {room}", $"{name} click Enter");
        return host;
    }

    public static Host Table(out string room, params string[] names)
    {
        room = Room();
        var host = new Host(names).Enter(room, names);
        host.Do($"{names[0]} click Start ClickStart");
        return host;
    }

    /// <summary>The client's screen, a trimmed line an active object.</summary>
    public static List<string> Show(this Host host, string client)
        => host.Run(client + " show").Split('\n').Where(l => l.StartsWith(client + ": "))
            .Select(l => l.Substring(client.Length + 2).Trim()).ToList();

    /// <summary>The tiles of the client's hand, as shown on the table.</summary>
    public static List<int> Hand(this Host host, string client)
        => host.Run(client + " show").Split('\n').Select(l => Regex.Match(l, @"^\w+:   (\d+)\(Clone\)$"))
            .Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToList();

    public static object Get(string room, int actor, string key)
        => Server.PlayerProperties(room, actor).TryGetValue(key, out var value) ? value : null;

    public static object Get(string room, string key)
        => Server.RoomProperties(room).TryGetValue(key, out var value) ? value : null;

    public static void Set(string room, int actor, string key, object value)
        => Server.SetPlayerProperties(room, actor, new Dictionary<object, object> { [key] = value });

    public static void Set(string room, string key, object value)
        => Server.SetRoomProperties(room, new Dictionary<object, object> { [key] = value });

    static string Turn(string room, string[] names)
        => names.Where((name, i) => Equals(Get(room, i + 1, "turn"), true)).FirstOrDefault();

    /// <summary>
    /// The player whose turn it is attacks; each next player flees if named, else discards, until the turn
    /// comes back to the attacker and the results show.
    /// </summary>
    public static string Attack(this Host host, string room, string[] names, params string[] flee)
    {
        string attacker = Turn(room, names), log = host.Run($"{attacker} click Atack");
        for (int step = 1; step < names.Length; step++)
        {
            string next = Turn(room, names);
            if (next == null || next == attacker) break;
            log += host.Run(flee.Contains(next) ? $"{next} click Run" : $"{next} click {host.Hand(next)[0]}");
        }
        return log;
    }

    /// <summary>Every client pages through the results to the battle screen; given totals are set on the last page.</summary>
    public static string Settle(this Host host, string room, string[] names, params int[] totals)
    {
        for (int page = 1; page < names.Length; page++) host.Do(names.Select(n => $"{n} click Next Next").ToArray());
        for (int i = 0; i < totals.Length; i++) Set(room, i + 1, "total_score", totals[i]);
        return host.Do(names.Select(n => $"{n} click Next Next").ToArray());
    }
}

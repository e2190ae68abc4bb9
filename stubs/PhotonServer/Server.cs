// Stand-in for the Photon cloud: one in-process server shared by every client of this process, whatever
// load context a client runs in. Its public members take and give only BCL types, and values are copied
// (arrays cloned) on the way in and out. Each client fetches its queued events with Receive.
using System;
using System.Collections.Generic;
using System.Linq;

namespace PhotonServer
{
    public static class Server
    {
        class Room
        {
            public string Name;
            public int MaxPlayers, LastActor;
            public bool IsOpen = true;
            public readonly Dictionary<object, object> Properties = new Dictionary<object, object>();
            public readonly SortedDictionary<int, Member> Members = new SortedDictionary<int, Member>();
            // The "instantiate" events of the network objects still alive, for later joiners.
            public readonly List<object[]> Objects = new List<object[]>();
        }

        class Member
        {
            public int Connection;
            public string NickName;
            public Dictionary<object, object> Properties;
        }

        static readonly Dictionary<int, List<object[]>> inboxes = new Dictionary<int, List<object[]>>();
        static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        static int lastConnection;

        public static int Connect()
        {
            inboxes[++lastConnection] = new List<object[]> { new object[] { "connected" } };
            return lastConnection;
        }

        public static object[][] Receive(int connection)
        {
            if (!inboxes.TryGetValue(connection, out var inbox)) return new object[0][];
            var events = inbox.ToArray();
            inbox.Clear();
            return events;
        }

        /// <summary>Joins the room by name, creating it if needed; a full or closed room answers "failed".</summary>
        public static void JoinOrCreateRoom(int connection, string name, int maxPlayers, string nickName, Dictionary<object, object> properties)
        {
            if (!rooms.TryGetValue(name, out var room)) rooms[name] = room = new Room { Name = name, MaxPlayers = maxPlayers };
            // A MaxPlayers of 0 makes every join fail as full here, even for the client that
            // creates the room, whereas in Photon 0 means the room has no player limit.
            if (!room.IsOpen || room.Members.Count >= room.MaxPlayers)
            {
                Send(connection, "failed", (short)(room.IsOpen ? 32765 : 32764), room.IsOpen ? "Game full" : "Game closed");
                return;
            }
            int actor = ++room.LastActor;
            var others = room.Members.Select(m => (object)new object[] { m.Key, m.Value.NickName, Copy(m.Value.Properties) }).ToArray();
            Send(connection, "joined", actor, name, room.IsOpen, room.Properties, others);
            Broadcast(room, "entered", actor, nickName, properties);
            room.Members[actor] = new Member { Connection = connection, NickName = nickName, Properties = Copy(properties) };
            foreach (var obj in room.Objects) Send(connection, obj);
        }

        /// <summary>Leaves the room, if any: the others hear of it and lose the leaver's network objects.</summary>
        public static void Disconnect(int connection)
        {
            inboxes.Remove(connection);
            foreach (var room in rooms.Values.ToList())
                foreach (var member in room.Members.Where(m => m.Value.Connection == connection).ToList())
                {
                    room.Members.Remove(member.Key);
                    room.Objects.RemoveAll(o => (int)o[4] == member.Key);
                    Broadcast(room, "left", member.Key);
                    if (room.Members.Count == 0) rooms.Remove(room.Name);
                }
        }

        public static void SetPlayerProperties(string room, int actor, Dictionary<object, object> properties)
        {
            if (!rooms[room].Members.TryGetValue(actor, out var member)) return;
            Merge(member.Properties, properties);
            Broadcast(rooms[room], "player", actor, properties);
        }

        public static void SetRoomProperties(string room, Dictionary<object, object> properties)
        {
            Merge(rooms[room].Properties, properties);
            Broadcast(rooms[room], "room", properties);
        }

        public static void SetOpen(string room, bool open)
        {
            rooms[room].IsOpen = open;
            Broadcast(rooms[room], "open", open);
        }

        public static void Rpc(string room, int viewId, string method, object[] parameters)
            => Broadcast(rooms[room], "rpc", viewId, method, parameters);

        /// <summary>The owner made the object already; the others make it now, later joiners on joining.</summary>
        public static void Instantiate(string room, int owner, string prefab, float[] position, int viewId)
        {
            var e = new object[] { "instantiate", prefab, position, viewId, owner };
            rooms[room].Objects.Add(e);
            foreach (var member in rooms[room].Members.Where(m => m.Key != owner)) Send(member.Value.Connection, e);
        }

        public static void Destroy(string room, int viewId)
        {
            rooms[room].Objects.RemoveAll(o => (int)o[3] == viewId);
            Broadcast(rooms[room], "destroy", viewId);
        }

        public static Dictionary<object, object> PlayerProperties(string room, int actor) => Copy(rooms[room].Members[actor].Properties);

        public static Dictionary<object, object> RoomProperties(string room) => Copy(rooms[room].Properties);

        static void Broadcast(Room room, params object[] e)
        {
            foreach (var member in room.Members.Values) Send(member.Connection, e);
        }

        static void Send(int connection, params object[] e)
        {
            if (inboxes.TryGetValue(connection, out var inbox)) inbox.Add(e.Select(Copy).ToArray());
        }

        static object Copy(object value) => value is Dictionary<object, object> d ? Copy(d) : value is Array a ? a.Clone() : value;

        static Dictionary<object, object> Copy(Dictionary<object, object> values)
        {
            var copy = new Dictionary<object, object>();
            Merge(copy, values);
            return copy;
        }

        static void Merge(Dictionary<object, object> into, Dictionary<object, object> values)
        {
            foreach (var value in values) into[value.Key] = value.Value is Array a ? a.Clone() : value.Value;
        }
    }
}

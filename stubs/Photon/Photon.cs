// Stand-in for the Photon client (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon): it talks to the
// in-process server (stubs/PhotonServer) and, when the engine dispatches at the start of a frame, applies
// the server's events and calls the callbacks of the active scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using PhotonServer;
using UnityEngine;
using Object = UnityEngine.Object;

namespace ExitGames.Client.Photon
{
    /// <summary>Photon's Hashtable: a missing key reads as null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
        public Hashtable() { }

        internal Hashtable(IDictionary<object, object> values) : base(values) { }

        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    public class Player
    {
        public int ActorNumber { get; internal set; }
        public string NickName { get; set; }
        public Hashtable CustomProperties { get; } = new Hashtable();

        /// <summary>The lowest actor number in the room.</summary>
        public bool IsMasterClient => Pun.PhotonNetwork.PlayerList.FirstOrDefault() == this;

        /// <summary>Outside a room the change is kept here (and sent on joining); in a room it goes through the server.</summary>
        public void SetCustomProperties(Hashtable propertiesToSet)
        {
            var room = Pun.PhotonNetwork.CurrentRoom;
            if (room != null) Server.SetPlayerProperties(room.Name, ActorNumber, propertiesToSet);
            else foreach (var p in propertiesToSet) CustomProperties[p.Key] = p.Value;
        }
    }

    public class Room
    {
        internal readonly SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
        internal bool isOpen;

        public string Name { get; internal set; }
        public Hashtable CustomProperties { get; } = new Hashtable();
        public int PlayerCount => players.Count;

        public bool IsOpen
        {
            get => isOpen;
            set => Server.SetOpen(Name, value);
        }

        public void SetCustomProperties(Hashtable propertiesToSet) => Server.SetRoomProperties(Name, propertiesToSet);
    }

    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public class TypedLobby
    {
        public static readonly TypedLobby Default = new TypedLobby();
    }
}

namespace Photon.Pun
{
    public enum RpcTarget { AllViaServer }

    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute { }

    public class PhotonView : MonoBehaviour
    {
        int viewID;

        /// <summary>Setting it registers this view on this client; the last one registered under an ID wins.</summary>
        public int ViewID
        {
            get => viewID;
            set => PhotonNetwork.views[viewID = value] = this;
        }

        public Player Owner { get; internal set; }

        public void RPC(string methodName, RpcTarget target, params object[] parameters)
            => Server.Rpc(PhotonNetwork.CurrentRoom.Name, ViewID, methodName, parameters);

        void OnDestroy()
        {
            if (PhotonNetwork.views.TryGetValue(viewID, out var view) && view == this) PhotonNetwork.views.Remove(viewID);
        }
    }

    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
        public virtual void OnRoomPropertiesUpdate(Hashtable propertiesThatChanged) { }
    }

    public static class PhotonNetwork
    {
        internal static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();
        static int connection, lastViewId;

        static PhotonNetwork() => Engine.Dispatch = Dispatch;

        public static Player LocalPlayer { get; } = new Player();
        public static Room CurrentRoom { get; private set; }
        public static Player[] PlayerList => CurrentRoom?.players.Values.ToArray() ?? new Player[0];

        public static string NickName
        {
            get => LocalPlayer.NickName;
            set => LocalPlayer.NickName = value;
        }

        public static bool ConnectUsingSettings()
        {
            connection = Server.Connect();
            return true;
        }

        public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
        {
            // A null roomOptions throws here, whereas PUN accepts null. This call also returns
            // true whether or not the client is connected; PUN logs an error and returns false
            // when it is not ready for a room operation. The lobby argument is ignored.
            Server.JoinOrCreateRoom(connection, roomName, roomOptions.MaxPlayers, NickName, LocalPlayer.CustomProperties);
            return true;
        }

        public static void Disconnect()
        {
            // The disconnect takes effect at once and no OnDisconnected or OnLeftRoom callback
            // follows, unlike PUN, which disconnects asynchronously and then calls OnDisconnected.
            Server.Disconnect(connection);
            connection = 0;
            CurrentRoom = null;
        }

        /// <summary>Made here at once and, through the server, on every other client of the room with the same view.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            // Outside a room, CurrentRoom.Name throws here, whereas PUN logs an error and returns
            // null. The rotation argument is dropped, so the object is spawned with
            // Quaternion.identity here and on the other clients; PUN applies the given rotation
            // and sends it on.
            int id = LocalPlayer.ActorNumber * 1000 + ++lastViewId;
            Server.Instantiate(CurrentRoom.Name, LocalPlayer.ActorNumber, prefabName, new[] { position.x, position.y, position.z }, id);
            return Spawn(prefabName, position, id, LocalPlayer);
        }

        public static void Destroy(GameObject targetGo)
        {
            var view = targetGo?.GetComponent<PhotonView>();
            // Any client may destroy any networked object here. PUN lets only the owner or the
            // master client network-destroy a view, and otherwise logs an error and leaves the
            // object alone.
            if (view != null && CurrentRoom != null) Server.Destroy(CurrentRoom.Name, view.ViewID);
            Object.Destroy(targetGo);
        }

        static GameObject Spawn(string prefabName, Vector3 position, int id, Player owner)
        {
            var obj = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, Quaternion.identity);
            var view = obj.GetComponent<PhotonView>();
            view.Owner = owner;
            view.ViewID = id;
            return obj;
        }

        static void Dispatch()
        {
            if (connection != 0)
                foreach (var e in Server.Receive(connection)) Engine.Run(() => Handle(e));
        }

        static void Handle(object[] e)
        {
            Player player = null;
            switch ((string)e[0])
            {
                case "connected":
                    Callback(c => c.OnConnectedToMaster());
                    break;
                case "failed":
                    Callback(c => c.OnJoinRoomFailed((short)e[1], (string)e[2]));
                    break;
                case "joined":
                    LocalPlayer.ActorNumber = (int)e[1];
                    CurrentRoom = new Room { Name = (string)e[2], isOpen = (bool)e[3] };
                    Merge(CurrentRoom.CustomProperties, e[4]);
                    foreach (object[] other in (object[])e[5]) Enter(other);
                    CurrentRoom.players[LocalPlayer.ActorNumber] = LocalPlayer;
                    Callback(c => c.OnJoinedRoom());
                    break;
                case "entered":
                    player = Enter(e.Skip(1).ToArray());
                    Callback(c => c.OnPlayerEnteredRoom(player));
                    break;
                case "left":
                    player = CurrentRoom.players[(int)e[1]];
                    CurrentRoom.players.Remove(player.ActorNumber);
                    foreach (var view in views.Values.Where(v => v.Owner == player).ToList()) Object.Destroy(view.gameObject);
                    Callback(c => c.OnPlayerLeftRoom(player));
                    break;
                case "player":
                    if (!CurrentRoom.players.TryGetValue((int)e[1], out player)) break;
                    var changed = Merge(player.CustomProperties, e[2]);
                    Callback(c => c.OnPlayerPropertiesUpdate(player, changed));
                    break;
                case "room":
                    var roomChanged = Merge(CurrentRoom.CustomProperties, e[1]);
                    Callback(c => c.OnRoomPropertiesUpdate(roomChanged));
                    break;
                case "open":
                    CurrentRoom.isOpen = (bool)e[1];
                    break;
                case "rpc":
                    Rpc((int)e[1], (string)e[2], (object[])e[3]);
                    break;
                case "instantiate":
                    var position = (float[])e[2];
                    Spawn((string)e[1], new Vector3(position[0], position[1], position[2]), (int)e[3], CurrentRoom.players[(int)e[4]]);
                    break;
                case "destroy":
                    if (views.TryGetValue((int)e[1], out var destroyed)) Object.Destroy(destroyed.gameObject);
                    break;
            }
        }

        static Player Enter(object[] e)
        {
            var player = new Player { ActorNumber = (int)e[0], NickName = (string)e[1] };
            Merge(player.CustomProperties, e[2]);
            return CurrentRoom.players[player.ActorNumber] = player;
        }

        static Hashtable Merge(Hashtable into, object values)
        {
            var changed = new Hashtable((Dictionary<object, object>)values);
            foreach (var value in changed) into[value.Key] = value.Value;
            return changed;
        }

        static void Callback(Action<MonoBehaviourPunCallbacks> call)
        {
            foreach (var target in Object.FindObjectsOfType<MonoBehaviourPunCallbacks>()) Engine.Run(() => call(target));
        }

        /// <summary>Calls each [PunRPC] method of that name on the view's object; a missing view or method is logged.</summary>
        static void Rpc(int viewId, string method, object[] parameters)
        {
            if (!views.TryGetValue(viewId, out var view))
            {
                Debug.LogError($"Received RPC \"{method}\" for viewID {viewId} but this PhotonView does not exist!");
                return;
            }
            // GetMethod finds only public methods, so a private [PunRPC] method is reported as
            // missing here, whereas PUN also calls non-public RPC methods.
            var targets = view.GetComponents<MonoBehaviour>()
                .Select(c => (component: c, info: c.GetType().GetMethod(method)))
                .Where(t => t.info != null && t.info.IsDefined(typeof(PunRPC), true)).ToList();
            if (targets.Count == 0) Debug.LogError($"RPC method '{method}' not found on the object of PhotonView {viewId}.");
            foreach (var t in targets) Engine.Run(() => t.info.Invoke(t.component, parameters));
        }
    }
}

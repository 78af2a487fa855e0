// Stand-in for Photon PUN (Photon.Pun, Photon.Realtime) and its server: a plain in-process room
// with the members the game calls. The lobby's side (connect, join or create a room) and the
// server's side (other players, a dropped connection, another actor's car) are marked below.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Photon.Realtime;

namespace Photon.Realtime
{
    public enum JoinType { CreateRoom, JoinRoom }

    public enum DisconnectCause { ServerTimeout }

    public class Player
    {
        public string NickName { get; internal set; }
        public int ActorNumber { get; internal set; }
    }

    public class Room
    {
        public string Name { get; internal set; }
        internal readonly List<Player> players = new();
    }

    public class LoadBalancingClient
    {
        public JoinType LastJoinType { get; internal set; }
    }
}

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        public int OwnerActorNr { get; internal set; }
        public bool IsMine => OwnerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;
    }

    /// <summary>Receives the room's callbacks while it is enabled.</summary>
    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnEnable() => PhotonNetwork.callbackTargets.Add(this);
        public virtual void OnDisable() => PhotonNetwork.callbackTargets.Remove(this);
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnDisconnected(DisconnectCause cause) { }
    }

    public static class PhotonNetwork
    {
        internal static readonly List<MonoBehaviourPunCallbacks> callbackTargets = new();
        static int lastActorNumber;

        public static LoadBalancingClient NetworkingClient { get; } = new();
        public static Player LocalPlayer { get; } = new();
        public static bool IsConnectedAndReady { get; private set; }
        public static Room CurrentRoom { get; private set; }
        public static bool InRoom => CurrentRoom != null;
        public static Player[] PlayerList => CurrentRoom?.players.ToArray() ?? new Player[0];
        public static Player[] PlayerListOthers => PlayerList.Where(p => p != LocalPlayer).ToArray();

        /// <summary>Spawns the prefab that Resources holds under that name, owned by the local player.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation) =>
            InstantiateFor(LocalPlayer.ActorNumber, prefabName, position, rotation);

        /// <summary>
        /// Removes the object locally only; Photon also destroys it on the other clients.
        /// </summary>
        public static void Destroy(GameObject targetGo) => Object.Destroy(targetGo);
        public static void Destroy(PhotonView targetView) => Object.Destroy(targetView.gameObject);

        public static void LeaveRoom()
        {
            // Leaves the room and calls OnLeftRoom within the call; Photon leaves asynchronously.
            CurrentRoom = null;
            Callback(target => target.OnLeftRoom());
        }

        static void Callback(System.Action<MonoBehaviourPunCallbacks> call) => callbackTargets.ToList().ForEach(call);

        // The lobby's side.
        public static string NickName { get => LocalPlayer.NickName; set => LocalPlayer.NickName = value; }
        /// <summary>
        /// Ready at once in this stub; Photon connects asynchronously and reports readiness later.
        /// </summary>
        public static bool ConnectUsingSettings() => IsConnectedAndReady = true;
        /// <summary>
        /// Joins any name at once here, creating the room; Photon's JoinRoom only sends a request,
        /// fails for a room that does not exist, and answers through callbacks.
        /// </summary>
        public static bool JoinRoom(string roomName) => Enter(roomName, JoinType.JoinRoom);
        public static bool CreateRoom(string roomName) => Enter(roomName, JoinType.CreateRoom);

        static bool Enter(string roomName, JoinType joinType)
        {
            if (!IsConnectedAndReady) return false;
            NetworkingClient.LastJoinType = joinType;
            CurrentRoom = new Room { Name = roomName };
            Add(LocalPlayer);
            return true;
        }

        static void Add(Player player)
        {
            player.ActorNumber = ++lastActorNumber;
            CurrentRoom.players.Add(player);
        }

        // The server's side.
        public static void PlayerEnters(string nickName)
        {
            var player = new Player { NickName = nickName };
            Add(player);
            Callback(target => target.OnPlayerEnteredRoom(player));
        }

        public static void PlayerLeaves(string nickName)
        {
            var player = CurrentRoom.players.First(p => p.NickName == nickName && p != LocalPlayer);
            CurrentRoom.players.Remove(player);
            Callback(target => target.OnPlayerLeftRoom(player));
        }

        public static void DropConnection(DisconnectCause cause)
        {
            (IsConnectedAndReady, CurrentRoom) = (false, null);
            Callback(target => target.OnDisconnected(cause));
        }

        public static GameObject InstantiateFor(int ownerActorNr, string prefabName, Vector3 position, Quaternion rotation)
        {
            var go = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
            go.GetComponent<PhotonView>().OwnerActorNr = ownerActorNr;
            return go;
        }
    }
}

// Stand-in for Photon PUN 2 (Photon.Pun, Photon.Realtime, ExitGames.Client.Photon) and the chat
// demo's window (Photon.Chat.Demo.ChatGui): not Photon. One local client against an in-process
// server, with no network: the local client creates the rooms it is in and is their master; other
// players enter and leave through OtherPlayerEnters and OtherPlayerLeaves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ExitGames.Client.Photon
{
    /// <summary>A missing key reads null.</summary>
    public class Hashtable : Dictionary<object, object>
    {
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
        public Player(string nickName) => NickName = nickName;

        public string NickName { get; }
    }

    public class RoomOptions
    {
        public int MaxPlayers;
        public string[] CustomRoomPropertiesForLobby;
        public Hashtable CustomRoomProperties;
    }

    public class Room
    {
        internal readonly List<Player> players = new List<Player>();

        internal Room(string name, RoomOptions options)
        {
            Name = name;
            MaxPlayers = options.MaxPlayers;
            SetCustomProperties(options.CustomRoomProperties ?? new Hashtable());
        }

        public string Name { get; }

        public int MaxPlayers { get; }

        public int PlayerCount => players.Count;

        public Hashtable CustomProperties { get; } = new Hashtable();

        public void SetCustomProperties(Hashtable properties)
        {
            foreach (var pair in properties)
            {
                CustomProperties[pair.Key] = pair.Value;
            }
        }
    }
}

namespace Photon.Pun
{
    public class PunRPC : Attribute { }

    public enum RpcTarget { All }

    public struct PhotonMessageInfo
    {
        public PhotonView photonView;
    }

    public interface IPunInstantiateMagicCallback
    {
        void OnPhotonInstantiate(PhotonMessageInfo info);
    }

    public class PhotonView : MonoBehaviour
    {
        public object[] InstantiationData;

        /// <summary>The argument types that Photon's serializer sends.</summary>
        private static readonly Type[] Serializable = { typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string), typeof(Vector2), typeof(Vector3), typeof(Quaternion) };

        /// <summary>Runs the [PunRPC] method of that name on this object's scripts at once; an argument that Photon cannot serialize throws.</summary>
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            var unsent = parameters.FirstOrDefault(p => p != null && !Serializable.Contains(p.GetType()));
            if (unsent != null)
            {
                throw new ArgumentException("cannot serialize(): " + unsent.GetType());
            }
            foreach (var script in gameObject.components.OfType<MonoBehaviour>())
            {
                var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (method != null && method.IsDefined(typeof(PunRPC)))
                {
                    method.Invoke(script, parameters);
                }
            }
        }
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRoomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }

    public class AppSettings
    {
        public string AppIdChat { get; set; }
    }

    public class ServerSettings
    {
        public AppSettings AppSettings { get; set; } = new AppSettings();
    }

    public static class PhotonNetwork
    {
        /// <summary>Stand-in: the prefabs that Unity's Resources folder would hold, by name.</summary>
        public static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
        private static Player localPlayer;
        private static ServerSettings settings;

        public static string NickName = "";

        /// <summary>Read from PhotonServerSettings.json beside the program.</summary>
        public static ServerSettings PhotonServerSettings => settings ??= File.Exists(SettingsFile)
            ? JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(SettingsFile))
            : new ServerSettings();

        private static string SettingsFile => Path.Combine(AppContext.BaseDirectory, "PhotonServerSettings.json");

        public static bool IsConnected { get; private set; }

        public static Room CurrentRoom { get; private set; }

        /// <summary>
        /// Being in any room counts as master here; in Photon a client in a room another player
        /// made is not master.
        /// </summary>
        public static bool IsMasterClient => CurrentRoom != null;

        public static bool ConnectUsingSettings()
        {
            settings = null;
            // Connects at once with no callback; Photon connects in the background and reports
            // through OnConnectedToMaster.
            return IsConnected = true;
        }

        /// <summary>Leaves the room without callbacks.</summary>
        public static void Disconnect()
        {
            Leave();
            IsConnected = false;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!IsConnected || CurrentRoom != null)
            {
                return false;
            }
            if (rooms.ContainsKey(roomName))
            {
                Callbacks(c => c.OnCreateRoomFailed(1, "a room of that name exists already"));
                return false;
            }
            CurrentRoom = rooms[roomName] = new Room(roomName, roomOptions);
            CurrentRoom.players.Add(localPlayer = new Player(NickName));
            // These callbacks run before CreateRoom returns; Photon calls them later, once the
            // server answers.
            Callbacks(c => c.OnCreatedRoom());
            Callbacks(c => c.OnJoinedRoom());
            return true;
        }

        /// <summary>The client is in the room it created already, and is in no other.</summary>
        public static bool JoinRoom(string roomName) => false;

        /// <summary>
        /// becomeInactive is ignored, and OnLeftRoom runs before this returns rather than after the
        /// server answers.
        /// </summary>
        public static bool LeaveRoom(bool becomeInactive = true)
        {
            if (!Leave())
            {
                return false;
            }
            Callbacks(c => c.OnLeftRoom());
            return true;
        }

        private static bool Leave()
        {
            if (CurrentRoom == null)
            {
                return false;
            }
            CurrentRoom.players.Remove(localPlayer);
            if (CurrentRoom.PlayerCount == 0)
            {
                rooms.Remove(CurrentRoom.Name);
            }
            CurrentRoom = null;
            return true;
        }

        /// <summary>Stand-in for the server: another player enters the current room, unless it is full.</summary>
        public static bool OtherPlayerEnters(string nickName)
        {
            if (CurrentRoom == null || CurrentRoom.PlayerCount >= CurrentRoom.MaxPlayers)
            {
                return false;
            }
            var player = new Player(nickName);
            CurrentRoom.players.Add(player);
            Callbacks(c => c.OnPlayerEnteredRoom(player));
            return true;
        }

        /// <summary>Stand-in for the server: another player leaves the current room.</summary>
        public static bool OtherPlayerLeaves(string nickName)
        {
            var player = CurrentRoom?.players.Find(p => p != localPlayer && p.NickName == nickName);
            if (player == null)
            {
                return false;
            }
            CurrentRoom.players.Remove(player);
            Callbacks(c => c.OnPlayerLeftRoom(player));
            return true;
        }

        public static void LoadLevel(string levelName) => SceneManager.LoadScene(levelName);

        public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group = 0, object[] data = null)
        {
            // There is no master-client check here; Photon refuses a room object from a client
            // that is not master and returns null.
            var gameObject = UnityEngine.Object.Instantiate(Prefabs[prefabName], position, rotation);
            var view = gameObject.GetComponent<PhotonView>();
            view.InstantiationData = data;
            foreach (var callback in gameObject.components.OfType<IPunInstantiateMagicCallback>())
            {
                callback.OnPhotonInstantiate(new PhotonMessageInfo { photonView = view });
            }
            return gameObject;
        }

        public static void Destroy(PhotonView view) => UnityEngine.Object.Destroy(view.gameObject);

        public static void Destroy(GameObject gameObject) => UnityEngine.Object.Destroy(gameObject);

        private static void Callbacks(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (var script in Engine.Live<MonoBehaviourPunCallbacks>().Where(c => c.enabled))
            {
                Engine.Guard(() => callback(script));
            }
        }
    }
}

namespace Photon.Chat.Demo
{
    /// <summary>The chat window: shows the selected channel's name.</summary>
    public class ChatGui : MonoBehaviour
    {
        public Text channelText;

        public void ShowChannel(string channelName) => channelText.text = channelName;
    }
}

// Stand-in for PUN classic's PhotonNetwork: a client of the PhotonRelay (the stand-in Photon cloud); callbacks are sent by name on the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Object = UnityEngine.Object;

public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting }

public enum ClientState { Uninitialized, PeerCreated, ConnectingToMasterserver, ConnectedToMaster, Joining, Joined, Leaving, Disconnecting, Disconnected }

/// <summary>
/// Only two targets in this stub; PUN's PhotonTargets also has All, MasterClient, AllBuffered,
/// AllViaServer and AllBufferedViaServer.
/// </summary>
public enum PhotonTargets { Others, OthersBuffered }

public static class PhotonNetwork
{
    static PhotonRelayClient client;
    static ClientState state = ClientState.PeerCreated;
    static Room currentRoom;
    static int masterId;
    static int lastViewNr;
    static int playersOnRelay;
    static PhotonPlayer localPlayer = new PhotonPlayer(-1, "", true);
    static PhotonHandler handler;
    static int frame;
    static int blockedFrames;
    // received (or locally queued) messages with the frame they were queued in; handled on a later frame
    static List<KeyValuePair<int, JsonObject>> pending = new List<KeyValuePair<int, JsonObject>>();
    // PhotonNetwork.Instantiate'd objects by owner actor (PUN removes them with their owner / on leaving)
    static List<KeyValuePair<int, GameObject>> instantiated = new List<KeyValuePair<int, GameObject>>();
    static List<PhotonView> views = new List<PhotonView>();

    public static bool isMessageQueueRunning { get; set; } = true;

    public static ClientState connectionStateDetailed { get { return state; } }

    public static ConnectionState connectionState
    {
        get
        {
            switch (state)
            {
                case ClientState.PeerCreated:
                case ClientState.Disconnected:
                case ClientState.Uninitialized: return ConnectionState.Disconnected;
                case ClientState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case ClientState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }

    public static bool connected
    {
        get { return state == ClientState.ConnectedToMaster || state == ClientState.Joining || state == ClientState.Joined || state == ClientState.Leaving; }
    }

    public static Room room { get { return currentRoom; } }
    public static PhotonPlayer player { get { return localPlayer; } }
    public static bool isMasterClient { get { return currentRoom != null && masterId == localPlayer.ID; } }
    public static int countOfPlayers { get { return playersOnRelay; } }

    public static PhotonPlayer[] otherPlayers
    {
        get
        {
            if (currentRoom == null) return new PhotonPlayer[0];
            return currentRoom.players.FindAll(p => !p.isLocal).ToArray();
        }
    }

    public static string playerName
    {
        get { return localPlayer.name; }
        set
        {
            localPlayer.name = value;
            if (connected) client.SetName(value);
        }
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (client != null) return false;
        EnsureHandler();
        client = new PhotonRelayClient();
        client.Start();
        state = ClientState.ConnectingToMasterserver;
        return true;
    }

    public static void Disconnect()
    {
        if (client == null) return;
        Drop();
        Queue(new JsonObject { ["type"] = "disconnected" });
    }

    public static bool JoinRandomRoom()
    {
        if (state != ClientState.ConnectedToMaster) return false;
        state = ClientState.Joining;
        client.JoinRandom();
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (state != ClientState.ConnectedToMaster) return false;
        state = ClientState.Joining;
        client.Create(roomName, roomOptions == null ? 0 : roomOptions.maxPlayers);
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null) return false;
        LeftRoom();
        state = ClientState.Leaving;
        client.Leave();
        return true;
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        if (currentRoom == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate(" + prefabName + ") needs a room");
            return null;
        }
        GameObject go = Spawn(prefabName, position, rotation, localPlayer.ID, localPlayer.ID * 1000 + (++lastViewNr));
        if (go != null) client.Send(PhotonRelayClient.InstantiateMessage(prefabName, go.GetComponent<PhotonView>().viewID, position, rotation, group));
        return go;
    }

    internal static void RPC(PhotonView view, string methodName, PhotonTargets target, object[] parameters)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("RPC " + methodName + " not sent: not in a room");
            return;
        }
        client.Send(PhotonRelayClient.RpcMessage(view.viewID, methodName, target, parameters));
    }

    internal static void SetRoomOpen(bool open)
    {
        client.SetOpen(open);
    }

    internal static void Register(PhotonView view)
    {
        views.Add(view);
    }

    static PhotonView FindView(int id)
    {
        views.RemoveAll(v => v == null);
        return views.Find(v => v.viewID == id);
    }

    static void EnsureHandler()
    {
        if (handler != null) return;
        GameObject go = new GameObject("PhotonMono");
        Object.DontDestroyOnLoad(go);
        handler = go.AddComponent<PhotonHandler>();
    }

    static void Queue(JsonObject o)
    {
        pending.Add(new KeyValuePair<int, JsonObject>(frame, o));
    }

    // Runner Update: handles what arrived before this frame, in order, while the message queue runs.
    // An RPC for a view that does not exist yet waits (up to 300 frames) and holds back what follows it.
    internal static void Update()
    {
        JsonObject o;
        if (client != null) while (client.TryReceive(out o)) Queue(o);
        while (pending.Count > 0 && isMessageQueueRunning && pending[0].Key < frame)
        {
            o = pending[0].Value;
            // An RPC for an unknown view waits here for up to 300 frames and holds back every
            // later message; PUN instead logs a warning and drops such an RPC at once.
            if (currentRoom != null && (string)o["type"] == "rpc" && FindView((int)o["view"]) == null && ++blockedFrames < 300) break;
            blockedFrames = 0;
            pending.RemoveAt(0);
            Handle(o);
        }
    }

    internal static void LateUpdate()
    {
        frame++;
    }

    // Application quit: close the socket and its thread, no callbacks.
    internal static void Close()
    {
        if (client != null) client.Close();
        client = null;
        state = ClientState.Disconnected;
        currentRoom = null;
        pending.Clear();
    }

    static void Handle(JsonObject o)
    {
        switch ((string)o["type"])
        {
            case "welcome":
                state = ClientState.ConnectedToMaster;
                playersOnRelay = (int)o["count"];
                if (!string.IsNullOrEmpty(localPlayer.name)) client.SetName(localPlayer.name);
                Call("OnConnectedToMaster");
                break;
            case "connectfail":
                Drop();
                Call("OnFailedToConnectToPhoton");
                break;
            case "lost":
                Drop();
                // Only OnDisconnectedFromPhoton is sent; PUN sends OnConnectionFail with a
                // DisconnectCause before it.
                Call("OnDisconnectedFromPhoton");
                break;
            case "disconnected":
                Call("OnDisconnectedFromPhoton");
                break;
            case "count":
                playersOnRelay = (int)o["count"];
                break;
            case "joinfail":
                state = ClientState.ConnectedToMaster;
                Call("OnPhotonRandomJoinFailed");
                break;
            case "createfail":
                state = ClientState.ConnectedToMaster;
                Call("OnPhotonCreateRoomFailed");
                break;
            case "joined":
            case "created":
                EnterRoom(o);
                if ((string)o["type"] == "created") Call("OnCreatedRoom");
                Call("OnJoinedRoom");
                break;
            case "left":
                // No OnLeftRoom is sent in this stub; PUN calls OnLeftRoom when the local player
                // leaves a room.
                state = ClientState.ConnectedToMaster;
                Call("OnConnectedToMaster");
                break;
            default:
                if (currentRoom != null) HandleInRoom(o);
                break;
        }
    }

    static void HandleInRoom(JsonObject o)
    {
        int actor = (int)o["actor"];
        PhotonPlayer p = PhotonPlayer.Find(actor);
        switch ((string)o["type"])
        {
            case "enter":
                // The arrival is silent here; PUN also sends OnPhotonPlayerConnected with the new
                // player.
                currentRoom.players.Add(new PhotonPlayer(actor, (string)o["name"], false));
                break;
            case "name":
                if (p != null) p.name = (string)o["name"];
                break;
            case "open":
                currentRoom.SetOpen((bool)o["open"]);
                break;
            case "leave":
                currentRoom.players.Remove(p);
                // The master changes silently here; PUN also sends OnMasterClientSwitched when the
                // master client leaves.
                masterId = (int)o["master"];
                DestroyInstantiated(actor);
                if (p != null) Call("OnPhotonPlayerDisconnected", p);
                break;
            case "inst":
                JsonArray pos = (JsonArray)o["pos"], rot = (JsonArray)o["rot"];
                Spawn((string)o["prefab"], new Vector3((float)pos[0], (float)pos[1], (float)pos[2]),
                    new Quaternion((float)rot[0], (float)rot[1], (float)rot[2], (float)rot[3]), actor, (int)o["view"]);
                break;
            case "rpc":
                Invoke(o);
                break;
        }
    }

    static void EnterRoom(JsonObject o)
    {
        state = ClientState.Joined;
        localPlayer.ID = (int)o["actor"];
        masterId = (int)o["master"];
        lastViewNr = 0;
        currentRoom = new Room((bool)o["open"]);
        foreach (JsonNode n in (JsonArray)o["players"])
        {
            int id = (int)n["id"];
            currentRoom.players.Add(id == localPlayer.ID ? localPlayer : new PhotonPlayer(id, (string)n["name"], false));
        }
    }

    // Not in a room any more: PUN destroys the networked objects it had instantiated.
    static void LeftRoom()
    {
        currentRoom = null;
        masterId = 0;
        localPlayer.ID = -1;
        DestroyInstantiated(0);
    }

    static void Drop()
    {
        client.Close();
        client = null;
        state = ClientState.Disconnected;
        playersOnRelay = 0;
        pending.Clear();
        if (currentRoom != null) LeftRoom();
    }

    // owner 0: all of them
    static void DestroyInstantiated(int owner)
    {
        for (int i = instantiated.Count - 1; i >= 0; i--)
        {
            if (owner != 0 && instantiated[i].Key != owner) continue;
            if (instantiated[i].Value != null) Object.Destroy(instantiated[i].Value);
            instantiated.RemoveAt(i);
        }
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, int owner, int viewId)
    {
        GameObject prefab = Resources.Load<GameObject>(prefabName);
        if (prefab == null)
        {
            Debug.LogError("PhotonNetwork.Instantiate: no prefab at Resources/" + prefabName);
            return null;
        }
        // No OnPhotonInstantiate is sent to the new object, unlike PUN.
        GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
        // Only the root's PhotonView gets an ID here; PUN gives one to every PhotonView in the
        // object and its children.
        PhotonView view = go.GetComponent<PhotonView>();
        view.viewID = viewId;
        view.ownerId = owner;
        instantiated.Add(new KeyValuePair<int, GameObject>(owner, go));
        return go;
    }

    // Sends the callback by name to every active scene GameObject that has a MonoBehaviour (the engine starts
    // a callback that returns IEnumerator as a coroutine).
    static void Call(string name, object arg = null)
    {
        List<GameObject> targets = new List<GameObject>();
        HashSet<GameObject> seen = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);
        foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
            if (seen.Add(mb.gameObject)) targets.Add(mb.gameObject);
        foreach (GameObject go in targets)
        {
            if (go == null || !go.activeInHierarchy) continue;
            if (arg == null) go.SendMessage(name, SendMessageOptions.DontRequireReceiver);
            else go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }
    }

    // Calls the [PunRPC] method of that name on the view's GameObject, arguments converted to its parameter types.
    static void Invoke(JsonObject o)
    {
        int id = (int)o["view"];
        string method = (string)o["method"];
        PhotonView view = FindView(id);
        if (view == null)
        {
            Debug.LogWarning("Received RPC " + method + " for view ID " + id + " that does not exist");
            return;
        }
        JsonArray args = (JsonArray)o["args"];
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            // Matched by name and argument count only, with no PhotonMessageInfo passed; PUN also
            // checks parameter types and can pass a PhotonMessageInfo as the last argument.
            MethodInfo m = FindRpc(mb.GetType(), method, args.Count);
            if (m == null) continue;
            found = true;
            ParameterInfo[] ps = m.GetParameters();
            object[] values = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++) values[i] = FromJson(args[i], ps[i].ParameterType);
            object result;
            try
            {
                result = m.Invoke(mb, values);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator routine) mb.StartCoroutine(routine);
        }
        if (!found) Debug.LogWarning("PhotonView " + id + " has no [PunRPC] method " + method + " taking " + args.Count + " arguments");
    }

    static MethodInfo FindRpc(Type type, string name, int argCount)
    {
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length == argCount && IsRpc(m)) return m;
        return null;
    }

    // [PunRPC] lives in the game's code: matched by the attribute's type name.
    static bool IsRpc(MethodInfo m)
    {
        foreach (object a in m.GetCustomAttributes(true))
            if (a.GetType().Name == "PunRPC" || a.GetType().Name == "PunRPCAttribute") return true;
        return false;
    }

    static object FromJson(JsonNode n, Type t)
    {
        if (n == null) return null;
        if (t == typeof(string)) return (string)n;
        if (t == typeof(bool)) return (bool)n;
        if (n.GetValueKind() == JsonValueKind.String) return Convert.ChangeType(double.Parse((string)n, CultureInfo.InvariantCulture), t); // NaN, Infinity
        if (t == typeof(float)) return (float)n;
        if (t == typeof(int)) return (int)n;
        if (t.IsEnum) return Enum.ToObject(t, (int)n);
        return Convert.ChangeType((double)n, t, CultureInfo.InvariantCulture);
    }
}

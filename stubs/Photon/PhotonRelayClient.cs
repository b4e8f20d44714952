// Stand-in for the Photon client peer (PUN's wire to the cloud): one line-based JSON TCP connection to the PhotonRelay; also lets a test play a second client.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using UnityEngine;

public class PhotonRelayClient
{
    string hostPort;
    object gate = new object();
    TcpClient tcp;
    StreamWriter writer;
    Thread reader;
    volatile bool closed;
    ConcurrentQueue<JsonObject> incoming = new ConcurrentQueue<JsonObject>();
    List<JsonObject> inbox = new List<JsonObject>();

    // Actor number while in a room (0 outside).
    public volatile int Actor;

    public PhotonRelayClient(string hostPort = null)
    {
        this.hostPort = hostPort ?? RelayAddress();
    }

    // The relay's "host:port": env PHOTON_RELAY, default 127.0.0.1:5055.
    public static string RelayAddress()
    {
        string s = Environment.GetEnvironmentVariable("PHOTON_RELAY");
        return string.IsNullOrEmpty(s) ? "127.0.0.1:5055" : s;
    }

    internal static void Split(string hostPort, out string host, out int port)
    {
        int i = hostPort.LastIndexOf(':');
        host = hostPort.Substring(0, i);
        port = int.Parse(hostPort.Substring(i + 1), CultureInfo.InvariantCulture);
    }

    // Connects on a background thread. The relay greets with {"type":"welcome"}; a failed connect queues
    // {"type":"connectfail"}, losing the relay {"type":"lost"}.
    public void Start()
    {
        reader = new Thread(Run) { IsBackground = true, Name = "PhotonRelayClient" };
        reader.Start();
    }

    // For tests: connects and waits for the relay's welcome.
    public bool Connect(int timeoutMs = 5000)
    {
        Start();
        JsonObject m = WaitFor(o => Type(o) == "welcome" || Type(o) == "connectfail", timeoutMs);
        return m != null && Type(m) == "welcome";
    }

    void Run()
    {
        StreamReader r;
        try
        {
            string host;
            int port;
            Split(hostPort, out host, out port);
            TcpClient t = new TcpClient();
            t.NoDelay = true;
            t.Connect(host, port);
            lock (gate)
            {
                if (closed)
                {
                    t.Close();
                    return;
                }
                tcp = t;
                writer = new StreamWriter(t.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
                r = new StreamReader(t.GetStream(), Encoding.UTF8);
            }
        }
        catch (Exception)
        {
            if (!closed) incoming.Enqueue(new JsonObject { ["type"] = "connectfail" });
            return;
        }
        try
        {
            string line;
            while ((line = r.ReadLine()) != null)
            {
                JsonObject o = JsonNode.Parse(line) as JsonObject;
                if (o == null) continue;
                string type = Type(o);
                if (type == "joined" || type == "created")
                {
                    Actor = (int)o["actor"];
                }
                else if (type == "left")
                {
                    Actor = 0;
                }
                incoming.Enqueue(o);
            }
        }
        catch (Exception)
        {
        }
        if (!closed) incoming.Enqueue(new JsonObject { ["type"] = "lost" });
    }

    public void Close()
    {
        closed = true;
        lock (gate)
        {
            if (tcp != null) tcp.Close();
            tcp = null;
            writer = null;
        }
        if (reader != null && reader != Thread.CurrentThread) reader.Join(1000);
    }

    public void Send(JsonObject msg)
    {
        lock (gate)
        {
            if (writer == null) return;
            try
            {
                writer.WriteLine(msg.ToJsonString());
            }
            catch (Exception)
            {
                // the reader reports the lost connection
            }
        }
    }

    public void SetName(string name) { Send(new JsonObject { ["type"] = "name", ["name"] = name }); }
    public void JoinRandom() { Send(new JsonObject { ["type"] = "join" }); }
    public void Create(string room, int maxPlayers) { Send(new JsonObject { ["type"] = "create", ["room"] = room, ["max"] = maxPlayers }); }
    public void Leave() { Send(new JsonObject { ["type"] = "leave" }); }
    public void SetOpen(bool open) { Send(new JsonObject { ["type"] = "open", ["open"] = open }); }
    public void Rpc(int viewId, string method, PhotonTargets target, params object[] args) { Send(RpcMessage(viewId, method, target, args)); }
    public void Instantiate(string prefab, int viewId, Vector3 position, Quaternion rotation, int group = 0) { Send(InstantiateMessage(prefab, viewId, position, rotation, group)); }

    // For tests: joins a random open room, or creates one; true once in a room.
    public bool JoinOrCreate(int maxPlayers = 2, int timeoutMs = 5000)
    {
        JoinRandom();
        JsonObject m = WaitFor(o => Type(o) == "joined" || Type(o) == "joinfail", timeoutMs);
        if (m != null && Type(m) == "joined") return true;
        Create(null, maxPlayers);
        m = WaitFor(o => Type(o) == "created" || Type(o) == "createfail", timeoutMs);
        return m != null && Type(m) == "created";
    }

    // Next received message, if any (messages skipped by WaitFor come first, in order).
    public bool TryReceive(out JsonObject msg)
    {
        if (inbox.Count > 0)
        {
            msg = inbox[0];
            inbox.RemoveAt(0);
            return true;
        }
        return incoming.TryDequeue(out msg);
    }

    // First message that matches (removed); the others stay for later calls. Null after the timeout.
    public JsonObject WaitFor(Func<JsonObject, bool> match, int timeoutMs = 10000)
    {
        DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        for (int i = 0; i < inbox.Count; i++)
        {
            if (match(inbox[i]))
            {
                JsonObject found = inbox[i];
                inbox.RemoveAt(i);
                return found;
            }
        }
        while (true)
        {
            JsonObject o;
            while (incoming.TryDequeue(out o))
            {
                if (match(o)) return o;
                inbox.Add(o);
            }
            if (DateTime.UtcNow >= end) return null;
            Thread.Sleep(5);
        }
    }

    public JsonObject WaitFor(string type, int timeoutMs = 10000) { return WaitFor(o => Type(o) == type, timeoutMs); }
    public JsonObject WaitForRpc(string method, int timeoutMs = 10000) { return WaitFor(o => Type(o) == "rpc" && (string)o["method"] == method, timeoutMs); }

    public static string Type(JsonObject o)
    {
        return (string)o["type"];
    }

    internal static JsonObject RpcMessage(int viewId, string method, PhotonTargets target, object[] args)
    {
        JsonArray a = new JsonArray();
        if (args != null) foreach (object v in args) a.Add(ToJson(v));
        return new JsonObject { ["type"] = "rpc", ["view"] = viewId, ["method"] = method, ["to"] = target.ToString(), ["args"] = a };
    }

    internal static JsonObject InstantiateMessage(string prefab, int viewId, Vector3 p, Quaternion r, int group)
    {
        return new JsonObject
        {
            ["type"] = "inst", ["prefab"] = prefab, ["view"] = viewId, ["group"] = group,
            ["pos"] = new JsonArray(p.x, p.y, p.z), ["rot"] = new JsonArray(r.x, r.y, r.z, r.w)
        };
    }

    // RPC arguments: bool, string and numbers; a non-finite float goes as its name ("NaN").
    static JsonNode ToJson(object v)
    {
        if (v == null) return null;
        if (v is bool b) return JsonValue.Create(b);
        if (v is string s) return JsonValue.Create(s);
        // A non-finite float therefore arrives as a string, where Photon would deliver the float
        // value itself.
        if (v is float f) return float.IsFinite(f) ? JsonValue.Create(f) : JsonValue.Create(f.ToString(CultureInfo.InvariantCulture));
        double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
        return double.IsFinite(d) ? JsonValue.Create(d) : JsonValue.Create(d.ToString(CultureInfo.InvariantCulture));
    }
}

// Stand-in for the Photon cloud: a small TCP relay (line-based JSON) with rooms, joining, forwarding, buffered messages and leave notices.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class PhotonRelay
{
    class Conn
    {
        public TcpClient tcp;
        public StreamWriter writer;
        public string name = "";
        public RelayRoom room;
        public int actor;
    }

    class RelayRoom
    {
        public string name;
        public int max;
        public bool open = true;
        public int nextActor;
        public List<Conn> members = new List<Conn>();
        public List<KeyValuePair<int, string>> buffer = new List<KeyValuePair<int, string>>();
    }

    object gate = new object();
    string host;
    int port;
    TcpListener listener;
    Thread acceptThread;
    bool stopped;
    List<Conn> conns = new List<Conn>();
    List<RelayRoom> rooms = new List<RelayRoom>();
    int roomCounter;

    // hostPort null: env PHOTON_RELAY, default 127.0.0.1:5055. Port 0 picks a free port (see Port after Start).
    public PhotonRelay(string hostPort = null)
    {
        PhotonRelayClient.Split(hostPort ?? PhotonRelayClient.RelayAddress(), out host, out port);
    }

    public int Port { get; private set; }

    public void Start()
    {
        IPAddress ip;
        if (!IPAddress.TryParse(host, out ip)) ip = IPAddress.Loopback;
        listener = new TcpListener(ip, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "PhotonRelay" };
        acceptThread.Start();
    }

    public void Stop()
    {
        lock (gate)
        {
            stopped = true;
            listener.Stop();
            foreach (Conn c in conns) c.tcp.Close();
            conns.Clear();
            rooms.Clear();
        }
        acceptThread.Join(1000);
    }

    // Runs the relay until the token is cancelled (the host's `relay` command).
    public static void Run(CancellationToken ct, string hostPort = null)
    {
        PhotonRelay relay = new PhotonRelay(hostPort);
        relay.Start();
        Console.WriteLine("Photon relay listening on " + relay.host + ":" + relay.Port);
        ct.WaitHandle.WaitOne();
        relay.Stop();
    }

    void AcceptLoop()
    {
        while (true)
        {
            TcpClient tcp;
            try
            {
                tcp = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return;
            }
            tcp.NoDelay = true;
            Conn c = new Conn { tcp = tcp, writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" } };
            new Thread(() => Serve(c)) { IsBackground = true, Name = "PhotonRelay conn" }.Start();
        }
    }

    void Serve(Conn c)
    {
        lock (gate)
        {
            if (stopped)
            {
                c.tcp.Close();
                return;
            }
            conns.Add(c);
            Send(c, new JsonObject { ["type"] = "welcome", ["count"] = conns.Count });
            SendCount();
        }
        try
        {
            StreamReader r = new StreamReader(c.tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = r.ReadLine()) != null)
            {
                JsonObject o = JsonNode.Parse(line) as JsonObject;
                if (o != null) lock (gate) if (!stopped) Handle(c, o);
            }
        }
        catch (Exception)
        {
        }
        lock (gate)
        {
            if (!stopped)
            {
                Leave(c);
                conns.Remove(c);
                SendCount();
            }
        }
        c.tcp.Close();
    }

    void Handle(Conn c, JsonObject o)
    {
        RelayRoom room = c.room;
        switch ((string)o["type"])
        {
            case "name":
                c.name = (string)o["name"] ?? "";
                if (room != null) ToOthers(c, Stamp(c, o));
                break;
            case "join":
                RelayRoom free = null;
                foreach (RelayRoom r in rooms)
                    if (r.open && (r.max <= 0 || r.members.Count < r.max)) { free = r; break; }
                if (room != null || free == null) Send(c, new JsonObject { ["type"] = "joinfail" });
                else Join(c, free, "joined");
                break;
            case "create":
                // A room created without a name gets "room" plus a counter here (room1, room2, and
                // so on), while the Photon server generates a unique name itself.
                string name = (string)o["room"] ?? "room" + (++roomCounter);
                if (room != null || rooms.Exists(r => r.name == name))
                {
                    Send(c, new JsonObject { ["type"] = "createfail" });
                    break;
                }
                RelayRoom created = new RelayRoom { name = name, max = (int?)o["max"] ?? 0 };
                rooms.Add(created);
                Join(c, created, "created");
                break;
            case "leave":
                Leave(c);
                Send(c, new JsonObject { ["type"] = "left" });
                break;
            case "open":
                if (room == null) break;
                room.open = (bool)o["open"];
                ToOthers(c, Stamp(c, o));
                break;
            case "rpc":
            case "inst":
                if (room == null) break;
                string line = Stamp(c, o);
                // Here the target only decides buffering: every rpc and inst goes to all other
                // room members, even one aimed at the master client, which the Photon server would
                // deliver to that client alone. An inst carries no "to", so it defaults to
                // OthersBuffered and is always buffered.
                string to = (string)o["to"] ?? "OthersBuffered";
                ToOthers(c, line);
                if (to.EndsWith("Buffered")) room.buffer.Add(new KeyValuePair<int, string>(c.actor, line));
                break;
        }
    }

    void Join(Conn c, RelayRoom room, string type)
    {
        c.room = room;
        c.actor = ++room.nextActor;
        room.members.Add(c);
        JsonArray players = new JsonArray();
        foreach (Conn m in room.members) players.Add(new JsonObject { ["id"] = m.actor, ["name"] = m.name });
        Send(c, new JsonObject
        {
            ["type"] = type, ["room"] = room.name, ["actor"] = c.actor, ["master"] = room.members[0].actor,
            ["max"] = room.max, ["open"] = room.open, ["players"] = players
        });
        ToOthers(c, new JsonObject { ["type"] = "enter", ["actor"] = c.actor, ["name"] = c.name }.ToJsonString());
        foreach (KeyValuePair<int, string> b in room.buffer) Send(c, b.Value);
    }

    void Leave(Conn c)
    {
        RelayRoom room = c.room;
        if (room == null) return;
        int actor = c.actor;
        room.members.Remove(c);
        room.buffer.RemoveAll(b => b.Key == actor);
        c.room = null;
        c.actor = 0;
        if (room.members.Count == 0)
        {
            rooms.Remove(room);
            return;
        }
        string notice = new JsonObject { ["type"] = "leave", ["actor"] = actor, ["master"] = room.members[0].actor }.ToJsonString();
        foreach (Conn m in room.members) Send(m, notice);
    }

    static string Stamp(Conn c, JsonObject o)
    {
        o["actor"] = c.actor;
        return o.ToJsonString();
    }

    void ToOthers(Conn c, string line)
    {
        foreach (Conn m in c.room.members) if (m != c) Send(m, line);
    }

    void SendCount()
    {
        string line = new JsonObject { ["type"] = "count", ["count"] = conns.Count }.ToJsonString();
        foreach (Conn m in conns) Send(m, line);
    }

    static void Send(Conn c, JsonObject o)
    {
        Send(c, o.ToJsonString());
    }

    static void Send(Conn c, string line)
    {
        try
        {
            c.writer.WriteLine(line);
        }
        catch (Exception)
        {
            // its reader thread removes it
        }
    }
}

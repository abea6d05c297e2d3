// Stand-in for the Squeezebox server (SqueezeCenter/LMS): the line-based CLI on TCP (default port 9090).
// Each command's tokens are URL-decoded; the reply is the echo of the command, percent-encoded, followed by
// the results as encoded "key:value" tokens. After "listen 1" a connection also gets the pushed notifications.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SlimServer
{
    class Conn
    {
        public int No;
        public TcpClient Client;
        public bool Listen, LoggedIn;
        readonly object m_lock = new object();

        public void Send(string line)
        {
            try
            {
                byte[] b = Encoding.UTF8.GetBytes(line + "\n");
                lock (m_lock) Client.GetStream().Write(b, 0, b.Length);
            }
            catch (Exception) { }
        }
    }

    // one command line being answered
    class Request
    {
        public Conn Conn;
        public Player Player;
        public List<string> Args = new List<string>();                        // decoded tokens after the player id
        public Dictionary<string, string> Tagged = new Dictionary<string, string>();
        public List<string> Pos = new List<string>();                         // the untagged tokens
        public List<string> Out = new List<string>();                         // encoded reply tokens
        public List<string> Notes = new List<string>();                       // encoded notification lines
        public bool Close;

        static readonly Regex s_tag = new Regex("^([A-Za-z_][A-Za-z0-9_]*):(.*)$");
        static readonly HashSet<string> s_schemes = new HashSet<string> { "file", "http", "https", "db", "mms", "rtsp", "spotify" };

        public static string Enc(string s) { return Uri.EscapeDataString(s ?? ""); }
        public static string Dec(string s) { try { return Uri.UnescapeDataString(s); } catch (Exception) { return s; } }

        public Request(Conn conn, string line, Func<string, Player> findPlayer)
        {
            Conn = conn;
            var tokens = line.Split(' ').Where(t => t.Length > 0).Select(Dec).ToList();
            if (tokens.Count > 0)
            {
                Player = findPlayer(tokens[0]);
                if (Player != null) { Out.Add(Enc(tokens[0])); tokens.RemoveAt(0); }   // echoed as the client named it
            }
            foreach (string t in tokens)
            {
                Args.Add(t);
                Out.Add(Enc(t));
                var m = s_tag.Match(t);
                if (m.Success && !s_schemes.Contains(m.Groups[1].Value.ToLowerInvariant()))
                    Tagged[m.Groups[1].Value] = m.Groups[2].Value;
                else
                    Pos.Add(t);
            }
        }

        public string Arg(int i) { return i < Args.Count ? Args[i] : ""; }
        public string P(int i) { return i < Pos.Count ? Pos[i] : ""; }
        public string Tag(string key) { string v; return Tagged.TryGetValue(key, out v) ? v : null; }
        public int TagInt(string key) { int n; return int.TryParse(Tag(key), out n) ? n : -1; }

        // the reply: one "key:value" token
        public void Add(string key, object value)
        {
            Out.Add(Enc(key + ":" + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        // a query ("... ?"): the answer takes the place of the "?"
        public void Answer(object value)
        {
            string v = Enc(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            int i = Out.LastIndexOf("%3F");
            if (i >= 0) Out[i] = v; else Out.Add(v);
        }

        public bool IsQuery { get { return Args.Count > 0 && Args[Args.Count - 1] == "?"; } }

        // a notification about this request's player (or the server when no player)
        public void Notify(Player p, params object[] tokens)
        {
            var parts = tokens.Select(t => Enc(Convert.ToString(t, System.Globalization.CultureInfo.InvariantCulture)));
            if (p != null) parts = new[] { Enc(p.Id) }.Concat(parts);
            Notes.Add(string.Join(" ", parts));
        }
    }

    class CliServer
    {
        readonly TcpListener m_listener;
        readonly List<Conn> m_conns = new List<Conn>();
        readonly Commands m_commands;
        int m_count;

        public CliServer(int port, Commands commands)
        {
            // The listener binds only to the loopback address, so only local clients can connect.
            // The real server's CLI also accepts connections from other machines.
            m_listener = new TcpListener(IPAddress.Loopback, port);
            m_commands = commands;
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "cli-accept" }.Start();
        }

        void AcceptLoop()
        {
            while (true)
            {
                TcpClient c;
                try { c = m_listener.AcceptTcpClient(); }
                catch (Exception e) { Program.Log("cli accept failed: " + e.Message); continue; }
                c.NoDelay = true;
                var conn = new Conn { No = Interlocked.Increment(ref m_count), Client = c, LoggedIn = !Program.LoginRequired };
                lock (m_conns) m_conns.Add(conn);
                Program.Log("cli #" + conn.No + " connected from " + c.Client.RemoteEndPoint);
                new Thread(() => Serve(conn)) { IsBackground = true, Name = "cli-" + conn.No }.Start();
            }
        }

        void Serve(Conn conn)
        {
            try
            {
                var reader = new StreamReader(conn.Client.GetStream(), new UTF8Encoding(false));
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    line = line.Trim('\r', ' ', '\t');
                    if (line.Length == 0) continue;
                    Program.Log("cli #" + conn.No + " <- " + line);
                    Request r;
                    lock (Program.Lock) r = m_commands.Execute(conn, line);
                    if (r.Close) break;
                    string reply = string.Join(" ", r.Out);
                    Program.Log("cli #" + conn.No + " -> " + (reply.Length > 300 ? reply.Substring(0, 300) + "..." : reply));
                    conn.Send(reply);
                    foreach (string n in r.Notes) Broadcast(n);
                }
            }
            catch (Exception e) { Program.Log("cli #" + conn.No + " error: " + e.Message); }
            lock (m_conns) m_conns.Remove(conn);
            try { conn.Client.Close(); } catch (Exception) { }
            Program.Log("cli #" + conn.No + " closed");
        }

        public void Broadcast(string line)
        {
            List<Conn> conns;
            lock (m_conns) conns = m_conns.Where(c => c.Listen && c.LoggedIn).ToList();
            if (conns.Count > 0) Program.Log("cli push: " + line);
            foreach (var c in conns) c.Send(line);
        }
    }
}

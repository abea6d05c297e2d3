// Stand-in for the Squeezebox server (SqueezeCenter / Logitech Media Server) that Moose controls: CLI on TCP,
// covers over HTTP, and the library in a SQLite database in the server's own schema, built at start from
// library.sql over the sample music tree (stubs/music). Two virtual players. Listens on 127.0.0.1 only.
// Every command line received is logged to stdout. See README.md for the arguments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace SlimServer
{
    static class Program
    {
        public static readonly object Lock = new object();
        public static string User = "", Password = "";
        public static bool LoginRequired { get { return User.Length > 0 && Password.Length > 0; } }
        static readonly object s_logLock = new object();

        public static void Log(string s)
        {
            lock (s_logLock) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + s);
        }

        const string Usage = @"SlimServer.exe [options]   (a Squeezebox server stand-in for Moose)
  --cliport N        CLI port (9090)
  --httpport N       HTTP port for covers (9000)
  --user U --password P   require 'login U P' on the CLI and basic auth on HTTP (default: none)
  --music DIR        the music tree (default: stubs/music found above the program)
  --data DIR         where the database, saved playlists and cache go (default: /tmp/slimserver-<cliport>)
  --db FILE          the SQLite library file (default: <data>/library.db)
  --seed FILE        the seed SQL (default: library.sql beside the program)
  --version V        the version the server reports (7.9.2)
  --mysql PORT       name the MariaDB copy (mariadb.sh) in the prefs: dbsource dbi:mysql:...;port=PORT;...,
                     dbusername slimserver, dbpassword pw (else dbsource names the SQLite file)
  --pref NAME=VALUE  set a server pref (e.g. --pref dbusername=slimserver), repeatable";

        static int Main(string[] args)
        {
            try { Console.OutputEncoding = new System.Text.UTF8Encoding(false); } catch (Exception) { }
            int cliPort = 9090, httpPort = 9000;
            string music = null, data = null, db = null, seed = null, version = "7.9.2", mysqlPort = null;
            var prefs = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i].ToLowerInvariant().Replace("-", "");
                Func<string> next = () => i + 1 < args.Length ? args[++i] : "";
                switch (a)
                {
                    case "cliport": case "port": cliPort = int.Parse(next()); break;
                    case "httpport": httpPort = int.Parse(next()); break;
                    case "user": User = next(); break;
                    case "password": Password = next(); break;
                    case "music": music = next(); break;
                    case "data": data = next(); break;
                    case "db": db = next(); break;
                    case "seed": seed = next(); break;
                    case "version": version = next(); break;
                    case "pref": prefs.Add(next()); break;
                    case "mysql": mysqlPort = next(); break;
                    case "help": case "h": case "?": Console.WriteLine(Usage); return 0;
                    default: Console.Error.WriteLine("unknown argument " + args[i] + "\n" + Usage); return 2;
                }
            }
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            seed = Path.GetFullPath(seed ?? Path.Combine(exeDir, "library.sql"));
            music = music ?? FindMusic(exeDir) ?? FindMusic(Directory.GetCurrentDirectory());
            if (music == null || !Directory.Exists(music)) { Console.Error.WriteLine("music tree not found; give --music DIR"); return 2; }
            music = Path.GetFullPath(music).TrimEnd('/');
            data = Path.GetFullPath(data ?? Path.Combine(Path.GetTempPath(), "slimserver-" + cliPort));
            Directory.CreateDirectory(data);
            db = Path.GetFullPath(db ?? Path.Combine(data, "library.db"));
            string playlistDir = Path.Combine(data, "playlists"), cacheDir = Path.Combine(data, "cache");
            Directory.CreateDirectory(cacheDir);

            var commands = new Commands { Version = version };
            commands.Lib = MusicLibrary.Create(seed, db, music, playlistDir);
            commands.SetUpMenus();
            var p = commands.Prefs;
            p["audiodir"] = music;
            p["mediadirs"] = music;
            p["playlistdir"] = playlistDir;
            p["dbsource"] = "dbi:SQLite:dbname=" + db;
            p["dbusername"] = "";
            p["dbpassword"] = "";
            p["cachedir"] = cacheDir;
            p["libraryname"] = "Moose Sample Library";
            p["httpport"] = httpPort.ToString();
            p["bindAddress"] = "127.0.0.1";
            p["language"] = "EN";
            p["authorize"] = LoginRequired ? "1" : "0";
            if (mysqlPort != null)
            {
                p["dbsource"] = "dbi:mysql:hostname=127.0.0.1;port=" + mysqlPort + ";database=slimserver";
                p["dbusername"] = "slimserver";
                p["dbpassword"] = "pw";
            }
            foreach (string kv in prefs)
            {
                int eq = kv.IndexOf('=');
                if (eq > 0) p[kv.Substring(0, eq)] = kv.Substring(eq + 1);
            }

            // Both players are fixed at start and never come or go, whereas a real server gains
            // and loses players as devices connect and disconnect.
            commands.Players.Add(new Player { Index = 0, Id = "00:04:20:12:34:56", Ip = "127.0.0.2:3483", Name = "Living Room", Model = "squeezebox2", DisplayType = "graphic-320x32" });
            commands.Players.Add(new Player { Index = 1, Id = "00:04:20:ab:cd:ef", Ip = "127.0.0.3:3483", Name = "Kitchen", Model = "receiver", DisplayType = "none", SignalStrength = 0 });
            var first = commands.Lib.Albums.Values.FirstOrDefault();
            if (first != null) commands.Players[0].Pb.Add(first.Tracks);

            var cli = new CliServer(cliPort, commands);
            var http = new HttpServer(httpPort, commands);
            cli.Start();
            http.Start();
            Log("SlimServer stand-in " + version + ": CLI 127.0.0.1:" + cliPort + ", HTTP 127.0.0.1:" + httpPort
                + (LoginRequired ? ", login " + User : ", no login"));
            Log("music " + music + "; database " + db + " (" + commands.Lib.AudioTracks.Count() + " tracks, "
                + commands.Lib.Albums.Count + " albums)");
            foreach (var pl in commands.Players) Log("player " + pl.Id + " " + pl.Name);

            // the clock: elapsed time runs on, tracks end and the next starts, a rescan finishes
            while (true)
            {
                // Playing time is simulated from the wall clock every quarter second. A real
                // server learns a track's progress and end from the player device.
                Thread.Sleep(250);
                var notes = new List<string>();
                lock (Lock)
                {
                    foreach (var pb in commands.Players.Select(x => x.Pb).Distinct().ToList())
                    {
                        bool started;
                        if (!pb.Tick(out started)) continue;
                        var owner = commands.Players.First(x => x.Pb == pb);
                        if (started) commands.NewSongNotes(owner, notes);
                        else notes.Add(Request.Enc(owner.Id) + " playlist stop");
                    }
                    commands.FinishRescanIfDue(notes);
                }
                foreach (string n in notes) cli.Broadcast(n);
            }
        }

        // stubs/music above the program (or the current folder)
        static string FindMusic(string from)
        {
            for (var d = new DirectoryInfo(from); d != null; d = d.Parent)
            {
                if (Directory.Exists(Path.Combine(d.FullName, "SlimServer")) && Directory.Exists(Path.Combine(d.FullName, "music")))
                    return Path.Combine(d.FullName, "music");
                if (Directory.Exists(Path.Combine(d.FullName, "stubs", "music")))
                    return Path.Combine(d.FullName, "stubs", "music");
            }
            return null;
        }
    }
}

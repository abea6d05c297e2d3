// Stand-in for the Squeezebox server (SqueezeCenter/LMS): the CLI commands (server, player and playlist ones).
// The browse commands (library, favourites, radio, plugins) are in Browse.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SlimServer
{
    partial class Commands
    {
        public MusicLibrary Lib;
        public List<Player> Players = new List<Player>();
        public Dictionary<string, string> Prefs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Both version and serverstatus report this fixed string, not the build of whatever server
        /// the client expects.
        /// </summary>
        public string Version = "7.9.2";
        public Dictionary<string, string[]> IRDevices = new Dictionary<string, string[]>
        {
            { "tv", new[] { "power", "volup", "voldown", "mute", "input", "channelup", "channeldown" } },
            { "amp", new[] { "power", "volup", "voldown", "mute", "cd", "tuner" } },
        };
        public bool Rescanning;
        public DateTime RescanStarted;
        /// <summary>
        /// No files are scanned in this stub. A rescan only counts as running until this many
        /// seconds have passed, and then the library is marked rescanned. The real server's rescan
        /// walks the media folders and lasts as long as that takes.
        /// </summary>
        public const double RescanSeconds = 6;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public Player FindPlayer(string id)
        {
            // by MAC, by IP (with or without the port) or by name, as the server finds its clients
            return Players.FirstOrDefault(p => string.Equals(p.Id, id, StringComparison.OrdinalIgnoreCase))
                ?? Players.FirstOrDefault(p => p.Ip == id || p.Ip.Split(':')[0] == id)
                ?? Players.FirstOrDefault(p => string.Equals(p.Name, id, StringComparison.OrdinalIgnoreCase));
        }

        public Request Execute(Conn conn, string line)
        {
            var r = new Request(conn, line, FindPlayer);
            string cmd = r.Arg(0).ToLowerInvariant();
            if (!conn.LoggedIn)
            {
                // with a password set, the first command must be a good login; anything else closes the socket
                if (cmd == "login" && r.Arg(1) == Program.User && r.Arg(2) == Program.Password)
                {
                    conn.LoggedIn = true;
                    r.Out[r.Out.Count - 1] = "******";
                }
                else
                {
                    Program.Log("cli #" + conn.No + " login refused");
                    r.Close = true;
                }
                return r;
            }
            try
            {
                if (r.Player != null) PlayerCommand(r, cmd);
                else ServerCommand(r, cmd);
            }
            catch (Exception e)
            {
                Program.Log("command failed: " + line + ": " + e);
            }
            return r;
        }

        void ServerCommand(Request r, string cmd)
        {
            switch (cmd)
            {
                case "login":
                    if (r.Out.Count > 2) r.Out[r.Out.Count - 1] = "******";
                    break;
                case "exit":
                    r.Close = true;
                    break;
                case "version":
                    r.Answer(Version);
                    break;
                case "player":
                    PlayerQuery(r);
                    break;
                case "players":
                    PlayersQuery(r);
                    break;
                case "pref":
                    if (r.Arg(2) == "?")
                    {
                        string v;
                        r.Answer(Prefs.TryGetValue(r.Arg(1), out v) ? v : "");
                    }
                    else if (r.Args.Count > 2)
                        Prefs[r.Arg(1)] = r.Arg(2);
                    break;
                case "listen":
                    if (r.Arg(1) == "?") r.Answer(r.Conn.Listen ? 1 : 0);
                    else r.Conn.Listen = r.Args.Count > 1 ? r.Arg(1) == "1" : !r.Conn.Listen;
                    break;
                case "rescan":
                case "wipecache":
                    if (r.Arg(1) == "?") { r.Answer(Rescanning ? 1 : 0); break; }
                    if (!Rescanning) { Rescanning = true; RescanStarted = DateTime.UtcNow; r.Notify(null, "rescan"); }
                    break;
                case "rescanprogress":
                    RescanProgress(r);
                    break;
                case "abortscan":
                    Rescanning = false;
                    break;
                case "irblaster":
                    IRBlaster(r);
                    break;
                case "can":
                    // The answer comes from the fixed Known list, not from the commands this stub
                    // actually handles. For example, "can exit", "can abortscan" and "can
                    // disconnect" answer 0 even though those commands are carried out. The real
                    // server answers 1 for any command it knows.
                    r.Answer(Known.Contains(r.Arg(1)) ? 1 : 0);
                    break;
                case "serverstatus":
                    r.Add("lastscan", Lib.LastRescan);
                    if (Rescanning) r.Add("rescan", 1);
                    r.Add("version", Version);
                    r.Add("info total albums", Lib.Albums.Count);
                    r.Add("info total artists", Lib.TrackArtists(Lib.AudioTracks).Count());
                    r.Add("info total genres", Lib.Genres.Count);
                    r.Add("info total songs", Lib.AudioTracks.Count());
                    r.Add("player count", Players.Count);
                    break;
                case "syncgroups":
                    if (r.Out.Count > 1 && r.Out[r.Out.Count - 1] == "%3F") r.Out.RemoveAt(r.Out.Count - 1);
                    foreach (var g in Players.GroupBy(p => p.Pb).Where(g => g.Count() > 1))
                    {
                        r.Add("sync_members", string.Join(",", g.Select(p => p.Id)));
                        r.Add("sync_member_names", string.Join(",", g.Select(p => p.Name)));
                    }
                    break;
                case "disconnect":
                    {
                        // disconnect <player> <server>: the player leaves this server
                        var q = FindPlayer(r.Arg(1));
                        if (q != null && q.Connected) { q.Connected = false; q.Pb.SetMode("stop"); r.Notify(q, "client", "disconnect"); }
                    }
                    break;
                case "pragma":
                    break;   // SQLite pragmas sent before a scan: nothing to do here
                default:
                    if (!BrowseCommand(r, cmd))
                        Program.Log("unknown command echoed: " + string.Join(" ", r.Args));
                    break;
            }
        }

        static readonly HashSet<string> Known = new HashSet<string>
        {
            "login", "version", "player", "players", "pref", "listen", "rescan", "rescanprogress", "irblaster", "artists", "albums",
            "titles", "songs", "tracks", "genres", "years", "playlists", "favorites", "musicfolder", "radios", "music_services", "apps",
            "status", "play", "pause", "stop", "mode", "power", "button", "mixer", "playlist", "playlistcontrol", "time", "sync",
            "trackstat", "musicip", "dynamicplaylist", "custombrowse", "randomplay", "rss", "serverstatus", "syncgroups"
        };

        void PlayerQuery(Request r)
        {
            string what = r.Arg(1);
            if (what == "count") { r.Answer(Players.Count); return; }
            // player id|uuid|name|ip|model|displaytype|isplayer <index or id> ?
            string key = r.Arg(2);
            int idx;
            Player p = int.TryParse(key, out idx) && idx >= 0 && idx < Players.Count ? Players[idx] : FindPlayer(key);
            if (p == null) return;
            switch (what)
            {
                case "id": case "uuid": r.Answer(p.Id); break;
                case "name": r.Answer(p.Name); break;
                case "ip": r.Answer(p.Ip); break;
                case "model": r.Answer(p.Model); break;
                case "displaytype": r.Answer(p.DisplayType); break;
                case "isplayer": r.Answer(1); break;
            }
        }

        void PlayersQuery(Request r)
        {
            int start, count;
            if (!int.TryParse(r.P(1), out start)) start = 0;
            if (!int.TryParse(r.P(2), out count)) count = Players.Count;
            r.Add("count", Players.Count);
            foreach (var p in Players.Skip(start).Take(count))
            {
                r.Add("playerindex", p.Index);
                r.Add("playerid", p.Id);
                r.Add("uuid", "");
                r.Add("ip", p.Ip);
                r.Add("name", p.Name);
                r.Add("model", p.Model);
                r.Add("isplayer", 1);
                r.Add("displaytype", p.DisplayType);
                r.Add("canpoweroff", 1);
                r.Add("connected", p.Connected ? 1 : 0);
                r.Add("power", p.Power);
            }
        }

        void RescanProgress(Request r)
        {
            if (!Rescanning) { r.Add("rescan", 0); return; }
            double secs = (DateTime.UtcNow - RescanStarted).TotalSeconds;
            int pct = (int)Math.Min(100, secs * 100 / RescanSeconds);
            r.Add("rescan", 1);
            r.Add("steps", "directory");
            r.Add("directory", pct);
            r.Add("info", Lib.MusicRoot);
            r.Add("totaltime", TimeSpan.FromSeconds((int)secs).ToString(@"hh\:mm\:ss"));
        }

        // called by the clock
        public void FinishRescanIfDue(List<string> notes)
        {
            if (!Rescanning || (DateTime.UtcNow - RescanStarted).TotalSeconds < RescanSeconds) return;
            Rescanning = false;
            Lib.MarkRescanned();
            notes.Add("rescan done");
        }

        /// <summary>
        /// The devices and buttons answers come from the fixed IRDevices table. A send only writes
        /// a log line, and no infrared code goes out.
        /// </summary>
        void IRBlaster(Request r)
        {
            if (r.Arg(1) == "devices")
                r.Add("devices", string.Join(",", IRDevices.Keys));
            else if (r.Arg(1) == "buttons")
            {
                string[] b;
                if (IRDevices.TryGetValue(r.Arg(2), out b)) r.Add("buttons", string.Join(",", b));
            }
            else if (r.Arg(1) == "send")
                Program.Log("IR blaster: device " + r.Arg(2) + " button " + r.Arg(3));
        }

        // ---------------------------------------------------------------- player commands

        void PlayerCommand(Request r, string cmd)
        {
            var p = r.Player;
            var pb = p.Pb;
            switch (cmd)
            {
                case "status": Status(r); break;
                case "play":
                    PowerOn(r);
                    if (pb.Mode == "pause") SetMode(r, "play");
                    else if (pb.Mode == "stop" && pb.Current != null) { pb.Jump(pb.Index); NewSong(r); }
                    break;
                case "pause":
                    if (r.Arg(1) == "?") { r.Answer(pb.Mode == "pause" ? 1 : 0); break; }
                    if (pb.Mode == "stop") break;
                    bool pause = r.Args.Count > 1 ? r.Arg(1) == "1" : pb.Mode == "play";
                    SetMode(r, pause ? "pause" : "play");
                    break;
                case "stop": SetMode(r, "stop"); break;
                case "mode":
                    if (r.Arg(1) == "?") r.Answer(pb.Mode);
                    else if (r.Arg(1) == "play") { PowerOn(r); if (pb.Mode == "stop") { pb.Jump(pb.Index); NewSong(r); } else SetMode(r, "play"); }
                    else if (r.Arg(1) == "pause" || r.Arg(1) == "stop") SetMode(r, r.Arg(1));
                    break;
                case "power":
                    if (r.Arg(1) == "?") { r.Answer(p.Power); break; }
                    SetPower(r, r.Args.Count > 1 ? (r.Arg(1) == "1" ? 1 : 0) : 1 - p.Power);
                    break;
                case "connected": r.Answer(p.Connected ? 1 : 0); break;
                case "connect":
                    // <player> connect <server>: back on this server
                    if (!p.Connected) { p.Connected = true; r.Notify(p, "client", "reconnect"); }
                    break;
                case "signalstrength": r.Answer(p.SignalStrength); break;
                case "name":
                    if (r.Arg(1) == "?") r.Answer(p.Name);
                    else if (r.Args.Count > 1) { p.Name = r.Arg(1); r.Notify(p, "name", p.Name); }
                    break;
                case "button": Button(r, r.Arg(1)); break;
                case "mixer": Mixer(r); break;
                case "time":
                case "gototime":
                    if (r.Arg(1) == "?") { r.Answer(Num(pb.Elapsed)); break; }
                    double t;
                    if (double.TryParse(r.Arg(1), NumberStyles.Float, Inv, out t))
                    {
                        if (r.Arg(1).StartsWith("+") || r.Arg(1).StartsWith("-")) t += pb.Elapsed;
                        pb.Seek(t);
                        r.Notify(p, "time", Num(pb.Elapsed));
                    }
                    break;
                case "title": r.Answer(pb.Current != null ? pb.Current.Track.Title : ""); break;
                case "artist": r.Answer(pb.Current != null && pb.Current.Track.Artist != null ? pb.Current.Track.Artist.Name : ""); break;
                case "album": r.Answer(pb.Current != null && pb.Current.Track.Album != null ? pb.Current.Track.Album.Title : ""); break;
                case "genre": r.Answer(pb.Current != null ? string.Join(", ", pb.Current.Track.Genres.Select(g => g.Name)) : ""); break;
                case "path": r.Answer(pb.Current != null ? pb.Current.Track.Url : ""); break;
                case "duration": r.Answer(pb.Current != null ? Num(pb.Current.Track.Secs) : "0"); break;
                case "remote": r.Answer(pb.Current != null && pb.Current.Track.Remote ? 1 : 0); break;
                case "current_title": r.Answer(pb.Current != null && pb.Current.Track.Remote ? pb.Current.Track.Title : ""); break;
                case "playlist": Playlist(r); break;
                case "playlistcontrol": PlaylistControl(r); break;
                case "sync": Sync(r); break;
                case "trackstat": TrackStat(r); break;
                case "irblaster": IRBlaster(r); break;
                // These display commands are accepted and dropped. The real server shows their
                // text on the player's screen.
                case "display": case "show": case "displaynow": break;
                default:
                    if (!BrowseCommand(r, cmd))
                        Program.Log("unknown player command echoed: " + string.Join(" ", r.Args));
                    break;
            }
        }

        public static string Num(double d) { return Math.Round(d, 3).ToString("0.###", Inv); }

        void PowerOn(Request r)
        {
            if (r.Player.Power == 0) SetPower(r, 1);
        }

        void SetPower(Request r, int power)
        {
            var p = r.Player;
            if (p.Power == power) return;
            p.Power = power;
            if (power == 0 && p.Pb.Mode == "play") p.Pb.SetMode("pause");
            r.Notify(p, "power", power);
        }

        void SetMode(Request r, string mode)
        {
            var pb = r.Player.Pb;
            string old = pb.Mode;
            pb.SetMode(mode);
            if (pb.Mode == old) return;
            if (pb.Mode == "stop") r.Notify(r.Player, "playlist", "stop");
            else r.Notify(r.Player, "playlist", "pause", pb.Mode == "pause" ? 1 : 0);
        }

        void NewSong(Request r)
        {
            NewSongNotes(r.Player, r.Notes);
        }

        public void NewSongNotes(Player p, List<string> notes)
        {
            var c = p.Pb.Current;
            if (c == null) return;
            foreach (var q in Players.Where(x => x.Pb == p.Pb))
                notes.Add(Request.Enc(q.Id) + " playlist newsong " + Request.Enc(c.Track.Title) + " " + p.Pb.Index);
        }

        void Button(Request r, string button)
        {
            var p = r.Player;
            var pb = p.Pb;
            switch (button)
            {
                case "play": case "play.single": PlayerCommand(Sub(r, "play"), "play"); break;
                case "pause": case "pause.single": PlayerCommand(Sub(r, "pause"), "pause"); break;
                case "stop": SetMode(r, "stop"); break;
                case "power": SetPower(r, 1 - p.Power); break;
                case "power_on": SetPower(r, 1); break;
                case "power_off": SetPower(r, 0); break;
                case "jump_fwd": case "fwd": case "fwd.single":
                    if (pb.Index + 1 < pb.Queue.Count) { pb.Jump(pb.Index + 1); NewSong(r); }
                    else if (pb.Repeat == 2 && pb.Queue.Count > 0) { pb.Jump(0); NewSong(r); }
                    break;
                case "jump_rew": case "rew": case "rew.single":
                    if (pb.Elapsed > 5 || pb.Index == 0) pb.Seek(0);
                    else { pb.Jump(pb.Index - 1); NewSong(r); }
                    break;
                case "volup": ChangeVolume(r, Math.Abs(p.Volume) + 5); break;
                case "voldown": ChangeVolume(r, Math.Abs(p.Volume) - 5); break;
                case "muting": ChangeVolume(r, -p.Volume); break;
                case "shuffle": ChangeShuffle(r, (pb.Shuffle + 1) % 3); break;
                case "repeat": ChangeRepeat(r, (pb.Repeat + 1) % 3); break;
                default: Program.Log("button " + button + " (no action)"); break;
            }
            r.Notify(p, "button", button);
        }

        Request Sub(Request r, string line)
        {
            var s = new Request(r.Conn, line, FindPlayer) { Player = r.Player };
            s.Notes = r.Notes;
            return s;
        }

        void Mixer(Request r)
        {
            var p = r.Player;
            string what = r.Arg(1), v = r.Arg(2);
            if (what == "volume")
            {
                if (v == "?") { r.Answer(p.Volume); return; }
                int n;
                if (!int.TryParse(v, NumberStyles.AllowLeadingSign, Inv, out n)) return;
                ChangeVolume(r, v.StartsWith("+") || v.StartsWith("-") ? Math.Abs(p.Volume) + n : n);
            }
            else if (what == "muting")
            {
                if (v == "?") { r.Answer(p.Volume < 0 ? 1 : 0); return; }
                bool mute = v == "" ? p.Volume >= 0 : v == "1";
                if (mute != p.Volume < 0) ChangeVolume(r, -p.Volume);
            }
            else if (what == "treble" || what == "bass" || what == "pitch")
            {
                // The queries always answer 100 for pitch and 50 for treble and bass, and any
                // value sent to set them is ignored. The real server stores and applies these
                // settings on players that support them.
                if (v == "?") r.Answer(what == "pitch" ? 100 : 50);
            }
        }

        void ChangeVolume(Request r, int volume)
        {
            var p = r.Player;
            if (volume > 100) volume = 100;
            if (volume < -100) volume = -100;
            if (volume == 0 && p.Volume < 0) volume = 0;
            p.Volume = volume;
            r.Notify(p, "mixer", "volume", volume);
        }

        void ChangeShuffle(Request r, int mode)
        {
            if (mode < 0 || mode > 2) return;
            r.Player.Pb.SetShuffle(mode);
            r.Notify(r.Player, "playlist", "shuffle", mode);
        }

        void ChangeRepeat(Request r, int mode)
        {
            if (mode < 0 || mode > 2) return;
            r.Player.Pb.Repeat = mode;
            r.Notify(r.Player, "playlist", "repeat", mode);
        }

        // ---------------------------------------------------------------- status

        void Status(Request r)
        {
            var p = r.Player;
            var pb = p.Pb;
            string tags = r.Tag("tags") ?? "gald";
            var cur = pb.Current;
            r.Add("player_name", p.Name);
            r.Add("player_connected", p.Connected ? 1 : 0);
            r.Add("player_ip", p.Ip);
            r.Add("power", p.Power);
            r.Add("signalstrength", p.SignalStrength);
            r.Add("mode", pb.Mode);
            if (cur != null)
            {
                if (cur.Track.Remote) r.Add("remote", 1);
                if (cur.Track.Remote) r.Add("current_title", cur.Track.Title);
                r.Add("time", Num(pb.Elapsed));
                r.Add("rate", pb.Mode == "play" ? 1 : 0);
                if (cur.Track.Secs > 0) r.Add("duration", Num(cur.Track.Secs));
                r.Add("can_seek", cur.Track.Remote ? 0 : 1);
            }
            if (Rescanning) r.Add("rescan", 1);
            var group = Players.Where(x => x.Pb == pb).ToList();
            if (group.Count > 1)
            {
                r.Add("sync_master", group[0].Id);
                r.Add("sync_slaves", string.Join(",", group.Skip(1).Select(x => x.Id)));
            }
            r.Add("mixer volume", p.Volume);
            r.Add("playlist repeat", pb.Repeat);
            r.Add("playlist shuffle", pb.Shuffle);
            r.Add("playlist mode", "off");
            r.Add("seq_no", 0);
            if (cur != null)
            {
                r.Add("playlist_cur_index", pb.Index);
                r.Add("playlist_timestamp", pb.Timestamp);
            }
            if (pb.Name.Length > 0) r.Add("playlist_name", pb.Name);
            r.Add("playlist_tracks", pb.Queue.Count);
            int start, count;
            if (r.P(1) == "-") start = pb.Index;
            else if (!int.TryParse(r.P(1), out start)) start = 0;
            if (!int.TryParse(r.P(2), out count)) count = 1;
            for (int i = Math.Max(0, start); i < pb.Queue.Count && i < start + count; i++)
            {
                r.Add("playlist index", i);
                TrackTags(r, pb.Queue[i].Track, tags);
            }
        }

        // id, title and the fields the tag letters ask for
        public void TrackTags(Request r, Track t, string tags)
        {
            r.Add("id", t.Id);
            r.Add("title", t.Title);
            var a = t.Album;
            foreach (char c in tags ?? "")
            {
                switch (c)
                {
                    case 'a': if (t.Artist != null) r.Add("artist", t.Artist.Name); break;
                    case 'A':
                        if (a != null && a.Artist != null) r.Add("albumartist", Lib.AlbumArtistName(a));
                        if (a != null && a.Compilation && t.Artist != null) r.Add("trackartist", t.Artist.Name);
                        break;
                    case 'c': if (a != null && a.HasArtwork) r.Add("coverid", a.Artwork); break;
                    case 'C': r.Add("compilation", a != null && a.Compilation ? 1 : 0); break;
                    case 'd': if (t.Secs > 0) r.Add("duration", Num(t.Secs)); break;
                    case 'D': r.Add("addedTime", t.Timestamp); break;
                    case 'e': if (a != null) r.Add("album_id", a.Id); break;
                    // The filesize is always 0 here, whereas the real server reports the file's
                    // size in bytes.
                    case 'f': r.Add("filesize", 0); break;
                    case 'g': if (t.Genres.Count > 0) r.Add("genre", t.Genres[0].Name); break;
                    case 'G': if (t.Genres.Count > 0) r.Add("genres", string.Join(", ", t.Genres.Select(g => g.Name))); break;
                    case 'i': if (t.Disc > 0) r.Add("disc", t.Disc); break;
                    case 'j': r.Add("coverart", a != null && a.HasArtwork ? 1 : 0); break;
                    case 'J': if (a != null && a.HasArtwork) r.Add("artwork_track_id", a.Artwork); break;
                    case 'l': if (a != null) r.Add("album", a.Title); break;
                    case 'n': r.Add("modtime", t.Timestamp); break;
                    case 'o': r.Add("type", t.Remote ? "mp3 radio" : t.ContentType); break;
                    case 'p': if (t.Genres.Count > 0) r.Add("genre_id", t.Genres[0].Id); break;
                    case 'P': if (t.Genres.Count > 0) r.Add("genre_ids", string.Join(",", t.Genres.Select(g => g.Id))); break;
                    // The suffix is always "CBR", whatever the file's encoding. The real server
                    // can report VBR.
                    case 'r': if (t.Bitrate > 0) r.Add("bitrate", (t.Bitrate / 1000) + "kbps CBR"); break;
                    case 'R': if (Lib.Rating(t) > 0) r.Add("rating", Lib.Rating(t)); break;
                    case 's': if (t.Artist != null) r.Add("artist_id", t.Artist.Id); break;
                    case 'S': if (t.Artist != null) r.Add("artist_ids", t.Artist.Id); break;
                    case 't': if (t.TrackNum > 0) r.Add("tracknum", t.TrackNum); break;
                    case 'T': if (t.SampleRate > 0) r.Add("samplerate", t.SampleRate); break;
                    case 'u': r.Add("url", t.Url); break;
                    case 'x': r.Add("remote", t.Remote ? 1 : 0); break;
                    case 'y': if (t.Year > 0 || (a != null && a.Year > 0)) r.Add("year", t.Year > 0 ? t.Year : a.Year); break;
                }
            }
        }

        // ---------------------------------------------------------------- playlist

        void Playlist(Request r)
        {
            var p = r.Player;
            var pb = p.Pb;
            string sub = r.Arg(1).ToLowerInvariant();
            string a2 = r.Arg(2);
            int n;
            switch (sub)
            {
                case "tracks": r.Answer(pb.Queue.Count); break;
                case "name": r.Answer(pb.Name); break;
                case "shuffle":
                    if (a2 == "?") r.Answer(pb.Shuffle);
                    else ChangeShuffle(r, r.Args.Count > 2 ? (int.TryParse(a2, out n) ? n : 0) : (pb.Shuffle == 0 ? 1 : 0));
                    break;
                case "repeat":
                    if (a2 == "?") r.Answer(pb.Repeat);
                    else ChangeRepeat(r, r.Args.Count > 2 ? (int.TryParse(a2, out n) ? n : 0) : (pb.Repeat + 1) % 3);
                    break;
                case "index":
                case "jump":
                    if (a2 == "?") { r.Answer(pb.Index); break; }
                    if (!int.TryParse(a2, NumberStyles.AllowLeadingSign, Inv, out n)) break;
                    if (a2.StartsWith("+") || a2.StartsWith("-")) n += pb.Index;
                    if (pb.Queue.Count == 0) break;
                    if (n >= pb.Queue.Count) n = pb.Repeat == 2 ? 0 : pb.Queue.Count - 1;
                    if (n < 0) n = 0;
                    PowerOn(r);
                    pb.Jump(n);
                    r.Notify(p, "playlist", "jump", n);
                    NewSong(r);
                    break;
                case "delete":
                    if (int.TryParse(a2, out n))
                    {
                        int before = pb.Index;
                        var cur = pb.Current;
                        if (pb.Delete(n))
                        {
                            r.Notify(p, "playlist", "delete", n);
                            if (n == before && cur != null && pb.Current != null && pb.Mode != "stop") NewSong(r);
                        }
                    }
                    break;
                case "deleteitem":
                    {
                        var del = ResolveItem(a2);
                        for (int i = pb.Queue.Count - 1; i >= 0; i--)
                            if (del.Contains(pb.Queue[i].Track)) pb.Delete(i);
                        r.Notify(p, "playlist", "delete");
                    }
                    break;
                case "move":
                    int to;
                    if (int.TryParse(a2, out n) && int.TryParse(r.Arg(3), out to) && pb.Move(n, to))
                        r.Notify(p, "playlist", "move", n, to);
                    break;
                case "clear":
                    pb.Clear();
                    r.Notify(p, "playlist", "clear");
                    break;
                case "play":
                case "load":
                case "add":
                case "append":
                case "insert":
                case "insertlist":
                    {
                        var tracks = ResolveItem(a2);
                        var pl = Lib.FindPlaylist(a2);
                        Queue(r, sub, tracks, pl != null ? pl.Name : r.Tag("title") ?? "");
                    }
                    break;
                case "loadtracks":
                case "playtracks":
                case "addtracks":
                case "inserttracks":
                    Queue(r, sub.Replace("tracks", ""), TracksForQuery(a2), "");
                    break;
                case "save":
                    if (a2.Length > 0)
                    {
                        Lib.SavePlaylist(a2, pb.Queue.Select(e => e.Track).ToList());
                        pb.Name = a2;
                        r.Notify(p, "playlist", "save", a2);
                    }
                    break;
                case "stop": SetMode(r, "stop"); break;
                case "pause": SetMode(r, pb.Mode == "play" ? "pause" : "play"); break;
                case "zap":
                    if (int.TryParse(a2, out n) && pb.Delete(n)) r.Notify(p, "playlist", "delete", n);
                    break;
                case "title":
                case "path":
                case "artist":
                case "album":
                case "genre":
                case "duration":
                    if (int.TryParse(a2, out n) && n >= 0 && n < pb.Queue.Count)
                    {
                        var t = pb.Queue[n].Track;
                        r.Answer(sub == "title" ? t.Title : sub == "path" ? t.Url : sub == "artist" ? (t.Artist != null ? t.Artist.Name : "")
                            : sub == "album" ? (t.Album != null ? t.Album.Title : "") : sub == "genre" ? string.Join(", ", t.Genres.Select(g => g.Name))
                            : Num(t.Secs));
                    }
                    break;
                default:
                    Program.Log("playlist " + sub + " (no action)");
                    break;
            }
        }

        // play/load replace the playlist, add appends, insert goes after the playing track
        public void Queue(Request r, string how, List<Track> tracks, string name)
        {
            var p = r.Player;
            var pb = p.Pb;
            if (how == "play" || how == "load")
            {
                pb.Clear();
                pb.Add(tracks);
                pb.Name = name ?? "";
                r.Notify(p, "playlist", "loadtracks", tracks.Count);
                if (tracks.Count > 0)
                {
                    PowerOn(r);
                    pb.Jump(0);
                    NewSong(r);
                }
                r.Notify(p, "playlist", "load_done");
            }
            else if (how == "add" || how == "append")
            {
                bool wasEmpty = pb.Queue.Count == 0;
                pb.Add(tracks);
                r.Notify(p, "playlist", "addtracks", tracks.Count);
                if (wasEmpty && tracks.Count > 0) { pb.Index = 0; pb.Seek(0); }
            }
            else if (how == "insert" || how == "insertlist")
            {
                bool wasEmpty = pb.Queue.Count == 0;
                pb.Insert(tracks);
                r.Notify(p, "playlist", "inserttracks", tracks.Count);
                if (wasEmpty && tracks.Count > 0) { pb.Index = 0; pb.Seek(0); }
            }
        }

        // playlistcontrol cmd:load|play|add|insert with track_id, album_id (+artist_id), artist_id, genre_id, playlist_id, folder_id, year
        void PlaylistControl(Request r)
        {
            string how = (r.Tag("cmd") ?? "load").ToLowerInvariant();
            IEnumerable<Track> tracks = Lib.AudioTracks;
            string name = "";
            bool any = false;
            if (r.Tag("track_id") != null)
            {
                var ids = r.Tag("track_id").Split(',').Select(s => { int i; return int.TryParse(s, out i) ? i : -1; }).ToList();
                tracks = ids.Where(i => Lib.Tracks.ContainsKey(i)).Select(i => Lib.Tracks[i]);
                any = true;
            }
            if (r.TagInt("album_id") >= 0) { int id = r.TagInt("album_id"); tracks = tracks.Where(t => t.Album != null && t.Album.Id == id); any = true; }
            if (r.TagInt("artist_id") >= 0)
            {
                int id = r.TagInt("artist_id");
                tracks = tracks.Where(t => (t.Artist != null && t.Artist.Id == id) || (t.Album != null && t.Album.Artist != null && t.Album.Artist.Id == id));
                any = true;
            }
            if (r.TagInt("genre_id") >= 0) { int id = r.TagInt("genre_id"); tracks = tracks.Where(t => t.Genres.Any(g => g.Id == id)); any = true; }
            if (r.TagInt("year") >= 0) { int y = r.TagInt("year"); tracks = tracks.Where(t => t.Year == y); any = true; }
            if (r.TagInt("playlist_id") >= 0)
            {
                var pl = Lib.Playlists.FirstOrDefault(x => x.Id == r.TagInt("playlist_id"));
                tracks = pl != null ? pl.Tracks : new List<Track>();
                name = pl != null ? pl.Name : "";
                any = true;
            }
            if (r.TagInt("folder_id") >= 0)
            {
                string dir = Lib.FolderPath(r.TagInt("folder_id"));
                tracks = dir != null ? Lib.TracksForPath(dir) : new List<Track>();
                any = true;
            }
            if (!any) return;
            var list = tracks.ToList();
            if (r.Tag("track_id") == null && r.TagInt("playlist_id") < 0 && r.TagInt("folder_id") < 0)
                list = list.OrderBy(t => t.Album != null ? t.Album.Title : "").ThenBy(t => t.Disc).ThenBy(t => t.TrackNum).ToList();
            r.Add("count", list.Count);
            Queue(r, how, list, name);
        }

        // an item of "playlist play <item>": a saved playlist's name or url, a file url or path, a db: search, a stream url
        public List<Track> ResolveItem(string item)
        {
            if (string.IsNullOrEmpty(item)) return new List<Track>();
            if (item.StartsWith("db:")) return TracksForQuery(item.Substring(3));
            if (item.StartsWith("http://") || item.StartsWith("https://")) return new List<Track> { RemoteTrack(item, item) };
            return Lib.TracksForPath(item);
        }

        // "album.titlesearch=X", "contributor.namesearch=X", "genre.namesearch=X", "track.titlesearch=X", "album.id=N" ...
        public List<Track> TracksForQuery(string query)
        {
            var result = new List<Track>();
            foreach (string term in query.Split('&'))
            {
                int eq = term.IndexOf('=');
                if (eq < 0) continue;
                string key = term.Substring(0, eq).ToLowerInvariant();
                string val = Request.Dec(term.Substring(eq + 1));
                Func<string, bool> match = s => s != null && string.Equals(s, val, StringComparison.OrdinalIgnoreCase);
                IEnumerable<Track> src = result.Count > 0 ? result : Lib.AudioTracks;
                switch (key)
                {
                    case "album.titlesearch": result = src.Where(t => t.Album != null && match(t.Album.Title)).ToList(); break;
                    case "album.id": result = src.Where(t => t.Album != null && t.Album.Id.ToString() == val).ToList(); break;
                    case "contributor.namesearch": result = src.Where(t => t.Artist != null && match(t.Artist.Name)).ToList(); break;
                    case "contributor.id": result = src.Where(t => t.Artist != null && t.Artist.Id.ToString() == val).ToList(); break;
                    case "genre.namesearch": result = src.Where(t => t.Genres.Any(g => match(g.Name))).ToList(); break;
                    case "genre.id": result = src.Where(t => t.Genres.Any(g => g.Id.ToString() == val)).ToList(); break;
                    case "track.titlesearch": result = src.Where(t => match(t.Title)).ToList(); break;
                    case "track.id": result = src.Where(t => t.Id.ToString() == val).ToList(); break;
                    case "year.id": result = src.Where(t => t.Year.ToString() == val).ToList(); break;
                }
            }
            return result.OrderBy(t => t.Album != null ? t.Album.Title : "").ThenBy(t => t.Disc).ThenBy(t => t.TrackNum).ToList();
        }

        int m_nextRemoteId = -1;
        public Track RemoteTrack(string url, string title)
        {
            var t = Lib.Tracks.Values.FirstOrDefault(x => x.Remote && x.Url == url);
            if (t != null) return t;
            t = new Track { Id = m_nextRemoteId--, Url = url, Title = title, Remote = true, ContentType = "mp3", Bitrate = 128000 };
            Lib.Tracks[t.Id] = t;
            return t;
        }

        // ---------------------------------------------------------------- sync, TrackStat

        void Sync(Request r)
        {
            var p = r.Player;
            string a = r.Arg(1);
            if (a == "?")
            {
                var others = Players.Where(x => x != p && x.Pb == p.Pb).Select(x => x.Id).ToList();
                r.Answer(others.Count == 0 ? "-" : string.Join(",", others));
            }
            else if (a == "-")
            {
                if (Players.Count(x => x.Pb == p.Pb) > 1)
                {
                    var old = p.Pb;
                    p.Pb = new Playback { Shuffle = 0, Repeat = old.Repeat };
                    p.Pb.Add(old.Queue.Select(e => e.Track));
                    p.Pb.Index = old.Index;
                }
                r.Notify(p, "sync", "-");
            }
            else
            {
                var other = FindPlayer(a);
                if (other == null || other == p) return;
                other.Pb = p.Pb;   // the other player joins this one's group
                r.Notify(p, "sync", other.Id);
            }
        }

        void TrackStat(Request r)
        {
            string what = r.Arg(1);
            int id;
            if (!int.TryParse(r.Arg(2), out id)) return;
            if (what == "getrating")
            {
                int pct = Lib.Ratings.ContainsKey(id) ? Lib.Ratings[id] : 0;
                r.Add("rating", (pct + 10) / 20);
                r.Add("ratingpercentage", pct);
            }
            else if (what == "setrating")
            {
                string v = r.Arg(3);
                int n;
                bool percent = v.EndsWith("%");
                if (!int.TryParse(v.TrimEnd('%'), out n)) return;
                int pct = Math.Max(0, Math.Min(100, percent ? n : n * 20));
                Lib.SetRating(id, pct);
                Track t;
                Lib.Tracks.TryGetValue(id, out t);
                r.Notify(r.Player, "trackstat", "changedrating", t != null ? t.Url : "", id, (pct + 10) / 20, pct);
            }
        }
    }
}

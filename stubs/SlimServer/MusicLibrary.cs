// Stand-in for the Squeezebox server (SqueezeCenter/LMS): its music library. The library lives in a SQLite
// database in the server's own schema, created at start from library.sql; the CLI and HTTP answer from it.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;

namespace SlimServer
{
    class Contributor { public int Id; public string Name, NameSort; }
    class Genre { public int Id; public string Name; }

    class Album
    {
        public int Id, Year;
        public string Title, Artwork, Dir;
        public Contributor Artist;
        public bool Compilation;
        public List<Track> Tracks = new List<Track>();
        public string CoverFile { get { string f = Dir == null ? null : Path.Combine(Dir, "cover.jpg"); return f != null && File.Exists(f) ? f : null; } }
        // the database's word: the scanner found artwork for this album
        public bool HasArtwork { get { return !string.IsNullOrEmpty(Artwork) && CoverFile != null; } }
        public long Added { get { return Tracks.Count == 0 ? 0 : Tracks.Max(t => t.Timestamp); } }
    }

    class Track
    {
        public int Id, TrackNum, Disc, Year, Bitrate, SampleRate;
        public string Url, Title, ContentType, LocalPath;
        public double Secs;
        public long Timestamp;
        public bool Remote;
        public Album Album;
        public Contributor Artist;
        public List<Genre> Genres = new List<Genre>();
    }

    class SavedPlaylist { public int Id; public string Name, Url, LocalPath; public List<Track> Tracks = new List<Track>(); }

    class MusicLibrary
    {
        public string MusicRoot, DbFile, PlaylistDir;
        public SortedDictionary<int, Track> Tracks = new SortedDictionary<int, Track>();
        public SortedDictionary<int, Album> Albums = new SortedDictionary<int, Album>();
        public SortedDictionary<int, Contributor> Contributors = new SortedDictionary<int, Contributor>();
        public SortedDictionary<int, Genre> Genres = new SortedDictionary<int, Genre>();
        public List<SavedPlaylist> Playlists = new List<SavedPlaylist>();
        public Dictionary<int, int> Ratings = new Dictionary<int, int>();   // track id -> TrackStat rating 0..100
        public long LastRescan;
        readonly Dictionary<string, int> m_folderIds = new Dictionary<string, int>();
        readonly Dictionary<int, string> m_folderPaths = new Dictionary<int, string>();

        public static string ConnectionString(string file) { return "Data Source=" + file + ";Version=3;"; }

        // builds the database file from the seed, naming the tracks by the real music root
        public static MusicLibrary Create(string seedFile, string dbFile, string musicRoot, string playlistDir)
        {
            string root = Path.GetFullPath(musicRoot).TrimEnd('/');
            // The library is filled from the seed SQL with the music root put in, not by reading
            // the audio files, whereas the Squeezebox server builds its database by scanning the
            // tags of the files under the music folder.
            string sql = File.ReadAllText(seedFile).Replace("@MUSICROOT@", UrlPath(root));
            foreach (string f in new[] { dbFile, dbFile + "-wal", dbFile + "-shm", dbFile + "-journal" })
                if (File.Exists(f)) File.Delete(f);
            using (var c = new SQLiteConnection(ConnectionString(dbFile)))
            {
                c.Open();
                using (var cmd = c.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteNonQuery(); }
            }
            var lib = new MusicLibrary { MusicRoot = root, DbFile = dbFile, PlaylistDir = playlistDir };
            lib.Load();
            return lib;
        }

        // percent-encodes each segment of an absolute path, as the server writes file URLs
        public static string UrlPath(string path)
        {
            return string.Join("/", path.Split('/').Select(Uri.EscapeDataString));
        }

        public static string PathFromUrl(string url)
        {
            if (url == null || !url.StartsWith("file://")) return null;
            return Uri.UnescapeDataString(url.Substring("file://".Length));
        }

        public void Load()
        {
            Tracks.Clear(); Albums.Clear(); Contributors.Clear(); Genres.Clear(); Playlists.Clear(); Ratings.Clear();
            using (var c = new SQLiteConnection(ConnectionString(DbFile)))
            {
                c.Open();
                Query(c, "SELECT id,name,namesort FROM contributors", r => Contributors[I(r[0])] = new Contributor { Id = I(r[0]), Name = S(r[1]), NameSort = S(r[2]) });
                Query(c, "SELECT id,name FROM genres", r => Genres[I(r[0])] = new Genre { Id = I(r[0]), Name = S(r[1]) });
                var albumCounts = new Dictionary<int, int>();
                Query(c, "SELECT album, COUNT(DISTINCT contributor) FROM contributor_album WHERE role = 1 GROUP BY album", r => albumCounts[I(r[0])] = I(r[1]));
                Query(c, "SELECT id,title,contributor,compilation,year,artwork FROM albums", r =>
                {
                    var a = new Album { Id = I(r[0]), Title = S(r[1]), Year = I(r[4]), Artwork = S(r[5]) };
                    Contributors.TryGetValue(I(r[2]), out a.Artist);
                    int n;
                    a.Compilation = r[3] is DBNull ? albumCounts.TryGetValue(a.Id, out n) && n > 1 : I(r[3]) != 0;
                    Albums[a.Id] = a;
                });
                var playlists = new Dictionary<int, SavedPlaylist>();
                Query(c, "SELECT id,url,title,album,primary_artist,tracknum,content_type,timestamp,secs,disc,bitrate,samplerate,year,audio,remote FROM tracks", r =>
                {
                    if (I(r[13]) == 0)
                    {
                        var pl = new SavedPlaylist { Id = I(r[0]), Url = S(r[1]), Name = S(r[2]) };
                        pl.LocalPath = PathFromUrl(pl.Url);
                        playlists[pl.Id] = pl;
                        Playlists.Add(pl);
                        return;
                    }
                    var t = new Track
                    {
                        Id = I(r[0]), Url = S(r[1]), Title = S(r[2]), TrackNum = I(r[5]), ContentType = S(r[6]), Timestamp = I(r[7]),
                        Secs = r[8] is DBNull ? 0 : Convert.ToDouble(r[8]), Disc = I(r[9]), Bitrate = I(r[10]), SampleRate = I(r[11]),
                        Year = I(r[12]), Remote = I(r[14]) != 0
                    };
                    t.LocalPath = PathFromUrl(t.Url);
                    Albums.TryGetValue(I(r[3]), out t.Album);
                    Contributors.TryGetValue(I(r[4]), out t.Artist);
                    Tracks[t.Id] = t;
                });
                Query(c, "SELECT contributor,track FROM contributor_track WHERE role = 1", r =>
                {
                    Track t; Contributor a;
                    if (Tracks.TryGetValue(I(r[1]), out t) && t.Artist == null && Contributors.TryGetValue(I(r[0]), out a)) t.Artist = a;
                });
                Query(c, "SELECT genre,track FROM genre_track", r =>
                {
                    Track t; Genre g;
                    if (Tracks.TryGetValue(I(r[1]), out t) && Genres.TryGetValue(I(r[0]), out g)) t.Genres.Add(g);
                });
                Query(c, "SELECT id,rating FROM tracks_persistent WHERE rating IS NOT NULL", r => Ratings[I(r[0])] = I(r[1]));
                Query(c, "SELECT playlist,track FROM playlist_track ORDER BY playlist,position", r =>
                {
                    SavedPlaylist pl; Track t;
                    if (playlists.TryGetValue(I(r[0]), out pl) && Tracks.TryGetValue(I(r[1]), out t)) pl.Tracks.Add(t);
                });
                Query(c, "SELECT value FROM metainformation WHERE name = 'lastRescanTime'", r => LastRescan = I(r[0]));
            }
            // folder ids in a stable order, as a scan of the music tree would give them
            foreach (string d in Directory.GetDirectories(MusicRoot, "*", SearchOption.AllDirectories).OrderBy(x => x, StringComparer.Ordinal))
                FolderId(d);
            foreach (var t in Tracks.Values.OrderBy(x => x.Disc).ThenBy(x => x.TrackNum))
            {
                if (t.Album == null) continue;
                t.Album.Tracks.Add(t);
                if (t.Album.Dir == null && t.LocalPath != null) t.Album.Dir = Path.GetDirectoryName(t.LocalPath);
            }
        }

        static void Query(SQLiteConnection c, string sql, Action<object[]> row)
        {
            using (var cmd = c.CreateCommand())
            {
                cmd.CommandText = sql;
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                    {
                        var v = new object[r.FieldCount];
                        r.GetValues(v);
                        row(v);
                    }
                }
            }
        }

        public void Execute(string sql, params object[] args)
        {
            using (var c = new SQLiteConnection(ConnectionString(DbFile)))
            {
                c.Open();
                using (var cmd = c.CreateCommand())
                {
                    cmd.CommandText = sql;
                    for (int i = 0; i < args.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, args[i]);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        static int I(object o)
        {
            if (o == null || o is DBNull) return 0;
            if (o is byte[]) o = System.Text.Encoding.UTF8.GetString((byte[])o);
            if (o is bool) return (bool)o ? 1 : 0;
            double d;
            return double.TryParse(Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture), System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out d) ? (int)d : 0;
        }

        static string S(object o)
        {
            if (o == null || o is DBNull) return "";
            if (o is byte[]) return System.Text.Encoding.UTF8.GetString((byte[])o);
            return Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture);
        }

        // ---- lookups used by the CLI ----

        public IEnumerable<Track> AudioTracks { get { return Tracks.Values.Where(t => !t.Remote); } }

        public Album AlbumOf(Track t) { return t == null ? null : t.Album; }

        public string AlbumArtistName(Album a)
        {
            if (a == null) return "";
            if (a.Compilation) return "Various Artists";
            return a.Artist != null ? a.Artist.Name : "";
        }

        public IEnumerable<Contributor> TrackArtists(IEnumerable<Track> tracks)
        {
            return tracks.Where(t => t.Artist != null).Select(t => t.Artist).Distinct().OrderBy(a => a.NameSort ?? a.Name);
        }

        public SavedPlaylist FindPlaylist(string nameOrUrl)
        {
            return Playlists.FirstOrDefault(p => string.Equals(p.Name, nameOrUrl, StringComparison.OrdinalIgnoreCase) || p.Url == nameOrUrl
                || (p.LocalPath != null && p.LocalPath == nameOrUrl));
        }

        // a path or file URL (track, folder, playlist file) to tracks
        public List<Track> TracksForPath(string path)
        {
            if (path.StartsWith("file://")) path = PathFromUrl(path);
            path = path.TrimEnd('/');
            var tr = AudioTracks.FirstOrDefault(t => t.LocalPath == path);
            if (tr != null) return new List<Track> { tr };
            var pl = FindPlaylist(path);
            if (pl != null) return new List<Track>(pl.Tracks);
            if (path.EndsWith(".m3u", StringComparison.OrdinalIgnoreCase) && File.Exists(path))
            {
                string dir = Path.GetDirectoryName(path);
                return File.ReadAllLines(path).Where(l => l.Length > 0 && !l.StartsWith("#"))
                    .Select(l => AudioTracks.FirstOrDefault(t => t.LocalPath == Path.GetFullPath(Path.Combine(dir, l.Trim()))))
                    .Where(t => t != null).ToList();
            }
            return AudioTracks.Where(t => t.LocalPath != null && t.LocalPath.StartsWith(path + "/"))
                .OrderBy(t => t.LocalPath, StringComparer.Ordinal).ToList();
        }

        // the music folder tree, read from disk; folders get ids of their own
        public int FolderId(string dir)
        {
            int id;
            if (!m_folderIds.TryGetValue(dir, out id))
            {
                id = 10000 + m_folderIds.Count;
                m_folderIds[dir] = id;
                m_folderPaths[id] = dir;
            }
            return id;
        }

        public string FolderPath(int id)
        {
            string p;
            return m_folderPaths.TryGetValue(id, out p) ? p : null;
        }

        public SavedPlaylist SavePlaylist(string name, List<Track> tracks)
        {
            Directory.CreateDirectory(PlaylistDir);
            string file = Path.Combine(PlaylistDir, name + ".m3u");
            File.WriteAllLines(file, new[] { "#CURTRACK 0", "#EXTM3U" }.Concat(tracks.Select(t => t.LocalPath ?? t.Url)));
            var pl = FindPlaylist(name);
            if (pl == null)
            {
                int id = Math.Max(100, Tracks.Keys.Concat(Playlists.Select(p => p.Id)).DefaultIfEmpty(0).Max()) + 1;
                pl = new SavedPlaylist { Id = id, Name = name };
                Playlists.Add(pl);
                Execute("INSERT INTO tracks (id,url,title,titlesort,content_type,timestamp,audio,remote,lossless) VALUES (@p0,@p1,@p2,@p3,'ssp',@p4,0,0,0)",
                    id, "", name, name.ToUpperInvariant(), DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            }
            pl.LocalPath = file;
            pl.Url = "file://" + UrlPath(file);
            pl.Tracks = new List<Track>(tracks.Where(t => !t.Remote));
            Execute("UPDATE tracks SET url = @p0 WHERE id = @p1", pl.Url, pl.Id);
            Execute("DELETE FROM playlist_track WHERE playlist = @p0", pl.Id);
            for (int i = 0; i < pl.Tracks.Count; i++)
                Execute("INSERT INTO playlist_track (id,position,playlist,track) VALUES ((SELECT IFNULL(MAX(id),0)+1 FROM playlist_track),@p0,@p1,@p2)", i, pl.Id, pl.Tracks[i].Id);
            return pl;
        }

        public void SetRating(int trackId, int percent)
        {
            Ratings[trackId] = percent;
            Track t;
            Tracks.TryGetValue(trackId, out t);
            Execute("DELETE FROM tracks_persistent WHERE id = @p0", trackId);
            Execute("INSERT INTO tracks_persistent (id,url,rating,playcount) VALUES (@p0,@p1,@p2,0)", trackId, t != null ? t.Url : "", percent);
        }

        public int Rating(Track t)
        {
            int r;
            return t != null && Ratings.TryGetValue(t.Id, out r) ? r : 0;
        }

        // a finished rescan: the database says when
        public void MarkRescanned()
        {
            // A rescan in the Squeezebox server reads the music folders again and records added,
            // changed or removed files. Here only lastRescanTime is stamped and the database
            // reread, so files changed on disk are not picked up. Ratings held in memory are put
            // back after the reload.
            LastRescan = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Execute("UPDATE metainformation SET value = @p0 WHERE name = 'lastRescanTime'", LastRescan.ToString());
            var ratings = new Dictionary<int, int>(Ratings);
            Load();
            foreach (var kv in ratings) Ratings[kv.Key] = kv.Value;
        }
    }
}

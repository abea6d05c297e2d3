// Stand-in for the Squeezebox server (SqueezeCenter/LMS): the browse commands (artists, albums, titles, genres,
// years, playlists, musicfolder), favourites with folders, radio/app menus (XMLBrowser-style), and the plugin
// commands Moose uses: DynamicPlaylist, CustomBrowse, RandomPlay and MusicIP mixes (computed from the library).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SlimServer
{
    // a favourite or a radio/app menu entry; folders have Items
    class MenuItem
    {
        public string Name, Url, Type = "audio", Description;
        public List<MenuItem> Items;
        public MenuItem(string name, string url) { Name = name; Url = url; }
        public MenuItem(string name, params MenuItem[] items) { Name = name; Type = "link"; Items = items.ToList(); }
    }

    class Site { public string Cmd, Name, Kind, CacheId; public MenuItem Root; }

    partial class Commands
    {
        public MenuItem Favourites = new MenuItem("Favorites");
        public List<Site> Sites = new List<Site>();

        /// <summary>
        /// Favourites and the radio, app and RSS menus start here as fixed sample entries. The
        /// server instead loads favourites from its saved favourites file and gets these menus from
        /// its plugins and online services.
        /// </summary>
        public void SetUpMenus()
        {
            Favourites.Items.Add(new MenuItem("Northern Lights (Amber Lane)", "db:album.titlesearch=NORTHERN%20LIGHTS"));
            var cafe = Lib.AudioTracks.FirstOrDefault(t => t.Title == "Café Noir");
            if (cafe != null) Favourites.Items.Add(new MenuItem("Café Noir", cafe.Url));
            Favourites.Items.Add(new MenuItem("Moose FM", "http://moosefm.example.invalid/stream.mp3"));
            var evening = Lib.Playlists.Select(p => p.Tracks).FirstOrDefault() ?? new List<Track>();
            Favourites.Items.Add(new MenuItem("Evening picks", evening.Take(2).Select(t => new MenuItem(t.Title, t.Url)).ToArray()));
            Favourites.Items.Add(new MenuItem("Sigrún Ólafsdóttir", "db:contributor.namesearch=SIGR%C3%9AN%20%C3%93LAFSD%C3%93TTIR"));

            Sites.Add(new Site
            {
                Cmd = "picks", Name = "Staff Picks", Kind = "radios", CacheId = "5f0c2a91",
                Root = new MenuItem("Staff Picks",
                    new MenuItem("Jazz", new MenuItem("Night Owl Jazz", "http://nightowl.example.invalid/jazz.mp3"),
                                         new MenuItem("Blue Room Radio", "http://blueroom.example.invalid/live.mp3")),
                    new MenuItem("Rock", new MenuItem("Harbour Rock FM", "http://harbourrock.example.invalid/128.mp3")),
                    new MenuItem("Moose FM", "http://moosefm.example.invalid/stream.mp3"))
            });
            Sites.Add(new Site
            {
                Cmd = "podcast", Name = "Podcasts", Kind = "apps", CacheId = "9b7e11d4",
                Root = new MenuItem("Podcasts",
                    new MenuItem("Moose Talk", new MenuItem("Episode 2: Covers", "http://podcasts.example.invalid/moose-2.mp3"),
                                               new MenuItem("Episode 1: Hello", "http://podcasts.example.invalid/moose-1.mp3")))
            });
            var rss = new MenuItem("RSS News",
                new MenuItem("Moose release notes", new MenuItem("Moose 0.76a", "http://news.example.invalid/moose-076a") { Description = "Covers, toasts and a tree view." }));
            rss.Items[0].Items[0].Type = "link";
            Sites.Add(new Site { Cmd = "rss", Name = "RSS News", Kind = "", CacheId = "c41d7f08", Root = rss });
        }

        bool BrowseCommand(Request r, string cmd)
        {
            if (r.Player != null)
            {
                switch (cmd)
                {
                    case "favorites":
                        if (r.Arg(1) == "playlist") { FavouritesPlay(r); return true; }
                        break;
                    case "dynamicplaylist": DynamicPlaylist(r); return true;
                    case "custombrowse": CustomBrowse(r); return true;
                    case "randomplay": RandomPlay(r); return true;
                    case "musicip": MusicIP(r); return true;
                }
            }
            var site = Sites.FirstOrDefault(s => s.Cmd == cmd);
            if (site != null) { SiteCommand(r, site); return true; }
            switch (cmd)
            {
                case "artists": Artists(r); return true;
                case "albums": Albums(r); return true;
                case "titles": case "songs": case "tracks": Titles(r); return true;
                case "genres": Genres(r); return true;
                case "years": Years(r); return true;
                case "playlists": Playlists(r); return true;
                case "favorites": FavouritesCommand(r); return true;
                case "musicfolder": MusicFolder(r); return true;
                case "radios": case "music_services": case "apps": SiteList(r, cmd); return true;
            }
            return false;
        }

        // start and count of "<cmd> <start> <count>"; the positional after the command words
        static void Range(Request r, int first, out int start, out int count)
        {
            if (!int.TryParse(r.P(first), out start)) start = 0;
            if (!int.TryParse(r.P(first + 1), out count)) count = 100000;
        }

        IEnumerable<Track> Filter(Request r, IEnumerable<Track> tracks)
        {
            int genre = r.TagInt("genre_id"), artist = r.TagInt("artist_id"), album = r.TagInt("album_id"), year = r.TagInt("year"), track = r.TagInt("track_id");
            if (genre >= 0) tracks = tracks.Where(t => t.Genres.Any(g => g.Id == genre));
            if (artist >= 0) tracks = tracks.Where(t => t.Artist != null && t.Artist.Id == artist);
            if (album >= 0) tracks = tracks.Where(t => t.Album != null && t.Album.Id == album);
            if (year >= 0) tracks = tracks.Where(t => t.Year == year);
            if (track >= 0) tracks = tracks.Where(t => t.Id == track);
            if (r.Tag("compilation") != null) { bool c = r.Tag("compilation") == "1"; tracks = tracks.Where(t => t.Album != null && t.Album.Compilation == c); }
            return tracks;
        }

        static bool Search(Request r, string s)
        {
            string q = r.Tag("search");
            return string.IsNullOrEmpty(q) || (s ?? "").IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        void Artists(Request r)
        {
            Range(r, 1, out int start, out int count);
            var list = Lib.TrackArtists(Filter(r, Lib.AudioTracks)).Where(a => Search(r, a.Name)).ToList();
            r.Add("count", list.Count);
            foreach (var a in list.Skip(start).Take(count)) { r.Add("id", a.Id); r.Add("artist", a.Name); }
        }

        void Albums(Request r)
        {
            Range(r, 1, out int start, out int count);
            string tags = r.Tag("tags") ?? "l";
            var albums = Filter(r, Lib.AudioTracks).Where(t => t.Album != null).Select(t => t.Album).Distinct().Where(a => Search(r, a.Title));
            string sort = r.Tag("sort") ?? "album";
            if (sort == "new") albums = albums.OrderByDescending(a => a.Added);
            else if (sort == "artistalbum") albums = albums.OrderBy(a => Lib.AlbumArtistName(a)).ThenBy(a => a.Title);
            else if (sort == "yearalbum") albums = albums.OrderBy(a => a.Year).ThenBy(a => a.Title);
            else albums = albums.OrderBy(a => a.Title, StringComparer.OrdinalIgnoreCase);
            var list = albums.ToList();
            r.Add("count", list.Count);
            foreach (var a in list.Skip(start).Take(count))
            {
                r.Add("id", a.Id);
                foreach (char c in tags)
                {
                    switch (c)
                    {
                        case 'l': r.Add("album", a.Title); break;
                        case 'y': r.Add("year", a.Year); break;
                        case 'j': if (a.HasArtwork) r.Add("artwork_track_id", a.Artwork); break;
                        case 'a': r.Add("artist", Lib.AlbumArtistName(a)); break;
                        case 'S': if (a.Artist != null && !a.Compilation) r.Add("artist_id", a.Artist.Id); break;
                        case 'C': r.Add("compilation", a.Compilation ? 1 : 0); break;
                        // Always 0 here, whereas the server reports the album's stored replay
                        // gain.
                        case 'X': r.Add("album_replay_gain", 0); break;
                    }
                }
            }
        }

        void Titles(Request r)
        {
            Range(r, 1, out int start, out int count);
            string tags = r.Tag("tags") ?? "gald";
            var tracks = Filter(r, Lib.AudioTracks).Where(t => Search(r, t.Title));
            string sort = r.Tag("sort") ?? "title";
            tracks = sort == "tracknum" ? tracks.OrderBy(t => t.Disc).ThenBy(t => t.TrackNum) : tracks.OrderBy(t => t.Title, StringComparer.OrdinalIgnoreCase);
            var list = tracks.ToList();
            r.Add("count", list.Count);
            foreach (var t in list.Skip(start).Take(count)) TrackTags(r, t, tags);
        }

        void Genres(Request r)
        {
            Range(r, 1, out int start, out int count);
            var list = Filter(r, Lib.AudioTracks).SelectMany(t => t.Genres).Distinct().Where(g => Search(r, g.Name)).OrderBy(g => g.Name).ToList();
            r.Add("count", list.Count);
            foreach (var g in list.Skip(start).Take(count)) { r.Add("id", g.Id); r.Add("genre", g.Name); }
        }

        void Years(Request r)
        {
            Range(r, 1, out int start, out int count);
            var list = Filter(r, Lib.AudioTracks).Select(t => t.Year).Where(y => y > 0).Distinct().OrderByDescending(y => y).ToList();
            r.Add("count", list.Count);
            foreach (var y in list.Skip(start).Take(count)) r.Add("year", y);
        }

        void Playlists(Request r)
        {
            string tags;
            if (r.Arg(1) == "tracks")
            {
                Range(r, 2, out int s, out int c);
                tags = r.Tag("tags") ?? "gald";
                var pl = Lib.Playlists.FirstOrDefault(x => x.Id == r.TagInt("playlist_id"));
                var tracks = pl != null ? pl.Tracks : new List<Track>();
                r.Add("count", tracks.Count);
                for (int i = s; i < tracks.Count && i < s + c; i++) { r.Add("playlist index", i); TrackTags(r, tracks[i], tags); }
                return;
            }
            Range(r, 1, out int start, out int count);
            tags = r.Tag("tags") ?? "";
            var list = Lib.Playlists.Where(p => Search(r, p.Name)).OrderBy(p => p.Name).ToList();
            r.Add("count", list.Count);
            foreach (var p in list.Skip(start).Take(count))
            {
                r.Add("id", p.Id);
                r.Add("playlist", p.Name);
                if (tags.Contains("u")) r.Add("url", p.Url);
            }
        }

        // musicfolder <start> <count> [folder_id:N]: the folders, tracks and playlists of the real music tree
        void MusicFolder(Request r)
        {
            Range(r, 1, out int start, out int count);
            string dir = r.TagInt("folder_id") >= 0 ? Lib.FolderPath(r.TagInt("folder_id")) : Lib.MusicRoot;
            var items = new List<Tuple<int, string, string>>();
            if (dir != null && Directory.Exists(dir))
            {
                foreach (string d in Directory.GetDirectories(dir).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
                    items.Add(Tuple.Create(Lib.FolderId(d), Path.GetFileName(d), "folder"));
                foreach (string f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.OrdinalIgnoreCase))
                {
                    var t = Lib.AudioTracks.FirstOrDefault(x => x.LocalPath == f);
                    var pl = Lib.Playlists.FirstOrDefault(x => x.LocalPath == f);
                    if (t != null) items.Add(Tuple.Create(t.Id, Path.GetFileName(f), "track"));
                    else if (pl != null) items.Add(Tuple.Create(pl.Id, Path.GetFileName(f), "playlist"));
                }
            }
            r.Add("count", items.Count);
            foreach (var i in items.Skip(start).Take(count)) { r.Add("id", i.Item1); r.Add("filename", i.Item2); r.Add("type", i.Item3); }
        }

        // ---------------------------------------------------------------- favourites

        // "0", "2.1" (or with a leading cache id "5f0c2a91.2.1"): the path of indexes into a menu
        static List<int> ItemPath(string id)
        {
            var path = new List<int>();
            if (string.IsNullOrEmpty(id)) return path;
            var parts = id.Split('.').ToList();
            int n;
            if (parts.Count > 0 && !int.TryParse(parts[0], out n)) parts.RemoveAt(0);
            foreach (string s in parts) { if (!int.TryParse(s, out n)) return null; path.Add(n); }
            return path;
        }

        static MenuItem Walk(MenuItem root, List<int> path)
        {
            var m = root;
            foreach (int i in path ?? new List<int>())
            {
                if (m.Items == null || i < 0 || i >= m.Items.Count) return null;
                m = m.Items[i];
            }
            return m;
        }

        // the items of a menu: "title" then "count" then for each: id name type url isaudio hasitems
        void MenuItems(Request r, MenuItem root, string cacheId)
        {
            Range(r, r.Arg(1) == "items" ? 2 : 1, out int start, out int count);
            string itemId = r.Tag("item_id");
            var path = ItemPath(itemId);
            var menu = Walk(root, path);
            if (menu == null || menu.Items == null) { r.Add("count", 0); return; }
            r.Add("title", menu.Name);
            r.Add("count", menu.Items.Count);
            string prefix = (cacheId != null ? cacheId + "." : "") + (path.Count > 0 ? string.Join(".", path) + "." : "");
            for (int i = start; i < menu.Items.Count && i < start + count; i++)
            {
                var m = menu.Items[i];
                r.Add("id", prefix + i);
                r.Add("name", m.Name);
                r.Add("type", m.Items != null ? "link" : m.Type);
                if (m.Url != null && r.Tag("want_url") == "1") r.Add("url", m.Url);
                if (m.Description != null) r.Add("description", m.Description);
                if (m.Url != null && m.Type == "link") r.Add("link", m.Url);
                r.Add("isaudio", m.Items == null && m.Type == "audio" ? 1 : 0);
                r.Add("hasitems", m.Items != null ? 1 : 0);
            }
        }

        void FavouritesCommand(Request r)
        {
            string sub = r.Arg(1);
            var path = ItemPath(r.Tag("item_id"));
            int n;
            switch (sub)
            {
                case "items":
                    MenuItems(r, Favourites, null);
                    return;
                case "exists":
                    {
                        string url = r.Arg(2);
                        int idx = Favourites.Items.FindIndex(m => m.Url == url);
                        r.Add("exists", idx >= 0 ? 1 : 0);
                        if (idx >= 0) r.Add("index", idx);
                    }
                    return;
                case "add":
                case "addlevel":
                    {
                        string url = r.Tag("url"), title = r.Tag("title");
                        if (sub == "add" && url == null) { url = r.P(2); title = r.P(3); }   // older form: favorites add <url> <title>
                        if (string.IsNullOrEmpty(title)) title = url ?? "new";
                        var item = sub == "addlevel" ? new MenuItem(title) : new MenuItem(title, url);
                        if (sub == "addlevel") item.Items = new List<MenuItem>();
                        MenuItem parent; int at;
                        if (path != null && path.Count > 0) { parent = Walk(Favourites, path.Take(path.Count - 1).ToList()); at = path.Last(); }
                        else { parent = Favourites; at = Favourites.Items.Count; }
                        if (parent == null || parent.Items == null) return;
                        parent.Items.Insert(Math.Max(0, Math.Min(at, parent.Items.Count)), item);
                        r.Add("count", parent.Items.Count);
                        r.Notify(null, "favorites", "changed");
                    }
                    return;
                case "delete":
                    if (path == null || path.Count == 0) { if (int.TryParse(r.P(2), out n)) path = new List<int> { n }; else return; }
                    {
                        var parent = Walk(Favourites, path.Take(path.Count - 1).ToList());
                        if (parent != null && parent.Items != null && path.Last() < parent.Items.Count) parent.Items.RemoveAt(path.Last());
                        r.Notify(null, "favorites", "changed");
                    }
                    return;
                case "rename":
                    {
                        var m = Walk(Favourites, path);
                        if (m != null && path.Count > 0 && r.Tag("title") != null) { m.Name = r.Tag("title"); r.Notify(null, "favorites", "changed"); }
                    }
                    return;
                case "move":
                    {
                        var from = ItemPath(r.Tag("from_id"));
                        var to = ItemPath(r.Tag("to_id"));
                        if (from == null && int.TryParse(r.P(2), out n)) from = new List<int> { n };   // older form: favorites move <from> <to>
                        if (to == null && int.TryParse(r.P(3), out n)) to = new List<int> { n };
                        if (from == null || to == null || from.Count == 0 || to.Count == 0) return;
                        var fp = Walk(Favourites, from.Take(from.Count - 1).ToList());
                        var tp = Walk(Favourites, to.Take(to.Count - 1).ToList());
                        if (fp == null || tp == null || fp.Items == null || tp.Items == null || from.Last() >= fp.Items.Count) return;
                        var item = fp.Items[from.Last()];
                        fp.Items.RemoveAt(from.Last());
                        tp.Items.Insert(Math.Max(0, Math.Min(to.Last(), tp.Items.Count)), item);
                        r.Notify(null, "favorites", "changed");
                    }
                    return;
            }
            // older form: favorites <start> <count> -> id title url at the top level
            Range(r, 1, out int start, out int count);
            var items = Favourites.Items.Select((m, i) => Tuple.Create(i, m)).Where(x => x.Item2.Url != null).ToList();
            r.Add("count", items.Count);
            foreach (var x in items.Skip(start).Take(count)) { r.Add("id", x.Item1); r.Add("title", x.Item2.Name); r.Add("url", x.Item2.Url); }
        }

        List<Track> TracksOf(MenuItem m)
        {
            if (m == null) return new List<Track>();
            if (m.Items != null) return m.Items.SelectMany(TracksOf).ToList();
            if (m.Url == null) return new List<Track>();
            if (m.Url.StartsWith("http")) return new List<Track> { RemoteTrack(m.Url, m.Name) };
            return ResolveItem(m.Url);
        }

        // <player> favorites playlist play|add|insert item_id:X
        void FavouritesPlay(Request r)
        {
            var m = Walk(Favourites, ItemPath(r.Tag("item_id")));
            if (m != null) Queue(r, r.Arg(2), TracksOf(m), m.Name);
        }

        // ---------------------------------------------------------------- radios / apps / rss

        void SiteList(Request r, string kind)
        {
            Range(r, 1, out int start, out int count);
            var list = Sites.Where(s => s.Kind == kind).ToList();
            r.Add("count", list.Count);
            foreach (var s in list.Skip(start).Take(count))
            {
                r.Add("icon", "plugins/" + s.Cmd + "/html/images/icon.png");
                r.Add("cmd", s.Cmd);
                r.Add("name", s.Name);
                r.Add("type", "xmlbrowser");
            }
        }

        // <player> <site> items <start> <count> [item_id:X]; <player> <site> playlist play|add|insert item_id:X
        void SiteCommand(Request r, Site site)
        {
            if (r.Arg(1) == "items") MenuItems(r, site.Root, site.CacheId);
            else if (r.Arg(1) == "playlist" && r.Player != null)
            {
                var m = Walk(site.Root, ItemPath(r.Tag("item_id")));
                if (m != null) Queue(r, r.Arg(2), TracksOf(m), m.Name);
            }
        }

        // ---------------------------------------------------------------- plugins

        static readonly Random s_random = new Random();

        List<Track> Shuffled(IEnumerable<Track> tracks, int max)
        {
            return tracks.OrderBy(t => s_random.Next()).Take(max).ToList();
        }

        // DynamicPlaylist: "dynamicplaylist playlists" and "dynamicplaylist playlist play|add|insert <id>"
        List<Tuple<string, string, Func<List<Track>>>> DynamicPlaylists()
        {
            return new List<Tuple<string, string, Func<List<Track>>>>
            {
                Tuple.Create<string, string, Func<List<Track>>>("dynamicplaylist_standard_random_tracks", "Random Songs", () => Shuffled(Lib.AudioTracks, 10)),
                Tuple.Create<string, string, Func<List<Track>>>("sqlplaylist_top_rated", "Top Rated",
                    () => Lib.AudioTracks.Where(t => Lib.Rating(t) >= 60).OrderByDescending(t => Lib.Rating(t)).ToList()),
                Tuple.Create<string, string, Func<List<Track>>>("sqlplaylist_recently_added", "Recently Added",
                    () => Lib.AudioTracks.OrderByDescending(t => t.Timestamp).Take(10).ToList()),
                Tuple.Create<string, string, Func<List<Track>>>("sqlplaylist_random_jazz", "Random Jazz",
                    () => Shuffled(Lib.AudioTracks.Where(t => t.Genres.Any(g => g.Name == "Jazz")), 10)),
            };
        }

        void DynamicPlaylist(Request r)
        {
            var all = DynamicPlaylists();
            if (r.Arg(1) == "playlists")
            {
                r.Add("count", all.Count);
                foreach (var d in all) { r.Add("playlistid", d.Item1); r.Add("playlistname", d.Item2); r.Add("playlistcategory", "Songs"); }
            }
            else if (r.Arg(1) == "playlist")
            {
                string how = r.Arg(2);
                var d = all.FirstOrDefault(x => x.Item1 == r.Arg(3));
                if (d == null) return;
                Queue(r, how == "play" ? "play" : how, d.Item3(), d.Item2);
            }
        }

        // RandomPlay: randomplay tracks|albums|artists|year
        void RandomPlay(Request r)
        {
            // Each mode queues one batch with "play": ten shuffled tracks, or every track of one
            // randomly chosen album, artist or year. "disable" changes nothing here, whereas the
            // plugin keeps adding tracks as the playlist plays.
            var tracks = Lib.AudioTracks.ToList();
            List<Track> mix;
            switch (r.Arg(1))
            {
                case "albums":
                    mix = tracks.Where(t => t.Album != null).GroupBy(t => t.Album).OrderBy(g => s_random.Next()).First().OrderBy(t => t.TrackNum).ToList();
                    break;
                case "artists":
                    mix = tracks.Where(t => t.Artist != null).GroupBy(t => t.Artist).OrderBy(g => s_random.Next()).First().ToList();
                    break;
                case "year":
                    mix = tracks.GroupBy(t => t.Year).OrderBy(g => s_random.Next()).First().ToList();
                    break;
                case "disable":
                    return;
                default:
                    mix = Shuffled(tracks, 10);
                    break;
            }
            Queue(r, "play", mix, "");
        }

        // CustomBrowse: artist -> album -> track, the levels named in "hierarchy:artist,album"
        static readonly string[] s_levels = { "artist", "album", "track" };

        /// <summary>
        /// The plugin builds its menus from configurable menu definitions, but here the levels are
        /// always artist, album, track. The level shown is picked by how many names "hierarchy"
        /// holds: none gives artists, one gives albums and two give tracks. Three or more give
        /// count 0.
        /// </summary>
        void CustomBrowse(Request r)
        {
            var hierarchy = (r.Tag("hierarchy") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            IEnumerable<Track> tracks = Lib.AudioTracks;
            int artist = r.TagInt("artist"), album = r.TagInt("album"), track = r.TagInt("track");
            if (artist >= 0) tracks = tracks.Where(t => t.Artist != null && t.Artist.Id == artist);
            if (album >= 0) tracks = tracks.Where(t => t.Album != null && t.Album.Id == album);
            if (track >= 0) tracks = tracks.Where(t => t.Id == track);
            if (r.Arg(1) == "browse")
            {
                Range(r, 2, out int start, out int count);
                string level = s_levels[Math.Min(hierarchy.Count, s_levels.Length - 1)];
                if (hierarchy.Count >= s_levels.Length) { r.Add("count", 0); return; }
                var items = new List<Tuple<int, string>>();
                if (level == "artist") items = Lib.TrackArtists(tracks).Select(a => Tuple.Create(a.Id, a.Name)).ToList();
                else if (level == "album") items = tracks.Where(t => t.Album != null).Select(t => t.Album).Distinct().OrderBy(a => a.Title).Select(a => Tuple.Create(a.Id, a.Title)).ToList();
                else items = tracks.OrderBy(t => t.Album != null ? t.Album.Title : "").ThenBy(t => t.TrackNum).Select(t => Tuple.Create(t.Id, t.Title)).ToList();
                r.Add("count", items.Count);
                foreach (var i in items.Skip(start).Take(count))
                {
                    r.Add("level", level);
                    r.Add("itemid", i.Item1);
                    r.Add("itemname", i.Item2);
                    r.Add("itemtype", level);
                    r.Add("itemplayable", 1);
                    r.Add("itemmixable", level == "track" ? 0 : 1);
                }
            }
            else if (r.Arg(1) == "play" || r.Arg(1) == "add" || r.Arg(1) == "insert" || r.Arg(1) == "load")
            {
                var list = tracks.OrderBy(t => t.Album != null ? t.Album.Title : "").ThenBy(t => t.TrackNum).ToList();
                if (hierarchy.Count > 0) Queue(r, r.Arg(1), list, "");
            }
        }

        // MusicIP: "musicip mix song_id|album_id|artist_id|genre_id:N [tags:..]" -> tracks sharing the seed's genres,
        // nearest in year first; "musicip play" / "musicip add" queue the last mix
        void MusicIP(Request r)
        {
            var p = r.Player;
            string sub = r.Arg(1);
            if (sub == "play" || sub == "add" || sub == "insert")
            {
                Queue(r, sub, p.LastMix, "MusicIP Mix");
                return;
            }
            if (sub != "mix") return;
            IEnumerable<Track> seed = Enumerable.Empty<Track>();
            int id;
            if ((id = r.TagInt("song_id")) >= 0) seed = Lib.AudioTracks.Where(t => t.Id == id);
            else if ((id = r.TagInt("album_id")) >= 0) seed = Lib.AudioTracks.Where(t => t.Album != null && t.Album.Id == id);
            else if ((id = r.TagInt("artist_id")) >= 0) seed = Lib.AudioTracks.Where(t => t.Artist != null && t.Artist.Id == id);
            else if ((id = r.TagInt("genre_id")) >= 0) seed = Lib.AudioTracks.Where(t => t.Genres.Any(g => g.Id == id));
            var seedList = seed.ToList();
            var genres = new HashSet<int>(seedList.SelectMany(t => t.Genres).Select(g => g.Id));
            double year = seedList.Count > 0 ? seedList.Average(t => t.Year) : 0;
            // Only tracks that share a genre with the seed qualify. Tracks outside the seed come
            // first, then those nearest the seed's mean year, with ties broken at random, and at
            // most 12 are kept. Seed years 1990 and 2000 average to 1995, so a 1996 track ranks
            // ahead of a 1990 one.
            var mix = Lib.AudioTracks.Where(t => t.Genres.Any(g => genres.Contains(g.Id)))
                .OrderBy(t => seedList.Contains(t) ? 1 : 0).ThenBy(t => Math.Abs(t.Year - year)).ThenBy(t => s_random.Next())
                .Take(12).ToList();
            p.LastMix = mix;
            string tags = r.Tag("tags") ?? "gald";
            r.Add("count", mix.Count);
            foreach (var t in mix) TrackTags(r, t, tags);
        }
    }
}

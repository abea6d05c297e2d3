/*
 * Tests the Library model, the ServerInfo version checks and the Playlist item builder, using only
 * in-memory objects and a scratch folder. The save-and-load test builds a library through the same
 * Add overloads a database scan and a folder scan use. It writes the library to a .moo file and
 * checks that every artist, album, song, genre, playlist and link comes back with its links to its
 * parent. xUnit makes a new instance for each test, so each test gets its own folder from the
 * constructor, and Dispose removes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Moose;
using Xunit;

namespace Moose.Tests
{
    public class ModelTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits with no hyphens, so parallel runs never share a
        /// folder.
        /// </summary>
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "moose-model-" + Guid.NewGuid().ToString("N"));

        public ModelTests()
        {
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so that a locked or already removed folder cannot turn
            // a passing test into a failing one.
            try { Directory.Delete(m_sDir, true); } catch { }
        }

        // A library made the way ScanDB and Scan make one (their AddArtist/AddAlbum/AddSong overloads)
        private static Library BuildScannedLibrary()
        {
            Library lib = new Library();
            // The scan method and rescan time are set only so the load test can check that both
            // survive the file round trip.
            lib.ScanningMethod = Library.ScanMethod.SQLite;
            lib.DBLastRescan = new DateTime(2011, 3, 4, 5, 6, 7);
            DateTime added = new DateTime(2010, 1, 2);

            // database scan: FindArtist first, AddArtist when missing, FindAlbum by id, AddAlbum when missing
            Library.Artist artist = lib.FindArtist("Amber Lane");
            Assert.Null(artist);
            // The arguments are name, empty parent folder, date added, id 7 and sort name; the
            // load test reads back ID 7 and NameSort "Lane, Amber".
            artist = lib.AddArtist("Amber Lane", "", added, 7, "Lane, Amber");
            // Album id 42 is what FindAlbum(42) finds below, and "flc" is the content type the
            // load test expects back.
            Library.Album album = lib.AddAlbum(artist, "Harbour Lights", added, "flc", 2009, 42, "1001", 1);
            // Track 2 is added before track 1, and the load test reads ListSongs[1] as track 1, so
            // songs keep the order they were added in rather than track order.
            lib.AddSong(album, "Low Tide", added, 2, true, "file:///music/Amber%20Lane/Harbour%20Lights/02.flac", 1002, 80, new List<int> { 3 }, 1, "Amber Lane", 201.5f);
            // A rating of -1 and a genre list of {3, 4} are checked after loading; together with
            // the first song's {3}, they give the album's genre list.
            lib.AddSong(album, "First Light", added, 1, true, "file:///music/Amber%20Lane/Harbour%20Lights/01.flac", 1001, -1, new List<int> { 3, 4 }, 1, "Amber Lane feat. Rook", 180f);
            Assert.Same(artist, lib.FindArtist("Amber Lane"));
            Assert.Same(album, artist.FindAlbum(42));
            // An album id the artist does not have gives null, not an exception.
            Assert.Null(artist.FindAlbum(43));
            // The slash matters: GetGenre(3, true) returns only "Folk", the part before it.
            lib.AddGenre("Folk/Acoustic", 3);
            lib.AddGenre("Rock", 4);
            lib.AddPlaylist("Sunday", "file:///music/playlists/Sunday.m3u", 55, added);

            // folder scan: artist folder with its parent, album folder, file names
            Library.Artist folderArtist = lib.AddArtist("Rook", "Collection", added);
            // A folder album has no id, so it can only be found later by name and content type.
            Library.Album folderAlbum = lib.AddAlbum(folderArtist, "Demos", added, "mp3");
            lib.AddSong(folderAlbum, "01 Intro.mp3", added);
            // The key is given in mixed case; the load test reads it as "shortcut to rook.lnk", so
            // the translator stores keys in lower case.
            lib.LinkTranslator.Add("Shortcut to Rook.lnk", @"D:\Music\Rook");
            return lib;
        }

        [Fact]
        public void ScannedLibrarySavesToMooAndLoadsBackWhole()
        {
            string sPath = Path.Combine(m_sDir, "library.moo");
            Assert.True(BuildScannedLibrary().Save(sPath));

            List<int> progress = new List<int>();
            // The test uses the Library that Load returns, not the one it was called on, and the
            // callback collects each progress percentage.
            Library lib = new Library().Load(sPath, delegate(object sender, ProgressChangedEventArgs e) { progress.Add(e.ProgressPercentage); });

            Assert.NotNull(lib);
            // The last progress report must be 100, whatever came before it.
            Assert.Equal(100, progress[progress.Count - 1]);
            Assert.Equal(Library.ScanMethod.SQLite, lib.ScanningMethod);
            Assert.Equal(new DateTime(2011, 3, 4, 5, 6, 7), lib.DBLastRescan);
            Assert.Equal(2, lib.ListArtists.Count);

            Library.Artist artist = lib.FindArtist("Amber Lane");
            Assert.Equal(7, artist.ID);
            Assert.Equal("Lane, Amber", artist.NameSort);
            Library.Album album = artist.FindAlbum(42);
            Assert.Same(artist, album.Artist);
            Assert.Equal("Harbour Lights", album.ToString());
            Assert.Equal(2009, album.Year);
            Assert.Equal("flc", album.ContentType);
            Assert.True(album.HasArtwork);
            Assert.Equal(2, album.ListSongs.Count);
            Library.Song song = album.ListSongs[1];
            Assert.Same(album, song.Album);
            // ToString puts the track number in two digits before the name: track 1 "First Light"
            // gives "01. First Light".
            Assert.Equal("01. First Light", song.ToString());
            Assert.Equal(1001, song.ID);
            Assert.Equal(-1, song.Rating);
            Assert.Equal(180f, song.Secs);
            Assert.Equal("Amber Lane feat. Rook", song.TrackArtist);
            // The songs' lists {3} and {3, 4} come out as {3, 4}, with 3 listed once.
            Assert.Equal(new List<int> { 3, 4 }, album.GetGenres());
            Assert.Equal(3, album.GetMainGenreID());
            Assert.Equal("Folk/Acoustic", lib.GetGenre(album.GetMainGenreID(), false));
            Assert.Equal("Folk", lib.GetGenre(3, true));
            Assert.Equal(2, lib.ListGenres.Count);
            Assert.Equal("file:///music/playlists/Sunday.m3u", lib.ListPlaylists[0].URL);
            // Both song URLs share the folder ".../Harbour%20Lights", which is the album URL once
            // the file name is dropped.
            Assert.Equal("file:///music/Amber%20Lane/Harbour%20Lights", album.GuessURL());

            Library.Artist folderArtist = lib.FindArtist("Rook");
            Assert.Equal("Collection", folderArtist.ParentDir);
            Library.Album folderAlbum = folderArtist.FindAlbum("Demos", "mp3");
            // No artwork argument was given to the four-argument AddAlbum, so the folder album has
            // none.
            Assert.False(folderAlbum.HasArtwork);
            Assert.Equal("01 Intro.mp3", folderAlbum.ListSongs[0].Name);
            Assert.Equal(@"D:\Music\Rook", lib.LinkTranslator.m_tableLinks["shortcut to rook.lnk"]);
        }

        [Fact]
        public void LoadingMissingOrForeignFileGivesNull()
        {
            // A missing file gives null, as do text, an object of another type and an empty file
            // below.
            Assert.Null(new Library().Load(Path.Combine(m_sDir, "none.moo"), null));

            string sText = Path.Combine(m_sDir, "text.moo");
            File.WriteAllText(sText, "this is not a moo file");
            Assert.Null(new Library().Load(sText, null));

            // a serialized object that is not a Library
            string sOther = Path.Combine(m_sDir, "other.moo");
            using (FileStream fs = File.Create(sOther))
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(fs, new List<string> { "x" });
            Assert.Null(new Library().Load(sOther, null));

            string sEmpty = Path.Combine(m_sDir, "empty.moo");
            File.WriteAllBytes(sEmpty, new byte[0]);
            Assert.Null(new Library().Load(sEmpty, null));
        }

        [Fact]
        public void LookupsFollowTheirRules()
        {
            Library lib = new Library();
            Library.Artist artist = lib.AddArtist("Various Artists", "", DateTime.Now);
            Library.Album mp3 = lib.AddAlbum(artist, "Mixed", DateTime.Now, "mp3");
            // Two albums have the same name and differ only in content type, so FindAlbum must use
            // the type to choose between them.
            Library.Album flac = lib.AddAlbum(artist, "Mixed", DateTime.Now, "flc");

            Assert.Null(lib.FindArtist("Nobody"));
            Assert.Same(flac, artist.FindAlbum("Mixed", "flac"));   // same kind preferred
            Assert.Same(mp3, artist.FindAlbum("mixed", "M"));       // "M" is mp3, names match case-blind
            Assert.Same(mp3, artist.FindAlbum("Mixed", "ogg"));     // otherwise the first by name
            Assert.Null(artist.FindAlbum("Other", "mp3"));

            // An unknown genre id gives "" rather than null, so callers can show the result
            // directly.
            Assert.Equal("", lib.GetGenre(99, false));               // never null
            // An album with no songs has no genres, and its main genre id also resolves to "".
            Assert.Equal("", lib.GetGenre(mp3.GetMainGenreID(), true)); // album without genres
        }

        [Fact]
        public void ServerVersionRules()
        {
            ServerInfo info = new ServerInfo();
            // The list covers an empty string, a two-part version and one with a " - r1234"
            // suffix.
            string[] versions = { "", "5.4.1", "6.3.0", "6.5.4", "7.0", "7.1.0", "7.6.0", "7.6.1", "7.10.0 - r1234", "8.0.0" };
            // VersionFive, 6.5+, 7+, 7.1+, 7.6.1+
            bool[,] expect = {
                { false, false, false, false, false },
                { true,  false, false, false, false },
                { false, false, false, false, false },
                { false, true,  false, false, false },
                { false, true,  true,  false, false },
                { false, true,  true,  true,  false },
                { false, true,  true,  true,  false },
                { false, true,  true,  true,  true  },
                { false, true,  true,  true,  true  },
                { false, true,  true,  true,  true  },
            };
            for (int i = 0; i < versions.Length; i++)
            {
                info.Version = versions[i];
                bool[] got = { info.VersionFive(), info.VersionSixPointFiveOrGreater(), info.VersionSevenOrGreater(),
                               info.VersionSevenPointOneOrGreater(), info.VersionSevenPointSixPointOneOrGreater() };
                for (int j = 0; j < got.Length; j++)
                    Assert.True(expect[i, j] == got[j], "version '" + versions[i] + "' rule " + j);
            }
        }

        /// <summary>
        /// Wraps the two Playlist calls. An update passes full details such as the artist, album
        /// and duration, while an append passes blanks and zeros for them.
        /// </summary>
        private static void Add(Playlist pl, bool bUpdate, int nIndex, string sID, string sTitle, string sPath, string sArtist, string sAlbum, int nDuration)
        {
            List<string> genres = new List<string>();
            if (bUpdate)
                pl.UpdateItem(nIndex, sID, sTitle, sPath, sArtist, sAlbum, "2009", "1", nDuration, genres, "", "320", "mp3", 1, -1, "", "", "", "", "", "", "");
            else
                pl.AppendToPlaylist(nIndex, sID, sTitle, sPath, sArtist, sAlbum, "", "", 0, genres, "", "", "", 0, -1, "", "", "", "", "", "", "");
        }

        [Fact]
        public void PlaylistBuiltThroughAppendAndUpdate()
        {
            // multipass: titles first, then the details of each index
            Playlist pl = new Playlist("current");
            // The first pass appends only ids, titles and paths, with no artist, album or
            // duration.
            Add(pl, false, 0, "11", "Low Tide", "file:///m/a/02.flac", "", "", 0);
            Add(pl, false, 1, "12", "First Light", "file:///m/a/01.mp3", "", "", 0);
            Add(pl, true, 0, "11", "Low Tide", "file:///m/a/02.flac", "Amber Lane", "Harbour Lights", 201);
            Add(pl, true, 1, "12", "First Light", "file:///m/a/01.mp3", "Amber Lane", "Harbour Lights", 180);
            // Updating existing indexes fills in their details without adding items, so the count
            // stays 2.
            Assert.Equal(2, pl.Items.Count);
            PlaylistItem first = (PlaylistItem)pl.Items[0];
            Assert.Equal(0, first.GetIndex());
            Assert.Equal("Amber Lane", first.Artist);
            Assert.Equal("Harbour Lights", first.Album);
            Assert.Equal(201, first.Duration);
            Assert.Equal("11", first.ID);
            // GetURLEnding takes the text after the path's last dot: ".../02.flac" gives "flac".
            Assert.Equal("flac", first.GetURLEnding());
            Assert.Equal("mp3", ((PlaylistItem)pl.Items[1]).GetURLEnding());

            // without multipass Moose goes straight to UpdateItem: missing indexes are added, in index order
            Playlist direct = new Playlist("current");
            // UpdateItem on an empty playlist arrives in index order 1, 0, 2.
            Add(direct, true, 1, "12", "First Light", "file:///m/a/01.mp3", "Amber Lane", "Harbour Lights", 180);
            Add(direct, true, 0, "11", "Low Tide", "file:///m/a/02.flac", "Amber Lane", "Harbour Lights", 201);
            Add(direct, true, 2, "11", "Low Tide", "file:///m/a/02.flac", "Amber Lane", "Harbour Lights", 201);
            // Each update for a missing index added an item, and the items end up sorted 0, 1, 2
            // although they arrived out of order.
            Assert.Equal(3, direct.Items.Count);
            for (int i = 0; i < 3; i++)
                Assert.Equal(i, ((PlaylistItem)direct.Items[i]).GetIndex());
            // Items 0 and 2 share the same id and title, so their m_sIndexTitle values match; item
            // 1 differs from item 0.
            Assert.Equal(((PlaylistItem)direct.Items[0]).m_sIndexTitle, ((PlaylistItem)direct.Items[2]).m_sIndexTitle);
            Assert.NotEqual(((PlaylistItem)direct.Items[0]).m_sIndexTitle, ((PlaylistItem)direct.Items[1]).m_sIndexTitle);
        }
    }
}

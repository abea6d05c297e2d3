/*
 * Exercises the library-building paths end to end against real files in a temporary directory: a
 * folder scan, a read of a server-style SQLite database, the startup check that compares scan
 * times, CSV and HTML export, the reply parsing and buttons of the MusicIPResponse dialog, and
 * artwork caching with hue reclaim. Each test builds its own fixtures under m_sTemp (empty files,
 * a generated JPEG or a freshly created database), and xUnit makes a new instance for each test,
 * so every test gets its own directory. Several tests reach private fields and methods by
 * reflection and drive real WinForms objects. Settings on the static MooseForm.Options and
 * MooseForm.Library are written directly by the tests that need them.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Moose.Tests
{
    // Library scans (folders, the server's SQLite DB), artwork cache and hues, export, MusicIP dialog
    public class ScanTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance gets a distinct
        /// directory and repeated or parallel runs don't collide.
        /// </summary>
        private readonly string m_sTemp = Path.Combine(Path.GetTempPath(), "moose-scan-" + Guid.NewGuid().ToString("N"));

        public ScanTests()
        {
            // Created up front so MakeFile, MakeServerDB and the cache paths can assume the root
            // exists.
            Directory.CreateDirectory(m_sTemp);
        }

        public void Dispose()
        {
            // Cleanup errors, such as a file still in use, are swallowed so they can't fail a test
            // that otherwise passed.
            try { Directory.Delete(m_sTemp, true); } catch { }
        }

        // Scan joins paths with '\\': under Mono it needs MONO_IOMAP=all, else it ends in a MessageBox
        private static void RequireIOMap()
        {
            // Type.GetType("Mono.Runtime") is non-null only under Mono, so on .NET Framework the
            // check is skipped; under Mono a missing setting fails the test with a message instead
            // of letting Scan raise a dialog.
            if (Type.GetType("Mono.Runtime") != null)
                Assert.True(Environment.GetEnvironmentVariable("MONO_IOMAP") == "all", "run the tests with MONO_IOMAP=all (Scan joins paths with '\\\\')");
        }

        private string MakeFile(string sRelative)
        {
            string sPath = Path.Combine(m_sTemp, sRelative);
            // Creates the whole chain of parent folders, so one call builds the artist and album
            // directories; folders that already exist are left as they are.
            Directory.CreateDirectory(Path.GetDirectoryName(sPath));
            // Files are empty, so the folder scan tests depend only on names and extensions.
            File.WriteAllBytes(sPath, new byte[0]);
            return sPath;
        }

        private static void MakeCover(string sPath, Color col)
        {
            // A solid 200x200 fill gives the cache test an unambiguous dominant colour to check.
            using (Bitmap bmp = new Bitmap(200, 200))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.Clear(col);
                // Saved as a real JPEG because this test checks a colour taken from the image,
                // unlike the zero-byte cover.jpg that MakeFile writes.
                bmp.Save(sPath, ImageFormat.Jpeg);
            }
        }

        [Fact]
        public void FolderScan_MakesArtistsAlbumsAndSongsFromTheFolders()
        {
            RequireIOMap();
            // The fixture mixes audio files with different extension case (.mp3, .FLAC, .ogg),
            // non-audio files that must not become songs, non-ASCII folder and file names, and an
            // "Empty" artist folder holding only a text file, which must not produce an artist.
            MakeFile("music/Amber Lane/Harbour Songs/01 Salt and Rope.mp3");
            MakeFile("music/Amber Lane/Harbour Songs/02 Tidewater.FLAC");
            MakeFile("music/Amber Lane/Harbour Songs/cover.jpg");
            MakeFile("music/Amber Lane/Harbour Songs/notes.txt");
            MakeFile("music/Amber Lane/Harbour Songs/back.bmp");
            MakeFile("music/Amber Lane/Northern Lights/01 Northern Lights.ogg");
            MakeFile("music/Sigrún Ólafsdóttir/Ljós/05 Þögn.mp3");
            MakeFile("music/Empty/Nothing/readme.txt");
            string sRoot = Path.Combine(m_sTemp, "music");

            ProgressForm frmProgress = new ProgressForm();
            frmProgress.Show();
            Scan scan = new Scan();
            // The form is shown and handed to Initialise before DoScan runs, which is the order
            // the scan is driven in.
            scan.Initialise(frmProgress);
            // Both path arguments are the same root, and the artists sit directly under it, so
            // ParentDir comes out empty, as asserted below.
            Library lib = scan.DoScan(new Library(), sRoot, sRoot);
            frmProgress.Dispose();

            // Ordinal ordering keeps the comparison independent of the current culture; "Empty" is
            // absent because its only file is a .txt.
            Assert.Equal(new[] { "Amber Lane", "Sigrún Ólafsdóttir" }, lib.ListArtists.Select(a => a.Name).OrderBy(s => s, StringComparer.Ordinal));
            Library.Artist amber = lib.FindArtist("Amber Lane");
            Assert.Equal("", amber.ParentDir);
            Assert.Equal(new[] { "Harbour Songs", "Northern Lights" }, amber.ListAlbums.Select(a => a.Name).OrderBy(s => s));
            Library.Album harbour = amber.FindAlbum("Harbour Songs", "");
            // Only the two audio files count; cover.jpg, notes.txt and back.bmp are excluded, the
            // upper-case .FLAC is accepted, and song names keep their extensions.
            Assert.Equal(new[] { "01 Salt and Rope.mp3", "02 Tidewater.FLAC" }, harbour.ListSongs.Select(s => s.Name).OrderBy(s => s));
            // The album's ContentType comes from the extension of its file, here .ogg.
            Assert.Equal("ogg", amber.FindAlbum("Northern Lights", "").ContentType);
            Assert.Equal("05 Þögn.mp3", lib.FindArtist("Sigrún Ólafsdóttir").ListAlbums.Single().ListSongs.Single().Name);
        }

        private static void Exec(SQLiteConnection conn, string sSql)
        {
            // Runs one statement that returns no rows and disposes the command straight away.
            using (SQLiteCommand cmd = conn.CreateCommand())
            {
                cmd.CommandText = sSql;
                cmd.ExecuteNonQuery();
            }
        }

        // a SqueezeCenter 7 / LMS style library.db
        private string MakeServerDB(string sSchemaVersion)
        {
            string sDB = Path.Combine(m_sTemp, "library.db");
            // CreateFile makes an empty database file, which the connection below then opens and
            // fills.
            SQLiteConnection.CreateFile(sDB);
            using (SQLiteConnection conn = new SQLiteConnection("Data Source=" + sDB + ";Version=3;"))
            {
                conn.Open();
                Exec(conn, "CREATE TABLE metainformation (name varchar(255), value varchar(255))");
                // 1300000000 seconds after the Unix epoch is the lastRescanTime that the scan and
                // startup-check tests compare against.
                Exec(conn, "INSERT INTO metainformation VALUES ('lastRescanTime', '1300000000')");
                // Passing null omits the dbix_migration table altogether; every call in this class
                // passes "21".
                if (sSchemaVersion != null)
                {
                    Exec(conn, "CREATE TABLE dbix_migration (name varchar(255), value varchar(255))");
                    Exec(conn, "INSERT INTO dbix_migration VALUES ('version', '" + sSchemaVersion + "')");
                }
                // The tables carry just the columns this fixture fills.
                Exec(conn, "CREATE TABLE tracks (id integer PRIMARY KEY, url text, title blob, album int, tracknum int, content_type varchar(255), timestamp int, filesize int, secs float, disc int, audio int, lossless int, primary_artist int)");
                Exec(conn, "CREATE TABLE albums (id integer PRIMARY KEY, title blob, contributor int, compilation int, year int, artwork varchar(8), disc int)");
                Exec(conn, "CREATE TABLE contributors (id integer PRIMARY KEY, name blob, namesort blob)");
                Exec(conn, "CREATE TABLE contributor_track (role int, contributor int, track int)");
                Exec(conn, "CREATE TABLE contributor_album (role int, contributor int, album int)");
                Exec(conn, "CREATE TABLE genres (id integer PRIMARY KEY, name blob, namesort blob)");
                Exec(conn, "CREATE TABLE genre_track (genre int, track int)");

                // CAST(... AS BLOB) stores the names' UTF-8 bytes as blobs rather than text, so
                // reading non-ASCII names from blob columns is exercised.
                Exec(conn, "INSERT INTO contributors VALUES (1, 'Amber Lane', 'AMBER LANE'), (2, CAST('Sigrún Ólafsdóttir' AS BLOB), 'SIGRUN OLAFSDOTTIR'), (3, 'DJ Sol', 'DJ SOL'), (4, 'Kofi', 'KOFI')");
                // Album 10 has an artwork id and an album contributor, 11 has compilation NULL, 12
                // is flagged as a compilation with no contributor, and 13 has neither contributor
                // nor compilation flag.
                Exec(conn, "INSERT INTO albums VALUES (10, 'Harbour Songs', 1, 0, 2008, 'abcd1234', NULL), (11, CAST('Ljós' AS BLOB), 2, NULL, 2011, NULL, NULL), (12, 'Summer Mix 2009', NULL, 1, 2009, NULL, NULL), (13, 'Night Walks', NULL, 0, 2012, NULL, NULL)");
                // Album 12 gets two role-1 contributors (3 and 4); album 13 gets contributor 1
                // with role 1 and contributor 4 with role 2.
                Exec(conn, "INSERT INTO contributor_album VALUES (1, 1, 10), (1, 2, 11), (1, 3, 12), (1, 4, 12), (1, 1, 13), (2, 4, 13)");
                // URLs are percent-encoded; track 102 says 'flc' though its URL ends .mp3; track
                // 105 is an m3u with no album and audio 0; ids are inserted out of order (106
                // before 105).
                Exec(conn, "INSERT INTO tracks VALUES " +
                    "(100, 'file:///music/Amber%20Lane/Harbour%20Songs/01%20Salt%20and%20Rope.mp3', 'Salt and Rope', 10, 1, 'mp3', 1200000000, 1, 201.5, NULL, 1, 0, 1)," +
                    "(101, 'file:///music/Amber%20Lane/Harbour%20Songs/02%20Tidewater.mp3', 'Tidewater', 10, 2, 'mp3', 1200000000, 1, 180, NULL, 1, 0, 1)," +
                    "(102, 'file:///music/x/05.mp3', CAST('Þögn' AS BLOB), 11, 5, 'flc', 1200000000, 1, 90, NULL, 1, 1, NULL)," +
                    "(103, 'file:///music/va/01.mp3', 'Sunlit', 12, 1, 'mp3', 1200000000, 1, 60, NULL, 1, 0, NULL)," +
                    "(104, 'file:///music/va/04.mp3', 'Accra Nights', 12, 4, 'mp3', 1200000000, 1, 60, NULL, 1, 0, NULL)," +
                    "(106, 'file:///music/Amber%20Lane/Night%20Walks/01.mp3', 'Lanterns', 13, 1, 'mp3', 1200000000, 1, 60, NULL, 1, 0, NULL)," +
                    "(105, 'file:///playlists/Road%20Trip.m3u', 'Road Trip', NULL, NULL, 'm3u', 1250000000, 1, NULL, NULL, 0, 0, NULL)");
                // Per-track contributors for the compilation's two tracks supply their individual
                // artists.
                Exec(conn, "INSERT INTO contributor_track VALUES (1, 3, 103), (1, 4, 104)");
                Exec(conn, "INSERT INTO genres VALUES (7, 'Folk', 'FOLK'), (8, 'Dance', 'DANCE')");
                // Tracks 105 and 106 have no genre rows.
                Exec(conn, "INSERT INTO genre_track VALUES (7, 100), (7, 101), (7, 102), (8, 103), (8, 104)");
            }
            return sDB;
        }

        [Fact]
        public void SQLiteScan_ReadsTheServerDatabase()
        {
            string sDB = MakeServerDB("21");

            ProgressFormSingle frmProgress = new ProgressFormSingle();
            frmProgress.Show();
            ScanDB scan = new ScanDB();
            scan.Initialise(frmProgress);
            Library lib = new Library();
            Library result = scan.DoSQLiteScan(lib, sDB);
            frmProgress.Dispose();

            // The scan fills the library passed in and returns that same instance.
            Assert.Same(lib, result);
            // The expected value is the Unix epoch plus the stored lastRescanTime in seconds.
            Assert.Equal(new DateTime(1970, 1, 1).AddSeconds(1300000000), lib.DBLastRescan);
            Assert.Equal(ScanDB.GetLastRescanTimeSQLite(sDB), lib.DBLastRescan);
            // For a database file that doesn't exist the test expects the epoch itself rather than
            // an exception.
            Assert.Equal(new DateTime(1970, 1, 1), ScanDB.GetLastRescanTimeSQLite(Path.Combine(m_sTemp, "missing.db")));

            // FindAlbum with an int looks the album up by its database id.
            Library.Album harbour = lib.FindArtist("Amber Lane").FindAlbum(10);
            Assert.Equal("Harbour Songs", harbour.Name);
            Assert.Equal(2008, harbour.Year);
            Assert.Equal("abcd1234", harbour.AlbumArtworkID);
            // Songs follow tracknum order, 1 then 2.
            Assert.Equal(new[] { "Salt and Rope", "Tidewater" }, harbour.ListSongs.Select(s => s.Name));
            // Genres holds genre ids (7 = Folk), not names; GetGenre maps an id to its name.
            Assert.Equal(new List<int> { 7 }, harbour.ListSongs[0].Genres);
            Assert.Equal("file:///music/Amber Lane/Harbour Songs/01 Salt and Rope.mp3", harbour.ListSongs[0].URL);

            // compilation NULL, one artist: not a compilation; non-ASCII names survive
            Assert.Equal("Þögn", lib.FindArtist("Sigrún Ólafsdóttir").FindAlbum(11).ListSongs.Single().Name);

            // a compilation goes under Various Artists, each song keeps its artist
            Library.Album mix = lib.FindArtist("Various Artists").FindAlbum(12);
            // The order follows tracks 103 and 104 (tracknum 1 and 4), each taking its
            // contributor_track artist.
            Assert.Equal(new[] { "DJ Sol", "Kofi" }, mix.ListSongs.Select(s => s.TrackArtist));

            // no album artist: the artist role wins over the composer read after it
            Assert.Equal("Night Walks", lib.FindArtist("Amber Lane").FindAlbum(13).Name);

            // The m3u track becomes the only playlist rather than a song.
            Assert.Equal("Road Trip", lib.ListPlaylists.Single().Name);
            Assert.Equal("Folk", lib.GetGenre(7, false));
            // Three artists: Amber Lane, Sigrún Ólafsdóttir and Various Artists; DJ Sol and Kofi
            // appear only on songs, never as artists.
            Assert.Equal(3, lib.ListArtists.Count);
        }

        [Fact]
        public void SQLiteScan_StopsWhenTheProgressFormIsCancelled()
        {
            string sDB = MakeServerDB("21");
            ProgressFormSingle frmProgress = new ProgressFormSingle();
            frmProgress.Show();
            ((Button)typeof(ProgressFormSingle).GetField("buttonCancel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frmProgress)).PerformClick();
            ScanDB scan = new ScanDB();
            scan.Initialise(frmProgress);
            Library lib = scan.DoSQLiteScan(new Library(), sDB);
            frmProgress.Dispose();

            // the scan checks the form after each track: one song, no genres
            Assert.Equal(1, lib.ListArtists.SelectMany(a => a.ListAlbums).SelectMany(a => a.ListSongs).Count());
            Assert.Empty(lib.ListGenres);
        }

        [Fact]
        public void StartupCheck_FindsTheServerDatabaseNewerThanTheMooFile()
        {
            string sDB = MakeServerDB("21");
            // Options is reached through the type, so the settings written below persist beyond
            // this form and this test.
            MooseForm frmMain = new MooseForm();
            MooseForm.Options.m_eScanMethod = MooseOptions.ScanMethod.SQLite;
            MooseForm.Options.m_sDBPath = sDB;
            // Set through the private field rather than through any property.
            typeof(MooseOptions).GetField("m_bOutOfDateWarnings", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(MooseForm.Options, true);
            // CheckForNewerDatabase is private and takes no arguments; its bool result says
            // whether a newer database was reported.
            MethodInfo check = typeof(MooseForm).GetMethod("CheckForNewerDatabase", BindingFlags.Instance | BindingFlags.NonPublic);
            string sMoo = Path.Combine(m_sTemp, "lib.moo");

            // the .moo's scan time against the server's lastRescanTime (1300000000); 0 = unknown, no prompt
            foreach (var scanned in new[] { (1200000000, true), (1300000000, false), (0, false) })
            {
                Library lib = new Library();
                lib.DBLastRescan = new DateTime(1970, 1, 1).AddSeconds(scanned.Item1);
                // Saving and reloading makes the check see the scan time as read back from the
                // .moo file.
                MooseForm.SaveLibrary(lib, sMoo);
                Assert.True(frmMain.LoadLibrary(sMoo, null));
                Assert.Equal(scanned.Item2, (bool)check.Invoke(frmMain, null));
            }
            frmMain.Dispose();
        }

        /// <summary>
        /// The CSV assertion below shows which of these arguments surface in the export; "Summer
        /// &amp; Mix" carries an ampersand to exercise encoding.
        /// </summary>
        private static Library MakeLibrary()
        {
            Library lib = new Library();
            Library.Artist artist = lib.AddArtist("Amber Lane", "", DateTime.Now, 1, "AMBER LANE");
            Library.Album album = lib.AddAlbum(artist, "Harbour Songs", DateTime.Now, "mp3", 2008, 10, "abcd", 2);
            lib.AddSong(album, "Salt and Rope", DateTime.Now, 1, false, "file:///a.mp3", 100, -1, new List<int>(), 2, "Amber Lane", 200);
            lib.AddSong(album, "Tidewater", DateTime.Now, 2, false, "file:///b.mp3", 101, -1, new List<int>(), 2, "Amber Lane", 200);
            Library.Artist va = lib.AddArtist("Various Artists", "", DateTime.Now, 0, "Various Artists");
            Library.Album mix = lib.AddAlbum(va, "Summer & Mix", DateTime.Now, "mp3", 0, 12, "", 0);
            lib.AddSong(mix, "Sunlit", DateTime.Now, 1, false, "file:///c.mp3", 103, -1, new List<int>(), 0, "DJ Sol", 60);
            return lib;
        }

        [Fact]
        public void Export_WritesOneLinePerAlbumAsCSVAndATablePerAlbumAsHTML()
        {
            Library lib = MakeLibrary();
            string sCSV = Path.Combine(m_sTemp, "lib.csv");
            string sHTML = Path.Combine(m_sTemp, "lib.html");

            // LibraryExporter is internal: called as MooseForm.ExportLibrary does, by the chosen file's extension
            Type exporter = typeof(MooseForm).Assembly.GetType("Moose.LibraryExporter");
            exporter.GetMethod("ExportLibraryAsCSV").Invoke(null, new object[] { lib, sCSV });
            exporter.GetMethod("ExportLibraryAsHTML").Invoke(null, new object[] { lib, sHTML });

            // One line per album, with no header: names are quoted, numbers are not, and the
            // ampersand stays literal in the CSV.
            Assert.Equal(new[] { "cd,\"Amber Lane\",1,\"Harbour Songs\",10,2,2008", "cd,\"Various Artists\",0,\"Summer & Mix\",12,0,0" }, File.ReadAllLines(sCSV));
            string sPage = File.ReadAllText(sHTML);
            // Splitting on the table tag and subtracting one counts its occurrences: one per
            // album.
            Assert.Equal(2, sPage.Split(new[] { "<table class=\"alb\">" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("Harbour%20Songs", sPage);
            // Spaces and the ampersand are percent-encoded (%20, %26) in the page's links.
            Assert.Contains("Summer%20%26%20Mix", sPage);
            // A disc label appears; in the CSV only Harbour Songs carries a 2.
            Assert.Contains("(Disc 2)", sPage);
            // The image name joins the encoded artist and album names with 100, the value passed
            // with Salt and Rope.
            Assert.Contains("<img src=\"Amber%20Lane - Harbour%20Songs - 100.jpg\"", sPage);
            // TrimEnd allows trailing whitespace or a newline after the closing tag.
            Assert.EndsWith("</html>", sPage.TrimEnd());
        }

        [Fact]
        public void MusicIP_ReplyFillsTheListAndTheButtonsSendCommands()
        {
            MooseForm frmMain = new MooseForm();
            MusicIPResponse frm = new MusicIPResponse(frmMain);
            List<string> sent = new List<string>();
            // The stub records each command with its flag and returns true.
            frm.QueueCLICommand += (sCommand, bPlayer) => { sent.Add(sCommand + "|" + bPlayer); return true; };

            // The reply is percent-encoded: %3A is ':', %20 a space and %C3%B6 the UTF-8 bytes of
            // 'ö', as the grid assertions confirm.
            string sReply = "musicip mix artist_id%3A3 tags%3Agald count%3A2 id%3A10 title%3AHuman%20Behaviour artist%3ABj%C3%B6rk album%3ADebut id%3A11 title%3AVenus%20as%20a%20Boy artist%3ABj%C3%B6rk album%3ADebut";
            // The private static delegate is invoked directly, so the reply reaches the dialog
            // without a server; the filled grid confirms the dialog received it.
            FieldInfo fi = typeof(MooseForm).GetField("ResponseToMusicIP", BindingFlags.Static | BindingFlags.NonPublic);
            ResponseToMusicIPEventHandler handlers = (ResponseToMusicIPEventHandler)fi.GetValue(null);
            // The reply is passed by ref, so a handler may replace it.
            handlers(ref sReply);
            frm.Show();                 // as MooseForm.OpenMusicIPDialog does
            // Parsing runs after Show, in the same order the form uses.
            frm.ParseLastResponse();

            DataGridView grid = (DataGridView)typeof(MusicIPResponse).GetField("dataGridResults", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
            Assert.Equal(2, grid.Rows.Count);
            // Each row holds a 1-based position, title, artist, album and track id, all as
            // strings.
            Assert.Equal(new object[] { "1", "Human Behaviour", "Björk", "Debut", "10" }, grid.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            Assert.Equal("Venus as a Boy", grid.Rows[1].Cells[1].Value);

            Func<string, Button> button = sName => (Button)typeof(MusicIPResponse).GetField(sName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(frm);
            // Request re-sends the mix command: the expected text has ':' decoded, drops count and
            // the track fields, and leaves two spaces before tags:gald.
            button("buttonRequest").PerformClick();
            button("buttonPlay").PerformClick();
            Assert.False(frm.Visible);  // Play and Add close the dialog
            // Shown again because Play hid it.
            frm.Show();
            button("buttonAdd").PerformClick();
            // Every button passes true as the second argument.
            Assert.Equal(new[] { "musicip mix artist_id:3  tags:gald|True", "musicip play|True", "musicip add|True" }, sent);
            frm.Dispose();
            frmMain.Dispose();
        }

        [Fact]
        public void CacheAllArtwork_CachesAlbumFolderCoversAndARescanReclaimsTheHues()
        {
            RequireIOMap();
            string sRoot = Path.Combine(m_sTemp, "music");
            Directory.CreateDirectory(Path.Combine(sRoot, "Amber Lane", "Harbour Songs"));
            Directory.CreateDirectory(Path.Combine(sRoot, "Amber Lane", "No Cover"));
            // Only Harbour Songs gets a cover; No Cover's folder stays empty.
            MakeCover(Path.Combine(sRoot, "Amber Lane", "Harbour Songs", "cover.jpg"), Color.Red);

            MooseForm frmMain = new MooseForm();
            // no Amazon look-ups from a test (the field, as the setter also writes the registry)
            typeof(MooseOptions).GetField("m_bCoverArtAmazon", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(MooseForm.Options, false);
            MooseForm.Options.m_sLibraryPath = sRoot;
            // Thumbnails go under the temp directory so Dispose removes them.
            MooseForm.Options.m_sThumbnailCache = Path.Combine(m_sTemp, "thumbs");
            ArtworkSupport aws = new ArtworkSupport(frmMain);

            // Builds the library in memory to mirror the folders instead of running Scan. Saving
            // and reloading it makes MooseForm.Library a fresh instance with no hues, and marking
            // it as a folder scan ties its artwork to folders under m_sLibraryPath.
            Func<Library> folderScan = () =>
            {
                Library scanned = new Library();
                scanned.ScanningMethod = Library.ScanMethod.Folders;
                Library.Artist artist = scanned.AddArtist("Amber Lane", "", DateTime.Now);
                scanned.AddAlbum(artist, "Harbour Songs", DateTime.Now, "mp3");
                scanned.AddAlbum(artist, "No Cover", DateTime.Now, "mp3");
                string sMoo = Path.Combine(m_sTemp, "lib.moo");
                MooseForm.SaveLibrary(scanned, sMoo);
                Assert.True(frmMain.LoadLibrary(sMoo, null));
                return MooseForm.Library;
            };

            Library lib = folderScan();
            MooseForm.CacheAllArtwork(aws, false);

            Library.Album harbour = lib.ListArtists[0].ListAlbums[0];
            // The cached thumbnail is named from GetSafeFilename(artist, album) plus ".jpg".
            Assert.True(File.Exists(Path.Combine(m_sTemp, "thumbs", MooseForm.GetSafeFilename("Amber Lane", "Harbour Songs") + ".jpg")));
            Assert.False(harbour.AlbumArtworkColour.IsEmpty);
            // Pure red gives R near 255 and G near 0; the margins allow for JPEG compression
            // drift.
            Assert.True(harbour.AlbumArtworkColour.R > 200 && harbour.AlbumArtworkColour.G < 60, harbour.AlbumArtworkColour.ToString());
            // An album with no cover keeps Color.Empty.
            Assert.True(lib.ListArtists[0].ListAlbums[1].AlbumArtworkColour.IsEmpty);

            // the hues library keeps only the albums with a hue
            Library hues = frmMain.LoadHuesLibrary(aws);
            Assert.Equal(new[] { "Harbour Songs" }, hues.ListArtists.Single().ListAlbums.Select(a => a.Name));

            // a fresh scan has no hues until they are reclaimed
            lib = folderScan();
            Assert.True(lib.ListArtists[0].ListAlbums[0].AlbumArtworkColour.IsEmpty);
            MooseForm.ReclaimHues(aws);
            // ToArgb compares only the colour value, whereas Color equality also compares name and
            // state.
            Assert.Equal(harbour.AlbumArtworkColour.ToArgb(), lib.ListArtists[0].ListAlbums[0].AlbumArtworkColour.ToArgb());
            frmMain.Dispose();
        }
    }
}

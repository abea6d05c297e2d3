/*
 * Tests the library window's controls end to end on a small library built in memory. Each test
 * gets a fresh host form and library. The library is placed in MooseForm's static m_Library
 * through reflection, and options the tests change are reset in the constructor and Dispose.
 * Private handlers and fields are reached with the Field and Call helpers. Play, favourite and
 * command events are recorded as strings in m_played and m_commands, so assertions can check the
 * queue mode, the order and which entries were sent. The "WinForms" collection keeps these tests
 * from running in parallel with others in that collection, since they share static options and a
 * single main form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Moose;
using Xunit;

namespace Moose.Tests
{
    // The library window's controls, hosted in a form, driven through their own handlers.
    [Collection("WinForms")]
    public class LibraryTests : IDisposable
    {
        /// <summary>
        /// Instance, static, public and non-public together let the helpers reach private handlers
        /// and fields as well as the static m_Library field.
        /// </summary>
        static readonly BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Static, so the main form is built once for all tests: xUnit creates a new LibraryTests
        /// instance per test, but this field outlives them.
        /// </summary>
        static MooseForm s_mainForm;

        readonly Form m_host = new Form();
        /// <summary>
        /// Entries are "Mode:Name", for example "Insert:Midnight Walk", so one list records both
        /// the queue mode and the order of calls.
        /// </summary>
        readonly List<string> m_played = new List<string>();
        readonly List<string> m_commands = new List<string>();
        Library m_lib;

        public LibraryTests()
        {
            if (s_mainForm == null)
                s_mainForm = new MooseForm();   // sets MooseForm.Options
            // An empty column-state string makes LoadColumnStates return early, so each control
            // starts in its designer order.
            MooseForm.Options.LibraryColumnHeaderStates = "";
            MooseForm.Options.LibraryArtistSortMode = MooseOptions.SORT_MODE.NAME;
            MooseForm.Options.LibraryArtistSortModeReverse = false;
            MooseForm.Options.LibraryAlbumSortMode = MooseOptions.SORT_MODE.NAME;
            MooseForm.Options.LibraryAlbumSortModeReverse = false;
            MooseForm.Options.CoversGenres = "";
            MooseForm.Options.CoversMin = 64;
            MooseForm.Options.CoversColourMode = 0;
            MooseForm.Options.CoversSortingMode = MooseOptions.SORT_MODE.NAME;
            MooseForm.Options.CoversSortingModeReverse = false;
            MooseForm.Options.ColourSortingMode = MooseOptions.ColourSortMode.Hue;
            m_lib = BuildLibrary();
            // A static field is set with a null target object.
            typeof(MooseForm).GetField("m_Library", Any).SetValue(null, m_lib);
            LibraryForm.m_mainForm = s_mainForm;
            m_host.Size = new System.Drawing.Size(1000, 700);
        }

        public void Dispose()
        {
            m_host.Dispose();
            // Restores the options that tests change, so the next test starts from the same state
            // as this constructor sets.
            MooseForm.Options.LibraryColumnHeaderStates = "";
            MooseForm.Options.CoversGenres = "";
            MooseForm.Options.CoversMin = 64;
            typeof(MooseForm).GetField("m_Library", Any).SetValue(null, null);
        }

        /// <summary>
        /// Four genres with ids 1 to 4; four artists, five albums and twelve songs. Every album's
        /// songs carry one genre: both albums of the first artist are genre 2 (Folk), so Folk has
        /// two albums and each other genre has one.
        /// </summary>
        static Library BuildLibrary()
        {
            Library lib = new Library();
            lib.AddGenre("Jazz", 1);
            lib.AddGenre("Folk", 2);
            lib.AddGenre("Rock", 3);
            lib.AddGenre("Pop", 4);

            Library.Artist amber = lib.AddArtist("Amber Lane", "", new DateTime(2008, 1, 1), 1, "Lane, Amber");
            Library.Album harbour = lib.AddAlbum(amber, "Harbour Songs", new DateTime(2008, 1, 1), "mp3", 2007, 10, "", 0);
            AddSongs(lib, harbour, 100, 2, "Amber Lane", "Gulls at Dawn", "Salt and Rope", "Tidewater");
            Library.Album northern = lib.AddAlbum(amber, "Northern Lights", new DateTime(2009, 5, 1), "flc", 2009, 11, "", 0);
            AddSongs(lib, northern, 110, 2, "Amber Lane", "Northern Lights", "Paper Boats");

            Library.Artist marco = lib.AddArtist("Marco Vettel Trio", "", new DateTime(2010, 1, 1), 2, "Vettel Trio, Marco");
            Library.Album blue = lib.AddAlbum(marco, "Blue Hours", new DateTime(2010, 1, 1), "mp3", 2005, 12, "", 0);
            AddSongs(lib, blue, 120, 1, "Marco Vettel Trio", "Blue Hours", "Midnight Walk", "Cafe Noir");

            Library.Artist quiet = lib.AddArtist("The Quiet Engines", "", new DateTime(2006, 1, 1), 3, "Quiet Engines");
            Library.Album bloom = lib.AddAlbum(quiet, "Static Bloom", new DateTime(2006, 1, 1), "mp3", 2010, 13, "", 0);
            AddSongs(lib, bloom, 130, 3, "The Quiet Engines", "Static", "Bloom");

            Library.Artist various = lib.AddArtist("Various Artists", "", new DateTime(2007, 1, 1), 4, "");
            Library.Album summer = lib.AddAlbum(various, "Summer Mix 2009", new DateTime(2007, 1, 1), "mp3", 2009, 14, "", 0);
            // The compilation album's two calls continue its track numbers at 1 and 2, since
            // AddSongs numbers from the album's current song count.
            AddSongs(lib, summer, 140, 4, "Amber Lane", "Sunlit");
            AddSongs(lib, summer, 141, 4, "Marco Vettel Trio", "Weekend Drive");
            return lib;
        }

        static void AddSongs(Library lib, Library.Album album, int nFirstID, int nGenre, string sTrackArtist, params string[] titles)
        {
            // Track number is the album's song count plus one, song ids run from nFirstID, and
            // each URL is built from the title.
            for (int i = 0; i < titles.Length; i++)
            {
                lib.AddSong(album, titles[i], DateTime.Now, album.ListSongs.Count + 1, false, "file:///music/" + titles[i] + ".mp3",
                    nFirstID + i, -1, new List<int> { nGenre }, 0, sTrackArtist, 200f);
            }
        }

        static T Field<T>(object o, string name)
        {
            // Uses the object's runtime type, so a private field declared only in a base class is
            // not found.
            return (T)o.GetType().GetField(name, Any).GetValue(o);
        }

        static object Call(object o, string name, params object[] args)
        {
            // Takes the first method with this name and argument count. Passing two nulls, as in
            // Call(lc, "x", null, null), sends two null arguments.
            return o.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(o, args);
        }

        void Show(Control ctrl)
        {
            ctrl.Dock = DockStyle.Fill;
            m_host.Controls.Add(ctrl);
            m_host.Show();
            // Lets the form handle its pending messages, so the control is created and laid out
            // before the test reads it.
            Application.DoEvents();
        }

        LibraryControl NewLibraryControl()
        {
            LibraryControl lc = new LibraryControl();
            lc.SetStatusText += delegate { };
            // Single and multiple play events both log one "Mode:Name" entry per item, so tests
            // can't tell which event was raised.
            lc.PlayLibraryItem += delegate(Library.BaseEntry entry, QueueMode mode) { m_played.Add(mode + ":" + entry.Name); return true; };
            lc.PlayLibraryItems += delegate(ArrayList entries, QueueMode mode)
            {
                foreach (Library.BaseEntry entry in entries) m_played.Add(mode + ":" + entry.Name);
                return true;
            };
            lc.AddToFavourites += delegate(Library.BaseEntry entry) { m_commands.Add("favourite:" + entry.Name); return true; };
            Show(lc);
            // Called after the control is shown, so its lists are filled from the library set in
            // the constructor.
            lc.PostLoadLibraryFromFile();
            return lc;
        }

        static List<string> Items(LibraryControl lc, string listBox)
        {
            // Compares list items by their ToString text.
            return Field<ListBox>(lc, listBox).Items.Cast<object>().Select(o => o.ToString()).ToList();
        }

        static List<string> Songs(LibraryControl lc)
        {
            return Field<List<Library.Song>>(lc, "m_lstSongs").Select(s => s.Name).ToList();
        }

        [Fact]
        public void LibraryWindowShowsTheChosenTabWithItsCounts()
        {
            LibraryForm form = new LibraryForm();
            try
            {
                form.MainForm = s_mainForm;
                // Choosing the tab before Show makes the library control the one filled when the
                // form appears.
                form.SetTab("library");
                form.Show();
                Application.DoEvents();
                LibraryControl lc = Field<LibraryControl>(form, "libraryControl");
                Assert.Equal(4, Items(lc, "listBoxArtists").Count);
                Assert.Equal("Artists: 4", Field<ToolStripStatusLabel>(form, "statusArtists").Text);
                Assert.Equal("Albums: 5", Field<ToolStripStatusLabel>(form, "statusAlbums").Text);

                form.SetTab("coverchooser");
                Assert.Equal("coverchooser", MooseForm.Options.LastLibraryTab);
                // Five particles, one per album in the library.
                Assert.Equal(5, Field<LibraryCoverChooser>(form, "libraryCoverChooser").VisibleParticleCount());

                // "%3A" is the URL-encoded colon that separates tag names from values in these
                // reply strings.
                string sReply = "songinfoitems 0 100 count%3A0";
                Assert.False(form.DecodeSongInfoItems(ref sReply));
            }
            finally
            {
                form.Close();
                form.Dispose();
            }
        }

        [Fact]
        public void BrowseArtistsThenAlbumsThenSongs()
        {
            LibraryControl lc = NewLibraryControl();
            Assert.Equal(new[] { "Amber Lane", "Marco Vettel Trio", "The Quiet Engines", "Various Artists" }, Items(lc, "listBoxArtists"));

            // Index 0 is the first artist by name. Selecting it fills the album list with that
            // artist's two albums.
            Field<ListBox>(lc, "listBoxArtists").SelectedIndex = 0;
            Assert.Equal(new[] { "Harbour Songs", "Northern Lights" }, Items(lc, "listBoxAlbums"));

            Field<ListBox>(lc, "listBoxAlbums").SelectedIndex = 0;
            Assert.Equal(new[] { "Gulls at Dawn", "Salt and Rope", "Tidewater" }, Songs(lc));
            Assert.Equal(3, Field<DragDropGridView>(lc, "gvSongs").RowCount);
        }

        [Fact]
        public void TypeAheadSearchFiltersAllThreeListsAfterTheTimer()
        {
            LibraryControl lc = NewLibraryControl();
            // Typing only starts timer1; the search runs on its tick, which the test calls
            // directly instead of waiting.
            Field<TextBox>(lc, "textBox").Text = "northern";
            Assert.True(Field<Timer>(lc, "timer1").Enabled);
            Call(lc, "timer1_Tick", null, EventArgs.Empty);

            Assert.Equal(new[] { "Northern Lights" }, Items(lc, "listBoxAlbums"));
            Assert.Equal(new[] { "Northern Lights" }, Songs(lc));
            // No artist name contains "northern", so the artist list empties while the album and
            // song both match.
            Assert.Empty(Items(lc, "listBoxArtists"));

            // words in any order, and the genre name finds albums too
            lc.DoSearch("walk midnight");
            Assert.Equal(new[] { "Midnight Walk" }, Songs(lc));
            lc.DoSearch("jazz");
            Assert.Equal(new[] { "Blue Hours" }, Items(lc, "listBoxAlbums"));
        }

        [Fact]
        public void ArtistSortTabsAndClickingAgainReverses()
        {
            LibraryControl lc = NewLibraryControl();
            TabControl tabArtists = Field<TabControl>(lc, "tabArtists");

            tabArtists.SelectedTab = tabArtists.TabPages["tabDate2"];   // newest first
            // Ordered by the artists' added dates, 2010, 2008, 2007, 2006.
            Assert.Equal(new[] { "Marco Vettel Trio", "Amber Lane", "Various Artists", "The Quiet Engines" }, Items(lc, "listBoxArtists"));

            // MouseUp then Click on the already selected tab reverses its order.
            Call(lc, "tabArtists_MouseUp", null, null);
            Call(lc, "tabArtists_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "The Quiet Engines", "Various Artists", "Amber Lane", "Marco Vettel Trio" }, Items(lc, "listBoxArtists"));
            Assert.False(MooseForm.Options.LibraryArtistSortModeReverse);

            tabArtists.SelectedTab = tabArtists.TabPages["tabArtistsort2"];
            // By sort name: "Lane, Amber", "Quiet Engines", then the compilation artist, whose
            // sort name is empty, then "Vettel Trio, Marco".
            Assert.Equal(new[] { "Amber Lane", "The Quiet Engines", "Various Artists", "Marco Vettel Trio" }, Items(lc, "listBoxArtists"));

            // "Trio1" with counter 1 and "Trio" with counter 11 are two artists, not one key
            List<Library.Artist> trios = Enumerable.Range(0, 12).Select(i => m_lib.AddArtist(i == 1 ? "Trio1" : "Trio", "", DateTime.Now)).ToList();
            lc.populateArtistsBox(trios);
            Assert.Equal(12, Items(lc, "listBoxArtists").Count);
        }

        [Fact]
        public void AlbumSortTabsAndClickingAgainReverses()
        {
            LibraryControl lc = NewLibraryControl();
            TabControl tabAlbums = Field<TabControl>(lc, "tabAlbums");

            tabAlbums.SelectedTab = tabAlbums.TabPages["tabYear"];   // latest first
            // Years 2010, 2009, 2009, 2007, 2005; of the two 2009 albums, the compilation comes
            // first in the expected order.
            Assert.Equal(new[] { "Static Bloom", "Summer Mix 2009", "Northern Lights", "Harbour Songs", "Blue Hours" }, Items(lc, "listBoxAlbums"));

            Call(lc, "tabAlbums_MouseUp", null, null);
            Call(lc, "tabAlbums_Click", null, EventArgs.Empty);
            // Reversed, the 2005 album leads.
            Assert.Equal("Blue Hours", Items(lc, "listBoxAlbums")[0]);

            tabAlbums.SelectedTab = tabAlbums.TabPages["tabName"];
            Assert.Equal(new[] { "Blue Hours", "Harbour Songs", "Northern Lights", "Static Bloom", "Summer Mix 2009" }, Items(lc, "listBoxAlbums"));
            Assert.Equal(MooseOptions.SORT_MODE.NAME, MooseForm.Options.LibraryAlbumSortMode);

            // "Vol1" with counter 1 and "Vol" with counter 11 are two albums, not one key
            List<Library.Album> vols = Enumerable.Range(0, 12).Select(i => m_lib.AddAlbum(m_lib.ListArtists[0], i == 1 ? "Vol1" : "Vol", DateTime.Now, "mp3")).ToList();
            lc.populateAlbumsBox(vols);
            Assert.Equal(12, Items(lc, "listBoxAlbums").Count);

            // by brightness, a fraction: the darker grey first; Average keeps every album
            vols.ForEach(a => a.AlbumArtworkColour = System.Drawing.Color.FromArgb(90, 90, 90));
            vols[5].AlbumArtworkColour = System.Drawing.Color.FromArgb(30, 30, 30);
            MooseForm.Options.ColourSortingMode = MooseOptions.ColourSortMode.Brightness;
            tabAlbums.SelectedTab = tabAlbums.TabPages["tabColour"];
            Assert.Same(vols[5], Field<ListBox>(lc, "listBoxAlbums").Items[0]);
            MooseForm.Options.ColourSortingMode = MooseOptions.ColourSortMode.Average;
            lc.RePopulateAlbumsBox();
            Assert.Equal(12, Items(lc, "listBoxAlbums").Count);
        }

        [Fact]
        public void GenreMenuFiltersTheListsAndAllClearsIt()
        {
            LibraryControl lc = NewLibraryControl();
            ToolStripMenuItem popular = Field<ToolStripMenuItem>(lc, "contextMenuGenrePopular");
            // Invokes the opening handler directly to build the popular-genres menu.
            Call(lc, "contextMenuGenrePopular_DropDownOpening", popular, EventArgs.Empty);

            // "All", then the genres with their album counts, most albums first
            List<string> texts = popular.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToList();
            Assert.Equal("All Genres in Library", texts[0]);
            // Folk is the only genre with two albums, so it sorts first with the 6-digit key
            // 999997.
            Assert.Equal("Folk [2]", texts[1]);

            // No modifier keys are held, so the click replaces the selection with Jazz alone.
            popular.DropDownItems.Cast<ToolStripItem>().First(i => i.Name == "Jazz").PerformClick();
            Assert.Equal(new[] { "Marco Vettel Trio" }, Items(lc, "listBoxArtists"));
            Assert.Equal(new[] { "Blue Hours" }, Items(lc, "listBoxAlbums"));

            ToolStripMenuItem alphabetical = Field<ToolStripMenuItem>(lc, "contextMenuGenreAlphabetical");
            Call(lc, "contextMenuGenreAlphabetical_DropDownOpening", alphabetical, EventArgs.Empty);
            Assert.Equal(new[] { "All Genres in Library", "Folk [2]", "Jazz [1]", "Pop [1]", "Rock [1]" },
                alphabetical.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
            // Index 2 is Jazz, still ticked because the earlier click left it in the selected
            // genres.
            Assert.True(((ToolStripMenuItem)alphabetical.DropDownItems[2]).Checked);

            alphabetical.DropDownItems[0].PerformClick();
            Assert.Equal(4, Items(lc, "listBoxArtists").Count);

            // "Top 41" fifth and "Top 4" fifteenth are two genres, not one key
            Library.Artist zed = m_lib.AddArtist("Zed", "", DateTime.Now);
            // Adds genres 20 to 30 with one album each: "Top 41", "Genre B" to "Genre J", and "Top
            // 4".
            for (int i = 0; i < 11; i++)
            {
                m_lib.AddGenre(i == 0 ? "Top 41" : i == 10 ? "Top 4" : "Genre " + (char)('A' + i), 20 + i);
                AddSongs(m_lib, m_lib.AddAlbum(zed, "Zed", DateTime.Now, "mp3"), 200 + i, 20 + i, "Zed", "Song");
            }
            Call(lc, "contextMenuGenreAlphabetical_DropDownOpening", alphabetical, EventArgs.Empty);
            // The 4 original genres plus 11 new ones make 15, plus "All" gives 16. That is under
            // the 21-genre limit, so no "More Genres" item is added.
            Assert.Equal(16, alphabetical.DropDownItems.Count);
        }

        [Fact]
        public void PlayAddInsertAllRandomAndCurrentButtons()
        {
            LibraryControl lc = NewLibraryControl();
            ListBox albums = Field<ListBox>(lc, "listBoxAlbums");
            DataGridView gv = Field<DragDropGridView>(lc, "gvSongs");

            // one album selected: that album
            albums.SelectedIndex = albums.FindStringExact("Blue Hours");
            Call(lc, "buttonPlay_Click", null, EventArgs.Empty);
            // selected songs, in list order
            gv.ClearSelection();
            // Rows are selected out of order (2, then 0), yet the add below is expected in list
            // order.
            gv.Rows[2].Selected = true;
            gv.Rows[0].Selected = true;
            Call(lc, "buttonAdd_Click", null, EventArgs.Empty);
            gv.ClearSelection();
            gv.Rows[1].Selected = true;
            Call(lc, "buttonInsert_Click", null, EventArgs.Empty);
            // The first track, "Blue Hours", shares its name with the album.
            Assert.Equal(new[] { "Play:Blue Hours", "Add:Blue Hours", "Add:Cafe Noir", "Insert:Midnight Walk" }, m_played);

            // "All" shows everything again; with nothing selected every album in the list is played
            m_played.Clear();
            Call(lc, "buttonAll_Click", null, EventArgs.Empty);
            Assert.Equal(5, albums.Items.Count);
            // All five albums and all twelve songs are listed.
            Assert.Equal(12, gv.RowCount);
            gv.ClearSelection();
            albums.ClearSelected();
            Call(lc, "buttonPlay_Click", null, EventArgs.Empty);
            // With nothing selected, each of the five albums in the list is played once.
            Assert.Equal(5, m_played.Count);
            Assert.All(m_played, s => Assert.StartsWith("Play:", s));

            Call(lc, "buttonRandom_Click", null, EventArgs.Empty);
            Assert.Equal(12, gv.RowCount);
            // Random leaves the song list whole and selects exactly one row.
            Assert.Single(gv.SelectedRows.Cast<DataGridViewRow>());

            // "Current" highlights the playing song
            lc.HighlightSpecificSong("Amber Lane", "Northern Lights", "/music/Paper Boats.mp3", "Paper Boats", 2, "111");
            Assert.Equal("Northern Lights", albums.SelectedItem.ToString());
            Assert.Equal("Paper Boats", Songs(lc)[gv.SelectedRows[0].Index]);
        }

        [Fact]
        public void AddToFavouritesSendsTheSelection()
        {
            LibraryControl lc = NewLibraryControl();
            ListBox albums = Field<ListBox>(lc, "listBoxAlbums");
            albums.SelectedIndex = albums.FindStringExact("Harbour Songs");
            Call(lc, "contextAddToFavourites_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "favourite:Harbour Songs" }, m_commands);
        }

        [Fact]
        public void SongColumnStatesAreSavedAndRestored()
        {
            MooseForm.Options.LibraryColumnHeaderStates = "ColumnURL=1,ColumnTrack=1,ColumnImage=1";
            LibraryControl lc = NewLibraryControl();
            DataGridView gv = Field<DragDropGridView>(lc, "gvSongs");
            Assert.True(gv.Columns["ColumnURL"].DisplayIndex < gv.Columns["ColumnTrack"].DisplayIndex);
            Assert.True(gv.Columns["ColumnTrack"].DisplayIndex < gv.Columns["ColumnImage"].DisplayIndex);
            Assert.True(gv.Columns["ColumnURL"].Visible);

            gv.Columns["ColumnURL"].Visible = false;
            Call(lc, "SaveColumnStates");
            // Contains, not Equal: the stored string also lists the grid's other columns after
            // these three, which were moved to the front.
            Assert.Contains("ColumnURL=0,ColumnTrack=1,ColumnImage=1", MooseForm.Options.LibraryColumnHeaderStates);
        }

        // ---------------------------------------------------------------- cover chooser

        LibraryCoverChooser NewCoverChooser()
        {
            LibraryCoverChooser cc = new LibraryCoverChooser();
            cc.SetStatusText += delegate { };
            cc.PlayLibraryItem += delegate(Library.BaseEntry entry, QueueMode mode) { m_played.Add(mode + ":" + entry.Name); return true; };
            Show(cc);
            // Passing true to Shown builds the cover view before the first assertion.
            cc.Shown(true);
            return cc;
        }

        static List<string> CoverAlbums(LibraryCoverChooser cc)
        {
            // Repopulates with the current filters before reading m_AlbumList, so each call
            // reflects the settings just changed.
            cc.PopulateAlbumList(true);
            return Field<ArrayList>(cc, "m_AlbumList").Cast<Library.Album>().Select(a => a.Name).ToList();
        }

        [Fact]
        public void CoverChooserShowsFiltersSortsAndPlays()
        {
            LibraryCoverChooser cc = NewCoverChooser();
            Assert.Equal(5, cc.VisibleParticleCount());

            // Return in the Search box applies it (Mono gives the box no LostFocus when its drop-down closes)
            Field<ToolStripTextBox>(cc, "menuToolSearchEdit2").Text = "amber";
            Call(cc, "menuToolSearchEdit2_KeyPress", null, new KeyPressEventArgs('\r'));
            Assert.Equal(new[] { "Harbour Songs", "Northern Lights" }, CoverAlbums(cc));
            cc.SearchMode = LibraryCoverChooser.EnumCoverSearchMode.All;

            cc.ToolStripAlpha = true;
            // The letter M on the artist strip leaves the one album of the only artist starting
            // with M.
            Call(cc, "toolStripAlpha_SelectionAltered", "M", EnumAlphaStripMode.Artist);
            Assert.Equal(new[] { "Blue Hours" }, CoverAlbums(cc));
            // An empty letter clears the strip filter before the next check.
            Call(cc, "toolStripAlpha_SelectionAltered", "", EnumAlphaStripMode.Artist);

            // Only this album, the third artist's, gets an artwork colour, so the Artwork colour
            // mode keeps it alone.
            m_lib.ListArtists[2].ListAlbums[0].AlbumArtworkColour = System.Drawing.Color.Red;
            cc.ColourMode = LibraryCoverChooser.EnumCoverColourMode.Artwork;
            Assert.Equal(new[] { "Static Bloom" }, CoverAlbums(cc));
            cc.ColourMode = LibraryCoverChooser.EnumCoverColourMode.All;

            cc.SortMode = MooseOptions.SORT_MODE.YEAR;
            cc.ReverseSort = false;
            // Ascending by year, the 2005 album comes first.
            Assert.Equal("Blue Hours", CoverAlbums(cc)[0]);

            cc.DoRepopulate();
            Call(cc, "DoLayout");
            List<object> particles = Field<IList>(cc, "m_lstParticles").Cast<object>().ToList();
            // Finds the particle whose private Album property holds the wanted album, and uses its
            // position as the context-menu index.
            int nIndex = particles.FindIndex(p => ((Library.Album)p.GetType().GetProperty("Album", Any).GetValue(p)).Name == "Northern Lights");
            cc.nContextMenuItemIndex = nIndex;
            Call(cc, "contextPlay_Click", null, EventArgs.Empty);
            Assert.Equal(new[] { "Play:Northern Lights" }, m_played);

            // "Vol1" with counter 1 and "Vol" with counter 11 are two albums, not one key
            ArrayList vols = new ArrayList(Enumerable.Range(0, 12).Select(i => m_lib.AddAlbum(m_lib.ListArtists[0], i == 1 ? "Vol1" : "Vol", DateTime.Now, "mp3")).ToList());
            cc.SortMode = MooseOptions.SORT_MODE.NAME;
            Assert.Equal(12, cc.SortAlbumList(vols).Count);

            // by brightness, a fraction: the darker grey first; Average keeps every album
            ((Library.Album)vols[0]).AlbumArtworkColour = System.Drawing.Color.FromArgb(90, 90, 90);
            ((Library.Album)vols[1]).AlbumArtworkColour = System.Drawing.Color.FromArgb(30, 30, 30);
            cc.SortMode = MooseOptions.SORT_MODE.COLOUR;
            MooseForm.Options.ColourSortingMode = MooseOptions.ColourSortMode.Brightness;
            Assert.Same(vols[1], cc.SortAlbumList(vols)[0]);
            MooseForm.Options.ColourSortingMode = MooseOptions.ColourSortMode.Average;
            Assert.Equal(12, cc.SortAlbumList(vols).Count);
        }

        [Fact]
        public void CoverChooserPagesThroughTheAlbums()
        {
            LibraryCoverChooser cc = NewCoverChooser();
            // Max covers 2, then Return: over the box, Mono's drop-down clicks it
            ToolStripTextBox max = Field<ToolStripTextBox>(cc, "menuToolMaxCovers1");
            max.Text = "2";
            // Clicking the box applies the value, as Return would.
            max.PerformClick();
            int nPage = Field<int>(cc, "m_nAlbumsThatWecouldDisplay");
            // The page may hold more covers than the maximum typed, but the test only allows 2 to
            // 4.
            Assert.InRange(nPage, 2, 4);
            Assert.Equal(nPage, cc.VisibleParticleCount());

            Call(cc, "toolStripButtonNext_Click", null, EventArgs.Empty);
            // Next moves by one page but stops at the last album: with a page of 3, the offset
            // becomes min(3, 5-3) = 2.
            Assert.Equal(Math.Min(nPage, 5 - nPage), Field<int>(cc, "m_nStartOffset"));
            Call(cc, "toolStripButtonPrevious_Click", null, EventArgs.Empty);
            Assert.Equal(0, Field<int>(cc, "m_nStartOffset"));
        }

        [Fact]
        public void CoverChooserGenreMenuFilters()
        {
            LibraryCoverChooser cc = NewCoverChooser();
            ToolStripMenuItem genres = Field<ToolStripMenuItem>(cc, "menuToolSearchGenre");
            cc.BuildGenreMenu(genres, false);
            // Rock is the genre of one album only.
            genres.DropDownItems.Cast<ToolStripItem>().First(i => i.Name == "Rock").PerformClick();
            Assert.Equal(new[] { "Static Bloom" }, CoverAlbums(cc));
        }

        [Fact]
        public void TrackMenuPlaysOneSongInTheChosenMode()
        {
            ToolStripMenuItem menu = new ToolStripMenuItem();
            Library.Album blue = m_lib.FindArtist("Marco Vettel Trio").ListAlbums[0];
            LibraryForm.m_LibraryMenuHelper.TracksMenuQueueMode = QueueMode.Insert;
            LibraryForm.m_LibraryMenuHelper.BuildTracksMenu(menu, blue);
            Assert.Same(blue, LibraryForm.m_LibraryMenuHelper.TracksMenuAlbum);
            // Track numbers are shown zero-padded to two digits before the title.
            Assert.Equal(new[] { "01. Blue Hours", "02. Midnight Walk", "03. Cafe Noir" }, menu.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
        }

        // ---------------------------------------------------------------- tree decoders

        LibraryTreeControl NewTree()
        {
            LibraryTreeControl tc = new LibraryTreeControl();
            tc.SetStatusText += delegate { };
            tc.QueueCLICommand += delegate(string sCommand, bool bPlayer) { m_commands.Add(sCommand); return true; };
            Show(tc);
            // The tree starts empty, so each test adds only the nodes it asks about.
            tc.treeView1.Nodes.Clear();
            return tc;
        }

        static LibraryTreeControl.LibraryTreeNode AddRequestNode(LibraryTreeControl tc, string sName)
        {
            LibraryTreeControl.LibraryTreeNode node = new LibraryTreeControl.LibraryTreeNode(sName, sName, null, 0);
            // The "_dummy" child gives the node an expander, so Expand runs the tree's handler,
            // which queues the request command recorded in m_commands.
            node.Nodes.Add(new LibraryTreeControl.LibraryTreeNode("", "_dummy", null, 14));
            tc.treeView1.Nodes.Add(node);
            return node;
        }

        static List<string> Children(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        }

        // the reply lines are the server stand-in's
        [Fact]
        public void TreeDecodersTurnServerRepliesIntoNodes()
        {
            LibraryTreeControl tc = NewTree();

            LibraryTreeControl.LibraryTreeNode albums = AddRequestNode(tc, "cli_albums_3");
            albums.Expand();
            // The node name "cli_albums_3" selects the request that Expand sends.
            Assert.Equal("albums 0 1000 tags:jaly", m_commands.Last());
            string sReply = "albums 0 1000 tags%3Ajaly count%3A2 id%3A5 artwork_track_id%3Aa1c0e005 artist%3AMarco%20Vettel%20Trio album%3ABlue%20Hours year%3A1998 id%3A2 artist%3AAmber%20Lane album%3AHarbour%20Songs year%3A2007";
            Assert.True(tc.DecodeAlbums(ref sReply));
            // Each album node is labelled "Album [Artist], year", and its key is the album id.
            Assert.Equal(new[] { "Blue Hours [Marco Vettel Trio], 1998", "Harbour Songs [Amber Lane], 2007" }, Children(albums).OrderBy(s => s));
            Library.Album album = (Library.Album)((LibraryTreeControl.LibraryTreeNode)albums.Nodes.Find("5", false)[0]).LibraryEntry;
            Assert.Equal(5, album.ID);
            // The artwork_track_id tag becomes the album's AlbumArtworkID.
            Assert.Equal("a1c0e005", album.AlbumArtworkID);

            // a reply that nobody asked for is not the tree's
            Assert.False(tc.DecodeAlbums(ref sReply));

            LibraryTreeControl.LibraryTreeNode artists = AddRequestNode(tc, "cli_artists_all");
            artists.Expand();
            Assert.Equal("artists 0 1000", m_commands.Last());
            // Percent-encoded UTF-8 in the reply is decoded into the accented node text.
            sReply = "artists 0 1000 count%3A2 id%3A1 artist%3AAmber%20Lane id%3A3 artist%3ASigr%C3%BAn%20%C3%93lafsd%C3%B3ttir";
            Assert.True(tc.DecodeArtists(ref sReply));
            Assert.Contains(artists.Nodes.Cast<TreeNode>(), n => n.Name == "cli_artist_3" && n.Text == "Sigrún Ólafsdóttir");

            LibraryTreeControl.LibraryTreeNode genres = AddRequestNode(tc, "cli_genres");
            genres.Expand();
            Assert.Equal("genres 0 1000", m_commands.Last());
            sReply = "genres 0 1000 count%3A2 id%3A2 genre%3AElectronic id%3A5 genre%3AFolk";
            Assert.True(tc.DecodeGenres(ref sReply));
            Assert.Contains(genres.Nodes.Cast<TreeNode>(), n => n.Name == "cli_genre_5" && n.Text == "Folk");

            LibraryTreeControl.LibraryTreeNode tracks = AddRequestNode(tc, "cli_tracks_all");
            tracks.Expand();
            Assert.Equal("titles 0 200 tags:ta", m_commands.Last());
            sReply = "titles 0 200 tags%3Ata count%3A1 id%3A23 title%3ACaf%C3%A9%20Noir tracknum%3A3 artist%3AMarco%20Vettel%20Trio";
            Assert.True(tc.DecodeTracks(ref sReply));
            // The node is found by the song id, and the song's name is decoded from "Caf%C3%A9".
            Assert.Equal("Café Noir", ((Library.Song)((LibraryTreeControl.LibraryTreeNode)tracks.Nodes.Find("23", false)[0]).LibraryEntry).Name);

            LibraryTreeControl.LibraryTreeNode folders = AddRequestNode(tc, "cli_musicfolders");
            folders.Expand();
            Assert.Equal("musicfolder 0 1000", m_commands.Last());
            sReply = "musicfolder 0 1000 count%3A2 id%3A10000 filename%3AAmber%20Lane type%3Afolder id%3A100 filename%3AEvening.m3u type%3Aplaylist";
            Assert.True(tc.DecodeMusicFolder(ref sReply));
            // Folder nodes are named "cli_musicfolder_" plus the id; the playlist entry appears
            // under its file name.
            Assert.Contains(folders.Nodes.Cast<TreeNode>(), n => n.Name == "cli_musicfolder_10000" && n.Text == "Amber Lane");
            Assert.Contains("Evening.m3u", Children(folders));
        }

        [Fact]
        public void TreeDecodersReportAnEmptyReply()
        {
            LibraryTreeControl tc = NewTree();
            LibraryTreeControl.LibraryTreeNode playlists = AddRequestNode(tc, "cli_playlists");
            playlists.Expand();
            Assert.Equal("playlists 0 1000", m_commands.Last());
            string sReply = "playlists 0 1000 count%3A0";
            Assert.True(tc.DecodePlaylists(ref sReply));
            // A count of 0 still counts as handled, and the node gets one placeholder child whose
            // text starts with "no ".
            Assert.Contains(playlists.Nodes.Cast<TreeNode>(), n => n.Text.StartsWith("no "));
        }
    }
}

/*
 * Drives the Now Playing window through reflection: private fields, handlers and methods are
 * reached by name, and clicks go through PerformClick or Control.OnClick. Each test asserts on the
 * command strings the form raises through FireEvent, which are collected in m_sent and drained by
 * Sent. Playlists are pushed into gvPlaylist through MooseForm.DoUpdatePlaylistViews, which
 * reaches this form through the static m_frmPlaying. A single MooseForm is kept in s_main for all
 * tests. Several tests change static state in MooseForm.Options or MooseOptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Moose.Tests
{
    // The Now Playing window as MooseForm builds it: the real NowPlayingForm with MooseForm.Options in place,
    // its FireEvent subscribed before it is shown (so Load hands the events on to gvPlaylist), then its
    // controls and handlers used as a user would; every command the window fires is recorded.
    [Collection("WinForms")]
    public class NowPlayingTests : IDisposable
    {
        /// <summary>
        /// Covers static and instance members of any visibility, so private controls, handlers and
        /// MooseForm's static fields can be found by name.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        /// <summary>
        /// Created by the first test that runs and then shared, because building MooseForm is what
        /// sets MooseForm.Options.
        /// </summary>
        static MooseForm s_main;
        readonly NowPlayingForm m_form;
        readonly List<string> m_sent = new List<string>();

        /// <summary>
        /// FireEvent must be subscribed before Show, because Load passes it on to gvPlaylist and
        /// grid commands then reach m_sent as well. DoEvents lets Load and layout run. Anything
        /// sent during start-up is cleared, so each test sees only the commands it caused.
        /// </summary>
        public NowPlayingTests()
        {
            if (s_main == null)
                s_main = new MooseForm();      // sets MooseForm.Options as the program does
            m_form = new NowPlayingForm();
            m_form.FireEvent += (sender, e) => m_sent.Add(e.Command);
            m_form.Size = new Size(1000, 560);
            m_form.Show();
            Application.DoEvents();
            m_sent.Clear();
        }

        public void Dispose()
        {
            // what FormClosing would unhook, without its "shutdown" and Application.Exit
            MooseOptions.OptionsChangedGUI -= (OptionsChangedGUIEventHandler)Delegate.CreateDelegate(typeof(OptionsChangedGUIEventHandler), m_form, "OptionsChangedGUI");
            PlayerInfo.PlayerInfoChanged -= (PlayerInfoChangedEventHandler)Delegate.CreateDelegate(typeof(PlayerInfoChangedEventHandler), m_form, "PlayerInfoChanged");
            // The static is cleared so MooseForm no longer updates a window that is about to be
            // disposed.
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, null);
            m_form.Hide();
            m_form.Dispose();
        }

        T Field<T>(string name)
        {
            return (T)typeof(NowPlayingForm).GetField(name, Any).GetValue(m_form);
        }

        void Call(string method, params object[] args)
        {
            typeof(NowPlayingForm).GetMethod(method, Any).Invoke(m_form, args);
        }

        void Click(string control)
        {
            // The control is looked up by its field name. ToolStrip items take PerformClick, and
            // anything else is treated as a Control.
            object o = Field<object>(control);
            if (o is ToolStripItem)
                ((ToolStripItem)o).PerformClick();
            else    // as a mouse click does (PerformClick skips controls that cannot take the focus)
                typeof(Control).GetMethod("OnClick", Any).Invoke(o, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Returns the commands sent since the last call and empties the record, so one test can
        /// check several rounds separately.
        /// </summary>
        List<string> Sent()
        {
            List<string> l = new List<string>(m_sent);
            m_sent.Clear();
            return l;
        }

        PlaylistControl Grid { get { return Field<PlaylistControl>("gvPlaylist"); } }

        // the player's playlist, as MooseForm builds it from the status replies
        static Playlist MakePlaylist(params string[] entries)
        {
            Playlist list = new Playlist("current");
            for (int i = 0; i < entries.Length; i++)
            {
                string[] f = entries[i].Split('|');   // title|artist|album|file
                list.AppendToPlaylist(i, (100 + i).ToString(), f[0], "file:///music/" + f[3], f[1], f[2], "2004", (i + 1).ToString(), 200 + i,
                    new List<string>(), "", "320", "mp3", 1, -1, "", "", "", f[1], f[1], "", "");
            }
            return list;
        }

        // fills gvPlaylist the way the program does: MooseForm.UpdatePlaylistViews raises UpdatePlaylistView
        void ShowPlaylist(Playlist list, int nPlaying)
        {
            // The list and playing index are set directly on PlayerInfo. m_frmPlaying is then
            // pointed at this form, since Dispose and other tests clear or replace it.
            m_form.PlayerInfo.PlayerPlaylist = list;
            m_form.PlayerInfo.m_nPlayingIndex = nPlaying;
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, m_form);
            s_main.DoUpdatePlaylistViews();
        }

        /// <summary>
        /// Rows 0 and 4 are the same song. Rows 1 and 3 have flac and wav files, and the other rows
        /// are mp3. Amber Lane's Northern Lights covers rows 0, 1 and 4, and Bo Dane's Blue Hours
        /// covers rows 2 and 3.
        /// </summary>
        static readonly string[] Five =
        {
            "One|Amber Lane|Northern Lights|a/1.mp3", "Two|Amber Lane|Northern Lights|a/2.flac",
            "Three|Bo Dane|Blue Hours|b/3.mp3", "Four|Bo Dane|Blue Hours|b/4.wav", "One|Amber Lane|Northern Lights|a/1.mp3"
        };

        /// <summary>
        /// Replaces the grid's selection with exactly the given row indexes.
        /// </summary>
        void Select(params int[] rows)
        {
            Grid.ClearSelection();
            foreach (int r in rows)
                Grid.Rows[r].Selected = true;
        }

        [Fact]
        public void Cover_IsFetchedFromTheServerForANewTrack()
        {
            // the server's HTTP side: music/<id>/cover
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            // A free port is found the same way as in the socket tests, then HTTP is served on it.
            probe.Start();
            int nPort = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            System.Net.HttpListener http = new System.Net.HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + nPort + "/");
            http.Start();
            byte[] png;
            using (Bitmap bmp = new Bitmap(40, 30))
            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                png = ms.ToArray();
            }
            List<string> asked = new List<string>();
            // Answers exactly one request with a 40×30 PNG and records the path that was asked
            // for.
            http.BeginGetContext(ar =>
            {
                System.Net.HttpListenerContext ctx = http.EndGetContext(ar);
                asked.Add(ctx.Request.Url.AbsolutePath);
                ctx.Response.ContentType = "image/png";
                ctx.Response.OutputStream.Write(png, 0, png.Length);
                ctx.Response.Close();
            }, null);
            try
            {
                // The cover is fetched from ImageURL, not from the file passed in. One request for
                // /music/7/cover is expected, and the image keeps its own 40×30 size.
                m_form.ImageURL = "http://127.0.0.1:" + nPort + "/music/7/cover";
                Assert.True(m_form.UpdateCoverImage("", "", "file:///music/a/2.mp3", "Two"));
                Assert.Equal(new[] { "/music/7/cover" }, asked);
                Assert.Equal(new Size(40, 30), m_form.ImgCover.Size);
            }
            finally
            {
                http.Close();
            }
        }

        [Fact]
        public void PlayPause_FollowsPowerAndMode()
        {
            // With power on and the mode at stop, play sends 'play'. Once the mode is play,
            // UpdatePlayButton shows the pause button, which sends 'pause'. With power off, the
            // play button sends 'button power' before 'play'.
            m_form.PlayerInfo.UpdatePowerInformation("1");
            m_form.PlayerInfo.Mode = "stop";
            Click("buttonPlay3");
            m_form.PlayerInfo.Mode = "play";
            Call("UpdatePlayButton");
            Assert.True(Field<Button>("buttonPause3").Visible);
            Click("buttonPause3");
            m_form.PlayerInfo.UpdatePowerInformation("0");
            Click("buttonPlay3");
            Assert.Equal(new[] { "play", "pause", "button power", "play" }, Sent());
        }

        [Fact]
        public void StopNextPreviousPower_SendTheirCommands()
        {
            // Stop has a command of its own, while next, previous and power go out as 'button'
            // commands.
            Click("buttonStop3");
            Click("buttonNext3");
            Click("buttonPrevious3");
            Click("buttonPower3");
            Assert.Equal(new[] { "stop", "button jump_fwd", "button jump_rew", "button power" }, Sent());
        }

        [Fact]
        public void ClickOnTheTimeBar_SeeksInProportion()
        {
            // With a 200 s duration, a click at the centre of the time bar's rectangle seeks to
            // 200 × 1/2 = 100 s. The mouse-up handler is called directly with that point.
            m_form.PlayerInfo.UpdateDuration(200);
            Rectangle rect = (Rectangle)typeof(NowPlayingForm).GetMethod("GetTimeRect", Any).Invoke(m_form, null);
            Point pt = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
            Call("NowPlayingForm_DoMouseUp", m_form, new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
            Assert.Equal(new[] { "time 100" }, Sent());

            // party mode forbids seeking unless the options allow it
            MooseForm.Options.PartySeeking = false;
            m_form.PartyMode = true;
            Call("NowPlayingForm_DoMouseUp", m_form, new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0));
            m_form.PartyMode = false;
            Assert.Empty(Sent());
        }

        [Fact]
        public void Volume_SliderPlusMinusAndMute()
        {
            // Setting Value already sends 'mixer volume 40'. Each ± click then moves the volume by
            // 5, giving 40 → 45 → 40.
            VolumeSlider slider = Field<VolumeSlider>("buttonVolume");
            slider.Value = 40;
            m_form.TouchScreenMode = true;      // the ± buttons are shown in touch mode
            Click("buttonVolUp");
            Click("buttonVolDown");
            m_form.TouchScreenMode = false;
            Assert.Equal(new[] { "mixer volume 40", "mixer volume 45", "mixer volume 40" }, Sent());

            // the speaker icon mutes (a negative volume) and sets the volume back
            Click("labelVolume");
            // Muting stores the volume negated, so 40 becomes -40, and the second click brings
            // back the positive value.
            Assert.Equal(-40, slider.Value);
            Click("labelVolume");
            Assert.Equal(40, slider.Value);
            Assert.Equal(new[] { "mixer muting", "mixer volume 40" }, Sent());
        }

        [Fact]
        public void ShuffleAndRepeat_CycleAndChoose()
        {
            // Starting from shuffle 0 and repeat 2, the label clicks step each setting once:
            // shuffle 0 → 1 and repeat 2 wraps to 0. The menu items set a value directly, here
            // shuffle 2 and repeat 1.
            m_form.PlayerInfo.UpdateShuffle("0", 0);
            m_form.PlayerInfo.UpdateRepeat("2", 2);
            Call("labelShuffle_Click", null, EventArgs.Empty);     // the cycle
            Call("labelRepeat_Click", null, EventArgs.Empty);
            Click("menuShuffleAlbums");
            Click("menuRepeatSong");
            Assert.Equal(new[] { "playlist shuffle 1", "playlist repeat 0", "playlist shuffle 2", "playlist repeat 1" }, Sent());
        }

        [Fact]
        public void Playlist_ShowsTheItemsAndMarksThePlayingRow()
        {
            // Row 3 holds the list's own item object as its Tag, its title 'Four' and its length
            // of 203 s shown as 03:23.
            Playlist list = MakePlaylist(Five);
            ShowPlaylist(list, 2);
            Assert.Equal(5, Grid.Rows.Count);
            Assert.Same(list.Items[3], Grid.Rows[3].Tag);
            Assert.Equal("Four", Grid.Rows[3].Cells["ColumnTrack"].Value);
            Assert.Equal("03:23", Grid.Rows[3].Cells["ColumnLength"].Value);
            Assert.Equal(2, Grid.PlayingIndex);

            // the next refresh follows the new playing track and keeps the user's selection
            Select(4);
            ShowPlaylist(list, 3);
            Assert.Equal(3, Grid.PlayingIndex);
            Assert.True(Grid.Rows[4].Selected);
        }

        [Fact]
        public void Playlist_DragMovesTheRowsOnTheServer()
        {
            // Row 0 is dropped onto row 3. The drag data comes from the grid's own
            // GetDataForDragDrop and is wrapped under its type name. The drop point is converted
            // to screen coordinates, because DragEventArgs carries screen positions.
            ShowPlaylist(MakePlaylist(Five), 0);
            Select(0);
            object data = typeof(DragDropGridView).GetMethod("GetDataForDragDrop", Any).Invoke(Grid, null);
            Rectangle target = Grid.GetRowDisplayRectangle(3, false);
            Point screen = Grid.PointToScreen(new Point(target.X + 40, target.Y + target.Height / 2));
            DataObject dobj = new DataObject(data.GetType().ToString(), data);
            DragEventArgs drag = new DragEventArgs(dobj, 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move);
            typeof(DragDropGridView).GetMethod("OnDragDrop", Any).Invoke(Grid, new object[] { drag });
            // Dropping row 0 on row 3 is expected to send 'playlist move 0 2' and then refresh.
            Assert.Equal(new[] { "playlist move 0 2", "refresh playlist" }, Sent());

            // party mode without reordering lets nothing be dragged
            MooseForm.Options.PartyReorderPlaylist = false;
            m_form.PartyMode = true;
            // AllowReorder follows PartyMode while PartyReorderPlaylist is off.
            Assert.False(Grid.AllowReorder);
            m_form.PartyMode = false;
            Assert.True(Grid.AllowReorder);
        }

        [Fact]
        public void RemoveSelected_DeletesFromTheHighestIndexDown()
        {
            ShowPlaylist(MakePlaylist(Five), 0);
            Select(3, 1);
            Click("menuRemoveSelected");
            Assert.Equal(new[] { "saveundo", "playlist delete 3", "playlist delete 1", "refresh playlist" }, Sent());
        }

        [Fact]
        public void RemoveAllExceptBeforeAfter_KeepTheRightRows()
        {
            // With rows 1 and 3 selected, 'all except' deletes 4, 2 and 0 from the top down. 'All
            // before' deletes only row 0, which comes before the first selected row. 'All after'
            // deletes only row 4, after the last selected row.
            ShowPlaylist(MakePlaylist(Five), 0);
            Select(1, 3);
            Click("menuRemoveAllExcept");
            Assert.Equal(new[] { "saveundo", "playlist delete 4", "playlist delete 2", "playlist delete 0", "refresh playlist" }, Sent());
            Click("menuRemoveAllBefore");
            Assert.Equal(new[] { "saveundo", "playlist delete 0", "refresh playlist" }, Sent());
            Click("menuRemoveAllAfter");
            Assert.Equal(new[] { "saveundo", "playlist delete 4", "refresh playlist" }, Sent());

            // nothing selected: nothing removed (not the whole playlist)
            Grid.ClearSelection();
            Click("menuRemoveAllExcept");
            Click("menuRemoveAllBefore");
            Assert.Empty(Sent());
        }

        [Fact]
        public void RemoveSelectedAlbumAndArtist_RemoveAllTheirSongs()
        {
            // Row 2 is on Blue Hours, so removing its album deletes rows 3 and 2. Row 0 is by
            // Amber Lane, whose songs are rows 0, 1 and 4, so those are deleted highest first.
            ShowPlaylist(MakePlaylist(Five), 0);
            Select(2);
            Grid.contextRemoveSelectedAlbum_Click(null, EventArgs.Empty);
            Assert.Equal(new[] { "saveundo", "playlist delete 3", "playlist delete 2", "refresh playlist" }, Sent());
            Select(0);
            Grid.contextRemoveSelectedArtists_Click(null, EventArgs.Empty);
            Assert.Equal(new[] { "saveundo", "playlist delete 4", "playlist delete 1", "playlist delete 0", "refresh playlist" }, Sent());
        }

        [Fact]
        public void RemoveAll_ClearsThePlaylist()
        {
            // Removing everything sends one 'playlist clear' rather than a delete for each row.
            ShowPlaylist(MakePlaylist(Five), 0);
            Click("menuRemoveAll");
            Assert.Equal(new[] { "saveundo", "playlist clear", "refresh playlist" }, Sent());
        }

        [Fact]
        public void RemoveDuplicatesLossyLossless_PickTheRightSongs()
        {
            // The grid is not refilled between clicks, so each click works on all five rows. Only
            // row 4 repeats an earlier song, so it alone is removed as a duplicate. Lossless picks
            // the flac and wav rows 3 and 1, and lossy picks the mp3 rows 4, 2 and 0. None of
            // these sends 'saveundo'.
            ShowPlaylist(MakePlaylist(Five), 0);
            Click("menuRemoveAllDuplicates");
            Assert.Equal(new[] { "playlist delete 4", "refresh playlist" }, Sent());
            Click("menuRemoveAllLossless");
            Assert.Equal(new[] { "playlist delete 3", "playlist delete 1", "refresh playlist" }, Sent());
            Click("menuRemoveAllLossy");
            Assert.Equal(new[] { "playlist delete 4", "playlist delete 2", "playlist delete 0", "refresh playlist" }, Sent());
        }

        [Fact]
        public void PlaylistContextMenu_IsAttachedAndObeysParty()
        {
            // The menu is attached to the grid itself. With PartyShowContextMenus off, party mode
            // must stop it from opening, which is checked through Visible right after Show.
            ShowPlaylist(MakePlaylist(Five), 0);
            ContextMenuStrip menu = Field<ContextMenuStrip>("contextPlaylist");
            Assert.Same(menu, Grid.ContextMenuStrip);

            MooseForm.Options.PartyShowContextMenus = false;
            m_form.PartyMode = true;
            menu.Show(Grid, new Point(10, 10));
            bool bShownInParty = menu.Visible;
            menu.Close();
            m_form.PartyMode = false;
            menu.Show(Grid, new Point(10, 10));
            bool bShown = menu.Visible;
            menu.Close();
            Assert.False(bShownInParty);
            Assert.True(bShown);
        }

        [Fact]
        public void SongInfoAndMusicIP_UseTheSelectedOrPlayingSong()
        {
            // Ids are 100 plus the index, so the playing row 1 gives 101. Once row 3 is selected,
            // both the context Song Info and the MusicIP mix use 103.
            ShowPlaylist(MakePlaylist(Five), 1);
            Click("songInfoToolStripMenuItem1");     // Browser > Song Info: nothing selected, the playing song
            Select(3);
            Click("songInfoToolStripMenuItem");
            Click("contextCreateMIPPlaylist");
            Click("menuRefresh");
            Assert.Equal(new[] { "open songinfo 101", "open songinfo 103", "musicip mix song_id:103 tags:gald", "refresh playlist" }, Sent());
        }

        [Fact]
        public void RandomMixAndUrl_SendTheirCommands()
        {
            // The random album mix is preceded by 'saveundo'. The URL box plays its text when
            // Return is released, and its KeyUp handler is called directly.
            Click("menuRandomAlbum");
            ToolStripTextBox box = Field<ToolStripTextBox>("toolStripTextBoxTuneInURL");
            box.Text = "http://127.0.0.1/stream.mp3";
            Call("toolStripTextBoxTuneInURL_KeyUp", box, new KeyEventArgs(Keys.Return));
            Assert.Equal(new[] { "saveundo", "randomplay albums", "playlist play http://127.0.0.1/stream.mp3" }, Sent());
        }

        [Fact]
        public void WebLookups_SearchForTheArtist()
        {
            // With tags used for Now Playing, the lookups take the artist from the playing info.
            // 'Amber Lane' becomes Amber_Lane in the Wikipedia path and Amber%20Lane in the Google
            // query.
            MooseForm.Options.UseTagsForNowPlaying = true;
            m_form.PlayerInfo.SetInfo("Paper Boats", "Amber Lane", "Northern Lights", "file:///music/a/2.mp3", "Paper Boats", "", "play", 1, 5, "320");
            Click("menuWikipediaLookup");
            Click("menuGoogleLookup");
            Assert.Equal(new[] { "open url http://en.wikipedia.org/wiki/Amber_Lane", "open url http://www.google.com/search?q=Amber%20Lane" }, Sent());
        }

        [Fact]
        public void ClickOnTheStars_SetsTheRating()
        {
            // PercentRatings off selects star ratings. A point just past 7/10 of the rating
            // rectangle's width falls in the fourth star, so the click sends 'setrating 4' and
            // also updates PlayingRating locally.
            m_form.PlayerInfo.PlayingRating = 2;
            m_form.PercentRatings = false;
            Rectangle rect = (Rectangle)typeof(NowPlayingForm).GetMethod("GetTrackRatingRect", Any).Invoke(m_form, null);
            int x = rect.X + rect.Width * 7 / 10 + 1;       // the fourth of five stars
            Call("NowPlayingForm_DoMouseUp", m_form, new MouseEventArgs(MouseButtons.Left, 1, x, rect.Y + rect.Height / 2, 0));
            Assert.Equal(new[] { "setrating 4" }, Sent());
            Assert.Equal(4, m_form.PlayerInfo.PlayingRating);

            // no rating known (no TrackStat): the stars do nothing
            m_form.PlayerInfo.PlayingRating = -1;
            Call("NowPlayingForm_DoMouseUp", m_form, new MouseEventArgs(MouseButtons.Left, 1, x, rect.Y + rect.Height / 2, 0));
            Assert.Empty(Sent());
        }

        [Fact]
        public void PopcornAndCustomButtons_SendTheButtonOrTheMacro()
        {
            // The custom button is added to the shared static list and removed in finally so other
            // tests never see it. Opening the popcorn menu builds its items from that list. The
            // standard item sends 'button popcorn', a custom button sends its macro prefixed with
            // MACRO:, and the remote's popcorn button sends the same as the standard item.
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, m_form);
            CustomButton cb = new CustomButton();
            cb.Name = "Jazz";
            cb.Macro = "playlist play jazz";
            cb.Visible = true;
            MooseOptions.CustomButtonList.m_lstButtons.Add(cb);
            try
            {
                ContextMenuStrip menu = Field<ContextMenuStrip>("contextPopcorn");
                Call("contextPopcorn_Opening", menu, new CancelEventArgs());
                ((ToolStripMenuItem)menu.Items["Popcorn"]).PerformClick();
                ToolStripMenuItem jazz = menu.Items.OfType<ToolStripMenuItem>().First(i => i.Text == "Jazz");
                jazz.PerformClick();
                Call("buttonRemotePopcorn_Click", null, EventArgs.Empty);
            }
            finally
            {
                MooseOptions.CustomButtonList.m_lstButtons.Remove(cb);
            }
            Assert.Equal(new[] { "button popcorn", "MACRO:playlist play jazz", "button popcorn" }, Sent());
        }

        [Fact]
        public void PlayersMenu_ChangesThePlayer()
        {
            // There are two players and only one is connected. The menu keys its items by MAC,
            // ticks the current player and disables the disconnected one. Choosing the current
            // player still sends changeplayer with its MAC.
            PlayerClient living = new PlayerClient { Index = 1, MAC = "00:04:20:12:34:56", IP = "127.0.0.1", Name = "Living Room", Connected = true };
            PlayerClient kitchen = new PlayerClient { Index = 2, MAC = "00:04:20:ab:cd:ef", IP = "127.0.0.1", Name = "Kitchen", Connected = false };
            MooseOptions.Clients.Clear();
            MooseOptions.Clients.Add(living);
            MooseOptions.Clients.Add(kitchen);
            m_form.PlayerInfo.PlayerMAC = living.MAC;
            try
            {
                m_form.BuildPlayersMenu();
                ToolStripMenuItem menu = Field<ToolStripMenuItem>("playerToolStripMenuItem");
                ToolStripMenuItem first = (ToolStripMenuItem)menu.DropDownItems[living.MAC];
                Assert.True(first.Checked);
                Assert.False(menu.DropDownItems[kitchen.MAC].Enabled);
                first.PerformClick();
            }
            finally
            {
                MooseOptions.Clients.Clear();
            }
            Assert.Equal(new[] { "changeplayer 00:04:20:12:34:56" }, Sent());
        }

        [Fact]
        public void TouchAndPartyModes_ChangeTheControls()
        {
            // Touch mode doubles the transport buttons' height and shows the volume ± buttons, and
            // a second click restores the height. Party mode with PartyShowMainMenu off hides the
            // transport buttons and the menu strip until it is turned off.
            Button next = Field<Button>("buttonNext3");
            int nHeight = next.Height;
            Click("menuTouchScreen");
            Assert.True(m_form.TouchScreenMode);
            Assert.Equal(nHeight * 2, next.Height);
            Assert.True(Field<Button>("buttonVolUp").Visible);
            Click("menuTouchScreen");
            Assert.Equal(nHeight, next.Height);

            MooseForm.Options.PartyShowMainMenu = false;
            Click("menuParty");
            Assert.True(m_form.PartyMode);
            Assert.False(next.Visible);
            Assert.False(Field<MenuStrip>("menuStrip").Visible);
            m_form.PartyMode = false;
            Assert.True(next.Visible);
            Assert.True(Field<MenuStrip>("menuStrip").Visible);
        }

        [Fact]
        public void EmbeddedLibrary_StaysDockedWhenShownAgain()
        {
            // MooseForm.OpenLibraryForm: EmbedLibrary = true, then EmbeddedLibraryHidden = false and EmbedLibrary = true again
            LibraryForm.m_mainForm = s_main;
            // The library form is built after its static main form is set. After the embed
            // sequence it must be owned by the Now Playing form, be visible and take the place of
            // the playlist grid.
            LibraryForm lib = new LibraryForm();
            try
            {
                m_form.m_frmLib = lib;
                m_form.EmbedLibrary = true;
                m_form.EmbeddedLibraryHidden = false;
                m_form.EmbedLibrary = true;
                Assert.Same(m_form, lib.Owner);
                Assert.True(lib.Visible);
                Assert.False(Grid.Visible);
            }
            finally
            {
                m_form.m_frmLib = null;
                lib.Dispose();
            }
        }

        [Fact]
        public void Toast_ShowsWhenTheServerReportsANewTrack()
        {
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, m_form);
            // Reading Handle creates the main window if it does not exist yet. The raw status
            // reply then starts with the MAC chosen as player 1, percent-encoded, and reports a
            // playing track with id 42, which is expected to raise the toast.
            IntPtr hMain = s_main.Handle;     // the main form's window, which the reply handling invokes on
            MooseForm.Options.m_sPlayer1 = "00:04:20:12:34:56";
            MooseForm.Options.m_nPlayer = 1;
            s_main.socket_data_arrival("00%3A04%3A20%3A12%3A34%3A56 status - 1 tags%3Aal player_connected%3A1 power%3A1 mode%3Aplay " +
                "playlist_cur_index%3A0 playlist_tracks%3A1 playlist%20index%3A0 id%3A42 title%3ATwo artist%3AAmber%20Lane album%3ANorthern%20Lights\n");
            ToastForm toast = (ToastForm)typeof(MooseForm).GetField("m_frmToast", Any).GetValue(s_main);
            try
            {
                Assert.NotNull(toast);
                Assert.True(toast.Visible);
            }
            finally
            {
                if (toast != null)
                    toast.Close();
            }
        }

        [Fact]
        public void PowerOffAndOn_ClearsTheListThenPollsAndRebuildsIt()
        {
            typeof(MooseForm).GetField("m_frmPlaying", Any).SetValue(null, m_form);
            IntPtr hMain = s_main.Handle;
            MooseForm.Options.m_sPlayer1 = "00:04:20:12:34:56";
            MooseForm.Options.m_nPlayer = 1;
            // Each reply reports five tracks, with the given range and power. The test expects
            // m_nPlaylistBuildingPass, read by reflection, to be zero once the build stops and
            // non-zero once a new build starts.
            FieldInfo pass = typeof(MooseForm).GetField("m_nPlaylistBuildingPass", Any);
            Action<string, string> status = (sRange, sPower) => s_main.socket_data_arrival("00%3A04%3A20%3A12%3A34%3A56 status " + sRange +
                " tags%3Aal player_connected%3A1 power%3A" + sPower + " mode%3Astop playlist_cur_index%3A0 playlist_tracks%3A5\n");
            ShowPlaylist(MakePlaylist(Five), 0);

            status("- 1", "0");         // powered off: the list is cleared, and the reply starts a rebuild
            Assert.Null(m_form.PlayerInfo.PlayerPlaylist);
            status("0 50", "0");        // the rebuild's reply, still off: the build stops, so the status poll goes on
            Assert.Equal(0, pass.GetValue(s_main));
            status("- 1", "1");         // powered on: the list is built again
            Assert.NotEqual(0, pass.GetValue(s_main));
        }

        [Fact]
        public void TrayIcon_ShowsAndItsMenuControlsThePlayer()
        {
            // ShowTrayIcon hides the window, shows the notify icon and sends 'set MinimiseToTray
            // true'. The tray's Controls items fire their commands, with Power sending a plain
            // 'power' unlike the form's button. Unminimising shows the window and sets the option
            // back to false.
            m_form.ShowTrayIcon();
            Assert.False(m_form.Visible);
            Assert.True(Field<NotifyIcon>("m_notifyicon").Visible);
            ContextMenu tray = Field<ContextMenu>("m_menuTray");
            MenuItem controls = tray.MenuItems.Cast<MenuItem>().First(m => m.Text == "Controls");
            foreach (string s in new[] { "Play", "Pause", "Stop", "Next track", "Previous track", "Power" })
                controls.MenuItems.Cast<MenuItem>().First(m => m.Text == s).PerformClick();
            m_form.TrayIcon_Unminimise();
            Assert.True(m_form.Visible);
            Assert.Equal(new[] { "set MinimiseToTray true", "play", "pause", "stop", "button jump_fwd", "button jump_rew", "power", "set MinimiseToTray false" }, Sent());
        }
    }
}

/*
 * Hosts four tabs (library lists, tree, cover chooser, now playing playlist) and a status strip
 * inside a custom-drawn window that can stand alone or be embedded. Setting MainForm connects the
 * child controls' delegates to MooseForm handlers, except LoadLibrary and SetStatusText, which
 * this form handles itself; the child controls then talk to the main form through those delegates.
 * Tab changes go through ShowSelectedTab, which tells the previously shown control that it is
 * hidden and the new one that it is shown, and stores the tab's Tag in the options.
 * RemoveWindowFurniture switches the title buttons and layout between the standalone and embedded
 * look, and the Decode methods pass the server's replies on to the tree control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// The music library window: the library lists, the tree, the cover chooser and the
    /// now playing playlist, each on its own tab. It can stand alone or be embedded in the
    /// Now Playing window (NowPlayingForm.EmbedLibrary).
    /// </summary>
    public class LibraryForm : MooseBaseForm
    {
        /// <summary>
        /// Static, so every LibraryForm shares one main form; LoadLibrary and the dock buttons go
        /// through it.
        /// </summary>
        public static MooseForm m_mainForm = null;
        public static LibraryMenuHelper m_LibraryMenuHelper = new LibraryMenuHelper();

        public event NowPlayingEventHandler FireEvent;

        /// <summary>
        /// The control last told Shown(true); it is null before the first tab is shown, and
        /// ShowControl ignores null because it matches none of the controls.
        /// </summary>
        private Control m_ctrlShown = null;
        private bool m_bPartyMode = false;
        private bool m_bTouchScreenMode = false;

        #region Designer Fields
        private System.ComponentModel.IContainer components = null;
        private TabControl tabControl;
        private TabPage tabLibrary;
        private TabPage tabTree;
        private TabPage tabCoverChooser;
        private TabPage tabNowPlaying;
        private LibraryControl libraryControl;
        private LibraryTreeControl libraryTreeControl;
        private LibraryCoverChooser libraryCoverChooser;
        private PlaylistControl gvPlaylist;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel statusText;
        private ToolStripStatusLabel statusArtists;
        private ToolStripStatusLabel statusAlbums;
        private ToolStripStatusLabel statusSongs;
        #endregion

        /// <summary>
        /// RemoveWindowFurniture(false) at the end shows the standalone buttons (close, minimise,
        /// dock) and lays out the tabs.
        /// </summary>
        public LibraryForm()
        {
            InitializeComponent();
            CustomTitleBar = true;
            DrawCustomTitleBar = true;
            DrawMooseGripper = true;
            Title = "Library";
            buttonNewTray.Visible = false;
            buttonNewMiniClose.Visible = false;
            buttonNewDock.Click += new EventHandler(buttonNewDock_Click);
            buttonNewUndock.Click += new EventHandler(buttonNewUndock_Click);
            RemoveWindowFurniture(false);
        }

        #region Properties set by MooseForm

        public MooseForm MainForm
        {
            get { return m_mainForm; }
            set
            {
                // Each assignment adds another subscription to every delegate below, so a second
                // assignment makes each of them call its handler twice.
                m_mainForm = value;

                libraryControl.PlayLibraryItem += new DelegatePlayLibraryItem(m_mainForm.PlayLibraryItem);
                libraryControl.PlayLibraryItems += new DelegatePlayLibraryItems(m_mainForm.PlayLibraryItems);
                libraryControl.QueueCLICommand += new DelegateQueueCLICommand(m_mainForm.QueueCLICommand);
                libraryControl.AddToFavourites += new DelegateAddToFavourites(m_mainForm.AddToFavourites);
                libraryControl.GetAlbumImage += new DelegateGetAlbumImage(m_mainForm.GetAlbumImage);
                libraryControl.PlayDroppedItem += new DelegatePlayDroppedItem(m_mainForm.PlayDroppedItem);
                // LoadLibrary and SetStatusText are this form's own methods, not the main form's.
                libraryControl.LoadLibrary += new DelegateLoadLibrary(LoadLibrary);
                libraryControl.SetStatusText += new DelegateSetStatusText(SetStatusText);

                libraryTreeControl.PlayLibraryItem += new DelegatePlayLibraryItem(m_mainForm.PlayLibraryItem);
                libraryTreeControl.QueueCLICommand += new DelegateQueueCLICommand(m_mainForm.QueueCLICommand);
                libraryTreeControl.AddToFavourites += new DelegateAddToFavourites(m_mainForm.AddToFavourites);
                libraryTreeControl.treeView1.GetAlbumImage += new DelegateGetAlbumImage(m_mainForm.GetAlbumImage);
                libraryTreeControl.LoadLibrary += new DelegateLoadLibrary(LoadLibrary);
                libraryTreeControl.SetStatusText += new DelegateSetStatusText(SetStatusText);

                libraryCoverChooser.PlayLibraryItem += new DelegatePlayLibraryItem(m_mainForm.PlayLibraryItem);
                libraryCoverChooser.QueueCLICommand += new DelegateQueueCLICommand(m_mainForm.QueueCLICommand);
                libraryCoverChooser.AddToFavourites += new DelegateAddToFavourites(m_mainForm.AddToFavourites);
                libraryCoverChooser.GetAlbumImage += new DelegateGetAlbumImage(m_mainForm.GetAlbumImage);
                libraryCoverChooser.LoadLibrary += new DelegateLoadLibrary(LoadLibrary);
                libraryCoverChooser.SetStatusText += new DelegateSetStatusText(SetStatusText);

                gvPlaylist.PlayDroppedItem += new DelegatePlayDroppedItem(m_mainForm.PlayDroppedItem);
                gvPlaylist.AddDroppedItem += new DelegateAddDroppedItem(m_mainForm.AddDroppedItem);
                gvPlaylist.FireEvent += new NowPlayingEventHandler(gvPlaylist_FireEvent);
                // Called after the playlist's FireEvent is connected, once every delegate above is
                // in place.
                gvPlaylist.InitialiseEventHandlers();
            }
        }

        public ServerInfo ServerInfo
        {
            set
            {
                // Only the tree and the cover chooser receive the server info; the library lists
                // do not.
                libraryTreeControl.ServerInfo = value;
                libraryCoverChooser.ServerInfo = value;
            }
        }

        public string CCRate
        {
            set { libraryCoverChooser.SetRefreshRate(value); }
        }

        public bool PartyMode
        {
            get { return m_bPartyMode; }
            set
            {
                m_bPartyMode = value;
                libraryControl.PartyMode = value;
                libraryTreeControl.PartyMode = value;
                libraryCoverChooser.PartyMode = value;
                // In party mode the options decide whether the playlist allows context menus and
                // reordering; leaving party mode allows both again.
                if (value)
                {
                    gvPlaylist.ContextMenuAllowed = MooseForm.Options.PartyShowContextMenus;
                    gvPlaylist.ReorderingAllowed = MooseForm.Options.PartyReorderPlaylist;
                }
                else
                {
                    gvPlaylist.ContextMenuAllowed = true;
                    gvPlaylist.ReorderingAllowed = true;
                }
            }
        }

        public bool TouchScreenMode
        {
            get { return m_bTouchScreenMode; }
            set
            {
                m_bTouchScreenMode = value;
                libraryControl.TouchScreenMode = value;
                libraryTreeControl.TouchScreenMode = value;
                libraryCoverChooser.TouchScreenMode = value;
            }
        }

        #endregion

        #region Wiring

        // The controls ask for the library and then wait for MooseForm.LoadLibraryCompleted,
        // so it is loaded once they have returned
        private Library LoadLibrary(ProgressChangedEventHandler callback)
        {
            // BeginInvoke only queues the load on the main form's UI thread and returns at once,
            // so this returns whatever MooseForm.Library holds right now.
            m_mainForm.BeginInvoke(new MethodInvoker(delegate() { m_mainForm.EnsureLibraryLoaded(callback); }));
            return MooseForm.Library;
        }

        private void gvPlaylist_FireEvent(object sender, PlayerEventArgs e)
        {
            // Forwards the playlist's events to whoever subscribed to this form; with no
            // subscriber they are dropped.
            if (FireEvent != null)
            {
                FireEvent(sender, e);
            }
        }

        // The controls' status texts: pane "" is the message, "artists", "albums" and "songs" are counts
        public void SetStatusText(string sMessage, string sPane, bool bGlobalMessage)
        {
            // Controls may call this from other threads; BeginInvoke runs it again on the UI
            // thread without waiting for it.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DelegateSetStatusText(SetStatusText), new object[] { sMessage, sPane, bGlobalMessage });
                return;
            }

            // Any pane name other than the three counts sets the message: ("12", "albums") shows
            // "Albums: 12", while ("Loading", "") shows just "Loading".
            switch (sPane)
            {
                case "artists":
                    statusArtists.Text = "Artists: " + sMessage;
                    break;
                case "albums":
                    statusAlbums.Text = "Albums: " + sMessage;
                    break;
                case "songs":
                    statusSongs.Text = "Songs: " + sMessage;
                    break;
                default:
                    statusText.Text = sMessage;
                    break;
            }
        }

        public PlaylistControl GetNowPlayingControl()
        {
            return gvPlaylist;
        }

        public void HighlightAfterOpening(string sAlbum, string sArtist, string sType)
        {
            libraryControl.HighlightAfterOpening(sAlbum, sArtist, sType);
        }

        public void PostLoadLibraryFromFile()
        {
            libraryControl.PostLoadLibraryFromFile();
        }

        #endregion

        #region Tabs

        public void SetTab(string sTabName)
        {
            // Any unknown name selects the library tab.
            TabPage page = tabLibrary;
            if (sTabName == "tree")
                page = tabTree;
            else if (sTabName == "coverchooser")
                page = tabCoverChooser;
            else if (sTabName == "nowplaying")
                page = tabNowPlaying;

            // Setting SelectedTab raises SelectedIndexChanged, which shows the page; if the page
            // is already selected but its control was never shown, as before the first change, it
            // is shown directly here.
            if (tabControl.SelectedTab != page)
            {
                tabControl.SelectedTab = page; // tabControl_SelectedIndexChanged shows it
            }
            else if (m_ctrlShown != page.Controls[0])
            {
                ShowSelectedTab();
            }
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowSelectedTab();
        }

        // Tell the control that was visible that it no longer is, and the new one that it is
        private void ShowSelectedTab()
        {
            // On the first call m_ctrlShown is null and this does nothing.
            ShowControl(m_ctrlShown, false);
            m_ctrlShown = tabControl.SelectedTab.Controls[0];
            ShowControl(m_ctrlShown, true);

            // The Tags ("library", "tree", "coverchooser", "nowplaying") match the names SetTab
            // accepts, so the stored tab can be passed straight back to it.
            MooseForm.Options.LastLibraryTab = (string)tabControl.SelectedTab.Tag;
        }

        private void ShowControl(Control ctrl, bool bShown)
        {
            // The now playing playlist is not a library control and gets no Shown calls.
            if (ctrl == libraryControl)
                libraryControl.Shown(bShown);
            else if (ctrl == libraryTreeControl)
                libraryTreeControl.Shown(bShown);
            else if (ctrl == libraryCoverChooser)
                libraryCoverChooser.Shown(bShown);
        }

        #endregion

        #region Window

        public void RemoveWindowFurniture(bool bRemove)
        {
            // PositionControls reads this flag to choose where the tabs start.
            m_bRemovedWindowFurniture = bRemove;
            // Mono keeps the window of a form that changes between child and top-level where it was (under its hidden
            // foster parent, or at the old size): a new window follows the change
            if (MooseForm.Mono && IsHandleCreated)
                RecreateHandle();
            // No border while embedded, a fixed single border when standalone.
            FormBorderStyle = bRemove ? FormBorderStyle.None : FormBorderStyle.FixedSingle;

            buttonNewClose.Visible = !bRemove;
            buttonNewMin.Visible = !bRemove;
            // Maximise and restore are never both visible: which one shows depends on the current
            // window state.
            buttonNewMax.Visible = !bRemove && WindowState != FormWindowState.Maximized;
            buttonNewRestore.Visible = !bRemove && WindowState == FormWindowState.Maximized;
            buttonNewDock.Visible = !bRemove;
            buttonNewUndock.Visible = bRemove;

            PositionControls();
            Invalidate();
        }

        private void buttonNewDock_Click(object sender, EventArgs e)
        {
            m_mainForm.EmbedLibrary(true);
        }

        private void buttonNewUndock_Click(object sender, EventArgs e)
        {
            m_mainForm.EmbedLibrary(false);
        }

        private void PositionControls()
        {
            Rectangle rc = GetClientRectangle();
            // Embedded, the tabs start 2 pixels below the undock button; standalone, below the
            // title bar. The status strip takes the bottom and the tabs the rest, so a 670-high
            // client area with nTop 30 and a 22-high strip leaves the tabs 618 high.
            int nTop = m_bRemovedWindowFurniture ? buttonNewUndock.Bottom + 2 : m_nTitleBarHeight;
            statusStrip.SetBounds(rc.X, rc.Bottom - statusStrip.Height, rc.Width, statusStrip.Height);
            tabControl.SetBounds(rc.X, rc.Y + nTop, rc.Width, rc.Height - nTop - statusStrip.Height);
        }

        private void LibraryForm_Layout(object sender, LayoutEventArgs e)
        {
            PositionControls();
        }

        private void LibraryForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Each child control gets its closing call before the form closes.
            libraryControl.FormClosing();
            libraryTreeControl.FormClosing();
            libraryCoverChooser.FormClosing();
        }

        #endregion

        #region Decoders of the server's replies, done by the tree

        /// <summary>
        /// Each decoder hands the reply to the tree control and returns its result unchanged.
        /// </summary>
        public bool DecodeMusicFolder(ref string sReply) { return libraryTreeControl.DecodeMusicFolder(ref sReply); }
        public bool DecodeCustomBrowse(ref string sReply) { return libraryTreeControl.DecodeCustomBrowse(ref sReply); }
        public bool DecodeRadios(ref string sReply) { return libraryTreeControl.DecodeRadios(ref sReply); }
        public bool DecodePlaylists(ref string sReply) { return libraryTreeControl.DecodePlaylists(ref sReply); }
        public bool DecodeDynamicPlaylists(ref string sReply) { return libraryTreeControl.DecodeDynamicPlaylists(ref sReply); }
        public bool DecodeAlbums(ref string sReply) { return libraryTreeControl.DecodeAlbums(ref sReply); }
        public bool DecodeArtists(ref string sReply) { return libraryTreeControl.DecodeArtists(ref sReply); }
        public bool DecodeTracks(ref string sReply) { return libraryTreeControl.DecodeTracks(ref sReply); }
        public bool DecodeGenres(ref string sReply) { return libraryTreeControl.DecodeGenres(ref sReply); }
        public bool DecodeFavourites(ref string sReply) { return libraryTreeControl.DecodeFavourites(ref sReply); }
        public bool DecodeStations(string sSite, ref string sReply) { return libraryTreeControl.DecodeStations(sSite, ref sReply); }

        // Song info is not shown in the library window
        public bool DecodeSongInfoItems(ref string sReply) { return false; }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // components holds the designer's non-visual components and is disposed with the form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The Tag strings set here are the names SetTab and ShowSelectedTab use; the status strip
        /// is not docked because PositionControls places it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabLibrary = new System.Windows.Forms.TabPage();
            this.libraryControl = new Moose.LibraryControl();
            this.tabTree = new System.Windows.Forms.TabPage();
            this.libraryTreeControl = new Moose.LibraryTreeControl();
            this.tabCoverChooser = new System.Windows.Forms.TabPage();
            this.libraryCoverChooser = new Moose.LibraryCoverChooser();
            this.tabNowPlaying = new System.Windows.Forms.TabPage();
            this.gvPlaylist = new Moose.PlaylistControl();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.statusText = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusArtists = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusAlbums = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusSongs = new System.Windows.Forms.ToolStripStatusLabel();
            this.tabControl.SuspendLayout();
            this.tabLibrary.SuspendLayout();
            this.tabTree.SuspendLayout();
            this.tabCoverChooser.SuspendLayout();
            this.tabNowPlaying.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gvPlaylist)).BeginInit();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabLibrary);
            this.tabControl.Controls.Add(this.tabTree);
            this.tabControl.Controls.Add(this.tabCoverChooser);
            this.tabControl.Controls.Add(this.tabNowPlaying);
            this.tabControl.Location = new System.Drawing.Point(8, 28);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(904, 612);
            this.tabControl.TabIndex = 0;
            this.tabControl.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
            // 
            // tabLibrary
            // 
            this.tabLibrary.Controls.Add(this.libraryControl);
            this.tabLibrary.Name = "tabLibrary";
            this.tabLibrary.Tag = "library";
            this.tabLibrary.Text = "Library";
            // 
            // libraryControl
            // 
            this.libraryControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.libraryControl.Name = "libraryControl";
            // 
            // tabTree
            // 
            this.tabTree.Controls.Add(this.libraryTreeControl);
            this.tabTree.Name = "tabTree";
            this.tabTree.Tag = "tree";
            this.tabTree.Text = "Tree";
            // 
            // libraryTreeControl
            // 
            this.libraryTreeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.libraryTreeControl.Name = "libraryTreeControl";
            // 
            // tabCoverChooser
            // 
            this.tabCoverChooser.Controls.Add(this.libraryCoverChooser);
            this.tabCoverChooser.Name = "tabCoverChooser";
            this.tabCoverChooser.Tag = "coverchooser";
            this.tabCoverChooser.Text = "Covers";
            // 
            // libraryCoverChooser
            // 
            this.libraryCoverChooser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.libraryCoverChooser.Name = "libraryCoverChooser";
            // 
            // tabNowPlaying
            // 
            this.tabNowPlaying.Controls.Add(this.gvPlaylist);
            this.tabNowPlaying.Name = "tabNowPlaying";
            this.tabNowPlaying.Tag = "nowplaying";
            this.tabNowPlaying.Text = "Now Playing";
            // 
            // gvPlaylist
            // 
            this.gvPlaylist.ContextMenuAllowed = true;
            this.gvPlaylist.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gvPlaylist.Name = "gvPlaylist";
            this.gvPlaylist.NowPlayingPlaylist = true;
            this.gvPlaylist.PInfo = null;
            this.gvPlaylist.ReorderingAllowed = true;
            // 
            // statusStrip
            // 
            this.statusStrip.Dock = System.Windows.Forms.DockStyle.None;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusText,
            this.statusArtists,
            this.statusAlbums,
            this.statusSongs});
            this.statusStrip.Location = new System.Drawing.Point(8, 640);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(904, 22);
            this.statusStrip.SizingGrip = false;
            // 
            // statusText
            // 
            this.statusText.Name = "statusText";
            this.statusText.Spring = true;
            this.statusText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusArtists
            // 
            this.statusArtists.Name = "statusArtists";
            // 
            // statusAlbums
            // 
            this.statusAlbums.Name = "statusAlbums";
            // 
            // statusSongs
            // 
            this.statusSongs.Name = "statusSongs";
            // 
            // LibraryForm
            // 
            this.ClientSize = new System.Drawing.Size(920, 670);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.statusStrip);
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "LibraryForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.WindowsDefaultLocation;
            this.Text = "Library";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LibraryForm_FormClosing);
            this.Layout += new System.Windows.Forms.LayoutEventHandler(this.LibraryForm_Layout);
            this.tabControl.ResumeLayout(false);
            this.tabLibrary.ResumeLayout(false);
            this.tabTree.ResumeLayout(false);
            this.tabCoverChooser.ResumeLayout(false);
            this.tabNowPlaying.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gvPlaylist)).EndInit();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}

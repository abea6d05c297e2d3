/*
 * Drives the library tab's search side: it gets the shared library, asking the host to load it
 * when it is missing, and fills the artist list from a text filter, a genre selection or a given
 * artist list, with albums and songs filled through populateAlbumsBox and populateSongsBox. Typing
 * restarts a timer whose delay depends on text length and library size, and its tick runs
 * DoSearch, which refills all three lists. While a load is pending no second one is requested; the
 * completion callback clears that flag, moves to the UI thread and replays Shown and
 * PostLoadLibraryFromFile, so first-show population happens once the library exists. Album
 * highlight requests are stored in fields and applied on first show, and the current list
 * selection is turned into a library path and IDs.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using static Moose.Library;
using System.Text;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Globalization;
using System.Media;
using System.Drawing.Drawing2D;

namespace Moose
{
    public partial class LibraryControl : System.Windows.Forms.UserControl
    {
        //
        // Delegates
        //
        public event DelegateLoadLibrary LoadLibrary;
        /// <summary>
        /// Returns the loaded library, or starts a load through LoadLibrary when it is missing and
        /// then returns whatever MooseForm.Library holds, which can still be null. Callers must
        /// check for null; while a load is pending every read returns null without requesting
        /// again, and only LoadLibraryCompleted clears that pending flag.
        /// </summary>
        public Library Library
        {
            get
            {
                if (MooseForm.Library != null)
                {
                    return MooseForm.Library;
                }

                // If we've already requested it but not finished yet
                // then don't request it again
                if (m_bLibraryLoading)
                {
                    return null;
                }

                // With no LoadLibrary subscriber nothing is requested and the pending flag stays
                // false, so the next read tries again.
                if (this.LoadLibrary != null)
                {
                    // The status is set before the request so the bar shows loading until progress
                    // reports replace it.
                    SetStatusText.Invoke("Loading...", "", false);

                    this.LoadLibrary.Invoke(LoadLibraryProgressChanged);
                    m_bLibraryLoading = true;
                }
                return MooseForm.Library;
            }
        }

        /// <summary>
        /// Passed as the progress callback for loads and reports the percentage to the status bar,
        /// e.g. a progress of 42 shows "Loading: 42%".
        /// </summary>
        private void LoadLibraryProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            string sText = "Loading: " + e.ProgressPercentage + "%";
            SetStatusText.Invoke(sText, "", false);
        }

        /// <summary>
        /// Load-completion handler subscribed in the constructor. It clears the pending flag first
        /// so a later Library read may request again, then runs the follow-up on the control's UI
        /// thread through Invoke, because the list boxes may only be touched there. Any exception,
        /// such as the control being disposed between the check and the Invoke, is swallowed.
        /// </summary>
        private void LoadLibraryCompleted()
        {
            try
            {
                m_bLibraryLoading = false;
                if (!this.IsDisposed)
                {
                    this.Invoke((MethodInvoker)delegate
                    {
                        LoadLibraryCompletedInvoked();
                    });
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Replays Shown with the current visibility: when visible and not yet populated, the
        /// first-show block now finds a library and fills or highlights the lists; when hidden it
        /// only stores splitter positions. PostLoadLibraryFromFile then refreshes for the current
        /// search text; a repeated populateArtistsBox("") returns early because the full list is
        /// already shown.
        /// </summary>
        private void LoadLibraryCompletedInvoked()
        {
            Shown(m_bShown);
            PostLoadLibraryFromFile();
        }

        //
        // After a drag of an album, i.e. connect dragdrop completed, load library,
        // we want to select the album we just dragged
        //
        string m_sHighlightAfterOpeningAlbum = "";
        string m_sHighlightAfterOpeningArtist = "";
        string m_sHighlightAfterOpeningType = ""; // "M" or "V"
        /// <summary>
        /// Only stores the request; nothing is selected until the first Shown(true) with a loaded
        /// library passes these to HighlightSpecificAlbum, after which Shown resets all three
        /// fields to empty.
        /// </summary>
        public void HighlightAfterOpening(string sAlbum, string sArtist, string sType)
        {
            m_sHighlightAfterOpeningAlbum = sAlbum;
            m_sHighlightAfterOpeningArtist = sArtist;
            m_sHighlightAfterOpeningType = sType;
        }

        // Called after a library load
        public void PostLoadLibraryFromFile()
        {
            SetStatusText.Invoke("PostLoadLibraryFromFile", "", false);

            try
            {
                // With an empty search box the full artist and album lists are shown only when no
                // highlight is pending, so a pending highlight is not overwritten by the
                // unfiltered lists before Shown applies it. A non-empty box re-runs the search
                // against the new library data.
                if (textBox.Text.Length == 0)
                {
                    if (string.IsNullOrEmpty(m_sHighlightAfterOpeningAlbum) &&
                        string.IsNullOrEmpty(m_sHighlightAfterOpeningArtist))
                    {
                        populateArtistsBox("");
                        populateAlbumsBox("", "");
                    }
                }
                else
                {
                    DoSearch(textBox.Text);
                }
            }
            catch
            {
                // Failures are only logged; the lists keep whatever they held.
                MooseOptions.AddToLog("EXCEPTION: PostLoadLibraryFromFile");
            }
        }

        // Delegates
        public event DelegatePlayLibraryItem PlayLibraryItem;
        /// <summary>
        /// Host-supplied callbacks. SetStatusText is invoked without a null check in several
        /// methods, so it has to be subscribed before the control is shown or a library load
        /// reports progress.
        /// </summary>
        public event DelegateQueueCLICommand QueueCLICommand;
        public event DelegateGetAlbumImage GetAlbumImage;
        public event DelegateSetStatusText SetStatusText;
        public event DelegatePlayLibraryItems PlayLibraryItems;
        public event DelegateAddToFavourites AddToFavourites;
        public event DelegatePlayDroppedItem PlayDroppedItem;

        // Globals
        private GetImage m_imageGetter = new GetImage();
        
        private System.Data.DataTable m_dt = new System.Data.DataTable();

        /// <summary>
        /// Songs behind the rows of gvSongs: grid row N is read as m_lstSongs[N] in
        /// GetSelectionPath and HighlightSpecificSong, so the list and the grid rows must stay in
        /// the same order.
        /// </summary>
        List<Library.Song> m_lstSongs = new List<Library.Song>();

        #region Initialisation

        public LibraryControl()
        {
            InitializeComponent();

            // LicenseManager.UsageMode is Designtime when the control is hosted in the Windows
            // Forms designer; the load event subscription and saved splitter positions are applied
            // only at run time.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                MooseForm.LoadLibraryCompleted += LoadLibraryCompleted;

                // Look up previously saved splitter position
                splitContainer1.SplitterDistance = MooseForm.Options.LibraryHorizontalSplitter;
                splitContainer2.SplitterDistance = MooseForm.Options.LibraryVerticalSplitter;
            }

            // Seeded from the current tick count; the unchecked cast to int keeps only the low 32
            // bits, which still vary between runs.
            m_rnd = new System.Random((int)(DateTime.Now.Ticks));

            // Clearing the all-listed flags makes the first unfiltered populate call actually fill
            // the lists instead of returning early.
            m_bArtistsListAll = false;
            m_bAlbumsListAll = false;
            m_bSongsListAll = false;

            SelectPreviousSortTabs();

            // Populating the boxes
            m_bPopulateBoxes = true;
            // Remembered arguments of the last populate calls, replayed by the RePopulate methods.
            m_lstLastPopulateArtistsList = null;
            m_sLastPopulateArtistsFilter = "";
            m_sLastPopulateAlbumsFilter = "";
            m_sLastPopulateAlbumsArtist = "";
            m_sLastPopulateSongsBoxFilter = "";
            m_sLastPopulateSongsBoxArtist = "";
            m_sLastPopulateSongsBoxAlbum = null;

            m_bMusicOnlyMode = true;

            // Passing this.components adds the drag image list to the control's component
            // container; images are 192 by 64 pixels with 32-bit colour.
            m_customDragImageList = new ImageList(this.components);
            m_customDragImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_customDragImageList.ImageSize = new System.Drawing.Size(192, 64);
            m_customDragImageList.TransparentColor = Color.Transparent;

            this.ImageList = m_customDragImageList;
            // Grid column and header changes are passed to SaveColumnStates and HeadersChanged;
            // the OptionsChangedGUI subscription is removed again in FormClosing.
            gvSongs.ColumnHeadersChanged += new DelegateColumnHeadersChanged(SaveColumnStates);
            gvSongs.DoHeadersChanged += new PlaylistControl.DelegateHeadersChanged(HeadersChanged);
            MooseOptions.OptionsChangedGUI += OptionsChangedGUI;
        }

        /// <summary>
        /// Pushes the three list counts to the status bar as value and label pairs; the song count
        /// comes from m_lstSongs rather than from the grid rows.
        /// </summary>
        private void UpdateStatusPanes()
        {
            if (SetStatusText != null)
            {
                SetStatusText.Invoke(listBoxArtists.Items.Count.ToString(), "artists", false);
                SetStatusText.Invoke(listBoxAlbums.Items.Count.ToString(), "albums", false);
                SetStatusText.Invoke(m_lstSongs.Count.ToString(), "songs", false);
            }
        }

        /// <summary>
        /// Any other LibraryInitialFocus value leaves focus where it is.
        /// </summary>
        private void SetFocus()
        {
            switch (MooseForm.Options.LibraryInitialFocus)
            {
                case MooseOptions.LibraryFocus.Search:
                    {
                        textBox.Focus();
                        break;
                    }
                case MooseOptions.LibraryFocus.Album:
                    {
                        listBoxAlbums.Focus();
                        break;
                    }
                case MooseOptions.LibraryFocus.Artist:
                    {
                        listBoxArtists.Focus();
                        break;
                    }
            }
        }

        //
        // Called on unloading form
        // We have to unregister all events so otherwise the events
        // keep bouncing around even though this UserControl has been disposed.
        //
        public void FormClosing()
        {
            // Removing the options handler first stops later option changes from reaching this
            // control; Shown(false) then saves both splitter positions into the options.
            MooseOptions.OptionsChangedGUI -= OptionsChangedGUI;

            Shown(false);

            try
            {
                // Any exception while removing the handler is ignored so closing carries on.
                MooseForm.LoadLibraryCompleted -= LoadLibraryCompleted;
            }
            catch
            {
            }
        }

        // These delegates get called when this control becomes the visible control
        // or if it is loses visibility because another tab has been selected
        public void Shown(bool bShown)
        {
            // Hiding only marks the control hidden and copies both splitter distances into the
            // options; nothing else is torn down.
            if (bShown == false)
            {
                m_bShown = false;
                MooseForm.Options.LibraryHorizontalSplitter = splitContainer1.SplitterDistance;
                MooseForm.Options.LibraryVerticalSplitter = splitContainer2.SplitterDistance;
                return;
            }

            // Options are reapplied before the control is marked shown and before the splitters
            // are restored from them.
            OptionsChangedGUI();

            m_bShown = true;

            // Restore splitter positions - because we weren't visible
            // during OnLoad the restore set on there didn't apply
            splitContainer1.SplitterDistance = MooseForm.Options.LibraryHorizontalSplitter;
            splitContainer2.SplitterDistance = MooseForm.Options.LibraryVerticalSplitter;

            SetFocus();
            SortButtonGreying();

            // First-show work: it makes sure a library load is under way and, if the library is
            // already available, fills or highlights the lists. m_bAlreadyShown is set only when
            // the library was non-null, so while it is still loading this block runs again on the
            // next Shown(true), which LoadLibraryCompletedInvoked triggers.
            if (m_bAlreadyShown == false)
            {
                LibraryForm.m_mainForm.EnsureLibraryLoaded(LoadLibraryProgressChanged);

                if (this.Library != null)
                {
                    //
                    // After connected dragdrop of album, this forces a highlight of that newly added album
                    //
                    if (textBox.Text.Length == 0)
                    {
                        // An empty search box with a pending highlight jumps straight to that
                        // album, otherwise the full lists are shown; a non-empty box re-runs the
                        // search instead, and any pending highlight is then dropped by the reset
                        // below.
                        if (string.IsNullOrEmpty(m_sHighlightAfterOpeningAlbum) &&
                            string.IsNullOrEmpty(m_sHighlightAfterOpeningArtist))
                        {
                            populateArtistsBox("");
                            populateAlbumsBox("", "");
                        }
                        else
                        {
                            HighlightSpecificAlbum(m_sHighlightAfterOpeningArtist, m_sHighlightAfterOpeningAlbum, m_sHighlightAfterOpeningType);
                        }
                    }
                    else
                    {
                        DoSearch(textBox.Text);
                    }
                    m_sHighlightAfterOpeningArtist = m_sHighlightAfterOpeningAlbum = m_sHighlightAfterOpeningType = "";

                    m_bAlreadyShown = true;
                }
            }

            // Computed after any repopulation above, so the status bar shows the current selection
            // or the fallback item that GetSelectionPath picks.
            string sSelectedPath = GetSelectionPath();
            SetStatusText.Invoke(sSelectedPath, "", false);
            UpdateStatusPanes();

            // Focus is set a second time now that the lists have been filled.
            SetFocus();
        }

        /// <summary>
        /// Shows the albums of sArtist, finds the album by name and type under that artist or, if
        /// the artist is unknown, under "Various Artists", lists its songs and selects it. Returns
        /// false when no library is loaded or any step throws, for example when neither artist
        /// exists and FindAlbum is reached on null; the lists may then be partly updated.
        /// </summary>
        private bool HighlightSpecificAlbum(string sArtist, string sAlbum, string sType)
        {
            if (this.Library == null)
            {
                return false;
            }

            try
            {
                populateAlbumsBox("", sArtist);

                if (sArtist != "")
                {
                    Library.Artist artist = this.Library.FindArtist(sArtist);

                    if (artist == null)
                    {
                        // Then it is possible that this is a VA album
                        artist = this.Library.FindArtist("Various Artists");
                        // The album list is refilled for the various-artists entry so that
                        // GetIndexForAlbum can find the album in it.
                        populateAlbumsBox("", "Various Artists");
                    }
                    Library.Album foundAlbum = artist.FindAlbum(sAlbum, sType);
                    populateSongsBox("", artist.Name, foundAlbum);
                    SelectAlbum(GetIndexForAlbum(foundAlbum));
                }
                else
                {
                    // With no artist the album is selected by its exact display text, so it only
                    // works if the album list already holds an entry with that text.
                    populateSongsBox("", sArtist, (Library.Album)null);
                    SelectAlbum(listBoxAlbums.FindStringExact(sAlbum));

                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Linear search of the album list using ==; returns the first matching position or -1, and
        /// SelectAlbum receives -1 unchanged when the album is not listed.
        /// </summary>
        public int GetIndexForAlbum(Library.Album album)
        {
            for (int xx = 0; xx < listBoxAlbums.Items.Count; xx++)
            {
                if ((Library.Album)listBoxAlbums.Items[xx] == album)
                {
                    return xx;
                }
            }
            return -1;
        }

        /// <summary>
        /// Same album lookup as HighlightSpecificAlbum, but the album type comes from the playing
        /// file path ("M" when no path is given) and no Various Artists fallback is tried. With a
        /// path it also selects the playing song's row. Any exception, including a non-numeric
        /// track ID in int.Parse, ends the method silently, possibly after the album was already
        /// selected.
        /// </summary>
        public void HighlightSpecificSong(string sArtist, string sAlbum, string sPlayingPathFile, string sPlayingTitle, int nTrackNum, string sTrackID)
        {
            if (this.Library == null)
            {
                return;
            }

            try
            {
                populateAlbumsBox("", sArtist);

                if (sArtist != "")
                {
                    Library.Artist artist = this.Library.FindArtist(sArtist);
                    string sTypeToCheck = "M";
                    if (!string.IsNullOrEmpty(sPlayingPathFile))
                    {
                        sTypeToCheck = MooseForm.GetTypeFromPath(sPlayingPathFile);
                    }
                    Library.Album foundAlbum = artist.FindAlbum(sAlbum, sTypeToCheck);
                    populateSongsBox("", sArtist, foundAlbum);
                    SelectAlbum(GetIndexForAlbum(foundAlbum));
                }
                else
                {
                    populateSongsBox("", sArtist, (Library.Album)null);
                    SelectAlbum(listBoxAlbums.FindStringExact(sAlbum));

                }
                if (!String.IsNullOrEmpty(sPlayingPathFile))
                {
                    int nFoundRowIndex = -1;
                    int nIndex = -1;

                    // A track ID takes precedence and matches on song.ID alone. Without one, a
                    // song must match track number, album name, track artist and title exactly, so
                    // any case or spelling difference finds no row.
                    if (!string.IsNullOrEmpty(sTrackID))
                    {
                        int nTrackID = -1;
                        nTrackID = int.Parse(sTrackID);

                        foreach (Library.Song song in m_lstSongs)
                        {
                            // nIndex starts at -1 and is incremented before the test, so it equals
                            // the position in m_lstSongs and therefore the grid row; a match on
                            // the third song leaves it at 2.
                            nIndex++;

                            if (nTrackID != -1 && nTrackID == song.ID)
                            {
                                nFoundRowIndex = nIndex;
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (Library.Song song in m_lstSongs)
                        {
                            nIndex++;

                            if (song.TrackNumber == nTrackNum &&
                                song.Album.Name == sAlbum &&
                                song.TrackArtist == sArtist &&
                                song.Name == sPlayingTitle)
                            {
                                nFoundRowIndex = nIndex;
                                break;
                            }
                        }
                    }

                    // Setting CurrentCell also makes that row the grid's current row, which
                    // scrolls it into view.
                    if (nFoundRowIndex != -1)
                    {
                        gvSongs.Rows[nFoundRowIndex].Selected = true;
                        gvSongs.CurrentCell = gvSongs.Rows[nFoundRowIndex].Cells[0];
                    }
                }

            }
            catch
            {
            }
        }

        protected ImageListDrag imageListDrag = new ImageListDrag();
        protected bool drawDragImage = true;

        private System.Drawing.Point listBoxAlbums_PossibleDragStart = new System.Drawing.Point(0, 0);
        private System.Drawing.Point listBoxArtists_PossibleDragStart = new System.Drawing.Point(0, 0);
        private System.Drawing.Point gvSongs_PossibleDragStart = new System.Drawing.Point(0, 0);

        /// <summary>
        /// Selected genre names used as an extra artist filter; ArtistGenreMatch compares them with
        /// names from Library.GetGenre, and DoSearch logs them.
        /// </summary>
        private ArrayList m_lstSelectedGenres = new ArrayList();

        #endregion

        /// <summary>
        /// Empties both list boxes inside BeginUpdate/EndUpdate so they repaint once, clears the
        /// grid rows and resets the all-listed flags, so the next unfiltered populate rebuilds the
        /// lists instead of returning early.
        /// </summary>
        public void ClearLists()
        {
            listBoxAlbums.BeginUpdate();
            listBoxArtists.BeginUpdate();
            listBoxAlbums.Items.Clear();
            listBoxArtists.Items.Clear();
            listBoxAlbums.EndUpdate();
            listBoxArtists.EndUpdate();
            gvSongs.Rows.Clear();
            m_bArtistsListAll = false;
            m_bAlbumsListAll = false;
            m_bSongsListAll = false;
        }

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            // The custom strip renderer is used only when not running on Mono; on Mono the grid
            // instead fills its width, with each column's own auto-size mode reset.
            if (MooseForm.Mono == false)
            {
                contextMenuLists.Renderer = new AlphaStripRenderer();
            }

            LoadColumnStates();


            if (MooseForm.Mono)
            {
                gvSongs.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                foreach (DataGridViewColumn column in gvSongs.Columns)
                {
                    column.AutoSizeMode = DataGridViewAutoSizeColumnMode.NotSet;
                }
            }

            gvSongs_Init();

            try
            {
                // If the options cannot supply an album row height, 28 pixels is used.
                listBoxAlbums.ItemHeight = MooseForm.Options.GetAlbumHeight();

            }
            catch
            {
                listBoxAlbums.ItemHeight = 28;
            }


            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            base.OnLoad(e);
            this.Cursor = oldCursor;

            toolTip1.SetToolTip(textBox, "Search filter");

            this.Text = "Library";
            // Tooltip activity follows the option only at run time; in the designer toolTip1 keeps
            // its designed state.
            if (this.DesignMode == false)
            {
                toolTip1.Active = MooseForm.Options.ShowTooltips;
            }
        }

        // On text in search box changed
        private void textBox_TextChanged(object sender, System.EventArgs e)
        {
            // dont search until they stop typing
            timer1.Stop();

            // Each keystroke stops the timer, picks a delay from the trimmed lower-case length and
            // restarts it, so the search runs only after a pause: empty 2000 ms, 1 character 1200,
            // 2 characters 1000, 3 characters 800, 4 to 8 characters 500, more than 8 characters
            // 200.
            string sSearchText = textBox.Text;
            sSearchText = sSearchText.ToLower();
            sSearchText = sSearchText.Trim();

            // On first searches and short searches, yield a longer time to wait
            // before kicking off the search

            if (sSearchText.Length == 0)
            {
                timer1.Interval = 2000;
            }
            else if (sSearchText.Length == 1)
            {
                timer1.Interval = 1200;
            }
            else if (sSearchText.Length == 2)
            {
                timer1.Interval = 1000;
            }
            else if (sSearchText.Length == 3)
            {
                timer1.Interval = 800;
            }
            else if (sSearchText.Length > 8)
            {
                timer1.Interval = 200;
            }
            else
            {
                timer1.Interval = 500;
            }
            // ...unless we have alot to idle it through
            if (this.Library != null)
            {
                // The delay doubles for text under 3 characters when there are more than 1000
                // artists and halves for fewer than 30 artists; both never apply together.
                // Example: "ab" waits 1000 ms, 2000 ms with 1500 artists, or 500 ms with 20
                // artists.
                int nNumArtists = this.Library.ListArtists.Count;

                if (sSearchText.Length < 3 && nNumArtists > 1000)
                {
                    timer1.Interval = timer1.Interval * 2;
                }
                if (nNumArtists < 30)
                {
                    timer1.Interval = timer1.Interval / 2;
                }
            }

            timer1.Start();
        }

        // The search kicks off after a delay in typing
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes the search run once per pause instead of on every interval.
            timer1.Stop();
            DoSearch(textBox.Text);
        }

        /// <summary>
        /// Convenience overload that discards the browse URL and resolved song path.
        /// </summary>
        public string GetSelectionPath()
        {
            string sBrowseUrl, sResolvedSongPath;
            return GetSelectionPath(out sBrowseUrl, out sResolvedSongPath);
        }

        // What is the path for the current selection.  Other controls can consume this path
        public string GetSelectionPath(out string sBrowse, out string sResolvedSongPath)
        {
            int nSongID, nAlbumID, nArtistID;
            Library.BaseEntry preferredLibraryItem;
            return GetSelectionPath(out sBrowse, out sResolvedSongPath, out nSongID, out nAlbumID, out nArtistID, out preferredLibraryItem);
        }
        /// <summary>
        /// Picks the most specific selection and turns it into a path through
        /// MooseForm.GetLibraryItemPath. All outputs are set to "" or -1 before the try, so they
        /// keep those values when nothing resolves or an exception is swallowed, and "" is returned
        /// then. libraryItem prefers song, then album, then artist, while each ID is filled for
        /// whatever is selected.
        /// </summary>
        public string GetSelectionPath(out string sBrowse, out string sResolvedSongPath, out int nSongID, out int nAlbumID, out int nArtistID, out Library.BaseEntry libraryItem)
        {
            libraryItem = null;
            nSongID = -1;
            nAlbumID = -1;
            nArtistID = -1;
            sBrowse = sResolvedSongPath = "";
            try
            {
                Library.Song song = null;
                Library.Album album = null;
                Library.Artist artist = null;

                if (gvSongs.SelectedRows.Count > 0)
                {
                    // The first selected grid row's index is used directly as an index into
                    // m_lstSongs.
                    song = m_lstSongs[gvSongs.SelectedRows[0].Index];
                }
                if (listBoxAlbums.SelectedItem != null)
                {
                    album = (Library.Album)listBoxAlbums.SelectedItem;
                }
                if (listBoxArtists.SelectedItem != null)
                {
                    artist = (Library.Artist)listBoxArtists.SelectedItem;
                }

                // With nothing selected, the first entry of a list stands in: 3 albums and 10
                // artists picks the first album; 10 albums and 3 artists, or no albums, picks the
                // first artist; with no artists at all the first album is used.
                if (song == null && artist == null && album == null)
                {
                    int xArtist = listBoxArtists.Items.Count;
                    int xAlbum = listBoxAlbums.Items.Count;

                    if ((xAlbum < xArtist) && xAlbum > 0)
                    {
                        album = (Library.Album)listBoxAlbums.Items[0];
                    }
                    else if (xArtist > 0)
                    {
                        artist = (Library.Artist)listBoxArtists.Items[0];
                    }
                    else if (xAlbum > 0)
                    {
                        album = (Library.Album)listBoxAlbums.Items[0];
                    }
                }

                if (song != null)
                {
                    libraryItem = song;
                    nSongID = song.ID;
                }
                if (album != null)
                {
                    if (libraryItem == null)
                    {
                        libraryItem = album;
                    }
                    nAlbumID = album.ID;
                }
                // The "Various Artists" entry is never reported as the artist; when an album is
                // also selected, the album's own artist supplies the artist ID, and with no album
                // the artist ID stays -1.
                if (artist != null && artist.Name != "Various Artists")
                {
                    if (libraryItem == null)
                    {
                        libraryItem = artist;
                    }
                    nArtistID = artist.ID;
                }
                else if (artist != null && album != null)
                {
                    // Then this is a various aritsts album...
                    // user selected an artist but then selected a v/a album, so let's frame
                    // the ID is the artist but context is about the album
                    if (libraryItem == null)
                    {
                        libraryItem = album.Artist;
                    }
                    nArtistID = album.Artist.ID;
                }

                // The server's audio directory, when known, is the root for resolving paths;
                // otherwise an empty root is passed.
                string sAudioRoot = "";
                if (MooseForm.NowPlaying.ServerInfo.m_sAudioDir != null &&
                    MooseForm.NowPlaying.ServerInfo.m_sAudioDir.Length > 0)
                {
                    sAudioRoot = MooseForm.NowPlaying.ServerInfo.m_sAudioDir;
                }

                if (this.Library != null)
                {
                    // With no selection and empty artist and album lists, the first song in
                    // m_lstSongs is used so a path can still be produced.
                    if (song == null && album == null && artist == null)
                    {
                        if (m_lstSongs.Count > 0)
                        {
                            song = m_lstSongs[0];
                        }
                    }

                    string sPath = MooseForm.GetLibraryItemPath(song, album, artist,
                                                                this.Library.LinkTranslator,
                                                                sAudioRoot, out sBrowse, out sResolvedSongPath);
                    return sPath;
                }
                else
                {
                    sBrowse = sResolvedSongPath = "";
                }
            }
            catch
            {
            }
            return "";
        }

        #endregion

        #region Internal functions

        //
        // Filter the lists down with the given filter text
        //
        // We look through the existing lists instead of reinit each list with all the items on the block again.
        //
        public string DoSearch(string sText)
        {
            // Lower-cases and trims the text, logs it with any selected genres, then refills
            // artists and albums with it as filter. Songs are listed only for a non-empty filter;
            // an empty filter clears the song grid instead of listing every song. Populate
            // failures are logged and may leave the lists partly filled.
            sText = sText.ToLower();
            sText = sText.Trim();
            MooseOptions.AddToLog("DoSearch: " + sText);
            if (m_lstSelectedGenres != null && m_lstSelectedGenres.Count > 0)
            {
                string genresStr = "";
                foreach (string genre in m_lstSelectedGenres)
                {
                    genresStr += genre;
                    genresStr += ",";
                }
                // The names are joined with commas and Substring drops the trailing one, e.g. Rock
                // and Jazz log as "Rock,Jazz"; the count check guarantees at least one comma.
                MooseOptions.AddToLog("DoSearch genres: " + genresStr.Substring(0, genresStr.Length - 1));
            }

            string sRet = "";
            try
            {
                populateArtistsBox(sText);
                populateAlbumsBox(sText, "");

                if (!string.IsNullOrEmpty(sText))
                {
                    populateSongsBox(sText, "", (Library.Album)null);
                }
                else
                {
                    clearSongsBox();
                }
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: DoSearch populate");
            }
            if (sRet.Length == 0)
            {
                return "no match";
            }
            return sRet;
        }

        /// <summary>
        /// Read by populateArtistsBox to add the sorted artists in descending order; a change takes
        /// effect on the next populate call.
        /// </summary>
        public bool TabArtistsReverseSort
        {
            get { return m_bTabArtistsReverseSort; }
            set { m_bTabArtistsReverseSort = value; }
        }

        #endregion

        /// <summary>
        /// Text filter combined with the current genre selection.
        /// </summary>
        public void populateArtistsBox(string sFilter)
        {
            populateArtistsBox(sFilter, m_lstSelectedGenres, null);
        }
        /// <summary>
        /// Shows exactly the given artists, ignoring text and genre filters.
        /// </summary>
        public void populateArtistsBox(List<Library.Artist> lstArtists)
        {
            populateArtistsBox("", null, lstArtists);
        }
        /// <summary>
        /// Replays the most recent populate call: an artist list it stored wins over its text
        /// filter, and the text case uses the genre selection as it is now. Replaying an empty
        /// filter returns early when the full list is already shown.
        /// </summary>
        public void RePopulateArtistsBox()
        {
            if (m_lstLastPopulateArtistsList != null)
            {
                populateArtistsBox(m_lstLastPopulateArtistsList);
            }
            else
            {
                populateArtistsBox(m_sLastPopulateArtistsFilter);
            }
        }

        /// <summary>
        /// Strips accents by decomposing to Form D, dropping non-spacing combining marks and
        /// recomposing to Form C; "é" decomposes to "e" plus a combining acute, and only the "e" is
        /// kept.
        /// </summary>
        static string RemoveDiacritics(string stIn)
        {
            string stFormD = stIn.Normalize(NormalizationForm.FormD);
            StringBuilder sb = new StringBuilder();

            for (int ich = 0; ich < stFormD.Length; ich++)
            {
                UnicodeCategory uc = CharUnicodeInfo.GetUnicodeCategory(stFormD[ich]);
                if (uc != UnicodeCategory.NonSpacingMark)
                {
                    sb.Append(stFormD[ich]);
                }
            }

            return (sb.ToString().Normalize(NormalizationForm.FormC));
        }

        /// <summary>
        /// An empty filter matches everything and missing text never matches a non-empty filter. A
        /// filter containing a space goes to the word-by-word overload; otherwise it is a plain
        /// String.IndexOf substring test, which is case-sensitive and uses the current culture.
        /// </summary>
        public bool FilterMatch(string sText, string sFilter)
        {
            if (string.IsNullOrEmpty(sFilter))
            {
                return true;
            }

            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            if (sFilter.Contains(" "))
            {
                string[] arrFilters = sFilter.Split(' ');
                return FilterMatch(sText, arrFilters);
            }

            return (sText.IndexOf(sFilter) != -1);
        }

        //
        // You can stick a space in a filter word if you want to search on words that 
        // are out of order, e.g. "fashion boy david bowie", should find "david bowie - fashion boy"
        //
        public bool FilterMatch(string sText, string[] arrFilters)
        {
            // Every word must occur somewhere in the text, in any order, ignoring case under the
            // invariant culture; "fashion boy david bowie" matches "David Bowie - Fashion Boy"
            // because all four words are found. Empty words from doubled spaces always match,
            // since IndexOf of an empty string returns 0.
            if (arrFilters == null || arrFilters.Length == 0)
            {
                return true;
            }

            if (string.IsNullOrEmpty(sText))
            {
                return false;
            }

            bool bFound = true;
            foreach (string sFilter in arrFilters)
            {
                bFound = (bFound && (sText.IndexOf(sFilter, StringComparison.InvariantCultureIgnoreCase) != -1));
            }
            return bFound;
        }


        // If lstArtists is none null, then that is the filtered list of artists
        public void populateArtistsBox(string sFilter, ArrayList lstGenres, List<Library.Artist> lstArtists)
        {
            // Artists come either from the given list or from every library artist passing the
            // word filter and, with genres selected, ArtistGenreMatch. They go through a
            // SortedList via AddArtistToSortedList with a running index and are added in its
            // order, or reversed when TabArtistsReverseSort is set. The filter and list are
            // remembered for RePopulateArtistsBox before any early return.
            MooseOptions.AddToLog("populateArtistsBox: " + sFilter);
            if (lstArtists != null) MooseOptions.AddToLog("populateArtistsBox: lstArtists: " + lstArtists.Count);

            SortButtonGreying();

            m_sLastPopulateArtistsFilter = sFilter;
            m_lstLastPopulateArtistsList = lstArtists;

            if (listBoxArtists != null && this.Library != null)
            {
                // m_bArtistsListAll records that the box already holds every artist unfiltered, so
                // a repeat of that request returns here without rebuilding and also skips the
                // status update at the end. Any filter, artist list or genre selection clears it
                // so the next unfiltered request rebuilds.
                if (sFilter == "" && lstArtists == null)
                {
                    if (lstGenres == null || lstGenres.Count == 0)
                    {
                        if (m_bArtistsListAll)
                        {
                            return;
                        }
                        m_bArtistsListAll = true;
                    }
                    else
                    {
                        m_bArtistsListAll = false;
                    }
                }
                else
                {
                    m_bArtistsListAll = false;
                }

                listBoxArtists.BeginUpdate();

                listBoxArtists.ClearSelected();
                listBoxArtists.Items.Clear();

                Cursor currentCursor = this.Cursor;
                this.Cursor = Cursors.WaitCursor;


                SortedList mySL = new SortedList();
                int mySortStrIndex = 0;
                if (lstArtists != null)
                {
                    foreach (Library.Artist artist in lstArtists)
                    {
                        AddArtistToSortedList(mySL, artist, mySortStrIndex++);
                    }
                }
                else
                {
                    // Split once before the loop; an empty filter leaves arrFilters null, so every
                    // artist passes the name test.
                    string[] arrFilters = null;

                    if (sFilter.Length > 0)
                    {
                        arrFilters = sFilter.Split(' ');
                    }
                    foreach (Library.Artist artist in this.Library.ListArtists)
                    {
                        // filter by name and then maybe genre
                        if (arrFilters == null || FilterMatch(artist.Name, arrFilters))
                        {
                            bool bAddToBox = true;
                            if (lstGenres != null && lstGenres.Count > 0)
                            {
                                bAddToBox = ArtistGenreMatch(lstGenres, artist);
                            }
                            if (bAddToBox)
                            {
                                AddArtistToSortedList(mySL, artist, mySortStrIndex++);
                            }
                        }
                    }
                }

                try
                {
                    if (mySL != null)
                    {
                        MooseOptions.AddToLog("populateArtistsBox: mySL: " + mySL.Count);

                        // Sorted is turned off so the box keeps the SortedList order, including
                        // the reversed order.
                        listBoxArtists.Sorted = false;
                        if (TabArtistsReverseSort)
                        {
                            for (int xx = mySL.Count - 1; xx >= 0; xx--)
                            {
                                listBoxArtists.Items.Add(mySL.GetByIndex(xx));
                            }
                        }
                        else
                        {
                            for (int xx = 0; xx < mySL.Count; xx++)
                            {
                                listBoxArtists.Items.Add(mySL.GetByIndex(xx));
                            }
                        }
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: populateArtistsBox adding to ui");
                }

                mySL = null;

                this.Cursor = currentCursor;

                try
                {
                    listBoxArtists.EndUpdate();

                    if (listBoxArtists.Items.Count == 1)
                    {
                        // Force a sort
                        Library.Artist artist = (Library.Artist)listBoxArtists.Items[0];
                        listBoxArtists.BeginUpdate();
                        listBoxArtists.Items.Clear();
                        listBoxArtists.Items.Add(artist);
                        listBoxArtists.EndUpdate();
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: populateArtistsBox adding to ui - final");
                }
            }
            // Runs even when no library is loaded, reporting whatever the box currently holds.
            if (SetStatusText != null)
            {
                SetStatusText.Invoke(listBoxArtists.Items.Count.ToString(), "artists", false);
            }
        }

        //
        // Test album for genre match
        //
        private bool AlbumGenreMatch(ArrayList lstGenres, Library.Album album)
        {
            // True as soon as any of the album's genres, named through Library.GetGenre with the
            // SimplifyGenres option, is in lstGenres, so the selected names must be in the same
            // simplified or full form. An empty selection, no library or any exception gives
            // false.
            try
            {
                if (lstGenres.Count > 0)
                {
                    if (this.Library != null)
                    {
                        List<int> albumGenres = album.GetGenres();

                        foreach (int genre in albumGenres)
                        {
                            string sGenre = this.Library.GetGenre(genre, MooseForm.Options.SimplifyGenres);

                            if (lstGenres.Contains(sGenre))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Same test as AlbumGenreMatch over the artist's genres; populateArtistsBox calls it only
        /// with a non-empty selection, since an empty one would return false and exclude every
        /// artist.
        /// </summary>
        private bool ArtistGenreMatch(ArrayList lstGenres, Library.Artist artist)
        {
            try
            {
                if (lstGenres.Count > 0)
                {
                    if (this.Library != null)
                    {
                        List<int> artistGenres = artist.GetGenres();

                        foreach (int genre in artistGenres)
                        {
                            string sGenre = this.Library.GetGenre(genre, MooseForm.Options.SimplifyGenres);

                            if (lstGenres.Contains(sGenre))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }
    }
}

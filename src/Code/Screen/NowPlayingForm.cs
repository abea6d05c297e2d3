/*
 * Runs the now-playing window's menus, panel layout, keyboard shortcuts, drag and drop, colours
 * and shutdown. Most menu actions do little locally: they build a text command such as "playlist
 * delete 3" or "open url ..." for SendMooseCommand, or pass the click on to the playlist grid
 * gvPlaylist or to the embedded library's playlist. Layout is driven by splitter1: dragging it
 * moves the splitter, and PositionPanels then fits the picture, track-details and playlist areas
 * around its new position. The Get...Rect methods derive the text areas from the track-details
 * panel and the two font sizes. Closing the form detaches its event handlers, sends a shutdown
 * command and exits the application.
 */
using System;
using System.Data;
using System.IO;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Linq;

namespace Moose
{
    public partial class NowPlayingForm : MooseBaseForm
    {
        #region Menu Handlers

        /// <summary>
        /// Opens the artist's article through an "open url" command. Spaces become underscores
        /// before encoding, since article addresses use underscores for spaces. The album is
        /// fetched and encoded but is not used in the address.
        /// </summary>
        private void menuWikipediaLookup_Click(object sender, System.EventArgs e)
        {
            string sArtist = "";
            string sAlbum = "";
            // The out arguments come album first, then artist; swapping them here would look up
            // the album name instead.
            getLookupDetails(out sAlbum, out sArtist);

            sArtist = sArtist.Replace(' ', '_');
            sAlbum = sAlbum.Replace(' ', '_');
            sAlbum = MooseForm.ClientEncode(sAlbum);
            sArtist = MooseForm.ClientEncode(sArtist);

            // The length is tested after encoding, so an empty or one-character artist sends
            // nothing.
            if (sArtist.Length > 1)
            {
                // Also open a browser to the relevant Wikipedia page in 
                // English regarding this data:
                string strURL = "http://en.wikipedia.org/wiki/" + sArtist;
                if ((strURL != null) && (strURL != ""))
                    SendMooseCommand("open url " + strURL);
            }
        }

        /// <summary>
        /// Same flow as the Wikipedia lookup but without the underscore step: the encoded artist
        /// becomes the search query.
        /// </summary>
        private void menuAllMusicLookup_Click(object sender, System.EventArgs e)
        {
            string sArtist = "";
            string sAlbum = "";
            getLookupDetails(out sAlbum, out sArtist);

            sAlbum = MooseForm.ClientEncode(sAlbum);
            sArtist = MooseForm.ClientEncode(sArtist);

            if (sArtist.Length > 1)
            {
                string strURL = "http://www.allmusic.com/cg/amg.dll?p=amg&opt1=2&sql=" + sArtist;
                if ((strURL != null) && (strURL != "")) SendMooseCommand("open url " + strURL);
            }
        }
        /// <summary>
        /// Same as the AllMusic lookup, sending the encoded artist as a Last.fm artist search.
        /// </summary>
        private void menuLastFMLookup_Click(object sender, System.EventArgs e)
        {
            string sArtist = "";
            string sAlbum = "";
            getLookupDetails(out sAlbum, out sArtist);

            sAlbum = MooseForm.ClientEncode(sAlbum);
            sArtist = MooseForm.ClientEncode(sArtist);

            if (sArtist.Length > 1)
            {
                string strURL = "http://www.last.fm/search?m=artists&noredirect=1&q=" + sArtist;
                if ((strURL != null) && (strURL != "")) SendMooseCommand("open url " + strURL);
            }
        }
        /// <summary>
        /// Same as the other lookups, sending the encoded artist as a plain web search.
        /// </summary>
        private void menuGoogleLookup_Click(object sender, System.EventArgs e)
        {
            string sArtist = "";
            string sAlbum = "";
            getLookupDetails(out sAlbum, out sArtist);

            sAlbum = MooseForm.ClientEncode(sAlbum);
            sArtist = MooseForm.ClientEncode(sArtist);

            if (sArtist.Length > 1)
            {
                string strURL = "http://www.google.com/search?q=" + sArtist;
                if ((strURL != null) && (strURL != "")) SendMooseCommand("open url " + strURL);
            }
        }



        /// <summary>
        /// Gives true on every call, whatever state the grid is in.
        /// </summary>
        private bool DoesPlaylistHaveVScrollbar()
        {
            return true;
        }

        /// <summary>
        /// Empty handler; panel placement is done by PositionPanels instead.
        /// </summary>
        private void NowPlayingForm_Layout(object sender, LayoutEventArgs e)
        {
        }

        /// <summary>
        /// Refresh, load, save and remove-all act only on the main grid or through commands, with
        /// no embedded-library routing.
        /// </summary>
        private void menuRefresh_Click(object sender, EventArgs e)
        {
            gvPlaylist.contextRefresh_Click(sender, e);
        }

        private void menuLoadPlaylist_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open playlistload");
        }

        private void menuSavePlaylist_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open playlistsave");
        }

        private void menuRemoveAll_Click(object sender, EventArgs e)
        {
            gvPlaylist.contextRemoveAll_Click(sender, e);
        }


        /// <summary>
        /// The remove actions act on one list only: the embedded library's playlist when it exists
        /// and m_bEmbedLibrary is set, otherwise gvPlaylist. The early return stops the grid from
        /// running the same removal a second time.
        /// </summary>
        private void menuRemoveSelected_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null && m_bEmbedLibrary)
            {
                ctrl.contextRemoveSelected_Click(sender, e);
                return;
            }
            gvPlaylist.contextRemoveSelected_Click(sender, e);
        }

        /// <summary>
        /// Same routing as remove-selected: the embedded playlist when it exists and embedding is
        /// on, else the main grid.
        /// </summary>
        private void menuRemoveAllExcept_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null && m_bEmbedLibrary)
            {
                ctrl.contextRemoveAllExcept_Click(sender, e);
                return;
            }
            gvPlaylist.contextRemoveAllExcept_Click(sender, e);
        }


        /// <summary>
        /// Same routing as remove-selected.
        /// </summary>
        private void menuRemoveAllBefore_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null && m_bEmbedLibrary)
            {
                ctrl.contextRemoveAllBefore_Click(sender, e);
                return;
            }
            gvPlaylist.contextRemoveAllBefore_Click(sender, e);
        }


        /// <summary>
        /// Same routing as remove-selected.
        /// </summary>
        private void menuRemoveAllAfter_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null && m_bEmbedLibrary)
            {
                ctrl.contextRemoveAllAfter_Click(sender, e);
                return;
            }
            gvPlaylist.contextRemoveAllAfter_Click(sender, e);
        }


        /// <summary>
        /// Same routing as the remove menus, for callers that have no sender or event arguments to
        /// pass.
        /// </summary>
        private void RemoveSelectedItemFromPlaylist()
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null && m_bEmbedLibrary)
            {
                ctrl.RemoveSelectedItemFromPlaylist();
                return;
            }
            gvPlaylist.RemoveSelectedItemFromPlaylist();
        }

        /// <summary>
        /// Selection actions go to both lists whenever the embedded playlist exists, with no
        /// m_bEmbedLibrary check, so their selections change together.
        /// </summary>
        private void menuClearSelection_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null)
                ctrl.contextClearSelection_Click(sender, e);
            gvPlaylist.contextClearSelection_Click(sender, e);
        }

        /// <summary>
        /// Applied to both lists, as with clear-selection.
        /// </summary>
        private void menuInvertSelection_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null)
                ctrl.contextInvertSelection_Click(sender, e);
            gvPlaylist.contextInvertSelection_Click(sender, e);
        }

        /// <summary>
        /// Applied to both lists, as with clear-selection.
        /// </summary>
        private void menuSelectAll_Click(object sender, EventArgs e)
        {
            PlaylistControl ctrl = GetEmbeddedPlaylist();
            if (ctrl != null)
                ctrl.contextSelectAll_Click(sender, e);
            gvPlaylist.contextSelectAll_Click(sender, e);
        }

        /// <summary>
        /// Gives null when no library form is open; otherwise whatever the library form supplies.
        /// Every caller here tests for null before use.
        /// </summary>
        private PlaylistControl GetEmbeddedPlaylist()
        {
            if (m_frmLib != null)
            {
                PlaylistControl ctrl = m_frmLib.GetNowPlayingControl();
                return ctrl;
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the player menu from scratch, so repeated calls add no duplicates. It holds one
        /// item per known client, or a single rescan item when none are known. Then come a
        /// separator, three launcher items, another separator and Exit. Each client item's Name is
        /// the client's MAC, which PlayersMenuItemClick later sends back in a changeplayer command.
        /// </summary>
        public void BuildPlayersMenu()
        {
            playerToolStripMenuItem.DropDownItems.Clear();
            if (MooseOptions.Clients.Count > 0)
            {
                foreach (PlayerClient client in MooseOptions.Clients)
                {
                    // A failure while building one client's item is logged and skipped; the other
                    // clients are still added.
                    try
                    {
                        ToolStripMenuItem playerItem = new ToolStripMenuItem();
                        playerItem.Name = client.MAC;
                        // The leading "&" makes the client index the access key. For example,
                        // index 2 and name Den give "&2 Den (...)" with 2 underlined. Only the
                        // first digit of a multi-digit index is underlined.
                        playerItem.Text = "&" + client.Index + " " + client.Name + " (" + client.IP + ")";
                        // Disconnected clients stay listed but cannot be clicked.
                        if (!client.Connected) playerItem.Enabled = false;
                        // CompareTo returns 0 for equal strings, so the check mark goes on the
                        // item whose MAC matches the current player.
                        if (PlayerInfo.PlayerMAC.CompareTo(client.MAC) == 0)
                        {
                            playerItem.Checked = true;
                        }

                        playerItem.Click += new System.EventHandler(PlayersMenuItemClick);

                        playerToolStripMenuItem.DropDownItems.Add(playerItem);

                    }
                    catch (Exception exc)
                    {
                        MooseOptions.AddToLog("EXCEPTION: BuildPlayersMenu: " + exc.Message);
                    }

                }


            }
            else
            {
                // The rescan item goes through the same handler, so it sends "changeplayer
                // rescan".
                ToolStripMenuItem playerItem = new ToolStripMenuItem();
                playerItem.Name = "rescan";
                playerItem.Text = "No known players (Click to recheck)";
                playerItem.Click += new System.EventHandler(PlayersMenuItemClick);
                playerToolStripMenuItem.DropDownItems.Add(playerItem);
            }

            {
                ToolStripSeparator playerSeparator = new ToolStripSeparator();
                playerSeparator.Name = "toolStripSeparatorPlayers";
                playerToolStripMenuItem.DropDownItems.Add(playerSeparator);
            }

            {
                ToolStripMenuItem SoftSqueeze = new ToolStripMenuItem();
                SoftSqueeze.Name = "menuSoftSqueezeFromPlayers";
                SoftSqueeze.Text = "Start &SoftSqueeze";
                if (MooseForm.Options.ShowTooltips)
                    SoftSqueeze.ToolTipText = "Fire up SoftSqueeze via jnlp";
                SoftSqueeze.Click += new System.EventHandler(menuSoftSqueeze_Click);
                playerToolStripMenuItem.DropDownItems.Add(SoftSqueeze);

            }
            {
                ToolStripMenuItem SqueezeSlave = new ToolStripMenuItem();
                SqueezeSlave.Name = "menuSqueezeSlaveFromPlayers";
                // Text and handler are chosen when the menu is built. The item offers start or
                // stop depending on whether the process is running at that moment, and only a
                // rebuild brings it up to date.
                if (!MooseForm.IsSqueezeSlaveRunning())
                {
                    SqueezeSlave.Text = "Start SqueezeSla&ve";
                    if (MooseForm.Options.ShowTooltips)
                        SqueezeSlave.ToolTipText = "Fire up SqueezeSlave";
                    SqueezeSlave.Click += new System.EventHandler(menuSqueezeSlave_Click); ;
                }
                else
                {
                    SqueezeSlave.Text = "Stop SqueezeSla&ve";
                    if (MooseForm.Options.ShowTooltips)
                        SqueezeSlave.ToolTipText = "Close SqueezeSlave";
                    SqueezeSlave.Click += new System.EventHandler(menuSqueezeSlaveClose_Click);
                }
                playerToolStripMenuItem.DropDownItems.Add(SqueezeSlave);
            }
            {
                ToolStripMenuItem SqueezePlay = new ToolStripMenuItem();
                SqueezePlay.Name = "menuSqueezePlayFromPlayers";
                SqueezePlay.Text = "Start S&queezePlay";
                if (MooseForm.Options.ShowTooltips)
                    SqueezePlay.ToolTipText = "Launch SqueezePlay";
                SqueezePlay.Click += new System.EventHandler(menuSqueezePlay_Click);
                playerToolStripMenuItem.DropDownItems.Add(SqueezePlay);
            }
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Name = "toolStripSeparatorPlayers";
                playerToolStripMenuItem.DropDownItems.Add(separator);
            }
            {
                ToolStripMenuItem exitButton = new ToolStripMenuItem();
                exitButton.Name = "Exit";
                exitButton.Text = "&Exit";
                if (MooseForm.Options.ShowTooltips)
                    exitButton.ToolTipText = "Close Moose";
                exitButton.Click += new System.EventHandler(exitToolStripMenuItem_Click);
                playerToolStripMenuItem.DropDownItems.Add(exitButton);

            }


        }


        /// <summary>
        /// The sender's Name holds either a client MAC or "rescan", as set by BuildPlayersMenu. It
        /// is logged and forwarded unchanged.
        /// </summary>
        private void PlayersMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem menuItem = (ToolStripMenuItem)sender;
            MooseOptions.AddToLog("PlayersMenuItemClick: " + menuItem.Name);
            SendMooseCommand("changeplayer " + menuItem.Name);

        }

        /// <summary>
        /// The setter stores the text and invalidates labelStrength so that control repaints after
        /// every change.
        /// </summary>
        public string PlaylistBuildProgress
        {
            get { return m_sPlaylistBuildProgress; }
            set 
            { 
                m_sPlaylistBuildProgress = value;
                labelStrength.Invalidate();
            }
        }

   


        /// <summary>
        /// Marks each item whose m_sIndexTitle equals that of an earlier item, keeping the first
        /// occurrence. It then sends one delete per marked index, from the end of the list
        /// backwards, followed by a refresh. For example, titles A,B,A,C,B mark indexes 2 and 4,
        /// and the deletes go out as 4 then 2. Work grows with the square of the list length.
        /// </summary>
        private void menuRemoveAllDuplicates_Click(object sender, EventArgs e)
        {
            Playlist list = m_PlayerInfo.PlayerPlaylist;
            if (list != null)
            {
                if (list.Items.Count > 0)
                {
                    // CreateInstance fills every slot with false already; the following loop
                    // restates that for the upper slots.
                    Array aDelete = Array.CreateInstance(typeof(bool), list.Items.Count);
                    for (int i = list.Items.Count - 1; i > 0; i--)
                    {
                        aDelete.SetValue(false, i);
                    }
                    for (int i = 0; i < list.Items.Count; i++)
                    {
                        PlaylistItem ipi = (PlaylistItem)list.Items[i];
                        // Only later items are compared with item i, so the earlier copy is the
                        // one that survives.
                        for (int j = list.Items.Count - 1; j > i; j--)
                        {
                            PlaylistItem jpi = (PlaylistItem)list.Items[j];
                            if (jpi.m_sIndexTitle == ipi.m_sIndexTitle)
                            {
                                aDelete.SetValue(true, j);
                            }
                        }
                    }
                    // Sending deletes from the highest index down means that removing one item
                    // does not shift the positions of items still waiting to be deleted.
                    for (int i = list.Items.Count - 1; i > 0; i--)
                    {
                        if ((bool)aDelete.GetValue(i))
                        {
                            string sKill = "playlist delete " + i;
                            SendMooseCommand(sKill);
                        }
                    }
                    // Asks for the playlist to be fetched again so m_PlayerInfo reflects the
                    // deletions.
                    SendMooseCommand("refresh playlist");
                }
            }
        }

        /// <summary>
        /// Deletes items whose URL ending is exactly flac, flc or wav, as GetURLEnding returns it.
        /// The walk runs from the last index down to 0, so each index sent still names the intended
        /// item after the earlier deletes.
        /// </summary>
        private void menuRemoveAllLossless_Click(object sender, EventArgs e)
        {
            Playlist list = m_PlayerInfo.PlayerPlaylist;
            if (list != null)
            {
                if (list.Items.Count > 0)
                {
                    for (int i = list.Items.Count - 1; i >= 0 ; i--)
                    {
                        PlaylistItem ipi = (PlaylistItem)list.Items[i];
                        if (ipi.GetURLEnding() == "flac" || 
                            ipi.GetURLEnding() == "flc" ||
                            ipi.GetURLEnding() == "wav")
                        {
                            string sKill = "playlist delete " + i;
                            SendMooseCommand(sKill);
                        }
                    }
                    SendMooseCommand("refresh playlist");
                }
            }

        }

        /// <summary>
        /// The complement of the lossless removal: any item whose ending is none of flac, flc or
        /// wav is deleted, including items with an empty or unknown ending. Like that removal, it
        /// walks backwards.
        /// </summary>
        private void menuRemoveAllLossy_Click(object sender, EventArgs e)
        {
            Playlist list = m_PlayerInfo.PlayerPlaylist;
            if (list != null)
            {
                if (list.Items.Count > 0)
                {
                    for (int i = list.Items.Count - 1; i >=0 ; i--)
                    {
                        PlaylistItem ipi = (PlaylistItem)list.Items[i];
                        if (ipi.GetURLEnding() != "flac" &&
                            ipi.GetURLEnding() != "flc" &&
                            ipi.GetURLEnding() != "wav")
                        {
                            string sKill = "playlist delete " + i;
                            SendMooseCommand(sKill);
                        }

                    }

                    SendMooseCommand("refresh playlist");
                }          
            }
        }

   
        #endregion

        #region Moose Screen Handlers

        /// <summary>
        /// Only acts while the left button is held. It converts the mouse Y, which is relative to
        /// the splitter, into a form Y for the splitter's top edge, centred on the cursor. For
        /// example, splitter at Y 300, height 6 and mouse Y 10 give 300 + 10 - 3 = 307. The result
        /// is clamped between the top and bottom limits, then the panels are laid out again.
        /// </summary>
        private void splitter1_MouseMove(object sender, MouseEventArgs e)
        {
            Control ctrl = sender as Control;
            if (e.Button == MouseButtons.Left)
            {
                m_bSplitterMinimised = false;
                int nSplitterLocation = e.Y + ctrl.Location.Y - (ctrl.Height / 2);

                int nForceBottom = this.Height - m_nMinSplitterDistanceFromBottomOfForm;

                int nForceTop = m_nMinSplitterDistanceFromTopOfForm;
                // If the form is so short that the bottom limit sits above the top limit, the
                // bottom limit is raised to the top one. The splitter then pins there and counts
                // as minimised.
                if (nForceTop > nForceBottom)
                    nForceBottom = nForceTop;
                if (nSplitterLocation > nForceBottom)
                {
                    nSplitterLocation = nForceBottom;
                }
                else if (nSplitterLocation < nForceTop)
                {
                    nSplitterLocation = nForceTop;
                }
                ctrl.SetBounds(this.ClientRectangle.X + m_splitterMargin, nSplitterLocation, this.ClientRectangle.Width - m_splitterMargin * 2, ctrl.Height);
                // Resting exactly on the bottom limit is what marks the splitter as minimised.
                if (nSplitterLocation == nForceBottom)
                {
                    m_bSplitterMinimised = true;
                }
                this.PositionPanels();

                // recalculate ratio and store for next time
                int nBottom = this.splitter1.Location.Y - this.panelPicture.Location.Y - 6;
                // nBottom is the distance from the picture panel's top to the splitter, less 6.
                // For example, form height 800, splitter at 500 and picture top 60 give nBottom
                // 434 and a ratio of 650 / 294, about 2.21. The ratio is saved to the options so
                // the split can be restored later.
                m_dSplitterRatio = (this.Height - 150.0) / (nBottom - 140.0); // magic numbers are distance from top and bottom to items being resized vertically;
                MooseForm.Options.SplitterRatio = m_dSplitterRatio;

                this.Refresh(); 
 
            }
        }

        /// <summary>
        /// Lays out from the top down. The picture and track-details panels start a margin below
        /// the menu strip, or below the title bar when the menu is hidden. They end a gap above the
        /// splitter, and the playlist fills the space from below the splitter down to
        /// ButtonPlinthTop.
        /// </summary>
        private void PositionPanels()
        {
            Rectangle clientRect = GetClientRectangle();
 
            int nTopOfPlinth = clientRect.Y;
            if (!FullScreenMode)
            {
                nTopOfPlinth += m_nTitleBarHeight;
            }
            // A visible menu strip overrides the title-bar offset, since its Bottom already lies
            // below the title bar.
            if (this.menuStrip.Visible)
                nTopOfPlinth = this.menuStrip.Bottom;
            

            int nMargin = m_nSpaceBetweenPanelsAndMenu;
            int nTop = nTopOfPlinth + nMargin;

            int nBottomOfPanelPicture = this.splitter1.Location.Y - nTop - m_nSpaceBetweenPicturePanelAndSplitter;
            // A picture area 6 pixels tall or less hides the picture panel.
            if (nBottomOfPanelPicture <= 6)
                this.panelPicture.Visible = false;
            
            // The picture panel is given a width equal to its height, capped at the form width
            // minus 30, so it stays square unless the form is narrow.
            int nPanelPictureHeight = nBottomOfPanelPicture;
            if (nPanelPictureHeight > this.Width - 30)
                nPanelPictureHeight = this.Width - 30;

            this.panelPicture.SetBounds(clientRect.X + m_nSpaceBetweenPanelsAndClientRect, nTop, nPanelPictureHeight, nBottomOfPanelPicture);

            // Track details start just right of the picture panel's current right edge.
            int nLeftOfPanelTrackDetails = this.panelPicture.Location.X + this.panelPicture.Width + m_nSpaceBetweenPictureAndTrackPanels;

            // nLeftOfPanelTrackDetails is an absolute X, so clientRect.X is added back to get a
            // width that reaches the right-hand margin.
            int nWidthOfTrackPanel = clientRect.Width - m_nSpaceBetweenPanelsAndClientRect - nLeftOfPanelTrackDetails + clientRect.X;

            this.panelTrackDetails.SetBounds(nLeftOfPanelTrackDetails, nTop, nWidthOfTrackPanel, nBottomOfPanelPicture);
 
            int nTopOfPlaylist = this.splitter1.Location.Y + m_nSpaceBetweenSplitterAndPlaylist + this.splitter1.Height;
            // The playlist height is whatever lies between the playlist's top and the button
            // plinth, less the plinth gap; it can come out zero or negative on a short form.
            int nHeight = ButtonPlinthTop - (nTopOfPlaylist + m_nSpaceBetweenPlinthAndPlaylist);
            // A zero-width client area, for example while the window is minimised, leaves the
            // grid's bounds untouched.
            if (clientRect.Width > 0)
            { 
                gvPlaylist.SetBounds(clientRect.X + m_nSpaceBetweenPanelsAndClientRect, nTopOfPlaylist, clientRect.Width - 2 * m_nSpaceBetweenPanelsAndClientRect, nHeight);
            }
            // Without a visible embedded library, the grid is hidden when it is 60 pixels tall or
            // less. Visible is written only when it changes, which avoids extra layout passes.
            // With the library shown, ResizeEmbedded sizes it instead.
            if (!EmbedLibrary || EmbeddedLibraryHidden)
            {
                bool bVisible = (gvPlaylist.Height > 60);
                if (gvPlaylist.Visible != bVisible) gvPlaylist.Visible = bVisible;
            }
            else
            {
                ResizeEmbedded();
            }
            bool tmpBool = false;
            // The flag returned through ref is not used here; only the call's own effects matter.
            this.CheckTrackDetailsTextFits(ref tmpBool);
        }

        #region File Menu
        /// <summary>
        /// Each file-menu item sends one fixed command string and does nothing else locally.
        /// </summary>
        private void menuUndo_Click(object sender, EventArgs e)
        {
            SendMooseCommand("undo");
        }

        private void menuExport_Click(object sender, EventArgs e)
        {
            SendMooseCommand("export library");
        }

        /// <summary>
        /// The browser items differ only in the text that follows "open browser".
        /// </summary>
        private void menuBrowser_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open browser");
        }
        private void menuBrowseMusicFolder_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open browser music folder");
        }

        private void menuBrowsePlayerSettings_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open browser player settings");
        }

        private void menuBrowseServerSettings_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open browser server settings");
        }

        private void menuBrowseCLI_Click(object sender, EventArgs e)
        {
            SendMooseCommand("open browser cli");
        }

        #endregion End File Menu
        #endregion Screen Handlers End

        #region Display Geometry
        // Geometry


        private Rectangle GetTrackInfoRect(bool bInternal)
        {
            // Without cover art, the info area starts at the picture panel's X and runs to the
            // right edge of the details panel, taking over the picture's space. If that would pass
            // the form width minus 16, the width becomes the form width minus twice the left
            // offset, which mirrors the left margin. With cover art, the area is the details panel
            // itself.
            Rectangle rect;
            if (!this.DisplayCoverArt)
            {
                int nWidth = this.panelTrackDetails.Location.X + this.panelTrackDetails.Width - this.panelPicture.Location.X;
                if (nWidth + this.panelPicture.Location.X > this.Width - 16)
                    nWidth = this.Width - this.panelPicture.Location.X * 2;
                rect = new Rectangle(this.panelPicture.Location.X, this.panelTrackDetails.Location.Y, nWidth, panelTrackDetails.Height);
            }
            else
                rect = new Rectangle(this.panelTrackDetails.Location, this.panelTrackDetails.Size);
            
            if (bInternal)
            {
                // Inflate widens each side by TrackInfoRectMargin; a negative margin shrinks the
                // area instead.
                rect.Inflate(this.TrackInfoRectMargin);
            }
            return rect;
        }

        private Rectangle GetTrackLabelRect()
        {
            // The label band is the top strip of the inner info area, its height being the label
            // font size plus 6.
            Rectangle trackInfoRect = GetTrackInfoRect(true);

            return new Rectangle(trackInfoRect.Location.X, trackInfoRect.Location.Y,
                trackInfoRect.Width, (int)(m_nFontLabelSize + 6));
        }

        private Rectangle GetTrackDetailsRect()
        {
            // Multiplying by 1.333 turns a point size into pixels at 96 DPI (96/72). The cast
            // truncates, so 12 pt gives 15 px rather than 16.
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);

            Rectangle trackInfoRect = GetTrackInfoRect(true);

            // Sits 2 pixels below the label band and is tall enough for one track line plus 17
            // pixels.
            return new Rectangle(trackInfoRect.Location.X, trackInfoRect.Location.Y + nLabelHeight + 2,
                trackInfoRect.Width, nTrackHeight + 17);
        }

        private Rectangle GetTimeRect()
        {
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            // The time row follows the label and the track line, plus this gap, and is a fixed 22
            // pixels tall.
            int nTrackMargin = 12; // Normal spacing between track name and track time

            Rectangle trackInfoRect = GetTrackInfoRect(true);

            return new Rectangle(trackInfoRect.Location.X + 2, trackInfoRect.Location.Y + nLabelHeight + nTrackHeight + nTrackMargin,
                trackInfoRect.Width - 10, 22);
        }

        private Rectangle GetBitrateRect()
        {
            // The bitrate sits 30 pixels below the top of the time row, in the left half of the
            // info area.
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nTrackMargin = 12; // Normal spacing between track name and track time

            Rectangle trackInfoRect = GetTrackInfoRect(true);

            return new Rectangle(trackInfoRect.Location.X + 2, trackInfoRect.Location.Y + nLabelHeight + nTrackHeight + nTrackMargin + 30,
                trackInfoRect.Width/2, nLabelHeight + 8);
        }


        private Rectangle GetTrackRatingRect()
        {
            Rectangle trackInfoRect = GetTrackInfoRect(true);

            // A fixed 66 by 14 box, 10 pixels in from the right edge and 3 pixels down from the
            // top.
            return new Rectangle(trackInfoRect.Location.X + trackInfoRect.Width - 66 - 10, trackInfoRect.Location.Y + 3,
                66, 14);
        }


        private Rectangle GetTimeTotalRect()
        {
            // The mirror of the bitrate box: same row, right half, 10 pixels narrower.
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nTrackMargin = 12; // Normal spacing between track name and track time

            Rectangle trackInfoRect = GetTrackInfoRect(true);

            return new Rectangle(trackInfoRect.Location.X + trackInfoRect.Width / 2, trackInfoRect.Location.Y + nLabelHeight + nTrackHeight + nTrackMargin + 30,
                trackInfoRect.Width / 2 - 10, nLabelHeight + 8);
        }
        #region Old Screen Coordinates


        /// <summary>
        /// With auto-sized info height, the album shares the artist's line only after
        /// CheckTrackDetailsTextFits reports that the fonts have reached their minimum. Otherwise,
        /// and whenever auto-sizing is off, the bottom of the stacked album text is computed with
        /// the same offsets as GetAlbumRect. It is compared with the bottom of panelTrackDetails,
        /// and the album moves onto the artist's line only if it would overflow.
        /// </summary>
        private bool ShowAlbumOnSameLineAsArtist()
        {
            if (this.AutoSizeInfoHeight)
            {
                bool bReachedMinimum = false;
                CheckTrackDetailsTextFits(ref bReachedMinimum);
                if (!bReachedMinimum)
                    return false;
            }

            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nBitrateHeight = 22;


            Rectangle trackInfoRect = GetTrackInfoRect(true);

            // For example, label 13 px, track 15 px and top 100 give 100 + 52 + 30 + 22 + 60 + 15
            // + 24 = 303.
            int nBottomEdgeOfAlbumName = trackInfoRect.Location.Y + nLabelHeight * 4 + nTrackHeight * 2 + nBitrateHeight + 40 + 20 + nTrackHeight + 24;
            if (nBottomEdgeOfAlbumName > panelTrackDetails.Height + panelTrackDetails.Location.Y)
                return true;
            return false;
        }

        private Rectangle GetArtistLabelRect()
        {
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nBitrateHeight = 22;

            Rectangle trackInfoRect = GetTrackInfoRect(true);

            // Placed below the label, track, time and bitrate rows with a fixed 44-pixel allowance
            // for gaps.
            return new Rectangle(trackInfoRect.Location.X, trackInfoRect.Location.Y + nLabelHeight * 2 + nTrackHeight + nBitrateHeight + 44,
                trackInfoRect.Width, nLabelHeight + 6);
        }

        private Rectangle GetArtistRect()
        {
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nBitrateHeight = 22;

            Rectangle trackInfoRect = GetTrackInfoRect(true);
            // When the album shares the line, the artist takes the left half of the width;
            // otherwise it takes the full width, one label height below its label.
            if (ShowAlbumOnSameLineAsArtist())
                return new Rectangle(trackInfoRect.Location.X,
                    trackInfoRect.Location.Y + nLabelHeight * 3 + nTrackHeight + nBitrateHeight + 44,
                    trackInfoRect.Width / 2, nTrackHeight + 4);
            return new Rectangle(trackInfoRect.Location.X,
                    trackInfoRect.Location.Y + nLabelHeight * 3 + nTrackHeight + nBitrateHeight + 44,
                    trackInfoRect.Width, nTrackHeight + 4);
        }

        private Rectangle GetAlbumLabelRect()
        {
            Rectangle trackInfoRect;
            // On a shared line, the album label is the right half of the artist label's band.
            if (ShowAlbumOnSameLineAsArtist())
            {
                trackInfoRect = GetArtistLabelRect();
                return new Rectangle(trackInfoRect.Location.X + trackInfoRect.Width / 2, trackInfoRect.Y,
                    trackInfoRect.Width / 2, trackInfoRect.Height);
            }
            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nBitrateHeight = 22;

            trackInfoRect = GetTrackInfoRect(true);

            return new Rectangle(trackInfoRect.Location.X, trackInfoRect.Location.Y + nLabelHeight * 3 + nTrackHeight * 2 + nBitrateHeight + 40 + 20,
                trackInfoRect.Width, nLabelHeight + 6);

        }

        private Rectangle GetAlbumRect()
        {
            Rectangle trackInfoRect;
            // On a shared line, the album box sits directly right of the half-width artist box,
            // with the same size.
            if (ShowAlbumOnSameLineAsArtist())
            {
                trackInfoRect = GetArtistRect();
                return new Rectangle(trackInfoRect.Location.X + trackInfoRect.Width, trackInfoRect.Y,
                    trackInfoRect.Width, trackInfoRect.Height);
            }

            int nTrackHeight = (int)(m_nFontInfoSize * 1.333f);
            int nLabelHeight = (int)(m_nFontLabelSize * 1.333f);
            int nBitrateHeight = 22;

            trackInfoRect = GetTrackInfoRect(true);

            // In the stacked layout, the album sits one label height below its label. Its 24 extra
            // pixels of height match the overflow test in ShowAlbumOnSameLineAsArtist.
            Rectangle labelRect = new Rectangle(trackInfoRect.Location.X,
                trackInfoRect.Location.Y + nLabelHeight * 4 + nTrackHeight * 2 + nBitrateHeight + 40 + 20,
                trackInfoRect.Width, nTrackHeight + 24);

            return labelRect ;
        }
        #endregion Old Screen Coordinates


        #endregion

        public override Rectangle GetBackgroundRect()
        {
            // Uses the same top edge as PositionPanels, so the background starts where the panels'
            // plinth begins and covers the rest of the client area.
            Rectangle clientRect = GetClientRectangle();

            int nTopOfPlinth = clientRect.Y;
            if (!FullScreenMode)
            {
                nTopOfPlinth += m_nTitleBarHeight;
            }
            if (this.menuStrip.Visible)
                nTopOfPlinth = this.menuStrip.Bottom;

            Rectangle rect = new Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y + nTopOfPlinth,
                this.ClientRectangle.Width, this.ClientRectangle.Height - nTopOfPlinth);
            return rect;

        }

        // our overridden functions manage the individual form's buttons etc
        protected override void DoExitFullscreen()
        {
            // The menu strip comes back just below the title bar unless party mode is on and its
            // options say to keep the menu hidden. PositionPanels runs after this because its
            // layout reads menuStrip.Visible and menuStrip.Bottom.
            if (!PartyMode || MooseForm.Options.PartyShowMainMenu)
            {
                this.menuStrip.Visible = true;
                this.menuStrip.SetBounds(m_nSizingMarginX, m_nTitleBarHeight, this.ClientRectangle.Width, this.menuStrip.Height);
            }

            // In windowed mode only the tray and maximise buttons are shown.
            buttonNewTray.Visible = true;
            buttonNewMin.Visible = false;
            buttonNewMax.Visible = true;
            buttonNewRestore.Visible = false;
            buttonNewClose.Visible = false;

            PositionPanels();

            this.menuFullScreen.Checked = m_bFullScreenMode;

            base.DoExitFullscreen();
        }
        protected override void DoEnterFullscreen()
        {
            // Hides the menu strip and parks it above the top edge, so later layout does not count
            // its height.
            this.menuStrip.Visible = false;
            this.menuStrip.Location = new System.Drawing.Point(m_nSizingMarginX, -m_nTitleBarHeight);
            this.menuFullScreen.Checked = m_bFullScreenMode;

            base.DoEnterFullscreen();

        }

        /// <summary>
        /// Remembers the panels' top before moving both panels up to 16. Restore puts back the
        /// stored value, so it relies on a Save having run first.
        /// </summary>
        public override void Save(System.Windows.Forms.Form targetForm)
        {
            base.Save(targetForm);
            m_panelsTop = panelTrackDetails.Top;
            panelTrackDetails.Top = 16;
            panelPicture.Top = 16;
        }

        public override void Restore(MooseBaseForm targetForm)
        {
            base.Restore(targetForm);
            // Both panels get the single value saved from panelTrackDetails.
            panelTrackDetails.Top = m_panelsTop;
            panelPicture.Top = m_panelsTop;
        }
        
        private void NowPlayingForm_KeyUp(object sender, KeyEventArgs e)
        {
            // F11 and Ctrl+Shift+P are left alone here. F11 is compared on KeyData, so F11 pressed
            // with modifiers continues down the checks.
            if (e.KeyData == Keys.F11)
            {
                return;
            }
            if (e.KeyData == Keys.Escape)
            {
                // Escape only matters in full screen; otherwise the key is ignored.
                if (FullScreenMode)
                    MooseForm.ExitFullScreenMode();
            }
            else if (e.KeyCode == Keys.P && e.Control && e.Shift)
            {
                return;
            }
            else if (!GlobalHotkeys)
            {
                if (e.Control && !e.Shift)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.P:
                            systemHotkey_Play_Pressed(null, null);
                            break;
                        case Keys.S:
                            systemHotkey_Stop_Pressed(null, null);
                            break;
                        case Keys.F:
                            systemHotkey_Next_Pressed(null, null);
                            break;
                        case Keys.B:
                            systemHotkey_Previous_Pressed(null, null);
                            break;
                    }

                }
                else if (!e.Control && !e.Shift)
                {
                    switch (e.KeyCode)
                    {
                        case Keys.F8:
                            systemHotkey_Mute_Pressed(null, null);
                            break;
                        case Keys.F9:
                            systemHotkey_VolDown_Pressed(null, null);
                            break;
                        case Keys.F10:
                            systemHotkey_VolUp_Pressed(null, null);
                            break;
                    }
                }
            }
        }

        public void OpenFile(string sFile)
        {
            try
            {
                // The ending test ignores case and accepts any name ending in "xml", with or
                // without a dot. Other files are ignored, and errors from reading the scheme are
                // logged.
                if (sFile.ToLower().EndsWith("xml"))
                {
                    MooseForm.Options.ReadSchemeFile(sFile);
                }
            }
            catch (Exception exc)
            {
                MooseOptions.AddToLog("EXCEPTION: OpenFile - " + exc.Message);
            }
        }
        private void NowPlayingForm_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                // A file drop opens only the first file. BeginInvoke queues the open to run later
                // on the UI thread, after this handler returns, and the window is brought to the
                // front. A drop that is not a file list is raised as PlayDroppedItem with
                // QueueMode.Play, if anything subscribes.
                Array a = (Array)e.Data.GetData(DataFormats.FileDrop);

                if (a != null)
                {
                    string s = a.GetValue(0).ToString();
                    this.BeginInvoke(m_DelegateOpenFile, new object[] { s });
                    this.Activate();
                }
                else if (PlayDroppedItem != null)
                {
                    PlayDroppedItem(e, QueueMode.Play);
                }
            }
            catch (Exception exc)
            {
                System.Diagnostics.Trace.WriteLine("Error in DragDrop function: " + exc.Message);
            }
        }

        private void NowPlayingForm_DragEnter(object sender, DragEventArgs e)
        {

            // Items the program recognises are shown as a move and plain files as a copy; anything
            // else is refused.
            if (MooseForm.ValidDragItem(e))
                e.Effect = DragDropEffects.Move;
            else
            {
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                    e.Effect = DragDropEffects.Copy;
                else e.Effect = DragDropEffects.None;
            }

        }

        private void NowPlayingForm_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {

        }


        public Color BackgroundColour
        {
            get
            {
                return MooseBaseForm.m_GraphicsUtils.BackgroundColour;
            }
            set
            {
                try
                {
                    // Alpha is dropped, so the stored background is always opaque.
                    Color colBackground = Color.FromArgb(value.R, value.G, value.B);
                    MooseBaseForm.m_GraphicsUtils.BackgroundColour = colBackground;
                    this.BackColor = colBackground;
                    this.menuStrip.BackColor = colBackground;
                    // A channel sum below 384, about half of 765, counts as dark: the menu text
                    // turns light and the splitter is 30 brighter per channel, capped at 255. For
                    // example, (40,40,60) gives a splitter of (70,70,90). A light colour such as
                    // (200,200,200) gets dark menu text and a (170,170,170) splitter, floored at
                    // 0.
                    if (colBackground.R + colBackground.G + colBackground.B < 384)
                    {
                        this.menuStrip.ForeColor = Color.AliceBlue;
                        int R = value.R + 30;
                        int G = value.G + 30;
                        int B = value.B + 30;
                        if (R > 255) R = 255;
                        if (G > 255) G = 255;
                        if (B > 255) B = 255;
                        splitter1.BackColor = Color.FromArgb(R, G, B);
                    }
                    else
                    {
                        this.menuStrip.ForeColor = Color.MidnightBlue;
                        int R = value.R - 30;
                        int G = value.G - 30;
                        int B = value.B - 30;
                        if (R < 0) R = 0;
                        if (G < 0) G = 0;
                        if (B < 0) B = 0;
                        splitter1.BackColor = Color.FromArgb(R, G, B);

                    }
                }
                catch (Exception exc)
                {
                    MooseOptions.AddToLog("EXCEPTION: " + exc.Message);
                }
                // The repaint runs even when the try block failed part-way.
                this.menuStrip.Invalidate(true);


                this.Invalidate(true);
            }
        }

      

        private void splitter1_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking toggles the minimised state. SortOutButtonsOnResize then re-lays out
            // the form to match.
            m_bSplitterMinimised = !m_bSplitterMinimised;

            this.SortOutButtonsOnResize();
            this.Invalidate();

        }

        private void songInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Both song-info menu items share the grid's handler.
            gvPlaylist.songInfoToolStripMenuItem_Click(sender, e);
        }

        private void songInfoToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            gvPlaylist.songInfoToolStripMenuItem_Click(sender, e);
        }

        private void NowPlayingForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The handler unsubscribes itself once the form has closed.
            FormClosed -= new FormClosedEventHandler(NowPlayingForm_FormClosed);
        }

        private void NowPlayingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The options and player-info events are reached through the type name, so they are
            // static. Detaching stops them from keeping this form alive or calling into it after
            // it closes. The shutdown command is sent before Application.Exit, which receives the
            // closing arguments.
            MooseOptions.OptionsChangedGUI -= new OptionsChangedGUIEventHandler(OptionsChangedGUI);
            Moose.PlayerInfo.PlayerInfoChanged -= new PlayerInfoChangedEventHandler(PlayerInfoChanged);
            this.FormClosing -= new FormClosingEventHandler(NowPlayingForm_FormClosing);
            
            SendMooseCommand("shutdown");
            Application.Exit(e);
        }

        private void menuitemPictureSave_Click(object sender, EventArgs e)
        {
            // Saving is offered only when a cover image is loaded, and only after the dialog
            // returns OK.
            if (m_imgCover != null)
            {
                DialogResult dlResult = saveFileDialog.ShowDialog();
                if (dlResult == System.Windows.Forms.DialogResult.OK)
                {
                    MooseOptions.AddToLog("saveFileDialog.FileName = " + saveFileDialog.FileName);
                    m_imgCover.Save(saveFileDialog.FileName);
                }
            }
        }




    }
}

/*
 * Handles the now-playing window's menus, context menus and bottom control bar, turning clicks
 * into text commands sent through SendMooseCommand for volume, shuffle, repeat, macros, URLs and
 * playback. The TouchScreenMode and PartyMode setters resize, move or hide a fixed set of bar
 * controls and update their menu check marks, and both end with SortOutButtonsOnResize and
 * Invalidate. ClientRectangleChanged later pins the same controls to the bottom of the client
 * area. Volume changes made by the user are sent to the server, while changes flagged as coming
 * from the server only update the icon, the tooltip and the remembered level. Several submenus and
 * context menus rebuild their items each time they open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Moose.Properties;

using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace Moose
{
    public partial class NowPlayingForm : MooseBaseForm
    {
        /// <summary>
        /// Clears the cached cover path, track and image before asking for a now-playing refresh,
        /// so nothing of the old cover stays cached.
        /// </summary>
        void menuitemPictureRefresh_Click(object sender, EventArgs e)
        {
            m_sPlayingCoverPath = "";
            m_sPlayingCoverTrack = "";
            if (m_imgCover != null)
            {
                m_imgCover.Dispose();
            }
            m_imgCover = null;
            SendMooseCommand("refresh nowplaying");
        }

        // BEGIN CONTEXT MENU STUFF

        private void NowPlayingForm_MouseClick(object sender, MouseEventArgs e)
        {
            // A left click anywhere on the form drops the playlist selection.
            if (e.Button == MouseButtons.Left)
            {
                gvPlaylist.ClearSelection();
            }

            if (e.Button == MouseButtons.Right)
            {
                // panelPicture's location and e.Location are both in this form's client
                // coordinates, so the right click is tested against the cover panel directly.
                Rectangle r = new Rectangle(panelPicture.Location, panelPicture.Size);

                if (r.Contains(e.Location))
                {
                    contextPicture.Show(this, e.Location);
                }
            }
        }

        private void menuitemPictureInfo_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmiParent = (ToolStripMenuItem)sender;
            // The submenu is rebuilt on every opening; with no cover image loaded it stays empty.
            tsmiParent.DropDownItems.Clear();

            if (m_imgCover != null)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                tsmi.Name = "Width";
                tsmi.Text = "Width: " + m_imgCover.Width;
                tsmiParent.DropDownItems.Add(tsmi);

                tsmi = new ToolStripMenuItem();
                tsmi.Name = "Height";
                tsmi.Text = "Height: " + m_imgCover.Height;
                tsmiParent.DropDownItems.Add(tsmi);

                tsmi = new ToolStripMenuItem();
                tsmi.Name = "Source";
                tsmi.Text = "Source: " + m_sImageSource;
                tsmiParent.DropDownItems.Add(tsmi);
            }
        }

        // END CONTEXT MENU STUFF

        public bool TouchScreenMode
        {
            get
            {
                return m_bTouchScreenMode;
            }
            set
            {
                // The library form is switched to the same mode as this one.
                if (m_frmLib != null)
                {
                    m_frmLib.TouchScreenMode = value;
                }

                // Each control in the list grows upwards by this many pixels in touch mode and
                // shrinks back when leaving it, so its bottom edge stays where it was.
                const int TOUCH_MODE_DIFF = 30;
                List<Control> lstButtons = new List<Control>();
                lstButtons.Add(buttonLibrary2);
                lstButtons.Add(labelMode);
                lstButtons.Add(buttonShuffle);
                lstButtons.Add(buttonRepeat);
                lstButtons.Add(buttonPopcorn4);
                lstButtons.Add(labelStrength);
                lstButtons.Add(buttonVolume);
                lstButtons.Add(buttonPower3);
                lstButtons.Add(buttonPrevious3);
                lstButtons.Add(buttonStop3);
                lstButtons.Add(buttonPlay3);

                // Layout changes only on a real transition; assigning the current value again
                // skips both branches, so the offsets are never applied twice.
                if (m_bTouchScreenMode && !value)
                {
                    m_bTouchScreenMode = false;

                    foreach (Control c in lstButtons)
                    {
                        c.SetBounds(c.Location.X, c.Location.Y + TOUCH_MODE_DIFF, c.Width, c.Height - TOUCH_MODE_DIFF);
                    }

                    // Halves the transport row around buttonNext3: a 60x60 buttonNext3 at X 470, Y
                    // 370 becomes 30x30 at X 500, Y 400.
                    int nBaseY = buttonNext3.Location.Y + buttonNext3.Height / 2;
                    int nBaseHeight = buttonNext3.Height / 2;
                    int nBaseWidth = buttonNext3.Width / 2;
                    int nPlusWidth = 1;
                    buttonNext3.SetBounds(buttonNext3.Location.X + buttonNext3.Width / 2, nBaseY, nBaseWidth, nBaseHeight);
                    // Each later button is placed from buttonNext3's new X, so buttonNext3 must be
                    // moved first. buttonPause3 and buttonPlay3 share one slot, and each further
                    // slot lies one button width plus 1 pixel further left.
                    buttonPause3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth), nBaseY, nBaseWidth, nBaseHeight);
                    buttonPlay3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth), nBaseY, nBaseWidth, nBaseHeight);
                    buttonStop3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 2, nBaseY, nBaseWidth, nBaseHeight);
                    buttonPrevious3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 3, nBaseY, nBaseWidth, nBaseHeight);
                    buttonPower3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 4, nBaseY, nBaseWidth, nBaseHeight);
                    // The volume slider goes 10 pixels left of buttonPower3, and its label 35
                    // pixels left of the slider.
                    buttonVolume.SetBounds(buttonPower3.Location.X - (buttonVolume.Width + 10), nBaseY, buttonVolume.Width, nBaseHeight);
                    labelVolume.SetBounds(buttonVolume.Location.X - 35, nBaseY + 1, labelVolume.Width, nBaseHeight);

                    // The volume step buttons appear only in touch mode.
                    buttonVolUp.Visible = false;
                    buttonVolDown.Visible = false;

                    // normal fonts outside touch mode
                    contextLibrary.Font.Dispose();
                    contextLibrary.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                    contextPicture.Font.Dispose();
                    contextPicture.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                    contextPlaylist.Font.Dispose();
                    contextPlaylist.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

                    // The menu strip returns to 9-point text and a 20-pixel height; touch mode
                    // uses 16-point text and 40 pixels. Each old font is disposed just before its
                    // replacement is assigned.
                    menuStrip.Font.Dispose();
                    menuStrip.Font = new Font("Verdana", 9f, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
                    menuStrip.Size = new Size(menuStrip.Size.Width, 20);

                    // Outside touch mode the tooltips are always active; in touch mode they follow
                    // the ShowTooltips option.
                    toolTip.Active = true;
                    toolTipTitle.Active = true;
                }
                else if (!m_bTouchScreenMode)
                {
                    if (value)
                    {
                        m_bTouchScreenMode = true;

                        foreach (Control c in lstButtons)
                        {
                            c.SetBounds(c.Location.X, c.Location.Y - TOUCH_MODE_DIFF, c.Width, c.Height + TOUCH_MODE_DIFF);
                        }

                        // Doubles the transport row: a 30x30 buttonNext3 at (500, 400) becomes
                        // 60x60 at (470, 370). buttonPause3 and buttonPlay3 then go to X 408,
                        // buttonStop3 to 346, buttonPrevious3 to 284 and buttonPower3 to 222, each
                        // slot being 60 plus 2 pixels wide.
                        int nBaseY = buttonNext3.Location.Y - buttonNext3.Height;
                        int nBaseHeight = buttonNext3.Height * 2;
                        int nBaseWidth = buttonNext3.Width * 2;
                        int nPlusWidth = 2;
                        buttonNext3.SetBounds(buttonNext3.Location.X - buttonNext3.Width, nBaseY, nBaseWidth, nBaseHeight);
                        buttonPause3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth), nBaseY, nBaseWidth, nBaseHeight);
                        buttonPlay3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth), nBaseY, nBaseWidth, nBaseHeight);
                        buttonStop3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 2, nBaseY, nBaseWidth, nBaseHeight);
                        buttonPrevious3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 3, nBaseY, nBaseWidth, nBaseHeight);
                        buttonPower3.SetBounds(buttonNext3.Location.X - (nBaseWidth + nPlusWidth) * 4, nBaseY, nBaseWidth, nBaseHeight);
                        // The slider and its label take only the top half of the doubled row,
                        // leaving the lower half for the step buttons.
                        buttonVolume.SetBounds(buttonPower3.Location.X - (buttonVolume.Width + 10), nBaseY, buttonVolume.Width, nBaseHeight / 2);
                        labelVolume.SetBounds(buttonVolume.Location.X - 35, nBaseY + 1, labelVolume.Width, nBaseHeight / 2);

                        // The step buttons sit inside the slider's width, with their bottoms 4
                        // pixels above the bottom of the doubled row. buttonVolDown starts 2
                        // pixels inside the slider's left edge and buttonVolUp ends 2 pixels
                        // inside its right edge. Both stay hidden in party mode.
                        buttonVolUp.Visible = !PartyMode;
                        buttonVolUp.Location = new Point(buttonVolume.Right - buttonVolUp.Width - 2,
                                                          nBaseY + buttonNext3.Height - (buttonVolUp.Height + 4));
                        buttonVolDown.Visible = !PartyMode;
                        buttonVolDown.Location = new Point(buttonVolume.Left + 2, buttonVolUp.Location.Y);

                        // larger fonts in touch mode
                        contextLibrary.Font.Dispose();
                        contextLibrary.Font = new Font("Tahoma", 16f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        contextPicture.Font.Dispose();
                        contextPicture.Font = new Font("Tahoma", 16f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        contextPlaylist.Font.Dispose();
                        contextPlaylist.Font = new Font("Tahoma", 16f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));

                        menuStrip.Font.Dispose();
                        menuStrip.Font = new Font("Verdana", 16f, FontStyle.Regular, GraphicsUnit.Point, (byte)(0));
                        menuStrip.Size = new Size(menuStrip.Size.Width, 40);

                        toolTip.Active = MooseForm.Options.ShowTooltips;
                        toolTipTitle.Active = MooseForm.Options.ShowTooltips;
                    }
                }

                lstButtons.Clear();
                lstButtons = null;

                // The check mark is read back from the property, so it shows the state the setter
                // ended in.
                menuTouchScreen.Checked = TouchScreenMode;

                SortOutButtonsOnResize();

                Invalidate();
            }
        }

        public bool PartyMode
        {
            get
            {
                return m_bPartyMode;
            }
            set
            {
                if (m_frmLib != null)
                {
                    // The library form is switched to the same mode as this one.
                    m_frmLib.PartyMode = value;
                }
                
                // In full-screen mode the menu strip is left as it is.
                if (!FullScreenMode)
                {
                    if (value == false || MooseForm.Options.PartyShowMainMenu)
                    {
                        menuStrip.Visible = true;
                        menuStrip.SetBounds(m_nSizingMarginX, m_nTitleBarHeight, ClientRectangle.Width, menuStrip.Height);
                    }
                    else if (value && !MooseForm.Options.PartyShowMainMenu)
                    {
                        menuStrip.Visible = false;
                        // The hidden strip is parked above the client area, at minus the title-bar
                        // height.
                        menuStrip.Location = new Point(m_nSizingMarginX, -m_nTitleBarHeight);
                    }
                }

                // In party mode the playlist's context menu and drag reordering follow the party
                // options; outside it both are always allowed.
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

                List<Control> lstButtons = new List<Control>();
                lstButtons.Add(buttonLibrary2);
                lstButtons.Add(labelMode);
                lstButtons.Add(buttonPopcorn4);
                lstButtons.Add(labelStrength);
                lstButtons.Add(buttonPower3);
                lstButtons.Add(buttonPrevious3);
                lstButtons.Add(buttonStop3);
                lstButtons.Add(buttonNext3);
                lstButtons.Add(buttonPlay3);
                lstButtons.Add(buttonPause3);
                lstButtons.Add(labelVolume);
                lstButtons.Add(buttonVolume);
                lstButtons.Add(buttonVolDown);
                lstButtons.Add(buttonVolUp);
                lstButtons.Add(buttonShuffle);
                lstButtons.Add(buttonRepeat);

                // Both branches together leave m_bPartyMode equal to value.
                if (m_bPartyMode && !value)
                {
                    m_bPartyMode = false;
                }
                else if (!m_bPartyMode)
                {
                    if (value)
                    {
                        m_bPartyMode = true;
                    }
                }

                // Every listed bar control is hidden in party mode and shown otherwise, including
                // the volume step buttons.
                foreach (Control c in lstButtons)
                {
                    c.Visible = !m_bPartyMode;
                }

                menuParty.Checked = PartyMode;

                // Leaving party mode has just made the step buttons visible, so outside touch mode
                // they are hidden again here.
                if (!TouchScreenMode)
                {
                    buttonVolDown.Visible = false;
                    buttonVolUp.Visible = false;
                }

                SortOutButtonsOnResize();

                Invalidate();
            }
        }

        void menuTouchScreen_Click(object sender, EventArgs e)
        {
            TouchScreenMode = !TouchScreenMode;
        }

        void menuFullScreen_Click(object sender, EventArgs e)
        {
            if (FullScreenMode)
            {
                // Full-screen switching is done by MooseForm in both directions; this form only
                // picks the direction.
                MooseForm.ExitFullScreenMode();
            }
            else
            {
                MooseForm.EnterFullScreenMode();
            }
        }

        void menuParty_Click(object sender, EventArgs e)
        {
            PartyMode = !PartyMode;
        }

        void buttonVolume_ValueChanged(object sender, EventArgs e)
        {
            // A negative value means muted. labelVolume_Click mutes by negating the level, so -40
            // stands for a muted volume of 40.
            int val = buttonVolume.Value;

            m_PlayerInfo.UpdateVolume(val);

            // Changes flagged as coming from the server are not sent back to it. A positive server
            // value is remembered so that unmuting from 0 can restore it.
            if (!m_bValueChangedByServer)
            {
                if (val < 0)
                {
                    // Any negative value sends only the mute command; 0 and above send the exact
                    // level, so 0 sends "mixer volume 0".
                    SendMooseCommand("mixer muting");
                }

                if (val >= 0)
                {
                    SendMooseCommand("mixer volume " + val);
                }
            }
            else
            {
                if (val > 0)
                {
                    m_nLastKnownVolume = val;
                }
            }

            // The flag covers a single change and is cleared here on every path.
            m_bValueChangedByServer = false;

            try
            {
                // Icon bands are: 0 or less mute, 1 to 9 speaker0a, 10 to 59 speaker1a, 60 to 89
                // speaker2a, and 90 and above speaker3a. The Title check swaps the image and
                // repaints only when the band changes, and exceptions here are swallowed so the
                // tooltip is still updated.
                if (val <= 0)
                {
                    if (labelVolume.Title != "mute1a")
                    {
                        labelVolume.Title = "mute1a";
                        labelVolume.Image = Resources.mute1a;
                        labelVolume.Invalidate();
                    }
                }
                else if (val < 10)
                {
                    if (labelVolume.Title != "speaker0a")
                    {
                        labelVolume.Title = "speaker0a";
                        labelVolume.Image = Resources.speaker0a;
                        labelVolume.Invalidate();
                    }
                }
                else if (val < 60)
                {
                    if (labelVolume.Title != "speaker1a")
                    {
                        labelVolume.Title = "speaker1a";
                        labelVolume.Image = Resources.speaker1a;
                        labelVolume.Invalidate();
                    }
                }
                else if (val < 90)
                {
                    if (labelVolume.Title != "speaker2a")
                    {
                        labelVolume.Title = "speaker2a";
                        labelVolume.Image = Resources.speaker2a;
                        labelVolume.Invalidate();
                    }
                }
                else
                {
                    if (labelVolume.Title != "speaker3a")
                    {
                        labelVolume.Title = "speaker3a";
                        labelVolume.Image = Resources.speaker3a;
                        labelVolume.Invalidate();
                    }
                }
            }
            catch
            {
            }

            SetVolumeTooltip();
        }

        void SetVolumeTooltip()
        {
            string sTip;
            // Reads the level back from m_PlayerInfo, which buttonVolume_ValueChanged updates
            // before calling this; the tooltip is set only when its text differs.
            double vol = m_PlayerInfo.GetVolume();

            if (vol <= 0)
            {
                sTip = "Mute";
            }
            else
            {
                sTip = "Vol: " + vol.ToString() + "%";
            }

            string sOldTip = toolTip.GetToolTip(buttonVolume);
            if (sOldTip != sTip)
            {
                toolTip.SetToolTip(buttonVolume, sTip);
            }
        }

        void labelVolume_Click(object sender, EventArgs e)
        {
            // Mutes by flipping the sign. At 40 the level 40 is stored and the value becomes -40;
            // a second click stores -40 and sets 40. Only at exactly 0 is the remembered level
            // restored.
            if (buttonVolume.Value == 0)
            {
                buttonVolume.Value = m_nLastKnownVolume;
            }
            else
            {
                m_nLastKnownVolume = buttonVolume.Value;
                buttonVolume.Value = -buttonVolume.Value;
            }
        }

        // BEGIN CONTEXT MENU STUFF

        void menuLibrarySimilarAlbums_DropDownClosed(object sender, EventArgs e)
        {
        }

        void menuLibrarySimilarAlbums_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmiParent = (ToolStripMenuItem)sender;
            // Rebuilt on every opening; the lookup runs inside this handler on the UI thread, so
            // the submenu fills only after it returns.
            tsmiParent.DropDownItems.Clear();

            string sAlbum = "";
            string sArtist = "";
            getLookupDetails(out sAlbum, out sArtist);

            AmazonLookup amazon = new AmazonLookup();
            List<AmazonLookup.AmazonItem> lstItems = new List<AmazonLookup.AmazonItem>();
            // GetSimilar adds its results to lstItems, which starts empty here.
            amazon.GetSimilar(AmazonSoapURL, sArtist, sAlbum, lstItems);

            if (lstItems.Count > 0)
            {
                foreach (AmazonLookup.AmazonItem Item in lstItems)
                {
                    if (Item != null)
                    {
                        string s = Item.Album;
                        if (!String.IsNullOrEmpty(Item.Artist))
                        {
                            s += " - ";
                            s += Item.Artist;
                        }
                        ToolStripMenuItem tsmi = new ToolStripMenuItem();
                        // The item's URL is kept in the menu item's Name, where
                        // AmazonMenuItemClick reads it back; the Tag holds the whole result.
                        tsmi.Name = Item.URL;
                        tsmi.Text = s;

                        tsmi.Tag = Item;
                        tsmi.Click += new EventHandler(AmazonMenuItemClick);
                        tsmiParent.DropDownItems.Add(tsmi);
                    }
                }
            }
            else
            {
                // The placeholder has no Click handler, so choosing it does nothing.
                ToolStripMenuItem tsmi = new ToolStripMenuItem();
                tsmi.Name = "none";
                tsmi.Text = "No Similar Albums Found";
                tsmiParent.DropDownItems.Add(tsmi);
            }
        }

        private void AmazonMenuItemClick(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            string sURL = tsmi.Name;
            // Items with an empty or null URL send no command.
            if (!String.IsNullOrEmpty(sURL))
            {
                SendMooseCommand("open url " + sURL);
            }
        }

        private void contextRemoveSelectedAlbum_Click(object sender, EventArgs e)
        {
            // Removal is done by the playlist grid, using its own handler.
            gvPlaylist.contextRemoveSelectedAlbum_Click(sender, e);
        }

        private void contextRemoveSelectedArtists_Click(object sender, EventArgs e)
        {
            gvPlaylist.contextRemoveSelectedArtists_Click(sender, e);
        }

        // END CONTEXT MENU STUFF

        void buttonVolDown_Click(object sender, EventArgs e)
        {
            // Steps down by 5 and clamps at 0, so a muted value of -40 becomes 0 rather than -45.
            int val = buttonVolume.Value;
            val -= 5;
            if (val < 0)
            {
                val = 0;
            }
            buttonVolume.Value = val;
        }

        void buttonVolUp_Click(object sender, EventArgs e)
        {
            // Steps up by 5, capped at 100; from a muted -40 the result is -35, which is still
            // negative.
            int val = buttonVolume.Value;
            val += 5;
            if (val > 100)
            {
                val = 100;
            }
            buttonVolume.Value = val;
        }

        void buttonVolume_Click(object sender, EventArgs e)
        {
        }

        public override void ClientRectangleChanged()
        {
            // These are the same 16 controls that PartyMode shows and hides.
            List<Control> lstButtons = new List<Control>();
            lstButtons.Add(buttonLibrary2);
            lstButtons.Add(labelMode);
            lstButtons.Add(buttonPopcorn4);
            lstButtons.Add(labelStrength);
            lstButtons.Add(buttonPower3);
            lstButtons.Add(buttonPrevious3);
            lstButtons.Add(buttonStop3);
            lstButtons.Add(buttonNext3);
            lstButtons.Add(buttonPlay3);
            lstButtons.Add(buttonPause3);
            lstButtons.Add(labelVolume);
            lstButtons.Add(buttonVolume);
            lstButtons.Add(buttonVolDown);
            lstButtons.Add(buttonVolUp);
            lstButtons.Add(buttonShuffle);
            lstButtons.Add(buttonRepeat);

            Rectangle rect = GetClientRectangle();

            foreach (Control c in lstButtons)
            {
                int nHeight = c.Height;
                // buttonLibrary2 is first in the list and is pinned 8 pixels in from the
                // bottom-left corner, so its new Y is set before the volume controls copy it.
                if (c == buttonLibrary2)
                {
                    c.SetBounds(rect.X + 8, rect.Y + rect.Height - (c.Height + 8), c.Width, nHeight);
                }
                else
                if (c == labelVolume || c == buttonVolume)
                {
                    // The volume label and slider line up with buttonLibrary2's top. In touch mode
                    // they take half its height, leaving room below for the step buttons.
                    if (TouchScreenMode)
                    {
                        c.SetBounds(c.Location.X, buttonLibrary2.Location.Y, c.Width, buttonLibrary2.Height / 2);
                    }
                    else
                    {
                        c.SetBounds(c.Location.X, buttonLibrary2.Location.Y, c.Width, buttonLibrary2.Height);
                    }
                }
                else
                {
                    // The other controls keep their X and height, and their bottom edge is placed
                    // 8 pixels above the client area's bottom.
                    c.SetBounds(c.Location.X, rect.Y + rect.Height - (c.Height + 8), c.Width, nHeight);
                }
            }

            // Panels are positioned after the bar controls have been placed.
            PositionPanels();
        }

        void PlayerInfoChanged(PlayerInfo pi, string sWhatChanged)
        {
            try
            {
                if (!IsDisposed)
                {
                }
            }
            catch
            {
            }
        }

        void OptionsChangedGUI()
        {
            try
            {
                // Once the form is disposed nothing is applied. Otherwise options are applied, the
                // form repaints and the playlist views are asked to update, and any exception is
                // swallowed.
                if (!IsDisposed)
                {
                    UpdateNowPlayingOptions(MooseForm.Options);

                    Invalidate();
                    SendMooseCommand("updateplaylistviews");
                }
            }
            catch
            {
            }
        }

        public void UpdateNowPlayingOptions(MooseOptions opts)
        {
            AmazonSoapURL = opts.AmazonSoapURL;

            // The player address is copied from the options each time they are applied.
            PlayerInfo.PlayerMAC = opts.GetPlayerAddress();
            BackgroundCycleMode = opts.BackgroundCycleMode;
            DisplayCoverArt = opts.DisplayCoverArt;
            CoverArtAmazon = opts.CoverArtAmazon;
            BackgroundBitmapPath = opts.BackgroundBitmapPath;
            PlaylistSimple = opts.PlaylistSimple;
            MinimiseToTrayOnStartup = opts.MinimiseToTray;
            GlobalHotkeys = opts.GlobalHotKeys;
            MediaKeys = opts.MediaKeys;
            MediaKeysVolume = opts.MediaKeysVolume;
            TrayIconPause = opts.TrayIconPause;
            StartMinimized = opts.AlwaysStartMinimized;
            BackgroundColour = opts.BackgroundColour;
            DisableScreensavers = opts.DisableScreensavers;
            RenderQualityNP = opts.RenderQualityNP;
            RenderQualityCA = opts.RenderQualityCA;
            FontInfo = opts.FontInfo;
            FontInfoSize = opts.FontInfoSize;
            FontLabel = opts.FontLabel;
            FontLabelSize = opts.FontLabelSize;
            FontPlaylist = opts.FontPlaylist;
            FontPlaylistSize = opts.FontPlaylistSize;
            TextOutline = opts.TextOutline;
            AutoSizeInfo = opts.AutoSizeInfo;
            AutoSizeInfoHeight = opts.AutoSizeInfoHeight;
            AutoSizePlaylist = opts.AutoSizePlaylist;

            // Colours and opacities are assigned before UpdateBackgroundColours, so that call
            // works from the new values.
            m_GraphicsUtils.ColourTextGrad1 = opts.ColourNPFill1;
            m_GraphicsUtils.ColourTextGrad2 = opts.ColourNPFill2;
            m_GraphicsUtils.ColourTextOutline = opts.ColourNPOutline;
            m_GraphicsUtils.OutlineAlpha = opts.NPOutlineOpacity;
            // The option holds the outline width in tenths of a unit, so a setting of 15 gives
            // 1.5.
            m_GraphicsUtils.OutlineWidth = opts.NPOutlineWidth / 10.0f;
            m_GraphicsUtils.FillAlpha = opts.NPFillOpacity;
            m_GraphicsUtils.UpdateBackgroundColours();

            // The shared render qualities are copied from the instance properties assigned above,
            // so these lines must follow those assignments.
            GraphicsUtils.RenderQualityNP = RenderQualityNP;
            GraphicsUtils.RenderQualityCA = RenderQualityCA;

            UpdateSeekBar(opts.ColourSeekBar, opts.ColourSeekBarHighlightTop, opts.ColourSeekBarHighlightBottom);
            // A new pen replaces m_penRect each time options are applied.
            m_penRect = new Pen(Color.FromArgb(opts.SeekBarSurroundOpacity, opts.ColourSeekBarSurround), opts.SeekBarSurroundWidth);
        }

        void contextCreateMIPPlaylist_Click(object sender, EventArgs e)
        {
            gvPlaylist.contextCreateMIPPlaylist_Click(sender, e);
        }

        bool contextMIPEnabled()
        {
            // The MIP playlist item is enabled only when server information is known and
            // VersionSevenPointOneOrGreater returns true.
            if (ServerInfo == null)
            {
                return false;
            }

            if (!ServerInfo.VersionSevenPointOneOrGreater())
            {
                return false;
            }

            return true;
        }

        void contextPlaylist_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Items with a string key returns null when no item has that name, and the
                // resulting exception is swallowed, so the menu still opens.
                contextPlaylist.Items["contextCreateMIPPlaylist"].Enabled = contextMIPEnabled();
            }
            catch
            {
            }
        }

        void menuEMusicLookup_Click(object sender, EventArgs e)
        {
            string sAlbum = "";
            string sArtist = "";
            // Only the artist is used: it is encoded with ClientEncode and appended to a fixed
            // search address, and the album is ignored.
            getLookupDetails(out sAlbum, out sArtist);
            sArtist = MooseForm.ClientEncode(sArtist);
            string sURL = "http://www.emusic.com/search.html?mode=a&QT=" + sArtist;
            if ((sURL != null) && (sURL != ""))
            {
                SendMooseCommand("open url " + sURL);
            }
        }

        // BEGIN PLAY MODE BUTTONS STUFF

        void labelShuffle_Click(object sender, EventArgs e)
        {
            // Cycles 0 to 1 to 2 and back to 0; any other value sends nothing.
            switch (m_PlayerInfo.GetShuffleValue())
            {
                case 0:
                    {
                        SendMooseCommand("playlist shuffle 1");
                        break;
                    }
                case 1:
                    {
                        SendMooseCommand("playlist shuffle 2");
                        break;
                    }
                case 2:
                    {
                        SendMooseCommand("playlist shuffle 0");
                        break;
                    }
            }
        }

        void menuShuffleOff_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist shuffle 0");
        }

        void menuShuffleSongs_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist shuffle 1");
        }

        void menuShuffleAlbums_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist shuffle 2");
        }

        void labelRepeat_Click(object sender, EventArgs e)
        {
            // Cycles 0 to 1 to 2 and back to 0; any other value sends nothing.
            switch (m_PlayerInfo.GetRepeatValue())
            {
                case 0:
                    {
                        SendMooseCommand("playlist repeat 1");
                        break;
                    }
                case 1:
                    {
                        SendMooseCommand("playlist repeat 2");
                        break;
                    }
                case 2:
                    {
                        SendMooseCommand("playlist repeat 0");
                        break;
                    }
            }
        }

        void menuRepeatOff_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist repeat 0");
        }

        void menuRepeatSong_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist repeat 1");
        }

        void menuRepeatAll_Click(object sender, EventArgs e)
        {
            SendMooseCommand("playlist repeat 2");
        }

        // END PLAY MODE BUTTONS STUFF

        // BEGIN POPCORN CONTEXT MENU STUFF

        void contextPopcorn_Opening(object sender, CancelEventArgs e)
        {
            // The menu is rebuilt on every opening: the Popcorn item, a separator, then the custom
            // buttons.
            contextPopcorn.Items.Clear();

            ToolStripMenuItem tsmi = new ToolStripMenuItem();
            tsmi.Name = "Popcorn";
            tsmi.Text = "Popcorn Button";
            tsmi.Click += new EventHandler(buttonRemotePopcorn_Click);
            contextPopcorn.Items.Add(tsmi);

            ToolStripSeparator tssep = new ToolStripSeparator();
            contextPopcorn.Items.Add(tssep);

            int i = 0;
            foreach (CustomButton Button in MooseOptions.CustomButtonList.m_lstButtons)
            {
                // Only visible buttons with a name are listed. i counts only the added items, so
                // their names run cb0, cb1 and so on without gaps.
                if (Button.Visible && !String.IsNullOrEmpty(Button.Name))
                {
                    tsmi = new ToolStripMenuItem();
                    tsmi.Name = "cb" + (i++);
                    tsmi.Text = Button.Name;
                    // The tooltip is the description, or the macro text when the description is
                    // null or empty.
                    if (!String.IsNullOrEmpty(Button.Description))
                    {
                        tsmi.ToolTipText = Button.Description;
                    }
                    else
                    {
                        tsmi.ToolTipText = Button.Macro;
                    }
                    // The Tag carries the button to buttonRemoteCustomButton_Click.
                    tsmi.Tag = Button;
                    tsmi.Click += new EventHandler(buttonRemoteCustomButton_Click);
                    contextPopcorn.Items.Add(tsmi);
                }
            }
        }

        void buttonRemoteCustomButton_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            CustomButton Button = (CustomButton)tsmi.Tag;

            if (Button != null)
            {
                // The macro is sent through MooseForm.NowPlaying with a "MACRO:" prefix.
                MooseForm.NowPlaying.SendMooseCommand("MACRO:" + Button.Macro);
            }
        }

        // END POPCORN CONTEXT MENU STUFF

        public void ChangedTrackInfo()
        {
            // The new background is loaded on the calling thread, while Refresh runs through
            // Invoke on the form's UI thread, and the call blocks until that repaint finishes.
            m_GraphicsUtils.LoadNewBackgroundImage();
            this.Invoke(new MethodInvoker(Refresh));
        }

        void toolStripTextBoxTuneInURL_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        void toolStripTextBoxTuneInURL_KeyUp(object sender, KeyEventArgs e)
        {
            // Return closes the Control drop-down before the typed text is played.
            if (e.KeyCode == Keys.Return)
            {
                e.Handled = true;
                controlToolStripMenuItem.HideDropDown();
                DoTuneInURL(toolStripTextBoxTuneInURL.Text);
            }
        }

        void DoTuneInURL(string sURL)
        {
            // The text is appended to the command as typed, without encoding.
            SendMooseCommand("playlist play " + sURL);
        }

        public delegate void DelegateOpenFile(string s);

        private struct NMHDR
        {
            public IntPtr hwndFrom;
            public int idfrom;
            public int code;
        }
    }
}

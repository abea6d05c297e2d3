/*
 * Moves the options form's settings between in-memory fields and the form's controls, and writes
 * those fields to the current user's registry. OnLoad calls LoadRegistry, then fills every control
 * from the fields while m_bInOnLoad is set. The change handlers those fills raise still reach
 * SaveRegistry, but it returns without writing. After loading, each change handler copies its
 * control's value into a field and calls SaveRegistry, which rewrites the whole set of settings
 * under Software\Moose and the colour settings under Software\Moose\Colours. UpdatePlayersControl
 * is public and rebuilds both player combo boxes and the players list view from Clients, so it can
 * be run again to refresh them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO.Ports;
using System.Net.Sockets;
using System.Web;

using Microsoft.Win32;
using Microsoft.Win32.SafeHandles;

using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;
using System.Data.SQLite;
using System.Web.Services.Protocols;
namespace Moose
{
    public partial class MooseOptions : MooseBaseForm
    {
	    protected override void OnLoad(EventArgs e)
	    {
            // Prevent updated setting up back to our registry
            m_bInOnLoad = true;

            // LoadRegistry runs first so the fields hold stored values before they are copied into
            // the controls below; the flag raised just above must already be set, because each
            // assignment that changes a control raises that control's change handler.
            LoadRegistry();

			// Setting Text raises TextChanged, and textBoxServer_TextChanged still validates after
			// SaveRegistry returns early, so a stored empty port is flagged by the error provider
			// as soon as the form opens.
			textBoxServer.Text=m_sServerPort;
            textBoxLibraryPath.Text=m_sLibraryPath;
            textBoxDB.Text = m_sDBPath;
            textBoxLibraryCache.Text=m_sLibraryCachePath;
            comboBoxPlayer1.Text=m_sPlayer1;
            comboBoxPlayer2.Text = m_sPlayer2;
            textBoxPort.Text = m_sPort;
            textBoxTelnetIP.Text = m_sTelnetIP;
            textBoxCopy.Text = m_sCopyPath;
            textBoxUserName.Text = m_sUserName;
            textBoxPassword.Text = m_sPassword;
            textBoxTagger.Text = m_sTaggerPath;

            textBoxSqueezeSlave.Text = SqueezeSlavePath;
            textBoxSqueezeSlaveArgs.Text = SqueezeSlaveArgs;
            textBoxSqueezePlay.Text = SqueezePlayPath;
            textBoxSqueezePlayArgs.Text = SqueezePlayArgs;

            textBoxThumbnailCache.Text = m_sThumbnailCache;
            textBoxAlbumSize.Text = m_sAlbumSize;
            textBoxThumbnailHeight.Text = m_nThumbnailCacheHeight.ToString();

            textBoxMySqlDBName.Text = m_sMySqlDBName;
            textBoxMySqlUser.Text = m_sMySqlUser;
            textBoxMySqlPassword.Text = m_sMySqlPassword;
            textBoxMySqlPort.Text = m_sMySqlPort;

            textBoxBitmapPath.Text = BackgroundBitmapPath;

            // Only a stored value of 2 selects the second player; 1, 0 or any other number checks
            // the first radio button instead.
            if ( m_nPlayer == 2 )
                radioButtonPlayer2.Checked=true;
            else
                radioButtonPlayer1.Checked=true;

            SetBackgroundColour(buttonBackgroundColour, m_colBackground);
            SetButtonBackgroundColours();

	        // Each combo's item order must line up with its enum's integer values, because the
	        // value is used directly as an index; SelectedIndex throws ArgumentOutOfRangeException
	        // for anything outside -1 to Items.Count-1, and these lines are not inside a try, so
	        // the exception leaves OnLoad.
	        comboBoxEnterKey.SelectedIndex = (int)m_eEnterMode;
	        comboBoxDoubleClick.SelectedIndex = (int)m_eDoubleClickMode;
	        comboBoxPartyPlay.SelectedIndex = (int)m_ePartyPlayMode;
            comboBoxPartyDropMode.SelectedIndex = (int)m_ePartyDropMode;
			comboBoxBackground.SelectedIndex= (int)m_eBackgroundMode;
            comboBoxCoverMode.SelectedIndex= (int)m_eCoverDrawMode;
            comboToastDisplay.SelectedIndex = (int)m_eToastDisplay;
            comboAmazon.SelectedIndex = (int)m_eAmazonRegion;
            comboColourSort.SelectedIndex = (int)m_eColourSortMode;
            
            comboBoxInitialFocus.SelectedIndex= (int)m_eLibraryFocus;

            // TrackBar.Value throws ArgumentOutOfRangeException for a value outside
            // Minimum..Maximum; with one try around all seven bars, the first out-of-range value
            // skips every assignment after it, and those bars keep their designer positions.
            try
            {
                trackFadeStep.Value = m_nToastFadeStep;
                trackFadeIn.Value = m_nToastShowRate;
                trackHold.Value = m_nToastHoldTime;
                trackTransparency.Value = m_nToastOpacity;
                trackFadeOut.Value = m_nToastHideRate;

                trackBarRenderQuality.Value = RenderQualityNP;
                trackBarRenderQualityCA.Value = RenderQualityCA;
            }
            catch
            {
            }

            SortOutScannerRadioButtonsAndGreying();

            checkCopyBeforeScan.Checked = CopySQLiteDB;
            checkCopyBeforeChecking.Checked = CopySQLiteDBForCheck;
            checkUnbindDB.Checked = UnbindDB;
            checkAddSeperately.Checked = AddSeperately;
            checkDisableScreensavers.Checked = DisableScreensavers;
            
            checkHotKeys.Checked = GlobalHotKeys;
            checkMediaKeys.Checked = MediaKeys;
            checkMediaKeysVolume.Checked = MediaKeysVolume;
            
            checkStartMinimized.Checked = AlwaysStartMinimized;
            checkIconPause.Checked = TrayIconPause;
            checkCoverArt.Checked = DisplayCoverArt;
            
            checkUseIDForCoverArt.Checked = UseIDForNowPlayingCover;
            checkFavourAlbumArtist.Checked = FavourAlbumArtistOverArtist;
            checkFavourPrimaryArtist.Checked = FavourPrimaryArtistOverArtist;
            checkTreatNoAlbumAsVA.Checked = TreatNoAlbumAsVA;
            
            checkCoverArtAmazon.Checked = CoverArtAmazon;

            checkSimplifyGenres.Checked = SimplifyGenres;

            checkUpdateThumbnailCache.Checked = UpdateThumbnails;

            checkUndoEnabled.Checked = UndoEnabled;
            checkFastScan.Checked = FastScan;
            checkOutOfDateWarnings.Checked = OutOfDateWarnings;
            checkAutoRescan.Checked = AutoRescanWithoutAsking;
            checkShowTooltips.Checked = ShowTooltips;
            checkShowTrackNum.Checked = ShowTrackNumInTitle;

            checkBoxPartyContextMenus.Checked = PartyShowContextMenus;
            checkBoxShowMainMenu.Checked = PartyShowMainMenu;
            checkBoxAllowOptions.Checked = PartyShowOptions;
            checkBoxPartyDragDropPlaylist.Checked = PartyReorderPlaylist;
            checkBoxPartySeeking.Checked = PartySeeking;

            // The chunk count is shown as its decimal text; the handler that reads it back is not
            // in this file.
            textPlaylistRequestChunks.Text = m_nPlaylistChunkItems.ToString();

			// The check box is the inverse of the setting: PlaylistSimple true leaves
			// checkAdvanced clear, and false checks it.
			checkAdvanced.Checked=!PlaylistSimple;
            checkDrawWithOutline.Checked = TextOutline;
            checkMultipass.Checked = PlaylistMultipass;
            checkAutoSizeInfo.Checked = AutoSizeInfo;
            checkAutoSizePlaylist.Checked = AutoSizePlaylist;
            checkAutoSizeHeight.Checked = AutoSizeInfoHeight;

            // Each font has its own try so one failing name does not stop the other two labels;
            // the label previews the family at 16 points, and if building the Font throws, the
            // label keeps the name with a marker appended and the exception message is logged.
            try
            {
                labelInfoFontName.Text = m_sFontInfo;
                labelInfoFontName.Font = new Font(m_sFontInfo, 16);
            }
            catch (System.Exception fexc)
            {
                labelInfoFontName.Text = m_sFontInfo+" (issue with font)";
                AddToLog("EXCEPTION: " + fexc.Message);
            }
            try
            {
                labelLabelFontName.Text = m_sFontLabel;
                labelLabelFontName.Font = new Font(m_sFontLabel, 16);
            }
            catch (System.Exception fexc)
            {
                labelLabelFontName.Text = m_sFontLabel + " (issue with font)";
                AddToLog("EXCEPTION: " + fexc.Message);
            }
            try
            {
                labelPlaylistFontName.Text = m_sFontPlaylist;
                labelPlaylistFontName.Font = new Font(m_sFontPlaylist, 16);
            }
            catch (System.Exception fexc)
            {
                labelPlaylistFontName.Text = m_sFontPlaylist + " (issue with font)";
                AddToLog("EXCEPTION: " + fexc.Message);
            }

            checkLogging.Checked = Log;
            checkNetworkSink.Checked = UseSlimConnector;

			// Both tooltip components follow the same ShowTooltips value, so turning tooltips off
			// also turns off toolTipTitle.
			toolTip.Active = ShowTooltips;
			toolTipTitle.Active = ShowTooltips;

			// These rebuilds run while the flag is still set, so any handler raised by clearing
			// and refilling the player combo boxes does not write to the registry.
			UpdatePlayersControl();
            UpdateIRDevicesControl();
            UpdateCustomButtonsControl();

			// base.OnLoad raises the Load event only after every control has been filled; the flag
			// is cleared after it, so changes made by Load subscribers are not saved either.
			base.OnLoad(e);

            m_bInOnLoad = false;

	    }

        /// <summary>
        /// A width of -1 makes each column fit its widest item text; the loop is skipped when the
        /// list is empty, so the columns keep their current widths when there is nothing to
        /// measure.
        /// </summary>
        private void AutoSizePlayersList()
        {
            if (listPlayers.Items.Count > 0)
            {
                for (int i = 0; i < listPlayers.Columns.Count; i++)
                    listPlayers.Columns[i].Width = -1;
            }
        }
        /// <summary>
        /// Rebuilds from scratch: both combo boxes and listPlayers are emptied, then each client in
        /// Clients adds one entry to each combo and one row to the list, in the order Clients
        /// yields them. Column sizing and button greying run only after every row exists.
        /// </summary>
        public void UpdatePlayersControl()
        {
            //
			// Populate players list
			//
			try
			{
				// An InvalidOperationException from clearing the combos is swallowed so the list
				// view is still rebuilt below; if comboBoxPlayer1 throws, comboBoxPlayer2 is not
				// cleared.
				comboBoxPlayer1.Items.Clear();
				comboBoxPlayer2.Items.Clear();
			}
		    catch (System.InvalidOperationException) {}

			listPlayers.Items.Clear();

		    int c=0;

            foreach (PlayerClient client in Clients)
            {
                // Combo text has the form "MAC (Name)". For example, MAC aa and Name Kitchen give
                // "aa (Kitchen)". Because the combo handlers copy Text, m_sPlayer1 and m_sPlayer2
                // hold this whole string when a player is picked from the list.
                string sText = client.MAC + " (" + client.Name + ")";
                comboBoxPlayer1.Items.Add(sText);
                comboBoxPlayer2.Items.Add(sText);

                // Row columns in order are Model as the item text, then Name, MAC, IP, connected
                // yes or no, and sync. Tag keeps the PlayerClient itself, so code holding a row
                // can reach the client object.
                ListViewItem item = listPlayers.Items.Add(client.Model);
                item.Tag = client;

                item.SubItems.Add(client.Name);
                item.SubItems.Add(client.MAC);
                item.SubItems.Add(client.IP);

                string sConnected = "yes";
                if (!client.Connected)
                    sConnected = "no";

                item.SubItems.Add(sConnected);

                // "?" stays in the sync column when SyncedClients is empty, or when its first
                // access throws; in the empty case the row is painted white.
                string sSync = "?";
                try
                {
                    if (client.SyncedClients.Count > 0)
                    {
                        // Check that it is not just the sync group itself! 
                        if (client.SyncedClients.Count == 1 && ((string)client.SyncedClients[0]).Length == 1)
                        {
                            item.BackColor = System.Drawing.Color.White;
                            sSync = "none";
                        }
                        else
                        {
                            // Each entry becomes "(name),  " and the final three characters, a
                            // comma and two spaces, are cut. For entries A and B this gives "(A),
                            // (B),  " and then "(A),  (B)". This branch always has at least one
                            // entry, so the string is at least five characters long before the
                            // cut.
                            sSync = "";
                            foreach (String sPLayer in client.SyncedClients)
                            {
                                sSync = sSync + "(" + sPLayer + ")";
                                sSync += ",  ";
                            }
                            sSync = sSync.Remove(sSync.Length - 3);

                            // An AliceBlue row marks a player with sync partners; rows without
                            // partners are set to white, so a refresh clears an earlier highlight.
                            item.BackColor = System.Drawing.Color.AliceBlue;
                        }
                    }
                    else
                        item.BackColor = System.Drawing.Color.White;
                }
                catch
                {
                }

                // The sync cell is added even after a swallowed exception, so every row ends up
                // with the same six columns.
                item.SubItems.Add(sSync);

                // The client whose MAC is a prefix of GetPlayerAddress() is shown in bold, and
                // every other row in regular. A new 8.25-point Font is created for each row.
                if (this.GetPlayerAddress().StartsWith(client.MAC))
                    item.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
                else
                    item.Font = new Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);

                c++;
            }

            // Runs after the loop so that column widths are measured against the new rows, and
            // DoPlayersButtonGreying sees the rebuilt list.
            AutoSizePlayersList();
            
            DoPlayersButtonGreying();
        }

        //
		// Called when any of the controls is changed
		//
        private void textBoxServer_TextChanged(object sender, EventArgs e)
		{
            // The field and the registry are updated on every keystroke, before validation, so
            // text that fails the check is saved as well. The error clears only when the text is
            // non-empty and isNumeric accepts it. Empty text sets the error without calling
            // isNumeric, because of the short-circuit &&.
            m_sServerPort = textBoxServer.Text;

			// Save to registry
			SaveRegistry();

			// Check entry is valid
			if ( m_sServerPort.Length > 0 && isNumeric(m_sServerPort) )
				errorProvider.SetError(textBoxServer, "");
			else
				errorProvider.SetError(textBoxServer, "The Web Server Port must be a numeric - often 9000");
		}
		
		private void textBoxLibraryPath_TextChanged(object sender, EventArgs e)
		{
            // No validation here; each keystroke rewrites the entire registry set through
            // SaveRegistry.
            m_sLibraryPath = textBoxLibraryPath.Text;

			// Save to registry
			SaveRegistry();
		}

		private void textBoxLibraryCache_TextChanged(object sender, EventArgs e)
		{
            // Only emptiness is checked: any non-empty text clears the error, whether or not such
            // a file exists.
            m_sLibraryCachePath = textBoxLibraryCache.Text;

			// Save to registry
			SaveRegistry();

			// Check entry is valid
			if ( m_sLibraryCachePath.Length > 0 )
				errorProvider.SetError(textBoxLibraryCache, "");
			else
				errorProvider.SetError(textBoxLibraryCache, "Enter a filename for Moose to store its local database");
		}

		/// <summary>
		/// TextChanged captures typed text, and the SelectedIndexChanged handler below captures
		/// list picks; when a pick raises both, the same value is simply saved twice.
		/// </summary>
		private void comboBoxPlayer1_TextChanged(object sender, EventArgs e)
		{
			m_sPlayer1 = comboBoxPlayer1.Text;

			// Save to registry
			SaveRegistry();
		}

        private void comboBoxPlayer2_TextChanged(object sender, EventArgs e)
        {
            m_sPlayer2 = comboBoxPlayer2.Text;

            // Save to registry
            SaveRegistry();
        }

        /// <summary>
        /// Text is read here rather than the selected item, so the stored value is the full "MAC
        /// (Name)" entry string.
        /// </summary>
        private void comboBoxPlayer1_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_sPlayer1 = comboBoxPlayer1.Text;

            // Save to registry
            SaveRegistry();
        }

        private void comboBoxPlayer2_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_sPlayer2 = comboBoxPlayer2.Text;

            // Save to registry
            SaveRegistry();
        }

		/// <summary>
		/// Both radio handlers derive m_nPlayer from radioButtonPlayer2 alone. Whichever one fires,
		/// and in whatever order when the selection moves, m_nPlayer ends at 1 or 2 and matches the
		/// checked button. A move raises CheckedChanged on both buttons, so SaveRegistry runs
		/// twice.
		/// </summary>
		private void radioButtonPlayer1_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonPlayer2.Checked)
				m_nPlayer = 2;
			else
				m_nPlayer = 1;

			// Save to registry
			SaveRegistry();
		}

		private void radioButtonPlayer2_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButtonPlayer2.Checked)
				m_nPlayer = 2;
			else
				m_nPlayer = 1;

			// Save to registry
			SaveRegistry();
		}

		//
		// Routine to save our setting to the registry
		//
		public void SaveRegistry()
		{
			// Better not set up these stored values before we've loaded them!
			if ( m_bInOnLoad )
				return;
			
			// Returns before writing while m_bInOnLoad is set. Otherwise every call rewrites every
			// value below, not just the one that changed, so settings not edited on this form are
			// written back with their current in-memory contents. There are two separate try
			// blocks, so a failure in the main key still lets the Colours key be written.
			try
			{
				RegistryKey pKey;
					
				// Open the stored settings key
				pKey = Registry.CurrentUser.OpenSubKey("Software\\Moose", true);

				// OpenSubKey with writable set to true returns null when the key does not exist
				// yet; CreateSubKey then creates it under HKEY_CURRENT_USER, so each Windows user
				// has separate settings.
				if ( pKey == null ) 
					pKey=Registry.CurrentUser.CreateSubKey("Software\\Moose");

				if ( pKey != null ) 
				{
                    // String fields are stored as string values. RegistryKey.SetValue throws on a
                    // null value, so a null field jumps to the outer catch, and the values after
                    // it in this block are not written.
                    pKey.SetValue("LibraryPath", m_sLibraryPath);
                    pKey.SetValue("DBPath", m_sDBPath);
                    pKey.SetValue("ServerPort", m_sServerPort);
                    pKey.SetValue("XMLPath", m_sXMLPath);
                    pKey.SetValue("LibraryCache", m_sLibraryCachePath);
                    pKey.SetValue("Auth", m_sAuth);
                    pKey.SetValue("Player1", m_sPlayer1);
                    pKey.SetValue("Player2", m_sPlayer2);
                    // Integer fields such as this one are stored as DWORD values.
                    pKey.SetValue("Player", m_nPlayer);
                    pKey.SetValue("TelnetPort", m_sPort);
                    pKey.SetValue("TelnetIP", m_sTelnetIP);
                    pKey.SetValue("CopyPath", m_sCopyPath);
                    pKey.SetValue("UserName", m_sUserName);
                    pKey.SetValue("Password", m_sPassword);
                    pKey.SetValue("Tagger", m_sTaggerPath);

                    pKey.SetValue("SqueezeSlave", m_sSlavePath);
                    pKey.SetValue("SqueezeSlaveArgs", m_sSlaveArgs);
                    pKey.SetValue("SqueezePlay", m_sSqueezePlayPath);
                    pKey.SetValue("SqueezePlayArgs", m_sSqueezePlayArgs);

                    pKey.SetValue("ThumbnailCache", m_sThumbnailCache);
                    pKey.SetValue("AlbumSize", m_sAlbumSize);

                    pKey.SetValue("CoverRequestURL", m_sCoverRequestURL);

                    pKey.SetValue("ColumnHeaderSizes", ColumnHeaderSizes);
                    pKey.SetValue("ColumnHeaderStates", ColumnHeaderStates);
                    pKey.SetValue("LibraryColumnHeaderStates", LibraryColumnHeaderStates);

                    // Enums are stored by their integer value, not their name, so the numbers
                    // written here must keep their meaning for the combo-box indexing in OnLoad.
                    pKey.SetValue("BackgroundMode", (int)m_eBackgroundMode);
                    pKey.SetValue("CoverDrawMode", (int)m_eCoverDrawMode);
                    pKey.SetValue("ColourSortMode", (int)m_eColourSortMode);
                    pKey.SetValue("EnterMode", (int)m_eEnterMode);
					pKey.SetValue("DoubleClickMode", (int)m_eDoubleClickMode);
                    pKey.SetValue("PartyPlayMode", (int)m_ePartyPlayMode);
                    pKey.SetValue("PartyDropMode", (int)m_ePartyDropMode);
                    pKey.SetValue("LibraryFocus", (int)m_eLibraryFocus);
                    pKey.SetValue("ScanMethod", (int)m_eScanMethod);
					pKey.SetValue("ToastDisplayMethod", (int)m_eToastDisplay);
                    
                    pKey.SetValue("ToastShowRate", m_nToastShowRate);
                    pKey.SetValue("ToastFadeStep", m_nToastFadeStep);
                    pKey.SetValue("ToastHoldTime", m_nToastHoldTime);
                    pKey.SetValue("ToastOpacity", m_nToastOpacity);
                    pKey.SetValue("ToastHideRate", m_nToastHideRate);

                    pKey.SetValue("MySqlDBName", m_sMySqlDBName);
                    pKey.SetValue("MySqlUserName", m_sMySqlUser);
                    pKey.SetValue("MySqlPassword", m_sMySqlPassword);
                    pKey.SetValue("MySqlPort", m_sMySqlPort);
                    
                    pKey.SetValue("AmazonRegion", (int)m_eAmazonRegion);
                    
                    pKey.SetValue("BackgroundBitmapPath", m_sBackgroundBitmapPath);

                    // The chunk count is written under "PlaylistChunkItems2", and the value named
                    // "PlaylistChunkItems" is deleted at the end of this block on every save.
                    pKey.SetValue("PlaylistChunkItems2", m_nPlaylistChunkItems);
                    pKey.SetValue("LastLibraryTab", m_sLastLibraryTab);
                    pKey.SetValue("FontInfo", m_sFontInfo);
                    pKey.SetValue("FontLabel", m_sFontLabel);
                    pKey.SetValue("FontPlaylist", m_sFontPlaylist);

                    pKey.SetValue("FontInfoSize", m_nFontInfoSize);
                    pKey.SetValue("FontLabelSize", m_nFontLabelSize);
                    pKey.SetValue("FontPlaylistSize", m_nFontPlaylistSize);
                    pKey.SetValue("CoversColourMode", m_nCoversColourMode);
                    pKey.SetValue("CoversMax", m_nCoversMax);
                    pKey.SetValue("CoversMin", m_nCoversMin);
                    pKey.SetValue("CoversDisplayMode", m_nCoversDisplayMode);
                    pKey.SetValue("CoversScrollbarMode", m_nCoversScrollbarMode);
                    // ToArgb packs alpha, red, green and blue into one 32-bit integer, so
                    // transparency is kept. Opaque white, for example, is 0xFFFFFFFF, stored as
                    // -1, and Color.FromArgb(-1) rebuilds it.
                    pKey.SetValue("CoversHueMatch", m_colCoversHueMatch.ToArgb());
                    pKey.SetValue("CoversSortMode", (int)m_eCoversSortMode);
                    pKey.SetValue("LibraryArtistSortMode", (int)m_eLibraryArtistSortMode);
                    pKey.SetValue("LibraryAlbumSortMode", (int)m_eLibraryAlbumSortMode);
                    pKey.SetValue("CoversGenres", m_sCoversGenres);
                    pKey.SetValue("BackgroundColour", m_colBackground.ToArgb());
                    pKey.SetValue("ThumbnailCacheHeight", ThumbnailCacheHeight);
                    
                    pKey.SetValue("RenderQualityNP", RenderQualityNP);
                    pKey.SetValue("RenderQualityCA", RenderQualityCA);
                    
                    pKey.SetValue("SplitterRatio", m_nSplitterRatio);
                    pKey.SetValue("LibraryHorizontalSplitter", m_nLibraryHorizontalSplitter);
                    pKey.SetValue("LibraryVerticalSplitter", m_nLibraryVerticalSplitter);

                    // Flags are stored as the strings "True" and "False", not as numbers, so
                    // whatever reads them must parse text.
                    if ( this.m_bCoversSortModeReverse )
                        pKey.SetValue("CoversSortModeReverse", "True");
                    else
                        pKey.SetValue("CoversSortModeReverse", "False");

                    if (this.m_bLibraryArtistSortModeReverse)
                        pKey.SetValue("LibraryArtistSortModeReverse", "True");
                    else
                        pKey.SetValue("LibraryArtistSortModeReverse", "False");

                    if (this.m_bLibraryAlbumSortModeReverse)
                        pKey.SetValue("LibraryAlbumSortModeReverse", "True");
                    else
                        pKey.SetValue("LibraryAlbumSortModeReverse", "False");

                    if (this.m_bCoversLayoutMode)
                        pKey.SetValue("CoversLayoutMode", "True");
                    else
                        pKey.SetValue("CoversLayoutMode", "False");
                    
                    if (this.m_bCoversMoving)
                        pKey.SetValue("CoversMoving", "True");
                    else
                        pKey.SetValue("CoversMoving", "False");
                    
                    if (this.m_bCoversAlphaBar)
                        pKey.SetValue("CoversAlphaBar", "True");
                    else
                        pKey.SetValue("CoversAlphaBar", "False");
                    
                    if (this.m_bPlaylistSimple )
                        pKey.SetValue("PlaylistSimple", "True");
                    else
                        pKey.SetValue("PlaylistSimple", "False");
                    
                    if (this.m_bPlaylistMultipass )
                        pKey.SetValue("PlaylistMultipass", "True");
                    else
                        pKey.SetValue("PlaylistMultipass", "False");

                    if (this.m_bTextOutline)
                        pKey.SetValue("TextOutline", "True");
                    else
                        pKey.SetValue("TextOutline", "False");

                    if (this.m_bAutoSizeInfo)
                        pKey.SetValue("AutoSizeInfo", "True");
                    else
                        pKey.SetValue("AutoSizeInfo", "False");

                    if (this.m_bAutoSizeInfoHeight)
                        pKey.SetValue("AutoSizeInfoHeight", "True");
                    else
                        pKey.SetValue("AutoSizeInfoHeight", "False");

                    if (this.m_bUseSlimConnector)
                        pKey.SetValue("UseSlimConnector", "True");
                    else
                        pKey.SetValue("UseSlimConnector", "False");

                    if (this.m_bShowPlaylistTotals)
                        pKey.SetValue("ShowPlaylistTotals", "True");
                    else
                        pKey.SetValue("ShowPlaylistTotals", "False");

                    if (this.m_bAutoRescanWithoutAsking)
                        pKey.SetValue("AutoRescanWithoutAsking", "True");
                    else
                        pKey.SetValue("AutoRescanWithoutAsking", "False");

                    if (this.ShowTrackNumInTitle)
                        pKey.SetValue("ShowTrackNumInTitle", "True");
                    else
                        pKey.SetValue("ShowTrackNumInTitle", "False");

                    if (this.UseTagsForNowPlaying)
                        pKey.SetValue("UseTagsForNowPlaying", "True");
                    else
                        pKey.SetValue("UseTagsForNowPlaying", "False");

                    if (this.m_bEmbedLibrary )
                        pKey.SetValue("EmbedLibrary", "True");
                    else
                        pKey.SetValue("EmbedLibrary", "False");

                    if (this.m_bAutoSizePlaylist )
                        pKey.SetValue("AutoSizePlaylist", "True");
                    else
                        pKey.SetValue("AutoSizePlaylist", "False");

                    // The value name "Cycle" differs from the field name
                    // m_bCycleBackgroundColours, so a search by field name will not find it.
                    if (m_bCycleBackgroundColours )
                        pKey.SetValue("Cycle", "True");
                    else
                        pKey.SetValue("Cycle", "False");
                    
                    if (this.MinimiseToTray)
                        pKey.SetValue("MinimiseToTray", "True");
                    else
                        pKey.SetValue("MinimiseToTray", "False");
                    
                    if (this.DisableScreensavers)
                        pKey.SetValue("DisableScreensavers", "True");
                    else
                        pKey.SetValue("DisableScreensavers", "False");

                    if (this.GlobalHotKeys)
                        pKey.SetValue("GlobalHotKeys", "True");
                    else
                        pKey.SetValue("GlobalHotKeys", "False");

                    if (this.MediaKeys)
                        pKey.SetValue("MediaKeys", "True");
                    else
                        pKey.SetValue("MediaKeys", "False");
                    
                    if (this.MediaKeysVolume)
                        pKey.SetValue("MediaKeysVolume", "True");
                    else
                        pKey.SetValue("MediaKeysVolume", "False");
                    
                    if (this.TrayIconPause)
                        pKey.SetValue("TrayIconPause", "True");
                    else
                        pKey.SetValue("TrayIconPause", "False");

                    if (this.CopySQLiteDB)
                        pKey.SetValue("CopySQLiteDB", "True");
                    else
                        pKey.SetValue("CopySQLiteDB", "False");

                    if (this.CopySQLiteDBForCheck)
                        pKey.SetValue("CopySQLiteDBForCheck", "True");
                    else
                        pKey.SetValue("CopySQLiteDBForCheck", "False");

                    if (this.UnbindDB)
                        pKey.SetValue("UnbindDB", "True");
                    else
                        pKey.SetValue("UnbindDB", "False");

                    if (this.AddSeperately)
                        pKey.SetValue("AddSeperately", "True");
                    else
                        pKey.SetValue("AddSeperately", "False");
                    
                    if (this.AlwaysStartMinimized)
                        pKey.SetValue("AlwaysStartMinimized", "True");
                    else
                        pKey.SetValue("AlwaysStartMinimized", "False");

                    if (this.UseIDForNowPlayingCover)
                        pKey.SetValue("UseIDForNowPlayingCover", "True");
                    else
                        pKey.SetValue("UseIDForNowPlayingCover", "False");

                    if (this.FavourAlbumArtistOverArtist)
                        pKey.SetValue("FavourAlbumArtistOverArtist", "True");
                    else
                        pKey.SetValue("FavourAlbumArtistOverArtist", "False");
                    
                    if (this.FavourPrimaryArtistOverArtist)
                        pKey.SetValue("FavourPrimaryArtistOverArtist", "True");
                    else
                        pKey.SetValue("FavourPrimaryArtistOverArtist", "False");
                    
                    if (this.TreatNoAlbumAsVA)
                        pKey.SetValue("TreatNoAlbumAsVA", "True");
                    else
                        pKey.SetValue("TreatNoAlbumAsVA", "False");

                    if (this.NormaliseNowPlayingDisplay)
                        pKey.SetValue("NormaliseNowPlayingDisplay", "True");
                    else
                        pKey.SetValue("NormaliseNowPlayingDisplay", "False");

                    if (this.SimplifyGenres)
                        pKey.SetValue("SimplifyGenres", "True");
                    else
                        pKey.SetValue("SimplifyGenres", "False");

                    if (this.DisplayCoverArt)
                        pKey.SetValue("DisplayCoverArt", "True");
                    else
                        pKey.SetValue("DisplayCoverArt", "False");
                    
                    if (this.CoverArtAmazon)
                        pKey.SetValue("CoverArtAmazon", "True");
                    else
                        pKey.SetValue("CoverArtAmazon", "False");
                    
                    if (this.UpdateThumbnails)
                        pKey.SetValue("UpdateThumbnails", "True");
                    else
                        pKey.SetValue("UpdateThumbnails", "False");

                    if (this.UndoEnabled)
                        pKey.SetValue("UndoEnabled", "True");
                    else
                        pKey.SetValue("UndoEnabled", "False");

                    if (this.FastScan)
                        pKey.SetValue("FastScan", "True");
                    else
                        pKey.SetValue("FastScan", "False");

                    if (this.OutOfDateWarnings)
                        pKey.SetValue("OutOfDateWarnings", "True");
                    else
                        pKey.SetValue("OutOfDateWarnings", "False");
                    
                    if (this.ShowTooltips)
                        pKey.SetValue("ShowTooltips", "True");
                    else
                        pKey.SetValue("ShowTooltips", "False");

                    if (this.PartyShowContextMenus)
                        pKey.SetValue("PartyShowContextMenus", "True");
                    else
                        pKey.SetValue("PartyShowContextMenus", "False");

                    if (this.PartyShowMainMenu)
                        pKey.SetValue("PartyShowMainMenu", "True");
                    else
                        pKey.SetValue("PartyShowMainMenu", "False");

                    if (this.PartyShowOptions)
                        pKey.SetValue("PartyShowOptions", "True");
                    else
                        pKey.SetValue("PartyShowOptions", "False");

                    if (this.PartyReorderPlaylist)
                        pKey.SetValue("PartyReorderPlaylist", "True");
                    else
                        pKey.SetValue("PartyReorderPlaylist", "False");

                    if (this.PartySeeking)
                        pKey.SetValue("PartySeeking", "True");
                    else
                        pKey.SetValue("PartySeeking", "False");

                    try
                    {
                        // With throwOnMissingValue false, an absent value is not an error; the
                        // inner catch keeps any other failure of this delete from reaching the
                        // outer catch.
                        pKey.DeleteValue("PlaylistChunkItems", false);
                    }
                    catch
                    {
                    }
                }
			}
			catch 
			{
				// Logs a fixed message; the exception object itself is not recorded.
				AddToLog("EXCEPTION: SaveRegistry");
            }

            // Colours go into their own subkey, which is opened or created the same way as the
            // main key.
            try
            {
                RegistryKey pKey;

                // Open the stored colours key
                pKey = Registry.CurrentUser.OpenSubKey("Software\\Moose\\Colours", true);

                if (pKey == null)
                    pKey = Registry.CurrentUser.CreateSubKey("Software\\Moose\\Colours");

                if (pKey != null)
                {
                    // Each colour is stored as its ARGB integer, in the same way as the main key's
                    // colours.
                    pKey.SetValue("NowPlayingOutlineColour", m_colNPOutline.ToArgb());
                    pKey.SetValue("NowPlayingFillColour1", m_colNPFill1.ToArgb());
                    pKey.SetValue("NowPlayingFillColour2", m_colNPFill2.ToArgb());

                    pKey.SetValue("PlaylistForeColour", m_colPLFore.ToArgb());
                    pKey.SetValue("PlaylistBackColour1", m_colPLBack1.ToArgb());
                    pKey.SetValue("PlaylistBackColour2", m_colPLBack2.ToArgb());
                    pKey.SetValue("PlaylistForeColourPlaying", m_colPLForePlaying.ToArgb());
                    pKey.SetValue("PlaylistBackColour1Playing", m_colPLBackPlaying1.ToArgb());
                    pKey.SetValue("PlaylistBackColour2Playing", m_colPLBackPlaying2.ToArgb());
                    pKey.SetValue("PlaylistForeColourSelected", m_colPLForeSel.ToArgb());
                    pKey.SetValue("PlaylistBackColour1Selected", m_colPLBackSel1.ToArgb());
                    pKey.SetValue("PlaylistBackColour2Selected", m_colPLBackSel2.ToArgb());
                    pKey.SetValue("PlaylistForeColourPlaySel", m_colPLForeSelPlaying.ToArgb());
                    pKey.SetValue("PlaylistBackColour1PlaySel", m_colPLBackSelPlaying1.ToArgb());
                    pKey.SetValue("PlaylistBackColour2PlaySel", m_colPLBackSelPlaying2.ToArgb());

                    pKey.SetValue("PlaylistHeaderText", m_colPLHeaderText.ToArgb());
                    pKey.SetValue("PlaylistHeaderFill1", m_colPLHeaderFill1.ToArgb());
                    pKey.SetValue("PlaylistHeaderFill2", m_colPLHeaderFill2.ToArgb());
                    
                    // The outline width and opacity values are written as they are held, with no
                    // conversion.
                    pKey.SetValue("NowPlayingOutlineWidth", m_NPOutlineWidth);
                    pKey.SetValue("NowPlayingOutlineOpacity", m_NPOutlineOpacity);
                    pKey.SetValue("NowPlayingFillOpacity", m_NPFillOpacity);

                    pKey.SetValue("SeekBarSurroundWidth", m_SeekBarSurroundWidth);
                    pKey.SetValue("SeekBarSurroundOpacity", m_SeekBarSurroundOpacity);
                    pKey.SetValue("SeekBarColour", m_colSeekBar.ToArgb());
                    pKey.SetValue("SeekBarColourHiTop", m_colSeekBarHighlightTop.ToArgb());
                    pKey.SetValue("SeekBarColourHiBot", m_colSeekBarHighlightBottom.ToArgb());
                    pKey.SetValue("SeekBarColourBackTop", m_colSeekBarBackTop.ToArgb());
                    pKey.SetValue("SeekBarColourBackBot", m_colSeekBarBackBottom.ToArgb());
                    pKey.SetValue("SeekBarColourSurround", m_colSeekBarSurround.ToArgb());

                    pKey.SetValue("TitleBarActiveColour", m_colTitleBarActive.ToArgb());
                    pKey.SetValue("TitleBarPassiveColour", m_colTitleBarPassive.ToArgb());
                    pKey.SetValue("InnerBorderColour", m_colInnerBorder.ToArgb());
                    pKey.SetValue("OuterBorderColour", m_colOuterBorder.ToArgb());

                }
            }
            catch
            {
                // Uses the same fixed text as the first block, so the log alone does not show
                // which key failed.
                AddToLog("EXCEPTION: SaveRegistry");
            }

        }
	}
}

using System;
using System.Drawing;
using System.Windows.Forms;

namespace Moose
{
	/// <summary>
	/// The Options dialog's controls: one tab page per group of settings.
	/// The values are filled in by OnLoad (MooseOptions.SaveRegistry.cs) and read back by the handlers.
	/// </summary>
	public partial class MooseOptions
	{
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.textBoxLibraryPath = new System.Windows.Forms.TextBox();
			this.textBoxServer = new System.Windows.Forms.TextBox();
			this.buttonOk = new RibbonStyle.RibbonMenuButton();
			this.textBoxCopy = new System.Windows.Forms.TextBox();
			this.textBoxUserName = new System.Windows.Forms.TextBox();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.textBoxDB = new System.Windows.Forms.TextBox();
			this.buttonRescanDB = new System.Windows.Forms.Button();
			this.textBoxTagger = new System.Windows.Forms.TextBox();
			this.textBoxPort = new System.Windows.Forms.TextBox();
			this.textBoxTelnetIP = new System.Windows.Forms.TextBox();
			this.textBoxThumbnailCache = new System.Windows.Forms.TextBox();
			this.textBoxAlbumSize = new System.Windows.Forms.TextBox();
			this.comboBoxEnterKey = new System.Windows.Forms.ComboBox();
			this.radioButtonFolders = new System.Windows.Forms.RadioButton();
			this.radioButtonSQLite = new System.Windows.Forms.RadioButton();
			this.radioButtonMySql = new System.Windows.Forms.RadioButton();
			this.textBoxMySqlUser = new System.Windows.Forms.TextBox();
			this.textBoxMySqlPassword = new System.Windows.Forms.TextBox();
			this.textBoxMySqlDBName = new System.Windows.Forms.TextBox();
			this.checkCopyBeforeScan = new System.Windows.Forms.CheckBox();
			this.browseSQLite = new System.Windows.Forms.OpenFileDialog();
			this.browseFolders = new System.Windows.Forms.FolderBrowserDialog();
			this.buttonBrowseSQLite = new System.Windows.Forms.Button();
			this.buttonBrowseFolders = new System.Windows.Forms.Button();
			this.checkAddSeperately = new System.Windows.Forms.CheckBox();
			this.errorProvider = new ErrorProvider2(this.components);
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabCache = new System.Windows.Forms.TabPage();
			this.tabLibrary = new System.Windows.Forms.TabPage();
			this.tabMisc = new System.Windows.Forms.TabPage();
			this.radioButtonPlayer1 = new System.Windows.Forms.RadioButton();
			this.comboBoxPlayer1 = new System.Windows.Forms.ComboBox();
			this.radioButtonPlayer2 = new System.Windows.Forms.RadioButton();
			this.comboBoxPlayer2 = new System.Windows.Forms.ComboBox();
			this.textBoxPassword = new System.Windows.Forms.TextBox();
			this.tabNowPlaying = new System.Windows.Forms.TabPage();
			this.tabPlayers = new System.Windows.Forms.TabPage();
			this.listPlayers = new System.Windows.Forms.ListView();
			this.columnID = new System.Windows.Forms.ColumnHeader();
			this.columnName = new System.Windows.Forms.ColumnHeader();
			this.columnIP = new System.Windows.Forms.ColumnHeader();
			this.columnModel = new System.Windows.Forms.ColumnHeader();
			this.columnConnected = new System.Windows.Forms.ColumnHeader();
			this.checkHotKeys = new System.Windows.Forms.CheckBox();
			this.checkMediaKeys = new System.Windows.Forms.CheckBox();
			this.checkStartMinimized = new System.Windows.Forms.CheckBox();
			this.checkIconPause = new System.Windows.Forms.CheckBox();
			this.trackFadeIn = new System.Windows.Forms.TrackBar();
			this.trackTransparency = new System.Windows.Forms.TrackBar();
			this.comboToastDisplay = new System.Windows.Forms.ComboBox();
			this.trackFadeOut = new System.Windows.Forms.TrackBar();
			this.trackHold = new System.Windows.Forms.TrackBar();
			this.tabTray = new System.Windows.Forms.TabPage();
			this.statusStrip = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
			this.comboAmazon = new System.Windows.Forms.ComboBox();
			this.checkSimplifyGenres = new System.Windows.Forms.CheckBox();
			this.checkCoverArt = new System.Windows.Forms.CheckBox();
			this.checkCoverArtAmazon = new System.Windows.Forms.CheckBox();
			this.browseBitmaps = new System.Windows.Forms.OpenFileDialog();
			this.textBoxMySqlPort = new System.Windows.Forms.TextBox();
			this.fontDialog1 = new System.Windows.Forms.FontDialog();
			this.checkAdvanced = new System.Windows.Forms.CheckBox();
			this.textPlaylistRequestChunks = new System.Windows.Forms.TextBox();
			this.comboColourSort = new System.Windows.Forms.ComboBox();
			this.buttonCacheAllThumbnails = new System.Windows.Forms.Button();
			this.checkUpdateThumbnailCache = new System.Windows.Forms.CheckBox();
			this.checkMultipass = new System.Windows.Forms.CheckBox();
			this.checkUndoEnabled = new System.Windows.Forms.CheckBox();
			this.checkLogging = new System.Windows.Forms.CheckBox();
			this.buttonOpenLog = new System.Windows.Forms.Button();
			this.buttonWipeLog = new System.Windows.Forms.Button();
			this.checkFastScan = new System.Windows.Forms.CheckBox();
			this.columnSynced = new System.Windows.Forms.ColumnHeader();
			this.menuPlayers = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuRefreshPlayers = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.menuUnsyncPlayer = new System.Windows.Forms.ToolStripMenuItem();
			this.menuSyncPlayer = new System.Windows.Forms.ToolStripMenuItem();
			this.buttonRemoveSynced = new System.Windows.Forms.Button();
			this.buttonAddSynced = new System.Windows.Forms.Button();
			this.buttonControlThisPlayer = new System.Windows.Forms.Button();
			this.controlThisPlayerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.tabFonts = new System.Windows.Forms.TabPage();
			this.labelInfoFontName = new System.Windows.Forms.Label();
			this.buttonInfoFont = new System.Windows.Forms.Button();
			this.buttonPlaylistFont = new System.Windows.Forms.Button();
			this.buttonLabelFont = new System.Windows.Forms.Button();
			this.checkDrawWithOutline = new System.Windows.Forms.CheckBox();
			this.labelLabelFontName = new System.Windows.Forms.Label();
			this.labelPlaylistFontName = new System.Windows.Forms.Label();
			this.checkAutoSizeInfo = new System.Windows.Forms.CheckBox();
			this.checkAutoSizePlaylist = new System.Windows.Forms.CheckBox();
			this.checkOutOfDateWarnings = new System.Windows.Forms.CheckBox();
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.checkMediaKeysVolume = new System.Windows.Forms.CheckBox();
			this.checkAutoSizeHeight = new System.Windows.Forms.CheckBox();
			this.checkNetworkSink = new System.Windows.Forms.CheckBox();
			this.trackFadeStep = new System.Windows.Forms.TrackBar();
			this.comboBoxInitialFocus = new System.Windows.Forms.ComboBox();
			this.checkShowTooltips = new System.Windows.Forms.CheckBox();
			this.checkUnbindDB = new System.Windows.Forms.CheckBox();
			this.textBoxSqueezeSlave = new System.Windows.Forms.TextBox();
			this.textBoxSqueezeSlaveArgs = new System.Windows.Forms.TextBox();
			this.buttonPlaylistBackColour1 = new System.Windows.Forms.Button();
			this.buttonPlaylistForeColour = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour2 = new System.Windows.Forms.Button();
			this.buttonNowPlayingOutlineColour = new System.Windows.Forms.Button();
			this.buttonNowPlayingFillColour2 = new System.Windows.Forms.Button();
			this.buttonNowPlayingFillColour1 = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour2Selected = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour2Playing = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour1PlaySel = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour1Selected = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour1Playing = new System.Windows.Forms.Button();
			this.buttonPlaylistForeColourPlaySel = new System.Windows.Forms.Button();
			this.buttonPlaylistForeColourSelected = new System.Windows.Forms.Button();
			this.buttonPlaylistForeColourPlaying = new System.Windows.Forms.Button();
			this.buttonDefaultColours = new System.Windows.Forms.Button();
			this.buttonPlaylistBackColour2PlaySel = new System.Windows.Forms.Button();
			this.buttonPlaylistHeaderFill1 = new System.Windows.Forms.Button();
			this.buttonPlaylistHeaderFill2 = new System.Windows.Forms.Button();
			this.buttonPlaylistHeaderText = new System.Windows.Forms.Button();
			this.trackBarOutlineWidth = new System.Windows.Forms.TrackBar();
			this.trackBarOutlineOpacity = new System.Windows.Forms.TrackBar();
			this.textOutlineOpacity = new System.Windows.Forms.TextBox();
			this.textOutlineWidth = new System.Windows.Forms.TextBox();
			this.trackBarFillOpacity = new System.Windows.Forms.TrackBar();
			this.textFillOpacity = new System.Windows.Forms.TextBox();
			this.checkAutoRescan = new System.Windows.Forms.CheckBox();
			this.buttonSaveColours = new System.Windows.Forms.Button();
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.comboBoxCoverMode = new System.Windows.Forms.ComboBox();
			this.comboBoxDoubleClick = new System.Windows.Forms.ComboBox();
			this.checkShowTrackNum = new System.Windows.Forms.CheckBox();
			this.tabParty = new System.Windows.Forms.TabPage();
			this.comboBoxPartyPlay = new System.Windows.Forms.ComboBox();
			this.checkBoxShowMainMenu = new System.Windows.Forms.CheckBox();
			this.checkBoxPartyContextMenus = new System.Windows.Forms.CheckBox();
			this.checkBoxAllowOptions = new System.Windows.Forms.CheckBox();
			this.checkBoxPartyDragDropPlaylist = new System.Windows.Forms.CheckBox();
			this.comboBoxPartyDropMode = new System.Windows.Forms.ComboBox();
			this.textBoxSqueezePlay = new System.Windows.Forms.TextBox();
			this.textBoxSqueezePlayArgs = new System.Windows.Forms.TextBox();
			this.buttonGuessPort = new System.Windows.Forms.Button();
			this.buttonGuessDB = new System.Windows.Forms.Button();
			this.checkUseIDForCoverArt = new System.Windows.Forms.CheckBox();
			this.tabButtons = new System.Windows.Forms.TabPage();
			this.treeIRDevices = new System.Windows.Forms.TreeView();
			this.buttonIRBlasterTest = new System.Windows.Forms.Button();
			this.buttonCBEdit = new System.Windows.Forms.Button();
			this.buttonCBDelete = new System.Windows.Forms.Button();
			this.buttonCBAdd = new System.Windows.Forms.Button();
			this.textIRCLI = new System.Windows.Forms.TextBox();
			this.gvButtons = new System.Windows.Forms.DataGridView();
			this.gvColumnVisible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.gvColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gvColumnCommand = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.gvColumnDescription = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.buttonCBTest = new System.Windows.Forms.Button();
			this.checkBoxPartySeeking = new System.Windows.Forms.CheckBox();
			this.checkFavourAlbumArtist = new System.Windows.Forms.CheckBox();
			this.tabColours = new System.Windows.Forms.TabPage();
			this.buttonOuterBorderColour = new System.Windows.Forms.Button();
			this.buttonTitleActiveColour = new System.Windows.Forms.Button();
			this.buttonInnerBorderColour = new System.Windows.Forms.Button();
			this.buttonTitleInactiveColour = new System.Windows.Forms.Button();
			this.buttonSeekBarColour = new System.Windows.Forms.Button();
			this.buttonBackgroundColour = new System.Windows.Forms.Button();
			this.buttonBrowseBitmap = new System.Windows.Forms.Button();
			this.textBoxBitmapPath = new System.Windows.Forms.TextBox();
			this.comboBoxBackground = new System.Windows.Forms.ComboBox();
			this.buttonSeekBarBackBottom = new System.Windows.Forms.Button();
			this.buttonSeekBarBackTop = new System.Windows.Forms.Button();
			this.buttonSeekBarHiBottom = new System.Windows.Forms.Button();
			this.buttonSeekBarHiTop = new System.Windows.Forms.Button();
			this.buttonSeekBarSurround = new System.Windows.Forms.Button();
			this.trackBarSeekOutlineOpacity = new System.Windows.Forms.TrackBar();
			this.textSeekOutlineOpacity = new System.Windows.Forms.TextBox();
			this.trackBarSeekOutlineWidth = new System.Windows.Forms.TrackBar();
			this.textSeekOutlineWidth = new System.Windows.Forms.TextBox();
			this.checkDisableScreensavers = new System.Windows.Forms.CheckBox();
			this.textBoxThumbnailHeight = new System.Windows.Forms.TextBox();
			this.trackBarRenderQuality = new System.Windows.Forms.TrackBar();
			this.checkCopyBeforeChecking = new System.Windows.Forms.CheckBox();
			this.textBoxLibraryCache = new System.Windows.Forms.TextBox();
			this.trackBarRenderQualityCA = new System.Windows.Forms.TrackBar();
			this.checkFavourPrimaryArtist = new System.Windows.Forms.CheckBox();
			this.checkTreatNoAlbumAsVA = new System.Windows.Forms.CheckBox();

			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gvButtons)).BeginInit();
			this.menuPlayers.SuspendLayout();
			this.statusStrip.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.SuspendLayout();

			// Simple row layout: a caption on the left, the controls after it
			TabPage page = null;
			int y = 0;
			int nTab = 0;
			const int xCaption = 16;
			const int xControl = 196;

			void Page(TabPage p, string sName, string sText)
			{
				page = p;
				y = 10;
				p.Name = sName;
				p.Text = sText;
				p.AutoScroll = true;
				p.Padding = new Padding(3);
				p.UseVisualStyleBackColor = true;
				this.tabControl.Controls.Add(p);
			}
			void Heading(string sText)
			{
				if (y > 10)
					y += 6;
				Label label = new Label();
				label.AutoSize = true;
				label.Font = new Font(this.Font, FontStyle.Bold);
				label.Location = new Point(8, y);
				label.Text = sText;
				page.Controls.Add(label);
				y += 22;
			}
			void Row(string sCaption, params Control[] controls)
			{
				int x = xCaption;
				int nHeight = 22;
				if (sCaption != null)
				{
					Label label = new Label();
					label.Location = new Point(xCaption, y);
					label.Size = new Size(xControl - xCaption - 4, 22);
					label.Text = sCaption;
					label.TextAlign = ContentAlignment.MiddleLeft;
					page.Controls.Add(label);
					x = xControl;
				}
				foreach (Control c in controls)
				{
					c.Location = new Point(x, y);
					c.TabIndex = nTab++;
					page.Controls.Add(c);
					x += c.Width + 6;
					nHeight = Math.Max(nHeight, c.Height);
				}
				y += nHeight + 5;
			}
			void Check(ButtonBase c, string sText)
			{
				c.AutoSize = true;
				c.Text = sText;
				c.UseVisualStyleBackColor = true;
				Row(null, c);
			}
			T Sized<T>(T c, int nWidth) where T : Control
			{
				c.Width = nWidth;
				return c;
			}
			Button Btn(Button b, string sText, int nWidth)
			{
				b.Size = new Size(nWidth, 24);
				b.Text = sText;
				b.UseVisualStyleBackColor = true;
				return b;
			}
			ComboBox Combo(ComboBox c, int nWidth, params object[] items)
			{
				c.DropDownStyle = ComboBoxStyle.DropDownList;
				c.Items.AddRange(items);
				c.Width = nWidth;
				return c;
			}
			TrackBar Track(TrackBar t, int nMin, int nMax, int nStep)
			{
				t.AutoSize = false;
				t.Size = new Size(240, 26);
				t.Minimum = nMin;
				t.Maximum = nMax;
				t.SmallChange = 1;
				t.LargeChange = nStep;
				t.TickFrequency = nStep;
				t.TickStyle = TickStyle.None;
				return t;
			}

			//
			// Server and players
			//
			Page(this.tabPlayers, "tabPlayers", "Players");
			Heading("Server");
			Row("Server address:", Sized(this.textBoxTelnetIP, 160));
			Row("CLI port:", Sized(this.textBoxPort, 60));
			Row("Web port:", Sized(this.textBoxServer, 60), Btn(this.buttonGuessPort, "Guess", 70));
			Row("User name:", Sized(this.textBoxUserName, 160));
			this.textBoxPassword.UseSystemPasswordChar = true;
			Row("Password:", Sized(this.textBoxPassword, 160));
			Heading("Player to control");
			this.radioButtonPlayer1.Text = "Player 1:";
			this.radioButtonPlayer2.Text = "Player 2:";
			Row(null, Sized(this.radioButtonPlayer1, 174), Sized(this.comboBoxPlayer1, 280));
			Row(null, Sized(this.radioButtonPlayer2, 174), Sized(this.comboBoxPlayer2, 280));
			Heading("Players known to the server");
			this.columnModel.Text = "Model";
			this.columnName.Text = "Name";
			this.columnID.Text = "MAC";
			this.columnIP.Text = "IP";
			this.columnConnected.Text = "Connected";
			this.columnSynced.Text = "Synced";
			this.listPlayers.Columns.AddRange(new ColumnHeader[] {
				this.columnModel, this.columnName, this.columnID, this.columnIP, this.columnConnected, this.columnSynced});
			this.listPlayers.ContextMenuStrip = this.menuPlayers;
			this.listPlayers.FullRowSelect = true;
			this.listPlayers.HideSelection = false;
			this.listPlayers.MultiSelect = false;
			this.listPlayers.Name = "listPlayers";
			this.listPlayers.Size = new Size(540, 150);
			this.listPlayers.UseCompatibleStateImageBehavior = false;
			this.listPlayers.View = View.Details;
			Row(null, this.listPlayers);
			Row(null, Btn(this.buttonAddSynced, "Sync...", 100), Btn(this.buttonRemoveSynced, "Unsync", 100),
				Btn(this.buttonControlThisPlayer, "Control this player", 150));

			this.menuRefreshPlayers.Text = "Refresh";
			this.menuSyncPlayer.Text = "Sync...";
			this.menuUnsyncPlayer.Text = "Unsync";
			this.controlThisPlayerToolStripMenuItem.Text = "Control this player";
			this.menuPlayers.Items.AddRange(new ToolStripItem[] {
				this.menuRefreshPlayers, this.toolStripSeparator1, this.menuUnsyncPlayer, this.menuSyncPlayer,
				this.toolStripSeparator2, this.controlThisPlayerToolStripMenuItem});
			this.menuPlayers.Name = "menuPlayers";

			//
			// Library: where it comes from and the rescan
			//
			Page(this.tabLibrary, "tabLibrary", "Library");
			Heading("Scan method");
			Check(this.radioButtonMySql, "From the server's MySQL database");
			Check(this.radioButtonSQLite, "From the server's SQLite database file");
			Check(this.radioButtonFolders, "By scanning the music folders");
			Heading("MySQL");
			Row("Database name:", Sized(this.textBoxMySqlDBName, 160));
			Row("User name:", Sized(this.textBoxMySqlUser, 160));
			this.textBoxMySqlPassword.UseSystemPasswordChar = true;
			Row("Password:", Sized(this.textBoxMySqlPassword, 160));
			Row("Port:", Sized(this.textBoxMySqlPort, 60));
			Check(this.checkUnbindDB, "Let Moose reach the server's database (unbind it)");
			Row(null, Btn(this.buttonGuessDB, "Guess the database settings from the server", 360));
			Heading("SQLite");
			Row("Database file:", Sized(this.textBoxDB, 280), Btn(this.buttonBrowseSQLite, "...", 30));
			Check(this.checkCopyBeforeScan, "Copy the database before scanning");
			Check(this.checkCopyBeforeChecking, "Copy the database before checking for changes");
			Row("Copy to:", Sized(this.textBoxCopy, 280));
			Heading("Folders");
			Row("Music folder:", Sized(this.textBoxLibraryPath, 280), Btn(this.buttonBrowseFolders, "...", 30));
			Heading("Rescan");
			Check(this.checkFastScan, "Fast scan");
			Check(this.checkOutOfDateWarnings, "Warn when the library is out of date");
			Check(this.checkAutoRescan, "Rescan without asking");
			Row(null, Btn(this.buttonRescanDB, "Rescan/Update Moose Library", 360));

			//
			// Library cache, thumbnails and cover art
			//
			Page(this.tabCache, "tabCache", "Cache");
			Heading("Library cache");
			Row("Library cache file:", Sized(this.textBoxLibraryCache, 280));
			Heading("Thumbnails");
			Row("Thumbnail folder:", Sized(this.textBoxThumbnailCache, 280));
			Row("Thumbnail height:", Sized(this.textBoxThumbnailHeight, 60));
			Row("Album art size:", Sized(this.textBoxAlbumSize, 60));
			Check(this.checkUpdateThumbnailCache, "Update the thumbnail cache when rescanning");
			Row(null, Btn(this.buttonCacheAllThumbnails, "Cache all thumbnails now", 200));
			Heading("Cover art");
			Check(this.checkCoverArt, "Show cover art");
			Check(this.checkUseIDForCoverArt, "Fetch cover art by track ID");
			Check(this.checkCoverArtAmazon, "Look up missing cover art on Amazon");
			Row("Amazon region:", Combo(this.comboAmazon, 120, "Canada", "France", "Germany", "Japan", "US", "UK"));
			Row("Colour sort:", Combo(this.comboColourSort, 140,
				"Hue", "Brightness", "Saturation", "Red", "Green", "Blue", "Combined RGB", "Average"));
			Row("Cover render quality:", Track(this.trackBarRenderQualityCA, 0, 100, 10));

			//
			// Library behaviour and other settings
			//
			Page(this.tabMisc, "tabMisc", "Misc");
			Heading("Library");
			Row("Enter key:", Combo(this.comboBoxEnterKey, 120, "Nothing", "Play", "Add", "Insert"));
			Row("Double click:", Combo(this.comboBoxDoubleClick, 120, "Nothing", "Play", "Add", "Insert"));
			Row("Initial focus:", Combo(this.comboBoxInitialFocus, 120, "Search", "Artist", "Album"));
			Check(this.checkAddSeperately, "Add tracks separately");
			Check(this.checkSimplifyGenres, "Simplify genres");
			Check(this.checkFavourAlbumArtist, "Favour the album artist over the artist");
			Check(this.checkFavourPrimaryArtist, "Favour the primary artist over the artist");
			Check(this.checkTreatNoAlbumAsVA, "Treat tracks with no album as Various Artists");
			Check(this.checkUndoEnabled, "Enable undo");
			Heading("General");
			Check(this.checkShowTooltips, "Show tooltips");
			Check(this.checkDisableScreensavers, "Disable screensavers");
			Row("Tagger:", Sized(this.textBoxTagger, 300));
			Heading("Built in players");
			Row("SqueezeSlave:", Sized(this.textBoxSqueezeSlave, 300));
			Row("SqueezeSlave arguments:", Sized(this.textBoxSqueezeSlaveArgs, 300));
			Row("SqueezePlay:", Sized(this.textBoxSqueezePlay, 300));
			Row("SqueezePlay arguments:", Sized(this.textBoxSqueezePlayArgs, 300));
			Check(this.checkNetworkSink, "Use the network sink (SlimConnector)");
			Heading("Log");
			this.checkLogging.AutoSize = true;
			this.checkLogging.Text = "Log to log.txt";
			Row(null, this.checkLogging, Btn(this.buttonOpenLog, "Open log", 90), Btn(this.buttonWipeLog, "Wipe log", 90));

			//
			// Now playing window
			//
			Page(this.tabNowPlaying, "tabNowPlaying", "Now Playing");
			Heading("Background");
			Row("Background:", Combo(this.comboBoxBackground, 140, "Flat", "Graduated", "Normal", "Pretty", "Crazy",
				"Insane", "Complex", "Bitmap scaled", "Bitmap tiled", "Bubbles"), Btn(this.buttonBackgroundColour, "Colour", 80));
			Row("Bitmap:", Sized(this.textBoxBitmapPath, 280), Btn(this.buttonBrowseBitmap, "...", 30));
			Heading("Cover");
			Row("Cover mode:", Combo(this.comboBoxCoverMode, 120, "Normal", "Reflection", "None"));
			Row("Render quality:", Track(this.trackBarRenderQuality, 0, 100, 10));
			Heading("Track info");
			Check(this.checkDrawWithOutline, "Draw text with an outline");
			Check(this.checkAutoSizeInfo, "Auto size the track info");
			Check(this.checkAutoSizeHeight, "Auto size the track info height");
			Check(this.checkShowTrackNum, "Show the track number in the title");
			Heading("Playlist");
			Check(this.checkAdvanced, "Advanced playlist drawing");
			Check(this.checkMultipass, "Multipass drawing");
			Check(this.checkAutoSizePlaylist, "Auto size the playlist");
			Row("Items per request:", Sized(this.textPlaylistRequestChunks, 60));

			//
			// Tray, keys and the track change popup
			//
			Page(this.tabTray, "tabTray", "Tray");
			Heading("Keys and tray");
			Check(this.checkHotKeys, "Global hot keys");
			Check(this.checkMediaKeys, "Media keys");
			Check(this.checkMediaKeysVolume, "Media keys control the volume");
			Check(this.checkStartMinimized, "Always start minimised");
			Check(this.checkIconPause, "Tray icon click pauses");
			Heading("Track change popup");
			Row("Display:", Combo(this.comboToastDisplay, 140,
				"Off", "Tray popup", "Fade in", "Instant", "Slide from right", "Up then right", "Only as tooltip"));
			Row("Fade in rate (ms):", Track(this.trackFadeIn, 1, 100, 10));
			Row("Hold time (ms):", Track(this.trackHold, 500, 10000, 500));
			Row("Opacity (%):", Track(this.trackTransparency, 10, 100, 10));
			Row("Fade out rate (ms):", Track(this.trackFadeOut, 1, 100, 10));
			Row("Fade step:", Track(this.trackFadeStep, 1, 20, 2));

			//
			// Fonts
			//
			Page(this.tabFonts, "tabFonts", "Fonts");
			this.labelInfoFontName.Size = new Size(360, 30);
			this.labelLabelFontName.Size = new Size(360, 30);
			this.labelPlaylistFontName.Size = new Size(360, 30);
			Row(null, Btn(this.buttonInfoFont, "Track info font...", 150), this.labelInfoFontName);
			Row(null, Btn(this.buttonLabelFont, "Label font...", 150), this.labelLabelFontName);
			Row(null, Btn(this.buttonPlaylistFont, "Playlist font...", 150), this.labelPlaylistFontName);

			//
			// Party mode
			//
			Page(this.tabParty, "tabParty", "Party");
			Row("Play from the library:", Combo(this.comboBoxPartyPlay, 120, "Nothing", "Play", "Add", "Insert"));
			Row("Drop on the playlist:", Combo(this.comboBoxPartyDropMode, 120, "Nothing", "Play", "Add", "Insert"));
			Check(this.checkBoxPartyContextMenus, "Show context menus");
			Check(this.checkBoxShowMainMenu, "Show the main menu");
			Check(this.checkBoxAllowOptions, "Allow the options");
			Check(this.checkBoxPartyDragDropPlaylist, "Allow reordering the playlist");
			Check(this.checkBoxPartySeeking, "Allow seeking");

			//
			// IR blaster and custom buttons
			//
			Page(this.tabButtons, "tabButtons", "Buttons");
			Heading("IR blaster");
			this.treeIRDevices.HideSelection = false;
			this.treeIRDevices.Size = new Size(540, 130);
			Row(null, this.treeIRDevices);
			Row("Command:", Sized(this.textIRCLI, 280), Btn(this.buttonIRBlasterTest, "Test", 60));
			Heading("Custom buttons");
			this.gvColumnVisible.HeaderText = "Visible";
			this.gvColumnVisible.Name = "gvColumnVisible";
			this.gvColumnVisible.Width = 50;
			this.gvColumnName.HeaderText = "Name";
			this.gvColumnName.Name = "gvColumnName";
			this.gvColumnCommand.HeaderText = "Macro";
			this.gvColumnCommand.Name = "gvColumnCommand";
			this.gvColumnCommand.Width = 180;
			this.gvColumnDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.gvColumnDescription.HeaderText = "Description";
			this.gvColumnDescription.Name = "gvColumnDescription";
			this.gvButtons.AllowUserToAddRows = false;
			this.gvButtons.AllowUserToDeleteRows = false;
			this.gvButtons.Columns.AddRange(new DataGridViewColumn[] {
				this.gvColumnVisible, this.gvColumnName, this.gvColumnCommand, this.gvColumnDescription});
			this.gvButtons.Name = "gvButtons";
			this.gvButtons.RowHeadersVisible = false;
			this.gvButtons.Size = new Size(540, 150);
			Row(null, this.gvButtons);
			Row(null, Btn(this.buttonCBAdd, "Add", 80), Btn(this.buttonCBEdit, "Edit", 80), Btn(this.buttonCBDelete, "Delete", 80),
				Btn(this.buttonCBTest, "Test", 80));

			//
			// Colours
			//
			Page(this.tabColours, "tabColours", "Colours");
			Heading("Now playing text");
			Row("Colours:", Btn(this.buttonNowPlayingOutlineColour, "Outline", 100), Btn(this.buttonNowPlayingFillColour1, "Fill 1", 100),
				Btn(this.buttonNowPlayingFillColour2, "Fill 2", 100));
			this.textOutlineWidth.Text = "0";
			this.textOutlineOpacity.Text = "0";
			this.textFillOpacity.Text = "0";
			Row("Outline width:", Track(this.trackBarOutlineWidth, 0, 100, 10), Sized(this.textOutlineWidth, 40));
			Row("Outline opacity:", Track(this.trackBarOutlineOpacity, 0, 255, 25), Sized(this.textOutlineOpacity, 40));
			Row("Fill opacity:", Track(this.trackBarFillOpacity, 0, 255, 25), Sized(this.textFillOpacity, 40));
			Heading("Playlist");
			Row("Normal:", Btn(this.buttonPlaylistForeColour, "Text", 100), Btn(this.buttonPlaylistBackColour1, "Back 1", 100),
				Btn(this.buttonPlaylistBackColour2, "Back 2", 100));
			Row("Playing:", Btn(this.buttonPlaylistForeColourPlaying, "Text", 100), Btn(this.buttonPlaylistBackColour1Playing, "Back 1", 100),
				Btn(this.buttonPlaylistBackColour2Playing, "Back 2", 100));
			Row("Selected:", Btn(this.buttonPlaylistForeColourSelected, "Text", 100), Btn(this.buttonPlaylistBackColour1Selected, "Back 1", 100),
				Btn(this.buttonPlaylistBackColour2Selected, "Back 2", 100));
			Row("Playing and selected:", Btn(this.buttonPlaylistForeColourPlaySel, "Text", 100), Btn(this.buttonPlaylistBackColour1PlaySel, "Back 1", 100),
				Btn(this.buttonPlaylistBackColour2PlaySel, "Back 2", 100));
			Row("Header:", Btn(this.buttonPlaylistHeaderText, "Text", 100), Btn(this.buttonPlaylistHeaderFill1, "Fill 1", 100),
				Btn(this.buttonPlaylistHeaderFill2, "Fill 2", 100));
			Heading("Window");
			Row("Title bar:", Btn(this.buttonTitleActiveColour, "Active", 100), Btn(this.buttonTitleInactiveColour, "Inactive", 100));
			Row("Border:", Btn(this.buttonInnerBorderColour, "Inner", 100), Btn(this.buttonOuterBorderColour, "Outer", 100));
			Heading("Seek bar");
			Row("Bar:", Btn(this.buttonSeekBarColour, "Bar", 100), Btn(this.buttonSeekBarHiTop, "Highlight top", 100),
				Btn(this.buttonSeekBarHiBottom, "Highlight bottom", 100));
			Row("Background:", Btn(this.buttonSeekBarBackTop, "Top", 100), Btn(this.buttonSeekBarBackBottom, "Bottom", 100),
				Btn(this.buttonSeekBarSurround, "Surround", 100));
			this.textSeekOutlineWidth.Text = "0";
			this.textSeekOutlineOpacity.Text = "0";
			Row("Surround width:", Track(this.trackBarSeekOutlineWidth, 0, 10, 1), Sized(this.textSeekOutlineWidth, 40));
			Row("Surround opacity:", Track(this.trackBarSeekOutlineOpacity, 0, 255, 25), Sized(this.textSeekOutlineOpacity, 40));
			Row(null, Btn(this.buttonDefaultColours, "Default colours", 130), Btn(this.buttonSaveColours, "Save scheme...", 130));

			//
			// tabControl
			//
			this.tabControl.Dock = DockStyle.Fill;
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.TabIndex = 0;
			//
			// buttonOk
			//
			this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(90, 26);
			this.buttonOk.TabIndex = 1;
			this.buttonOk.Text = "OK";
			//
			// statusStrip
			//
			this.toolStripStatusLabel1.IsLink = true;
			this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
			this.toolStripStatusLabel1.Text = "Moose on the web";
			this.statusStrip.Items.AddRange(new ToolStripItem[] { this.toolStripStatusLabel1 });
			this.statusStrip.Name = "statusStrip";
			this.statusStrip.SizingGrip = false;
			//
			// dialogs and helpers
			//
			this.browseSQLite.Filter = "SQLite database (*.db)|*.db|All files (*.*)|*.*";
			this.browseBitmaps.Filter = "Images (*.bmp;*.jpg;*.png;*.gif)|*.bmp;*.jpg;*.png;*.gif|All files (*.*)|*.*";
			this.saveFileDialog1.DefaultExt = "xml";
			this.saveFileDialog1.Filter = "Colour scheme (*.xml)|*.xml";
			this.errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
			this.errorProvider.ContainerControl = this;
			//
			// MooseOptions
			//
			// a plain dialog with the system's frame: none of the base form's own title bar, buttons or margins
			this.m_bRemovedWindowFurniture = true;
			this.buttonNewClose.Visible = false;
			this.buttonNewMax.Visible = false;
			this.buttonNewMin.Visible = false;
			this.buttonNewRestore.Visible = false;
			this.buttonNewTray.Visible = false;
			this.buttonNewDock.Visible = false;
			this.buttonNewUndock.Visible = false;
			this.buttonNewMiniClose.Visible = false;
			Panel panelBottom = new Panel();
			panelBottom.Dock = DockStyle.Bottom;
			panelBottom.Height = 36;
			this.buttonOk.Location = new Point(panelBottom.Width - 96, 5);
			panelBottom.Controls.Add(this.buttonOk);
			this.ClientSize = new Size(600, 640);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(panelBottom);
			this.Controls.Add(this.statusStrip);
			this.FormBorderStyle = FormBorderStyle.Sizable;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MooseOptions";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Moose Options";

			// the handlers
			this.Load += new System.EventHandler(this.MooseOptions_Load);
			this.buttonAddSynced.Click += new System.EventHandler(this.buttonAddSynced_Click);
			this.buttonBackgroundColour.Click += new System.EventHandler(this.buttonBackgroundColour_Click);
			this.buttonBrowseBitmap.Click += new System.EventHandler(this.buttonBrowseBitmap_Click);
			this.buttonBrowseFolders.Click += new System.EventHandler(this.buttonBrowseFolders_Click);
			this.buttonBrowseSQLite.Click += new System.EventHandler(this.buttonBrowseSQLite_Click);
			this.buttonCBAdd.Click += new System.EventHandler(this.buttonCBAdd_Click);
			this.buttonCBDelete.Click += new System.EventHandler(this.buttonCBDelete_Click);
			this.buttonCBEdit.Click += new System.EventHandler(this.buttonCBEdit_Click);
			this.buttonCBTest.Click += new System.EventHandler(this.buttonCBTest_Click);
			this.buttonCacheAllThumbnails.Click += new System.EventHandler(this.buttonCacheAllThumbnails_Click);
			this.buttonControlThisPlayer.Click += new System.EventHandler(this.buttonControlThisPlayer_Click);
			this.buttonDefaultColours.Click += new System.EventHandler(this.buttonDefaultColours_Click);
			this.buttonGuessDB.Click += new System.EventHandler(this.buttonGuessDB_Click);
			this.buttonGuessPort.Click += new System.EventHandler(this.buttonGuessPort_Click);
			this.buttonIRBlasterTest.Click += new System.EventHandler(this.buttonIRBlasterTest_Click);
			this.buttonInfoFont.Click += new System.EventHandler(this.buttonInfoFont_Click);
			this.buttonInnerBorderColour.Click += new System.EventHandler(this.buttonInnerBorderColour_Click);
			this.buttonLabelFont.Click += new System.EventHandler(this.buttonLabelFont_Click);
			this.buttonNowPlayingFillColour1.Click += new System.EventHandler(this.buttonNowPlayingFillColour1_Click);
			this.buttonNowPlayingFillColour2.Click += new System.EventHandler(this.buttonNowPlayingFillColour2_Click);
			this.buttonNowPlayingOutlineColour.Click += new System.EventHandler(this.buttonNowPlayingOutlineColour_Click);
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			this.buttonOpenLog.Click += new System.EventHandler(this.buttonOpenLog_Click);
			this.buttonOuterBorderColour.Click += new System.EventHandler(this.buttonOuterBorderColour_Click);
			this.buttonPlaylistBackColour1PlaySel.Click += new System.EventHandler(this.buttonPlaylistBackColour1PlaySel_Click);
			this.buttonPlaylistBackColour1Playing.Click += new System.EventHandler(this.buttonPlaylistBackColour1Playing_Click);
			this.buttonPlaylistBackColour1Selected.Click += new System.EventHandler(this.buttonPlaylistBackColour1Selected_Click);
			this.buttonPlaylistBackColour1.Click += new System.EventHandler(this.buttonPlaylistBackColour1_Click);
			this.buttonPlaylistBackColour2PlaySel.Click += new System.EventHandler(this.buttonPlaylistBackColour2PlaySel_Click);
			this.buttonPlaylistBackColour2Playing.Click += new System.EventHandler(this.buttonPlaylistBackColour2Playing_Click);
			this.buttonPlaylistBackColour2Selected.Click += new System.EventHandler(this.buttonPlaylistBackColour2Selected_Click);
			this.buttonPlaylistBackColour2.Click += new System.EventHandler(this.buttonPlaylistBackColour2_Click);
			this.buttonPlaylistFont.Click += new System.EventHandler(this.buttonPlaylistFont_Click);
			this.buttonPlaylistForeColourPlaySel.Click += new System.EventHandler(this.buttonPlaylistForeColourPlaySel_Click);
			this.buttonPlaylistForeColourPlaying.Click += new System.EventHandler(this.buttonPlaylistForeColourPlaying_Click);
			this.buttonPlaylistForeColourSelected.Click += new System.EventHandler(this.buttonPlaylistForeColourSelected_Click);
			this.buttonPlaylistForeColour.Click += new System.EventHandler(this.buttonPlaylistForeColour_Click);
			this.buttonPlaylistHeaderFill1.Click += new System.EventHandler(this.buttonPlaylistHeaderFill1_Click);
			this.buttonPlaylistHeaderFill2.Click += new System.EventHandler(this.buttonPlaylistHeaderFill2_Click);
			this.buttonPlaylistHeaderText.Click += new System.EventHandler(this.buttonPlaylistHeaderText_Click);
			this.buttonRemoveSynced.Click += new System.EventHandler(this.buttonRemoveSynced_Click);
			this.buttonRescanDB.Click += new System.EventHandler(this.buttonRescanDB_Click);
			this.buttonSaveColours.Click += new System.EventHandler(this.buttonSaveColours_Click);
			this.buttonSeekBarBackBottom.Click += new System.EventHandler(this.buttonSeekBarBackBottom_Click);
			this.buttonSeekBarBackTop.Click += new System.EventHandler(this.buttonSeekBarBackTop_Click);
			this.buttonSeekBarColour.Click += new System.EventHandler(this.buttonSeekBarColour_Click);
			this.buttonSeekBarHiBottom.Click += new System.EventHandler(this.buttonSeekBarHiBottom_Click);
			this.buttonSeekBarHiTop.Click += new System.EventHandler(this.buttonSeekBarHiTop_Click);
			this.buttonSeekBarSurround.Click += new System.EventHandler(this.buttonSeekBarSurround_Click);
			this.buttonTitleActiveColour.Click += new System.EventHandler(this.buttonTitleActiveColour_Click);
			this.buttonTitleInactiveColour.Click += new System.EventHandler(this.buttonTitleInactiveColour_Click);
			this.buttonWipeLog.Click += new System.EventHandler(this.buttonWipeLog_Click);
			this.checkAutoSizeHeight.CheckedChanged += new System.EventHandler(this.checkAutoSizeHeight_CheckedChanged);
			this.checkAutoSizeInfo.CheckedChanged += new System.EventHandler(this.checkAutoSizeInfo_CheckedChanged);
			this.checkAutoSizePlaylist.CheckedChanged += new System.EventHandler(this.checkAutoSizePlaylist_CheckedChanged);
			this.checkCopyBeforeScan.CheckedChanged += new System.EventHandler(this.checkCopyBeforeScan_CheckedChanged);
			this.checkCoverArt.CheckedChanged += new System.EventHandler(this.checkCoverArt_CheckedChanged);
			this.checkDrawWithOutline.CheckedChanged += new System.EventHandler(this.checkDrawWithOutline_CheckedChanged);
			this.checkLogging.CheckedChanged += new System.EventHandler(this.checkLogging_CheckedChanged);
			this.checkUnbindDB.CheckedChanged += new System.EventHandler(this.checkUnbindDB_CheckedChanged);
			this.checkUseIDForCoverArt.CheckedChanged += new System.EventHandler(this.checkUseIDForCoverArt_CheckedChanged);
			this.comboAmazon.SelectedIndexChanged += new System.EventHandler(this.comboAmazon_SelectedIndexChanged);
			this.comboBoxBackground.SelectedIndexChanged += new System.EventHandler(this.comboBoxBackground_SelectedIndexChanged);
			this.comboBoxCoverMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxCoverMode_SelectedIndexChanged);
			this.comboBoxDoubleClick.SelectedIndexChanged += new System.EventHandler(this.comboBoxDoubleClick_SelectedIndexChanged);
			this.comboBoxEnterKey.SelectedIndexChanged += new System.EventHandler(this.comboBoxEnterKey_SelectedIndexChanged);
			this.comboBoxInitialFocus.SelectedIndexChanged += new System.EventHandler(this.comboBoxInitialFocus_SelectedIndexChanged);
			this.comboBoxPartyDropMode.SelectedIndexChanged += new System.EventHandler(this.comboBoxPartyDropMode_SelectedIndexChanged);
			this.comboBoxPartyPlay.SelectedIndexChanged += new System.EventHandler(this.comboBoxPartyPlay_SelectedIndexChanged);
			this.comboBoxPlayer1.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlayer1_SelectedIndexChanged);
			this.comboBoxPlayer1.TextChanged += new System.EventHandler(this.comboBoxPlayer1_TextChanged);
			this.comboBoxPlayer2.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlayer2_SelectedIndexChanged);
			this.comboBoxPlayer2.TextChanged += new System.EventHandler(this.comboBoxPlayer2_TextChanged);
			this.comboColourSort.SelectedIndexChanged += new System.EventHandler(this.comboColourSort_SelectedIndexChanged);
			this.comboToastDisplay.SelectedIndexChanged += new System.EventHandler(this.comboToastDisplay_SelectedIndexChanged);
			this.controlThisPlayerToolStripMenuItem.Click += new System.EventHandler(this.controlThisPlayerToolStripMenuItem_Click);
			this.gvButtons.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.gvButtons_CellEndEdit);
			this.labelPlaylistFontName.Click += new System.EventHandler(this.labelPlaylistFontName_Click);
			this.listPlayers.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listPlayers_ItemSelectionChanged);
			this.listPlayers.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listPlayers_MouseDoubleClick);
			this.menuRefreshPlayers.Click += new System.EventHandler(this.menuRefreshPlayers_Click);
			this.menuSyncPlayer.Click += new System.EventHandler(this.menuSyncPlayer_Click);
			this.menuUnsyncPlayer.Click += new System.EventHandler(this.menuUnsyncPlayer_Click);
			this.radioButtonFolders.CheckedChanged += new System.EventHandler(this.radioButtonFolders_CheckedChanged);
			this.radioButtonMySql.CheckedChanged += new System.EventHandler(this.radioButtonMySql_CheckedChanged);
			this.radioButtonPlayer1.CheckedChanged += new System.EventHandler(this.radioButtonPlayer1_CheckedChanged);
			this.radioButtonPlayer2.CheckedChanged += new System.EventHandler(this.radioButtonPlayer2_CheckedChanged);
			this.radioButtonSQLite.CheckedChanged += new System.EventHandler(this.radioButtonSQLite_CheckedChanged);
			this.tabMisc.Click += new System.EventHandler(this.tabMisc_Click);
			this.textBoxAlbumSize.TextChanged += new System.EventHandler(this.textBoxAlbumSize_TextChanged);
			this.textBoxBitmapPath.TextChanged += new System.EventHandler(this.textBoxBitmapPath_TextChanged);
			this.textBoxCopy.TextChanged += new System.EventHandler(this.textBoxCopy_TextChanged);
			this.textBoxDB.TextChanged += new System.EventHandler(this.textBoxDB_TextChanged);
			this.textBoxLibraryCache.TextChanged += new System.EventHandler(this.textBoxLibraryCache_TextChanged);
			this.textBoxLibraryPath.TextChanged += new System.EventHandler(this.textBoxLibraryPath_TextChanged);
			this.textBoxMySqlDBName.TextChanged += new System.EventHandler(this.textBoxMySqlDBName_TextChanged);
			this.textBoxMySqlPassword.TextChanged += new System.EventHandler(this.textBoxMySqlPassword_TextChanged);
			this.textBoxMySqlPort.TextChanged += new System.EventHandler(this.textBoxMySqlPort_TextChanged);
			this.textBoxMySqlUser.TextChanged += new System.EventHandler(this.textBoxMySqlUser_TextChanged);
			this.textBoxPassword.TextChanged += new System.EventHandler(this.textBoxPassword_TextChanged);
			this.textBoxPort.TextChanged += new System.EventHandler(this.textBoxPort_TextChanged);
			this.textBoxServer.TextChanged += new System.EventHandler(this.textBoxServer_TextChanged);
			this.textBoxSqueezePlayArgs.TextChanged += new System.EventHandler(this.textBoxSqueezePlayArgs_TextChanged);
			this.textBoxSqueezePlay.TextChanged += new System.EventHandler(this.textBoxSqueezePlay_TextChanged);
			this.textBoxSqueezeSlaveArgs.TextChanged += new System.EventHandler(this.textBoxSqueezeSlaveArgs_TextChanged);
			this.textBoxSqueezeSlave.TextChanged += new System.EventHandler(this.textBoxSqueezeSlave_TextChanged);
			this.textBoxTagger.TextChanged += new System.EventHandler(this.textBoxTagger_TextChanged);
			this.textBoxTelnetIP.TextChanged += new System.EventHandler(this.textBoxTelnetIP_TextChanged);
			this.textBoxThumbnailCache.TextChanged += new System.EventHandler(this.textBoxThumbnailCache_TextChanged);
			this.textBoxThumbnailHeight.TextChanged += new System.EventHandler(this.textBoxThumbnailHeight_TextChanged);
			this.textBoxUserName.TextChanged += new System.EventHandler(this.textBoxUserName_TextChanged);
			this.textFillOpacity.TextChanged += new System.EventHandler(this.textFillOpacity_TextChanged);
			this.textOutlineOpacity.TextChanged += new System.EventHandler(this.textOutlineOpacity_TextChanged);
			this.textOutlineWidth.TextChanged += new System.EventHandler(this.textOutlineWidth_TextChanged);
			this.textPlaylistRequestChunks.TextChanged += new System.EventHandler(this.textPlaylistRequestChunks_TextChanged);
			this.textSeekOutlineOpacity.TextChanged += new System.EventHandler(this.textSeekOutlineOpacity_TextChanged);
			this.textSeekOutlineWidth.TextChanged += new System.EventHandler(this.textSeekOutlineWidth_TextChanged);
			this.toolStripStatusLabel1.Click += new System.EventHandler(this.toolStripStatusLabel1_Click);
			this.trackBarFillOpacity.ValueChanged += new System.EventHandler(this.trackBarFillOpacity_ValueChanged);
			this.trackBarOutlineOpacity.ValueChanged += new System.EventHandler(this.trackBarOutlineOpacity_ValueChanged);
			this.trackBarOutlineWidth.ValueChanged += new System.EventHandler(this.trackBarOutlineWidth_ValueChanged);
			this.trackBarRenderQualityCA.Scroll += new System.EventHandler(this.trackBarRenderQualityCA_Scroll);
			this.trackBarRenderQuality.Scroll += new System.EventHandler(this.trackBarRenderQuality_Scroll);
			this.trackBarSeekOutlineOpacity.ValueChanged += new System.EventHandler(this.trackBarSeekOutlineOpacity_ValueChanged);
			this.trackBarSeekOutlineWidth.ValueChanged += new System.EventHandler(this.trackBarSeekOutlineWidth_ValueChanged);
			this.trackFadeIn.Scroll += new System.EventHandler(this.trackFadeIn_Scroll);
			this.trackFadeOut.Scroll += new System.EventHandler(this.trackFadeOut_Scroll);
			this.trackFadeStep.Scroll += new System.EventHandler(this.trackFadeStep_Scroll);
			this.trackHold.Scroll += new System.EventHandler(this.trackHold_Scroll);
			this.trackTransparency.Scroll += new System.EventHandler(this.trackTransparency_Scroll);
			this.treeIRDevices.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeIRDevices_AfterSelect);

			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gvButtons)).EndInit();
			this.menuPlayers.ResumeLayout(false);
			this.statusStrip.ResumeLayout(false);
			this.statusStrip.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}

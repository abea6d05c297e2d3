using System;
using System.Windows.Forms;
using Moose.Amazon;
using RibbonStyle;

namespace Moose
{
partial class NowPlayingForm
{
	void InitializeComponent()
	{ 
		components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources =
			new System.ComponentModel.ComponentResourceManager(typeof(NowPlayingForm));
		System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

		this.m_timer = new System.Timers.Timer();
		this.imageListView = new System.Windows.Forms.ImageList(this.components);
		this.toolTip = new System.Windows.Forms.ToolTip(this.components);
		this.labelVolume = new RibbonMenuButton();
		this.labelMode = new RibbonMenuButton();
		this.labelStrength = new RibbonMenuButton();
		this.buttonLibrary2 = new RibbonMenuButton();
		this.contextLibrary = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.menuOpenLibraryList = new System.Windows.Forms.ToolStripMenuItem();
		this.menuOpenLibraryCovers = new System.Windows.Forms.ToolStripMenuItem();
		this.menuOpenLibraryTree = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator22 = new System.Windows.Forms.ToolStripSeparator();
		this.menuLibrarySimilarAlbums = new System.Windows.Forms.ToolStripMenuItem();
		this.dummyItemToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.buttonVolume = new VolumeSlider();
		this.buttonRepeat = new RibbonMenuButton();
		this.contextRepeat = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.menuRepeatOff = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRepeatSong = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRepeatAll = new System.Windows.Forms.ToolStripMenuItem();
		this.imageListTransp = new System.Windows.Forms.ImageList(this.components);
		this.buttonShuffle = new RibbonMenuButton();
		this.contextShuffle = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.menuShuffleOff = new System.Windows.Forms.ToolStripMenuItem();
		this.menuShuffleSongs = new System.Windows.Forms.ToolStripMenuItem();
		this.menuShuffleAlbums = new System.Windows.Forms.ToolStripMenuItem();
		this.buttonVolUp = new RibbonMenuButton();
		this.buttonVolDown = new RibbonMenuButton();
		this.buttonPause3 = new RibbonMenuButton();
		this.buttonPlay3 = new RibbonMenuButton();
		this.buttonNext3 = new RibbonMenuButton();
		this.buttonPrevious3 = new RibbonMenuButton();
		this.buttonPower3 = new RibbonMenuButton();
		this.buttonStop3 = new RibbonMenuButton();
		this.buttonPopcorn4 = new RibbonMenuButton();
		this.contextPopcorn = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.dummyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
		this.contextPicture = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.menuitemPictureSave = new System.Windows.Forms.ToolStripMenuItem();
		this.menuitemPictureInfo = new System.Windows.Forms.ToolStripMenuItem();
		this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator20 = new System.Windows.Forms.ToolStripSeparator();
		this.menuitemPictureRefresh = new System.Windows.Forms.ToolStripMenuItem();
		this.imageListButtons = new System.Windows.Forms.ImageList(this.components);
		this.menuStrip = new System.Windows.Forms.MenuStrip();
		this.playerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.menuPlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRefresh = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
		this.menuLoadPlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.menuSavePlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
		this.menuRemoveAll = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRemoveSelected = new System.Windows.Forms.ToolStripMenuItem();
		this.removeSelectedAlbumToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.removeSelectedArtistsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
		this.menuRemoveAllExcept = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRemoveAllBefore = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRemoveAllAfter = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.menuRemoveAllLossy = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRemoveAllLossless = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRemoveAllDuplicates = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
		this.menuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
		this.menuInvertSelection = new System.Windows.Forms.ToolStripMenuItem();
		this.menuClearSelection = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator16 = new System.Windows.Forms.ToolStripSeparator();
		this.menuUndo = new System.Windows.Forms.ToolStripMenuItem();
		this.controlToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.menuPlay = new System.Windows.Forms.ToolStripMenuItem();
		this.menuNextTrack = new System.Windows.Forms.ToolStripMenuItem();
		this.menuPreviousTrack = new System.Windows.Forms.ToolStripMenuItem();
		this.menuStop = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
		this.menuRandomMix = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRandomSong = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRandomAlbum = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRandomArtist = new System.Windows.Forms.ToolStripMenuItem();
		this.menuRandomYear = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator24 = new System.Windows.Forms.ToolStripSeparator();
		this.tuneinURLToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripTextBoxTuneInURL = new System.Windows.Forms.ToolStripTextBox();
		this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
		this.menuPower = new System.Windows.Forms.ToolStripMenuItem();
		this.menuTools = new System.Windows.Forms.ToolStripMenuItem();
		this.menuLibrary = new System.Windows.Forms.ToolStripMenuItem();
		this.menuOpenTree = new System.Windows.Forms.ToolStripMenuItem();
		this.openCoverChooserToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
		this.menuBiography = new System.Windows.Forms.ToolStripMenuItem();
		this.menuAlbumReview = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
		this.menuTagger = new System.Windows.Forms.ToolStripMenuItem();
		this.menuFolder = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
		this.lookupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.menuAllMusicLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuAmazonLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuGoogleLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuLastFMLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuMSNLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuWikipediaLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuYahooLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.menuEMusicLookup = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.menuExport = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator21 = new System.Windows.Forms.ToolStripSeparator();
		this.menuViewMode = new System.Windows.Forms.ToolStripMenuItem();
		this.menuTouchScreen = new System.Windows.Forms.ToolStripMenuItem();
		this.menuFullScreen = new System.Windows.Forms.ToolStripMenuItem();
		this.menuParty = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator17 = new System.Windows.Forms.ToolStripSeparator();
		this.menuBrowser = new System.Windows.Forms.ToolStripMenuItem();
		this.menuBrowseMusicFolder = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator18 = new System.Windows.Forms.ToolStripSeparator();
		this.menuBrowsePlayerSettings = new System.Windows.Forms.ToolStripMenuItem();
		this.menuBrowseServerSettings = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
		this.songInfoToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator19 = new System.Windows.Forms.ToolStripSeparator();
		this.menuBrowseCLI = new System.Windows.Forms.ToolStripMenuItem();
		this.menuOptions = new System.Windows.Forms.ToolStripMenuItem();
		this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.menuAbout = new System.Windows.Forms.ToolStripMenuItem();
		this.panelTrackDetails = new System.Windows.Forms.Panel();
		this.panelPicture = new System.Windows.Forms.Panel();
		this.contextPlaylist = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.contextRefresh = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator11 = new System.Windows.Forms.ToolStripSeparator();
		this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveAll = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveSelected = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveSelectedAlbum = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveSelectedArtists = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
		this.contextRemoveAllExcept = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveAllBefore = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveAllAfter = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
		this.contextRemoveAllLossy = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveAllLossless = new System.Windows.Forms.ToolStripMenuItem();
		this.contextRemoveAllDuplicates = new System.Windows.Forms.ToolStripMenuItem();
		this.selectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.contextSelectAll = new System.Windows.Forms.ToolStripMenuItem();
		this.contextInvertSelection = new System.Windows.Forms.ToolStripMenuItem();
		this.contextClearSelection = new System.Windows.Forms.ToolStripMenuItem();
		this.manageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.contextSavePlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.contextLoadPlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.songInfoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator23 = new System.Windows.Forms.ToolStripSeparator();
		this.contextCreateMIPPlaylist = new System.Windows.Forms.ToolStripMenuItem();
		this.splitter1 = new System.Windows.Forms.Label();
		this.m_NotifyPopupTimer = new System.Windows.Forms.Timer(this.components);
		this.gvPlaylist = new PlaylistControl();
		this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
		this.awseCommerceService1 = new Moose.Amazon.AWSECommerceService();
		((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.m_timer)).BeginInit();
		this.contextLibrary.SuspendLayout();
		this.contextRepeat.SuspendLayout();
		this.contextShuffle.SuspendLayout();
		this.contextPopcorn.SuspendLayout();
		this.contextPicture.SuspendLayout();
		this.menuStrip.SuspendLayout();
		this.contextPlaylist.SuspendLayout();
		this.SuspendLayout();

		// custom moose buttons
		this.buttonMoose.Visible = true;
		this.buttonNewClose.Location = new System.Drawing.Point(972, 5);
		this.buttonNewClose.Visible = false;
		this.buttonNewMax.Location = new System.Drawing.Point(943, 5);
		this.buttonNewMin.Location = new System.Drawing.Point(914, 5);
		this.buttonNewMin.Visible = false;
		this.buttonNewRestore.Location = new System.Drawing.Point(943, 5);
		this.buttonNewTray.Location = new System.Drawing.Point(885, 5);
		this.buttonNewTray.Click += new System.EventHandler(this.buttonTray_Click);
		this.buttonNewTray.MouseUp += new System.Windows.Forms.MouseEventHandler(this.buttonNewTray_MouseUp);
		this.buttonNewDock.Location = new System.Drawing.Point(885, 5);
		this.buttonNewDock.Visible = false;
		this.buttonNewMiniClose.Location = new System.Drawing.Point(987, 3);
		this.buttonNewMiniClose.Visible = false;
		this.buttonNewUndock.Location = new System.Drawing.Point(967, 3);
		this.buttonNewUndock.Visible = false;

		//
		// m_timer
		//
		this.m_timer.Enabled = true;
		this.m_timer.SynchronizingObject = this;
		this.m_timer.Elapsed += new System.Timers.ElapsedEventHandler(this.m_timer_Elapsed);

		//
		// imageListView
		//
		this.imageListView.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListView.ImageStream")));
		this.imageListView.TransparentColor = System.Drawing.Color.Transparent;
		this.imageListView.Images.SetKeyName(0, "");
		this.imageListView.Images.SetKeyName(1, "");
		this.imageListView.Images.SetKeyName(2, "");
		this.imageListView.Images.SetKeyName(3, "");
		this.imageListView.Images.SetKeyName(4, "lvPlay16.png");
		this.imageListView.Images.SetKeyName(5, "lvpause16b.png");

		//
		// labelVolume
		//
		this.labelVolume.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.labelVolume.Arrow = RibbonMenuButton.e_arrow.None;
		this.labelVolume.BackColor = System.Drawing.Color.Transparent;
		this.labelVolume.ColorBase = System.Drawing.Color.WhiteSmoke;
		this.labelVolume.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 76, 76, 76);
		this.labelVolume.ColorOn = System.Drawing.Color.FromArgb((212), (154), (0));
		this.labelVolume.ColorOnStroke = System.Drawing.Color.FromArgb(100, 153, 112, 0);
		this.labelVolume.ColorPress = System.Drawing.Color.FromArgb((255), (224), (192));
		this.labelVolume.ColorPressStroke = System.Drawing.Color.FromArgb(100, 76, 66, 57);
		this.labelVolume.Cursor = System.Windows.Forms.Cursors.Hand;
		this.labelVolume.FadingSpeed = 40;
		this.labelVolume.FlatAppearance.BorderSize = 0;
		this.labelVolume.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.labelVolume.ForeColor = System.Drawing.SystemColors.ControlText;
		this.labelVolume.GroupPos = RibbonMenuButton.e_groupPos.None;
		this.labelVolume.ImageKey = "(none)";
		this.labelVolume.ImageLocation = RibbonMenuButton.e_imagelocation.Middle;
		this.labelVolume.ImageOffset = 0;
		this.labelVolume.ImageScale = false;
		this.labelVolume.IsPressed = false;
		this.labelVolume.KeepPress = false;
		this.labelVolume.Location = new System.Drawing.Point(643, 524);
		this.labelVolume.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.labelVolume.MaxImageSize = new System.Drawing.Point(15, 17);
		this.labelVolume.MenuPos = new System.Drawing.Point(0, 0);
		this.labelVolume.Name = "labelVolume";
		this.labelVolume.Radius = 8;
		this.labelVolume.ShowBase = RibbonMenuButton.e_showbase.No;
		this.labelVolume.Size = new System.Drawing.Size(33, 33);
		this.labelVolume.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.labelVolume.SplitDistance = 30;
		this.labelVolume.TabIndex = 24;
		this.labelVolume.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.labelVolume.Title = "";
		this.toolTip.SetToolTip(this.labelVolume, "Player Volume");
		this.labelVolume.UseVisualStyleBackColor = false;
		this.labelVolume.Click += new System.EventHandler(this.labelVolume_Click);

		//
		// labelMode
		//
		this.labelMode.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.labelMode.Arrow = RibbonMenuButton.e_arrow.None;
		this.labelMode.BackColor = System.Drawing.Color.Transparent;
		this.labelMode.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.labelMode.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.labelMode.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.labelMode.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.labelMode.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.labelMode.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.labelMode.Cursor = System.Windows.Forms.Cursors.Hand;
		this.labelMode.FadingSpeed = 40;
		this.labelMode.FlatAppearance.BorderSize = 0;
		this.labelMode.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.labelMode.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.labelMode.ForeColor = System.Drawing.Color.DarkBlue;
		this.labelMode.GroupPos = RibbonMenuButton.e_groupPos.None;
		this.labelMode.ImageLocation = RibbonMenuButton.e_imagelocation.None;
		this.labelMode.ImageOffset = 0;
		this.labelMode.ImageScale = false;
		this.labelMode.IsPressed = false;
		this.labelMode.KeepPress = false;
		this.labelMode.Location = new System.Drawing.Point(374, 524);
		this.labelMode.Margin = new System.Windows.Forms.Padding(0);
		this.labelMode.MaxImageSize = new System.Drawing.Point(0, 0);
		this.labelMode.MenuPos = new System.Drawing.Point(0, 0);
		this.labelMode.Name = "labelMode";
		this.labelMode.Radius = 8;
		this.labelMode.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.labelMode.Size = new System.Drawing.Size(105, 33);
		this.labelMode.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.labelMode.SplitDistance = 30;
		this.labelMode.TabIndex = 21;
		this.labelMode.Text = "Mode";
		this.labelMode.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
		this.labelMode.Title = "";
		this.toolTip.SetToolTip(this.labelMode, "Current Player Status");
		this.labelMode.UseVisualStyleBackColor = false;
		this.labelMode.Click += new System.EventHandler(this.labelMode_Click);

		//
		// labelStrength
		//
		this.labelStrength.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.labelStrength.Arrow = RibbonMenuButton.e_arrow.None;
		this.labelStrength.BackColor = System.Drawing.Color.Transparent;
		this.labelStrength.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.labelStrength.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.labelStrength.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.labelStrength.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.labelStrength.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.labelStrength.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.labelStrength.FadingSpeed = 40;
		this.labelStrength.FlatAppearance.BorderSize = 0;
		this.labelStrength.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.labelStrength.Font = new System.Drawing.Font("Tahoma", 6F,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.labelStrength.ForeColor = System.Drawing.Color.DarkBlue;
		this.labelStrength.GroupPos = RibbonMenuButton.e_groupPos.Right;
		this.labelStrength.ImageLocation = RibbonMenuButton.e_imagelocation.None;
		this.labelStrength.ImageOffset = 0;
		this.labelStrength.ImageScale = false;
		this.labelStrength.IsPressed = false;
		this.labelStrength.KeepPress = false;
		this.labelStrength.Location = new System.Drawing.Point(324, 524);
		this.labelStrength.Margin = new System.Windows.Forms.Padding(0);
		this.labelStrength.MaxImageSize = new System.Drawing.Point(0, 0);
		this.labelStrength.MenuPos = new System.Drawing.Point(0, 0);
		this.labelStrength.Name = "labelStrength";
		this.labelStrength.Radius = 8;
		this.labelStrength.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.labelStrength.Size = new System.Drawing.Size(37, 33);
		this.labelStrength.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.labelStrength.SplitDistance = 30;
		this.labelStrength.TabIndex = 25;
		this.labelStrength.Text = "100%";
		this.labelStrength.TextAlign = System.Drawing.ContentAlignment.TopRight;
		this.labelStrength.Title = "lklk";
		this.toolTip.SetToolTip(this.labelStrength, "Wireless Signal Strength");
		this.labelStrength.UseVisualStyleBackColor = true;

		//
		// buttonLibrary2
		//
		this.buttonLibrary2.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.buttonLibrary2.Arrow = RibbonMenuButton.e_arrow.ToDown;
		this.buttonLibrary2.BackColor = System.Drawing.Color.Transparent;
		this.buttonLibrary2.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonLibrary2.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonLibrary2.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonLibrary2.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonLibrary2.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonLibrary2.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonLibrary2.ContextMenuStrip = this.contextLibrary;
		this.buttonLibrary2.Cursor = System.Windows.Forms.Cursors.Default;
		this.buttonLibrary2.FadingSpeed = 30;
		this.buttonLibrary2.FlatAppearance.BorderSize = 0;
		this.buttonLibrary2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonLibrary2.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonLibrary2.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonLibrary2.GroupPos = RibbonMenuButton.e_groupPos.None;
		this.buttonLibrary2.Image = (System.Drawing.Image)
(resources.GetObject("buttonLibrary2.Image"));
		this.buttonLibrary2.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonLibrary2.ImageOffset = 8;
		this.buttonLibrary2.ImageScale = false;
		this.buttonLibrary2.IsPressed = false;
		this.buttonLibrary2.KeepPress = false;
		this.buttonLibrary2.Location = new System.Drawing.Point(16, 524);
		this.buttonLibrary2.Margin = new System.Windows.Forms.Padding(0);
		this.buttonLibrary2.MaxImageSize = new System.Drawing.Point(16, 16);
		this.buttonLibrary2.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonLibrary2.Name = "buttonLibrary2";
		this.buttonLibrary2.Radius = 8;
		this.buttonLibrary2.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonLibrary2.Size = new System.Drawing.Size(101, 33);
		this.buttonLibrary2.SplitButton = RibbonMenuButton.e_splitbutton.Yes;
		this.buttonLibrary2.SplitDistance = 21;
		this.buttonLibrary2.TabIndex = 70;
		this.buttonLibrary2.Text = "Library";
		this.buttonLibrary2.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonLibrary2.Title = "";
		this.toolTip.SetToolTip(this.buttonLibrary2, "Open Library System");
		this.buttonLibrary2.UseVisualStyleBackColor = true;
		this.buttonLibrary2.Click += new System.EventHandler(this.buttonLibrary_Click);

		//
		// contextLibrary
		//
		this.contextLibrary.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.contextLibrary.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
										   {
												this.menuOpenLibraryList,
												this.menuOpenLibraryCovers,
												this.menuOpenLibraryTree,
												this.toolStripSeparator22,
												this.menuLibrarySimilarAlbums
											   });
		this.contextLibrary.Name = "contextLibrary";
		this.contextLibrary.Size = new System.Drawing.Size(176, 98);

		//
		// menuOpenLibraryList
		//
		this.menuOpenLibraryList.Name = "menuOpenLibraryList";
		this.menuOpenLibraryList.Size = new System.Drawing.Size(175, 22);
		this.menuOpenLibraryList.Text = "Open Library";
		this.menuOpenLibraryList.Click += new System.EventHandler(this.menuOpenLibraryList_Click);

		//
		// menuOpenLibraryCovers
		//
		this.menuOpenLibraryCovers.Name = "menuOpenLibraryCovers";
		this.menuOpenLibraryCovers.Size = new System.Drawing.Size(175, 22);
		this.menuOpenLibraryCovers.Text = "Open Cover Chooser";
		this.menuOpenLibraryCovers.Click += new System.EventHandler(this.menuOpenLibraryCovers_Click);

		//
		// menuOpenLibraryTree
		//
		this.menuOpenLibraryTree.Name = "menuOpenLibraryTree";
		this.menuOpenLibraryTree.Size = new System.Drawing.Size(175, 22);
		this.menuOpenLibraryTree.Text = "Open Tree";
		this.menuOpenLibraryTree.Click += new System.EventHandler(this.menuOpenLibraryTree_Click);

		//
		// toolStripSeparator22
		//
		this.toolStripSeparator22.Name = "toolStripSeparator22";
		this.toolStripSeparator22.Size = new System.Drawing.Size(172, 6);

		//
		// menuLibrarySimilarAlbums
		//
		this.menuLibrarySimilarAlbums.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[] { this.dummyItemToolStripMenuItem });
		this.menuLibrarySimilarAlbums.Name = "menuLibrarySimilarAlbums";
		this.menuLibrarySimilarAlbums.Size = new System.Drawing.Size(175, 22);
		this.menuLibrarySimilarAlbums.Text = "Similar Albums";
		this.menuLibrarySimilarAlbums.DropDownClosed += new
System.EventHandler(this.menuLibrarySimilarAlbums_DropDownClosed);
		this.menuLibrarySimilarAlbums.DropDownOpening += new
System.EventHandler(this.menuLibrarySimilarAlbums_DropDownOpening);

		//
		// dummyItemToolStripMenuItem
		//
		this.dummyItemToolStripMenuItem.Name = "dummyItemToolStripMenuItem";
		this.dummyItemToolStripMenuItem.Size = new System.Drawing.Size(131, 22);
		this.dummyItemToolStripMenuItem.Text = "dummy item";

		//
		// buttonVolume
		//
		this.buttonVolume.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonVolume.BackColor = System.Drawing.Color.Transparent;
		this.buttonVolume.BarInnerColor = System.Drawing.Color.AliceBlue;
		this.buttonVolume.BarOuterColor = System.Drawing.Color.AliceBlue;
		this.buttonVolume.BarPenColor = System.Drawing.Color.DimGray;
		this.buttonVolume.BorderRoundRectSize = new System.Drawing.Size(16, 10);
		this.buttonVolume.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonVolume.DrawFocusRectangle = false;
		this.buttonVolume.ElapsedInnerColor = System.Drawing.Color.LightSteelBlue;
		this.buttonVolume.ElapsedOuterColor = System.Drawing.Color.LightSteelBlue;
		this.buttonVolume.LargeChange = ((uint)(5U));
		this.buttonVolume.Location = new System.Drawing.Point(684, 524);
		this.buttonVolume.Margin = new System.Windows.Forms.Padding(4);
		this.buttonVolume.Name = "buttonVolume";
		this.buttonVolume.Size = new System.Drawing.Size(123, 31);
		this.buttonVolume.SmallChange = ((uint)(1U));
		this.buttonVolume.TabIndex = 72;
		this.buttonVolume.Text = "Volume";
		this.buttonVolume.ThumbHeight = 16;
		this.buttonVolume.ThumbInnerColor = System.Drawing.Color.SlateGray;
		this.buttonVolume.ThumbOuterColor = System.Drawing.Color.LightSlateGray;
		this.buttonVolume.ThumbPenColor = System.Drawing.Color.DimGray;
		this.buttonVolume.ThumbRoundRectSize = new System.Drawing.Size(4, 4);
		this.buttonVolume.ThumbSize = 8;
		this.toolTip.SetToolTip(this.buttonVolume, "Player Volume");
		this.buttonVolume.ValueChanged += new System.EventHandler(this.buttonVolume_ValueChanged);
		this.buttonVolume.Click += new System.EventHandler(this.buttonVolume_Click);

		//
		// buttonRepeat
		//
		this.buttonRepeat.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.buttonRepeat.Arrow = RibbonMenuButton.e_arrow.ToDown;
		this.buttonRepeat.BackColor = System.Drawing.Color.Transparent;
		this.buttonRepeat.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonRepeat.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonRepeat.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonRepeat.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonRepeat.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonRepeat.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonRepeat.ContextMenuStrip = this.contextRepeat;
		this.buttonRepeat.Cursor = System.Windows.Forms.Cursors.Default;
		this.buttonRepeat.FadingSpeed = 40;
		this.buttonRepeat.FlatAppearance.BorderSize = 0;
		this.buttonRepeat.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonRepeat.Font = new System.Drawing.Font("Tahoma", 6F,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonRepeat.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonRepeat.GroupPos = RibbonMenuButton.e_groupPos.Center;
		this.buttonRepeat.ImageIndex = 3;
		this.buttonRepeat.ImageList = this.imageListTransp;
		this.buttonRepeat.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonRepeat.ImageOffset = 8;
		this.buttonRepeat.ImageScale = false;
		this.buttonRepeat.IsPressed = false;
		this.buttonRepeat.KeepPress = false;
		this.buttonRepeat.Location = new System.Drawing.Point(204, 524);
		this.buttonRepeat.Margin = new System.Windows.Forms.Padding(0);
		this.buttonRepeat.MaxImageSize = new System.Drawing.Point(18, 17);
		this.buttonRepeat.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonRepeat.Name = "buttonRepeat";
		this.buttonRepeat.Radius = 8;
		this.buttonRepeat.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.buttonRepeat.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonRepeat.Size = new System.Drawing.Size(75, 33);
		this.buttonRepeat.SplitButton = RibbonMenuButton.e_splitbutton.Yes;
		this.buttonRepeat.SplitDistance = 75;
		this.buttonRepeat.TabIndex = 74;
		this.buttonRepeat.Text = "Playlist";
		this.buttonRepeat.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonRepeat.Title = "";
		this.toolTip.SetToolTip(this.buttonRepeat, "Repeat Mode");
		this.buttonRepeat.UseVisualStyleBackColor = true;
		this.buttonRepeat.Click += new System.EventHandler(this.labelRepeat_Click);

		//
		// contextRepeat
		//
		this.contextRepeat.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.contextRepeat.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
										  {
											   this.menuRepeatOff,
											   this.menuRepeatSong,
											   this.menuRepeatAll
											  });
		this.contextRepeat.Name = "contextLibrary";
		this.contextRepeat.Size = new System.Drawing.Size(156, 70);

		//
		// menuRepeatOff
		//
		this.menuRepeatOff.Name = "menuRepeatOff";
		this.menuRepeatOff.Size = new System.Drawing.Size(155, 22);
		this.menuRepeatOff.Text = "Off";
		this.menuRepeatOff.Click += new System.EventHandler(this.menuRepeatOff_Click);

		//
		// menuRepeatSong
		//
		this.menuRepeatSong.Name = "menuRepeatSong";
		this.menuRepeatSong.Size = new System.Drawing.Size(155, 22);
		this.menuRepeatSong.Text = "Repeat Song";
		this.menuRepeatSong.Click += new System.EventHandler(this.menuRepeatSong_Click);

		//
		// menuRepeatAll
		//
		this.menuRepeatAll.Name = "menuRepeatAll";
		this.menuRepeatAll.Size = new System.Drawing.Size(155, 22);
		this.menuRepeatAll.Text = "Repeat All Songs";
		this.menuRepeatAll.Click += new System.EventHandler(this.menuRepeatAll_Click);

		//
		// imageListTransp
		//
		this.imageListTransp.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTransp.ImageStream")));
		this.imageListTransp.TransparentColor = System.Drawing.Color.Transparent;
		this.imageListTransp.Images.SetKeyName(0, "kimshuffleoff.png");
		this.imageListTransp.Images.SetKeyName(1, "kimshufflesong.png");
		this.imageListTransp.Images.SetKeyName(2, "kimshufflealbum.png");
		this.imageListTransp.Images.SetKeyName(3, "kimrepeatoffa.png");
		this.imageListTransp.Images.SetKeyName(4, "kimrepeatsong.png");
		this.imageListTransp.Images.SetKeyName(5, "kimplaylist.png");
		this.imageListTransp.Images.SetKeyName(6, "mute2.png");
		this.imageListTransp.Images.SetKeyName(7, "speaker0.png");
		this.imageListTransp.Images.SetKeyName(8, "speaker1.png");
		this.imageListTransp.Images.SetKeyName(9, "speaker2.png");
		this.imageListTransp.Images.SetKeyName(10, "speaker3.png");

		//
		// buttonShuffle
		//
		this.buttonShuffle.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.buttonShuffle.Arrow = RibbonMenuButton.e_arrow.ToDown;
		this.buttonShuffle.BackColor = System.Drawing.Color.Transparent;
		this.buttonShuffle.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonShuffle.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonShuffle.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonShuffle.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonShuffle.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonShuffle.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonShuffle.ContextMenuStrip = this.contextShuffle;
		this.buttonShuffle.Cursor = System.Windows.Forms.Cursors.Default;
		this.buttonShuffle.FadingSpeed = 40;
		this.buttonShuffle.FlatAppearance.BorderSize = 0;
		this.buttonShuffle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonShuffle.Font = new System.Drawing.Font("Tahoma", 6F,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonShuffle.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonShuffle.GroupPos = RibbonMenuButton.e_groupPos.Left;
		this.buttonShuffle.ImageIndex = 0;
		this.buttonShuffle.ImageList = this.imageListTransp;
		this.buttonShuffle.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonShuffle.ImageOffset = 8;
		this.buttonShuffle.ImageScale = false;
		this.buttonShuffle.IsPressed = false;
		this.buttonShuffle.KeepPress = false;
		this.buttonShuffle.Location = new System.Drawing.Point(120, 524);
		this.buttonShuffle.Margin = new System.Windows.Forms.Padding(0);
		this.buttonShuffle.MaxImageSize = new System.Drawing.Point(18, 17);
		this.buttonShuffle.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonShuffle.Name = "buttonShuffle";
		this.buttonShuffle.Radius = 8;
		this.buttonShuffle.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonShuffle.Size = new System.Drawing.Size(85, 33);
		this.buttonShuffle.SplitButton = RibbonMenuButton.e_splitbutton.Yes;
		this.buttonShuffle.SplitDistance = 85;
		this.buttonShuffle.TabIndex = 75;
		this.buttonShuffle.Text = "Albums";
		this.buttonShuffle.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonShuffle.Title = "";
		this.toolTip.SetToolTip(this.buttonShuffle, "Shuffle Mode");
		this.buttonShuffle.UseVisualStyleBackColor = true;
		this.buttonShuffle.Click += new System.EventHandler(this.labelShuffle_Click);

		//
		// contextShuffle
		//
		this.contextShuffle.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.contextShuffle.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
										   {
												this.menuShuffleOff,
												this.menuShuffleSongs,
												this.menuShuffleAlbums
											   });
		this.contextShuffle.Name = "contextLibrary";
		this.contextShuffle.Size = new System.Drawing.Size(146, 70);

		//
		// menuShuffleOff
		//
		this.menuShuffleOff.Name = "menuShuffleOff";
		this.menuShuffleOff.Size = new System.Drawing.Size(145, 22);
		this.menuShuffleOff.Text = "Off";
		this.menuShuffleOff.Click += new System.EventHandler(this.menuShuffleOff_Click);

		//
		// menuShuffleSongs
		//
		this.menuShuffleSongs.Name = "menuShuffleSongs";
		this.menuShuffleSongs.Size = new System.Drawing.Size(145, 22);
		this.menuShuffleSongs.Text = "Shuffle Songs";
		this.menuShuffleSongs.Click += new System.EventHandler(this.menuShuffleSongs_Click);

		//
		// menuShuffleAlbums
		//
		this.menuShuffleAlbums.Name = "menuShuffleAlbums";
		this.menuShuffleAlbums.Size = new System.Drawing.Size(145, 22);
		this.menuShuffleAlbums.Text = "Shuffle Albums";
		this.menuShuffleAlbums.Click += new System.EventHandler(this.menuShuffleAlbums_Click);

		//
		// buttonVolUp
		//
		this.buttonVolUp.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonVolUp.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonVolUp.BackColor = System.Drawing.Color.Transparent;
		this.buttonVolUp.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonVolUp.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonVolUp.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonVolUp.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonVolUp.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonVolUp.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonVolUp.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonVolUp.FadingSpeed = 40;
		this.buttonVolUp.FlatAppearance.BorderSize = 0;
		this.buttonVolUp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonVolUp.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonVolUp.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonVolUp.GroupPos = RibbonMenuButton.e_groupPos.Right;
		this.buttonVolUp.Image = (System.Drawing.Image)
(resources.GetObject("buttonVolUp.Image"));
		this.buttonVolUp.ImageLocation = RibbonMenuButton.e_imagelocation.Middle;
		this.buttonVolUp.ImageOffset = 0;
		this.buttonVolUp.ImageScale = false;
		this.buttonVolUp.IsPressed = false;
		this.buttonVolUp.KeepPress = false;
		this.buttonVolUp.Location = new System.Drawing.Point(583, 532);
		this.buttonVolUp.Margin = new System.Windows.Forms.Padding(0);
		this.buttonVolUp.MaxImageSize = new System.Drawing.Point(32, 32);
		this.buttonVolUp.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonVolUp.Name = "buttonVolUp";
		this.buttonVolUp.Radius = 8;
		this.buttonVolUp.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonVolUp.Size = new System.Drawing.Size(56, 25);
		this.buttonVolUp.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonVolUp.SplitDistance = 0;
		this.buttonVolUp.TabIndex = 76;
		this.buttonVolUp.Title = "";
		this.toolTip.SetToolTip(this.buttonVolUp, "Increase Volume");
		this.buttonVolUp.UseVisualStyleBackColor = true;
		this.buttonVolUp.Visible = false;
		this.buttonVolUp.Click += new System.EventHandler(this.buttonVolUp_Click);

		//
		// buttonVolDown
		//
		this.buttonVolDown.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonVolDown.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonVolDown.BackColor = System.Drawing.Color.Transparent;
		this.buttonVolDown.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonVolDown.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonVolDown.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonVolDown.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonVolDown.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonVolDown.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonVolDown.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonVolDown.FadingSpeed = 40;
		this.buttonVolDown.FlatAppearance.BorderSize = 0;
		this.buttonVolDown.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonVolDown.Font = new System.Drawing.Font("Microsoft Sans Serif",
15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonVolDown.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonVolDown.GroupPos = RibbonMenuButton.e_groupPos.Left;
		this.buttonVolDown.Image = (System.Drawing.Image)
(resources.GetObject("buttonVolDown.Image"));
		this.buttonVolDown.ImageLocation = RibbonMenuButton.e_imagelocation.Middle;
		this.buttonVolDown.ImageOffset = 0;
		this.buttonVolDown.ImageScale = false;
		this.buttonVolDown.IsPressed = false;
		this.buttonVolDown.KeepPress = false;
		this.buttonVolDown.Location = new System.Drawing.Point(527, 532);
		this.buttonVolDown.Margin = new System.Windows.Forms.Padding(0);
		this.buttonVolDown.MaxImageSize = new System.Drawing.Point(32, 32);
		this.buttonVolDown.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonVolDown.Name = "buttonVolDown";
		this.buttonVolDown.Radius = 8;
		this.buttonVolDown.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonVolDown.Size = new System.Drawing.Size(56, 25);
		this.buttonVolDown.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonVolDown.SplitDistance = 30;
		this.buttonVolDown.TabIndex = 77;
		this.buttonVolDown.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonVolDown.Title = "";
		this.toolTip.SetToolTip(this.buttonVolDown, "Reduce Volume");
		this.buttonVolDown.UseVisualStyleBackColor = true;
		this.buttonVolDown.Visible = false;
		this.buttonVolDown.Click += new System.EventHandler(this.buttonVolDown_Click);

		//
		// buttonPause3
		//
		this.buttonPause3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPause3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonPause3.BackColor = System.Drawing.Color.Transparent;
		this.buttonPause3.ColorBase = System.Drawing.Color.FromArgb((192), (255), (192));
		this.buttonPause3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 61, 76, 61);
		this.buttonPause3.ColorOn = System.Drawing.Color.FromArgb((173), (255), (175));
		this.buttonPause3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 52, 76, 52);
		this.buttonPause3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonPause3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonPause3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonPause3.FadingSpeed = 40;
		this.buttonPause3.FlatAppearance.BorderSize = 0;
		this.buttonPause3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonPause3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonPause3.GroupPos = RibbonMenuButton.e_groupPos.Center;
		this.buttonPause3.Image = ((System.Drawing.Image)(resources.GetObject("buttonPause3.Image")));
		this.buttonPause3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonPause3.ImageOffset = 0;
		this.buttonPause3.ImageScale = true;
		this.buttonPause3.IsPressed = false;
		this.buttonPause3.KeepPress = false;
		this.buttonPause3.Location = new System.Drawing.Point(913, 524);
		this.buttonPause3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonPause3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonPause3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonPause3.Name = "buttonPause3";
		this.buttonPause3.Radius = 0;
		this.buttonPause3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonPause3.Size = new System.Drawing.Size(33, 33);
		this.buttonPause3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonPause3.SplitDistance = 30;
		this.buttonPause3.TabIndex = 69;
		this.buttonPause3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonPause3.Title = "";
		this.toolTip.SetToolTip(this.buttonPause3, "Pause");
		this.buttonPause3.UseVisualStyleBackColor = false;
		this.buttonPause3.Visible = false;
		this.buttonPause3.Click += new System.EventHandler(this.buttonPlay_Click);

		//
		// buttonPlay3
		//
		this.buttonPlay3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPlay3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonPlay3.BackColor = System.Drawing.Color.Transparent;
		this.buttonPlay3.ColorBase = System.Drawing.Color.FromArgb((192), (255), (192));
		this.buttonPlay3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 61, 76, 61);
		this.buttonPlay3.ColorOn = System.Drawing.Color.FromArgb((173), (255), (175));
		this.buttonPlay3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 52, 76, 52);
		this.buttonPlay3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonPlay3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonPlay3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonPlay3.FadingSpeed = 40;
		this.buttonPlay3.FlatAppearance.BorderSize = 0;
		this.buttonPlay3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonPlay3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonPlay3.GroupPos = RibbonMenuButton.e_groupPos.Center;
		this.buttonPlay3.Image = ((System.Drawing.Image)(resources.GetObject("buttonPlay3.Image")));
		this.buttonPlay3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonPlay3.ImageOffset = 0;
		this.buttonPlay3.ImageScale = true;
		this.buttonPlay3.IsPressed = false;
		this.buttonPlay3.KeepPress = false;
		this.buttonPlay3.Location = new System.Drawing.Point(913, 524);
		this.buttonPlay3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonPlay3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonPlay3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonPlay3.Name = "buttonPlay3";
		this.buttonPlay3.Radius = 8;
		this.buttonPlay3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonPlay3.Size = new System.Drawing.Size(33, 33);
		this.buttonPlay3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonPlay3.SplitDistance = 30;
		this.buttonPlay3.TabIndex = 63;
		this.buttonPlay3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonPlay3.Title = "";
		this.toolTip.SetToolTip(this.buttonPlay3, "Play");
		this.buttonPlay3.UseVisualStyleBackColor = false;
		this.buttonPlay3.Click += new System.EventHandler(this.buttonPlay_Click);

		//
		// buttonNext3
		//
		this.buttonNext3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonNext3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonNext3.BackColor = System.Drawing.Color.Transparent;
		this.buttonNext3.ColorBase = System.Drawing.Color.FromArgb((240), (240), (240));
		this.buttonNext3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 76, 76, 76);
		this.buttonNext3.ColorOn = System.Drawing.Color.AliceBlue;
		this.buttonNext3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 71, 73, 76);
		this.buttonNext3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonNext3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonNext3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonNext3.FadingSpeed = 40;
		this.buttonNext3.FlatAppearance.BorderSize = 0;
		this.buttonNext3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonNext3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonNext3.GroupPos = RibbonMenuButton.e_groupPos.Right;
		this.buttonNext3.Image = ((System.Drawing.Image)(resources.GetObject("buttonNext3.Image")));
		this.buttonNext3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonNext3.ImageOffset = 0;
		this.buttonNext3.ImageScale = true;
		this.buttonNext3.IsPressed = false;
		this.buttonNext3.KeepPress = false;
		this.buttonNext3.Location = new System.Drawing.Point(945, 524);
		this.buttonNext3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonNext3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonNext3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonNext3.Name = "buttonNext3";
		this.buttonNext3.Radius = 8;
		this.buttonNext3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonNext3.Size = new System.Drawing.Size(33, 33);
		this.buttonNext3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonNext3.SplitDistance = 30;
		this.buttonNext3.TabIndex = 64;
		this.buttonNext3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonNext3.Title = "";
		this.toolTip.SetToolTip(this.buttonNext3, "Next Track in Playlist");
		this.buttonNext3.UseVisualStyleBackColor = false;
		this.buttonNext3.Click += new System.EventHandler(this.buttonNext_Click);

		//
		// buttonPrevious3
		//
		this.buttonPrevious3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPrevious3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonPrevious3.BackColor = System.Drawing.Color.Transparent;
		this.buttonPrevious3.ColorBase = System.Drawing.Color.FromArgb((240), (240), (240));
		this.buttonPrevious3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 76, 76, 76);
		this.buttonPrevious3.ColorOn = System.Drawing.Color.AliceBlue;
		this.buttonPrevious3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 71, 73, 76);
		this.buttonPrevious3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonPrevious3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonPrevious3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonPrevious3.FadingSpeed = 40;
		this.buttonPrevious3.FlatAppearance.BorderSize = 0;
		this.buttonPrevious3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonPrevious3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonPrevious3.GroupPos = RibbonMenuButton.e_groupPos.Left;
		this.buttonPrevious3.Image = ((System.Drawing.Image)(resources.GetObject("buttonPrevious3.Image")));
		this.buttonPrevious3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonPrevious3.ImageOffset = 0;
		this.buttonPrevious3.ImageScale = true;
		this.buttonPrevious3.IsPressed = false;
		this.buttonPrevious3.KeepPress = false;
		this.buttonPrevious3.Location = new System.Drawing.Point(849, 524);
		this.buttonPrevious3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonPrevious3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonPrevious3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonPrevious3.Name = "buttonPrevious3";
		this.buttonPrevious3.Radius = 8;
		this.buttonPrevious3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonPrevious3.Size = new System.Drawing.Size(33, 33);
		this.buttonPrevious3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonPrevious3.SplitDistance = 30;
		this.buttonPrevious3.TabIndex = 65;
		this.buttonPrevious3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonPrevious3.Title = "";
		this.toolTip.SetToolTip(this.buttonPrevious3, "Previous Track in Playlist");
		this.buttonPrevious3.UseVisualStyleBackColor = false;
		this.buttonPrevious3.Click += new System.EventHandler(this.buttonRemotePrevious_Click);

		//
		// buttonPower3
		//
		this.buttonPower3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonPower3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonPower3.BackColor = System.Drawing.Color.Transparent;
		this.buttonPower3.ColorBase = System.Drawing.Color.FromArgb((240), (240), (240));
		this.buttonPower3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 76, 76, 76);
		this.buttonPower3.ColorOn = System.Drawing.Color.AliceBlue;
		this.buttonPower3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 71, 73, 76);
		this.buttonPower3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonPower3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonPower3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonPower3.FadingSpeed = 40;
		this.buttonPower3.FlatAppearance.BorderSize = 0;
		this.buttonPower3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonPower3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonPower3.GroupPos = RibbonMenuButton.e_groupPos.None;
		this.buttonPower3.Image = ((System.Drawing.Image)(resources.GetObject("buttonPower3.Image")));
		this.buttonPower3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonPower3.ImageOffset = 0;
		this.buttonPower3.ImageScale = true;
		this.buttonPower3.IsPressed = false;
		this.buttonPower3.KeepPress = false;
		this.buttonPower3.Location = new System.Drawing.Point(813, 524);
		this.buttonPower3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonPower3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonPower3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonPower3.Name = "buttonPower3";
		this.buttonPower3.Radius = 8;
		this.buttonPower3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonPower3.Size = new System.Drawing.Size(33, 33);
		this.buttonPower3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonPower3.SplitDistance = 30;
		this.buttonPower3.TabIndex = 66;
		this.buttonPower3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonPower3.Title = "";
		this.toolTip.SetToolTip(this.buttonPower3, "Power On / Off");
		this.buttonPower3.UseVisualStyleBackColor = false;
		this.buttonPower3.Click += new System.EventHandler(this.buttonPower_Click);

		//
		// buttonStop3
		//
		this.buttonStop3.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
		this.buttonStop3.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonStop3.BackColor = System.Drawing.Color.Transparent;
		this.buttonStop3.ColorBase = System.Drawing.Color.FromArgb((240), (240), (240));
		this.buttonStop3.ColorBaseStroke = System.Drawing.Color.FromArgb(100, 76, 76, 76);
		this.buttonStop3.ColorOn = System.Drawing.Color.LightCoral;
		this.buttonStop3.ColorOnStroke = System.Drawing.Color.FromArgb(100, 153, 29, 29);
		this.buttonStop3.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonStop3.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonStop3.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonStop3.FadingSpeed = 40;
		this.buttonStop3.FlatAppearance.BorderSize = 0;
		this.buttonStop3.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonStop3.ForeColor = System.Drawing.SystemColors.ControlText;
		this.buttonStop3.GroupPos = RibbonMenuButton.e_groupPos.Center;
		this.buttonStop3.Image = ((System.Drawing.Image)(resources.GetObject("buttonStop3.Image")));
		this.buttonStop3.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonStop3.ImageOffset = 0;
		this.buttonStop3.ImageScale = true;
		this.buttonStop3.IsPressed = false;
		this.buttonStop3.KeepPress = false;
		this.buttonStop3.Location = new System.Drawing.Point(881, 524);
		this.buttonStop3.Margin = new System.Windows.Forms.Padding(0);
		this.buttonStop3.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonStop3.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonStop3.Name = "buttonStop3";
		this.buttonStop3.Radius = 8;
		this.buttonStop3.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonStop3.Size = new System.Drawing.Size(33, 33);
		this.buttonStop3.SplitButton = RibbonMenuButton.e_splitbutton.No;
		this.buttonStop3.SplitDistance = 30;
		this.buttonStop3.TabIndex = 71;
		this.buttonStop3.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonStop3.Title = "";
		this.toolTip.SetToolTip(this.buttonStop3, "Stop");
		this.buttonStop3.UseVisualStyleBackColor = false;
		this.buttonStop3.Click += new System.EventHandler(this.buttonStop_Click);

		//
		// buttonPopcorn4
		//
		this.buttonPopcorn4.Anchor = (((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
		this.buttonPopcorn4.Arrow = RibbonMenuButton.e_arrow.None;
		this.buttonPopcorn4.BackColor = System.Drawing.Color.Transparent;
		this.buttonPopcorn4.ColorBase = System.Drawing.Color.FromArgb((186), (209), (240));
		this.buttonPopcorn4.ColorBaseStroke = System.Drawing.Color.FromArgb((152), (187), (213));
		this.buttonPopcorn4.ColorOn = System.Drawing.Color.FromArgb((255), (214), (78));
		this.buttonPopcorn4.ColorOnStroke = System.Drawing.Color.FromArgb((196), (177), (118));
		this.buttonPopcorn4.ColorPress = System.Drawing.Color.FromArgb((255), (128), (0));
		this.buttonPopcorn4.ColorPressStroke = System.Drawing.Color.FromArgb((128), (64), (0));
		this.buttonPopcorn4.ContextMenuStrip = this.contextPopcorn;
		this.buttonPopcorn4.Cursor = System.Windows.Forms.Cursors.Hand;
		this.buttonPopcorn4.FadingSpeed = 40;
		this.buttonPopcorn4.FlatAppearance.BorderSize = 0;
		this.buttonPopcorn4.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.buttonPopcorn4.Font = new System.Drawing.Font("Tahoma", 6F,
System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.buttonPopcorn4.ForeColor = System.Drawing.Color.DarkBlue;
		this.buttonPopcorn4.GroupPos = RibbonMenuButton.e_groupPos.Center;
		this.buttonPopcorn4.Image = ((System.Drawing.Image)(resources.GetObject("buttonPopcorn4.Image")));
		this.buttonPopcorn4.ImageLocation = RibbonMenuButton.e_imagelocation.Left;
		this.buttonPopcorn4.ImageOffset = 8;
		this.buttonPopcorn4.ImageScale = false;
		this.buttonPopcorn4.IsPressed = false;
		this.buttonPopcorn4.KeepPress = false;
		this.buttonPopcorn4.Location = new System.Drawing.Point(278, 524);
		this.buttonPopcorn4.Margin = new System.Windows.Forms.Padding(0);
		this.buttonPopcorn4.MaxImageSize = new System.Drawing.Point(0, 0);
		this.buttonPopcorn4.MenuPos = new System.Drawing.Point(0, 0);
		this.buttonPopcorn4.Name = "buttonPopcorn4";
		this.buttonPopcorn4.Radius = 8;
		this.buttonPopcorn4.ShowBase = RibbonMenuButton.e_showbase.Yes;
		this.buttonPopcorn4.Size = new System.Drawing.Size(47, 33);
		this.buttonPopcorn4.SplitButton = RibbonMenuButton.e_splitbutton.Yes;
		this.buttonPopcorn4.SplitDistance = 47;
		this.buttonPopcorn4.TabIndex = 23;
		this.buttonPopcorn4.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		this.buttonPopcorn4.Title = "";
		this.toolTip.SetToolTip(this.buttonPopcorn4, "Popcorn commands");
		this.buttonPopcorn4.UseVisualStyleBackColor = true;
		this.buttonPopcorn4.Click += new System.EventHandler(this.buttonRemotePopcorn_Click);

		//
		// contextPopcorn
		//
		this.contextPopcorn.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
										   {
												this.dummyToolStripMenuItem1
											   });
		this.contextPopcorn.Name = "contextPopcorn";
		this.contextPopcorn.Size = new System.Drawing.Size(117, 26);
		this.contextPopcorn.Opening += new
System.ComponentModel.CancelEventHandler(this.contextPopcorn_Opening);

		//
		// dummyToolStripMenuItem1
		//
		this.dummyToolStripMenuItem1.Name = "dummyToolStripMenuItem1";
		this.dummyToolStripMenuItem1.Size = new System.Drawing.Size(116, 22);
		this.dummyToolStripMenuItem1.Text = "dummy";

		//
		// contextPicture
		//
		this.contextPicture.Font = new System.Drawing.Font("Tahoma", 8.25f,
System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.contextPicture.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
										   {
												this.menuitemPictureSave,
												this.menuitemPictureInfo,
												this.toolStripSeparator20,
												this.menuitemPictureRefresh
											   });
		this.contextPicture.Name = "contextPicture";
		this.contextPicture.Size = new System.Drawing.Size(126, 76);

		//
		// menuitemPictureSave
		//
		this.menuitemPictureSave.Name = "menuitemPictureSave";
		this.menuitemPictureSave.Size = new System.Drawing.Size(125, 22);
		this.menuitemPictureSave.Text = "Save As...";
		this.menuitemPictureSave.Click += new System.EventHandler(this.menuitemPictureSave_Click);

		//
		// menuitemPictureInfo
		//
		this.menuitemPictureInfo.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[] { this.dummyToolStripMenuItem });
		this.menuitemPictureInfo.Name = "menuitemPictureInfo";
		this.menuitemPictureInfo.Size = new System.Drawing.Size(125, 22);
		this.menuitemPictureInfo.Text = "Info";
		this.menuitemPictureInfo.DropDownOpening += new
System.EventHandler(this.menuitemPictureInfo_DropDownOpening);

		//
		// dummyToolStripMenuItem
		//
		this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
		this.dummyToolStripMenuItem.Size = new System.Drawing.Size(108, 22);
		this.dummyToolStripMenuItem.Text = "dummy";

		//
		// toolStripSeparator20
		//
		this.toolStripSeparator20.Name = "toolStripSeparator20";
		this.toolStripSeparator20.Size = new System.Drawing.Size(122, 6);

		//
		// menuitemPictureRefresh
		//
		this.menuitemPictureRefresh.Name = "menuitemPictureRefresh";
		this.menuitemPictureRefresh.Size = new System.Drawing.Size(125, 22);
		this.menuitemPictureRefresh.Text = "Refresh";
		this.menuitemPictureRefresh.Click += new System.EventHandler(this.menuitemPictureRefresh_Click);

		//
		// imageListButtons
		//
		this.imageListButtons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListButtons.ImageStream")));
		this.imageListButtons.TransparentColor = System.Drawing.Color.White;
		this.imageListButtons.Images.SetKeyName(0, "kimshuffleoff.png");
		this.imageListButtons.Images.SetKeyName(1, "kimshufflesong.png");
		this.imageListButtons.Images.SetKeyName(2, "kimshufflealbum.png");
		this.imageListButtons.Images.SetKeyName(3, "kimrepeatoffa.png");
		this.imageListButtons.Images.SetKeyName(4, "kimsonga.png");
		this.imageListButtons.Images.SetKeyName(5, "kimplaylista.png");
		this.imageListButtons.Images.SetKeyName(6, "App.ico");
		this.imageListButtons.Images.SetKeyName(7, "kimrepeatsong2.png");
		this.imageListButtons.Images.SetKeyName(8, "kimrepeatsong2a.png");

		//
		// menuStrip
		//
		this.menuStrip.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
| System.Windows.Forms.AnchorStyles.Right));
		this.menuStrip.AutoSize = false;
		this.menuStrip.BackColor = System.Drawing.Color.AliceBlue;
		this.menuStrip.Dock = System.Windows.Forms.DockStyle.None;
		this.menuStrip.Font = new System.Drawing.Font("Verdana", 9F,
System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
									  {
										   this.playerToolStripMenuItem,
										   this.menuPlaylist,
										   this.controlToolStripMenuItem,
										   this.menuTools,
										   this.helpToolStripMenuItem
									  });
		this.menuStrip.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
		this.menuStrip.Location = new System.Drawing.Point(5, 29);
		this.menuStrip.Margin = new System.Windows.Forms.Padding(5, 0, 0, 0);
		this.menuStrip.Name = "menuStrip";
		this.menuStrip.Padding = new System.Windows.Forms.Padding(0, 0, 133, 0);
		this.menuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
		this.menuStrip.Size = new System.Drawing.Size(992, 20);
		this.menuStrip.TabIndex = 0;
		this.menuStrip.Text = "menu";
		this.menuStrip.MenuDeactivate += new System.EventHandler(this.menuStrip_MenuDeactivate);
		this.menuStrip.MouseClick += new System.Windows.Forms.MouseEventHandler(this.menuStrip_MouseClick);

		//
		// playerToolStripMenuItem
		//
		this.playerToolStripMenuItem.Name = "playerToolStripMenuItem";
		this.playerToolStripMenuItem.Size = new System.Drawing.Size(58, 20);
		this.playerToolStripMenuItem.Text = "Playe&r";

		//
		// menuPlaylist
		//
		this.menuPlaylist.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[]
														  {
															   this.menuRefresh,
															   this.toolStripSeparator5,
															   this.menuLoadPlaylist,
															   this.menuSavePlaylist,
															   this.toolStripSeparator4,
															   this.menuRemoveAll,
															   this.menuRemoveSelected,
															   this.removeSelectedAlbumToolStripMenuItem,
															   this.removeSelectedArtistsToolStripMenuItem,
															   this.toolStripSeparator7,
															   this.menuRemoveAllExcept,
															   this.menuRemoveAllBefore,
															   this.menuRemoveAllAfter,
															   this.toolStripSeparator2,
															   this.menuRemoveAllLossy,
															   this.menuRemoveAllLossless,
															   this.menuRemoveAllDuplicates,
															   this.toolStripSeparator8,
															   this.menuSelectAll,
															   this.menuInvertSelection,
															   this.menuClearSelection,
															   this.toolStripSeparator16,
															   this.menuUndo
														   });
		this.menuPlaylist.Name = "menuPlaylist";
		this.menuPlaylist.Size = new System.Drawing.Size(63, 20);
		this.menuPlaylist.Text = "&Playlist";
		this.menuPlaylist.Click += new System.EventHandler(this.menuPlaylist_Click);

		//
		// menuRefresh
		//
		this.menuRefresh.Name = "menuRefresh";
		this.menuRefresh.ShortcutKeyDisplayString = "F5";
		this.menuRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
		this.menuRefresh.Size = new System.Drawing.Size(252, 22);
		this.menuRefresh.Text = "&Refresh";
		this.menuRefresh.ToolTipText = "Re-request and refresh the currently displayed playlist";
		this.menuRefresh.Click += new System.EventHandler(this.menuRefresh_Click);

		//
		// toolStripSeparator5
		//
		this.toolStripSeparator5.Name = "toolStripSeparator5";
		this.toolStripSeparator5.Size = new System.Drawing.Size(249, 6);

		//
		// menuLoadPlaylist
		//
		this.menuLoadPlaylist.Name = "menuLoadPlaylist";
		this.menuLoadPlaylist.Size = new System.Drawing.Size(252, 22);
		this.menuLoadPlaylist.Text = "&Load...";
		this.menuLoadPlaylist.ToolTipText = "Load a new playlist";
		this.menuLoadPlaylist.Click += new System.EventHandler(this.menuLoadPlaylist_Click);

		//
		// menuSavePlaylist
		//
		this.menuSavePlaylist.Name = "menuSavePlaylist";
		this.menuSavePlaylist.Size = new System.Drawing.Size(252, 22);
		this.menuSavePlaylist.Text = "&Save...";
		this.menuSavePlaylist.ToolTipText = "Save the current playlist";
		this.menuSavePlaylist.Click += new System.EventHandler(this.menuSavePlaylist_Click);

		//
		// toolStripSeparator4
		//
		this.toolStripSeparator4.Name = "toolStripSeparator4";
		this.toolStripSeparator4.Size = new System.Drawing.Size(249, 6);

		//
		// menuRemoveAll
		//
		this.menuRemoveAll.Name = "menuRemoveAll";
		this.menuRemoveAll.ShortcutKeys = ((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space)
| System.Windows.Forms.Keys.Back) | System.Windows.Forms.Keys.MButton) | System.Windows.Forms.Keys.RButton);
		this.menuRemoveAll.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAll.Text = "Remove A&ll";
		this.menuRemoveAll.ToolTipText = "Remove all songs from the current playlist";
		this.menuRemoveAll.Click += new System.EventHandler(this.menuRemoveAll_Click);

		//
		// menuRemoveSelected
		//
		this.menuRemoveSelected.Name = "menuRemoveSelected";
		this.menuRemoveSelected.ShortcutKeys = System.Windows.Forms.Keys.Delete;
		this.menuRemoveSelected.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveSelected.Text = "Remove Selecte&d Songs";
		this.menuRemoveSelected.ToolTipText = "Remove the selected song or songs from the current playlist";
		this.menuRemoveSelected.Click += new System.EventHandler(this.menuRemoveSelected_Click);

		//
		// removeSelectedAlbumToolStripMenuItem
		//
		this.removeSelectedAlbumToolStripMenuItem.Name = "removeSelectedAlbumToolStripMenuItem";
		this.removeSelectedAlbumToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
		this.removeSelectedAlbumToolStripMenuItem.Text = "Remove Selected Albums";
		this.removeSelectedAlbumToolStripMenuItem.Click += new System.EventHandler(this.contextRemoveSelectedAlbum_Click);

		//
		// removeSelectedArtistsToolStripMenuItem
		//
		this.removeSelectedArtistsToolStripMenuItem.Name = "removeSelectedArtistsToolStripMenuItem";
		this.removeSelectedArtistsToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
		this.removeSelectedArtistsToolStripMenuItem.Text = "Remove Selected Artists";
		this.removeSelectedArtistsToolStripMenuItem.Click += new System.EventHandler(this.contextRemoveSelectedArtists_Click);

		//
		// toolStripSeparator7
		//
		this.toolStripSeparator7.Name = "toolStripSeparator7";
		this.toolStripSeparator7.Size = new System.Drawing.Size(249, 6);

		//
		// menuRemoveAllExcept
		//
		this.menuRemoveAllExcept.Name = "menuRemoveAllExcept";
		this.menuRemoveAllExcept.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllExcept.Text = "Remove All &Except Selected";
		this.menuRemoveAllExcept.ToolTipText = "Remove all songs except the selected ones from the current playlist";
		this.menuRemoveAllExcept.Click += new System.EventHandler(this.menuRemoveAllExcept_Click);

		//
		// menuRemoveAllBefore
		//
		this.menuRemoveAllBefore.Name = "menuRemoveAllBefore";
		this.menuRemoveAllBefore.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllBefore.Text = "Remove All &Before Selected";
		this.menuRemoveAllBefore.ToolTipText = "Remove all songs before the first selected song in the current playlist";
		this.menuRemoveAllBefore.Click += new System.EventHandler(this.menuRemoveAllBefore_Click);

		//
		// menuRemoveAllAfter
		//
		this.menuRemoveAllAfter.Name = "menuRemoveAllAfter";
		this.menuRemoveAllAfter.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllAfter.Text = "Remove All A&fter Selected";
		this.menuRemoveAllAfter.ToolTipText = "Remove all songs after the last selected song in the current playlist";
		this.menuRemoveAllAfter.Click += new System.EventHandler(this.menuRemoveAllAfter_Click);

		//
		// toolStripSeparator2
		//
		this.toolStripSeparator2.Name = "toolStripSeparator2";
		this.toolStripSeparator2.Size = new System.Drawing.Size(249, 6);

		//
		// menuRemoveAllLossy
		//
		this.menuRemoveAllLossy.Name = "menuRemoveAllLossy";
		this.menuRemoveAllLossy.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllLossy.Text = "Remove All non-Flacs";
		this.menuRemoveAllLossy.Click += new System.EventHandler(this.menuRemoveAllLossy_Click);

		//
		// menuRemoveAllLossless
		//
		this.menuRemoveAllLossless.Name = "menuRemoveAllLossless";
		this.menuRemoveAllLossless.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllLossless.Text = "Remove All Flacs and Wavs";
		this.menuRemoveAllLossless.Click += new System.EventHandler(this.menuRemoveAllLossless_Click);

		//
		// menuRemoveAllDuplicates
		//
		this.menuRemoveAllDuplicates.Name = "menuRemoveAllDuplicates";
		this.menuRemoveAllDuplicates.Size = new System.Drawing.Size(252, 22);
		this.menuRemoveAllDuplicates.Text = "Remove All Duplicates";
		this.menuRemoveAllDuplicates.Click += new System.EventHandler(this.menuRemoveAllDuplicates_Click);

		//
		// toolStripSeparator8
		//
		this.toolStripSeparator8.Name = "toolStripSeparator8";
		this.toolStripSeparator8.Size = new System.Drawing.Size(249, 6);

		//
		// menuSelectAll
		//
		this.menuSelectAll.Name = "menuSelectAll";
		this.menuSelectAll.ShortcutKeys = (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
		this.menuSelectAll.Size = new System.Drawing.Size(252, 22);
		this.menuSelectAll.Text = "Select &All";
		this.menuSelectAll.Click += new System.EventHandler(this.menuSelectAll_Click);

		//
		// menuInvertSelection
		//
		this.menuInvertSelection.Name = "menuInvertSelection";
		this.menuInvertSelection.Size = new System.Drawing.Size(252, 22);
		this.menuInvertSelection.Text = "&Invert Selection";
		this.menuInvertSelection.Click += new System.EventHandler(this.menuInvertSelection_Click);

		//
		// menuClearSelection
		//
		this.menuClearSelection.Name = "menuClearSelection";
		this.menuClearSelection.Size = new System.Drawing.Size(252, 22);
		this.menuClearSelection.Text = "&Clear Selection";
		this.menuClearSelection.Click += new System.EventHandler(this.menuClearSelection_Click);

		//
		// toolStripSeparator16
		//
		this.toolStripSeparator16.Name = "toolStripSeparator16";
		this.toolStripSeparator16.Size = new System.Drawing.Size(249, 6);

		//
		// menuUndo
		//
		this.menuUndo.Name = "menuUndo";
		this.menuUndo.ShortcutKeys = (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z)));
		this.menuUndo.Size = new System.Drawing.Size(252, 22);
		this.menuUndo.Text = "&Undo";
		this.menuUndo.Click += new System.EventHandler(this.menuUndo_Click);

		//
		// controlToolStripMenuItem
		//
		this.controlToolStripMenuItem.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[]
															 {
																  this.menuPlay,
																  this.menuNextTrack,
																  this.menuPreviousTrack,
																  this.menuStop,
																  this.toolStripSeparator9,
																  this.menuRandomMix,
																  this.toolStripSeparator24,
																  this.tuneinURLToolStripMenuItem,
																  this.toolStripSeparator10,
																  this.menuPower
															  });
		this.controlToolStripMenuItem.Name = "controlToolStripMenuItem";
		this.controlToolStripMenuItem.Size = new System.Drawing.Size(65, 20);
		this.controlToolStripMenuItem.Text = "&Control";

		//
		// menuPlay
		//
		this.menuPlay.Name = "menuPlay";
		this.menuPlay.Size = new System.Drawing.Size(165, 22);
		this.menuPlay.Text = "&Play / Pause";
		this.menuPlay.Click += new System.EventHandler(this.buttonRemotePlay_Click);

		//
		// menuNextTrack
		//
		this.menuNextTrack.Name = "menuNextTrack";
		this.menuNextTrack.Size = new System.Drawing.Size(165, 22);
		this.menuNextTrack.Text = "&Next Track";
		this.menuNextTrack.Click += new System.EventHandler(this.buttonRemoteNext_Click);

		//
		// menuPreviousTrack
		//
		this.menuPreviousTrack.Name = "menuPreviousTrack";
		this.menuPreviousTrack.Size = new System.Drawing.Size(165, 22);
		this.menuPreviousTrack.Text = "Pre&vious Track";
		this.menuPreviousTrack.Click += new System.EventHandler(this.buttonRemotePrevious_Click);

		//
		// menuStop
		//
		this.menuStop.Name = "menuStop";
		this.menuStop.Size = new System.Drawing.Size(165, 22);
		this.menuStop.Text = "Stop";
		this.menuStop.Click += new System.EventHandler(this.buttonRemoteStop_Click);

		//
		// toolStripSeparator9
		//
		this.toolStripSeparator9.Name = "toolStripSeparator9";
		this.toolStripSeparator9.Size = new System.Drawing.Size(162, 6);

		//
		// menuRandomMix
		//
		this.menuRandomMix.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
												  {
													   this.menuRandomSong,
													   this.menuRandomAlbum,
													   this.menuRandomArtist,
													   this.menuRandomYear
												  });
		this.menuRandomMix.Name = "menuRandomMix";
		this.menuRandomMix.Size = new System.Drawing.Size(165, 22);
		this.menuRandomMix.Text = "&RandomMix";
		this.menuRandomMix.Click += new System.EventHandler(this.menuRandomMix_Click);

		//
		// menuRandomSong
		//
		this.menuRandomSong.Name = "menuRandomSong";
		this.menuRandomSong.Size = new System.Drawing.Size(112, 22);
		this.menuRandomSong.Text = "&Song";
		this.menuRandomSong.Click += new System.EventHandler(this.menuRandomSong_Click);

		//
		// menuRandomAlbum
		//
		this.menuRandomAlbum.Name = "menuRandomAlbum";
		this.menuRandomAlbum.Size = new System.Drawing.Size(112, 22);
		this.menuRandomAlbum.Text = "&Album";
		this.menuRandomAlbum.Click += new System.EventHandler(this.menuRandomAlbum_Click);

		//
		// menuRandomArtist
		//
		this.menuRandomArtist.Name = "menuRandomArtist";
		this.menuRandomArtist.Size = new System.Drawing.Size(112, 22);
		this.menuRandomArtist.Text = "A&rtist";
		this.menuRandomArtist.Click += new System.EventHandler(this.menuRandomArtist_Click);

		//
		// menuRandomYear
		//
		this.menuRandomYear.Name = "menuRandomYear";
		this.menuRandomYear.Size = new System.Drawing.Size(112, 22);
		this.menuRandomYear.Text = "&Year";
		this.menuRandomYear.Click += new System.EventHandler(this.menuRandomYear_Click);

		//
		// toolStripSeparator24
		//
		this.toolStripSeparator24.Name = "toolStripSeparator24";
		this.toolStripSeparator24.Size = new System.Drawing.Size(162, 6);

		//
		// tuneinURLToolStripMenuItem
		//
		this.tuneinURLToolStripMenuItem.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[] { this.toolStripTextBoxTuneInURL });
		this.tuneinURLToolStripMenuItem.Name = "tuneinURLToolStripMenuItem";
		this.tuneinURLToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
		this.tuneinURLToolStripMenuItem.Text = "Tune In URL";

		//
		// toolStripTextBoxTuneInURL
		//
		this.toolStripTextBoxTuneInURL.Name = "toolStripTextBoxTuneInURL";
		this.toolStripTextBoxTuneInURL.Size = new System.Drawing.Size(300, 23);
		this.toolStripTextBoxTuneInURL.ToolTipText = "Type the URL of the radio stream you want to listen to";
		this.toolStripTextBoxTuneInURL.KeyUp += new
System.Windows.Forms.KeyEventHandler(this.toolStripTextBoxTuneInURL_KeyUp);

		//
		// toolStripSeparator10
		//
		this.toolStripSeparator10.Name = "toolStripSeparator10";
		this.toolStripSeparator10.Size = new System.Drawing.Size(162, 6);

		//
		// menuPower
		//
		this.menuPower.Name = "menuPower";
		this.menuPower.Size = new System.Drawing.Size(165, 22);
		this.menuPower.Text = "Power";
		this.menuPower.Click += new System.EventHandler(this.buttonRemotePower_Click);

		//
		// menuTools
		//
		this.menuTools.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[]
														  {
															   this.menuLibrary,
															   this.menuOpenTree,
															   this.openCoverChooserToolStripMenuItem,
															   this.toolStripSeparator3,
															   this.menuBiography,
															   this.menuAlbumReview,
															   this.toolStripSeparator15,
															   this.menuTagger,
															   this.menuFolder,
															   this.toolStripSeparator6,
															   this.lookupToolStripMenuItem,
															   this.toolStripSeparator1,
															   this.menuExport,
															   this.toolStripSeparator21,
															   this.menuViewMode,
															   this.toolStripSeparator17,
															   this.menuBrowser,
															   this.menuOptions
														   });
		this.menuTools.Name = "menuTools";
		this.menuTools.Size = new System.Drawing.Size(52, 20);
		this.menuTools.Text = "&Tools";

		//
		// menuLibrary
		//
		this.menuLibrary.Name = "menuLibrary";
		this.menuLibrary.Size = new System.Drawing.Size(234, 22);
		this.menuLibrary.Text = "Open &Library";
		this.menuLibrary.ToolTipText = "Open the moose library window to select songs to play. If the currently playing song can be found in your library, it will be selected";
		this.menuLibrary.Click += new System.EventHandler(this.menuLibrary_Click);

		//
		// menuOpenTree
		//
		this.menuOpenTree.Name = "menuOpenTree";
		this.menuOpenTree.Size = new System.Drawing.Size(234, 22);
		this.menuOpenTree.Text = "Open Library T&ree";
		this.menuOpenTree.ToolTipText = "Opens the Library Tree window";
		this.menuOpenTree.Click += new System.EventHandler(this.menuOpenTree_Click);

		//
		// openCoverChooserToolStripMenuItem
		//
		this.openCoverChooserToolStripMenuItem.Name = "openCoverChooserToolStripMenuItem";
		this.openCoverChooserToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
		this.openCoverChooserToolStripMenuItem.Text = "Open &Cover Chooser";
		this.openCoverChooserToolStripMenuItem.ToolTipText = "Opens the Cover Chooser";
		this.openCoverChooserToolStripMenuItem.Click += new
System.EventHandler(this.openCoverChooserToolStripMenuItem_Click);

		//
		// toolStripSeparator3
		//
		this.toolStripSeparator3.Name = "toolStripSeparator3";
		this.toolStripSeparator3.Size = new System.Drawing.Size(231, 6);

		//
		// menuBiography
		//
		this.menuBiography.Name = "menuBiography";
		this.menuBiography.Size = new System.Drawing.Size(234, 22);
		this.menuBiography.Text = "Open Biography";
		this.menuBiography.ToolTipText = "Opens the Biography webpage generated by the Biography plugin (http://www.plugins.example/slim-plugins/)";
		this.menuBiography.Click += new System.EventHandler(this.menuBiography_Click);

		//
		// menuAlbumReview
		//
		this.menuAlbumReview.Name = "menuAlbumReview";
		this.menuAlbumReview.Size = new System.Drawing.Size(234, 22);
		this.menuAlbumReview.Text = "Open Album Review";
		this.menuAlbumReview.ToolTipText = "Opens the Album Review webpage generated by the Album Review plugin (http://www.plugins.example/slim-plugins/)";
		this.menuAlbumReview.Click += new System.EventHandler(this.menuAlbumReview_Click);

		//
		// toolStripSeparator15
		//
		this.toolStripSeparator15.Name = "toolStripSeparator15";
		this.toolStripSeparator15.Size = new System.Drawing.Size(231, 6);

		//
		// menuTagger
		//
		this.menuTagger.Name = "menuTagger";
		this.menuTagger.Size = new System.Drawing.Size(234, 22);
		this.menuTagger.Text = "Launch &Tagger";
		this.menuTagger.ToolTipText = "Launch the tagging application set up via the options window";
		this.menuTagger.Click += new System.EventHandler(this.menuTagger_Click);

		//
		// menuFolder
		//
		this.menuFolder.Name = "menuFolder";
		this.menuFolder.Size = new System.Drawing.Size(234, 22);
		this.menuFolder.Text = "Open &Folder";
		this.menuFolder.ToolTipText = "Open an explorer window pointing to the folder on your server which contains the currently playing song, or just open the root if no songs are playing";
		this.menuFolder.Click += new System.EventHandler(this.menuFolder_Click);

		//
		// toolStripSeparator6
		//
		this.toolStripSeparator6.Name = "toolStripSeparator6";
		this.toolStripSeparator6.Size = new System.Drawing.Size(231, 6);

		//
		// lookupToolStripMenuItem
		//
		this.lookupToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
															{
																 this.menuAllMusicLookup,
																 this.menuAmazonLookup,
																 this.menuGoogleLookup,
																 this.menuLastFMLookup,
																 this.menuMSNLookup,
																 this.menuWikipediaLookup,
																 this.menuYahooLookup,
																 this.menuEMusicLookup
															});
		this.lookupToolStripMenuItem.Name = "lookupToolStripMenuItem";
		this.lookupToolStripMenuItem.Size = new System.Drawing.Size(234, 22);
		this.lookupToolStripMenuItem.Text = "Lookup";

		//
		// menuAllMusicLookup
		//
		this.menuAllMusicLookup.Name = "menuAllMusicLookup";
		this.menuAllMusicLookup.Size = new System.Drawing.Size(201, 22);
		this.menuAllMusicLookup.Text = "All Musi&c Lookup";
		this.menuAllMusicLookup.Click += new System.EventHandler(this.menuAllMusicLookup_Click);

		//
		// menuAmazonLookup
		//
		this.menuAmazonLookup.Name = "menuAmazonLookup";
		this.menuAmazonLookup.Size = new System.Drawing.Size(201, 22);
		this.menuAmazonLookup.Text = "&Amazon Lookup";
		this.menuAmazonLookup.Click += new System.EventHandler(this.menuAmazonLookup_Click);

		//
		// menuGoogleLookup
		//
		this.menuGoogleLookup.Name = "menuGoogleLookup";
		this.menuGoogleLookup.Size = new System.Drawing.Size(201, 22);
		this.menuGoogleLookup.Text = "&Google Lookup";
		this.menuGoogleLookup.Click += new System.EventHandler(this.menuGoogleLookup_Click);

		//
		// menuLastFMLookup
		//
		this.menuLastFMLookup.Name = "menuLastFMLookup";
		this.menuLastFMLookup.Size = new System.Drawing.Size(201, 22);
		this.menuLastFMLookup.Text = "&LastFM Lookup";
		this.menuLastFMLookup.Click += new System.EventHandler(this.menuLastFMLookup_Click);

		//
		// menuMSNLookup
		//
		this.menuMSNLookup.Name = "menuMSNLookup";
		this.menuMSNLookup.Size = new System.Drawing.Size(201, 22);
		this.menuMSNLookup.Text = "&MSN Music Lookup";
		this.menuMSNLookup.Click += new System.EventHandler(this.menuMSNLookup_Click);

		//
		// menuWikipediaLookup
		//
		this.menuWikipediaLookup.Name = "menuWikipediaLookup";
		this.menuWikipediaLookup.Size = new System.Drawing.Size(201, 22);
		this.menuWikipediaLookup.Text = "&Wikipedia Lookup";
		this.menuWikipediaLookup.Click += new System.EventHandler(this.menuWikipediaLookup_Click);

		//
		// menuYahooLookup
		//
		this.menuYahooLookup.Name = "menuYahooLookup";
		this.menuYahooLookup.Size = new System.Drawing.Size(201, 22);
		this.menuYahooLookup.Text = "&Yahoo Music Lookup";
		this.menuYahooLookup.Click += new System.EventHandler(this.menuYahooLookup_Click);

		//
		// menuEMusicLookup
		//
		this.menuEMusicLookup.Name = "menuEMusicLookup";
		this.menuEMusicLookup.Size = new System.Drawing.Size(201, 22);
		this.menuEMusicLookup.Text = "eMusic Lookup";
		this.menuEMusicLookup.Click += new System.EventHandler(this.menuEMusicLookup_Click);

		//
		// toolStripSeparator1
		//
		this.toolStripSeparator1.Name = "toolStripSeparator1";
		this.toolStripSeparator1.Size = new System.Drawing.Size(231, 6);

		//
		// menuExport
		//
		this.menuExport.Name = "menuExport";
		this.menuExport.Size = new System.Drawing.Size(234, 22);
		this.menuExport.Text = "&Export Library...";
		this.menuExport.Click += new System.EventHandler(this.menuExport_Click);

		//
		// toolStripSeparator21
		//
		this.toolStripSeparator21.Name = "toolStripSeparator21";
		this.toolStripSeparator21.Size = new System.Drawing.Size(231, 6);

		//
		// menuViewMode
		//
		this.menuViewMode.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
												 {
													  this.menuTouchScreen,
													  this.menuFullScreen,
													  this.menuParty
												 });
		this.menuViewMode.Name = "menuViewMode";
		this.menuViewMode.Size = new System.Drawing.Size(234, 22);
		this.menuViewMode.Text = "View Mode";

		//
		// menuTouchScreen
		//
		this.menuTouchScreen.Name = "menuTouchScreen";
		this.menuTouchScreen.Size = new System.Drawing.Size(190, 22);
		this.menuTouchScreen.Text = "Touch Screen";
		this.menuTouchScreen.Click += new System.EventHandler(this.menuTouchScreen_Click);

		//
		// menuFullScreen
		//
		this.menuFullScreen.Name = "menuFullScreen";
		this.menuFullScreen.ShortcutKeys = System.Windows.Forms.Keys.F11;
		this.menuFullScreen.Size = new System.Drawing.Size(190, 22);
		this.menuFullScreen.Text = "Full Screen";
		this.menuFullScreen.Click += new System.EventHandler(this.menuFullScreen_Click);

		//
		// menuParty
		//
		this.menuParty.Name = "menuParty";
		this.menuParty.ShortcutKeys = (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) | System.Windows.Forms.Keys.P));
		this.menuParty.Size = new System.Drawing.Size(190, 22);
		this.menuParty.Text = "Party";
		this.menuParty.Click += new System.EventHandler(this.menuParty_Click);

		//
		// toolStripSeparator17
		//
		this.toolStripSeparator17.Name = "toolStripSeparator17";
		this.toolStripSeparator17.Size = new System.Drawing.Size(231, 6);

		//
		// menuBrowser
		//
		this.menuBrowser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
												{
													 this.menuBrowseMusicFolder,
													 this.toolStripSeparator18,
													 this.menuBrowsePlayerSettings,
													 this.menuBrowseServerSettings,
													 this.toolStripSeparator12,
													 this.songInfoToolStripMenuItem1,
													 this.toolStripSeparator19,
													 this.menuBrowseCLI
											   });
		this.menuBrowser.Name = "menuBrowser";
		this.menuBrowser.Size = new System.Drawing.Size(234, 22);
		this.menuBrowser.Text = "Open SlimServer &Browser";
		this.menuBrowser.ToolTipText = "Open the main slimserver page in a web browser";
		this.menuBrowser.Click += new System.EventHandler(this.menuBrowser_Click);

		//
		// menuBrowseMusicFolder
		//
		this.menuBrowseMusicFolder.Name = "menuBrowseMusicFolder";
		this.menuBrowseMusicFolder.Size = new System.Drawing.Size(202, 22);
		this.menuBrowseMusicFolder.Text = "Browse Music Folder";
		this.menuBrowseMusicFolder.Click += new System.EventHandler(this.menuBrowseMusicFolder_Click);

		//
		// toolStripSeparator18
		//
		this.toolStripSeparator18.Name = "toolStripSeparator18";
		this.toolStripSeparator18.Size = new System.Drawing.Size(199, 6);

		//
		// menuBrowsePlayerSettings
		//
		this.menuBrowsePlayerSettings.Name = "menuBrowsePlayerSettings";
		this.menuBrowsePlayerSettings.Size = new System.Drawing.Size(202, 22);
		this.menuBrowsePlayerSettings.Text = "Player Settings";
		this.menuBrowsePlayerSettings.Click += new System.EventHandler(this.menuBrowsePlayerSettings_Click);

		//
		// menuBrowseServerSettings
		//
		this.menuBrowseServerSettings.Name = "menuBrowseServerSettings";
		this.menuBrowseServerSettings.Size = new System.Drawing.Size(202, 22);
		this.menuBrowseServerSettings.Text = "Server Settings";
		this.menuBrowseServerSettings.Click += new System.EventHandler(this.menuBrowseServerSettings_Click);

		//
		// toolStripSeparator12
		//
		this.toolStripSeparator12.Name = "toolStripSeparator12";
		this.toolStripSeparator12.Size = new System.Drawing.Size(199, 6);

		//
		// songInfoToolStripMenuItem1
		//
		this.songInfoToolStripMenuItem1.Name = "songInfoToolStripMenuItem1";
		this.songInfoToolStripMenuItem1.Size = new System.Drawing.Size(202, 22);
		this.songInfoToolStripMenuItem1.Text = "Song Info";
		this.songInfoToolStripMenuItem1.Click += new System.EventHandler(this.songInfoToolStripMenuItem1_Click);

		//
		// toolStripSeparator19
		//
		this.toolStripSeparator19.Name = "toolStripSeparator19";
		this.toolStripSeparator19.Size = new System.Drawing.Size(199, 6);

		//
		// menuBrowseCLI
		//
		this.menuBrowseCLI.Name = "menuBrowseCLI";
		this.menuBrowseCLI.Size = new System.Drawing.Size(202, 22);
		this.menuBrowseCLI.Text = "CLI Docs";
		this.menuBrowseCLI.Click += new System.EventHandler(this.menuBrowseCLI_Click);

		//
		// menuOptions
		//
		this.menuOptions.Name = "menuOptions";
		this.menuOptions.Size = new System.Drawing.Size(234, 22);
		this.menuOptions.Text = "&Preferences...";
		this.menuOptions.ToolTipText = "Open the preferences window";
		this.menuOptions.Click += new System.EventHandler(this.menuOptions_Click);

		//
		// helpToolStripMenuItem
		//
		this.helpToolStripMenuItem.DropDownItems.AddRange(new
System.Windows.Forms.ToolStripItem[] { this.menuAbout });
		this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
		this.helpToolStripMenuItem.Size = new System.Drawing.Size(47, 20);
		this.helpToolStripMenuItem.Text = "&Help";

		//
		// menuAbout
		//
		this.menuAbout.Name = "menuAbout";
		this.menuAbout.Size = new System.Drawing.Size(168, 22);
		this.menuAbout.Text = "&About Moose...";
		this.menuAbout.ToolTipText = "Open the About window";
		this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);

		//
		// panelTrackDetails
		//
		this.panelTrackDetails.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
| System.Windows.Forms.AnchorStyles.Left) 
| System.Windows.Forms.AnchorStyles.Right);
		this.panelTrackDetails.BackColor = System.Drawing.Color.White;
		this.panelTrackDetails.Location = new System.Drawing.Point(299, 55);
		this.panelTrackDetails.Margin = new System.Windows.Forms.Padding(4);
		this.panelTrackDetails.Name = "panelTrackDetails";
		this.panelTrackDetails.Size = new System.Drawing.Size(686, 275);
		this.panelTrackDetails.TabIndex = 50;
		this.panelTrackDetails.Visible = false;

		//
		// panelPicture
		//
		this.panelPicture.BackColor = System.Drawing.Color.WhiteSmoke;
		this.panelPicture.ContextMenuStrip = this.contextPicture;
		this.panelPicture.Location = new System.Drawing.Point(16, 55);
		this.panelPicture.Margin = new System.Windows.Forms.Padding(4);
		this.panelPicture.Name = "panelPicture";
		this.panelPicture.Size = new System.Drawing.Size(275, 275);
		this.panelPicture.TabIndex = 51;
		this.panelPicture.Visible = false;

		//
		// contextPlaylist
		//
		this.contextPlaylist.Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point,
System.Convert.ToByte(0));
		this.contextPlaylist.Items.AddRange(new System.Windows.Forms.ToolStripItem[]
											{
												 this.contextRefresh,
												 this.toolStripSeparator11,
												 this.removeToolStripMenuItem,
												 this.selectToolStripMenuItem,
												 this.manageToolStripMenuItem,
												 this.songInfoToolStripMenuItem,
												 this.toolStripSeparator23,
												 this.contextCreateMIPPlaylist
											});
		this.contextPlaylist.Name = "contextPlaylist";
		this.contextPlaylist.Size = new System.Drawing.Size(183, 148);
		this.contextPlaylist.Opening += new System.ComponentModel.CancelEventHandler(this.contextPlaylist_Opening);

		//
		// contextRefresh
		//
		this.contextRefresh.Name = "contextRefresh";
		this.contextRefresh.ShortcutKeyDisplayString = "F5";
		this.contextRefresh.ShortcutKeys = System.Windows.Forms.Keys.F5;
		this.contextRefresh.Size = new System.Drawing.Size(182, 22);
		this.contextRefresh.Text = "&Refresh";
		this.contextRefresh.ToolTipText = "Re-request and refresh the currently displayed playlist";
		this.contextRefresh.Click += new System.EventHandler(this.menuRefresh_Click);

		//
		// toolStripSeparator11
		//
		this.toolStripSeparator11.Name = "toolStripSeparator11";
		this.toolStripSeparator11.Size = new System.Drawing.Size(179, 6);

		//
		// removeToolStripMenuItem
		//
		this.removeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
															{
																 this.contextRemoveAll,
																 this.contextRemoveSelected,
																 this.contextRemoveSelectedAlbum,
																 this.contextRemoveSelectedArtists,
																 this.toolStripSeparator13,
																 this.contextRemoveAllExcept,
																 this.contextRemoveAllBefore,
																 this.contextRemoveAllAfter,
																 this.toolStripSeparator14,
																 this.contextRemoveAllLossy,
																 this.contextRemoveAllLossless,
																 this.contextRemoveAllDuplicates
															});
		this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
		this.removeToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
		this.removeToolStripMenuItem.Text = "Remove";

		//
		// contextRemoveAll
		//
		this.contextRemoveAll.Name = "contextRemoveAll";
		this.contextRemoveAll.ShortcutKeys = ((((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Space)
| System.Windows.Forms.Keys.Back) | System.Windows.Forms.Keys.MButton) | System.Windows.Forms.Keys.RButton);
		this.contextRemoveAll.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAll.Text = "Remove A&ll";
		this.contextRemoveAll.ToolTipText = "Remove all songs from the current playlist";
		this.contextRemoveAll.Click += new System.EventHandler(this.menuRemoveAll_Click);

		//
		// contextRemoveSelected
		//
		this.contextRemoveSelected.Name = "contextRemoveSelected";
		this.contextRemoveSelected.ShortcutKeys = System.Windows.Forms.Keys.Delete;
		this.contextRemoveSelected.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveSelected.Text = "Remove Selecte&d Songs";
		this.contextRemoveSelected.ToolTipText = "Remove the selected song or songs from the current playlist";
		this.contextRemoveSelected.Click += new System.EventHandler(this.menuRemoveSelected_Click);

		//
		// contextRemoveSelectedAlbum
		//
		this.contextRemoveSelectedAlbum.Name = "contextRemoveSelectedAlbum";
		this.contextRemoveSelectedAlbum.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveSelectedAlbum.Text = "Remove Selected Albums";
		this.contextRemoveSelectedAlbum.Click += new System.EventHandler(this.contextRemoveSelectedAlbum_Click);

		//
		// contextRemoveSelectedArtists
		//
		this.contextRemoveSelectedArtists.Name = "contextRemoveSelectedArtists";
		this.contextRemoveSelectedArtists.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveSelectedArtists.Text = "Remove Selected Artists";
		this.contextRemoveSelectedArtists.Click += new System.EventHandler(this.contextRemoveSelectedArtists_Click);

		//
		// toolStripSeparator13
		//
		this.toolStripSeparator13.Name = "toolStripSeparator13";
		this.toolStripSeparator13.Size = new System.Drawing.Size(208, 6);

		//
		// contextRemoveAllExcept
		//
		this.contextRemoveAllExcept.Name = "contextRemoveAllExcept";
		this.contextRemoveAllExcept.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllExcept.Text = "Remove All &Except Selected";
		this.contextRemoveAllExcept.ToolTipText = "Remove all songs except the selected ones from the current playlist";
		this.contextRemoveAllExcept.Click += new System.EventHandler(this.menuRemoveAllExcept_Click);

		//
		// contextRemoveAllBefore
		//
		this.contextRemoveAllBefore.Name = "contextRemoveAllBefore";
		this.contextRemoveAllBefore.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllBefore.Text = "Remove All &Before Selected";
		this.contextRemoveAllBefore.ToolTipText = "Remove all songs before the first selected song in the current playlist";
		this.contextRemoveAllBefore.Click += new System.EventHandler(this.menuRemoveAllBefore_Click);

		//
		// contextRemoveAllAfter
		//
		this.contextRemoveAllAfter.Name = "contextRemoveAllAfter";
		this.contextRemoveAllAfter.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllAfter.Text = "Remove All A&fter Selected";
		this.contextRemoveAllAfter.ToolTipText = "Remove all songs after the last selected song in the current playlist";
		this.contextRemoveAllAfter.Click += new System.EventHandler(this.menuRemoveAllAfter_Click);

		//
		// toolStripSeparator14
		//
		this.toolStripSeparator14.Name = "toolStripSeparator14";
		this.toolStripSeparator14.Size = new System.Drawing.Size(208, 6);

		//
		// contextRemoveAllLossy
		//
		this.contextRemoveAllLossy.Name = "contextRemoveAllLossy";
		this.contextRemoveAllLossy.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllLossy.Text = "Remove All non-Flacs";
		this.contextRemoveAllLossy.Click += new System.EventHandler(this.menuRemoveAllLossy_Click);

		//
		// contextRemoveAllLossless
		//
		this.contextRemoveAllLossless.Name = "contextRemoveAllLossless";
		this.contextRemoveAllLossless.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllLossless.Text = "Remove All Flacs and Wavs";
		this.contextRemoveAllLossless.Click += new System.EventHandler(this.menuRemoveAllLossless_Click);

		//
		// contextRemoveAllDuplicates
		//
		this.contextRemoveAllDuplicates.Name = "contextRemoveAllDuplicates";
		this.contextRemoveAllDuplicates.Size = new System.Drawing.Size(211, 22);
		this.contextRemoveAllDuplicates.Text = "Remove All Duplicates";
		this.contextRemoveAllDuplicates.Click += new System.EventHandler(this.menuRemoveAllDuplicates_Click);

		//
		// selectToolStripMenuItem
		//
		this.selectToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
															{
																 this.contextSelectAll,
																 this.contextInvertSelection,
																 this.contextClearSelection
															});
		this.selectToolStripMenuItem.Name = "selectToolStripMenuItem";
		this.selectToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
		this.selectToolStripMenuItem.Text = "Select";

		//
		// contextSelectAll
		//
		this.contextSelectAll.Name = "contextSelectAll";
		this.contextSelectAll.ShortcutKeys = (((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
		this.contextSelectAll.Size = new System.Drawing.Size(156, 22);
		this.contextSelectAll.Text = "Select &All";
		this.contextSelectAll.Click += new System.EventHandler(this.menuSelectAll_Click);

		//
		// contextInvertSelection
		//
		this.contextInvertSelection.Name = "contextInvertSelection";
		this.contextInvertSelection.Size = new System.Drawing.Size(156, 22);
		this.contextInvertSelection.Text = "&Invert Selection";
		this.contextInvertSelection.Click += new System.EventHandler(this.menuInvertSelection_Click);

		//
		// contextClearSelection
		//
		this.contextClearSelection.Name = "contextClearSelection";
		this.contextClearSelection.Size = new System.Drawing.Size(156, 22);
		this.contextClearSelection.Text = "&Clear Selection";
		this.contextClearSelection.Click += new System.EventHandler(this.menuClearSelection_Click);

		//
		// manageToolStripMenuItem
		//
		this.manageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
															{
																 this.contextSavePlaylist,
																 this.contextLoadPlaylist
															});
		this.manageToolStripMenuItem.Name = "manageToolStripMenuItem";
		this.manageToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
		this.manageToolStripMenuItem.Text = "Manage";

		//
		// contextSavePlaylist
		//
		this.contextSavePlaylist.Name = "contextSavePlaylist";
		this.contextSavePlaylist.Size = new System.Drawing.Size(110, 22);
		this.contextSavePlaylist.Text = "&Save...";
		this.contextSavePlaylist.ToolTipText = "Save the current playlist";
		this.contextSavePlaylist.Click += new System.EventHandler(this.menuSavePlaylist_Click);

		//
		// contextLoadPlaylist
		//
		this.contextLoadPlaylist.Name = "contextLoadPlaylist";
		this.contextLoadPlaylist.Size = new System.Drawing.Size(110, 22);
		this.contextLoadPlaylist.Text = "&Load...";
		this.contextLoadPlaylist.ToolTipText = "Load a new playlist";
		this.contextLoadPlaylist.Click += new System.EventHandler(this.menuLoadPlaylist_Click);

		//
		// songInfoToolStripMenuItem
		//
		this.songInfoToolStripMenuItem.Name = "songInfoToolStripMenuItem";
		this.songInfoToolStripMenuItem.Size = new System.Drawing.Size(182, 22);
		this.songInfoToolStripMenuItem.Text = "Song Info...";
		this.songInfoToolStripMenuItem.Click += new System.EventHandler(this.songInfoToolStripMenuItem_Click);

		//
		// toolStripSeparator23
		//
		this.toolStripSeparator23.Name = "toolStripSeparator23";
		this.toolStripSeparator23.Size = new System.Drawing.Size(179, 6);

		//
		// contextCreateMIPPlaylist
		//
		this.contextCreateMIPPlaylist.Name = "contextCreateMIPPlaylist";
		this.contextCreateMIPPlaylist.Size = new System.Drawing.Size(182, 22);
		this.contextCreateMIPPlaylist.Text = "Create MusicIP Playlist";
		this.contextCreateMIPPlaylist.Click += new System.EventHandler(this.contextCreateMIPPlaylist_Click);

		//
		// splitter1
		//
		this.splitter1.Anchor = (((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
		this.splitter1.BackColor = System.Drawing.Color.LightGray;
		this.splitter1.Cursor = System.Windows.Forms.Cursors.HSplit;
		this.splitter1.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
		this.splitter1.Location = new System.Drawing.Point(5, 361);
		this.splitter1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
		this.splitter1.Name = "splitter1";
		this.splitter1.Size = new System.Drawing.Size(1230, 3);
		this.splitter1.TabIndex = 55;
		this.splitter1.DoubleClick += new System.EventHandler(this.splitter1_DoubleClick);
		this.splitter1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.splitter1_MouseMove);

		//
		// m_NotifyPopupTimer
		//
		this.m_NotifyPopupTimer.Tick += new System.EventHandler(this.m_NotifyPopupTimer_Tick);

		//
		// gvPlaylist
		//
		this.gvPlaylist.Anchor = (((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
| System.Windows.Forms.AnchorStyles.Left) 
| System.Windows.Forms.AnchorStyles.Right)));
		this.gvPlaylist.ContextMenuAllowed = true;
		this.gvPlaylist.Location = new System.Drawing.Point(16, 374);
		this.gvPlaylist.Name = "gvPlaylist";
		this.gvPlaylist.NowPlayingPlaylist = true;
		this.gvPlaylist.PInfo = null;
		this.gvPlaylist.ReorderingAllowed = true;
		this.gvPlaylist.Size = new System.Drawing.Size(969, 143);
		this.gvPlaylist.TabIndex = 0;

		//
		// saveFileDialog
		//
		this.saveFileDialog.DefaultExt = "jpg";
		this.saveFileDialog.Filter = "JPG files|*.jpg|All files|*.*";
		this.saveFileDialog.Title = "Save cover bitmap";

		//
		// awseCommerceService1
		//
		this.awseCommerceService1.Credentials = null;
		this.awseCommerceService1.Url = "http://soap.amazon.com/onca/soap?Service=AWSECommerceService";
		this.awseCommerceService1.UseDefaultCredentials = false;

		//
		// NowPlayingForm
		//
		this.AllowDrop = true;
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		this.BackColor = System.Drawing.Color.White;
		this.ClientSize = new System.Drawing.Size(1001, 570);
		this.Controls.Add(this.buttonVolDown);
		this.Controls.Add(this.buttonVolUp);
		this.Controls.Add(this.buttonShuffle);
		this.Controls.Add(this.buttonRepeat);
		this.Controls.Add(this.buttonVolume);
		this.Controls.Add(this.buttonStop3);
		this.Controls.Add(this.buttonLibrary2);
		this.Controls.Add(this.buttonPause3);
		this.Controls.Add(this.buttonPower3);
		this.Controls.Add(this.buttonPrevious3);
		this.Controls.Add(this.buttonNext3);
		this.Controls.Add(this.buttonPlay3);
		this.Controls.Add(this.splitter1);
		this.Controls.Add(this.labelMode);
		this.Controls.Add(this.buttonPopcorn4);
		this.Controls.Add(this.panelPicture);
		this.Controls.Add(this.labelStrength);
		this.Controls.Add(this.labelVolume);
		this.Controls.Add(this.panelTrackDetails);
		this.Controls.Add(this.gvPlaylist);
		this.Controls.Add(this.menuStrip);

		gp.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
		this.FormOutside = gp;
		this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		this.KeyPreview = true;
		this.Margin = new System.Windows.Forms.Padding(4);
		this.Name = "NowPlayingForm";
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.Text = "Moose";

		this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.NowPlayingForm_FormClosing);
		this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.NowPlayingForm_FormClosed);
		this.Load += new System.EventHandler(this.NowPlayingForm_Load);
		this.DragDrop += new System.Windows.Forms.DragEventHandler(this.NowPlayingForm_DragDrop);
		this.DragEnter += new System.Windows.Forms.DragEventHandler(this.NowPlayingForm_DragEnter);
		this.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.NowPlayingForm_GiveFeedback);
		this.Paint += new System.Windows.Forms.PaintEventHandler(this.NowPlayingForm_Paint);
		this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.NowPlayingForm_KeyUp);
		this.Layout += new System.Windows.Forms.LayoutEventHandler(this.NowPlayingForm_Layout);
		this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.NowPlayingForm_MouseClick);
		this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NowPlayingForm_MouseDown);
		this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.NowPlayingForm_MouseMove);
		this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.NowPlayingForm_MouseUp);
		this.Resize += new System.EventHandler(this.NowPlayingForm_Resize);

		this.Controls.SetChildIndex(this.menuStrip, 0);
		this.Controls.SetChildIndex(this.gvPlaylist, 0);
		this.Controls.SetChildIndex(this.panelTrackDetails, 0);
		this.Controls.SetChildIndex(this.labelVolume, 0);
		this.Controls.SetChildIndex(this.labelStrength, 0);
		this.Controls.SetChildIndex(this.panelPicture, 0);
		this.Controls.SetChildIndex(this.buttonPopcorn4, 0);
		this.Controls.SetChildIndex(this.labelMode, 0);
		this.Controls.SetChildIndex(this.splitter1, 0);
		this.Controls.SetChildIndex(this.buttonPlay3, 0);
		this.Controls.SetChildIndex(this.buttonNext3, 0);
		this.Controls.SetChildIndex(this.buttonPrevious3, 0);
		this.Controls.SetChildIndex(this.buttonPower3, 0);
		this.Controls.SetChildIndex(this.buttonPause3, 0);
		this.Controls.SetChildIndex(this.buttonLibrary2, 0);
		this.Controls.SetChildIndex(this.buttonStop3, 0);
		this.Controls.SetChildIndex(this.buttonVolume, 0);
		this.Controls.SetChildIndex(this.buttonRepeat, 0);
		this.Controls.SetChildIndex(this.buttonShuffle, 0);
		this.Controls.SetChildIndex(this.buttonVolUp, 0);
		this.Controls.SetChildIndex(this.buttonVolDown, 0);

		// custom moose buttons
		this.Controls.SetChildIndex(this.buttonNewClose, 0);
		this.Controls.SetChildIndex(this.buttonNewTray, 0);
		this.Controls.SetChildIndex(this.buttonNewDock, 0);
		this.Controls.SetChildIndex(this.buttonNewMiniClose, 0);
		this.Controls.SetChildIndex(this.buttonNewUndock, 0);
		this.Controls.SetChildIndex(this.buttonNewMax, 0);
		this.Controls.SetChildIndex(this.buttonNewMin, 0);
		this.Controls.SetChildIndex(this.buttonNewRestore, 0);
		this.Controls.SetChildIndex(this.buttonMoose, 0);

		((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.m_timer)).EndInit();
		this.contextLibrary.ResumeLayout(false);
		this.contextRepeat.ResumeLayout(false);
		this.contextShuffle.ResumeLayout(false);
		this.contextPopcorn.ResumeLayout(false);
		this.contextPicture.ResumeLayout(false);
		this.menuStrip.ResumeLayout(false);
		this.menuStrip.PerformLayout();
		this.contextPlaylist.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
}

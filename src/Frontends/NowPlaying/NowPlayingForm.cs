/*
 * Declares the main now-playing window as a partial class. It holds the Win32 message,
 * notification and shell constants used to talk to the operating system, the pixel spacings used
 * for layout, the registry-backed display settings, and the fields for the tray icon, hotkeys,
 * menus and playback buttons. The constructor builds the designer controls first, then turns on
 * the custom title bar and paint styles, trims the restored size by the caption and border sizes,
 * and loads the splitter ratio from the shared options. Only after that does it lay out the
 * buttons, create the tray icon and background, and subscribe to the static option-change and
 * player-change events. Dispose releases the tray icon, the component container and the GDI
 * objects the form holds.
 */
using System;
using System.Collections;      // ICollection
using System.Collections.Generic;
using System.IO.Compression;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Threading;
using System.Timers;
using System.Runtime.InteropServices;
using System.Xml.Xsl;
using System.Xml.Serialization;
using System.Web.Services;
using System.Windows.Forms.Integration;

using Moose;
using Moose.Amazon;
using RibbonStyle;

namespace Moose
{
	/// <summary>
	/// Main now playing window.
	/// </summary>
	public partial class NowPlayingForm : MooseBaseForm
	{
		#region statics
		/// <summary>
		/// Shell32 entry point; called with SHCNE_ASSOCCHANGED and SHCNF_IDLIST, it tells Explorer
		/// that file associations changed, and both item pointers are then passed as zero.
		/// </summary>
		[DllImport("shell32.dll", EntryPoint = "SHChangeNotify")]
		private static extern void SHChangeNotify(int eventID, uint flags, IntPtr item1, IntPtr item2);
		/// <summary>
		/// 0x400 is WM_USER, so this is WM_USER + 12 = 0x40C, a private message in the
		/// application-defined range that cannot collide with system messages.
		/// </summary>
		private const int WM_MOOSE_TIMECLICK = 0x400 + 12;
		/// <summary>
		/// Pixel layout constants: this one keeps the splitter at least 61 pixels above the form's
		/// bottom edge so the rows listed in the trailing note stay visible.
		/// </summary>
		private const int m_nMinSplitterDistanceFromBottomOfForm = 61;	// FILE + skip + skip + blank
		private const int m_nMinSplitterDistanceFromTopOfForm = 50;		// screen distance
		private const int m_nSpaceBetweenPictureAndTrackPanels = 10;	// screen distance
		private const int m_nSpaceBetweenPlinthAndPlaylist = 10;		// screen distance
		private const int m_nSpaceBetweenSplitterAndPlaylist = 6;		// screen distance
		private const int m_nSpaceBetweenPanelsAndClientRect = 8;		// screen distance
		private const int m_nSpaceBetweenPanelsAndMenu = 8;				// screen distance
		private const int m_nSpaceBetweenPicturePanelAndSplitter= 6;	// screen distance
		/// <summary>
		/// Height in pixels of the splitter strip, which is the Label field splitter1.
		/// </summary>
		private const int m_nSplitterHeight = 3;
		private const int m_nModeButtonMargin = 4;		// min spacing to edge of info panel, margin*2 is space between two buttongs
		private const int m_nModeButtonMinWidth = 120;
		/// <summary>
		/// Indices into the button image list, so reordering the images in that list means
		/// renumbering these constants from 0 (note) to 5 (pause).
		/// </summary>
		private const int NoteIndex = 0;		// have to match m_imageListButtons
		private const int OrangeIndex = 1;
		private const int GreenIndex = 2;
		private const int RedIndex = 3;
		private const int PlayIndex = 4;
		private const int PauseIndex = 5;
		/// <summary>
		/// Standard Win32 message identifiers for system commands, control notifications,
		/// registered hotkeys and multimedia keys.
		/// </summary>
		private const int WM_SYSCOMMAND = 0x0112;
		private const int WM_NOTIFY = 0x004E;
		private const int WM_HOTKEY = 0x0312;
		private const int WM_APPCOMMAND = 0x0319;
		/// <summary>
		/// Header control notification codes are negative offsets from HDN_FIRST, for example
		/// HDN_ENDTRACKW = -300 - 27 = -327; each A/W pair is the ANSI and Unicode form of the same
		/// notification.
		/// </summary>
		private const int HDN_FIRST = -300;
		private const int HDN_BEGINDRAG = HDN_FIRST - 10;
		private const int HDN_ENDDRAG = HDN_FIRST - 11;
		private const int HDN_ITEMCHANGEDA = HDN_FIRST - 1;
		private const int HDN_ITEMCHANGEDW = HDN_FIRST - 21;
		private const int HDN_ENDTRACKA = HDN_FIRST - 7;
		private const int HDN_ENDTRACKW = HDN_FIRST - 27;
		/// <summary>
		/// Command identifiers carried in the high word of a WM_APPCOMMAND lParam, sent by keyboard
		/// media keys and similar devices.
		/// </summary>
		private const int APPCOMMAND_VOLUME_MUTE = 8;
		private const int APPCOMMAND_VOLUME_DOWN = 9;
		private const int APPCOMMAND_VOLUME_UP = 10;
		private const int APPCOMMAND_MEDIA_NEXTTRACK = 11;
		private const int APPCOMMAND_MEDIA_PREVIOUSTRACK = 12;
		private const int APPCOMMAND_MEDIA_STOP = 13;
		private const int APPCOMMAND_MEDIA_PLAY_PAUSE = 14;
		private const int APPCOMMAND_BASS_DOWN = 19;
		private const int APPCOMMAND_BASS_BOOST = 20;
		private const int APPCOMMAND_BASS_UP = 21;
		private const int APPCOMMAND_TREBLE_DOWN = 22;
		private const int APPCOMMAND_TREBLE_UP = 23;
		/// <summary>
		/// Device flags in the top four bits of that high word; masking with FAPPCOMMAND_MASK
		/// (0xF000) leaves the source (mouse 0x8000, OEM 0x1000, key 0), and clearing those bits
		/// leaves the command number.
		/// </summary>
		private const int FAPPCOMMAND_MOUSE = 0x8000;
		private const int FAPPCOMMAND_KEY = 0;
		private const int FAPPCOMMAND_OEM = 0x1000;
		private const int FAPPCOMMAND_MASK = 0xF000;
		/// <summary>
		/// Shell event and flag passed to SHChangeNotify to announce a file association change.
		/// </summary>
		private const int SHCNE_ASSOCCHANGED = 0x08000000;
		private const uint SHCNF_IDLIST = 0;
		public event DelegatePlayDroppedItem PlayDroppedItem;
		public event DelegateAddDroppedItem AddDroppedItem;
		public event NowPlayingEventHandler FireEvent;
		// getter/setter for MooseHWnd
		public IntPtr MooseHWnd
		{
			get { return m_MooseHWnd; }
			set { m_MooseHWnd = value; }
		}
		// getter/setter for PlayerInfo
		public PlayerInfo PlayerInfo
		{
			get { return m_PlayerInfo; }
			set { m_PlayerInfo = value; }
		}
        // getter/setter for ServerInfo
        public ServerInfo ServerInfo
        {
            get { return m_ServerInfo; }
            set { m_ServerInfo = value; }
        }
		#endregion statics

		#region fields
		/// <summary>
		/// Starts as a zero handle until a caller sets MooseHWnd.
		/// </summary>
		private IntPtr m_MooseHWnd = new System.IntPtr(0);
		/// <summary>
		/// Both info objects exist from construction, so the PlayerInfo and ServerInfo getters do
		/// not return null unless a caller assigns null.
		/// </summary>
		private PlayerInfo m_PlayerInfo = new PlayerInfo();
        private ServerInfo m_ServerInfo = new ServerInfo();

		private System.Timers.Timer m_timer;
		private System.Drawing.Color m_positionColour = Color.FromArgb(227,189,80);
		private System.Drawing.Pen m_penRect;
		private Image m_imgCover;
		/// <summary>
		/// Image loader created with the form; the cover it produces is kept in m_imgCover.
		/// </summary>
		private GetImage m_imageGetter = new GetImage();
		private FontFamily m_fontFamily;
		private FontFamily m_fontFamilyLabel;
        /// <summary>
        /// Gradient data for the position display: a ColorBlend needs the colour and position
        /// arrays to have the same length, with positions running from 0.0 at the start to 1.0 at
        /// the end.
        /// </summary>
        private Color[] m_positionColourArray;
        private float[] m_positionArray;
        private ColorBlend m_positionBlend;
        /// <summary>
        /// Empty rather than null, so string comparisons against the playing cover path and track
        /// work before any cover has been shown.
        /// </summary>
        private string m_sPlayingCoverPath = "";
        private string m_sPlayingCoverTrack = "";
        private StringFormat m_drawFormat;

        /// <summary>
        /// Default of 3 is replaced in the constructor by the ratio stored in MooseForm.Options.
        /// </summary>
        private double m_dSplitterRatio = 3;
		// regsitry settings
		private bool m_bToastInsteadOfTooltips = true;
		private bool m_bDisplayCoverArt = true;
		private bool m_bAutoDisplayCoverArt = true;
		private bool m_bCoverArtAmazon = true;
		private bool m_bAutoSizeInfo = true;
		private bool m_bAutoSizeInfoHeight = true;
		private bool m_bAutoSizePlaylist = true;
		private bool m_bPercentRatings = false;
		/// <summary>
		/// Font names and point sizes for the info, label and playlist text; the FontFamily fields
		/// above hold the created families and are disposed with the form.
		/// </summary>
		private string m_sFontInfo = "Arial";
		private float m_nFontInfoSize = 22;
		private float m_nFontLabelSize = 13;
 		private int m_nRenderQualityNP = 100;
		private int m_nRenderQualityCA = 100;
		private float m_fFontPlaylistSize = 14f;
		private string m_sFontPlaylist = "Arial";
		private string m_sFontLabel = "Arial";
		private bool m_bDrawButtonPlinth = true;
		/// <summary>
		/// Mode button colours given as ARGB; the unpowered colour has alpha 64 of 255, so it is
		/// drawn about a quarter opaque over the background.
		/// </summary>
		private Color m_colModeButtonPlaying = System.Drawing.Color.FromArgb(255, 0xC0, 0xFF, 0xC0);
		private Color m_colModeButtonStopped = Color.Tomato;
		private Color m_colModeButtonPaused = Color.Tomato;
		private Color m_colModeButtonScanning = System.Drawing.Color.FromArgb(255, 0xDE, 0x93, 0xDE);
		private Color m_colModeButtonBriefly = System.Drawing.Color.FromArgb(255, 0xC0, 0xC0, 0xFF);
		private Color m_colModeUnpowered = System.Drawing.Color.FromArgb(64, 0x95, 0xC2, 0xE1);
		private RibbonMenuButton labelMode;
		private RibbonMenuButton labelVolume;
		private RibbonMenuButton labelStrength;
		private bool m_bLargeModeButton = true;
		private bool m_bPartyMode;
		// end of registry settings
		
		private bool m_bLastTimePowerWasOff = true;
		/// <summary>
		/// Pixel margin kept around the splitter.
		/// </summary>
		private int m_splitterMargin = 8;
		private string m_toolTipTag = "";
		private bool m_bAlwaysShowTrayIcon = true;		
		private Point m_MousePosWhenOverTrayIcon = new Point(0,0);
		private string m_sColumnHeaderSizes = "";
		private string m_sAmazonSoapURL = "";
		private string m_sPlaylistBuildProgress = "";
		private ImageList imageListView;
		private ToolTip toolTip;
        private IContainer components;
		/// <summary>
		/// Two sets of seven hotkeys covering play, stop, next, previous, mute, volume up and
		/// volume down: one set for global keyboard shortcuts, one set for media keys; the
		/// m_bGlobalHotkeys, m_bMediaKeys and m_bMediaKeysVolume flags and the matching tray menu
		/// items sit alongside them.
		/// </summary>
		private CodeProject.SystemHotkey.SystemHotkey
		systemHotkeyPlay,
		systemHotkeyStop,
		systemHotkeyNext,
		systemHotkeyPrevious,
		systemHotkeyMute,
		systemHotkeyVolUp,
		systemHotkeyVolDown,
		MediaKeyPlay,
		MediaKeyStop,
		MediaKeyNext,
		MediaKeyPrevious,
		MediaKeyMute,
		MediaKeyVolUp,
		MediaKeyVolDown;
        private NotifyIcon m_notifyicon;
		private ContextMenu m_menuTray;
		private MenuItem m_menuTrayPlay;
		private MenuItem m_menuTrayPause;
		private MenuItem m_menuTrayStop;
		private MenuItem m_menuTrayPower;
		private MenuItem m_menuHotKeys;
		private MenuItem m_menuMediaKeys;
		private MenuItem m_menuMediaKeysVolume;
		private MenuItem m_menuTrayIconPause;
		private MenuItem m_menuStartMinimized;
		/// <summary>
		/// Timer and flags for tray icon clicks; m_trayClickFired and m_trayClickTimerFired record
		/// whether the click and the timer have each happened.
		/// </summary>
		private System.Timers.Timer m_trayClickTimer;
		private bool m_trayClickFired = false;
		private bool m_trayClickTimerFired = false;
		private bool m_bTrayMenuOpen = false;
		private bool m_bMinimiseToTrayOnStartup = false;
		private bool m_bTrayIconPause;
		private bool m_bStartMinimized;
		private bool m_bGlobalHotkeys = false;
		private bool m_bMediaKeys = false;
		private bool m_bMediaKeysVolume = false;
		private Point m_pntOldLibraryPos;
		private Size m_sizeOldLibrarySize;
		private bool m_bEmbedLibrary = false;
		private bool m_bEmbeddedLibraryHidden = true;
		/// <summary>
		/// Library window reference, null until a library form is assigned; it is public so other
		/// code can reach it directly.
		/// </summary>
		public LibraryForm m_frmLib = null;
		private PlaylistControl gvPlaylist;
		private bool m_bPlaylistSimple = false;
		private bool m_bDisableScreensavers = false;
		private bool m_bShowingBriefly;
		private bool m_bSplitterMinimised;
		private bool m_bTouchScreenMode;
		private bool m_bValueChangedByServer;
		public string m_sImageSource = "";
		/// <summary>
		/// Volume is held as a number, starting at 50 before any value is known from the player.
		/// </summary>
		private int m_nLastKnownVolume = 50;
        private StringFormat m_lvPlaylistStringFormat;
		public DelegateOpenFile m_DelegateOpenFile;
        private System.Windows.Forms.MenuStrip menuStrip;
        private ToolStripMenuItem menuTools;
        private ToolStripMenuItem menuLibrary;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem menuBrowser;
        private ToolStripMenuItem menuTagger;
        private ToolStripMenuItem menuFolder;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menuOptions;
        private ToolStripMenuItem menuPlaylist;
        private ToolStripMenuItem menuRefresh;
        private ToolStripSeparator toolStripSeparator5;
        private ToolStripMenuItem menuLoadPlaylist;
        private ToolStripMenuItem menuSavePlaylist;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem menuAbout;
		private Panel panelTrackDetails;
		private Panel panelPicture;
		private ImageList imageListButtons;
        private ToolStripSeparator toolStripSeparator6;
        private ToolStripMenuItem menuRemoveAll;
        private ToolStripMenuItem menuRemoveSelected;
        private ToolStripMenuItem menuRemoveAllExcept;
        private ToolStripMenuItem menuRemoveAllBefore;
        private ToolStripMenuItem menuRemoveAllAfter;
        private ToolStripSeparator toolStripSeparator7;
        private ToolStripSeparator toolStripSeparator8;
        private ToolStripMenuItem menuSelectAll;
        private ToolStripMenuItem menuInvertSelection;
        private ToolStripMenuItem menuClearSelection;
        private ToolStripMenuItem controlToolStripMenuItem;
        private ToolStripMenuItem menuRandomMix;
        private ToolStripMenuItem menuRandomSong;
        private ToolStripMenuItem menuRandomAlbum;
        private ToolStripMenuItem menuRandomArtist;
        private ToolStripMenuItem menuRandomYear;
        private ToolStripMenuItem menuPlay;
        private ToolStripMenuItem menuNextTrack;
        private ToolStripMenuItem menuPreviousTrack;
        private ToolStripMenuItem menuStop;
        private ToolStripSeparator toolStripSeparator9;
        private ToolStripSeparator toolStripSeparator10;
        private ToolStripMenuItem menuPower;
        private ToolStripMenuItem playerToolStripMenuItem;
        private ToolStripMenuItem openCoverChooserToolStripMenuItem;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem menuRemoveAllLossless;
        private ToolStripMenuItem menuRemoveAllDuplicates;
        private ToolStripMenuItem menuRemoveAllLossy;
        private ContextMenuStrip contextPlaylist;
        private ToolStripMenuItem contextRefresh;
        private ToolStripSeparator toolStripSeparator11;
        private ToolStripMenuItem removeToolStripMenuItem;
        private ToolStripMenuItem contextRemoveAll;
        private ToolStripMenuItem contextRemoveSelected;
        private ToolStripSeparator toolStripSeparator13;
        private ToolStripMenuItem contextRemoveAllExcept;
        private ToolStripMenuItem contextRemoveAllBefore;
        private ToolStripMenuItem contextRemoveAllAfter;
        private ToolStripSeparator toolStripSeparator14;
        private ToolStripMenuItem contextRemoveAllLossy;
        private ToolStripMenuItem contextRemoveAllLossless;
        private ToolStripMenuItem contextRemoveAllDuplicates;
        private ToolStripMenuItem selectToolStripMenuItem;
        private ToolStripMenuItem contextSelectAll;
        private ToolStripMenuItem contextInvertSelection;
        private ToolStripMenuItem contextClearSelection;
        private ToolStripMenuItem manageToolStripMenuItem;
        private ToolStripMenuItem contextSavePlaylist;
        private ToolStripMenuItem contextLoadPlaylist;
        private Label splitter1;
        private ToolStripMenuItem menuOpenTree;
        private ContextMenuStrip contextLibrary;
        private ToolStripMenuItem menuOpenLibraryList;
        private ToolStripMenuItem menuOpenLibraryTree;
        private ToolStripMenuItem menuOpenLibraryCovers;
        private ToolStripMenuItem menuBiography;
        private ToolStripMenuItem menuAlbumReview;
        private ToolStripSeparator toolStripSeparator15;
        private ToolStripSeparator toolStripSeparator16;
        private ToolStripMenuItem menuUndo;
        private ToolStripSeparator toolStripSeparator17;
        private ToolStripMenuItem menuExport;
        private ToolStripMenuItem menuBrowseMusicFolder;
        private ToolStripMenuItem menuBrowsePlayerSettings;
        private ToolStripMenuItem menuBrowseServerSettings;
        private ToolStripMenuItem menuBrowseCLI;
        private ToolStripSeparator toolStripSeparator18;
        private ToolStripSeparator toolStripSeparator12;
        private System.Windows.Forms.Timer m_NotifyPopupTimer;
        private ToolStripMenuItem songInfoToolStripMenuItem;
        private ToolStripMenuItem songInfoToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator19;
        private ContextMenuStrip contextPicture;
        private ToolStripMenuItem menuitemPictureSave;
        private ToolStripMenuItem menuitemPictureInfo;
        private ToolStripSeparator toolStripSeparator20;
        private ToolStripMenuItem menuitemPictureRefresh;
        private SaveFileDialog saveFileDialog;
        private ToolStripMenuItem dummyToolStripMenuItem;
        private ToolStripMenuItem menuViewMode;
        private ToolStripMenuItem menuTouchScreen;
        private ToolStripMenuItem menuFullScreen;
        private ToolStripMenuItem menuParty;
        private ToolStripSeparator toolStripSeparator21;
        private RibbonMenuButton buttonPlay3;
        private RibbonMenuButton buttonPrevious3;
        private RibbonMenuButton buttonNext3;
        private RibbonMenuButton buttonPower3;
        private RibbonMenuButton buttonPause3;
        private RibbonMenuButton buttonLibrary2;
        private RibbonMenuButton buttonStop3;
        private VolumeSlider buttonVolume;
        private ToolStripSeparator toolStripSeparator22;
        private int m_nVolumeValue;
        private ToolStripMenuItem menuLibrarySimilarAlbums;
        private ToolStripMenuItem dummyItemToolStripMenuItem;
        private ToolStripMenuItem contextRemoveSelectedAlbum;
        private ToolStripMenuItem removeSelectedAlbumToolStripMenuItem;
        private ToolStripMenuItem contextRemoveSelectedArtists;
        private ToolStripMenuItem removeSelectedArtistsToolStripMenuItem;
        private RibbonMenuButton buttonRepeat;
        private RibbonMenuButton buttonShuffle;
        private ImageList imageListTransp;
        private RibbonMenuButton buttonVolUp;
        private ToolStripSeparator toolStripSeparator23;
        private ToolStripMenuItem contextCreateMIPPlaylist;
        private AWSECommerceService awseCommerceService1;
        private bool m_bDisableButtonsDependingOnFormHeight = false;
        private ToolStripMenuItem lookupToolStripMenuItem;
        private ToolStripMenuItem menuAmazonLookup;
        private ToolStripMenuItem menuYahooLookup;
        private ToolStripMenuItem menuMSNLookup;
        private ToolStripMenuItem menuWikipediaLookup;
        private ToolStripMenuItem menuAllMusicLookup;
        private ToolStripMenuItem menuGoogleLookup;
        private ToolStripMenuItem menuLastFMLookup;
        private ToolStripMenuItem menuEMusicLookup;
        private ContextMenuStrip contextShuffle;
        private ToolStripMenuItem menuShuffleOff;
        private ContextMenuStrip contextRepeat;
        private ToolStripMenuItem menuShuffleSongs;
        private ToolStripMenuItem menuShuffleAlbums;
        private ToolStripMenuItem menuRepeatOff;
        private ToolStripMenuItem menuRepeatSong;
        private ToolStripMenuItem menuRepeatAll;
        private RibbonMenuButton buttonPopcorn4;
        private ContextMenuStrip contextPopcorn;
        private ToolStripMenuItem dummyToolStripMenuItem1;
        private ToolStripSeparator toolStripSeparator24;
        private ToolStripMenuItem tuneinURLToolStripMenuItem;
        private ToolStripTextBox toolStripTextBoxTuneInURL;
        private RibbonMenuButton buttonVolDown;
        private bool m_bLastRefreshPlayingInfoHadCover;
        private string m_sImageURL = "";
		#endregion fields

		#region properties
		/// <summary>
		/// Read-only; the form keeps ownership of this image and disposes it in Dispose, so the
		/// returned Image is unusable after the form is disposed.
		/// </summary>
		public Image ImgCover
		{
			get { return m_imgCover; }
		}
		public bool PercentRatings
		{
			get { return m_bPercentRatings; }
			set { m_bPercentRatings = value; }
		}
		/// <summary>
		/// Cover path, cover track and image URL are plain pass-through properties over string
		/// fields that start empty.
		/// </summary>
		public string PlayingCoverPath
		{
			get { return m_sPlayingCoverPath; }
			set { m_sPlayingCoverPath = value; }
		}
		public string PlayingCoverTrack
		{
			get { return m_sPlayingCoverTrack; }
			set { m_sPlayingCoverTrack = value; }
		}
		public string ImageURL
		{
			get { return m_sImageURL; }
			set { m_sImageURL = value; }
		}
		#endregion properties

		#region points and sizes
		/// <summary>
		/// Width and height of -8 each.
		/// </summary>
		private Size TrackInfoRectMargin = new Size(-8,-8);
		/// <summary>
		/// Top of the panels in pixels, measured from the top of the client area.
		/// </summary>
		private int m_panelsTop = 64;

		#endregion points and sizes

		#region constructor

		/// <summary>
		/// Constructor for NowPlayingForm
		/// </summary>
		public NowPlayingForm()
		{
			// Designer setup runs before anything else here, because the size adjustments and the
			// later layout and tray calls work on the form and controls it creates.
			InitializeComponent();
			// Extra initialisation runs only when not under Mono; at present that path just writes
			// to the console.
			if (!MooseForm.Mono)
			{
                System.Console.WriteLine("not running under mono");
				InitializeComponentNonMono();
			}
			// Base-class flags that switch to the form's own title bar and have it drawn by the
			// form.
			CustomTitleBar = true;
			DrawCustomTitleBar = true;
			// Windows Forms enforces this floor, so any later size change, including the trims
			// below, cannot make the form smaller than 450 by 350.
			this.MinimumSize = new Size(450,350);
			SetStyle(ControlStyles.ResizeRedraw, true); // Needed to redraw window border on activate/deactivate under win7
			// Painting happens only in WM_PAINT and goes through an off-screen buffer, which
			// avoids flicker from separate background erases.
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Makes OnNotifyMessage receive each window message as a notification.
			SetStyle(ControlStyles.EnableNotifyMessage, true);
			// Get form state registry handler
			m_formState = new FormState(this,"Software\\Moose");
			// The restored size is reduced by the caption height and 3D border size so the client
			// area stays the same with the custom title bar; each subtraction runs only when the
			// dimension is larger, for example a height of 400 with a 23-pixel caption becomes
			// 377.
			if (Height > SystemInformation.CaptionHeight)Height -= SystemInformation.CaptionHeight;
			if (Height > SystemInformation.Border3DSize.Height)Height -= SystemInformation.Border3DSize.Height;
			if (Width > SystemInformation.Border3DSize.Width)Width -= SystemInformation.Border3DSize.Width;
			// splitter
			m_dSplitterRatio = MooseForm.Options.SplitterRatio;


			// Button layout, tray icon and background setup come after the size and splitter ratio
			// are final.
			SortOutButtonsOnResize();
			TrayIcon_Initialise();
			MooseBaseForm.m_GraphicsUtils.InitComplexBackground();
			// Subscriptions are made through the types themselves, so these are static events: the
			// handlers stay registered whatever options or player instance raises them.
			MooseOptions.OptionsChangedGUI += new OptionsChangedGUIEventHandler(OptionsChangedGUI);
			Moose.PlayerInfo.PlayerInfoChanged += new Moose.PlayerInfoChangedEventHandler(PlayerInfoChanged);
		}
		#endregion constructor

		#region InitializeComponent

		/// <summary>
		/// Public hook for extra setup when not running under Mono; currently it only writes one
		/// line to the console.
		/// </summary>
		public void InitializeComponentNonMono()
		{
			System.Console.WriteLine("InitializeComponentNonMono");
		}

		#endregion InitializeComponent

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed objects are released only on an explicit Dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				// Tray icon is torn down first so it stops showing in the notification area before
				// the rest of the form goes.
				TrayIcon_Dispose();
				if (components != null) 
				{
					// The component container disposes the designer-created components registered
					// in it.
					components.Dispose();
				}
				// Each GDI object is checked for null because any of them may not have been
				// created yet when the form is disposed.
				if (m_penRect != null)
				{
					m_penRect.Dispose();
				}
				if (m_drawFormat != null)
				{
					m_drawFormat.Dispose();
				}
				if (m_fontFamily != null)
				{
					m_fontFamily.Dispose();
				}
				if (m_fontFamilyLabel != null)
				{
					m_fontFamilyLabel.Dispose();
				}
				// The cover image is owned by the form, which is why ImgCover has no setter.
				if (m_imgCover != null)
				{
					m_imgCover.Dispose();
				}
				if (m_lvPlaylistStringFormat != null)
					m_lvPlaylistStringFormat.Dispose();
			}
			// Base disposal runs last, after this form's own resources, whatever the value of
			// disposing.
			base.Dispose( disposing );
		}
	}
}

/*
 * Holds the state of the options window: a static change event, the WinForms controls of its tabs,
 * and the backing fields for its settings, a few of them with start values. The constructor builds
 * the controls. It adds the extra wiring in InitializeComponentNonMono only when MooseForm.Mono is
 * false. It then calls SetDefaults, fixes a minimum window size and stores the main form last.
 * SetDefaultColours puts the now playing, playlist, seek bar and frame colours, and the outline
 * width and opacity numbers, back to fixed values. Public fields let other classes read and write
 * settings directly; private ones are reached only from inside the class.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;


namespace Moose
{
    public partial class MooseOptions : MooseBaseForm
    {
        #region Events

        /// <summary>
        /// The event is static, so one list of handlers is shared by all MooseOptions instances. A
        /// handler stays subscribed, and its target stays reachable through the event, until it is
        /// removed with -=, even after the window that added it is gone.
        /// </summary>
        public static event OptionsChangedGUIEventHandler OptionsChangedGUIEvent;

        #endregion // Events

        #region Properties

        #endregion // Properties

        #region Controls

        /// <summary>
        /// One field per control of the options window. None is assigned in this file;
        /// InitializeComponentNonMono uses errorProvider and listPlayers only after the constructor
        /// has called InitializeComponent.
        /// </summary>
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxLibraryPath;

        private System.Windows.Forms.TextBox textBoxServer;
        private RibbonStyle.RibbonMenuButton buttonOk;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox textBoxCopy;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox textBoxUserName;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TextBox textBoxDB;
        private System.Windows.Forms.Button buttonRescanDB;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TextBox textBoxTagger;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label2;

        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.TextBox textBoxTelnetIP;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.TextBox textBoxThumbnailCache;
        private System.Windows.Forms.TextBox textBoxAlbumSize;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox comboBoxEnterKey;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.GroupBox groupBox2;
        /// <summary>
        /// Three radio buttons for the scan source; the m_eScanMethod field below starts at
        /// ScanMethod.SQLite.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonFolders;
        private System.Windows.Forms.RadioButton radioButtonSQLite;
        private System.Windows.Forms.RadioButton radioButtonMySql;
        private System.Windows.Forms.TextBox textBoxMySqlUser;
        private System.Windows.Forms.TextBox textBoxMySqlPassword;
        private System.Windows.Forms.TextBox textBoxMySqlDBName;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.CheckBox checkCopyBeforeScan;
        private System.Windows.Forms.OpenFileDialog browseSQLite;
        private System.Windows.Forms.FolderBrowserDialog browseFolders;
        private System.Windows.Forms.Button buttonBrowseSQLite;
        private System.Windows.Forms.Button buttonBrowseFolders;
        private System.Windows.Forms.CheckBox checkAddSeperately;
        /// <summary>
        /// Its RightToLeft is set to true only in InitializeComponentNonMono, so under Mono it
        /// keeps whatever InitializeComponent gave it.
        /// </summary>
        private ErrorProvider2 errorProvider;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabCache;
        private System.Windows.Forms.TabPage tabLibrary;
        private System.Windows.Forms.TabPage tabMisc;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.RadioButton radioButtonPlayer1;
        private System.Windows.Forms.ComboBox comboBoxPlayer1;
        private System.Windows.Forms.RadioButton radioButtonPlayer2;
        private System.Windows.Forms.ComboBox comboBoxPlayer2;
        private System.Windows.Forms.TextBox textBoxPassword;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TabPage tabNowPlaying;
        private System.Windows.Forms.TabPage tabPlayers;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.GroupBox groupBox4;
        /// <summary>
        /// ItemSelectionChanged is hooked to listPlayers_ItemSelectionChanged only when not running
        /// under Mono, so under Mono that handler never runs for this list.
        /// </summary>
        private System.Windows.Forms.ListView listPlayers;
        private System.Windows.Forms.ColumnHeader columnID;
        private System.Windows.Forms.ColumnHeader columnName;
        private System.Windows.Forms.ColumnHeader columnIP;
        private System.Windows.Forms.ColumnHeader columnModel;
        private System.Windows.Forms.ColumnHeader columnConnected;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.CheckBox checkHotKeys;
        private System.Windows.Forms.CheckBox checkMediaKeys;
        private System.Windows.Forms.CheckBox checkStartMinimized;
        private System.Windows.Forms.CheckBox checkIconPause;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.GroupBox groupBox9;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.TrackBar trackFadeIn;
        private System.Windows.Forms.TrackBar trackTransparency;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.ComboBox comboToastDisplay;
        private System.Windows.Forms.TrackBar trackFadeOut;
        private System.Windows.Forms.TrackBar trackHold;
        private System.Windows.Forms.Label label25;
        private System.Windows.Forms.TabPage tabTray;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Label label26;
        private System.Windows.Forms.ComboBox comboAmazon;
        private System.Windows.Forms.CheckBox checkSimplifyGenres;
        private System.Windows.Forms.CheckBox checkCoverArt;
        private System.Windows.Forms.CheckBox checkCoverArtAmazon;
        private System.Windows.Forms.GroupBox groupBox10;
        private System.Windows.Forms.OpenFileDialog browseBitmaps;
        private System.Windows.Forms.TextBox textBoxMySqlPort;
        private System.Windows.Forms.Label label27;
        private System.Windows.Forms.GroupBox groupBox12;
        private System.Windows.Forms.FontDialog fontDialog1;
        private System.Windows.Forms.GroupBox groupBox14;
        private System.Windows.Forms.CheckBox checkAdvanced;
        private System.Windows.Forms.Label label28;
        private System.Windows.Forms.TextBox textPlaylistRequestChunks;
        private System.Windows.Forms.Label label29;
        private System.Windows.Forms.ComboBox comboColourSort;
        private System.Windows.Forms.Button buttonCacheAllThumbnails;
        private System.Windows.Forms.CheckBox checkUpdateThumbnailCache;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckBox checkMultipass;
        private System.Windows.Forms.CheckBox checkUndoEnabled;
        private System.Windows.Forms.CheckBox checkLogging;
        private System.Windows.Forms.GroupBox groupBox17;
        private System.Windows.Forms.GroupBox groupBox16;
        private System.Windows.Forms.GroupBox groupBox15;
        private System.Windows.Forms.Button buttonOpenLog;
        private System.Windows.Forms.Button buttonWipeLog;
        private System.Windows.Forms.CheckBox checkFastScan;
        private System.Windows.Forms.ColumnHeader columnSynced;
        private System.Windows.Forms.ContextMenuStrip menuPlayers;
        private System.Windows.Forms.ToolStripMenuItem menuRefreshPlayers;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem menuUnsyncPlayer;
        private System.Windows.Forms.ToolStripMenuItem menuSyncPlayer;
        private System.Windows.Forms.Button buttonRemoveSynced;
        private System.Windows.Forms.Button buttonAddSynced;
        private System.Windows.Forms.GroupBox groupBox18;
        private System.Windows.Forms.Button buttonControlThisPlayer;
        private System.Windows.Forms.ToolStripMenuItem controlThisPlayerToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.TabPage tabFonts;
        private System.Windows.Forms.Button buttonFontPlaylist;
        private System.Windows.Forms.Button buttonFontLabel;
        private System.Windows.Forms.Label label31;
        private System.Windows.Forms.Label labelInfoFontName;
        private System.Windows.Forms.Button buttonInfoFont;
        private System.Windows.Forms.GroupBox groupBox13;
        private System.Windows.Forms.Button buttonPlaylistFont;
        private System.Windows.Forms.Button buttonLabelFont;
        private System.Windows.Forms.Label label32;
        private System.Windows.Forms.CheckBox checkDrawWithOutline;
        private System.Windows.Forms.Label label34;
        private System.Windows.Forms.Label label33;
        private System.Windows.Forms.Label labelLabelFontName;
        private System.Windows.Forms.Label labelPlaylistFontName;
        private System.Windows.Forms.CheckBox checkAutoSizeInfo;
        private System.Windows.Forms.GroupBox groupBox19;
        private System.Windows.Forms.CheckBox checkAutoSizePlaylist;
        private System.Windows.Forms.CheckBox checkOutOfDateWarnings;
        private System.Windows.Forms.ColorDialog colorDialog1;
        private System.Windows.Forms.CheckBox checkMediaKeysVolume;
        private System.Windows.Forms.CheckBox checkAutoSizeHeight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.CheckBox checkNetworkSink;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.Label label35;
        private System.Windows.Forms.TrackBar trackFadeStep;
        private System.Windows.Forms.Label label36;
        private System.Windows.Forms.ComboBox comboBoxInitialFocus;
        private System.Windows.Forms.GroupBox groupBox21;
        private System.Windows.Forms.CheckBox checkShowTooltips;
        private System.Windows.Forms.Label label37;
        private System.Windows.Forms.CheckBox checkUnbindDB;
        private System.Windows.Forms.TextBox textBoxSqueezeSlave;
        private System.Windows.Forms.Label label38;
        private System.Windows.Forms.Label label39;
        private System.Windows.Forms.TextBox textBoxSqueezeSlaveArgs;
        private System.Windows.Forms.Button buttonPlaylistBackColour1;
        private System.Windows.Forms.Button buttonPlaylistForeColour;
        private System.Windows.Forms.Button buttonPlaylistBackColour2;
        private System.Windows.Forms.Button buttonNowPlayingOutlineColour;
        private System.Windows.Forms.Button buttonNowPlayingFillColour2;
        private System.Windows.Forms.Button buttonNowPlayingFillColour1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.Label label42;
        private System.Windows.Forms.Label label49;
        private System.Windows.Forms.Label label48;
        private System.Windows.Forms.Label label46;
        private System.Windows.Forms.Button buttonPlaylistBackColour2Selected;
        private System.Windows.Forms.Button buttonPlaylistBackColour2Playing;
        private System.Windows.Forms.Button buttonPlaylistBackColour1PlaySel;
        private System.Windows.Forms.Button buttonPlaylistBackColour1Selected;
        private System.Windows.Forms.Button buttonPlaylistBackColour1Playing;
        private System.Windows.Forms.Button buttonPlaylistForeColourPlaySel;
        private System.Windows.Forms.Button buttonPlaylistForeColourSelected;
        private System.Windows.Forms.Button buttonPlaylistForeColourPlaying;
        private System.Windows.Forms.Label label43;
        private System.Windows.Forms.Label label44;
        private System.Windows.Forms.Label label45;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.Label label41;
        private System.Windows.Forms.Label label50;
        private System.Windows.Forms.Label label51;
        private System.Windows.Forms.Label label52;
        private System.Windows.Forms.Label label53;
        private System.Windows.Forms.Label label55;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.Button buttonDefaultColours;
        private System.Windows.Forms.Button buttonPlaylistBackColour2PlaySel;
        private System.Windows.Forms.Button buttonPlaylistHeaderFill1;
        private System.Windows.Forms.Button buttonPlaylistHeaderFill2;
        private System.Windows.Forms.Button buttonPlaylistHeaderText;
        private System.Windows.Forms.Label label40;
        private System.Windows.Forms.TrackBar trackBarOutlineWidth;
        private System.Windows.Forms.TrackBar trackBarOutlineOpacity;
        private System.Windows.Forms.TextBox textOutlineOpacity;
        private System.Windows.Forms.TextBox textOutlineWidth;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.Label label47;
        private System.Windows.Forms.TrackBar trackBarFillOpacity;
        private System.Windows.Forms.TextBox textFillOpacity;
        private System.Windows.Forms.Label label56;
        private System.Windows.Forms.GroupBox groupOutline;
        private System.Windows.Forms.CheckBox checkAutoRescan;
        private System.Windows.Forms.Button buttonSaveColours;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.ComboBox comboBoxCoverMode;
        private System.Windows.Forms.Label label57;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.ComboBox comboBoxDoubleClick;
        private System.Windows.Forms.CheckBox checkShowTrackNum;
        private System.Windows.Forms.TabPage tabParty;
        private System.Windows.Forms.GroupBox groupBox22;
        private System.Windows.Forms.Label label61;
        private System.Windows.Forms.ComboBox comboBoxPartyPlay;
        private System.Windows.Forms.CheckBox checkBoxShowMainMenu;
        private System.Windows.Forms.CheckBox checkBoxPartyContextMenus;
        private System.Windows.Forms.CheckBox checkBoxAllowOptions;
        private System.Windows.Forms.CheckBox checkBoxPartyDragDropPlaylist;
        private System.Windows.Forms.Label label59;
        private System.Windows.Forms.ComboBox comboBoxPartyDropMode;
        private System.Windows.Forms.Label label60;
        private System.Windows.Forms.Label label63;
        private System.Windows.Forms.Label label62;
        private System.Windows.Forms.TextBox textBoxSqueezePlay;
        private System.Windows.Forms.TextBox textBoxSqueezePlayArgs;
        private System.Windows.Forms.Button buttonGuessPort;
        private System.Windows.Forms.Button buttonGuessDB;
        private System.Windows.Forms.CheckBox checkUseIDForCoverArt;
        private System.Windows.Forms.TabPage tabButtons;
        private System.Windows.Forms.GroupBox groupBox23;
        private System.Windows.Forms.TreeView treeIRDevices;
        private System.Windows.Forms.Label label64;
        private System.Windows.Forms.Label label65;
        private System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.Label label66;
        private System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox4;
        private System.Windows.Forms.Button buttonIRBlasterTest;
        private System.Windows.Forms.GroupBox groupBox24;
        private System.Windows.Forms.Button buttonCBEdit;
        private System.Windows.Forms.Button buttonCBDelete;
        private System.Windows.Forms.Button buttonCBAdd;
        private System.Windows.Forms.Label label67;
        private System.Windows.Forms.TextBox textIRCLI;
        /// <summary>
        /// The four gvColumn fields that follow are declared as one checkbox column and three text
        /// columns.
        /// </summary>
        private System.Windows.Forms.DataGridView gvButtons;
        private System.Windows.Forms.DataGridViewCheckBoxColumn gvColumnVisible;
        private System.Windows.Forms.DataGridViewTextBoxColumn gvColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn gvColumnCommand;
        private System.Windows.Forms.DataGridViewTextBoxColumn gvColumnDescription;
        private System.Windows.Forms.Button buttonCBTest;
        private System.Windows.Forms.CheckBox checkBoxPartySeeking;
        private System.Windows.Forms.CheckBox checkFavourAlbumArtist;
        private System.Windows.Forms.Label label68;
        private System.Windows.Forms.TabPage tabColours;
        private System.Windows.Forms.GroupBox groupBox26;
        private System.Windows.Forms.Button buttonOuterBorderColour;
        private System.Windows.Forms.Button buttonTitleActiveColour;
        private System.Windows.Forms.Button buttonInnerBorderColour;
        private System.Windows.Forms.Button buttonTitleInactiveColour;
        private System.Windows.Forms.GroupBox groupBox25;
        private System.Windows.Forms.Button buttonSeekBarColour;
        private System.Windows.Forms.GroupBox groupBox11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label label30;
        private System.Windows.Forms.Button buttonBackgroundColour;
        private System.Windows.Forms.Button buttonBrowseBitmap;
        private System.Windows.Forms.TextBox textBoxBitmapPath;
        private System.Windows.Forms.Label labelBitmapFolder;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.ComboBox comboBoxBackground;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel12;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel13;
        private System.Windows.Forms.Button buttonSeekBarBackBottom;
        private System.Windows.Forms.Button buttonSeekBarBackTop;
        private System.Windows.Forms.Button buttonSeekBarHiBottom;
        private System.Windows.Forms.Button buttonSeekBarHiTop;
        private System.Windows.Forms.Button buttonSeekBarSurround;
        private System.Windows.Forms.TrackBar trackBarSeekOutlineOpacity;
        private System.Windows.Forms.TextBox textSeekOutlineOpacity;
        private System.Windows.Forms.TrackBar trackBarSeekOutlineWidth;
        private System.Windows.Forms.TextBox textSeekOutlineWidth;
        private System.Windows.Forms.Label label70;
        private System.Windows.Forms.Label label69;
        private System.Windows.Forms.Button buttonDefaultColours2;
        private System.Windows.Forms.Button buttonSaveColours2;
        private System.Windows.Forms.GroupBox groupBox27;
        private System.Windows.Forms.GroupBox groupBox28;
        private System.Windows.Forms.CheckBox checkDisableScreensavers;
        private System.Windows.Forms.TextBox textBoxThumbnailHeight;
        private System.Windows.Forms.Label label71;
        private System.Windows.Forms.Label label74;
        private System.Windows.Forms.Label label73;
        private System.Windows.Forms.TrackBar trackBarRenderQuality;
        private System.Windows.Forms.Label label72;
        private System.Windows.Forms.CheckBox checkCopyBeforeChecking;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxLibraryCache;
        private System.Windows.Forms.Label label75;
        private System.Windows.Forms.Label label76;
        private System.Windows.Forms.TrackBar trackBarRenderQualityCA;
        private System.Windows.Forms.Label label77;
        private System.Windows.Forms.CheckBox checkFavourPrimaryArtist;
        private System.Windows.Forms.CheckBox checkTreatNoAlbumAsVA;
        private System.ComponentModel.IContainer components;

        #endregion // Controls

        #region Local Variables

        // Variables
        public SORT_MODE m_eCoversSortMode = SORT_MODE.ARTIST;
        /// <summary>
        /// All three SORT_MODE fields start at ARTIST, and each Reverse flag paired with them
        /// starts at false.
        /// </summary>
        public bool m_bCoversSortModeReverse = false;
        public SORT_MODE m_eLibraryArtistSortMode = SORT_MODE.ARTIST;
        public bool m_bLibraryArtistSortModeReverse = false;
        public SORT_MODE m_eLibraryAlbumSortMode = SORT_MODE.ARTIST;
        public bool m_bLibraryAlbumSortModeReverse = false;
        /// <summary>
        /// Colour sorting starts at Hue, the background at Flat and cover drawing at Normal.
        /// </summary>
        public ColourSortMode m_eColourSortMode = ColourSortMode.Hue;
        public BackgroundMode m_eBackgroundMode = BackgroundMode.Flat;
        public CoverMode m_eCoverDrawMode = CoverMode.Normal;
        /// <summary>
        /// These four EnterMode fields have no initializer, so they hold the enum's zero value
        /// until assigned. That value need not be a named member of EnterMode.
        /// </summary>
        public EnterMode m_eEnterMode;
        public EnterMode m_eDoubleClickMode;
        public EnterMode m_ePartyPlayMode;
        public EnterMode m_ePartyDropMode;
        /// <summary>
        /// The private party flags and m_eLibraryFocus have no initializer: the bools start false
        /// and the focus starts at its enum's zero value.
        /// </summary>
        private LibraryFocus m_eLibraryFocus;
        private bool m_bPartyShowContextMenus;
        private bool m_bPartyShowMainMenu;
        private bool m_bPartyShowOptions;
        private bool m_bPartyReorderPlaylist;
        private bool m_bPartySeeking;
        /// <summary>
        /// Explicit start values: scanning via SQLite, toast shown as TrayPopup, Amazon region US.
        /// </summary>
        public ScanMethod m_eScanMethod = ScanMethod.SQLite;
        public ToastDisplay m_eToastDisplay = ToastDisplay.TrayPopup;
        public AmazonRegion m_eAmazonRegion = AmazonRegion.US;
        /// <summary>
        /// Path, address and credential strings have no initializer, so they start null, not empty.
        /// Any code reading them before they are set has to allow for null.
        /// </summary>
        public string m_sLibraryPath;
        public string m_sDBPath;
        private string m_sServerPort;
        public string m_sXMLPath;
        public string m_sLibraryCachePath;
        public string m_sAuth;
        public string m_sPlayer1;
        public string m_sPlayer2;
        public string m_sPort;
        private string m_sTelnetIP;
        /// <summary>
        /// These initializers match the defaults the fields would have anyway: player index 0, and
        /// both flags false.
        /// </summary>
        public int m_nPlayer = 0;
        public bool m_bTelnet = false;
        public bool m_bNowPlaying = false;
        public string m_sCopyPath;
        public string m_sUserName;
        public string m_sPassword;
        public string m_sTaggerPath;
        private string m_sSlavePath;
        private string m_sSlaveArgs;
        private string m_sSqueezePlayPath;
        private string m_sSqueezePlayArgs;
        public string m_sThumbnailCache;
        public string m_sAlbumSize;
        public string m_sCoverRequestURL;
        private string m_sColumnHeaderSizes;
        private string m_sColumnHeaderStates;
        private string m_sLibraryColumnHeaderStates;
        private bool m_bMinimiseToTray;
        private bool m_bDisableScreensavers;
        private bool m_bGlobalHotKeys;
        private bool m_bMediaKeys;
        private bool m_bMediaKeysVolume;
        private bool m_bTrayIconPause;
        private bool m_bCopySQLiteDB;
        private bool m_bCopySQLiteDBForCheck;
        private bool m_bUnbindDB;
        private bool m_bAddSeperately;
        private bool m_bAlwaysStartMinimized;
        /// <summary>
        /// The MySQL port is kept as a string, like m_sPort, so no numeric check happens when it is
        /// stored in these fields.
        /// </summary>
        public string m_sMySqlDBName;
        public string m_sMySqlUser;
        public string m_sMySqlPassword;
        public string m_sMySqlPort;
        private bool m_bSimplifyGenres;
        private bool m_bUpdateThumbnails;
        private bool m_bDisplayCoverArt;
        private bool m_bCoverArtAmazon;
        private string m_sBackgroundBitmapPath;
        /// <summary>
        /// These four carry explicit false initializers, which equal the default a bool field
        /// already has. The neighbouring bools without initializers also start false.
        /// </summary>
        private bool m_bUndoEnabled = false;
        private bool m_bFastScan = false;
        private bool m_bOutOfDateWarnings = false;
        private bool m_bShowTooltips = false;
        /// <summary>
        /// Starts at 0 until assigned.
        /// </summary>
        private int m_nPlaylistChunkItems;
        private bool m_bPlaylistSimple;
        private bool m_bPlaylistMultipass;
        private bool m_bTextOutline;
        private bool m_bAutoSizeInfo;
        private bool m_bAutoSizeInfoHeight;
        private bool m_bUseSlimConnector;
        private bool m_bShowPlaylistTotals;
        private bool m_bAutoRescanWithoutAsking;
        private bool m_bShowTrackNumInTitle;
        private bool m_bUseTagsForNowPlaying;
        private bool m_bUseIDForNowPlayingCover;
        private bool m_bFavourAlbumArtistOverArtist;
        private bool m_bFavourPrimaryArtistOverArtist;
        private bool m_bTreatNoAlbumAsVA;
        private bool m_bNormaliseNowPlayingDisplay;
        private bool m_bEmbedLibrary;
        private bool m_bAutoSizePlaylist;
        private string m_sLastLibraryTab;
        /// <summary>
        /// The covers settings have no initializers. The ints start at 0, so m_nCoversMax and
        /// m_nCoversMin are both 0 until set. m_colCoversHueMatch starts as default(Color), which
        /// is Color.Empty.
        /// </summary>
        private bool m_bCoversLayoutMode;
        private bool m_bCoversMoving;
        private bool m_bCoversAlphaBar;
        private int m_nCoversColourMode;
        private int m_nCoversMax;
        private int m_nCoversMin;
        private int m_nCoversDisplayMode;
        private int m_nCoversScrollbarMode;
        private Color m_colCoversHueMatch;
        private string m_sCoversGenres;
        /// <summary>
        /// Thumbnail height and both render-quality values start at 0 until assigned.
        /// </summary>
        private int m_nThumbnailCacheHeight;
        private int m_nRenderQualityNP;
        private int m_nRenderQualityCA;
        /// <summary>
        /// Each font is held as a name string, null at first, plus a separate int size, 0 at first.
        /// </summary>
        private string m_sFontInfo;
        private string m_sFontLabel;
        private string m_sFontPlaylist;
        private int m_nFontInfoSize;
        private int m_nFontLabelSize;
        private int m_nFontPlaylistSize;

        /// <summary>
        /// Toast timing, opacity and step values all start at 0 until assigned.
        /// </summary>
        private int m_nToastShowRate;
        private int m_nToastHoldTime;
        private int m_nToastOpacity;
        private int m_nToastHideRate;
        private int m_nToastFadeStep;

        /// <summary>
        /// Unlike the surrounding int fields, these two have non-zero start values. A layout that
        /// reads them before any assignment gets 222 and 444 rather than 0.
        /// </summary>
        private int m_nLibraryHorizontalSplitter = 222;
        private int m_nLibraryVerticalSplitter = 444;

        /// <summary>
        /// Starts at 0 until assigned.
        /// </summary>
        private int m_nSplitterRatio;

        /// <summary>
        /// SetDefaultColours sets these three to 25, 130 and 255.
        /// </summary>
        private int m_NPOutlineWidth;
        private int m_NPOutlineOpacity;
        private int m_NPFillOpacity;

        /// <summary>
        /// SetDefaultColours does not touch this field, so it stays Color.Empty until assigned and
        /// keeps its value across a colour reset.
        /// </summary>
        private Color m_colBackground;

        /// <summary>
        /// Now playing outline and the two fill colours, each reset by SetDefaultColours.
        /// </summary>
        private Color m_colNPOutline;
        private Color m_colNPFill1;
        private Color m_colNPFill2;

        /// <summary>
        /// SetDefaultColours resets all sixteen playlist colours. That includes the single
        /// m_colPLBackPlaying alongside the numbered m_colPLBackPlaying1 and m_colPLBackPlaying2
        /// pair.
        /// </summary>
        private Color m_colPLFore;
        private Color m_colPLBack1;
        private Color m_colPLBack2;
        private Color m_colPLForePlaying;
        private Color m_colPLBackPlaying;
        private Color m_colPLBackPlaying1;
        private Color m_colPLBackPlaying2;
        private Color m_colPLForeSel;
        private Color m_colPLBackSel1;
        private Color m_colPLBackSel2;
        private Color m_colPLForeSelPlaying;
        private Color m_colPLBackSelPlaying1;
        private Color m_colPLBackSelPlaying2;
        private Color m_colPLHeaderText;
        private Color m_colPLHeaderFill1;
        private Color m_colPLHeaderFill2;

        /// <summary>
        /// SetDefaultColours sets the surround width to 1 and its opacity to 255.
        /// </summary>
        private int m_SeekBarSurroundWidth;
        private int m_SeekBarSurroundOpacity;

        /// <summary>
        /// All six seek bar colours are reset by SetDefaultColours.
        /// </summary>
        private Color m_colSeekBar;
        private Color m_colSeekBarHighlightBottom;
        private Color m_colSeekBarHighlightTop;
        private Color m_colSeekBarBackTop;
        private Color m_colSeekBarBackBottom;
        private Color m_colSeekBarSurround;

        /// <summary>
        /// Three of these frame colours are reset by direct assignment in SetDefaultColours.
        /// m_colTitleBarActive is reset only through the ColourTitleBarActive member.
        /// </summary>
        private Color m_colTitleBarActive;
        private Color m_colTitleBarPassive;
        private Color m_colInnerBorder;
        private Color m_colOuterBorder;

        /// <summary>
        /// Public, and assigned only at the end of the constructor. It is therefore null during
        /// InitializeComponent, InitializeComponentNonMono and SetDefaults.
        /// </summary>
        public MooseForm m_frmMain;

        /// <summary>
        /// Protected, so derived forms can read and set it; it starts false.
        /// </summary>
        protected bool m_bInOnLoad;
        /// <summary>
        /// Null until a thread is assigned; nothing in this file creates or starts one.
        /// </summary>
        private Thread m_scanThread;
        /// <summary>
        /// Starts false; not read or written in this file.
        /// </summary>
        private bool trackBarMoving;

        #endregion // Local Variables

        #region Constructors

        private void bob()
        {
            System.Console.WriteLine("bob");
        }

        /// <summary>
        /// Extra setup that the constructor runs only when MooseForm.Mono is false. It dereferences
        /// errorProvider and listPlayers, so both must already exist. The handler is attached with
        /// +=, so a second call would attach it again and each selection change would run it twice.
        /// </summary>
        public void InitializeComponentNonMono()
        {
            System.Console.WriteLine("InitializeComponentNonMono");
            this.errorProvider.RightToLeft = true;
            // Without this subscription, selection changes in listPlayers do not reach
            // listPlayers_ItemSelectionChanged.
            this.listPlayers.ItemSelectionChanged += new System.Windows.Forms.ListViewItemSelectionChangedEventHandler(this.listPlayers_ItemSelectionChanged);

        }

        //Constructor
		public MooseOptions(MooseForm frmMain)
		{
		    // The console lines here and in InitializeComponentNonMono mark each stage of
		    // construction on standard output.
		    System.Console.WriteLine("MooseOptions");
            // An exception from InitializeComponent is caught and only its message is written to
            // the console, so construction carries on. Any control not created before the throw is
            // still null for the steps that follow.
            try{
				InitializeComponent();}
			catch (Exception e)
			{
    			System.Console.WriteLine("Exception: " + e.Message );
			}
            // MooseForm.Mono is read once here. When it is true, InitializeComponentNonMono is
            // skipped, leaving errorProvider's RightToLeft and the listPlayers selection handler
            // as InitializeComponent left them.
            if(!MooseForm.Mono)
            {
                System.Console.WriteLine("not running under mono");
                InitializeComponentNonMono();
            }
            System.Console.WriteLine("after init");
			// SetDefaults runs before m_frmMain is assigned, so any use of m_frmMain inside it
			// sees null.
			SetDefaults();
			// Set after InitializeComponent, so this replaces any minimum size given there. The
			// window cannot be resized below 340 by 560 pixels.
			this.MinimumSize = new Size(340, 560);
			// Stored last; the constructor does nothing else with frmMain, and a null argument is
			// stored as given.
			m_frmMain = frmMain;
		}

        /// <summary>
        /// Resets the now playing, playlist, seek bar and frame colours and the outline width and
        /// opacity ints to fixed values. It writes fields only and touches no control, so buttons,
        /// trackbars or text boxes showing these values are not refreshed by this call.
        /// m_colBackground and the font settings are left as they are.
        /// </summary>
        private void SetDefaultColours()
        {
            m_NPOutlineWidth = 25;
            m_NPOutlineOpacity = 130;
            m_NPFillOpacity = 255;

            // The three-argument FromArgb makes a fully opaque colour with alpha 255, so this is
            // opaque black.
            m_colNPOutline = Color.FromArgb(0, 0, 0);
            m_colNPFill1 = Color.White;
            m_colNPFill2 = Color.FromArgb(99, 146, 174);

            m_colPLFore = Color.MidnightBlue;
            m_colPLBack1 = Color.White;
            m_colPLBack2 = Color.AliceBlue;
            m_colPLForePlaying = Color.AliceBlue;
            m_colPLBackPlaying = Color.CornflowerBlue;
            m_colPLBackPlaying1 = Color.FromArgb(98, 148, 219);
            m_colPLBackPlaying2 = Color.FromArgb(53, 102, 201);
            m_colPLForeSel = Color.White;
            m_colPLBackSel1 = Color.FromArgb(45, 45, 132);
            m_colPLBackSel2 = Color.MidnightBlue;
            m_colPLForeSelPlaying = Color.White;
            m_colPLBackSelPlaying1 = Color.FromArgb(85, 85, 172);
            m_colPLBackSelPlaying2 = Color.MidnightBlue;
            m_colPLHeaderText = Color.FromArgb(160, 160, 160);
            m_colPLHeaderFill1 = Color.White;
            m_colPLHeaderFill2 = Color.FromArgb(234, 234, 234);

            // The four-argument FromArgb takes alpha first, so 255 is full opacity and 227, 189,
            // 80 are the red, green and blue parts.
            m_colSeekBar = Color.FromArgb(255, 227, 189, 80);
            m_colSeekBarHighlightTop = Color.White;
            m_colSeekBarHighlightBottom = Color.Black;
            m_colSeekBarBackTop = Color.FromArgb(149, 194, 225);
            m_colSeekBarBackBottom = Color.White;
            m_colSeekBarSurround = Color.FromArgb(99, 146, 174);
            // The surround width and opacity are ints like the now playing outline values, reset
            // here together with the seek bar colours.
            m_SeekBarSurroundWidth = 1;
            m_SeekBarSurroundOpacity = 255;

            // The active title colour goes through ColourTitleBarActive rather than
            // m_colTitleBarActive, so whatever that member does on assignment runs here too. The
            // other three frame colours are written straight to their fields.
            ColourTitleBarActive = Color.MidnightBlue;
            m_colTitleBarPassive = Color.DarkBlue;
            m_colInnerBorder = Color.AliceBlue;
            m_colOuterBorder = Color.AliceBlue;
            
        }
        #endregion // Constructors


    }
}

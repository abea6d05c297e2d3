/*
 * Sets the starting values for the options form's settings and exposes many of them as properties.
 * SetDefaults writes the backing fields directly, hands the colour palette to SetDefaultColours,
 * and routes three display values through their property setters. Some properties call
 * SaveRegistry on every assignment, while the colour, outline, seek-bar and render-quality
 * properties only store the value and rely on a later save. ServerPath and MySQLServerIP are both
 * derived from ServerIP, which falls back to the loopback address when no usable host is set.
 * Dispose stops the library scan thread before releasing the form's components.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.SQLite;
using System.Xml.Serialization;
using System.ComponentModel.Design.Serialization;

namespace Moose
{
	public partial class MooseOptions : MooseBaseForm
	{
		/// <summary>
		/// Assigns fields rather than the saving properties, so resetting to defaults does not
		/// trigger one SaveRegistry call per value. Fields not named here, such as the library
		/// splitter positions and the party flags, keep whatever value they already had.
		/// </summary>
		private void SetDefaults()
		{
			// Paths
			m_sLibraryPath = @"C:\mp3s";
			// A bare file name with no folder, unlike the absolute library and XML paths above and
			// below it.
			m_sDBPath = "squeezebox.db";
			m_sServerPort = "9000";
			m_sXMLPath = @"C:\xml\";
			m_sLibraryCachePath = "moose.moo";

			// Communication
			m_sAuth = ";cauth=0000000000000000000000";
			m_nPlayer = 1;
			m_sPlayer1 = "XX:XX:XX:XX:XX:XX";
			m_sPlayer2 = "XX:XX:XX:XX:XX:XX";
			// Kept separate from m_sServerPort: 9000 is the port ServerPath builds the HTTP
			// address from, while this one is a different port on the same host.
			m_sPort = "9090";
			m_bTelnet = true;
			m_sTelnetIP = "127.0.0.1";
			
			m_sCopyPath = @"C:\";
			m_bNowPlaying = true;
			m_sTaggerPath = "";

			m_sSlavePath = "squeezeslave.exe";
			m_sSlaveArgs = "--mac 01:01:01:01:01:01 --output 0 -s";
			m_sSqueezePlayPath = "squeezeplay.exe";
			m_sSqueezePlayArgs = "";

			m_sThumbnailCache = "thumbs";
			// Stored as text like the ports, so any code that needs it as a number has to parse
			// it.
			m_sAlbumSize = "48";
			m_sCoverRequestURL = "cover";

			m_sColumnHeaderSizes = "";
			m_sColumnHeaderStates = "";
			m_sLibraryColumnHeaderStates = "";

			// Control
			m_bMinimiseToTray = false;
			m_bDisableScreensavers = false;
			m_bGlobalHotKeys = false;
			m_bMediaKeys = false;
			m_bMediaKeysVolume = false;
			m_bTrayIconPause = false;
			m_bCopySQLiteDB = true;
			m_bCopySQLiteDBForCheck = false;
			m_bUnbindDB = true;
			m_bAddSeperately = false;
			m_bAlwaysStartMinimized = false;
			
			// Beta stuff
			m_bSimplifyGenres = true;
			m_bDisplayCoverArt = true;
			m_bCoverArtAmazon = true;
			m_sBackgroundBitmapPath = "";

			// Playlist chunk size of 50, used together with the simple and multipass playlist
			// flags that follow.
			m_nPlaylistChunkItems = 50;
			m_bPlaylistSimple = true;
			m_bPlaylistMultipass = false;
			m_bTextOutline = true;
			m_bAutoSizeInfo = true;
			m_bAutoSizePlaylist = true;
			m_bAutoSizeInfoHeight = true;
			m_bEmbedLibrary = true;
			m_bUseSlimConnector = false;
			m_bShowPlaylistTotals = true;

			m_bAutoRescanWithoutAsking = false;
			m_bShowTrackNumInTitle = true;
			m_bUseTagsForNowPlaying = true;
			m_bUseIDForNowPlayingCover = true;
			m_bFavourAlbumArtistOverArtist = true;
			m_bFavourPrimaryArtistOverArtist = true;
			m_bTreatNoAlbumAsVA = false;
			m_bNormaliseNowPlayingDisplay = true;

			m_sFontInfo = "Arial";
			m_nFontInfoSize = 2200;
			m_sFontLabel = "Arial";
			m_nFontLabelSize = 1300;
			m_sFontPlaylist = "Verdana";
			m_nFontPlaylistSize = 1000;

			// Only the background colour is given here. The playlist, now-playing, seek-bar,
			// title-bar and border colours behind the Colour properties are not assigned in this
			// method and are left to SetDefaultColours.
			m_colBackground = Color.AliceBlue;
			SetDefaultColours();


			m_bUpdateThumbnails = true;
			m_bUndoEnabled = true;
			m_sLastLibraryTab = "";

			m_bFastScan = true;
			m_bOutOfDateWarnings = true;
			m_bShowTooltips = true;
			m_sUserName = "";
			m_sPassword = "";

			// These MySQL values go with the MySql scan method chosen below. The host they connect
			// to comes from MySQLServerIP, so there is no separate MySQL address field to default.
			m_sMySqlDBName = "slimserver";
			m_sMySqlUser = "root";
			m_sMySqlPassword = "";
			m_sMySqlPort = "9092";

			m_eBackgroundMode = BackgroundMode.BitmapTiled;
			m_eCoverDrawMode = CoverMode.Reflection;
			m_eEnterMode = EnterMode.Inactive;
			m_eDoubleClickMode = EnterMode.Play;
			m_ePartyPlayMode = EnterMode.Add;
			m_ePartyDropMode = EnterMode.Add;
			m_eLibraryFocus = LibraryFocus.Search;
			// MySql is the default scan method, so a fresh configuration relies on the database
			// name, user, password and port set just above.
			m_eScanMethod = ScanMethod.MySql;
			m_eToastDisplay = ToastDisplay.TrayPopup;
			m_eAmazonRegion = AmazonRegion.UK;
			m_eColourSortMode = ColourSortMode.Hue;

			// Toast show and hide rates are equal at 12, so the popup appears and disappears at
			// the same speed. It holds for 3000 and stays partly see-through at 95.
			m_nToastShowRate = 12;
			m_nToastHoldTime = 3000;
			m_nToastOpacity = 95;
			m_nToastHideRate = 12;
			m_nToastFadeStep = 6;

			m_nSplitterRatio = 300;

			m_bCoversLayoutMode = true;
			m_bCoversMoving = true;
			m_bCoversAlphaBar = true;
			m_nCoversColourMode = 0;
			// The covers size range runs from 64 up to 200, so the minimum stays below the maximum
			// by default.
			m_nCoversMax = 200;
			m_nCoversMin = 64;
			m_nCoversDisplayMode = 0;
			m_colCoversHueMatch = Color.AliceBlue;
			m_eCoversSortMode = SORT_MODE.NAME;
			m_bCoversSortModeReverse = false;
			m_nCoversScrollbarMode = 0;
			m_sCoversGenres = "";

			// Goes through the properties, but their setters only store the value, so this path
			// does not save either.
			ThumbnailCacheHeight = 100;
			RenderQualityNP = 100;
			RenderQualityCA = 30;

			m_eLibraryArtistSortMode = SORT_MODE.NAME;
			m_bLibraryArtistSortModeReverse = false;
			m_eLibraryAlbumSortMode = SORT_MODE.NAME;
			m_bLibraryAlbumSortModeReverse = false;
		}

		/// <summary>
		/// Each setter in this group stores the value and then calls SaveRegistry straight away.
		/// Setting several of these in a row therefore saves once per assignment.
		/// </summary>
		public LibraryFocus LibraryInitialFocus
		{
			get { return m_eLibraryFocus; }
			set { m_eLibraryFocus = value; SaveRegistry(); }
		}
		public int LibraryHorizontalSplitter
		{
			get { return m_nLibraryHorizontalSplitter; }
			set { m_nLibraryHorizontalSplitter = value; SaveRegistry(); }
		}
		public int LibraryVerticalSplitter
		{
			get { return m_nLibraryVerticalSplitter; }
			set { m_nLibraryVerticalSplitter = value; SaveRegistry(); }
		}
		public bool PartyShowContextMenus
		{
			get { return m_bPartyShowContextMenus; }
			set { m_bPartyShowContextMenus = value; SaveRegistry(); }
		}
		public bool PartyShowMainMenu
		{
			get { return m_bPartyShowMainMenu; }
			set { m_bPartyShowMainMenu = value; SaveRegistry(); }
		}
		public bool PartyShowOptions
		{
			get { return m_bPartyShowOptions; }
			set { m_bPartyShowOptions = value; SaveRegistry(); }
		}
		public bool PartyReorderPlaylist
		{
			get { return m_bPartyReorderPlaylist; }
			set { m_bPartyReorderPlaylist = value; SaveRegistry(); }
		}
		public bool PartySeeking
		{
			get { return m_bPartySeeking; }
			set { m_bPartySeeking = value; SaveRegistry(); }
		}
		public EnterMode PartyPlayMode
		{
			get{return m_ePartyPlayMode;}
			set{m_ePartyPlayMode = value; SaveRegistry();}
		}
		public EnterMode PartyDropMode
		{
			get { return m_ePartyDropMode;}
			set{m_ePartyDropMode = value; SaveRegistry();}
		}

		public string ServerPath
		{
			get
			{
				return "http://" + ServerIP + ":" + m_sServerPort + "/";
			}
		}
		/// <summary>
		/// Unlike its neighbours, this setter does not call SaveRegistry, so a changed port
		/// persists only when something else saves.
		/// </summary>
		public string ServerPort
		{
			get { return m_sServerPort; }
			set { m_sServerPort = value; }
		}
		public string ServerIP
		{
			get {return string.IsNullOrEmpty(m_sTelnetIP) || (m_sTelnetIP.ToLower()=="localhost") ? "127.0.0.1" : m_sTelnetIP;}
			set {m_sTelnetIP = value;}
		}
		/// <summary>
		/// Always the same host as the main server; there is no separate MySQL host setting.
		/// </summary>
		public string MySQLServerIP
		{
			get { return ServerIP; }
		}
		public string SqueezeSlavePath
		{
			get { return m_sSlavePath; }
			set { m_sSlavePath = value; SaveRegistry(); }
		}
		public string SqueezeSlaveArgs
		{
			get { return m_sSlaveArgs; }
			set { m_sSlaveArgs = value; SaveRegistry(); }
		}
		public string SqueezePlayPath
		{
			get { return m_sSqueezePlayPath; }
			set { m_sSqueezePlayPath = value; SaveRegistry(); }
		}
		public string SqueezePlayArgs
		{
			get { return m_sSqueezePlayArgs; }
			set { m_sSqueezePlayArgs = value; SaveRegistry(); }
		}
		
		/// <summary>
		/// From here to the end, the properties only write their field and never call SaveRegistry,
		/// so changes are lost unless a save happens elsewhere.
		/// </summary>
		public int ThumbnailCacheHeight
		{
			get { return m_nThumbnailCacheHeight; }
			set
			{
				m_nThumbnailCacheHeight = value;
			}
		}
		public int RenderQualityNP
		{
			get { return m_nRenderQualityNP; }
			set { m_nRenderQualityNP = value; }
		}
		public int RenderQualityCA
		{
			get { return m_nRenderQualityCA; }
			set { m_nRenderQualityCA = value; }
		}
		public int NPOutlineWidth
		{
			get { return m_NPOutlineWidth; }
			set { m_NPOutlineWidth = value; }
		}
		public int NPOutlineOpacity
		{
			get { return m_NPOutlineOpacity; }
			set { m_NPOutlineOpacity = value; }
		}
		public int NPFillOpacity
		{
			get { return m_NPFillOpacity; }
			set { m_NPFillOpacity = value; }
		}
		public Color ColourNPOutline
		{
			get { return m_colNPOutline; }
			set { m_colNPOutline = value; }
		}
		public Color ColourNPFill1
		{
			get { return m_colNPFill1; }
			set { m_colNPFill1 = value; }
		}
		public Color ColourNPFill2
		{
			get { return m_colNPFill2; }
			set { m_colNPFill2 = value; }
		}
		public Color ColourPLFore
		{
			get { return m_colPLFore; }
			set { m_colPLFore = value; }
		}
		public Color ColourPLBack1
		{
			get { return m_colPLBack1; }
			set { m_colPLBack1 = value; }
		}
		public Color ColourPLBack2
		{
			get { return m_colPLBack2; }
			set { m_colPLBack2 = value; }
		}
		public Color ColourPLForePlaying
		{
			get { return m_colPLForePlaying; }
			set { m_colPLForePlaying = value; }
		}
		public Color ColourPLBackPlaying
		{
			get { return m_colPLBackPlaying; }
			set { m_colPLBackPlaying = value; }
		}
		public Color ColourPLBackPlaying1
		{
			get { return m_colPLBackPlaying1; }
			set { m_colPLBackPlaying1 = value; }
		}
		public Color ColourPLBackPlaying2
		{
			get { return m_colPLBackPlaying2; }
			set { m_colPLBackPlaying2 = value; }
		}
		public Color ColourPLForeSel
		{
			get { return m_colPLForeSel; }
			set { m_colPLForeSel = value; }
		}
		public Color ColourPLBackSel1
		{
			get { return m_colPLBackSel1; }
			set { m_colPLBackSel1 = value; }
		}
		public Color ColourPLBackSel2
		{
			get { return m_colPLBackSel2; }
			set { m_colPLBackSel2 = value; }
		}
		public Color ColourPLForeSelPlaying
		{
			get { return m_colPLForeSelPlaying; }
			set { m_colPLForeSelPlaying = value; }
		}
		public Color ColourPLBackSelPlaying1
		{
			get { return m_colPLBackSelPlaying1; }
			set { m_colPLBackSelPlaying1 = value; }
		}
		public Color ColourPLBackSelPlaying2
		{
			get { return m_colPLBackSelPlaying2; }
			set { m_colPLBackSelPlaying2 = value; }
		}
		public Color ColourPLHeaderText
		{
			get { return m_colPLHeaderText; }
			set { m_colPLHeaderText = value; }
		}
		public Color ColourPLHeaderFill1
		{
			get { return m_colPLHeaderFill1; }
			set { m_colPLHeaderFill1 = value; }
		}
		public Color ColourPLHeaderFill2
		{
			get { return m_colPLHeaderFill2; }
			set { m_colPLHeaderFill2 = value; }
		}
		public int SeekBarSurroundWidth
		{
			get { return m_SeekBarSurroundWidth; }
			set { m_SeekBarSurroundWidth = value; }
		}
		public int SeekBarSurroundOpacity
		{
			get { return m_SeekBarSurroundOpacity; }
			set { m_SeekBarSurroundOpacity = value; }
		}
		public Color ColourSeekBar
		{
			get { return m_colSeekBar; }
			set { m_colSeekBar = value; }
		}
		public Color ColourSeekBarHighlightBottom
		{
			get { return m_colSeekBarHighlightBottom; }
			set { m_colSeekBarHighlightBottom = value; }
		}
		public Color ColourSeekBarHighlightTop
		{
			get { return m_colSeekBarHighlightTop; }
			set { m_colSeekBarHighlightTop = value; }
		}
		public Color ColourSeekBarBackTop
		{
			get { return m_colSeekBarBackTop; }
			set { m_colSeekBarBackTop = value; }
		}
		public Color ColourSeekBarBackBottom
		{
			get { return m_colSeekBarBackBottom; }
			set { m_colSeekBarBackBottom = value; }
		}
		public Color ColourSeekBarSurround
		{
			get { return m_colSeekBarSurround; }
			set { m_colSeekBarSurround = value; }
		}
		public Color ColourTitleBarActive
		{
			get { return m_colTitleBarActive; }
			set { m_colTitleBarActive = value; }
		}
		public Color ColourTitleBarPassive
		{
			get { return m_colTitleBarPassive; }
			set { m_colTitleBarPassive = value; }
		}
		public Color ColourInnerBorder
		{
			get { return m_colInnerBorder; }
			set { m_colInnerBorder = value; }
		}
		public Color ColourOuterBorder
		{
			get { return m_colOuterBorder; }
			set { m_colOuterBorder = value; }
		}

		/// <summary>
		/// Cleanup runs only when disposing is true. The scan thread is stopped first so it does
		/// not keep running after the form is gone; the form's components are then released, and
		/// the base class is disposed last whatever the flag.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( m_scanThread != null )
					m_scanThread.Abort();
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

	}

}

/*
 * Loads the options form's settings from the current user's registry, keeps them in step as the
 * user edits the form, and starts library rescans on a background thread. LoadRegistry reads the
 * main Software\Moose key into the form's fields, then reads the Colours subkey over freshly set
 * default colours, and finally calls UpdateWindowColours. Text box handlers copy each edit into a
 * field and call SaveRegistry on every change. Check boxes are only copied into their properties
 * when OK is pressed, just before SaveRegistry and Close. DoRescan and the worker methods share
 * m_scanThread, which DoRescan sets when it starts a worker and the worker clears when it
 * finishes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using Microsoft.Win32;
using System.Threading;
using System.Text.RegularExpressions;

namespace Moose
{
	public partial class MooseOptions : MooseBaseForm
	{
		#region "Load/Save"

        /// <summary>
        /// Runs two independent try blocks, one for the main key and one for the Colours subkey, so
        /// a failure in the first still lets colours load. It then refreshes the window colours
        /// whatever happened. The numbered AddToLog markers show in the log how far loading got
        /// before any failure.
        /// </summary>
        public void LoadRegistry()
		{
            try
            {

                AddToLog("LoadRegistry 1");
			    
			    // The key is opened read-only. OpenSubKey returns null when the key does not
			    // exist, for example on a first run, and then every field keeps the value it held
			    // before this call.
			    RegistryKey myKey = Registry.CurrentUser.OpenSubKey("Software\\Moose", false);
			    if (myKey != null)
			    {
                    AddToLog("LoadRegistry 2");
				    // Each string or int read passes the field's current value as the default, so
				    // a value missing from the key leaves that field unchanged. The direct casts
				    // throw InvalidCastException when the stored type differs, such as a DWORD
				    // where a string is expected. That exception ends the rest of this block.
				    m_sLibraryPath	= (string) myKey.GetValue("LibraryPath",	m_sLibraryPath);
				    m_sDBPath		= (string) myKey.GetValue("DBPath",			m_sDBPath);
				    m_sServerPort	= (string) myKey.GetValue("ServerPort",		m_sServerPort);
				    m_sXMLPath		= (string) myKey.GetValue("XMLPath",		m_sXMLPath);
                    m_sLibraryCachePath = (string)myKey.GetValue("LibraryCache", m_sLibraryCachePath);
                    m_sAuth = (string)myKey.GetValue("Auth", m_sAuth);
                    m_sPlayer1      = (string)myKey.GetValue("Player1", m_sPlayer1);
                    m_sPlayer2      = (string)myKey.GetValue("Player2", m_sPlayer2);
                    // An (int) cast only succeeds for a value stored as a DWORD. A numeric string
                    // stored under this name throws instead of converting.
                    m_nPlayer       = (int)myKey.GetValue("Player", m_nPlayer);

                    m_sPort     = (string)myKey.GetValue("TelnetPort", m_sPort);
                    m_sTelnetIP = (string)myKey.GetValue("TelnetIP", m_sTelnetIP);
                    m_sCopyPath = (string)myKey.GetValue("CopyPath", m_sCopyPath);
                    m_sUserName = (string)myKey.GetValue("UserName", m_sUserName);
                    m_sPassword = (string)myKey.GetValue("Password", m_sPassword);
                    m_sTaggerPath = (string)myKey.GetValue("Tagger", m_sTaggerPath);
                    // These four reads, and the three column-header reads further down, take their
                    // default from a property rather than the backing field. The fallback is
                    // whatever that property returns at this point.
                    m_sSlavePath  = (string)myKey.GetValue("SqueezeSlave", SqueezeSlavePath);
                    m_sSlaveArgs  = (string)myKey.GetValue("SqueezeSlaveArgs", SqueezeSlaveArgs);
                    m_sSqueezePlayPath  = (string)myKey.GetValue("SqueezePlay", SqueezePlayPath);
                    m_sSqueezePlayArgs  = (string)myKey.GetValue("SqueezePlayArgs", SqueezePlayArgs);

                    m_sMySqlDBName   = (string)myKey.GetValue("MySqlDBName", m_sMySqlDBName);
                    m_sMySqlUser     = (string)myKey.GetValue("MySqlUserName", m_sMySqlUser);
                    m_sMySqlPassword = (string)myKey.GetValue("MySqlPassword", m_sMySqlPassword);
                    m_sMySqlPort     = (string)myKey.GetValue("MySqlPort", m_sMySqlPort);

                    AddToLog("LoadRegistry 3");
                    m_sThumbnailCache = (string)myKey.GetValue("ThumbnailCache", m_sThumbnailCache);
                    m_sAlbumSize      = (string)myKey.GetValue("AlbumSize", m_sAlbumSize);
                    m_sCoverRequestURL = (string)myKey.GetValue("CoverRequestURL", m_sCoverRequestURL);
                    // Column header settings are kept as single strings. This method does not
                    // parse them.
                    m_sColumnHeaderSizes = (string)myKey.GetValue("ColumnHeaderSizes", ColumnHeaderSizes);
                    m_sColumnHeaderStates = (string)myKey.GetValue("ColumnHeaderStates", ColumnHeaderStates);
                    m_sLibraryColumnHeaderStates = (string)myKey.GetValue("LibraryColumnHeaderStates", LibraryColumnHeaderStates);

                    // Flags are stored as the text "True" or "False" and compared exactly and
                    // case-sensitively, so "true" or "1" reads as false. Unlike the reads above,
                    // the default is a literal and not the field. A missing Cycle value therefore
                    // sets the flag to true even if it was false before this call.
                    string sCycle = (string)myKey.GetValue("Cycle", "True");
                    m_bCycleBackgroundColours = (sCycle == "True");

                    string sTelnet = (string)myKey.GetValue("UseTelnet", "True");
                    m_bTelnet = (sTelnet == "True");

                    string sDisplay = (string)myKey.GetValue("NowPlaying", "True");
                    m_bNowPlaying = (sDisplay == "True");

                    // Flags with a "False" default come out true only when the registry holds
                    // exactly "True". A missing value resets them to false.
                    string sMinimise = (string)myKey.GetValue("MinimiseToTray", "False");
                    m_bMinimiseToTray = (sMinimise == "True");

                    string sDisableScreensavers = (string)myKey.GetValue("DisableScreensavers", "False");
                    m_bDisableScreensavers = (sDisableScreensavers == "True");

                    string sGlobalHotKeys = (string)myKey.GetValue("GlobalHotKeys", "False");
                    m_bGlobalHotKeys = (sGlobalHotKeys == "True");

                    string sMediaKeys = (string)myKey.GetValue("MediaKeys", "False");
                    m_bMediaKeys = (sMediaKeys == "True");

                    string sMediaKeysVolume = (string)myKey.GetValue("MediaKeysVolume", "False");
                    m_bMediaKeysVolume = (sMediaKeysVolume == "True");

                    string sIconPause = (string)myKey.GetValue("TrayIconPause", "False");
                    m_bTrayIconPause = (sIconPause == "True");

                    string sCopyNewDB = (string)myKey.GetValue("CopySQLiteDB", "True");
                    m_bCopySQLiteDB = (sCopyNewDB == "True");

                    string sCopyCheck = (string)myKey.GetValue("CopySQLiteDBForCheck", "False");
                    m_bCopySQLiteDBForCheck = (sCopyCheck == "True");

                    string sUnbind = (string)myKey.GetValue("UnbindDB", "True");
                    m_bUnbindDB = (sUnbind == "True");

                    string sSeperatelyDB = (string)myKey.GetValue("AddSeperately", "False");
                    m_bAddSeperately = (sSeperatelyDB == "True");

                    string sSimplifyGenres = (string)myKey.GetValue("SimplifyGenres", "True");
                    m_bSimplifyGenres = (sSimplifyGenres == "True");

                    string sUpdateThumbnails = (string)myKey.GetValue("UpdateThumbnails", "True");
                    m_bUpdateThumbnails = (sUpdateThumbnails == "True");

                    string sUndoEnabled = (string)myKey.GetValue("UndoEnabled", "True");
                    m_bUndoEnabled = (sUndoEnabled == "True");

                    string sFastScan = (string)myKey.GetValue("FastScan", "True");
                    m_bFastScan = (sFastScan == "True");

                    string sOutOfDate = (string)myKey.GetValue("OutOfDateWarnings", "True");
                    m_bOutOfDateWarnings = (sOutOfDate == "True");

                    string sTips = (string)myKey.GetValue("ShowTooltips", "True");
                    m_bShowTooltips = (sTips == "True");

                    string sPartyShowContextMenus = (string)myKey.GetValue("PartyShowContextMenus", "True");
                    m_bPartyShowContextMenus = (sPartyShowContextMenus == "True");

                    string sMainMenuParty = (string)myKey.GetValue("PartyShowMainMenu", "True");
                    m_bPartyShowMainMenu = (sMainMenuParty == "True");

                    string sOptionsParty = (string)myKey.GetValue("PartyShowOptions", "True");
                    m_bPartyShowOptions = (sOptionsParty == "True");

                    string sReorderPartyPlaylist = (string)myKey.GetValue("PartyReorderPlaylist", "True");
                    m_bPartyReorderPlaylist = (sReorderPartyPlaylist == "True");

                    string sPartySeeking = (string)myKey.GetValue("PartySeeking", "False");
                    m_bPartySeeking = (sPartySeeking == "True");

                    string sCovers = (string)myKey.GetValue("DisplayCoverArt", "True");
                    m_bDisplayCoverArt = (sCovers == "True");

                    string sCoversAmazon = (string)myKey.GetValue("CoverArtAmazon", "True");
                    m_bCoverArtAmazon = (sCoversAmazon == "True");

                    m_sBackgroundBitmapPath = (string)myKey.GetValue("BackgroundBitmapPath", m_sBackgroundBitmapPath);

                    // The registry name here is PlaylistChunkItems2, not PlaylistChunkItems. Only
                    // a value stored under that exact name is read.
                    m_nPlaylistChunkItems = (int)myKey.GetValue("PlaylistChunkItems2", m_nPlaylistChunkItems);

                    m_sFontInfo = (string)myKey.GetValue("FontInfo", m_sFontInfo);
                    m_sFontLabel = (string)myKey.GetValue("FontLabel", m_sFontLabel);
                    m_sFontPlaylist = (string)myKey.GetValue("FontPlaylist", m_sFontPlaylist);
                    m_nFontInfoSize = (int)myKey.GetValue("FontInfoSize", m_nFontInfoSize);
                    m_nFontLabelSize = (int)myKey.GetValue("FontLabelSize", m_nFontLabelSize);
                    m_nFontPlaylistSize = (int)myKey.GetValue("FontPlaylistSize", m_nFontPlaylistSize);

                    m_nCoversColourMode = (int)myKey.GetValue("CoversColourMode", m_nCoversColourMode);
                    m_nCoversMax = (int)myKey.GetValue("CoversMax", m_nCoversMax);
                    m_nCoversMin = (int)myKey.GetValue("CoversMin", m_nCoversMin);
                    m_nCoversDisplayMode = (int)myKey.GetValue("CoversDisplayMode", m_nCoversDisplayMode);
                    m_nCoversScrollbarMode = (int)myKey.GetValue("CoversScrollbarMode", m_nCoversScrollbarMode);
                    m_sCoversGenres = (string)myKey.GetValue("CoversGenres", m_sCoversGenres);
                    // Enum settings follow this pattern. The current enum value is boxed as an int
                    // to serve as the default, and the stored object is unboxed straight to the
                    // enum type. A missing value gives the current setting back unchanged.
                    int nOutput = (int)m_eCoversSortMode;
                    m_eCoversSortMode = (SORT_MODE)myKey.GetValue("CoversSortMode", nOutput);

                    ThumbnailCacheHeight = (int)myKey.GetValue("ThumbnailCacheHeight", ThumbnailCacheHeight);
                    RenderQualityNP = (int)myKey.GetValue("RenderQualityNP", RenderQualityNP);
                    RenderQualityCA = (int)myKey.GetValue("RenderQualityCA", RenderQualityCA);

                    nOutput = (int)m_eLibraryArtistSortMode;
                    m_eLibraryArtistSortMode = (SORT_MODE)myKey.GetValue("LibraryArtistSortMode", nOutput);
                    nOutput = (int)m_eLibraryAlbumSortMode;
                    m_eLibraryAlbumSortMode = (SORT_MODE)myKey.GetValue("LibraryAlbumSortMode", nOutput);

                    // Colours are stored as signed 32-bit ARGB integers and rebuilt with
                    // Color.FromArgb. Opaque white, for example, is stored as -1 (0xFFFFFFFF). A
                    // missing value gives AliceBlue.
                    int nBgColour = Color.AliceBlue.ToArgb();
                    m_colBackground = Color.FromArgb((int)myKey.GetValue("BackgroundColour", nBgColour));

                    // The hue-match colour also falls back to AliceBlue, not to its current value.
                    nBgColour = Color.AliceBlue.ToArgb();
                    m_colCoversHueMatch = Color.FromArgb((int)myKey.GetValue("CoversHueMatch", nBgColour));

                    string sCoverLayout = (string)myKey.GetValue("CoversLayoutMode", "True");
                    m_bCoversLayoutMode=(sCoverLayout=="True");

                    string sMoving = (string)myKey.GetValue("CoversMoving", "True");
                    m_bCoversMoving = (sMoving == "True");

                    string sAlphaBar = (string)myKey.GetValue("CoversAlphaBar", "True");
                    m_bCoversAlphaBar = (sAlphaBar == "True");

                    string sReverse = (string)myKey.GetValue("CoversSortModeReverse", "False");
                    m_bCoversSortModeReverse = (sReverse == "True");

                    string sArtistReverse = (string)myKey.GetValue("LibraryArtistSortModeReverse", "False");
                    m_bLibraryArtistSortModeReverse = (sArtistReverse == "True");

                    string sAlbumReverse = (string)myKey.GetValue("LibraryAlbumSortModeReverse", "False");
                    m_bLibraryAlbumSortModeReverse = (sAlbumReverse == "True");

                    m_sLastLibraryTab = (string)myKey.GetValue("LastLibraryTab", m_sLastLibraryTab);

                    string sPlaylistSimple = (string)myKey.GetValue("PlaylistSimple", "True");
                    m_bPlaylistSimple = (sPlaylistSimple == "True");

                    string sPlaylistMulti = (string)myKey.GetValue("PlaylistMultipass", "False");
                    m_bPlaylistMultipass = (sPlaylistMulti == "True");

                    string sTextOutline = (string)myKey.GetValue("TextOutline", "True");
                    m_bTextOutline = (sTextOutline == "True");

                    string sAutoSizeInfo = (string)myKey.GetValue("AutoSizeInfo", "True");
                    m_bAutoSizeInfo = (sAutoSizeInfo == "True");

                    string sAutoSizeHeight = (string)myKey.GetValue("AutoSizeInfoHeight", "True");
                    m_bAutoSizeInfoHeight = (sAutoSizeHeight == "True");

                    string sSlimConnector = (string)myKey.GetValue("UseSlimConnector", "False");
                    m_bUseSlimConnector = (sSlimConnector == "True");

                    string sShowPlaylistTotals = (string)myKey.GetValue("ShowPlaylistTotals", "True");
                    m_bShowPlaylistTotals = (sShowPlaylistTotals == "True");

                    string sAutoRescan = (string)myKey.GetValue("AutoRescanWithoutAsking", "False");
                    m_bAutoRescanWithoutAsking = (sAutoRescan == "True");

                    string sShowTracknum = (string)myKey.GetValue("ShowTrackNumInTitle", "True");
                    m_bShowTrackNumInTitle = (sShowTracknum == "True");

                    string sUseTags = (string)myKey.GetValue("UseTagsForNowPlaying", "True");
                    m_bUseTagsForNowPlaying = (sUseTags == "True");

                    string sUseIDForCoverArt = (string)myKey.GetValue("UseIDForNowPlayingCover", "True");
                    m_bUseIDForNowPlayingCover = (sUseIDForCoverArt == "True");

                    string sFavourAlbumArtist = (string)myKey.GetValue("FavourAlbumArtistOverArtist", "True");
                    m_bFavourAlbumArtistOverArtist = (sFavourAlbumArtist == "True");

                    string sFavourPrimaryArtist = (string)myKey.GetValue("FavourPrimaryArtistOverArtist", "True");
                    m_bFavourPrimaryArtistOverArtist = (sFavourPrimaryArtist == "True");

                    string sNoAlbumVA = (string)myKey.GetValue("TreatNoAlbumAsVA", "False");
                    m_bTreatNoAlbumAsVA = (sNoAlbumVA == "True");

                    string sNormalise = (string)myKey.GetValue("NormaliseNowPlayingDisplay", "True");
                    m_bNormaliseNowPlayingDisplay = (sNormalise == "True");

                    string sEmbedLibrary = (string)myKey.GetValue("EmbedLibrary", "True");
                    m_bEmbedLibrary = (sEmbedLibrary == "True");

                    string sAutoSizePlaylist = (string)myKey.GetValue("AutoSizePlaylist", "True");
                    m_bAutoSizePlaylist = (sAutoSizePlaylist == "True");

                    string sMinStart = (string)myKey.GetValue("AlwaysStartMinimized", "False");
                    m_bAlwaysStartMinimized = (sMinStart == "True");

                    // No range check is made on stored enum numbers, so any integer in the
                    // registry becomes the enum value, including numbers with no named member.
                    nOutput = (int)m_eBackgroundMode;
                    m_eBackgroundMode = (BackgroundMode)myKey.GetValue("BackgroundMode", nOutput);
                    nOutput = (int)m_eCoverDrawMode;
                    m_eCoverDrawMode = (CoverMode)myKey.GetValue("CoverDrawMode", nOutput);

                    nOutput = (int)m_eColourSortMode;
                    m_eColourSortMode = (ColourSortMode)myKey.GetValue("ColourSortMode", nOutput);
                    nOutput = (int)m_eEnterMode;
                    m_eEnterMode = (EnterMode)myKey.GetValue("EnterMode", nOutput);
                    nOutput = (int)m_eDoubleClickMode;
                    m_eDoubleClickMode = (EnterMode)myKey.GetValue("DoubleClickMode", nOutput);
                    nOutput = (int)m_ePartyPlayMode;
                    m_ePartyPlayMode = (EnterMode)myKey.GetValue("PartyPlayMode", nOutput);
                    nOutput = (int)m_ePartyDropMode;
                    m_ePartyDropMode = (EnterMode)myKey.GetValue("PartyDropMode", nOutput);
                    nOutput = (int)m_eLibraryFocus;
                    m_eLibraryFocus = (LibraryFocus)myKey.GetValue("LibraryFocus", nOutput);
                    nOutput = (int)m_eScanMethod;
                    m_eScanMethod = (ScanMethod)myKey.GetValue("ScanMethod", nOutput);
                    nOutput = (int)m_eToastDisplay;
                    m_eToastDisplay = (ToastDisplay)myKey.GetValue("ToastDisplayMethod", nOutput);
                    nOutput = (int)m_eAmazonRegion;
                    m_eAmazonRegion = (AmazonRegion)myKey.GetValue("AmazonRegion", nOutput);


                    // Toast timing and opacity values are taken as stored, with no clamping.
                    // Out-of-range numbers reach the fields as they are.
                    m_nToastShowRate   = (int)myKey.GetValue("ToastShowRate", m_nToastShowRate);
                    m_nToastHoldTime   = (int)myKey.GetValue("ToastHoldTime", m_nToastHoldTime);
                    m_nToastOpacity    = (int)myKey.GetValue("ToastOpacity", m_nToastOpacity);
                    m_nToastHideRate   = (int)myKey.GetValue("ToastHideRate", m_nToastHideRate);
                    m_nToastFadeStep   = (int)myKey.GetValue("ToastFadeStep", m_nToastFadeStep);

                    // Splitter positions are plain ints and fall back to their current values like
                    // the other numeric reads.
                    m_nSplitterRatio            = (int)myKey.GetValue("SplitterRatio", m_nSplitterRatio);
                    m_nLibraryHorizontalSplitter= (int)myKey.GetValue("LibraryHorizontalSplitter", m_nLibraryHorizontalSplitter);
                    m_nLibraryVerticalSplitter  = (int)myKey.GetValue("LibraryVerticalSplitter", m_nLibraryVerticalSplitter);
                }
            }
            catch(Exception ex)
            {
                // Only the message is logged. Fields read before the failing value keep their new
                // values, and every field after it keeps the value it had before the call.
                AddToLog("EXCEPTION: LoadRegistry - " + ex.Message);
            }

            AddToLog("LoadRegistry 5");
			
            // Colours

			RegistryKey colKey;

            // This block runs even when the first one threw or found no key. Colours can still
            // load when the main settings could not.
            try
            {
                AddToLog("LoadRegistry 6");
			    // The Colours subkey is separate from the main key. A missing subkey leaves every
			    // colour, width and opacity as it was.
			    colKey = Registry.CurrentUser.OpenSubKey("Software\\Moose\\Colours", false);
                if(colKey != null)
                {
                    AddToLog("LoadRegistry 7");
				    // Defaults are applied only when the subkey exists and before any override. A
				    // colour absent from the subkey then ends up at its default, not at whatever
				    // it held before this call.
				    SetDefaultColours();

				    // The cast to int? yields null when the value is missing, so that colour keeps
				    // its default. A stored DWORD is unboxed. Any other stored type throws and
				    // ends the rest of this block.
				    int? colNumObj;
				    colNumObj = (int?)colKey.GetValue("NowPlayingOutlineColour");
				    if(colNumObj != null) 
					    m_colNPOutline = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("NowPlayingFillColour1");
				    if(colNumObj != null) 
					    m_colNPFill1 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("NowPlayingFillColour2");
				    if(colNumObj != null) 
					    m_colNPFill2 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistForeColour");
				    if(colNumObj != null) 
					    m_colPLFore = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour1");
				    if(colNumObj != null) 
					    m_colPLBack1 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour2");
				    if(colNumObj != null) 
					    m_colPLBack2 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistForeColourPlaying");
				    if(colNumObj != null) 
					    m_colPLForePlaying = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour1Playing");
				    if(colNumObj != null) 
					    m_colPLBackPlaying1 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour2Playing");
				    if(colNumObj != null) 
					    m_colPLBackPlaying2 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistForeColourSelected");
				    if(colNumObj != null) 
					    m_colPLForeSel = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour1Selected");
				    if(colNumObj != null) 
					    m_colPLBackSel1 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour2Selected");
				    if(colNumObj != null) 
					    m_colPLBackSel2 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistForeColourPlaySel");
				    if(colNumObj != null) 
					    m_colPLForeSelPlaying = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour1PlaySel");
				    if(colNumObj != null) 
					    m_colPLBackSelPlaying1 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistBackColour2PlaySel");
				    if(colNumObj != null) 
					    m_colPLBackSelPlaying2 = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistHeaderText");
				    if(colNumObj != null) 
					    m_colPLHeaderText = Color.FromArgb((int)colNumObj);

				    colNumObj = (int?)colKey.GetValue("PlaylistHeaderFill1");
				    if(colNumObj != null) 
					    m_colPLHeaderFill1 = Color.FromArgb((int)colNumObj);
                
				    colNumObj = (int?)colKey.GetValue("PlaylistHeaderFill2");
				    if(colNumObj != null) 
					    m_colPLHeaderFill2 = Color.FromArgb((int)colNumObj);
                
                    // Outline and seek-bar widths and opacities use the same nullable pattern but
                    // are kept as plain ints, not colours.
                    int? colIntObj;

                    colIntObj = (int?)colKey.GetValue("NowPlayingOutlineWidth");
                    if (colIntObj != null)
                        m_NPOutlineWidth = (int)colIntObj;

                    colIntObj = (int?)colKey.GetValue("NowPlayingOutlineOpacity");
                    if (colIntObj != null)
                        m_NPOutlineOpacity = (int)colIntObj;

                    colIntObj = (int?)colKey.GetValue("NowPlayingFillOpacity");
                    if (colIntObj != null)
                        m_NPFillOpacity = (int)colIntObj;

                    colIntObj = (int?)colKey.GetValue("SeekBarSurroundWidth");
                    if (colIntObj != null)
                        m_SeekBarSurroundWidth = (int)colIntObj;

                    colIntObj = (int?)colKey.GetValue("SeekBarSurroundOpacity");
                    if (colIntObj != null)
                        m_SeekBarSurroundOpacity = (int)colIntObj;

                    colNumObj = (int?)colKey.GetValue("SeekBarColour");
                    if (colNumObj != null)
                        m_colSeekBar = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("SeekBarColourHiTop");
                    if (colNumObj != null)
                        m_colSeekBarHighlightTop = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("SeekBarColourHiBot");
                    if (colNumObj != null)
                        m_colSeekBarHighlightBottom = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("SeekBarColourBackTop");
                    if (colNumObj != null)
                        m_colSeekBarBackTop = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("SeekBarColourBackBot");
                    if (colNumObj != null)
                        m_colSeekBarBackBottom = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("SeekBarColourSurround");
                    if (colNumObj != null)
                        m_colSeekBarSurround = Color.FromArgb((int)colNumObj);

                    // Title-bar and border colours are assigned through properties rather than
                    // fields, so any logic in those setters runs here.
                    colNumObj = (int?)colKey.GetValue("TitleBarActiveColour");
                    if (colNumObj != null)
                        ColourTitleBarActive = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("TitleBarPassiveColour");
                    if (colNumObj != null)
                        ColourTitleBarPassive = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("InnerBorderColour");
                    if (colNumObj != null)
                        ColourInnerBorder = Color.FromArgb((int)colNumObj);

                    colNumObj = (int?)colKey.GetValue("OuterBorderColour");
                    if (colNumObj != null)
                        ColourOuterBorder = Color.FromArgb((int)colNumObj);
                }
            }
            catch(Exception ex)
            {
                // A failure here stops the remaining colour reads. Values already read are kept,
                // and the rest stay at their defaults.
                AddToLog("EXCEPTION: LoadRegistry - " + ex.Message);
            }

            AddToLog("LoadRegistry 8");
            
            // This always runs, after missing keys or caught exceptions too, so the window is
            // repainted with whatever values were loaded.
            UpdateWindowColours();
        }

		#endregion

		/// <summary>
		/// Check box states reach the settings only here. Cancelling or closing the form by other
		/// means leaves them unchanged. The text boxes are not handled here because their own
		/// change handlers store and save each edit.
		/// </summary>
		private void buttonOk_Click(object sender, EventArgs e)
		{
			CopySQLiteDB			= checkCopyBeforeScan.Checked;
			CopySQLiteDBForCheck	= checkCopyBeforeChecking.Checked;
			UnbindDB				= checkUnbindDB.Checked;
			AddSeperately			= checkAddSeperately.Checked;
			DisableScreensavers		= checkDisableScreensavers.Checked;
			GlobalHotKeys			= checkHotKeys.Checked;
			MediaKeys				= checkMediaKeys.Checked;
			MediaKeysVolume			= checkMediaKeysVolume.Checked;
			AlwaysStartMinimized	= checkStartMinimized.Checked;
			TrayIconPause			= checkIconPause.Checked;
			DisplayCoverArt			= checkCoverArt.Checked;
			UseIDForNowPlayingCover	= checkUseIDForCoverArt.Checked;
			FavourAlbumArtistOverArtist=checkFavourAlbumArtist.Checked;
			FavourPrimaryArtistOverArtist=checkFavourPrimaryArtist.Checked;
			TreatNoAlbumAsVA		= checkTreatNoAlbumAsVA.Checked;
			SimplifyGenres			= checkSimplifyGenres.Checked;
			CoverArtAmazon			= checkCoverArtAmazon.Checked;
			// The advanced check box is the inverse of PlaylistSimple, so ticking it stores
			// PlaylistSimple as false.
			PlaylistSimple			= (checkAdvanced.Checked == false);
			PlaylistMultipass		= checkMultipass.Checked;
			TextOutline				= checkDrawWithOutline.Checked;
			UpdateThumbnails        = checkUpdateThumbnailCache.Checked;
			UndoEnabled             = checkUndoEnabled.Checked;
			
			FastScan                = checkFastScan.Checked;
			OutOfDateWarnings       = checkOutOfDateWarnings.Checked;

			AutoRescanWithoutAsking = checkAutoRescan.Checked;

			ShowTooltips			= checkShowTooltips.Checked;
			ShowTrackNumInTitle		= checkShowTrackNum.Checked;

			AutoSizeInfo			= checkAutoSizeInfo.Checked;
			AutoSizeInfoHeight		= checkAutoSizeHeight.Checked;
			AutoSizePlaylist		= checkAutoSizePlaylist.Checked;

			UseSlimConnector		= checkNetworkSink.Checked;
		
			PartyShowContextMenus	= checkBoxPartyContextMenus.Checked;
			PartyShowMainMenu		= checkBoxShowMainMenu.Checked;
			PartyShowOptions		= checkBoxAllowOptions.Checked;
			PartyReorderPlaylist    = checkBoxPartyDragDropPlaylist.Checked;
            PartySeeking            = checkBoxPartySeeking.Checked;

			// Saving comes after every property is assigned, so the saved state includes all of
			// this dialog's check boxes. Close follows only after saving.
			SaveRegistry();

			Close();
		}

		/// <summary>
		/// Returns true when the whole string looks like a number that may have a sign, comma
		/// groups, a decimal part and an exponent.
		/// </summary>
		bool isNumeric(string stringToCheck)
		{
			// The first alternative needs at least one leading digit, and the second needs a
			// decimal point followed by digits. An empty string matches neither and fails. "9090",
			// "9,090", "-12" and ".5" all match. An exponent needs an explicit sign, so "1e+5"
			// matches and "1e5" does not.
			return new Regex(@"(^[-+]?\d+(,?\d*)*\.?\d*([Ee][-+]\d*)?$)|(^[-+]?\d?(,?\d*)*\.\d+([Ee][-+]\d*)?$)").Match(stringToCheck).Success;
		}

		/// <summary>
		/// The new text is stored and SaveRegistry is called before the check. The error icon only
		/// flags a non-numeric entry and does not stop it being kept.
		/// </summary>
		private void textBoxPort_TextChanged(object sender, System.EventArgs e)
		{
			m_sPort = textBoxPort.Text;
			SaveRegistry();
			if(m_sPort.Length>0 && isNumeric(m_sPort))
			{
				errorProvider.SetError(textBoxPort, "");
			}
			else
			{
				// Setting a non-empty message shows the error icon next to the box. The
				// empty-string call above clears it.
				errorProvider.SetError(textBoxPort, "The CLI Port must be a numeric - often 9090");
			}
		}

		/// <summary>
		/// Only emptiness is checked. Any non-empty text, whatever its form, clears the error.
		/// </summary>
		private void textBoxTelnetIP_TextChanged(object sender, System.EventArgs e)
		{
			m_sTelnetIP = textBoxTelnetIP.Text;
			SaveRegistry();
			if(m_sTelnetIP.Length>0)
			{
				errorProvider.SetError(textBoxTelnetIP, "");
			}
			else
			{
				errorProvider.SetError(textBoxTelnetIP, "Enter the Server's IP address in this field");
			}
		}

		private void MooseOptions_Load(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// SaveRegistry is called on every keystroke, so each partial value is handed over as it is
		/// typed. The user name, password, tagger, thumbnail cache and album size handlers below
		/// follow the same pattern.
		/// </summary>
		private void textBoxCopy_TextChanged(object sender, System.EventArgs e)
		{
			m_sCopyPath=textBoxCopy.Text;
			SaveRegistry();
		}

		private void textBoxUserName_TextChanged(object sender, System.EventArgs e)
		{
			m_sUserName=textBoxUserName.Text;
			SaveRegistry();
		}

		private void textBoxPassword_TextChanged(object sender, System.EventArgs e)
		{
			m_sPassword=textBoxPassword.Text;
			SaveRegistry();
		}

		/// <summary>
		/// This handler and the arguments handler below assign through properties, while the
		/// handlers around them write the backing fields directly.
		/// </summary>
		private void textBoxSqueezeSlave_TextChanged(object sender, System.EventArgs e)
		{
			SqueezeSlavePath = textBoxSqueezeSlave.Text;
			SaveRegistry();
		}

		private void textBoxSqueezeSlaveArgs_TextChanged(object sender, System.EventArgs e)
		{
            SqueezeSlaveArgs = textBoxSqueezeSlaveArgs.Text;
			SaveRegistry();
		}

		private void textBoxTagger_TextChanged(object sender, System.EventArgs e)
		{
			m_sTaggerPath = textBoxTagger.Text;
			SaveRegistry();
		}

		private void textBoxThumbnailCache_TextChanged(object sender, System.EventArgs e)
		{
			m_sThumbnailCache = textBoxThumbnailCache.Text;
			SaveRegistry();
		}

		private void textBoxAlbumSize_TextChanged(object sender, System.EventArgs e)
		{
			m_sAlbumSize = textBoxAlbumSize.Text;
			SaveRegistry();
		}

		/// <summary>
		/// Parses the height, caps it at 2000 and resets it to 100 when the text is not a valid
		/// int. It saves in every case. For example, "150" stores 150 with no error, "5000" stores
		/// 2000 and shows a warning, and "abc" or an empty box stores 100.
		/// </summary>
		private void textBoxThumbnailHeight_TextChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Convert.ToInt32 throws FormatException for non-numeric or empty text and
				// OverflowException for values outside the int range. Both are handled by the
				// catch below.
				m_nThumbnailCacheHeight = Convert.ToInt32(textBoxThumbnailHeight.Text);
				errorProvider.SetError(textBoxThumbnailHeight, "");

				// Only the upper bound is enforced. Zero and negative numbers are stored without
				// any error.
				if(m_nThumbnailCacheHeight > 2000)
				{
					errorProvider.SetError(textBoxThumbnailHeight, "Large values here are a bad idea. The default is 100.");
					if(m_nThumbnailCacheHeight > 2000)
					{
						// The field is capped, but the text box still shows the typed number. The
						// field and the box can then disagree, for example 2000 stored while 5000
						// is displayed.
						m_nThumbnailCacheHeight = 2000;
					}
				}
				else
				{
					errorProvider.SetError(textBoxThumbnailHeight, "");
				}
			}
			catch
			{
				// Any parse failure resets the field to 100 and shows this message.
				errorProvider.SetError(textBoxThumbnailHeight, "Thumbnail Height must be a number. The default is 100.");
				m_nThumbnailCacheHeight = 100;
			}

			// The save runs on every path, including after a failed parse, which stores the
			// fallback of 100.
			SaveRegistry();
		}

		/// <summary>
		/// Runs on the scan thread and passes the library folder path to the main form's rescan.
		/// </summary>
		private void DoRescanFolders()
		{
			m_frmMain.DoRescan(ScanMethod.Folder, m_sLibraryPath, "", "", true, "", false);
			// Clearing the shared thread reference when the work ends lets the next DoRescan call
			// start a new thread. The other worker methods below end the same way.
			m_scanThread = null;
		}

		/// <summary>
		/// The MySQL rescan passes the database name, user, password and port instead of a path.
		/// </summary>
		private void DoRescanMySQL()
		{
			m_frmMain.DoRescan(ScanMethod.MySql, m_sMySqlDBName, m_sMySqlUser, m_sMySqlPassword, true, m_sMySqlPort, true);
			m_scanThread = null;
		}

		/// <summary>
		/// The SQLite rescan passes the database file path.
		/// </summary>
		private void DoRescanSQLite()
		{
			m_frmMain.DoRescan(ScanMethod.SQLite, m_sDBPath, "", "", true, "", false);
			m_scanThread = null;
		}

		/// <summary>
		/// Used for the MySqlLive method. It clears the library through the main form instead of
		/// rescanning.
		/// </summary>
		private void DoClearLibrary()
		{
			m_frmMain.ClearLibrary();
			m_scanThread = null;
		}

		/// <summary>
		/// Starts at most one scan thread at a time and returns it so the caller can track or wait
		/// on it. While a thread from an earlier call is still set, that existing thread is
		/// returned and no new work starts.
		/// </summary>
		public Thread DoRescan()
		{
			if(m_scanThread==null)
			{
				// A ScanningMethod value with no matching case leaves m_scanThread null, so
				// nothing starts and null is returned.
				switch(ScanningMethod)
				{
					case ScanMethod.Folder:
						m_scanThread = new Thread(new ThreadStart(DoRescanFolders));
						break;
					case ScanMethod.MySql:
						m_scanThread = new Thread(new ThreadStart(DoRescanMySQL));
						break;
					case ScanMethod.SQLite:
						m_scanThread = new Thread(new ThreadStart(DoRescanSQLite));
						break;
					// The MySqlLive choice clears the library rather than scanning it.
					case ScanMethod.MySqlLive:
						m_scanThread = new Thread(new ThreadStart(DoClearLibrary));
						break;
				}

				if(m_scanThread!=null)
				{
					// A background thread does not keep the process alive, so closing the
					// application does not wait for a running scan.
					m_scanThread.IsBackground = true;
					m_scanThread.Start();
				}
			}

			// This is either the thread just started, one already running, or null when no case
			// matched.
			return m_scanThread;
		}


	}
}

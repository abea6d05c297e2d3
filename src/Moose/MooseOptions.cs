/*
 * Keeps the program's settings in fields of a partial options form, exposes them as properties,
 * and reacts to the form's controls. Control event handlers copy each changed value into its field
 * and call SaveRegistry, and most property setters do the same, so settings are written out as
 * they change; some setters (fonts, playlist, covers layout) only update the field. Static members
 * share the player client list and the logging switch with the rest of the program, and AddToLog
 * appends to log.txt while logging is on. Other handlers pick the scan source and files, start a
 * single background artwork caching thread, and pass player synchronisation requests to the main
 * form.
 */
namespace Moose
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Diagnostics;
  using System.Net;
  using System.IO;
  
  public partial class MooseOptions: MooseBaseForm
  {
    #region events
    /// <summary>
    /// Copies the scan-related check boxes into their properties before DoRescan is called, so the
    /// stored options match what the form shows when the rescan starts. Each of these five setters
    /// calls SaveRegistry itself, so one click saves five times.
    /// </summary>
    void buttonRescanDB_Click (object sender, System.EventArgs e)    
    {
      FastScan						= checkFastScan.Checked;
      OutOfDateWarnings				= checkOutOfDateWarnings.Checked;

      CopySQLiteDB					= checkCopyBeforeScan.Checked;
      CopySQLiteDBForCheck			= checkCopyBeforeChecking.Checked;

      UpdateThumbnails				= checkUpdateThumbnailCache.Checked;

      DoRescan();
    }

    /// <summary>
    /// Runs on every keystroke, so the stored SQLite path and the registry follow each partial
    /// edit. It also fires when buttonBrowseSQLite_Click writes a chosen file into the box.
    /// </summary>
    void textBoxDB_TextChanged (object sender, System.EventArgs e)
    {
      // As we type, update the registry setting
      m_sDBPath					= textBoxDB.Text;
      SaveRegistry();
    }

    public string GetPlayerAddress()
    {
      // Player address can either be IP or MAC
      string		sAddress		= "";
      if (m_nPlayer == 2)
      {
        sAddress					= m_sPlayer2;
      }
      else
      {
        sAddress					= m_sPlayer1;
      }

      if (IsMAC(sAddress) == false)
      {
        // Is an IP, return as it is
        return sAddress;
      }
      
      // Is a MAC, return 17 chars in lower case
      int			iMACLength		= 17;
      // A 16-character string also passes IsMAC; being shorter than 17 it is only lower-cased, not
      // cut.
      int			iAddLength		= sAddress.Length;
      if (iAddLength > iMACLength)
      {
        sAddress					= sAddress.Substring(0, iMACLength);
      }
      
      // Lower case
      sAddress						= sAddress.ToLower();
      
      return sAddress;
    }

    /// <summary>
    /// Treats a string as a MAC address when it has at least 16 characters and colons at indices 2,
    /// 5, 8 and 11, as in "aa:bb:cc:dd:ee:ff". The hex digits and the colon at index 14 are not
    /// examined. A null argument throws rather than returning false, because Length is read first.
    /// </summary>
    public bool IsMAC(string sMAC)
    {
      if (sMAC.Length < 16)
      {
        return false;
      }

      if (sMAC[11] != ':') {return false;}
      if (sMAC[ 8] != ':') {return false;}
      if (sMAC[ 5] != ':') {return false;}
      if (sMAC[ 2] != ':') {return false;}
      
      return true;
    }

    /// <summary>
    /// Returns true when IPAddress.Parse accepts the text as an IPv4 or IPv6 address. A null or
    /// malformed string makes Parse throw, which is caught and turned into false. The parsed object
    /// is discarded.
    /// </summary>
    public bool IsIP(string sIP)
    {
      try
      {
        IPAddress	ipObject		= IPAddress.Parse(sIP);
        //returns true if the string parses as an IP address
        return true;
      }
      catch (Exception exception)
      {
      }
      return false;
    }

    /// <summary>
    /// CycleBackgroundColours and CoverRequestURL only hold their values; their setters do not call
    /// SaveRegistry.
    /// </summary>
    public bool CycleBackgroundColours
    {
      get
      {
        return m_bCycleBackgroundColours;
      }
      set
      {
        m_bCycleBackgroundColours		= value;
      }
    }

    public string CoverRequestURL
    {
      get
      {
        return m_sCoverRequestURL;
      }
      set
      {
        m_sCoverRequestURL = value;
      }
    }

    /// <summary>
    /// Parses m_sAlbumSize as an integer and uses it only when it is above 4. Otherwise the height
    /// falls back to 28, including when Convert throws on text that is not a number. For example
    /// "40" gives 40, while "3" or "big" give 28.
    /// </summary>
    public int GetAlbumHeight()
    {
      try
      {
        int		iSize			= Convert.ToInt32(m_sAlbumSize);
        if (iSize > 4)
        {
          return iSize;
          }
        }
      catch
      {
      }
      return 28;
    }

    /// <summary>
    /// Casts the selected index straight to BackgroundMode, so the combo's items must stay in the
    /// same order as the enum's values. Besides saving, it raises FireGUIChangedEvent, which the
    /// other combo handlers in this file do not.
    /// </summary>
    void comboBoxBackground_SelectedIndexChanged (object sender, System.EventArgs e)    
    {
      int	iIndex								= comboBoxBackground.SelectedIndex;
      m_eBackgroundMode						= (BackgroundMode)iIndex;

      SaveRegistry();
      FireGUIChangedEvent();
    }
    
    /// <summary>
    /// The index is cast directly, so the item order must match ToastDisplay's values.
    /// </summary>
    void comboToastDisplay_SelectedIndexChanged (object sender, System.EventArgs e)    
    {
      int	iIndex								= comboToastDisplay.SelectedIndex;
      m_eToastDisplay							= (ToastDisplay)iIndex;
      SaveRegistry();
    }
    
    void comboBoxEnterKey_SelectedIndexChanged (object sender, System.EventArgs e)
    {
      int 	iIndex								= comboBoxEnterKey.SelectedIndex;
      m_eEnterMode								= (EnterMode)iIndex;
      SaveRegistry();
    }

    /// <summary>
    /// Maps the double-click combo onto the same EnterMode enum as the Enter key combo, so both
    /// lists must share one item order.
    /// </summary>
    void comboBoxDoubleClick_SelectedIndexChanged (object sender, System.EventArgs e)
    {
      int 	iIndex								= comboBoxDoubleClick.SelectedIndex;
      m_eDoubleClickMode						= (EnterMode)iIndex;
      SaveRegistry();
    }

    /// <summary>
    /// USEnglish and AmazonSoapURL both read m_eAmazonRegion, so this choice also changes what they
    /// return.
    /// </summary>
    void comboAmazon_SelectedIndexChanged (object sender, System.EventArgs e)
    {
      int 	iIndex								= comboAmazon.SelectedIndex;
      m_eAmazonRegion							= (AmazonRegion)iIndex;
      SaveRegistry();
    }

    #endregion

    #region vars

    /// <summary>
    /// Setters in this region mostly store the value and call SaveRegistry at once, so assigning
    /// several properties in a row saves once per assignment.
    /// </summary>
    public string ColumnHeaderSizes
    {
      get
      {
        return m_sColumnHeaderSizes;
      }
      set
      {
        m_sColumnHeaderSizes				= value;
        SaveRegistry();
      }
    }
    
    public string ColumnHeaderStates
    {
      get
      {
        return m_sColumnHeaderStates;
      }
      set
      {
        m_sColumnHeaderStates				= value;
        SaveRegistry();
      }
    }

    public string LibraryColumnHeaderStates
    {
      get
      {
        return m_sLibraryColumnHeaderStates;
      }
      set
      {
        m_sLibraryColumnHeaderStates		= value;
        SaveRegistry();
      }
    }
   
    public bool MinimiseToTray
    {
      get
      {
        return m_bMinimiseToTray;
      }
      set
      {
        m_bMinimiseToTray					= value;
        SaveRegistry();
      }
    }
    
    public bool DisableScreensavers
    {
      get
      {
        return m_bDisableScreensavers;
      }
      set
      {
        m_bDisableScreensavers				= value;
        SaveRegistry();
      }
    }
    
    /// <summary>
    /// Static, so one client list is shared by every instance and by static helpers such as
    /// FindPlayerClient. The setter swaps the list without saving.
    /// </summary>
    public static ArrayList Clients
    {
      get
      {
        return m_listClients;
      }
      set
      {
        m_listClients						= value;
      }
    }
    
    /// <summary>
    /// Walks Clients in order and returns the first client whose MAC equals sMac ignoring case, so
    /// "AA:BB" matches "aa:bb". Returns null when none matches. Clients must have been set, because
    /// enumerating a null list throws.
    /// </summary>
    public static PlayerClient FindPlayerClient(string sMac)
    {
      foreach (PlayerClient pClient in Clients)
      {
        if (String.Compare(pClient.MAC, sMac, true) == 0)
        {
          return pClient;
        }
      }
      return null;
    }    
    
    /// <summary>
    /// Read-only static access to the shared custom button set; there is no setter.
    /// </summary>
    public static CustomButtons CustomButtonList
    {
      get
      {
        return m_CustomButtons;
      }
    }

    public bool GlobalHotKeys
    {
      get
      {
        return m_bGlobalHotKeys;
      }
      set
      {
        m_bGlobalHotKeys			= value;
        SaveRegistry();
      }
    }
    
    public bool MediaKeys
    {
      get
      {
        return m_bMediaKeys;
      }
      set
      {
        m_bMediaKeys				= value;
        SaveRegistry();
      }
    }
    
    public bool MediaKeysVolume
    {
      get
      {
        return m_bMediaKeysVolume;
      }
      set
      {
        m_bMediaKeysVolume			= value;
        SaveRegistry();
      }
    }
    
    public bool TrayIconPause
    {
      get
      {
        return m_bTrayIconPause;
      }
      set
      {
        m_bTrayIconPause			= value;
        SaveRegistry();
      }
    }

    /// <summary>
    /// Has no backing field or setter, so it reports true in every case.
    /// </summary>
    public bool QueuedCLI
    {
      get
      {
        return true;
      }
    }

    public bool CopySQLiteDB
    {
      get
      {
        return m_bCopySQLiteDB;
      }
      set
      {
        m_bCopySQLiteDB				= value;
        SaveRegistry();
      }
    }

    public bool CopySQLiteDBForCheck
    {
      get
      {
        return m_bCopySQLiteDBForCheck;
      }
      set
      {
        m_bCopySQLiteDBForCheck		= value;
        SaveRegistry();
      }
    }
    
    public bool UnbindDB
    {
      get
      {
        return m_bUnbindDB;
      }
      set
      {
        m_bUnbindDB					= value;
        SaveRegistry();
      }
    }
    
    public bool AddSeperately
    {
      get
      {
        return m_bAddSeperately;
      }
      set
      {
        m_bAddSeperately			= value;
        SaveRegistry();
      }
    }
    
    public bool AlwaysStartMinimized
    {
      get
      {
        return m_bAlwaysStartMinimized;
      }
      set
      {
        m_bAlwaysStartMinimized     = value;
        SaveRegistry();
      }
    }
    
    public bool SimplifyGenres
    {
      get
      {
        return m_bSimplifyGenres;
      }
      set
      {
        m_bSimplifyGenres			= value;
        SaveRegistry();
      }
    }
    
    public bool UpdateThumbnails
    {
      get
      {
        return m_bUpdateThumbnails;
      }
      set
      {
        m_bUpdateThumbnails			= value;
        SaveRegistry();
      }
    }
    
    public bool UndoEnabled
    {
      get
      {
        return m_bUndoEnabled;
      }
      set
      {
        m_bUndoEnabled				= value;
        SaveRegistry();
      }
    }
    
    public bool FastScan
    {
      get
      {
        return m_bFastScan;
      }
      set
      {
        m_bFastScan					= value;
        SaveRegistry();
      }
    }
    
    public bool OutOfDateWarnings
    {
      get
      {
        return m_bOutOfDateWarnings;
      }
      set
      {
        m_bOutOfDateWarnings		= value;
        SaveRegistry();
      }
    }
    
    public bool ShowTooltips
    {
      get
      {
        return m_bShowTooltips;
      }
      set
      {
        m_bShowTooltips				= value;
        SaveRegistry();
      }
    }
    
    
  
    /// <summary>
    /// Derived rather than stored: true only for AmazonRegion.US, false for every other region.
    /// </summary>
    public bool USEnglish
    {
      get
      {
        return (m_eAmazonRegion == AmazonRegion.US);
      }
    }

    public bool DisplayCoverArt
    {
      get
      {
        return m_bDisplayCoverArt;
      }
      set
      {
        m_bDisplayCoverArt			= value;
        SaveRegistry();
      }
    }
    
    public bool CoverArtAmazon
    {
      get
      {
        return m_bCoverArtAmazon;
      }
      set
      {
        m_bCoverArtAmazon			= value;
        SaveRegistry();
      }
    }
    
    public string BackgroundBitmapPath
    {
      get
      {
        return m_sBackgroundBitmapPath;
      }
      set
      {
        m_sBackgroundBitmapPath  = value;
        SaveRegistry();
      }
    }
    
    public BackgroundMode BackgroundCycleMode
    {
      get
      {
        return m_eBackgroundMode;
      }
      set
      {
        m_eBackgroundMode  = value;
        SaveRegistry();
      }
    }
    
    public CoverMode CoverDrawMode
    {
      get
      {
        return m_eCoverDrawMode;
      }
      set
      {
        m_eCoverDrawMode  = value;
        SaveRegistry();
      }
    }

    public ColourSortMode ColourSortingMode
    {
      get
      {
        return m_eColourSortMode;
      }
      set
      {
        m_eColourSortMode = value;
        SaveRegistry();
      }
    }

    public SORT_MODE CoversSortingMode
    {
      get
      {
        return m_eCoversSortMode;
      }
      set
      {
        m_eCoversSortMode = value;
        SaveRegistry();
      }
    }
    
    public SORT_MODE LibraryArtistSortMode
    {
      get
      {
        return m_eLibraryArtistSortMode;
      }
      set
      {
        m_eLibraryArtistSortMode	= value;
        SaveRegistry();
      }
    }
    
    public SORT_MODE LibraryAlbumSortMode
    {
      get
      {
        return m_eLibraryAlbumSortMode;
      }
      set
      {
        m_eLibraryAlbumSortMode		= value;
        SaveRegistry();
      }
    }
    
    public string CoversGenres
    {
      get
      {
        return m_sCoversGenres;
      }
      set
      {
        m_sCoversGenres				= value;
        SaveRegistry();
      }
    }
    
    public bool CoversSortingModeReverse
    {
      get
      {
        return m_bCoversSortModeReverse;
      }
      set
      {
        m_bCoversSortModeReverse = value;
        SaveRegistry();
      }
    }
    
    public bool LibraryArtistSortModeReverse
    {
      get
      {
        return m_bLibraryArtistSortModeReverse;
      }
      set
      {
        m_bLibraryArtistSortModeReverse = value;
        SaveRegistry();
      }
    }
    
    public bool LibraryAlbumSortModeReverse
    {
      get
      {
        return m_bLibraryAlbumSortModeReverse;
      }
      set
      {
        m_bLibraryAlbumSortModeReverse = value;
        SaveRegistry();
      }
    }
    
    public ScanMethod ScanningMethod
    {
      get
      {
        return m_eScanMethod;
      }
      set
      {
        m_eScanMethod				= value;
        SaveRegistry();
      }
    }
    
    public ToastDisplay ToastDisplayMethod
    {
      get
      {
        return m_eToastDisplay;
      }
      set
      {
        m_eToastDisplay				= value;
        SaveRegistry();
      }
    }
    
    public int ToastShowRate
    {
      get
      {
        return m_nToastShowRate;
      }
      set
      {
        m_nToastShowRate			= value;
        SaveRegistry();
      }
    }
    
    public int ToastFadeStep
    {
      get
      {
        return m_nToastFadeStep;
      }
      set
      {
        m_nToastFadeStep			= value;
        SaveRegistry();
      }
    }
    
    public int ToastHoldTime
    {
      get
      {
        return m_nToastHoldTime;
      }
      set
      {
        m_nToastHoldTime			= value;
        SaveRegistry();
      }
    }
    
    public int ToastOpacity
    {
      get
      {
        return m_nToastOpacity;
      }
      set
      {
        m_nToastOpacity				= value;
        SaveRegistry();
      }
    }
    
    public int ToastHideRate
    {
      get
      {
        return m_nToastHideRate;
      }
      set
      {
        m_nToastHideRate			= value;
        SaveRegistry();
      }
    }
    
    public AmazonRegion AmazonRegionToUse
    {
      get
      {
        return m_eAmazonRegion;
      }
      set
      {
        m_eAmazonRegion				= value;
        SaveRegistry();
      }
    }
    
    /// <summary>
    /// Unlike most settings here, this setter does not call SaveRegistry.
    /// textPlaylistRequestChunks_TextChanged writes m_nPlaylistChunkItems directly and saves on its
    /// own.
    /// </summary>
    public int PlaylistChunkItems
    {
      get
      {
        return m_nPlaylistChunkItems;
      }
      set
      {
        m_nPlaylistChunkItems		= value;
      }
    }
    
    public bool PlaylistSimple
    {
      get
      {
        return m_bPlaylistSimple;
      }
      set
      {
        m_bPlaylistSimple			= value;
      }
    }
    
    public bool PlaylistMultipass
    {
      get
      {
        return m_bPlaylistMultipass;
      }
      set
      {
        m_bPlaylistMultipass		= value;
      }
    }
    
    public bool TextOutline
    {
      get
      {
        return m_bTextOutline;
      }
      set
      {
        m_bTextOutline				= value;
      }
    }

    public bool AutoSizeInfo
    {
      get
      {
        return m_bAutoSizeInfo;
      }
      set
      {
        m_bAutoSizeInfo				= value;
      }
    }

    public bool AutoSizeInfoHeight
    {
      get
      {
        return m_bAutoSizeInfoHeight;
      }
      set
      {
        m_bAutoSizeInfoHeight		= value;
      }
    }

    public bool UseSlimConnector
    {
      get
      {
        return m_bUseSlimConnector;
      }
      set
      {
        m_bUseSlimConnector				 = value;
      }
    }
    
    public bool ShowPlaylistTotals
    {
      get
      {
        return m_bShowPlaylistTotals;
      }
      set
      {
        m_bShowPlaylistTotals				= value;
      }
    }
    
    public bool AutoRescanWithoutAsking
    {
      get
      {
        return m_bAutoRescanWithoutAsking;
      }
      set
      {
        m_bAutoRescanWithoutAsking				= value;
        SaveRegistry();
      }
    }
    
    public bool ShowTrackNumInTitle
    {
      get
      {
        return m_bShowTrackNumInTitle;
      }
      set
      {
        m_bShowTrackNumInTitle					= value;
        SaveRegistry();
      }
    }
    
    public bool UseTagsForNowPlaying
    {
      get
      {
        return m_bUseTagsForNowPlaying;
      }
      set
      {
        m_bUseTagsForNowPlaying					= value;
        SaveRegistry();
      }
    }
    
    public bool UseIDForNowPlayingCover
    {
      get
      {
        return m_bUseIDForNowPlayingCover;
      }
      set
      {
        m_bUseIDForNowPlayingCover					= value;
        SaveRegistry();
      }
    }
    
    public bool FavourAlbumArtistOverArtist
    {
      get
      {
        return m_bFavourAlbumArtistOverArtist;
      }
      set
      {
        m_bFavourAlbumArtistOverArtist					= value;
        SaveRegistry();
      }
    }
    
    public bool FavourPrimaryArtistOverArtist
    {
      get
      {
        return m_bFavourPrimaryArtistOverArtist;
      }
      set
      {
        m_bFavourPrimaryArtistOverArtist					= value;
        SaveRegistry();
      }
    }
    
    public bool TreatNoAlbumAsVA
    {
      get
      {
        return m_bTreatNoAlbumAsVA;
      }
      set
      {
        m_bTreatNoAlbumAsVA					= value;
        SaveRegistry();
      }
    }
    
    public bool NormaliseNowPlayingDisplay
    {
      get
      {
        return m_bNormaliseNowPlayingDisplay;
      }
      set
      {
        m_bNormaliseNowPlayingDisplay					= value;
        SaveRegistry();
      }
    }
    
    public bool EmbedLibrary
    {
      get
      {
        return m_bEmbedLibrary;
      }
      set
      {
        m_bEmbedLibrary					= value;
        SaveRegistry();
      }
    }
    
    public bool AutoSizePlaylist
    {
      get
      {
        return m_bAutoSizePlaylist;
      }
      set
      {
        m_bAutoSizePlaylist					= value;
      }
    }
    
    public string LastLibraryTab
    {
      get
      {
        return m_sLastLibraryTab;
      }
      set
      {
        m_sLastLibraryTab				= value;
        SaveRegistry();
        
      }
    }
    
    /// <summary>
    /// The three font name setters only store the name. The font button handlers write the m_sFont
    /// fields directly and call SaveRegistry after the dialog closes.
    /// </summary>
    public string FontInfo
    {
      get
      {
        return m_sFontInfo;
      }
      set
      {
        m_sFontInfo				= value;
      }
    }
    
    public string FontLabel
    {
      get
      {
        return m_sFontLabel;
      }
      set
      {
        m_sFontLabel				= value;
      }
    }
    
    public string FontPlaylist
    {
      get
      {
        return m_sFontPlaylist;
      }
      set
      {
        m_sFontPlaylist				= value;
      }
    }
    
    /// <summary>
    /// Stored as a whole percentage. Setting 0.357 keeps (int)35.7 = 35, and reading gives back
    /// 0.35, so anything finer than hundredths is truncated. The setter saves immediately.
    /// </summary>
    public double SplitterRatio
    {
      get
      {
        return m_nSplitterRatio/100.0;
      }
      set
      {
        m_nSplitterRatio				= (int)(value * 100.0);
        SaveRegistry();
      }
    }
    
    /// <summary>
    /// Kept in hundredths of a point: setting 12.5 stores 1250, and reading divides by 100 to give
    /// 12.5. Any stored value of 200 or less, including the int field's default of zero, reads as
    /// the 16-point default instead. The setter does not call SaveRegistry.
    /// </summary>
    public float FontInfoSize
    {
      get
      {
        if (m_nFontInfoSize > 200)
        {
          return m_nFontInfoSize/100.0f;
          }
        
        return 16.0f;
      }
      set
      {
        m_nFontInfoSize				= (int)(value*100.0f);
      }
    }
    
    /// <summary>
    /// Uses the same hundredths scheme as FontInfoSize, but stored values of 200 or less fall back
    /// to 12 points.
    /// </summary>
    public float FontLabelSize
    {
      get
      {
        if (m_nFontLabelSize > 200)
        {
          return m_nFontLabelSize/100.0f;
          }
        
        return 12.0f;
      }
      set
      {
        m_nFontLabelSize				= (int)(value*100.0f);
      }
    }

    /// <summary>
    /// Uses the same hundredths scheme again, with a 12-point fallback.
    /// </summary>
    public float FontPlaylistSize
    {
      get
      {
        if (m_nFontPlaylistSize > 200)
        {
          return m_nFontPlaylistSize/100.0f;
          }
        
        return 12.0f;
      }
      set
      {
        m_nFontPlaylistSize				= (int)(value*100.0f);
      }
    }
    
    /// <summary>
    /// Stores m_colBackground without saving. ForegroundColour below reads a different source for
    /// its brightness test.
    /// </summary>
    public Color BackgroundColour
    {
      get
      {
        return m_colBackground;
      }
      set
      {
        m_colBackground				= value;
      }
    }
    
    /// <summary>
    /// Chooses a text colour to contrast with the background held by m_GraphicsUtils, not with
    /// m_colBackground. GetBrightness returns 0 to 1: a dark background below 0.5 gets Beige, and
    /// anything from 0.5 up gets DarkBlue. The property is read-only.
    /// </summary>
    public Color ForegroundColour
    {
      get
      {
        float fBrightness			= m_GraphicsUtils.BackgroundColour.GetBrightness();
        if (fBrightness < 0.5)
        {
          return System.Drawing.Color.Beige;
        }
        else
        {
          return System.Drawing.Color.DarkBlue;
        }
      }
    }

    /// <summary>
    /// Maps each of the six listed regions to its regional SOAP endpoint. Any other AmazonRegion
    /// value falls through the switch and gets the same endpoint as UK.
    /// </summary>
    public string AmazonSoapURL
    {
      get
      {
        switch (m_eAmazonRegion)
        {
          case AmazonRegion.Canada:
            return "http://soap.amazon.ca/onca/soap?Service=AWSECommerceService";

          case AmazonRegion.France:
            return "http://soap.amazon.fr/onca/soap?Service=AWSECommerceService";

          case AmazonRegion.Germany:
            return "http://soap.amazon.de/onca/soap?Service=AWSECommerceService";

          case AmazonRegion.Japan:
            return "http://soap.amazon.co.jp/onca/soap?Service=AWSECommerceService";

          case AmazonRegion.US:
            return "http://soap.amazon.com/onca/soap?Service=AWSECommerceService";

          case AmazonRegion.UK:
            return "http://soap.amazon.co.uk/onca/soap?Service=AWSECommerceService";
        }
        
        // Backup link
        return "http://soap.amazon.co.uk/onca/soap?Service=AWSECommerceService";
      }
    }

    /// <summary>
    /// The covers view settings from here to CoversHueMatch only hold values; none of their setters
    /// calls SaveRegistry.
    /// </summary>
    public bool CoversLayoutMode
    {
      get
      {
        return m_bCoversLayoutMode;
      }
      set
      {
        m_bCoversLayoutMode	= value;
      }
    }

    public bool CoversMoving
    {
      get
      {
        return m_bCoversMoving;
      }
      set
      {
        m_bCoversMoving	= value;
      }
    }

    public bool CoversAlphaBar
    {
      get
      {
        return m_bCoversAlphaBar;
      }
      set
      {
        m_bCoversAlphaBar	= value;
      }
    }

    public int CoversColourMode
    {
      get
      {
        return m_nCoversColourMode;
      }
      set
      {
        m_nCoversColourMode	= value;
      }
    }

    public int CoversMax
    {
      get
      {
        return m_nCoversMax;
      }
      set
      {
        m_nCoversMax	= value;
      }
    }

    public int CoversMin
    {
      get
      {
        return m_nCoversMin;
      }
      set
      {
        m_nCoversMin	= value;
      }
    }

    public int CoversDisplayMode
    {
      get
      {
        return m_nCoversDisplayMode;
      }
      set
      {
        m_nCoversDisplayMode	= value;
      }
    }

    public int CoversScrollbarMode
    {
      get
      {
        return m_nCoversScrollbarMode;
      }
      set
      {
        m_nCoversScrollbarMode	= value;
      }
    }

    public Color CoversHueMatch
    {
      get
      {
        return m_colCoversHueMatch;
      }
      set
      {
        m_colCoversHueMatch = value;
      }
    }
    #endregion
    
    #region other interface
    /// <summary>
    /// True only in BackgroundMode.Flat.
    /// </summary>
    public bool FlatBackground()
    {
      return (m_eBackgroundMode == BackgroundMode.Flat);
    }
    #endregion

    #region scan methods

    /// <summary>
    /// CheckedChanged fires when a button is unchecked as well as when it is checked. The mode is
    /// set only by the checked button, while greying and saving run in both calls, so switching
    /// from one source to another saves twice.
    /// </summary>
    void radioButtonFolders_CheckedChanged (object sender, System.EventArgs e)
    {
      if (radioButtonFolders.Checked == true)
      {
        m_eScanMethod				= ScanMethod.Folder;
      }
      SortOutScanMethodGreying();
      SaveRegistry();
    }

    void radioButtonMySql_CheckedChanged (object sender, System.EventArgs e)
    {
      if (radioButtonMySql.Checked == true)
      {
        m_eScanMethod				= ScanMethod.MySql;
      }
      SortOutScanMethodGreying();
      SaveRegistry();
    }

    void radioButtonSQLite_CheckedChanged (object sender, System.EventArgs e)
    {
      if (radioButtonSQLite.Checked == true)
      {
        m_eScanMethod				= ScanMethod.SQLite;
      }
      SortOutScanMethodGreying();
      SaveRegistry();
    }

    void textBoxMySqlDBName_TextChanged (object sender, System.EventArgs e)
    {
      m_sMySqlDBName			= textBoxMySqlDBName.Text;
      SaveRegistry();
    }

    void textBoxMySqlUser_TextChanged (object sender, System.EventArgs e)
    {
      m_sMySqlUser				= textBoxMySqlUser.Text;
      SaveRegistry();
    }

    void textBoxMySqlPassword_TextChanged (object sender, System.EventArgs e)
    {
      m_sMySqlPassword			= textBoxMySqlPassword.Text;
      SaveRegistry();
    }

    void textBoxMySqlPort_TextChanged (object sender, System.EventArgs e)
    {
      m_sMySqlPort				= textBoxMySqlPort.Text;
      SaveRegistry();
    }

    /// <summary>
    /// Pushes the stored m_eScanMethod back onto the radio buttons. Setting Checked raises the
    /// CheckedChanged handlers, which write the same method back and call SaveRegistry. If the
    /// method matches none of the three, no button changes but greying still runs.
    /// </summary>
    void SortOutScannerRadioButtonsAndGreying()
    {
      if (m_eScanMethod == ScanMethod.Folder)
      {
        radioButtonFolders.Checked = true;
      }
      else if (m_eScanMethod == ScanMethod.MySql)
      {
        radioButtonMySql.Checked = true;
      }
      else if (m_eScanMethod == ScanMethod.SQLite)
      {
        radioButtonSQLite.Checked = true;
      }
      SortOutScanMethodGreying();
    }

    /// <summary>
    /// Enables the MySQL name, user, password and port boxes only while MySQL is checked, and the
    /// SQLite path, copy options and browse button only while SQLite is checked; folder scanning
    /// enables neither group. The rescan button stays enabled in every mode. Its caption says
    /// whether it scans folders or reads a server database.
    /// </summary>
    void SortOutScanMethodGreying()
    {
      textBoxMySqlDBName.Enabled	= (radioButtonMySql.Checked == true);
      textBoxMySqlUser.Enabled		= (radioButtonMySql.Checked == true);
      textBoxMySqlPassword.Enabled	= (radioButtonMySql.Checked == true);
      textBoxMySqlPort.Enabled 		= (radioButtonMySql.Checked == true);
      
      textBoxDB.Enabled				= (radioButtonSQLite.Checked == true);
      checkCopyBeforeScan.Enabled	= (radioButtonSQLite.Checked == true);
      checkCopyBeforeChecking.Enabled	= (radioButtonSQLite.Checked == true);

      buttonBrowseSQLite.Enabled	= (radioButtonSQLite.Checked == true);
      
      buttonRescanDB.Enabled		= true;

      if (radioButtonFolders.Checked == true)
      {
        buttonRescanDB.Text			= "Rescan/Update Moose Library by Scanning Folders";
      }
      else
      {
        buttonRescanDB.Text			= "Rescan/Update Moose Library from Server Database";
      }
    }

    /// <summary>
    /// Opens the folder picker at the current library path. A chosen folder goes only into
    /// textBoxLibraryPath here. Any exception is passed to AddToLog rather than rethrown.
    /// </summary>
    void buttonBrowseFolders_Click (object sender, System.EventArgs e)
    {
      try
      {
        browseFolders.SelectedPath	= m_sLibraryPath;
        DialogResult	result		= browseFolders.ShowDialog();
        if (result == DialogResult.OK)
        {
          string	sFolder			= browseFolders.SelectedPath;
          textBoxLibraryPath.Text	= sFolder;
        }
      }
      catch
      {
        AddToLog("EXCEPTION: buttonBrowseFolders_Click");
      }
    }

    /// <summary>
    /// Starts the file dialog in the folder of the current database path. new FileInfo throws on a
    /// null or invalid path, which lands in the catch and is logged. Writing the chosen file into
    /// textBoxDB raises textBoxDB_TextChanged, which stores it as m_sDBPath and saves.
    /// </summary>
    void buttonBrowseSQLite_Click (object sender, System.EventArgs e)
    {
      try
      {
        FileInfo	fiFile			= new FileInfo(m_sDBPath);
        browseSQLite.InitialDirectory = fiFile.DirectoryName;
        DialogResult	result		= browseSQLite.ShowDialog();
        if (result == DialogResult.OK)
        {
          string	sFile			= browseSQLite.FileName;
          textBoxDB.Text			= sFile;
        }
      }
      catch
      {
        AddToLog("EXCEPTION: buttonBrowseSQLite_Click");
      }
    }

    /// <summary>
    /// Marks the status bar link as visited and asks MooseForm.OpenLink to open it. A false result
    /// or an exception shows the same message box.
    /// </summary>
    void toolStripStatusLabel1_Click (object sender, System.EventArgs e)
    {
      try
      {
        toolStripStatusLabel1.LinkVisited = true;
        if (!MooseForm.OpenLink("http://www.maker.example/author"))
          MessageBox.Show("Unable to open link that was clicked.");
      }
      catch
      {
        MessageBox.Show("Unable to open link that was clicked.");
      }
    }
    
    
    #endregion
    
    #region colours
    /// <summary>
    /// Seeds the dialog with the current bitmap path. On OK the file goes into textBoxBitmapPath,
    /// whose TextChanged handler sets BackgroundBitmapPath and so saves.
    /// </summary>
    void buttonBrowseBitmap_Click (object sender, System.EventArgs e)
    {
      try
      {
        browseBitmaps.FileName		= BackgroundBitmapPath;
        DialogResult	result		= browseBitmaps.ShowDialog();
        if (result == DialogResult.OK)
        {
          string	sFile			= browseBitmaps.FileName;
          textBoxBitmapPath.Text	= sFile;
        }
      }
      catch
      {
        AddToLog("EXCEPTION: buttonBrowseBitmap_Click");
      }
    }

    /// <summary>
    /// Each edit goes through the BackgroundBitmapPath setter, so the registry is written on every
    /// keystroke.
    /// </summary>
    void textBoxBitmapPath_TextChanged (object sender, System.EventArgs e)
    {
      BackgroundBitmapPath			= textBoxBitmapPath.Text;
    }
    #endregion
    
    #region controls
    
    /// <summary>
    /// Configures the shared fontDialog1 for the three font buttons, limiting sizes to 4 through
    /// 256 points and hiding effects. If building the starting Font throws, the message is logged
    /// and the dialog keeps whatever font it had before. It returns true in every case, and the
    /// callers ignore the result.
    /// </summary>
    bool SetupFontDialog(string sFont, float fSize)
    {
      try
      {
        fontDialog1.AllowScriptChange				= true;
        fontDialog1.AllowSimulations				= true;
        fontDialog1.AllowVectorFonts				= true;
        fontDialog1.AllowVerticalFonts				= false;
        fontDialog1.ShowEffects						= false;
        fontDialog1.FontMustExist					= true;
        fontDialog1.MinSize							= 4;
        fontDialog1.MaxSize							= 256;
        fontDialog1.FixedPitchOnly					= false;
        fontDialog1.Font							= new System.Drawing.Font(sFont, fSize);
      }
      catch (Exception e)
      {
        AddToLog("EXCEPTION: SetupFontDialog - " + e.Message);
      }
      return true;
    }
    
    void buttonLabelFont_Click (object sender, System.EventArgs e)
    {
      SetupFontDialog(m_sFontLabel, FontLabelSize);
      
      DialogResult	result			= fontDialog1.ShowDialog();
      if (result == DialogResult.OK)
      {
        m_sFontLabel				= fontDialog1.Font.FontFamily.Name;
        // Rounds the chosen size to a whole number by taking the ceiling of size minus 0.5: 10.6
        // gives 11, 10.4 gives 10, and an exact 10.5 gives 10. The int goes through the float
        // setter, so 11 is stored as 1100 hundredths.
        FontLabelSize				= (int)(Math.Ceiling(fontDialog1.Font.Size - 0.5));
        try
        {
          labelLabelFontName.Text	= m_sFontLabel;
          // The preview label always uses 16 points, whatever size was chosen. A failure to build
          // that font is ignored, and the name and size fields are already updated by then.
          labelLabelFontName.Font	= new System.Drawing.Font(m_sFontLabel, 16);
        }
        catch
        {
        }
        // Runs only after both the name and size fields have been updated, and before
        // SaveRegistry.
        FireGUIChangedEvent();
        
        SaveRegistry();
      }
    }
    
    void buttonPlaylistFont_Click (object sender, System.EventArgs e)
    {
      SetupFontDialog(m_sFontPlaylist, FontPlaylistSize);
      
      DialogResult	result			= fontDialog1.ShowDialog();
      if (result == DialogResult.OK)
      {
        m_sFontPlaylist				= fontDialog1.Font.FontFamily.Name;
        // Uses the same rounding as the label font: for example 9.5 becomes 9 and 9.7 becomes 10.
        FontPlaylistSize			= (int)(Math.Ceiling(fontDialog1.Font.Size - 0.5));
        try
        {
          labelPlaylistFontName.Text = m_sFontPlaylist;
          labelPlaylistFontName.Font = new System.Drawing.Font(m_sFontPlaylist, 16);
        }
        catch
        {
        }
        FireGUIChangedEvent();
        
        SaveRegistry();
      }
    }
    
    void buttonInfoFont_Click (object sender, System.EventArgs e)
    {
      SetupFontDialog(m_sFontInfo, FontInfoSize);
      
      // Unlike the other two font buttons, this one catches failures from the dialog and the
      // settings update, then shows the message and logs it.
      try
      {
        DialogResult	result		= fontDialog1.ShowDialog();
        if (result == DialogResult.OK)
        {
          m_sFontInfo				= fontDialog1.Font.FontFamily.Name;
          FontInfoSize				= (int)(Math.Ceiling(fontDialog1.Font.Size - 0.5));
          try
          {
            labelInfoFontName.Text	= m_sFontInfo;
            labelInfoFontName.Font	= new System.Drawing.Font(m_sFontInfo, 16);
          }
          catch
          {
          }          
          FireGUIChangedEvent();
        
          SaveRegistry();
        }
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message); 
        AddToLog("EXCEPTION in NowPlayingEvent: " + exception.Message);
      }
    }
    #endregion
  
    #region playlist
    /// <summary>
    /// Parses the text as the number of playlist items per request. Text that Convert cannot parse
    /// leaves the previous value in place.
    /// </summary>
    void textPlaylistRequestChunks_TextChanged (object sender, System.EventArgs e)
    {
      try
      {
        string	sValue				= textPlaylistRequestChunks.Text;
        m_nPlaylistChunkItems		= Convert.ToInt32(sValue);
      }
      catch
      {
      }
      // A parsed or remaining zero becomes 3, so typing "0" stores 3. Negative numbers are kept as
      // typed, and the value is saved after every edit.
      if (m_nPlaylistChunkItems == 0)
      {
        m_nPlaylistChunkItems = 3;
      }      
      SaveRegistry();
    }
    #endregion

    /// <summary>
    /// Casts the index to ColourSortMode, so the combo order must follow the enum.
    /// </summary>
    void comboColourSort_SelectedIndexChanged (object sender, System.EventArgs e)
    {
      int 	iIndex								= comboColourSort.SelectedIndex;
      m_eColourSortMode							= (ColourSortMode)iIndex;
      SaveRegistry();
    }

    /// <summary>
    /// Thread body: runs the main form's CacheAllArtwork, then clears m_scanThread so that
    /// DoCacheArtwork can start a new run. An exception from CacheAllArtwork skips the reset and
    /// leaves the field set.
    /// </summary>
    private void DoCacheAllArtwork()
    {
      m_frmMain.CacheAllArtwork();
      m_scanThread = null;
    }
    
    /// <summary>
    /// Starts at most one caching thread: while m_scanThread is set, repeat calls return the
    /// running thread instead of starting another. It is a background thread, so it does not keep
    /// the process alive at exit. Callers get the thread back and can wait on it or inspect it.
    /// </summary>
    public System.Threading.Thread DoCacheArtwork()
    {
      if (m_scanThread == null)
      {
        m_scanThread									= new System.Threading.Thread(new System.Threading.ThreadStart(DoCacheAllArtwork));
        if (m_scanThread != null)
        {
          m_scanThread.IsBackground						= true;
          m_scanThread.Start();
        }
      }
      return m_scanThread;
    }

    void buttonCacheAllThumbnails_Click (object sender, System.EventArgs e)
    {
      DoCacheArtwork();
    }
   
    /// <summary>
    /// Turning logging on writes a start line with the wipe flag, which replaces log.txt. It then
    /// logs the server version and rescanning state when MooseForm.NowPlaying has server info.
    /// Turning it off only clears the flag. m_bLog is static and read by AddToLog, so this switch
    /// acts program-wide.
    /// </summary>
    public bool Log
    {
      get
      {
        return m_bLog;
      }
      set
      {
        m_bLog			= value;
        
        if (m_bLog == true)
        {
          AddToLog("Moose log started: " + DateTime.Now.ToString(), true);
          try
          {
            // Any exception while reading the server info is swallowed, and the setter still
            // completes.
            if ((MooseForm.NowPlaying != null) && (MooseForm.NowPlaying.ServerInfo != null))
            {
              AddToLog("Server: "       + MooseForm.NowPlaying.ServerInfo.Version);
              AddToLog("Rescanning: "   + MooseForm.NowPlaying.ServerInfo.Rescanning); 
            }
            else
            {
              AddToLog("No server info yet");              
            }
          }
          catch
          {
          }
        }
      }
    }

    /// <summary>
    /// Writes only while logging is on, and always appends.
    /// </summary>
    public static void AddToLog(string sLine)
    {
      if (m_bLog == true)
      {
        AddToLog(sLine, false);
      }
    }
    
    /// <summary>
    /// Under Mono the line also goes to the console, whether or not logging is on. The file write
    /// opens log.txt relative to the current directory and appends unless bWipeLog is true; in that
    /// case the file is overwritten with this one line. Write errors are swallowed.
    /// </summary>
    public static void AddToLog(string sLine, bool bWipeLog)
    {
      if (MooseForm.Mono == true)
      {
        Console.WriteLine(sLine);
      }

      if (m_bLog == true)
      {
        try
        {
          using (StreamWriter writer	= new StreamWriter("log.txt", !bWipeLog))
          {
            writer.WriteLine(sLine);
            writer.Close();
          }
        }
        catch (Exception e)
        {
        }
      }
    }

    /// <summary>
    /// Goes through the Log setter, so enabling logging from the check box starts a fresh log file.
    /// </summary>
    void checkLogging_CheckedChanged (object sender, System.EventArgs e)
    {
      if (checkLogging.Checked == true)
      {
        Log	= true;
      }
      else
      {
        Log	= false;
      }
    }

    /// <summary>
    /// Hands log.txt to Process.Start, which opens it with the program associated with the file
    /// type. A missing file or a failed launch is ignored.
    /// </summary>
    void buttonOpenLog_Click (object sender, System.EventArgs e)
    {
      try
      {
        string	  sFile			= "log.txt";
        Process.Start(sFile);
      }
      catch
      {
      }
    }

    /// <summary>
    /// Forces logging on so the wipe can write even if logging was off. The Log setter already
    /// rewrites the file with a start line, and the cleared line then overwrites it again, leaving
    /// just that line. The old setting is restored and the check box is set to match.
    /// </summary>
    void buttonWipeLog_Click (object sender, System.EventArgs e)
    {
      bool bOld = Log;
      Log	= true;
      AddToLog("Moose log cleared: " + DateTime.Now.ToString(), true);
      Log	= bOld;
      checkLogging.Checked	= Log;
    }


    /// <summary>
    /// Does nothing when no main form is attached.
    /// </summary>
    void menuRefreshPlayers_Click (object sender, System.EventArgs e)
    {
      if (m_frmMain != null)
      {
        m_frmMain.RefreshPlayers();
      }
    }

    void menuUnsyncPlayer_Click (object sender, System.EventArgs e)
    {
      RemoveAllSyncedPlayers();
    }

    void menuSyncPlayer_Click (object sender, System.EventArgs e)
    {
      AddSyncedPlayer();
    }

    void buttonRemoveSynced_Click (object sender, System.EventArgs e)
    {
      RemoveAllSyncedPlayers();
    }

    void buttonAddSynced_Click (object sender, System.EventArgs e)
    {
      AddSyncedPlayer();
    }

    /// <summary>
    /// Needs exactly one selected player and at least two players in the list. The selected item's
    /// Tag must hold a PlayerClient. PopulatePlayers receives that player and the whole Clients
    /// list, and on OK the players chosen in the popup go to the main form's SyncPlayers along with
    /// the selected one.
    /// </summary>
    void AddSyncedPlayer()
    {
      // Can only sync one player at a time, and there must be a player to sync to
      if ((listPlayers.SelectedItems.Count == 1) && (listPlayers.Items.Count > 1))
      {
        ListViewItem	lvSelectedItem	= listPlayers.SelectedItems[0];
        if (lvSelectedItem.Tag != null)
        {
          PlayerClient	pPlayer		= (PlayerClient)lvSelectedItem.Tag;
          
          // Use a popup window to select the clients to sync
          OptionsSyncPopup	frmPopup = new OptionsSyncPopup();
          frmPopup.PopulatePlayers(pPlayer, Clients);
          
          DialogResult	result		= frmPopup.ShowDialog();
          if (result == DialogResult.OK)
          {
            ArrayList	listSelectedPlayers	= frmPopup.GetSelectedPlayers();
            if (m_frmMain != null)
            {
              m_frmMain.SyncPlayers(pPlayer, listSelectedPlayers);
            }
          }
        }
      }
    }

    /// <summary>
    /// Acts on the first selected player even when several are selected. It calls SyncPlayers with
    /// null in place of a player list.
    /// </summary>
    void RemoveAllSyncedPlayers()
    {
      if (listPlayers.SelectedItems.Count > 0)
      {
        ListViewItem	lvSelectedItem	= listPlayers.SelectedItems[0];
        if (lvSelectedItem.Tag != null)
        {
          PlayerClient	pPlayer		= (PlayerClient)lvSelectedItem.Tag;
          if (m_frmMain != null)
          {
            m_frmMain.SyncPlayers(pPlayer, null);
          }
        }
      }
    }
  }
}

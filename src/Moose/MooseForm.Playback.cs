/*
 * Drives playback and navigation from the main form by turning library selections, ratings,
 * favourites and undo steps into text commands. Each command is passed to TelnetSend, usually
 * prefixed with the player address from m_frmOptions and always ending in a newline. Server web
 * pages, local folders and external tools are opened through OpenLink or Process.Start, using
 * paths and addresses taken from the options form. Shared state includes m_frmOptions for
 * configuration, m_frmPlaying for the current player info, and the m_frmLibrary and m_frmToast
 * windows, which are recreated when missing or closed. PlayLibraryItems and PlayLibraryItem(entry,
 * mode) save an undo playlist first, then dispatch on the exact entry type to the per-kind Play
 * methods. The reply parsers TrackStatRatingReply, DecodeDynamicPlaylists and DecodeStations read
 * space-separated key and value tokens.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;


namespace Moose
{
	#region Moose form
	/// <summary>
	/// Summary description for MooseForm.
	/// </summary>
	public partial class MooseForm : Moose.MooseBaseForm
	{
        #region Methods

        /////////////////////////////////////////////////////////////////
        #region OpenSqueezePlay - Open the SqueezePlay
        private void OpenSqueezePlay()
        {
            // The executable path and its argument string both come from the options form, and
            // both are repeated in the log message so a failed launch can be traced back to the
            // configured values.
            string sCommand = m_frmOptions.SqueezePlayPath;
            string sArgs = m_frmOptions.SqueezePlayArgs;
            try
            {
                ProcessStartInfo info = new ProcessStartInfo(sCommand, sArgs);
                info.CreateNoWindow = false;
                // With UseShellExecute the shell resolves the path, so a document or shortcut with
                // an associated program can be opened as well as an executable; any launch failure
                // is caught below and only written to the log.
                info.UseShellExecute = true;
                Process.Start(info);
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: OpenSqueezePlay: " + sCommand + " " + sArgs + ", " + e.Message);
            }
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region OpenSongInfoPage - Open the song info for this song in the SqueezeCenter browser
        private void OpenSongInfoPage(string sSongID)
        {
            // Page URLs in this file are all built the same way: start from the configured server
            // root, add a slash only when it lacks one, then append the page. A root of "X" and a
            // root of "X/" both become "X/songinfo.html?item=" followed by the ID.
            string sURL = m_frmOptions.ServerPath;
            if (!sURL.EndsWith("/"))
            {
                sURL += "/";
            }
            sURL += "songinfo.html?item=";
            // The song ID is appended exactly as given, without any encoding, so the caller must
            // pass the server's own ID text.
            sURL += sSongID;
            OpenLink(sURL);
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region 3rd party plugins - BiographyV2 and AlbumReview

        //=================================================
        // OpenBiographyPluginPage
        //=================================================
        private void OpenBiographyPluginPage()
        {
            // Same root normalisation as OpenSongInfoPage, followed by the fixed path of the
            // biography plugin page.
            string sURL = m_frmOptions.ServerPath;
            if (!sURL.EndsWith("/"))
            {
                sURL += "/";
            }
            sURL += "plugins/Biography/pure.html";

            // Fold in the MAC player address if necessary
            string sAddr = m_frmOptions.GetPlayerAddress();
            // The player query is added only when the configured address is a MAC; a null address,
            // an IP address or any other form leaves the page URL with no player parameter.
            if (sAddr != null)
            {
                if (m_frmOptions.IsMAC(sAddr))
                {
                    sURL += "?player=";
                    sURL += sAddr;
                }
            }

            OpenLink(sURL);
        }

        //=================================================
        // OpenAlbumReviewPluginPage
        //=================================================
        private void OpenAlbumReviewPluginPage()
        {
            // This matches the biography page apart from the plugin path, and the same MAC-only
            // rule decides whether "?player=" is appended.
            string sURL = m_frmOptions.ServerPath;
            if (!sURL.EndsWith("/"))
            {
                sURL += "/";
            }
            sURL += "plugins/AlbumReview/pure.html";

            // Fold in the MAC player address if necessary
            string sAddr = m_frmOptions.GetPlayerAddress();
            if (sAddr != null)
            {
                if (m_frmOptions.IsMAC(sAddr))
                {
                    sURL += "?player=";
                    sURL += sAddr;
                }
            }

            OpenLink(sURL);
        }
        #endregion
 
        /////////////////////////////////////////////////////////////////
        #region OpenBrowser - Open the SqueezeCenter browser
        private void OpenBrowser(string sCommand)
        {
            // Maps a menu command string to a server page, then appends the player to the query
            // when the player address is a MAC.
            string sURL = m_frmOptions.ServerPath;
            if (!sURL.EndsWith("/"))
            {
                sURL += "/";
            }

            // Get the player address
            string sAddr = m_frmOptions.GetPlayerAddress();

            // Flag used to keep track of first parameter for browser
            string sFirstBrowserParam = "?";

            // Open a page in a browser
            switch (sCommand)
            {
                // Each case appends a page relative to the server root. An unrecognised command
                // reaches default and leaves only the root, which still receives the player
                // parameter at the end.
                case "open browser":
                    sURL += "index.html";
                    break;
                case "open browser music folder":
                    sURL += "browsetree.html";
                    break;
                case "open browser player settings":
                    // Both settings cases choose between two page layouts based on what the
                    // connected server reports through VersionSevenOrGreater. When NowPlaying or
                    // its ServerInfo is not available yet, the setup.html form is used.
                    if (NowPlaying != null && NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.VersionSevenOrGreater())
                    {
                        sURL += "classic/settings/player/basic.html?playerid=";
                    }
                    else
                    {
                        sURL += "setup.html?page=BASIC_PLAYER_SETTINGS&playerid=";
                    }

                    // Fold in the MAC player address if necessary
                    if (sAddr != null)
                    {
                        // For player settings the MAC fills the playerid value directly; a non-MAC
                        // address leaves "playerid=" with an empty value.
                        if (m_frmOptions.IsMAC(sAddr))
                        {
                            sURL += sAddr;
                        }
                    }
                    // These pages already carry a query string, so the shared player parameter
                    // added below must be joined with "&" rather than "?".
                    sFirstBrowserParam = "&";
                    break;
                case "open browser server settings":
                    if (NowPlaying != null && NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.VersionSevenOrGreater())
                    {
                        // The newer server settings page also takes a playerid, filled under the
                        // same MAC-only rule as the player settings page.
                        sURL += "settings/index.html?playerid=";
                        // Fold in the MAC player address if necessary
                        if (sAddr != null)
                        {
                            if (m_frmOptions.IsMAC(sAddr))
                            {
                                sURL += sAddr;
                            }
                        }
                        sFirstBrowserParam = "&";
                    }
                    else
                    {
                        // The older server settings page has no player ID, but its URL already
                        // holds a query string (page=...), so "&" is still needed.
                        sURL += "setup.html?page=BASIC_SERVER_SETTINGS";
                        sFirstBrowserParam = "&";
                    }
                    break;

                case "open browser cli":
                    sURL += "classic/html/docs/cli-api.html";
                    break;
                default:
                    break;
            }

            // Fold in the MAC player address if necessary
            if (sAddr != null)
            {
                // For example, "open browser" with a MAC address yields root +
                // "index.html?player=" + MAC. "open browser player settings" yields "...playerid="
                // + MAC + "&player=" + MAC, so the address appears twice on those pages.
                if (m_frmOptions.IsMAC(sAddr))
                {
                    sURL += sFirstBrowserParam;
                    sURL += "player=";
                    sURL += sAddr;
                }
            }

            // Go
            OpenLink(sURL);
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region OpenTaggerForPlayingItem - Open the associated tagger for the currently playing item
        private void OpenTaggerForPlayingItem()
        {
            // The tagger path is read straight from the options form field. When it is null or
            // empty, nothing is launched.
            string sCommand = m_frmOptions.m_sTaggerPath;
            string sFolder = GetAbsolutePlayingAlbumPath();
            // Wrapping the folder in double quotes keeps a path containing spaces as a single
            // command-line argument for the tagger. Process.Start is not wrapped in a try here, so
            // a failing launch raises to the caller.
            sFolder = "\"" + sFolder + "\"";
            if (sCommand != null && sCommand != "")
            {
                Process.Start(sCommand, sFolder);
            }
        }
        #endregion 

        /////////////////////////////////////////////////////////////////
        #region OpenFolderForPlayingItem - Open the windows folder for the currently playing item
        private void OpenFolderForPlayingItem()
        {
            // The album folder path goes through the same OpenLink used for web pages elsewhere in
            // this file.
            string sFolder = GetAbsolutePlayingAlbumPath();
            OpenLink(sFolder);
        }
        #endregion 

        /////////////////////////////////////////////////////////////////
        #region UpdateStatusBar - Update the status bar on the music library form
        private void UpdateStatusBar()
        {
            // When the library form has never been opened, or has been closed and disposed, the
            // text stays only in m_sTextForStatusBar and nothing is displayed.
            if (m_frmLibrary != null && !m_frmLibrary.IsDisposed)
            {
                m_frmLibrary.SetStatusText(m_sTextForStatusBar, "", true);
            }
        }
        #endregion 

        /////////////////////////////////////////////////////////////////
        #region SetStatusText - Set the text that will appear in the status bar of the music library
        private void SetStatusText(string sText)
        {
            try
            {
                // MethodInvoker takes no arguments, so the text reaches UpdateStatusBar through
                // this field. It must be written before the Invoke call.
                m_sTextForStatusBar = sText;
                // Invoke runs UpdateStatusBar on the form's thread and blocks until it finishes,
                // so worker threads can call this method. If the window handle does not exist yet
                // or the form is being disposed, Invoke throws and the catch only logs the text.
                Invoke(new MethodInvoker(UpdateStatusBar));
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: SetStatusText " + sText);
            }
        }
        #endregion 

        /////////////////////////////////////////////////////////////////
        #region Menu event handlers
        private void menuAbout_Click(object sender, System.EventArgs e)
        {
            DoAboutDialog();
        }

        private void menuNowPlaying_Click(object sender, System.EventArgs e)
        {
            ShowNowPlayingDialog();
        }
        private void menuCoverChooser_Click(object sender, System.EventArgs e)
        {
            // The cover chooser is simply the library form opened on its cover-chooser tab; see
            // OpenLibraryForm for how an existing form is reused.
            OpenCoverChooser();
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region DoToast - create and display the toast form
        private void DoToast()
        {
            // The parameterless overload uses the display method currently set in options; the
            // other overload lets a caller force a particular mode.
            DoToast(m_frmOptions.ToastDisplayMethod);
        }

        private void DoToast(MooseOptions.ToastDisplay displayMode)
        {
            // Only one toast exists at a time: any previous one is hidden and closed first. The
            // field is cleared even when toasting is off, so no closed form is kept around.
            if (m_frmToast != null)
            {
                // Stop the toast form if we already have one open
                m_frmToast.Hide();
                m_frmToast.Close();
            }
            m_frmToast = null;
            if (displayMode == MooseOptions.ToastDisplay.Off)
            {
                // Toasting has been disabled
                return;
            }

            m_frmToast = new ToastForm();
            // If ToastOpacity is 80, the hold opacity becomes 0.8. The 100.0 literal forces
            // floating-point division, whereas integer division would truncate any value under 100
            // to 0.
            m_frmToast.HoldOpacity = m_frmOptions.ToastOpacity / 100.0;
            m_frmToast.ShowRate = m_frmOptions.ToastShowRate;
            m_frmToast.HideRate = m_frmOptions.ToastHideRate;
            m_frmToast.HoldTime = m_frmOptions.ToastHoldTime;
            m_frmToast.FadeStep = m_frmOptions.ToastFadeStep;

            // The details come from the playing form's player info and cover image, so
            // m_frmPlaying must already exist. The options form is passed along with the chosen
            // display mode.
            m_frmToast.SetDetails(m_frmPlaying.PlayerInfo, m_frmPlaying.ImgCover, displayMode, m_frmOptions);
            m_frmToast.ShowYourself();
            // ToastCooking is cleared only once a toast has actually been shown. The Off path
            // returns before this line and leaves the flag unchanged.
            ToastCooking = false;
        }

        /// <summary>
        /// Public wrapper over m_bToastCooking. In this file its only write is the reset at the end
        /// of DoToast.
        /// </summary>
        public bool ToastCooking
        {
            get
            {
                return(m_bToastCooking);
            }
            set
            {
                m_bToastCooking = value;
            }
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region Track Stats

        #region TrackStatSetRating - Set the rating for a given track
        public void TrackStatSetRating(string sTrackID, string sRating)
        {
            // Builds "<player address> trackstat setrating <track> <rating>". Nothing is read back
            // here; the getrating reply text is what TrackStatRatingReply parses.
            TelnetSend(m_frmOptions.GetPlayerAddress() + " trackstat setrating " + sTrackID + " " + sRating + "\n");
        }
        #endregion

        #region TrackStatRequestRating - Request the rating for track
        public void TrackStatRequestRating(string sTrackID)
        {
            // Requests the rating of one track in the same form as setrating.
            TelnetSend(m_frmOptions.GetPlayerAddress() + " trackstat getrating " + sTrackID + "\n");
        }
        #endregion

        #region TrackStatRatingReply - Process the reply we received
        public void TrackStatRatingReply(string sReply)
        {
            // The notification text itself is not parsed; it becomes a new getrating request for
            // PlayingTrackID, whichever track changed. The answer is handled by the getrating
            // branch below.
            if (sReply.StartsWith("trackstat changedrating"))
            {
                // This gets triggered if someone else changes the track's rating
                // or if we did it ourselves. Either way, requery.
                TelnetSend(m_frmOptions.GetPlayerAddress() + " trackstat getrating " + PlayingTrackID + "\n");
            }
            else if (sReply.StartsWith("trackstat getrating"))
            {
                // Tokens are space-separated. Indexes 0 and 1 hold "trackstat getrating", index 2
                // holds the track ID, and indexes 3 to 5 hold tagged fields whose key ends in a
                // percent-encoded colon. At least four tokens are needed before any field can be
                // present.
                string[] args = sReply.Split(' ');
                int iNumArgs = args.GetLength(0);
                if (iNumArgs > 3)
                {
                    try
                    {
                        string sRating = "";
                        string sRatingPercentage = "";
                        // A reply for a track other than the one now playing leaves sRating empty
                        // and is ignored. As a result, a late answer about a previous song cannot
                        // overwrite the current rating.
                        if (args[2] == PlayingTrackID)
                        {
                            // The first of positions 3, 4 or 5 with a "rating%3A" prefix wins. A
                            // "ratingpercentage%3A" token never matches this prefix, because
                            // "rating" is followed by "p" rather than "%".
                            if (iNumArgs > 3 && args[3].StartsWith("rating%3A"))
                            {
                                sRating = args[3].Substring("rating%3A".Length);
                            }
                            else if (iNumArgs > 4 && args[4].StartsWith("rating%3A"))
                            {
                                sRating = args[4].Substring("rating%3A".Length);
                            }
                            else if (iNumArgs > 5 && args[5].StartsWith("rating%3A"))
                            {
                                sRating = args[5].Substring("rating%3A".Length);
                            }

                            // Unlike the rating search, these three checks are independent, so if
                            // the key appeared twice the later position would win. For example,
                            // "trackstat getrating 42 rating%3A4 ratingpercentage%3A80" gives
                            // sRating "4" and sRatingPercentage "80".
                            if (iNumArgs > 3 && args[3].StartsWith("ratingpercentage%3A"))
                            {
                                sRatingPercentage = args[3].Substring("ratingpercentage%3A".Length);
                            }
                            if (iNumArgs > 4 && args[4].StartsWith("ratingpercentage%3A"))
                            {
                                sRatingPercentage = args[4].Substring("ratingpercentage%3A".Length);
                            }
                            if (iNumArgs > 5 && args[5].StartsWith("ratingpercentage%3A"))
                            {
                                sRatingPercentage = args[5].Substring("ratingpercentage%3A".Length);
                            }
                        }
                        // Both values are converted only when a rating was found. Convert.ToInt32
                        // throws on empty or non-numeric text, so a reply with a rating but no
                        // percentage field ends in the catch, which zeroes both values.
                        if (sRating != "")
                        {
                            m_frmPlaying.PlayerInfo.PlayingRating = System.Convert.ToInt32(sRating);
                            m_frmPlaying.PlayerInfo.PlayingRatingPercentage = System.Convert.ToInt32(sRatingPercentage);
                            // A visible toast is invalidated so it repaints with the new rating,
                            // and UpdatePlayerForm(false) refreshes the player display.
                            if (m_frmToast != null && m_frmToast.Visible)
                            {
                                m_frmToast.Invalidate();
                            }
                            UpdatePlayerForm(false);
                            // Logging happens after the display update and only for positive
                            // values, so a zero rating is applied without a log line.
                            if (m_frmPlaying.PlayerInfo.PlayingRating > 0)
                            {
                                MooseOptions.AddToLog("Track Rating: " + m_frmPlaying.PlayerInfo.PlayingRating);
                            }
                            if (m_frmPlaying.PlayerInfo.PlayingRatingPercentage > 0)
                            {
                                MooseOptions.AddToLog("Track Percentage Rating: " + m_frmPlaying.PlayerInfo.PlayingRatingPercentage + "%");
                            }
                        }
                    }
                    catch
                    {
                        MooseOptions.AddToLog("EXCPETION Track Rating - " + sReply);
                        // Any parse or update failure sets both rating values to 0 and refreshes
                        // the player form, so no partly updated rating is left showing.
                        m_frmPlaying.PlayerInfo.PlayingRating = 0;
                        m_frmPlaying.PlayerInfo.PlayingRatingPercentage = 0;
                        UpdatePlayerForm(false);
                    }
                }
            }

        }
        #endregion

        #endregion

        /////////////////////////////////////////////////////////////////
        #region DecodeDynamicPlaylists
        protected void DecodeDynamicPlaylists(string sReply)
        {
            // Only the reply listing dynamic playlists is handled; any other reply returns at
            // once.
            if (!sReply.StartsWith("dynamicplaylist playlists"))
            {
                return;
            }

            string[] args = sReply.Split(' ');
            string sPlaylistId;
            int iArg = 0;
            foreach (string arg in args)
            {
                iArg++;
                // Double spaces in the reply produce empty tokens from Split, and these are
                // skipped. iArg counts every token, including the skipped ones.
                if ((arg == null) || (arg.Length <= 0))
                {
                    continue;
                }
                // Each field arrives as a key, a percent-encoded colon and a value, and stripping
                // the key prefix leaves the raw value. Names pass through stringDecode, and
                // enabled is true only for the exact text "1".
                if (arg.StartsWith("playlistid%3A"))
                {
                    sPlaylistId = arg.Substring("playlistid%3A".Length);
                }
                else if (arg.StartsWith("playlistname%3A"))
                {
                    string sPlaylistName = arg.Substring("playlistname%3A".Length);
                    stringDecode(sPlaylistName, false);
                }
                else if (arg.StartsWith("playlistenabled%3A"))
                {
                    string sPlaylistEnabled = arg.Substring("playlistenabled%3A".Length);
                    bool bEnabled = (sPlaylistEnabled == "1");
                }
            }
        }
        #endregion 
        
        /////////////////////////////////////////////////////////////////
        #region DecodeStations
        protected void DecodeStations(string sStation, string sReply)
        {
            // m_regSpace splits the reply into tokens, and m_regKeyValue must expose named groups
            // "key" and "value" for the lookups below.
            string[] args = m_regSpace.Split(sReply);
            foreach (string arg in args)
            {
                // Each token has its own try block, so one malformed token is logged and the rest
                // of the reply is still processed.
                try
                {
                    Match m = m_regKeyValue.Match(arg);
                    if (m.Success)
                    {
                        // Keys are lower-cased so the switch matches whatever case the reply uses.
                        // Values are decoded with stringDecode before the switch.
                        string sKey = m.Groups["key"].Value.ToLower();
                        string sValue = stringDecode(m.Groups["value"].Value, false);
                        switch (sKey)
                        {
                            case "count":
                                break;

                            case "id":
                                break;

                            case "name":
                                break;

                            case "type":
                                break;

                            case "hasitems":
                                break;

                            case "url":
                                break;

                            case "description":
                                break;

                            case "length":
                                break;

                            default:
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    MooseOptions.AddToLog("EXCEPTION: Decode stations: " + e.Message);
                }
            }
        }
        #endregion 

        /////////////////////////////////////////////////////////////////
        #region OpenCoverChooser
        private void OpenCoverChooser()
        {
            OpenLibraryForm("coverchooser");
        }
        #endregion

        /////////////////////////////////////////////////////////////////
        #region PlayLibraryItem - If song==null its an album, else its a song
        public bool PlayLibraryItems(ArrayList entries, QueueMode mode)
        {
            // The player's current playlist is saved to an undo slot once per batch, before
            // anything is queued, so one undo covers the whole selection. An empty list still uses
            // up an undo slot and returns true.
            SaveUndoPlaylist();
            bool bReturn = true;

            //  Handle insertion of albums in reverse to ensure they end up in the right order before the first play
            if (mode == QueueMode.Insert)
            {
                // The loop runs from the last index down to 0 and every call keeps Insert mode:
                // for [A, B, C] it inserts C, then B, then A.
                for(int i = entries.Count; --i >= 0; )
                {
                    Library.BaseEntry entry = (Library.BaseEntry)entries[i];
                    bool bPlayedItem = PlayLibraryItemHelper(entry, mode);
                    // Results are ANDed, so one failed item makes the whole result false, but
                    // every item is still attempted.
                    bReturn &= bPlayedItem;
                }
            }
            else
            {
                foreach (Library.BaseEntry entry in entries)
                {
                    bool bPlayedItem = PlayLibraryItemHelper(entry, mode);
                    bReturn &= bPlayedItem;
                    // Only the first item is sent with the caller's mode. Every later item is sent
                    // as Add, so a Play request plays the first entry and queues the rest behind
                    // it.
                    mode = QueueMode.Add;
                }
            }

            return bReturn;
        }
    
        /// <summary>
        /// Single-item version: it saves an undo slot and then delegates. PlayLibraryItemHelper
        /// saves nothing itself, which is why the batch method can call it repeatedly.
        /// </summary>
        public bool PlayLibraryItem(Library.BaseEntry entry, QueueMode mode)
        {
            SaveUndoPlaylist();
            return PlayLibraryItemHelper(entry, mode);
        }

        public bool PlayLibraryItemHelper(Library.BaseEntry entry, QueueMode mode)
        {
            // Dispatch compares the exact runtime type, so a subclass of a listed type does not
            // match. Types with no branch here, such as ListOfItems, reach the final return false.
            if (entry.GetType() == typeof(Library.Album))
            {
                Library.Album album = (Library.Album)entry;
                // An album is sent with its own Artist, so the three-part PlayLibraryItem gets
                // both IDs.
                return PlayLibraryItem(null, album, album.Artist, mode);
            }
            else if (entry.GetType() == typeof(Library.Artist))
            {
                Library.Artist artist = (Library.Artist)entry;
                return PlayLibraryItem(null, null, artist, mode);
            }
            else if (entry.GetType() == typeof(Library.Song))
            {
                Library.Song song = (Library.Song)entry;
                if (song.Album != null)
                {
                    // A song without an album is sent with no album or artist, leaving only its
                    // own ID for selection.
                    return PlayLibraryItem(song, song.Album, song.Album.Artist, mode);
                }
                else
                {
                    return PlayLibraryItem(song, null, null, mode);
                }
            }
            else if (entry.GetType() == typeof(Radio.RadioStation))
            {
                Radio.RadioStation station = (Radio.RadioStation)entry;
                return PlayRadioStation(station, mode);
            }
            else if (entry.GetType() == typeof(Library.DynamicPlaylist))
            {
                Library.DynamicPlaylist dpl = (Library.DynamicPlaylist)entry;
                return PlayDynamicPlaylist(dpl, mode);
            }
            else if (entry.GetType() == typeof(Library.SSPlaylist))
            {
                Library.SSPlaylist pl = (Library.SSPlaylist)entry;
                return PlayPlaylist(pl, mode);
            }
            else if (entry.GetType() == typeof(Library.Genre))
            {
                Library.Genre genre = (Library.Genre)entry;
                return PlayGenre(genre, mode);
            }
            else if (entry.GetType() == typeof(Library.Favourite))
            {
                Library.Favourite fav = (Library.Favourite)entry;
                return PlayFavourite(fav, mode);
            }
            else if (entry.GetType() == typeof(Library.MusicFolder))
            {
                Library.MusicFolder music = (Library.MusicFolder)entry;
                return PlayMusicFolder(music, mode);
            }
            else if (entry.GetType() == typeof(Library.CustomBrowse))
            {
                Library.CustomBrowse cb = (Library.CustomBrowse)entry;
                return PlayCustomBrowse(cb, mode);
            }
            return false;
        }

        private bool PlayFavourite(Library.Favourite fav, QueueMode mode)
        {
            if (fav == null)
            {
                MooseOptions.AddToLog("PlayFavourite passed an empty genre");
                return false;
            }
            string sCommand = GetPlayCommand(mode);

            // NewFavouritesSystem picks between two command shapes. The newer one plays the
            // favourite by its TextualID through "favorites playlist"; the older one queues the
            // favourite's URL directly with "playlist <command>".
            if (NewFavouritesSystem())
            {
                TelnetSend(m_frmOptions.GetPlayerAddress() + " favorites playlist " + sCommand + " item_id:" + fav.TextualID + "\n");
            }
            else
            {
                TelnetSend(m_frmOptions.GetPlayerAddress() + " playlist " + sCommand + " " + fav.URL + "\n");
            }
            return true;
        }

        private bool PlayGenre(Library.Genre genre, QueueMode mode)
        {
            if (genre == null)
            {
                MooseOptions.AddToLog("PlayGenre passed an empty genre");
                return false;
            }
            string sCommand = GetPlayCommand(mode);

            // Playlist loading uses "load" instead of "play"
            if (sCommand == "play")
            {
                // For example, Play mode on genre ID 12 sends "<addr> playlistcontrol cmd:load
                // genre_id:12". Add and Insert keep their own verbs.
                sCommand = "load";
            }
            TelnetSend(m_frmOptions.GetPlayerAddress() + " playlistcontrol cmd:" + sCommand + " genre_id:" + genre.ID + "\n");
            return true;
        }

        private bool PlayPlaylist(Library.SSPlaylist pl, QueueMode mode)
        {
            if (pl == null)
            {
                MooseOptions.AddToLog("PlayPlaylist passed an empty playlist");
                return false;
            }
            string sCommand = GetPlayCommand(mode);

            // Playlist loading uses "load" instead of "play"
            if (sCommand == "play")
            {
                sCommand = "load";
            }
            // Same playlistcontrol form as PlayGenre, with the selection keyed by playlist_id.
            TelnetSend(m_frmOptions.GetPlayerAddress() + " playlistcontrol cmd:" + sCommand + " playlist_id:" + pl.ID + "\n");
            return true;
        }

        private bool PlayDynamicPlaylist(Library.DynamicPlaylist pl, QueueMode mode)
        {
            // TextualID is checked as well as the object, because it is the value that gets sent.
            // It goes through stringEncode before being placed in the space-separated command.
            if (pl == null || string.IsNullOrEmpty(pl.TextualID))
            {
                MooseOptions.AddToLog("PlayDynamicPlaylist passed an empty playlist");
                return false;
            }
            string sPlaylist = stringEncode(pl.TextualID);
            // Unlike genre, playlist and folder loading, dynamic playlists keep "play" as the
            // verb.
            TelnetSend(m_frmOptions.GetPlayerAddress() + " dynamicplaylist playlist " + GetPlayCommand(mode) + " " + sPlaylist + "\n");
            return true;
        }

        private bool PlayRadioStation(Radio.RadioStation station, QueueMode mode)
        {
            // The station object, its StationID and its Site are all required. If any is missing
            // the method returns false without writing to the log.
            if (station == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(station.StationID))
            {
                return false;
            }
            if (string.IsNullOrEmpty(station.Site))
            {
                return false;
            }
            // A station whose Site is "rss" is not sent to the player at all; its URL is opened
            // locally instead. The method returns true even when that URL is empty and nothing
            // opens.
            if (station.Site == "rss")
            {
                if (!string.IsNullOrEmpty(station.URL))
                {
                    OpenLink(station.URL);
                }
            }
            else
            {
                string sAddr = m_frmOptions.GetPlayerAddress();
                string sCommand = GetPlayCommand(mode);
                // Site is used as the command's leading word. For example, site S with ID 7 in Add
                // mode sends "<addr> S playlist add item_id:7".
                TelnetSend(sAddr + " " + station.Site + " playlist " + sCommand + " item_id:" + station.StationID + "\n");
            }
            return true;
        }

        private bool PlayMusicFolder(Library.MusicFolder mf, QueueMode mode)
        {
            if (mf == null)
            {
                MooseOptions.AddToLog("PlayMusicFolder passed an empty mf");
                return false;
            }
            string sCommand = GetPlayCommand(mode);

            // Playlist loading uses "load" instead of "play"
            if (sCommand == "play")
            {
                sCommand = "load";
            }
            // Same playlistcontrol form as PlayGenre, keyed by folder_id, with "play" again
            // replaced by "load".
            TelnetSend(m_frmOptions.GetPlayerAddress() + " playlistcontrol cmd:" + sCommand + " folder_id:" + mf.ID + "\n");
            return true;
        }

        private bool PlayCustomBrowse(Library.CustomBrowse cb, QueueMode mode)
        {
            if (cb == null)
            {
                MooseOptions.AddToLog("PlayCustomBrowse passed an empty cb");
                return false;
            }
            string sCommand = GetPlayCommand(mode);
            // PlayString is appended as stored, after the custombrowse verb and the command. The
            // "load" substitution used for playlistcontrol is not applied here.
            TelnetSend(m_frmOptions.GetPlayerAddress() + " custombrowse " + sCommand + " " + cb.PlayString + "\n");
            return true;
        }

        public bool PlayLibraryItem(Library.Song song, Library.Album album, Library.Artist artist, QueueMode mode)
        {
            // The album, artist and song parameters are just db objects containing names,
            // the actual library tree objects are in FillPlaylist.

            if ((album == null) && (song == null) && (artist == null) )
            {
                return false;
            }

            try
            {
                string sAddr = m_frmOptions.GetPlayerAddress();
                // Local play is chosen only when the player address is neither a MAC nor an IP
                // address; both tests must fail.
                bool bLocalPlay = !m_frmOptions.IsMAC(sAddr);
                if (bLocalPlay)
                {
                    bLocalPlay = !m_frmOptions.IsIP(sAddr);
                }
                // All three IDs start at -1 and only supplied entries overwrite them. -1 therefore
                // marks "not selected" for the checks below and for Do_LocalPlay and
                // Do_PlayList_Play.
                int iSongID = -1;
                int iAlbumID = -1;
                int iArtistID = -1;

                if (song != null)
                {
                    iSongID = song.ID;
                }
                if (album != null)
                {
                    iAlbumID = album.ID;
                }
                if (artist != null)
                {
                    // The "Various Artists" entry in the database is blank and is used as a placeholder.
                    // Don't send it if we have either album or song selected
                    if (artist.Name != "Various Artists" || (album == null && song == null))
                    {
                        // For example, that artist with an album selected keeps iArtistID at -1,
                        // while the same artist selected on its own sends its ID.
                        iArtistID = artist.ID;
                    }
                }

                string sPath = "";
                string sFilename = "";
                string sRelFolder = "*";
                string sAudioDir = "";

                // && binds tighter than ||, so a path lookup happens when no ID is above 0 or
                // whenever play is local. In every other case sPath and sFilename stay empty.
                if (iAlbumID < 1 && iArtistID < 1 && iSongID < 1 || bLocalPlay)
                {
                    // The server's audio directory is used as the base only when it is set;
                    // otherwise an empty base is passed.
                    if (m_frmPlaying.ServerInfo.m_sAudioDir != null && m_frmPlaying.ServerInfo.m_sAudioDir.Length > 0)
                    {
                        sAudioDir = m_frmPlaying.ServerInfo.m_sAudioDir;
                    }

                    // Extract useful information from the DB entries (in the playlist generation they use the library tree objects directly)
                    if (EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged)) != null)
                    {
                        // GetLibraryItemPath also fills sRelFolder and sFilename through out
                        // parameters. If EnsureLibraryLoaded returns null, the lookup is skipped
                        // and the empty defaults are used.
                        sPath = GetLibraryItemPath(song, album, artist, m_Library.LinkTranslator, sAudioDir, out sRelFolder, out sFilename);
                    }
                }

                bool bReturn = true;
                if (bLocalPlay)
                {
                    // Local play receives the raw QueueMode, while the playlist path receives the
                    // command text from GetPlayCommand.
                    bReturn = Do_LocalPlay(sAddr, sPath, sFilename, iSongID, iAlbumID, iArtistID, mode);
                }
                else
                {
                    bReturn = Do_PlayList_Play(sAddr, sPath, sFilename, iSongID, iAlbumID, iArtistID, GetPlayCommand(mode));
                }
                return bReturn;
            }
            catch (Exception e)
            {
                // Any exception, for example from a missing ServerInfo on the playing form, is
                // logged and becomes a false result.
                MooseOptions.AddToLog("EXCEPTION: PlayAlbum - " + e.Message);
            }
            return false;
        }

        public string GetPlayCommand(QueueMode mode)
        {
            // Every mode other than Insert or Add, including Play, maps to "play". Methods that
            // load whole lists then swap "play" for "load" themselves.
            string sCommand = "play";
            if (mode == QueueMode.Insert)
            {
                sCommand = "insert";
            }
            else if (mode == QueueMode.Add)
            {
                sCommand = "add";
            }
            return sCommand;
        }

        public bool PlayAlbum(Library.Album album, QueueMode mode)
        {
            if (album == null)
            {
                return false;
            }

            // PlayAlbum, PlaySong and PlayArtist are null-guarded front ends to the three-part
            // PlayLibraryItem. Unlike PlayLibraryItem(entry, mode), they do not save an undo slot.
            return PlayLibraryItem(null, album, album.Artist, mode);
        }

        public bool PlaySong(Library.Song song, QueueMode mode)
        {
            if (song == null)
            {
                return false;
            }

            // The conditional avoids dereferencing a missing album when looking up its artist.
            return PlayLibraryItem(song, song.Album, song.Album != null ? song.Album.Artist : null, mode);
        }

        public bool PlayArtist(Library.Artist artist, QueueMode mode)
        {
            if (artist == null)
            {
                return false;
            }

            return PlayLibraryItem(null, null, artist, mode);
        }
        #endregion 
        /////////////////////////////////////////////////////////////////

        #region OpenLibraryForm - Open the music library form (if its not already open) and bring it to the top
        private void OpenLibraryForm(string sTabName)
        {
            // See if the server database has been updated since we last scanned (if in folders mode) or since the file was last generated
            if (m_Library != null && m_threadRescan == null && m_loadThread == null)
            {
                // The database comparison runs only when a library is loaded and neither a rescan
                // thread nor a load thread is running, so the prompt cannot overlap work in
                // progress. Failures are logged and do not stop the form from opening.
                try
                {
                    bool bServerRescanNeeded = CheckForNewerDatabase();
                    if (bServerRescanNeeded)
                    {
                        NeedToRescanLibrary("The server's database is more recent than Moose's. Would you like Moose to rescan its database now ?");
                    }
                }
                catch (Exception e)
                {
                    MooseOptions.AddToLog("EXCEPTION in OpenLibraryForm: " + e.Message);
                }
            }

            // Open the form if its not already open
            if (m_frmLibrary == null || m_frmLibrary.IsDisposed)
            {
                // A new form is built only when none exists or the previous one was disposed. It
                // is wired to NowPlayingEvent and given this form, the server info and CCRate
                // before any tab is chosen.
                m_frmLibrary = new LibraryForm();
                m_frmLibrary.FireEvent += new NowPlayingEventHandler(NowPlayingEvent);
                m_frmLibrary.MainForm = this;
                m_frmLibrary.ServerInfo = m_frmPlaying.ServerInfo;
                m_frmLibrary.CCRate = CCRate;
                UpdatePlaylistViews();

                // "last" is replaced by the tab saved in options, so both this block and the final
                // tab switch see a concrete name.
                if (sTabName == "last")
                {
                    sTabName = Options.LastLibraryTab;
                }
                if (sTabName == "tree")
                {
                    m_frmLibrary.SetTab("tree");
                }
                else if (sTabName == "coverchooser")
                {
                    m_frmLibrary.SetTab("coverchooser");
                }
                else if (sTabName == "nowplaying")
                {
                    m_frmLibrary.SetTab("nowplaying");
                }
                else
                {
                    // Any other name, including "library" and unknown values, opens the library
                    // tab and highlights the album and artist now playing.
                    m_frmLibrary.SetTab("library");
                    string sAlbum = m_sPlayingAlbum;
                    string sArtist = m_sPlayingArtist;
                    
                    // In folder scanning mode, the album and artist taken from the playing file's
                    // path replace the tag values, each only when it is non-empty.
                    if (m_Library != null && m_Library.ScanningMethod == Library.ScanMethod.Folders)
                    {
                        if (m_sPlayingPathAlbum != "")
                        {
                            sAlbum = m_sPlayingPathAlbum;
                        }
                        if (m_sPlayingPathArtist != "")
                        {
                            sArtist = m_sPlayingPathArtist;
                        }
                    }
                    
                    // The type passed to HighlightAfterOpening defaults to "M" and is derived from
                    // the playing file's path only when that path is known.
                    string sType = "M";
                    if (m_sPlayingPathFile != "")
                    {
                        sType = GetTypeFromPath(m_sPlayingPathFile);
                    }
                    m_frmLibrary.HighlightAfterOpening(sAlbum, sArtist, sType);
                }
            }

            if (m_frmPlaying != null)
            {
                // Each assignment is guarded by an inequality check, so the property setter runs
                // only when the value actually differs.
                if(m_frmPlaying.m_frmLib != m_frmLibrary) { m_frmPlaying.m_frmLib = m_frmLibrary; }
                if(m_frmPlaying.EmbedLibrary != Options.EmbedLibrary) { m_frmPlaying.EmbedLibrary = Options.EmbedLibrary; }
            }

            if (m_frmPlaying != null && m_frmPlaying.EmbedLibrary)
            {
                // When the library is embedded, opening it means clearing the hidden flag on the
                // playing form; an embedded library that is already showing is left alone.
                if (m_frmPlaying.EmbeddedLibraryHidden)
                {
                    m_frmPlaying.EmbeddedLibraryHidden = false;
                    m_frmPlaying.EmbedLibrary = true;
                }
            }
            else
            {
                // A standalone library form follows the playing form. In full-screen mode it is
                // shown and switched to full screen; otherwise it is raised or shown, then
                // restored to the normal window state.
                if (m_frmPlaying.FullScreenMode)
                {
                    m_frmLibrary.Visible = true;
                    m_frmLibrary.Show();
                    m_frmLibrary.FullScreenMode = true;
                }
                else
                {
                    // Push it to the top
                    if (m_frmLibrary.Visible)
                    {
                        m_frmLibrary.BringToFront();
                    }
                    else
                    {
                        m_frmLibrary.Show();
                    }
                    m_frmLibrary.WindowState = FormWindowState.Normal;
                }
            }

            // The tab is applied again here because an existing form skips the creation block
            // above; for a new form this repeats the earlier SetTab. An unrecognised name leaves
            // an existing form on its current tab.
            if (sTabName == "tree")
            {
                m_frmLibrary.SetTab("tree");
            }
            else if (sTabName == "coverchooser")
            {
                m_frmLibrary.SetTab("coverchooser");
            }
            else if (sTabName == "library")
            {
                m_frmLibrary.SetTab("library");
            }
            else if (sTabName == "nowplaying")
            {
                m_frmLibrary.SetTab("nowplaying");
            }
        }

        /// <summary>
        /// Only the playing form enters full screen, and the library form is explicitly taken out
        /// of it. Both form fields are reached from a static method, so no instance is needed.
        /// </summary>
        public static void EnterFullScreenMode()
        {
            if (m_frmPlaying != null)
            {
                m_frmPlaying.FullScreenMode = true;
            }
            if (m_frmLibrary != null)
            {
                m_frmLibrary.FullScreenMode = false;
            }
        }

        /// <summary>
        /// Clears full-screen mode on both forms, each only when that form exists.
        /// </summary>
        public static void ExitFullScreenMode()
        {
            if (m_frmPlaying != null)
            {
                m_frmPlaying.FullScreenMode = false;
            }
            if (m_frmLibrary != null)
            {
                m_frmLibrary.FullScreenMode = false;
            }
        }
        #endregion 
        /////////////////////////////////////////////////////////////////

        /////////////////////////////////////////////////////////////////
        #region CacheAllArtwork
        public static void ReclaimHues(ArtworkSupport aws)
        {
            // Reclaiming hues calls CacheAllArtwork with the first flag true and no re-request;
            // every other overload here passes false for the first flag.
            aws.CacheAllArtwork(true, false);
        }
        public static void CacheAllArtwork(ArtworkSupport aws, bool bReRequestEvenIfCached)
        {
            // Static form that lets the caller choose whether artwork already cached is requested
            // again.
            aws.CacheAllArtwork(false, bReRequestEvenIfCached);
        }

        public void CacheAllArtwork(ArtworkSupport aws)
        {
            // The instance overloads always re-request artwork, even when it is already cached.
            CacheAllArtwork(aws, true);
        }

        public void CacheAllArtwork()
        {
            // Uses this form's own m_ArtworkSupport rather than one passed in.
            CacheAllArtwork(m_ArtworkSupport, true);
        }

        public Library LoadHuesLibrary(ArtworkSupport aws)
        {
            // This and the next three methods forward to the given ArtworkSupport unchanged and
            // return its result.
            return aws.LoadHuesLibrary();
        }

        public bool SaveHuesLibrary(ArtworkSupport aws, Library libMain)
        {
            return aws.SaveHuesLibrary(libMain);
        }

        public void SaveArtworkHuesXML(ArtworkSupport aws)
        {
            aws.SaveArtworkHuesXML();
        }

        public string ArtworkHuesFile(ArtworkSupport aws)
        {
            return aws.ArtworkHuesFile();
        }

        private void menuCacheAllThumbnails_Click(object sender, System.EventArgs e)
        {
            // Invoke runs CacheAllArtwork on the form's thread and blocks the caller until it
            // completes.
            Invoke(new MethodInvoker(CacheAllArtwork));
        }
        #endregion 

        public bool QueueCLICommand(string sCommand, bool bPlayerCommand)
        {
            // Nothing is sent while the connection check fails, and the caller gets false.
            if(!IsConnectedOk())
            {
                return false;
            }

            // Player commands are prefixed with the player address, while server commands are sent
            // bare; both get the newline terminator.
            if (bPlayerCommand)
            {
                string sAddr = m_frmOptions.GetPlayerAddress();
                TelnetSend(sAddr + " " + sCommand + "\n");
            }
            else
            {
                TelnetSend(sCommand + "\n");
            }

            // true means only that the command was handed to TelnetSend, not that the server
            // accepted it.
            return true;
        }

        private void menuOpenTree_Click(object sender, System.EventArgs e)
        {
            OpenLibraryForm("tree");
        }

        private void DoTimings()
        {
        }

        private void ExportLibrary()
        {
            if (exportFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The library is loaded only after the user confirms a file name, so cancelling
                // the dialog skips loading entirely.
                Library lib = EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged));
                // The format is chosen from the file name: a name ending in "csv", in any case,
                // exports CSV, and anything else exports HTML.
                if (exportFileDialog.FileName.ToLower().EndsWith("csv"))
                {
                    LibraryExporter.ExportLibraryAsCSV(lib, exportFileDialog.FileName);
                }
                else
                {
                    LibraryExporter.ExportLibraryAsHTML(lib, exportFileDialog.FileName);
                }
            }
        }

        private void menuExportLibrary_Click(object sender, System.EventArgs e)
        {
            ExportLibrary();
        }

        /////////////////////////////////////////////////////////////////
        #region Undo
        private void SaveUndoPlaylist()
        {
            // Undo keeps a ring of m_UndoMax playlists saved on the server, named MooseUndo1 to
            // MooseUndoN. When undo is disabled, nothing is saved or loaded.
            if (m_frmOptions.UndoEnabled)
            {
                // The counter is incremented and then wrapped: with m_UndoMax of 3, successive
                // saves use slots 1, 2, 3, 1, overwriting the oldest snapshot.
                m_UndoCount++;
                if (m_UndoCount > m_UndoMax)
                {
                    m_UndoCount = 1;
                }
                string sPlaylist = "MooseUndo" + m_UndoCount.ToString();
                string sAddr = m_frmOptions.GetPlayerAddress();
                TelnetSend(sAddr + " playlist save " + sPlaylist + "\n");
            }
        }

        private void LoadUndoPlaylist()
        {
            if (m_frmOptions.UndoEnabled)
            {
                // Load uses the slot saved most recently, then steps back one. After saving slot
                // 2, a load restores MooseUndo2 and sets the counter to 1, so the next load
                // restores MooseUndo1; stepping back from 1 wraps to m_UndoMax.
                string sPlaylist = "MooseUndo" + m_UndoCount.ToString();
                m_UndoCount--;
                if (m_UndoCount == 0)
                {
                    m_UndoCount = m_UndoMax;
                }
                string sAddr = m_frmOptions.GetPlayerAddress();
                TelnetSend(sAddr + " playlist load " + sPlaylist + "\n");
            }
        }
        #endregion

        #region Favourites
        public bool AddToFavourites(Library.BaseEntry entry)
        {
            // Favourite commands carry no player address. NewFavouritesSystem decides which
            // command syntax every branch below uses.
            bool bNewSystem = NewFavouritesSystem();
            try
            {
                // Add them to the favourites
                if (entry.GetType() == typeof(Library.Album))
                {
                    Library.Album album = (Library.Album)entry;
                    string sTitle = album.Name;
                    if (album.Artist != null)
                    {
                        // The title combines the album and its artist as "Album (Artist)" when the
                        // artist is known.
                        sTitle += " (" + album.Artist.Name + ")";
                    }

                    if (bNewSystem)
                    {
                        // The search key is the upper-cased album name, encoded by
                        // EncodeAsUtf8String and then encoded again when placed in the url; the
                        // title is encoded once.
                        string sTitleSearch = EncodeAsUtf8String(album.Name.ToUpper());
                        string url = "db:album.titlesearch=" + EncodeAsUtf8String(sTitleSearch);
                        string title = EncodeAsUtf8String(sTitle);
                        TelnetSend("favorites add url:" + url + " title:" + title + "\n");
                        return true;
                    }
                    else
                    {
                        // In this branch bNewSystem is already false, so only the older-syntax
                        // arms of the inner checks run. GuessURL must return a non-empty URL, or
                        // the method falls through to return false.
                        string sURL = album.GuessURL();
                        if (!string.IsNullOrEmpty(sURL))
                        {
                            string sCommand = "favorites add ";
                            if (bNewSystem)
                            {
                                sCommand += stringEncode("url:" + sURL);
                            }
                            else
                            {
                                // In the older syntax the URL goes through stringEncode twice,
                                // once into sURL and again when appended, while the title is
                                // encoded once.
                                sURL = stringEncode(sURL);
                                sCommand += stringEncode(sURL);
                            }
                            sCommand += " ";
                            if (bNewSystem)
                            {
                                sCommand += stringEncode("title:" + sTitle);
                            }
                            else
                            {
                                sCommand += stringEncode(sTitle);
                            }
                            sCommand += "\n";
                            TelnetSend(sCommand);
                            return true;
                        }
                    }
                }
                else if (entry.GetType() == typeof(Library.Song))
                {
                    Library.Song song = (Library.Song)entry;
                    // A song with no URL cannot be added and falls through to return false.
                    if (!string.IsNullOrEmpty(song.URL))
                    {
                        string sCommand = "favorites add ";
                        string sURL = song.URL;
                        // In the newer syntax, the "url:" and "title:" keys are encoded together
                        // with their values as single tokens. The song, station and playlist
                        // branches all follow this pattern.
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("url:" + sURL);
                        }
                        else
                        {
                            sURL = stringEncode(sURL);
                            sCommand += stringEncode(sURL);
                        }
                        sCommand += " ";
                        string sTitle = song.Name;
                        // The artist appears in the title only when both the album and its artist
                        // exist.
                        if (song.Album != null)
                        {
                            if (song.Album.Artist != null)
                            {
                                sTitle += " (" + song.Album.Artist.Name + ")";
                            }
                        }
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("title:" + sTitle);
                        }
                        else
                        {
                            sCommand += stringEncode(sTitle);
                        }
                        sCommand += "\n";
                        TelnetSend(sCommand);
                        return true;
                    }
                }
                else if (entry.GetType() == typeof(Library.Artist))
                {
                    Library.Artist artist = (Library.Artist)entry;
                    if (bNewSystem)
                    {
                        // Artists use the same double-encoded upper-case search as albums, keyed
                        // on contributor name instead of album title.
                        string sArtistSearch = EncodeAsUtf8String(artist.Name.ToUpper());
                        string url = "db:contributor.namesearch=" + EncodeAsUtf8String(sArtistSearch);
                        string title = EncodeAsUtf8String(artist.Name);
                        TelnetSend("favorites add url:" + url + " title:" + title + "\n");
                        return true;
                    }
                    else
                    {
                        // CURRENTLY CAN'T ADD ARTIST TO FAVOURITES UNDER 6.5
                        return false;
                    }
                }
                else if (entry.GetType() == typeof(Radio.RadioStation))
                {
                    Radio.RadioStation station = (Radio.RadioStation)entry;
                    // A station with no URL cannot be added; otherwise the command is built
                    // exactly as for songs, with the station name as the title.
                    if (!string.IsNullOrEmpty(station.URL))
                    {
                        string sCommand = "favorites add ";
                        string sURL = station.URL;
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("url:" + sURL);
                        }
                        else
                        {
                            sURL = stringEncode(sURL);
                            sCommand += stringEncode(sURL);
                        }
                        sCommand += " ";
                        string sTitle = station.Name;
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("title:" + sTitle);
                        }
                        else
                        {
                            sCommand += stringEncode(sTitle);
                        }
                        sCommand += "\n";
                        TelnetSend(sCommand);
                        return true;
                    }
                }
                else if (entry.GetType() == typeof(Library.DynamicPlaylist))
                {
                    Library.DynamicPlaylist dpl = (Library.DynamicPlaylist)entry;
                    // CURRENTLY CAN'T ADD DYNAMIC PLAYLIST TO FAVOURITES
                    return false;
                }
                else if (entry.GetType() == typeof(Library.SSPlaylist))
                {
                    Library.SSPlaylist pl = (Library.SSPlaylist)entry;
                    // Playlists follow the song pattern, using the playlist URL and its name as
                    // the title.
                    if (!string.IsNullOrEmpty(pl.URL))
                    {
                        string sCommand = "favorites add ";
                        string sURL = pl.URL;
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("url:" + sURL);
                        }
                        else
                        {
                            sURL = stringEncode(sURL);
                            sCommand += stringEncode(sURL);
                        }
                        sCommand += " ";
                        string sTitle = pl.Name;
                        if (bNewSystem)
                        {
                            sCommand += stringEncode("title:" + sTitle);
                        }
                        else
                        {
                            sCommand += stringEncode(sTitle);
                        }
                        sCommand += "\n";
                        TelnetSend(sCommand);
                        return true;
                    }
                }
                else if (entry.GetType() == typeof(Library.Genre))
                {
                    // Dynamic playlists and genres always return false. Favourites and any type
                    // without a branch here also reach the final false.
                    Library.Genre genre = (Library.Genre)entry;
                    // CURRENTLY CAN'T ADD GENRE TO FAVOURITES
                    return false;
                }
            }
            catch
            {
                // Exceptions, such as a null name while building a title, are logged and result in
                // false.
                MooseOptions.AddToLog("EXCEPTION: Problems adding to favourites");
            }
            return false;
        }
        #endregion

        public static bool ValidDragItem(DragEventArgs e)
        {
            // A drag is accepted when the data holds any of these types, including a Favourite or
            // a ListOfItems. Music folders and custom browse entries are not listed, so dragging
            // them is rejected even though PlayLibraryItemHelper can play them.
            return (e.Data.GetDataPresent(typeof(Library.Album)) ||
                    e.Data.GetDataPresent(typeof(Library.Artist)) ||
                    e.Data.GetDataPresent(typeof(Library.Song)) ||
                    e.Data.GetDataPresent(typeof(Radio.RadioStation)) ||
                    e.Data.GetDataPresent(typeof(Library.DynamicPlaylist)) ||
                    e.Data.GetDataPresent(typeof(Library.SSPlaylist)) ||
                    e.Data.GetDataPresent(typeof(Library.Genre)) ||
                    e.Data.GetDataPresent(typeof(Library.Favourite)) ||
                    e.Data.GetDataPresent(typeof(Library.ListOfItems))
                   );
        }
        #endregion
    }
    #endregion
}

using System;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Moose {
public partial class MooseForm : MooseBaseForm {

    public static string stringDecode(string sString) {
        string sTmp = _DecodeUtf8String(sString);

        //if the string still contains unicode characters, and contains
        //two or more separate or together characters from this range, we'll
        // call binaryString on it as well ... the \uxxxx decoder only works on
        // unicode, not binary ...

        //all this nastiness is to check if any char or pair of chars is >128

        string sTmp2 = sTmp;
        for (int i = 0; i < sTmp.Length - 1; i++) {
            char char1 = sTmp[i];
            char char2 = sTmp[i + 1];
            // 194 and 195 are the UTF-8 lead bytes (0xC2, 0xC3) for U+0080 to U+00FF. One of them
            // followed by a char of 128 or more means the text still holds raw UTF-8 byte pairs.
            // Only then is the binary decode run, once, on the whole string.
            if ((char1 == (char)194) || (char1 == (char)195)) {
                if (char2 >= 128) {
                    sTmp2 = _DecodeUtf8BinaryString(sTmp);
                    break;
                }
            }
        }

        return sTmp2;
    }

    // the above decode for non filenames
    // this one for filename related stuff
    public static string stringDecode(string sString, bool bFilename) {
        string sTmp = _DecodeUtf8String(sString);

        if (bFilename) {
            // Filenames always get the binary decode, whether or not the 194/195 pattern is
            // present.
            sTmp = _DecodeUtf8BinaryString(sTmp);
        }

        return sTmp;
    }

    // if this is thrown on startup, it's most likely firewall preventing the app from
    // opening the listening port
    protected void socket_error(easy_socket.tcp.Socket_Data sender, easy_socket.tcp.EventArgs_Exception e) {
        socket_error(e.exception);
    }

    public void socket_error(System.Exception e) {
        string sMessage = e.Message;
        SetStatusText(sMessage);

        System.Console.WriteLine("socket_error: " + sMessage);

        // With this cleared, the next connect tick calls ConnectTelnet again unless a connect is
        // still in progress.
        m_bConnectedToServer = false;
    }

    private bool ConnectingToServer() {
        if (m_clt != null && m_clt.Connecting) {
            return true;
        }

        // A connector object that still exists also counts as connecting.
        if (m_connector != null) {
            return true;
        }

        return false;
    }

    private void m_timerConnect_Tick(object sender, EventArgs e) {
        // The timer stays stopped while the tick runs and restarts at the end. From then on it
        // runs every 5000 ms, whatever the first interval was.
        m_timerConnect.Stop();

        if (!m_bInConnectTimer) {
            m_bInConnectTimer = true;

            // This runs only on the first tick.
            if (!m_bClosedOnStartup) {
                Close();
                m_bClosedOnStartup = true;
            }

            if (m_frmOptions.m_bTelnet && m_frmOptions.m_bNowPlaying) {
                if (!m_bConnectedToServer && !ConnectingToServer()) {
                    ConnectTelnet();
                }
                    // if we were connecting and failed miserably on first go, try again ...
                    // or if been connecting for wy too long (due to hang or most probably server
                    //  not serving or serving slowly?), retry
                else if (ConnectingToServer() && !m_bConnectedToServer) {
                    MooseOptions.AddToLog("aborting t2 connect since another is in progress");
                }
            }
            else {
                SetStatusText("");
            }

            m_bInConnectTimer = false;
        }

        m_timerConnect.Interval = 5000;
        m_timerConnect.Start();
    }

    // tells us if configuration states we need to login
    private bool LoginRequired() {
        // Login is needed only when both user name and password are non-empty.
        return (m_frmOptions.m_sUserName.Length > 0) && (m_frmOptions.m_sPassword.Length > 0);
    }

    /// <summary>
    /// NASTINESS - VERSION CHECK - No clean way around this unfortunately ...
    /// </summary>
    private void m_timerCLIPoll_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
        try {
            // System.Timers.Timer raises Elapsed on a thread-pool thread. These guards return
            // before Stop, so the timer keeps running and the check is retried on the next elapse.
            if (m_frmOptions == null) {
                MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed NULL POINTER AVOIDED 1");
                return;
            }

            if (m_frmPlaying == null) {
                MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed NULL POINTER AVOIDED 2a");
                return;
            }

            if (m_frmPlaying.ServerInfo == null) {
                MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed NULL POINTER AVOIDED 2b");
                return;
            }

            if (TelnetQueue == null) {
                MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed NULL POINTER AVOIDED 3");
                return;
            }

            if (m_timerCLIPoll == null) {
                MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed NULL POINTER AVOIDED 4");
                return;
            }

            // if we dont have telnet connection that has already been established, then we don't try to do anything
            // on the basis that the stuff below won't be around anyway ...
            if (!TelnetConnected()) {
                return;
            }

            // The timer is stopped while the poll runs. If the code below throws, the catch still
            // falls through to Start.
            m_timerCLIPoll.Stop();

            if (m_frmOptions.m_bTelnet && m_frmOptions.m_bNowPlaying) {
                if (m_bDoLogin) {
                    // The flag is cleared even when the queue is in use, so login or count is sent
                    // only on the first poll.
                    m_bDoLogin = false;

                    if (!UsingTelnetQueue) {
                        if (LoginRequired()) {
                            DoTelnetStuff("login");
                        }
                        else {
                            DoTelnetStuff("count");
                        }
                    }
                }
                else if (m_sTelnetCommand != "login") {
                    if (m_sTelnetCommand == "") {
                        // Without the queue, the audio dir is fetched first; no status is sent
                        // until it is set. Version five servers get "connected" in place of
                        // status.
                        if (!UsingTelnetQueue && (m_frmPlaying.ServerInfo.m_sAudioDir == "" || m_frmPlaying.ServerInfo.m_sAudioDir == null)) {
                            DoTelnetStuff("audiodir");
                        }
                        else if (m_frmPlaying.ServerInfo.VersionFive()) {
                            DoTelnetStuff("connected");
                        }
                        else {
                            if (UsingTelnetQueue) {
                                if (TelnetQueue.Count == 0) {
                                    // after 1st request for playlist returns correct # items, don't request
                                    // status unless one of the plyaer mode changes trips event which we "hear"
                                    // on receive ... however if player becomes buggy, it would be good to keep
                                    // updating irregularly here ...

                                    // I think this never gets called at the moment ... in general because
                                    // the queue here is pretty much always 0 - unless we've asked for data, requested it
                                    // from the slimserver, and not received it,  or we've asked for a playlist during
                                    // the building pass and fubar'd our queue

                                    bool bRefreshStatus = false;

                                    // Status is requested when the total is unknown, the playlist
                                    // is missing or empty, or its item count has reached the
                                    // total. Any other count means a build pass is still filling
                                    // it.
                                    if (m_nPlayingTotal == 0
                                        || m_frmPlaying == null
                                        || m_frmPlaying.PlayerInfo == null
                                        || m_frmPlaying.PlayerInfo.PlayerPlaylist == null
                                        || m_frmPlaying.PlayerInfo.PlayerPlaylist.Items == null
                                        || m_frmPlaying.PlayerInfo.PlayerPlaylist.Items.Count == 0
                                        || m_frmPlaying.PlayerInfo.PlayerPlaylist.Items.Count == m_nPlayingTotal) {
                                        bRefreshStatus = true;
                                    }
                                    else {
                                        // it is good to refresh every so often since a new track can play in event that we previously
                                        // weren't notified for external commands to squeezecenter ...
                                        Random r = new Random((int)DateTime.Now.Ticks);

                                        // Next(20) returns 0 to 19, so roughly 1 call in 20 (5%)
                                        // still requests status during a build.
                                        if (r.Next(20) == 1) {
                                            MooseOptions.AddToLog("We think we're building a playlist, but we're gonna request status anyhow to keep things ticking over");
                                            bRefreshStatus = true;
                                        }
                                        else {
                                            MooseOptions.AddToLog("Not requesting status, as we think we're building a playlist");
                                        }
                                    }

                                    // only do status if we're using telnet queue, we've exited build pass and queue is empty
                                    if (bRefreshStatus) {
                                        DoTelnetStuff("status");
                                    }
                                }
                                else {
                                    MooseOptions.AddToLog("Not requesting status, as there are " + TelnetQueue.Count.ToString()
                                                          + " entries in the telnet queue already");
                                }
                            }
                            else {
                                DoTelnetStuff("status");
                            }
                        }
                    }
                }
            }
            else {
                SetStatusText("");
            }

            long nElapsedMS = (Environment.TickCount - TimeOfLastTelnetCommandDequeue);
            long nNoResponseMS = 1000;

            // A reply missing for over 1000 ms since the last dequeue would stall the queue.
            // Clearing the current command and dequeuing the next keeps it moving.
            if (UsingTelnetQueue && nElapsedMS > nNoResponseMS) {
                MooseOptions.AddToLog("Auto dequeue since we've been waiting a while for a reply");
                m_sTelnetCommand = "";
                DequeueNextTelnetCommand();
            }
            else {
                MooseOptions.AddToLog("Skipping auto dequeue");
            }
        }
        catch (Exception re) {
            MooseOptions.AddToLog("EXCEPTION: m_timer3_Elapsed - " + re.Message);
        }

        m_timerCLIPoll.Start();
    }

    // on click handler for fwd button
    private void buttonFwd_Click(System.Object sender, System.EventArgs e) {
        DoTelnetStuff("fwd");
    }

    // on click handler for rwd button
    private void buttonRew_Click(System.Object sender, System.EventArgs e) {
        DoTelnetStuff("rew");
    }

    private void ShowNowPlayingDialog() {
        // A form that was shown and then closed is disposed. A new one is built and given the
        // window handle and event handler again.
        if (m_frmPlaying.IsDisposed) {
            m_frmPlaying = new NowPlayingForm();
            m_frmPlaying.MooseHWnd = Handle;
            m_frmPlaying.FireEvent += new NowPlayingEventHandler(NowPlayingEvent);
        }

        try {
            m_frmPlaying.Show();
        }
        catch (Exception) {
        }

        m_frmPlaying.BringToFront();
        m_frmPlaying.WindowState = FormWindowState.Normal;
    }

    private void menuItemNowPlaying_Click(System.Object sender, System.EventArgs e) {
        ShowNowPlayingDialog();
    }

    private void menuItemNowPlaying_Popup(Object sender, EventArgs e) {
    }

    // takes all options for options dialog and updates now playing ui accordingly
    public void UpdateNowPlayingOptions(MooseOptions opts) {
        m_frmPlaying.UpdateNowPlayingOptions(opts);
    }

    private void DoResetAfterChangingOptions() {
        // reconnect to server, since the options may have changed the address ...
        if (m_frmOptions.m_bTelnet) {
            DisconnectTelnet();
            ConnectTelnet();
        }

        m_bDontTryLoadingLibraryAgain = false;

        UpdateNowPlayingOptions(m_frmOptions);
        UpdatePlaylistViews();

        PlayerEventArgs p = new PlayerEventArgs("refresh playlist");
        NowPlayingEvent(this, p);

        if (null != m_frmLibrary) {
            // hack to force library to redraw .. sigh
            m_frmLibrary.PartyMode = !m_frmLibrary.PartyMode;
            m_frmLibrary.PartyMode = PartyMode;
        }

        Invalidate(true);
    }

    public void DoOptions() {
        if (PartyMode && !m_frmOptions.PartyShowOptions) {
            return;
        }

        if (!m_frmOptions.Visible) {
            // The scan method is captured before the modal dialog so the value after it can be
            // compared. The reset below runs however the dialog was closed.
            MooseOptions.ScanMethod eCurrentScanMethod = m_frmOptions.m_eScanMethod;

            m_frmOptions.BringToFront();
            m_frmOptions.WindowState = FormWindowState.Normal;
            m_frmOptions.Enabled = true;
            m_frmOptions.UpdateButtons();
            m_frmOptions.ShowDialog();
            DoResetAfterChangingOptions();
            CheckAndSetBindAddress();

            // hack to force library to be cleared on scanmethod change
            // as soon as we offer alternate scanmethod we should do a
            // full refresh here as well

            if (eCurrentScanMethod != m_frmOptions.m_eScanMethod) {
                // The library is cleared and reloaded only when switching to or from MySqlLive.
                if (eCurrentScanMethod == MooseOptions.ScanMethod.MySqlLive || m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.MySqlLive) {
                    if (Library != null) {
                        ClearLibrary();
                        EnsureLibraryLoaded(new ProgressChangedEventHandler(LoadLibraryProgressChanged));
                    }
                }
            }
        }
    }

    private void buttonOptions_Click(System.Object sender, System.EventArgs e) {
        DoOptions();
    }

    public void UpdatePlayerForm(bool bUpdateCoverImage) {
        // This must be read before SetInfo below, which stores m_sMode in PlayerInfo. Read
        // afterwards, it would never see a change.
        bool bPlayingModeChanged = (m_frmPlaying.PlayerInfo.GetMode() != m_sMode);

        NowPlaying.PlayerInfo.SetInfo(m_sPlayingTitle, m_sPlayingArtist, m_sPlayingAlbum,
            m_sPlayingPath, m_sCurrentTitle, m_sCurrentPlaylistName, m_sMode,
            m_nPlayingIndex, m_nPlayingTotal, m_sBitrate);

        if (bPlayingModeChanged) {
            DoPlayingModeChanged(m_sMode);
        }

        bool bUpdatedNowPlayingCoverArt = false;

        if (bUpdateCoverImage) {
            bUpdatedNowPlayingCoverArt = UpdatePlayerFormCoverImage();

            if (ToastCooking && (m_frmOptions.ToastDisplayMethod != MooseOptions.ToastDisplay.None) &&
                (m_frmOptions.ToastDisplayMethod != MooseOptions.ToastDisplay.OnlyAsTooltip)) {
                // Invoke runs the toast on the UI thread, waiting for it to finish.
                Invoke((MethodInvoker)DoToast);
            }

            // The toast request is dropped whenever a cover update is attempted, shown or not.
            ToastCooking = false;
        }

        if (bUpdatedNowPlayingCoverArt || bPlayingModeChanged ) {
            NowPlaying.RefreshPlayingInfo(bUpdateCoverImage, bPlayingModeChanged);
        }

        UpdateTrayIconText();
    }

    /// <summary>
    /// Updates the player's image and creates/update a cover art file in thumbnail folder.
    /// </summary>
    public bool UpdatePlayerFormCoverImage()
    {
        bool bNowPlayingCoverUpdated = false;
        bool bAlbumAlreadyCookedNewCover = false;

        if (!m_bCoverart)
        {
            m_frmPlaying.ImageURL = "";
            bNowPlayingCoverUpdated = m_frmPlaying.UpdateCoverImage(m_frmOptions.m_sUserName, m_frmOptions.m_sPassword,
                m_sPlayingPath, m_sPlayingTitle);
            bAlbumAlreadyCookedNewCover = true;
        }

        // Cover sources are tried in a fixed order: none, player artwork URL, server cover,
        // Amazon. Once bAlbumAlreadyCookedNewCover is set, every later source is skipped, even if
        // the earlier attempt returned false.
        if (!string.IsNullOrEmpty(NowPlaying.PlayerInfo.PlayingArtworkURL) && (!bAlbumAlreadyCookedNewCover))
        {
            string sServerPath = m_frmOptions.ServerPath;

            // A relative artwork URL needs a separator. A path of "srv" becomes "srv/", while
            // "srv/" and "srv\" are left as they are.
            if (!sServerPath.EndsWith("\\") && !sServerPath.EndsWith("/"))
            {
                sServerPath += "/";
            }

            if (!NowPlaying.PlayerInfo.PlayingArtworkURL.StartsWith("http"))
            {
                m_frmPlaying.ImageURL = sServerPath + NowPlaying.PlayerInfo.PlayingArtworkURL;
            }
            else
            {
                m_frmPlaying.ImageURL = NowPlaying.PlayerInfo.PlayingArtworkURL;
            }

            bNowPlayingCoverUpdated = m_frmPlaying.UpdateCoverImage(m_frmOptions.m_sUserName, m_frmOptions.m_sPassword,
                m_sPlayingPath, m_sPlayingTitle);

            if (m_sPlayingPath.StartsWith("pandora://"))
            {
                m_frmPlaying.m_sImageSource = "Pandora";
            }
            else
            {
                m_frmPlaying.m_sImageSource = "External (" + NowPlaying.PlayerInfo.PlayingArtworkURL + ")";
            }

            bAlbumAlreadyCookedNewCover = true;
        }

        if (m_frmPlaying.CoverImageOutOfDate(m_sPlayingPath, m_sPlayingTitle) && (!bAlbumAlreadyCookedNewCover))
        {
            string sPlayer = "player=" + m_frmOptions.GetPlayerAddress();
            string sServerPath = m_frmOptions.ServerPath;

            if (!sServerPath.EndsWith("\\") && !sServerPath.EndsWith("/"))
            {
                sServerPath += "/";
            }

            string sImgSource = "";

            string sCoverResizeString = m_frmOptions.CoverRequestURL;
            
            if (m_frmOptions.UseIDForNowPlayingCover)
            {
                m_frmPlaying.ImageURL = sServerPath + "music/" + PlayingTrackID + "/" + sCoverResizeString + "?" + sPlayer;
                sImgSource = @"SqueezeCenter (music/" + PlayingTrackID + "/" + sCoverResizeString + ")";
            }
            else
            {
                m_frmPlaying.ImageURL = sServerPath + @"music/current/" + sCoverResizeString + "?" + sPlayer;
                sImgSource = @"SqueezeCenter (music/current/" + sCoverResizeString + ")";
            }

            bNowPlayingCoverUpdated = m_frmPlaying.UpdateCoverImage(m_frmOptions.m_sUserName, m_frmOptions.m_sPassword,
                m_sPlayingPath, m_sPlayingTitle);

            if (bNowPlayingCoverUpdated)
            {
                m_frmPlaying.m_sImageSource = sImgSource;
            }
        }

        if (m_frmPlaying.CoverImageOutOfDate(m_sPlayingPath, m_sPlayingTitle) && m_frmOptions.CoverArtAmazon && (!bAlbumAlreadyCookedNewCover) &&
            (!String.IsNullOrEmpty(m_sPlayingArtist)) && (!String.IsNullOrEmpty(m_sPlayingAlbum)))
        {
            string sAmazonCoverUrl = "";

            if (m_AmazonLookup == null)
            {
                m_AmazonLookup = new AmazonLookup();
            }

            sAmazonCoverUrl = m_AmazonLookup.GetImageURL(m_frmOptions.AmazonSoapURL, m_sPlayingArtist, m_sPlayingAlbum);

            if (!string.IsNullOrEmpty(sAmazonCoverUrl))
            {
                m_frmPlaying.ImageURL = sAmazonCoverUrl;
                // The Amazon image is not a server cover. The cover path and track are cleared,
                // and no server credentials are passed.
                m_frmPlaying.PlayingCoverPath = "";
                m_frmPlaying.PlayingCoverTrack = "";
                bNowPlayingCoverUpdated = m_frmPlaying.UpdateCoverImage("", "", m_sPlayingPath, m_sPlayingTitle);

                if (bNowPlayingCoverUpdated)
                {
                    m_frmPlaying.m_sImageSource = "Amazon";

                    if (m_frmPlaying.ImgCover != null)
                    {
                        try
                        {
                            string sImageFilename = GetSafeFilename(m_sPlayingArtist, m_sPlayingAlbum, ".jpg",
                                "amazon");

                            string sThumbnailFolder = GetThumbnailFolderRoot();

                            // An empty thumbnail root means the cover is not saved. An existing
                            // file of the same name is never overwritten.
                            if (sThumbnailFolder != "")
                            {
                                MooseOptions.AddToLog("Saving amazon cover for " + m_sPlayingAlbum + " [" +
                                                      sImageFilename + "]");

                                FileInfo f = null;
                                f = new FileInfo(sThumbnailFolder + sImageFilename);
                                if (!f.Exists)
                                {
                                    m_frmPlaying.ImgCover.Save(sThumbnailFolder + sImageFilename);
                                }
                            }
                            else
                            {
                                MooseOptions.AddToLog("Thumbnail folder issues - Not saving amazon cover for " +
                                                      m_sPlayingAlbum + " [" + sImageFilename + "]");
                            }
                        }
                        catch (Exception e)
                        {
                            MooseOptions.AddToLog("EXCEPTION Saving amazon cover - " + e.Message);
                        }
                    }
                }
            }
        }

        return bNowPlayingCoverUpdated;
    }

    /// <summary>
    /// Decodes the header of a status reply and returns its start offset.
    /// </summary>
    public string DecodeCurrentStatusReply_Header(string sData) {
        string sCurrentOffset = @"";
        string sAvailableFinalItemCountForBuildPass = @"";

        // The pattern needs a space after the item count. A header ending right after the count
        // does not match.
        Regex re = new Regex(@"status (?<start>[^ ]+) (?<items>[^ ]+) ", RegexOptions.Compiled);
        Match m = re.Match(sData);

        if (m.Success) {
            sCurrentOffset = m.Groups["start"].Value;
            sAvailableFinalItemCountForBuildPass = m.Groups["items"].Value;
        }

        // A header of offset "-" with item count "1" is the only one that ends the build. A reply
        // the regex does not match leaves both strings empty, so it also counts as building.
        if ((sCurrentOffset != @"-") || (sAvailableFinalItemCountForBuildPass != @"1")) {
            m_bBuildingPlaylist =
                true; // playlist currently repopulating, so everything is stopped.  don't restart here since this occurs when new song is playing, and restarting means different offset is immediately  returned.
            // "tags%3A " is the percent-encoded "tags: ". The pass counter is set to 1 only once
            // per build. A fresh current playlist is started only when that reply begins at offset
            // 0.
            if (sData.Contains(@"tags%3A ") && (m_nPlaylistBuildingPass != 1)) {
                m_nPlaylistBuildingPass = 1;

                if (sCurrentOffset == @"0") {
                    // new playlist url we can work on
                    m_currentPlaylist = new Playlist("current");
                }
            }
        }
        else {
            m_bBuildingPlaylist = false;
        }

        // Every path leaves m_currentPlaylist non-null for the caller.
        if (m_currentPlaylist == null) {
            m_currentPlaylist = new Playlist("current");
        }

        return sCurrentOffset;
    }
}

}

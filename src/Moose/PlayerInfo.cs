/*
 * Holds the state of one player: track metadata, position, volume, repeat, shuffle and power. It
 * turns that state into display strings for a now-playing view and a tray tooltip. SetInfo,
 * UpdateTime and UpdateDuration compare each new value with the stored one. Only when something
 * differs do they raise the static PlayerInfoChanged event, with a text naming what changed. The
 * other Update and Set methods store values without any event. The Get...DisplayableText methods
 * combine these fields with MooseForm.Options flags: they choose path-derived or tag values,
 * normalise the text, and add a track number, year or bitrate.
 */
using System;

namespace Moose
{   
    /// <summary>
    /// Handlers get the instance that changed and a word list such as "title artist " from SetInfo,
    /// or "track time" from UpdateTime, so they can decide what to redraw.
    /// </summary>
    public delegate void PlayerInfoChangedEventHandler(PlayerInfo pi, string sEventDetails);
    
    public class PlayerInfo
    {
        /// <summary>
        /// Both are treated as seconds by GetTimeDisplayableText, which divides them by 60 to get
        /// minutes.
        /// </summary>
        public double m_dTrackTime = 0;
        public double m_dTrackDuration = 0;
        public double m_dVolume = 0;
        public int m_nRepeat = 0;
        public int m_nShuffle = 0;
        public double m_dStrength = 0;
        private string m_sPlayingTitle = "";
        public string m_sCurrentTitle = "";
        private string m_sPlayingArtist = "";
        private string m_sPlayingAlbum = "";
        public string m_sPlayingPath = "";
        public string m_sCurrentPlaylistName = "";
        private string m_sPlayingArtworkURL = "";
        private string m_sMode = "";
        public string m_sBitrate = "";
        public string m_sPower = "";
        public string m_sRepeat = "";
        public string m_sShuffle = "";
        /// <summary>
        /// A value of -1 means unknown. The tooltip leaves out its {n/m} suffix while the index is
        /// -1, but GetTrackIndexDisplayableText does not check for it.
        /// </summary>
        public int m_nPlayingIndex = -1;
        public int m_nPlayingTotal = -1;
        private int m_nPlayingRating = -1;
        private int m_nPlayingRatingPercentage = -1;
        private string m_sPlayingPathFile = "";
        private string m_sPlayingPathAlbum = "";
        private string m_sPlayingPathArtist = "";
        private int m_nPlayingYear = 0;
        private int m_nPlayingTrackNum = 0;
        private string m_sPlayerName = "";
        private string m_sPlayerMAC = "";
        private Playlist m_Playlist = null;

        public PlayerInfo()
        {
        }

        // Set playing track info
        // Return: true if any show display values changed, otherwise false
        public bool SetInfo(string sTitle, string sArtist, string sAlbum, string sPath, string sCurrentTitle, string sPlaylistName, string sMode, int nPlayingIndex, int nPlayingTotal, string sBitrate)
        {
            // If any of the values change, then change them and fire an event
            // (changes are only sent from moose when they have changed anyway)
            string sReturn1 = Set1(sTitle, sArtist, sAlbum, sPath, sCurrentTitle, sPlaylistName);
            // Set1 and Set2 both run before any event fires. One SetInfo call therefore raises at
            // most one event, whose details join both lists, e.g. "title path " + "mode " gives
            // "title path mode ".
            bool bDisplayValueChanged = !String.IsNullOrEmpty(sReturn1);
            string sReturn2 = Set2(sMode, nPlayingIndex, nPlayingTotal, sBitrate);            
            bool bStreamingDisplayValueChanged = !String.IsNullOrEmpty(sReturn2);
            string sEventDetails = sReturn1 + sReturn2;

            if (!String.IsNullOrEmpty(sEventDetails))
            {
                FireChangedEvent(this, sEventDetails);
            }

            return (bDisplayValueChanged || bStreamingDisplayValueChanged);
        }

        /// <summary>
        /// Each argument is compared with its stored value using string equality; when they differ,
        /// the value is overwritten and a word with a trailing space is appended. The words always
        /// come in the order title, current, artist, album, path, playlist. A null argument against
        /// a stored "" counts as a change.
        /// </summary>
        private string Set1(string sTitle, string sArtist, string sAlbum, string sPath, string sCurrentTitle, string sPlaylistName)
        {
            string sWhatChanged = "";

            if (PlayingTitle != sTitle)
            {
                PlayingTitle = sTitle;
                sWhatChanged += "title ";
            }

            if (m_sCurrentTitle != sCurrentTitle)
            {
                m_sCurrentTitle = sCurrentTitle;
                sWhatChanged += "current ";
            }

            if (PlayingArtist != sArtist)
            {
                PlayingArtist = sArtist;
                sWhatChanged += "artist ";
            }
            
            if (PlayingAlbum != sAlbum)
            {
                PlayingAlbum = sAlbum;
                sWhatChanged += "album ";
            }

            if (m_sPlayingPath != sPath)
            {
                m_sPlayingPath = sPath;
                sWhatChanged += "path ";
            }

            if (m_sCurrentPlaylistName != sPlaylistName)
            {
                m_sCurrentPlaylistName = sPlaylistName;
                sWhatChanged += "playlist ";
            }

            return sWhatChanged;
        }

        /// <summary>
        /// Works like Set1 for mode, index, total and bitrate, appending "mode ", "index ", "total
        /// " and "rate ". The index and total are compared as integers.
        /// </summary>
        private string Set2(string sMode, int nPlayingIndex, int nPlayingTotal, string sBitrate)
        {
            string sWhatChanged = "";

            if (Mode != sMode)
            {
                Mode = sMode;
                sWhatChanged += "mode ";
            }

            if (m_nPlayingIndex != nPlayingIndex)
            {
                m_nPlayingIndex = nPlayingIndex;
                sWhatChanged += "index ";
            }
            
            if (m_nPlayingTotal != nPlayingTotal)
            {
                m_nPlayingTotal = nPlayingTotal;
                sWhatChanged += "total ";
            }

            if (m_sBitrate != sBitrate)
            {
                m_sBitrate = sBitrate;
                sWhatChanged += "rate ";
            }

            return sWhatChanged;
        }

        public string GetPlayingPath()
        {
            return m_sPlayingPath;
        }

        /// <summary>
        /// Writes the path without comparing it or raising an event. A later SetInfo with the same
        /// path will therefore not report "path".
        /// </summary>
        public void SetPlayingPath(string s)
        {
            m_sPlayingPath = s;
        }

        public string GetPlaylistName()
        {
            return m_sCurrentPlaylistName;
        }

        public void SetPlaylistName(string s)
        {
            m_sCurrentPlaylistName = s;
        }

        public string GetMode()
        {
            return Mode;
        }

        public string GetBitrate()
        {
            return m_sBitrate;
        }

        /// <summary>
        /// Uses exact double equality, so repeating the same position raises nothing. Any new value
        /// raises one "track time" event.
        /// </summary>
        public void UpdateTime(double dTime)
        {
            if (m_dTrackTime != dTime)
            {
                m_dTrackTime = dTime;
                FireChangedEvent(this, "track time");
            }
        }

        public void UpdateDuration(double dTime)
        {
            if (m_dTrackDuration != dTime)
            {
                m_dTrackDuration = dTime;
                FireChangedEvent(this, "track duration");
            }
        }

        public double GetTime()
        {
            return m_dTrackTime;
        }

        public double GetDuration()
        {
            return m_dTrackDuration;
        }

        /// <summary>
        /// Volume, repeat, shuffle, strength and power are stored silently. Listeners must read
        /// them back through the getters.
        /// </summary>
        public void UpdateVolume(double dVol)
        {
            m_dVolume = dVol;
        }

        public double GetVolume()
        {
            return m_dVolume;
        }

        /// <summary>
        /// Keeps the text and numeric forms side by side; the two are not checked against each
        /// other.
        /// </summary>
        public void UpdateRepeat(string sValue, int nValue)
        {
            m_sRepeat = sValue;
            m_nRepeat = nValue;
        }

        public string GetRepeat()
        {
            return m_sRepeat;
        }

        public int GetRepeatValue()
        {
            return m_nRepeat;
        }

        public void UpdateShuffle(string sValue, int nValue)
        {
            m_sShuffle = sValue;
            m_nShuffle = nValue;
        }

        public string GetShuffle()
        {
            return m_sShuffle;
        }

        public int GetShuffleValue()
        {
            return m_nShuffle;
        }

        public void UpdateStrength(double dValue)
        {
            m_dStrength = dValue;
        }

        public double GetStrength()
        {
            return m_dStrength;
        }

        public int GetPlayingIndex()
        {
            return m_nPlayingIndex;
        }

        public int GetPlayingTotal()
        {
            return m_nPlayingTotal;
        }

        public void UpdatePowerInformation(string sValue)
        {
            m_sPower = sValue;
        }

        public string GetPower()
        {
            return m_sPower;
        }

        public string GetTrayTooltipText()
        {
            string sTooltip = "";

            try
            {
                string sPower = GetPower();
                // If Mode is null, ToLower throws, and the catch below falls back to the plain
                // version text.
                string sMode = GetMode().ToLower();
                string sTitle = PlayingTitle;

                // The track text is shown only when the title is non-empty, the power is exactly
                // "1" and the mode is "play" in any case. A power value such as "2" falls to the
                // else branch and gets no suffix.
                if ((sTitle != "") && (sPower == "1") && (sMode == "play"))
                {
                    string sArtist = PlayingArtist;
                    string sAlbum = PlayingAlbum;
                    int nIndex = GetPlayingIndex();
                    int nTotal = GetPlayingTotal();
                    int nTrackNum = PlayingTrackNum;
                    string sText = "";

                    // Pads the track number to two digits, so track 7 becomes "07 - ". A track
                    // number of 0 adds no prefix.
                    if (nTrackNum > 0)
                        sText = String.Format("{0} - ", nTrackNum.ToString("00"));

                    sText += sTitle;

                    // The artist is added only if the text so far plus the artist stays under 60
                    // characters. For example, 40 characters of text and a 25-character artist
                    // give 65, so the artist is skipped. The album check then uses the text as it
                    // stands after this step.
                    if ((sArtist != "") && (sText.Length + sArtist.Length < 60))
                        sText = sText + " (" + sArtist + ")";

                    if ((sAlbum != "") && (sText.Length + sAlbum.Length < 60))
                        sText = sText + " [" + sAlbum + "]";

                    // The index is shown one-based: index 4 of 12 gives " {5/12}". It is added
                    // only while the text is shorter than 52 characters.
                    if ((nIndex != -1) && (sText.Length < 52))
                        sText += " {" + (nIndex + 1) + "/" + nTotal + "}";

                    // Tray tooltips are limited to 63 characters
                    if (sText.Length > 63)
                        sText = sText.Substring(0, 63);

                    sTooltip = sText;
                }
                else
                {
                    // Used whenever no track is playing. The power and mode suffixes below leave
                    // it unchanged for a power value other than "0" or "1".
                    sTooltip = "Moose v" + MooseForm.m_sVersion;

                    if (sPower == "0")
                        sTooltip += " [Power off]";

                    if ((sPower == "1") && (sMode == "pause"))
                        sTooltip += " [Paused]";
                    else if ((sPower == "1") && (sMode == "stop"))
                        sTooltip += " [Stopped]";
                }
            }
            catch
            {
                sTooltip = "Moose v" + MooseForm.m_sVersion;
            }

            return sTooltip;
        }

        public string PlayingTitle
        {
            get { return m_sPlayingTitle; }
            set { m_sPlayingTitle = value; }
        }

        public string PlayingArtist
        {
            get { return m_sPlayingArtist; }
            set { m_sPlayingArtist = value; }
        }

        public string PlayingAlbum
        {
            get { return m_sPlayingAlbum; }
            set { m_sPlayingAlbum = value; }
        }

        public string PlayingArtworkURL
        {
            get { return m_sPlayingArtworkURL; }
            set { m_sPlayingArtworkURL = value; }
        }

        public string Mode
        {
            get { return m_sMode; }
            set { m_sMode = value; }
        }

        /// <summary>
        /// Returns true for any non-empty value other than "0". The tooltip, by contrast, treats
        /// only "1" as on.
        /// </summary>
        public bool Power
        {
            get
            {
                if ((String.IsNullOrEmpty(m_sPower)) || (m_sPower == "0"))
                    return false;
                return true;
            }
        }

        public int PlayingRating
        {
            get { return m_nPlayingRating; }
            set { m_nPlayingRating = value; }
        }

        public int PlayingRatingPercentage
        {
            get { return m_nPlayingRatingPercentage; }
            set { m_nPlayingRatingPercentage = value; }
        }

        public string CurrentTitle
        {
            get { return m_sCurrentTitle; }
            set { m_sCurrentTitle = value; }
        }
        
        /// <summary>
        /// The type comes from PlayingPathFile, not from m_sPlayingPath. On an exception both are
        /// logged and "" is returned.
        /// </summary>
        public string PlayingFileType
        {
            get
            {
                try
                {
                    return MooseForm.GetTypeFromPath(m_sPlayingPathFile);
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: PlayingFileType '" + m_sPlayingPath + "', '" + m_sPlayingPathFile + "'");
                }

                return "";
            }
        }
        
        public string PlayingPathFile
        {
            get { return m_sPlayingPathFile; }
            set { m_sPlayingPathFile = value; }
        }

        public string PlayingPathAlbum
        {
            get { return m_sPlayingPathAlbum; }
            set { m_sPlayingPathAlbum = value; }
        }

        public string PlayingPathArtist
        {
            get { return m_sPlayingPathArtist; }
            set { m_sPlayingPathArtist = value; }
        }

        public int PlayingYear
        {
            get { return m_nPlayingYear; }
            set { m_nPlayingYear = value; }
        }

        public int PlayingTrackNum
        {
            get { return m_nPlayingTrackNum; }
            set { m_nPlayingTrackNum = value; }
        }

        public string PlayerName
        {
            get { return m_sPlayerName; }
            set { m_sPlayerName = value; }
        }

        public string PlayerMAC
        {
            get { return m_sPlayerMAC; }
            set { m_sPlayerMAC = value; }
        }

        public Playlist PlayerPlaylist
        {
            get { return m_Playlist; }
            set { m_Playlist = value; }
        }

        /// <summary>
        /// Static, so every PlayerInfo instance raises the same event; subscribers tell instances
        /// apart by the first argument.
        /// </summary>
        public static event PlayerInfoChangedEventHandler PlayerInfoChanged;
        
        /// <summary>
        /// An exception from a handler is logged and swallowed, so SetInfo and UpdateTime still
        /// finish. As with any multicast delegate, handlers after the one that threw are not
        /// called.
        /// </summary>
        private void FireChangedEvent(PlayerInfo pi, string sWhatChanged)
        {
            try
            {
                if (PlayerInfoChanged != null)
                {
                    PlayerInfoChanged(pi, sWhatChanged);
                }
            }
            catch (System.Exception eX)
            {
                MooseOptions.AddToLog("EXCEPTION: Failed to call PlayerInfoChanged_TrackName. Reason: " + eX.Message);
            }
        }

        /// <summary>
        /// With the option off, input is returned untouched, even null. With it on, "  the beatles
        /// " is trimmed, loses "the " and becomes "Beatles". A lone "The" is kept because no space
        /// follows it.
        /// </summary>
        public string NormaliseDisplayString(string sInput)
        {
            if (MooseForm.Options.NormaliseNowPlayingDisplay == false)
                return sInput;

            if ((sInput == null) || (sInput.Length == 0))
                return "";

            string sData = sInput;

            try
            {
                // Remove whitespace
                sData = sInput.Trim();
                // Lowercased only for the prefix test; sData keeps its original case apart from
                // the first character.
                string sTemp = sData.ToLower();

                // Remove a leading "the "
                if (sTemp.IndexOf("the ") == 0)
                {
                    sData = sData.Substring(4);
                    sData = sData.Trim();
                }

                // Uppercase first character
                if (char.IsLower(sData[0]) == true)
                    sData = char.ToUpper(sData[0]) + sData.Substring(1);
            }
            catch
            {
            }


            return sData;
        }

        /// <summary>
        /// Prefers the name derived from the file path. It uses the tag title only when that name
        /// is empty or UseTagsForNowPlaying is set, and normalises before the track number is
        /// added.
        /// </summary>
        public string GetTrackDisplayableText()
        {
            string sData = PlayingPathFile;

            if (String.IsNullOrEmpty(sData) || MooseForm.Options.UseTagsForNowPlaying)
                sData = PlayingTitle;
            
            sData = NormaliseDisplayString(sData);

            // Add track number to title?
            if (!String.IsNullOrEmpty(sData) && MooseForm.Options.ShowTrackNumInTitle)
            {
                try
                {
                    if ((PlayingTrackNum != 0) && (sData.Length > 0))
                    {
                        // For example, track 3 and "Help" give "03 - Help".
                        sData = String.Format("{0} - {1}", PlayingTrackNum.ToString("00"), sData);
                    }
                }
                catch (System.Exception eX)
                {
                    MooseOptions.AddToLog("EXCEPTION: GetTrackTitleText - " + eX.Message);
                }
            }

            return sData;
        }

        public string GetArtistDisplayableText()
        {
            // Chooses between the path name and the tag artist the same way as the track text.
            string sData = PlayingPathArtist;

            if (String.IsNullOrEmpty(sData) || MooseForm.Options.UseTagsForNowPlaying)
                sData = PlayingArtist;

            sData = NormaliseDisplayString(sData);

            return sData;
        }

        /// <summary>
        /// Picks the path name or the tag album, then appends a year only if asked. A year from
        /// 1900 to 2050 is appended, e.g. "Abbey Road (1969)". A non-zero year outside that range
        /// is logged and dropped, and 0 adds nothing.
        /// </summary>
        public string GetAlbumDisplayableText(bool bAppendYear)
        {
            string sData = PlayingPathAlbum;

            if (String.IsNullOrEmpty(sData) || MooseForm.Options.UseTagsForNowPlaying)
                sData = PlayingAlbum;

            sData = NormaliseDisplayString(sData);

            if (!String.IsNullOrEmpty(sData))
            {
                if (bAppendYear)
                {
                    int nYear = this.PlayingYear;

                    if ((nYear < 1900) || (nYear > 2050))
                    {
                        if (nYear != 0)
                        {
                            // Calls GetTrackDisplayableText only to name the track in the log
                            // line.
                            MooseOptions.AddToLog("WARNING: Out of range year for (" + GetTrackDisplayableText() + ") (" + nYear + ")");
                            nYear = 0;
                        }
                    }

                    if ((nYear > 0) && (sData.Length > 0))
                    {
                        sData = sData + " (" + nYear + ")";
                    }
                }
            }

            return sData;
        }
        
        public string GetSecondaryDisplayableText()
        {
            // CurrentTitle is only normalised and never swapped for a path-derived value.
            return NormaliseDisplayString(CurrentTitle);
        }
        
        public string GetTrackIndexDisplayableText()
        {
            string sData = "";

            try
            {
                // Shows the index one-based. With both values still at -1 it gives "Track [ 0 of
                // -1 ]".
                sData = String.Format("Track [ {0} of {1} ]", GetPlayingIndex() + 1, GetPlayingTotal());
            }
            catch
            {
            }

            return sData;
        }

        /// <summary>
        /// Compares the file type, ignoring case, with "fla", "flc" and "wav". PlayingFileType is
        /// read again for each comparison, which calls GetTypeFromPath each time.
        /// </summary>
        public bool Lossless()
        {
            if (String.IsNullOrEmpty(PlayingFileType))
                return false;

            // FLAC
            if ( (String.Compare(PlayingFileType, "fla", true) == 0) || (String.Compare(PlayingFileType, "flc", true) == 0) || (String.Compare(PlayingFileType, "wav", true) == 0) )
                return true;
            
            return false;
        }

        public string GetBitrateDisplayableText()
        {
            string sData = "";

            try
            {
                // Lossless types, and tracks whose bitrate is empty or "0", get the bare file
                // type.
                sData = PlayingFileType;

                if (!Lossless())
                {
                    string sBitrate = GetBitrate();

                    if (!String.IsNullOrEmpty(sBitrate) && (sBitrate != "0"))
                    {
                        // For example, type "mp3" and bitrate "320" give "mp3 (320)".
                        sData = String.Format("{0} ({1})", PlayingFileType, sBitrate);
                        return sData;
                    }
                }
            }
            catch (System.Exception eX)
            {
                MooseOptions.AddToLog("EXCEPTION: GetBitrateDisplayableText - " + eX.Message);
            }

            return sData;
        }

        public string GetTimeDisplayableText()
        {
            string sData = "";

            try
            {
                double dTime = GetTime();
                double dDuration = GetDuration();

                // If either value is negative, the result is "".
                if ((dTime >= 0) && (dDuration >= 0))
                {
                    // Time
                    int nMinute = (int)(dTime / (double)60);
                    // Seconds are truncated before the modulo, so 125.7 gives minute 2 and second
                    // 5, shown as "02:05".
                    int nSecond = ((int)dTime % 60);
                    string sTime = string.Format("{0}:{1}", nMinute.ToString("00"), nSecond.ToString("00"));

                    // Duration
                    int nDurationMinute = (int)(dDuration / (double)60);
                    // Minutes never roll over into hours: 3725 seconds is shown as "62:05".
                    int nDurationSecond = ((int)dDuration % 60);
                    string sDuration = string.Format("{0}:{1}", nDurationMinute.ToString("00"), nDurationSecond.ToString("00"));

                    // Put it all together
                    sData = string.Format("{0} / {1}", sTime, sDuration);
                }
            }
            catch (System.Exception eX)
            {
                MooseOptions.AddToLog("EXCEPTION: GetTimeDisplayableText " + eX.Message);
            }

            return sData;
        }
    }
}

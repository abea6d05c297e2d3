/*
 * Shared state and helpers for the main Moose window: the static fields hold the forms, library
 * controller, rescan thread and its parameters, and the application's other windows reach these
 * through this class. Dropped library items are mapped by type to PlayLibraryItem calls with a
 * queue mode that party-mode options can override. Macro text is split into sub-commands, routed
 * to one, several or no players by a target prefix, filled with now-playing values and sent over
 * telnet. Server replies to pref and rescan queries are decoded into ServerInfo fields or a status
 * string, and a finished server rescan can start a local database rescan. SlimSink passes network
 * data and errors to the form and wakes any thread waiting on it.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Data;
using System.Resources;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms.Integration;
using System.Windows.Controls;
using System.Security.Principal;
using System.Security.AccessControl;

using MySql.Data.MySqlClient;

namespace Moose
{
    public partial class MooseForm : MooseBaseForm
    {
        #region public static variables

        public static string m_sVersion = "0.76a";     // This is the Moose Version Number
        public static List<String> m_lstStations = new List<String>();

        #endregion

        #region private static variables

        private static Boolean m_bMono = false;                  // Whether or not we're running in the Mono framework
        private static Boolean m_bInLoadSQLiteDLL = false;       // Only allow this function to be run once
        private static Library m_Library = null;	// the library controller

        private static MooseOptions m_frmOptions = null;         // Our Options form
        private static MusicIPResponse m_frmMusicIP = null;      // MusicIPResponse - choose which track to play

        public static ProgressForm m_frmProgressMultiple = null;	// Form to display progress of a scan
        public static ProgressFormSingle m_frmProgress = null;      // Form to display progress of a scan

        private static NowPlayingForm m_frmPlaying = null;          // A Now Playing form

        public static ScanDB m_dbScan = null;			// A page to allow scanning of music library
        /// <summary>
        /// NeedToRescanLibrary will not start while this is non-null, so it also serves as the
        /// "rescan already running" test.
        /// </summary>
        public static Thread m_threadRescan = null;		// Our thread to do all rescan work
        public static RescanParams m_threadRescanParams = null;	// Our rescan parameters
        private static Process m_pSqueezeSlave = null;              // the external Squeezeslave process

        public static LibraryForm m_frmLibrary = null;		    // Our Library Browsing window 

        #endregion

        #region public variables

        /// <summary>
        /// These startup switches have setters only: each one just stores the value in its backing
        /// field, and nothing here reads it back or acts on it right away.
        /// </summary>
        public bool StartInTouchScreenMode
        {
            set { m_bStartInTouchScreenMode = value; }
        }

        public bool StartInPartyMode
        {
            set { m_bStartInPartyMode = value; }
        }

        public bool StartInFullScreenMode
        {
            set { m_bStartInFullScreenMode = value; }
        }

        public bool StartAndScan
        {
            set { m_bStartAndScan = value; }
        }

        public bool QuitAfterScanning
        {
            set { m_bQuitAfterScanning = value; }
        }

        public bool StartSoftsqueeze
        {
            set { m_bStartSoftsqueeze = value; }
        }

        public bool StartSqueezeSlave
        {
            set { m_bStartSqueezeSlave = value; }
        }

        public bool StartSqueezePlay
        {
            set { m_bStartSqueezePlay = value; }
        }

        public bool OpenLibraryAtStartup
        {
            set { m_bOpenLibraryAtStartup = value; }
        }

        /// <summary>
        /// Plain read/write passthroughs to stored startup choices; no validation is done on the
        /// strings.
        /// </summary>
        public string UseThisServerAtStartup
        {
            get { return m_sUseThisServerAtStartup; }
            set { m_sUseThisServerAtStartup = value; }
        }
        
        public string UseThisPlayerAtStartup
        {
            get { return m_sUseThisPlayerAtStartup; }
            set { m_sUseThisPlayerAtStartup = value; }
        }

        public string UseThisMooAtStartup
        {
            get { return m_sUseThisMooAtStartup; }
            set { m_sUseThisMooAtStartup = value; }
        }

        public string CCRate
        {
            get { return m_sCCRate; }
            set { m_sCCRate = value; }
        }

        /// <summary>
        /// Unlike the startup switches, these forward straight to the NowPlaying form, so reads
        /// return its live mode rather than a stored copy.
        /// </summary>
        public bool TouchScreenMode
        {
            get { return NowPlaying.TouchScreenMode; }
            set { NowPlaying.TouchScreenMode = value; }
        }
        
        public bool PartyMode
        {
            get { return NowPlaying.PartyMode; }
            set { NowPlaying.PartyMode = value; }
        }

        /// <summary>
        /// True only when a NowPlaying form exists, it has ServerInfo, and that server reports
        /// version seven or greater; with no server connection this yields false.
        /// </summary>
        public static bool NewFavouritesSystem()
        {
            if (NowPlaying != null && NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.VersionSevenOrGreater())
                return true;
            return false;
        }

        /// <summary>
        /// Uses the same version-seven test as NewFavouritesSystem, so the two always agree.
        /// </summary>
        public static bool BrowseMusicFolderViaCLI()
        {
            if (NowPlaying != null && NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.VersionSevenOrGreater())
                return true;

            return false;
        }

        /// <summary>
        /// Always returns false, so any caller that branches on it takes the non-multiple-ID path.
        /// </summary>
        public static bool UseMultipleIDsInDelete()
        {
            return false;
        }
        #endregion

        enum SORT_MODE : byte { NAME, DATE, YEAR, TRACKS, FORMAT, GENRE, COLOUR };

        /// <summary>
        /// Sortable by sName through IComparable, so sorting a collection of Entry values puts them
        /// in alphabetical order by name.
        /// </summary>
        public struct Entry : IComparable
        {
            public int nMultiple;
            public string sName;
            public string sBrowseUrl;
            public string sReplaceUrl;
            public System.Collections.ArrayList lstNames;

            public int CompareTo(object obj)
            {
                // A null argument sorts before this entry: returning 1 means this instance is
                // greater.
                if (obj == null) return 1;
                // Only another boxed Entry can be compared; any other type throws rather than
                // ordering.
                if (obj.GetType() != GetType())
                {
                    throw new ArgumentException("Invalid comparison");
                }

                Entry entry = (Entry)obj;
                // sName must be non-null on the instance doing the comparison, or CompareTo
                // throws.
                return this.sName.CompareTo(entry.sName);
            }
        }

        /// <summary>
        /// Returns the lower-case file extension, with "flac" normalised to "flc", or an empty
        /// string when there is no dot after the first character. A trailing "#..." fragment is
        /// dropped first: "a.flac#3" becomes "a.flac" and gives "flc"; ".mp3" gives "" because the
        /// dot is at index 0.
        /// </summary>
        public static string GetTypeFromPath(string sPath)
        {
            string sType = "";
            string sPath2 = sPath;
            int n1 = sPath.LastIndexOf("#");
            if (n1 != -1)
            {
                // Uses the first dot, not the last. The fragment is removed only if a dot comes
                // before the last '#'. In "x#1.mp3", n1=1 and n2=3, so nothing is cut and the
                // result is "mp3".
                int n2 = sPath.IndexOf(".");
                if (n1 > n2 && n2 != -1)
                    sPath2 = sPath.Substring(0, n1);
            }

            int n = sPath2.LastIndexOf(".");
            if (n > 0)
            {
                sType = sPath2.Substring(n + 1).ToLower();
                if (sType == "flac")
                    sType = "flc";
            }

            return sType;
        }

        /// <summary>
        /// Exact, case-sensitive match against a fixed list. Both "flac" and "flc" are accepted, so
        /// raw extensions and GetTypeFromPath output both work; "MP3" is rejected unless lowered
        /// first. sType must be non-null.
        /// </summary>
        public bool IsTypeMusical(string sType)
        {
            return (sType.Equals("mp3") || sType.Equals("flac") || sType.Equals("flc") ||
                    sType.Equals("mp2") || sType.Equals("ogg") || sType.Equals("mp4") ||
                    sType.Equals("m4a") || sType.Equals("m4b") || sType.Equals("mov") ||
                    sType.Equals("ape") || sType.Equals("shn") || sType.Equals("wav") ||
                    sType.Equals("wave") || sType.Equals("wma") || sType.Equals("mp+") ||
                    sType.Equals("mpc") || sType.Equals("mus") || sType.Equals("aif") ||
                    sType.Equals("aiff"));
        }

        /// <summary>
        /// Stores the choice in Options and also pushes it to an open Now Playing form; with no
        /// such form only the option changes.
        /// </summary>
        public void EmbedLibrary(bool bEmbed)
        {
            Options.EmbedLibrary = bEmbed;

            if (m_frmPlaying != null)
            {
                m_frmPlaying.EmbedLibrary = bEmbed;
            }
        }

        /// <summary>
        /// Not saved to Options; it only affects a Now Playing form that is currently open, and
        /// does nothing otherwise.
        /// </summary>
        public void EmbeddedLibraryHidden(bool bHide)
        {
            if (m_frmPlaying != null)
            {
                m_frmPlaying.EmbeddedLibraryHidden = bHide;
            }
        }

        /// <summary>
        /// Skips a leading "the", "a", "la", "le" or "les" plus a space, matched without regard to
        /// case, and returns the next character in its original case. For example, "The Beatles"
        /// gives "B" and "a-ha" gives "a". sText must have at least one character after any
        /// article, or Substring throws.
        /// </summary>
        public static string GetFirstRealCharacter(string sText)
        {
            string sCompare = sText.ToLower();
            if (sCompare.StartsWith("the "))
                return sText.Substring(4, 1);
            if (sCompare.StartsWith("a "))
                return sText.Substring(2, 1);
            if (sCompare.StartsWith("la "))
                return sText.Substring(3, 1);
            if (sCompare.StartsWith("le "))
                return sText.Substring(3, 1);
            if (sCompare.StartsWith("les "))
                return sText.Substring(4, 1);
            return sText.Substring(0, 1);
        }

        /// <summary>
        /// Opens an address with the system's handler and reports whether that seems to have
        /// worked; any exception gives false.
        /// </summary>
        public static bool OpenLink(string address)
        {
            try
            {
                // GNU/LINUX, MACOSX, FREEBSD
                int p = (int)Environment.OSVersion.Platform;
                switch (p)
                {
                    case (int)PlatformID.Unix:
                    // Handled the same way as PlatformID.Unix.
                    case 128:
                        // Each launcher is tried in turn with ||, so a later one runs only if the
                        // earlier one fails; each receives the address as "$1".
                        string commandLine = string.Format("gnome-open {0} || open {0} || firefox {0} || mozilla-firefox {0} || konqueror {0}", "\"$1\"");
                        // sh -c runs the command line with "sh" as $0 and the address as $1, so
                        // the address reaches the launchers through "$1". The Regex puts a
                        // backslash before each backslash, double quote, dollar sign and backtick
                        // because the address sits inside outer double quotes.
                        Process r = Process.Start("/bin/sh", "-c '" + commandLine + "' sh \"" + Regex.Replace(address, "[\\\\\"$`]", "\\$0") + "\"");
                        // The 250 ms pause lets a launcher that fails at once exit. A process that
                        // is still running counts as success; otherwise the exit code of the last
                        // command tried decides the result.
                        System.Threading.Thread.Sleep(250);
                        return !r.HasExited || r.ExitCode == 0;
                    default:
                        // Shell-executes the address so the default handler opens it; success is
                        // not checked, so the result is true unless Start throws.
                        Process.Start(address);
                        break;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        #region Methods

        #region modifying dragged and dropped items
        /// <summary>
        /// Always queues with Add, bypassing the party-mode drop rules that PlayDroppedItem
        /// applies.
        /// </summary>
        public void AddDroppedItem(DragEventArgs e)
        {
            ActuallyPlayDroppedItem(e, QueueMode.Add);
        }

        /// <summary>
        /// Outside party mode, q1 is used as given. In party mode PartyDropMode wins: Nothing
        /// discards the drop entirely, Play, Add or Insert replace q1, and any other value leaves
        /// q1 unchanged.
        /// </summary>
        public void PlayDroppedItem(DragEventArgs e, QueueMode q1)
        {
            QueueMode q = q1;

            if (PartyMode)
            {
                if (Options.PartyDropMode == MooseOptions.EnterMode.Nothing)
                    return;
                else
                {
                    if (Options.PartyDropMode == MooseOptions.EnterMode.Play)
                        q = QueueMode.Play;
                    else if (Options.PartyDropMode == MooseOptions.EnterMode.Add)
                        q = QueueMode.Add;
                    else if (Options.PartyDropMode == MooseOptions.EnterMode.Insert)
                        q = QueueMode.Insert;
                }
            }

            ActuallyPlayDroppedItem(e, q);
        }

        /// <summary>
        /// Formats are tested in a fixed order and the first one present wins, so data carrying
        /// both an Album and a Song plays the album. A payload of none of these types is ignored
        /// without any message.
        /// </summary>
        public void ActuallyPlayDroppedItem(DragEventArgs e, QueueMode q)
        {
            if (e.Data.GetDataPresent(typeof(Library.Album)))
            {
                Library.Album a = (Library.Album)e.Data.GetData(typeof(Library.Album));
                PlayLibraryItem(a, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.Song)))
            {
                Library.Song song = (Library.Song)e.Data.GetData(typeof(Library.Song));
                PlayLibraryItem(song, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.Artist)))
            {
                Library.Artist artist = (Library.Artist)e.Data.GetData(typeof(Library.Artist));
                PlayLibraryItem(artist, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.ListOfItems)))
            {
                Library.ListOfItems loi = (Library.ListOfItems)e.Data.GetData(typeof(Library.ListOfItems));
                // The items are copied, in order, into an ArrayList so that the multi-item
                // PlayLibraryItems overload can take them together.
                ArrayList arrayList = new ArrayList();
                foreach (Library.BaseEntry lb in loi.m_lstItems)
                {
                    arrayList.Add(lb);
                }
                PlayLibraryItems(arrayList, q);
            }
            else if (e.Data.GetDataPresent(typeof(Radio.RadioStation)))
            {
                Radio.RadioStation s = (Radio.RadioStation)e.Data.GetData(typeof(Radio.RadioStation));
                PlayLibraryItem(s, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.DynamicPlaylist)))
            {
                Library.DynamicPlaylist playlist = (Library.DynamicPlaylist)e.Data.GetData(typeof(Library.DynamicPlaylist));
                PlayLibraryItem(playlist, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.SSPlaylist)))
            {
                Library.SSPlaylist playlist = (Library.SSPlaylist)e.Data.GetData(typeof(Library.SSPlaylist));
                PlayLibraryItem(playlist, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.Genre)))
            {
                Library.Genre g = (Library.Genre)e.Data.GetData(typeof(Library.Genre));
                PlayLibraryItem(g, q);
            }
            else if (e.Data.GetDataPresent(typeof(Library.Favourite)))
            {
                Library.Favourite f = (Library.Favourite)e.Data.GetData(typeof(Library.Favourite));
                PlayLibraryItem(f, q);
            }
        }
        #endregion

        /// <summary>
        /// Offers, or starts directly, a local library rescan after the server has rescanned. The
        /// library must be loaded and no load or rescan thread may be running; otherwise the
        /// request is dropped without a prompt. It applies only to the MySql and SQLite scan
        /// methods.
        /// </summary>
        private void NeedToRescanLibrary(string sMessage)
        {
            if (m_Library != null && m_loadThread == null && m_threadRescan == null)
            {
                if (m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.MySql ||
                    m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.SQLite)
                {
                    // try catch needed in case we switch databases
                    try
                    {
                        // Starts true so that, when AutoRescanWithoutAsking is set, the rescan
                        // runs with no prompt; Yes is the default button otherwise.
                        bool bRescan = true;

                        if (!m_frmOptions.AutoRescanWithoutAsking)
                        {
                            string sCaption = "Moose database out of date";
                            MessageBoxButtons buttons = MessageBoxButtons.YesNo;
                            DialogResult result;
                            //  Displays the MessageBox.
                            result = MessageBox.Show(sMessage, sCaption, buttons,
                                                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                            bRescan = result == DialogResult.Yes;
                        }
                        if (bRescan)
                        {
                            // Invoke runs the before and after steps on the form's UI thread and
                            // waits for each. The rescan between them runs on the calling thread
                            // and blocks it until it finishes. Pre must come before the rescan and
                            // Post after it.
                            this.Invoke(new MethodInvoker(PreLoadLibraryFromFile));

                            DoStandardRescan(true);

                            this.Invoke(new MethodInvoker(PostLoadLibraryFromFile));

                            // Left null so that the guard at the top of this method passes the
                            // next time.
                            m_loadThread = null;

                            try
                            {
                                // Subscriber exceptions are logged here, so a failing handler does
                                // not reach the outer catch or stop the method.
                                if (LoadLibraryCompleted != null)
                                    LoadLibraryCompleted();
                            }
                            catch (Exception e)
                            {
                                MooseOptions.AddToLog("EXCEPTION: Failed to call LoadLibraryCompleted. Reason: " + e.Message);
                            }
                        }
                    }
                    catch
                    {
                        MooseOptions.AddToLog("EXCEPTION: Problems with CheckForNewerDatabase");
                    }
                }
            }
        }

        /// <summary>
        /// Turns a space-separated reply of key%3Avalue tokens into a status line. For example,
        /// "rescan%3A1 directory%3A42 totaltime%3A00%3A05" gives "Rescanning: Music Folder 42%
        /// (00:05)". Each stage still in progress adds its own ": name" part.
        /// </summary>
        private string DecodeRescanProgress(ref string sReply)
        {
            string sResponse = "Rescanning";
            string sLength = "";

            string[] words = m_regSpace.Split(sReply);
            // In right-to-left mode the value group is matched first and greedily, so the split
            // falls at the first %3A. "totaltime%3A00%3A05" gives the key "totaltime" and the
            // value "00%3A05" before decoding.
            Regex regKeyValue = new Regex("(?<key>.+)%3A(?<value>.+)", RegexOptions.RightToLeft);
            Match m;
            bool bCompleted = false;
            foreach (string s in words)
            {
                try
                {
                    m = regKeyValue.Match(s);
                    if (m.Success)
                    {
                        // Keys are lowered, so matching against the cases below does not depend on
                        // case.
                        string sKey = m.Groups["key"].Value.ToLower();
                        string sValue = stringDecode(m.Groups["value"].Value);

                        string sMessage = "";

                        switch (sKey)
                        {
                            case "rescan":
                                {
                                    // "0" marks completion. The offer to rescan locally appears
                                    // only on a change from "1" to "0", so a "0" with no earlier
                                    // "1" only updates the text.
                                    if (sValue == "0")
                                    {
                                        sResponse = "Rescan Complete";
                                        if (m_frmPlaying.ServerInfo.Rescanning == "1")
                                            NeedToRescanLibrary("The server's database has just been rescanned. Would you like Moose to rescan the database now ?");
                                        m_frmPlaying.ServerInfo.Rescanning = "0";
                                        // Once completion is seen, stage messages from later
                                        // tokens are no longer added. sResponse was reset to
                                        // "Rescan Complete", so messages from earlier tokens are
                                        // dropped too.
                                        bCompleted = true;
                                    }
                                    else if (sValue == "1")
                                        m_frmPlaying.ServerInfo.Rescanning = "1";
                                }
                                break;
                            case "totaltime":
                                sLength = sValue;
                                break;
                            case "directory":
                                {
                                    // A stage at "100" is finished and adds no message; any other
                                    // value names the stage as still in progress.
                                    if (sValue != "100")
                                        sMessage = "Music Folder";
                                }
                                break;
                            case "playlist":
                                {
                                    if (sValue != "100")
                                        sMessage = "Playlist Folder";
                                }
                                break;
                            case "iTunes":
                                {
                                    if (sValue != "100")
                                        sMessage = "iTunes";
                                }
                                break;
                            case "itunes":
                                {
                                    if (sValue != "100")
                                        sMessage = "iTunes";
                                }
                                break;
                            case "musicmagic":
                                {
                                    if (sValue != "100")
                                        sMessage = "MusicMagic";
                                }
                                break;
                            case "mergeva":
                                {
                                    if (sValue != "100")
                                        sMessage = "Merging Various Artists";
                                }
                                break;
                            case "cleanup1":
                                {
                                    if (sValue != "100")
                                        sMessage = "Clean Up 1";
                                }
                                break;
                            case "cleanup2":
                                {
                                    if (sValue != "100")
                                        sMessage = "Clean Up 2";
                                }
                                break;
                            case "dboptimize":
                                {
                                    if (sValue != "100")
                                        sMessage = "Optimising Database";
                                }
                                break;
                            case "musicip":
                                {
                                    if (sValue != "100")
                                        sMessage = "MusicIP";
                                }
                                break;
                            case "discovering_files":
                                {
                                    if (sValue != "100")
                                        sMessage = "Discovering Files";
                                }
                                break;
                            case "directory_new":
                                {
                                    if (sValue != "100")
                                        sMessage = "New Directories";
                                }
                                break;
                            case "precacheArtwork":
                                {
                                    if (sValue != "100")
                                        sMessage = "Precaching Artwork";
                                }
                                break;
                            case "playlist_deleted":
                                {
                                    if (sValue != "100")
                                        sMessage = "Deleted Playlist";
                                }
                                break;
                            case "playlist_new":
                                {
                                    if (sValue != "100")
                                        sMessage = "New Playlist";
                                }
                                break;
                            case "info":
                                break;
                            // "info" and "steps" are read but add nothing to the status.
                            case "steps":
                                break;
                            default:
                                {
                                    // Any key not listed above that is not at 100 is reported as
                                    // "Misc".
                                    if (sValue != "100")
                                        sMessage = "Misc";
                                }
                                break;
                        }
                        if (sMessage != "" && !bCompleted)
                        {
                            sResponse = sResponse + ": " + sMessage;
                            // A percentage is shown only for real progress values: -1, 100, 0 and
                            // empty are left out.
                            if (sValue != "-1" && sValue != "100" && sValue != "0" && sValue != "")
                                sResponse = sResponse + " " + sValue + "%";
                        }
                    }
                }
                catch
                {
                    // Ignore decoding errors.
                }
            }
            // The total time is added last, whatever token order the reply had; any %3A still in
            // it is shown as ':'.
            if (sLength != "")
            {
                sLength = sLength.Replace("%3A", ":");
                sResponse = sResponse + " (" + sLength + ")";
            }
            return sResponse;
        }

        /// <summary>
        /// Enables a one-time bindAddress change, then queries the pref; DecodePrefBindAddress acts
        /// on the reply.
        /// </summary>
        public void CheckAndSetBindAddress()
        {
            m_bAllowBindAddressPrefToBeAltered = true;
            DoTelnetStuff("prefbindaddress");
        }

        /// <summary>
        /// Always returns true. Acts only when CheckAndSetBindAddress has enabled it and the server
        /// is version seven or greater. The flag is cleared only when a change is sent, so a reply
        /// that needs no change leaves it enabled.
        /// </summary>
        private bool DecodePrefBindAddress(ref string sReply)
        {
            if (m_bAllowBindAddressPrefToBeAltered == false)
                return true;

            string sValue = sReply.Substring("pref bindAddress".Length).Trim();

            if (NowPlaying != null && NowPlaying.ServerInfo != null && NowPlaying.ServerInfo.VersionSevenOrGreater())
            {
                if (m_frmOptions.UnbindDB)
                {
                    if ((sValue.Contains("''") && !sValue.Contains("?")) || (sValue.Contains("127.0.0.1") && m_frmOptions.ServerIP != "127.0.0.1" && m_frmOptions.ServerIP != "localhost" && !sValue.Contains("?")))
                    {
                        TelnetSend("pref bindAddress 0.0.0.0\n");
                        MessageBox.Show("MySQL unbinding has been applied. Please restart your server to allow Moose to access the database.", "MySQL Unbinding Applied");
                        m_bAllowBindAddressPrefToBeAltered = false;
                    }
                }
                else
                {
                    // Without UnbindDB, any non-loopback value without '?' is set back to
                    // 127.0.0.1.
                    if (!sValue.Contains("127.0.0.1") && !sValue.Contains("?"))
                    {
                        TelnetSend("pref bindAddress 127.0.0.1\n");
                        MessageBox.Show("MySQL unbinding has been removed. After restarting your server, Moose will no longer be able to access the database.", "MySQL Unbinding Removed");
                        m_bAllowBindAddressPrefToBeAltered = false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Routes each "pref &lt;name&gt; &lt;value&gt;" reply by prefix into a ServerInfo field,
        /// and always returns false. dbsource also records which server IP answered. cachedir is
        /// decoded with the extra flag set. httpport, dbpassword and dbusername are stored as sent,
        /// without stringDecode.
        /// </summary>
        private bool DecodePrefs(ref string sReply)
        {
            if (sReply.StartsWith("pref bindAddress"))
            {
                DecodePrefBindAddress(ref sReply);
            }
            else if (sReply.StartsWith("pref dbsource"))
            {
                string sValue = sReply.Substring("pref dbsource".Length).Trim();
                sValue = stringDecode(sValue);
                m_frmPlaying.ServerInfo.PrefDBSource = sValue;
                m_frmPlaying.ServerInfo.PrefQueriedServer = m_frmOptions.ServerIP;
            }
            else if (sReply.StartsWith("pref cachedir"))
            {
                string sValue = sReply.Substring("pref cachedir".Length).Trim();
                sValue = stringDecode(sValue, true);
                m_frmPlaying.ServerInfo.PrefCacheDir = sValue;
            }
            else if (sReply.StartsWith("pref libraryname"))
            {
                string sValue = sReply.Substring("pref libraryname".Length).Trim();
                sValue = stringDecode(sValue);
                m_frmPlaying.ServerInfo.PrefLibraryName = sValue;
            }
            else if (sReply.StartsWith("pref httpport"))
            {
                string sValue = sReply.Substring("pref httpport".Length).Trim();
                m_frmPlaying.ServerInfo.PrefHttpPort = sValue;
            }
            else if (sReply.StartsWith("pref dbpassword"))
            {
                string sValue = sReply.Substring("pref dbpassword".Length).Trim();
                m_frmPlaying.ServerInfo.PrefDBPassword = sValue;
            }
            else if (sReply.StartsWith("pref dbusername"))
            {
                string sValue = sReply.Substring("pref dbusername".Length).Trim();
                m_frmPlaying.ServerInfo.PrefDBUserName = sValue;
            }

            return false;
        }

        /// <summary>
        /// Raises PlayingModeChanged; subscriber exceptions are logged so they never reach the
        /// caller.
        /// </summary>
        private void DoPlayingModeChanged(string sNewMode)
        {
            try
            {
                if (PlayingModeChanged != null)
                    PlayingModeChanged(sNewMode);
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: Failed to call PlayingModeChanged. Reason: " + e.Message);
            }
        }

        /// <summary>
        /// Invoke runs the update on the UI thread and blocks the caller until every handler has
        /// returned.
        /// </summary>
        public void UpdatePlaylistViews()
        {
            this.Invoke(new MethodInvoker(DoUpdatePlaylistViews));
        }

        public void DoUpdatePlaylistViews()
        {
            // Passes the Now Playing form's current PlayerInfo; with no subscribers nothing
            // happens.
            if (UpdatePlaylistView != null)
                UpdatePlaylistView(m_frmPlaying.PlayerInfo);
        }

        #endregion

        /// <summary>
        /// Routes "target:command" text, splitting at the last colon. "Kitchen:pause" sends "pause"
        /// to each client named "Kitchen". A MAC target such as "00:04:20:aa:bb:cc:pause" keeps its
        /// colons and goes straight to that MAC. A colon inside the command itself would be read as
        /// part of the target. Text with no colon goes to the current player.
        /// </summary>
        public void PerformSubCommand(string sCmd)
        {
            string sTarget = "";
            string sSubCommand = sCmd;

            string sPlayerMAC = m_frmOptions.GetPlayerAddress();

            if (sCmd.Contains(":"))
            {
                int nColon = sCmd.LastIndexOf(':');
                sTarget = sCmd.Substring(0, nColon);
                sSubCommand = sCmd.Substring(nColon + 1);
            }

            // "PLAYER" or no target means the current player; "SERVER" passes an empty player, so
            // the command is sent with no player prefix.
            if (sTarget == "PLAYER" || sTarget == "")
            {
                PerformSubCommand(m_frmOptions.GetPlayerAddress(), sSubCommand);
            }
            else if (sTarget == "SERVER")
            {
                PerformSubCommand("", sSubCommand);
            }
            else if (sTarget.Contains(":"))		// if we're passed a mac, just do it for that
            {
                PerformSubCommand(sTarget, sSubCommand);
            }
            else
            {
                // Other targets are checked against each known client: "OTHER" is every client but
                // the current player, "ALL" is every client, and anything else matches client
                // names exactly and with case. This can match several clients or none.
                foreach (PlayerClient pc in MooseOptions.Clients)
                {
                    string sMAC = pc.MAC;
                    string sPlayerName = pc.Name;

                    bool bDoCommand = false;
                    switch (sTarget)
                    {
                        case "OTHER":
                            bDoCommand = (sMAC == m_frmOptions.GetPlayerAddress()) ? false : true;
                            break;
                        case "ALL":
                            bDoCommand = true;
                            break;
                        default:
                            bDoCommand = (sPlayerName == sTarget);
                            break;
                    }

                    if (bDoCommand)
                    {
                        PerformSubCommand(sMAC, sSubCommand);
                    }
                }
            }
        }

        /// <summary>
        /// Splits on ';', CR and LF and runs the pieces in order. A failing piece is logged and the
        /// rest still run.
        /// </summary>
        public void ProcessMacroCommand(string sCommand)
        {
            try
            {
                char[] chars = { ';', '\n', '\r' };
                string[] commands = sCommand.Split(chars);

                foreach (string c in commands)
                {
                    try
                    {
                        PerformSubCommand(c);
                    }
                    catch (Exception e)
                    {
                        MooseOptions.AddToLog("ProcessMacroCommand 1 problems -> " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("ProcessMacroCommand 2 problems -> " + e.Message);
            }
        }

        /// <summary>
        /// Fills the placeholders with the now-playing values, prefixes the player id and a space
        /// unless sPlayer is empty, and sends the result with a newline. For example,
        /// ("00:04:20:12:34:56", "pause") sends "00:04:20:12:34:56 pause". A null replacement value
        /// removes its placeholder. The last line sent stays in m_sTelnetCommand.
        /// </summary>
        public void PerformSubCommand(string sPlayer, string sCmd)
        {
            string sCommand = sCmd;
            sCommand = sCommand.Replace("{CURRENT_TRACK_ID}", PlayingTrackID);
            sCommand = sCommand.Replace("{CURRENT_TRACK_ARTIST}", PlayingArtist);
            sCommand = sCommand.Replace("{CURRENT_TRACK_ALBUM}", PlayingAlbum);
            sCommand = sCommand.Replace("{CURRENT_TRACK_TITLE}", PlayingTitle);

            if (string.IsNullOrEmpty(sPlayer))
            {
                m_sTelnetCommand = sCommand;
            }
            else
            {
                m_sTelnetCommand = sPlayer + " " + sCommand;
            }

            TelnetSend(m_sTelnetCommand + "\n");
        }

        #region static method to generate safe filenames

        /// <summary>
        /// Same as the full overload with no type and no prefix, giving "artist - album".
        /// </summary>
        public static string GetSafeFilename(string sArtist, string sAlbum)
        {
            return GetSafeFilename(sArtist, sAlbum, "", "");
        }

        /// <summary>
        /// Builds "[prefix - ]artist - album[type]". Only artist and album go through ClientEncode.
        /// sType is appended with no separator, so it needs its own dot: ("X", "Y", ".jpg",
        /// "Cover") gives "Cover - " + encoded X + " - " + encoded Y + ".jpg".
        /// </summary>
        public static string GetSafeFilename(string sArtist, string sAlbum, string sType, string sPrefix)
        {

            string safeArtist = ClientEncode(sArtist);
            string safeAlbum = ClientEncode(sAlbum);

            string sFilename = "";

            if (!string.IsNullOrEmpty(sPrefix))
            {
                sFilename = sPrefix + " - ";
            }

            sFilename = sFilename + safeArtist + " - " + safeAlbum;

            if (!string.IsNullOrEmpty(sType))
            {
                sFilename += sType;
            }

            return sFilename;
        }

        #endregion		// GetSafeFilename

        /// <summary>
        /// Holds the settings a rescan thread needs. The constructor sets six fields;
        /// m_bUpdateThumbnails, m_sServerIP and m_ArtworkSupport keep their defaults (false, null,
        /// null) until assigned separately.
        /// </summary>
        public class RescanParams
        {
            public MooseOptions.ScanMethod m_eScanMethod;
            public bool m_bUpdateThumbnails;
            public string m_sName;
            public string m_sUser;
            public string m_sPassword;
            public bool m_bAffectUI;
            public string m_sPort;
            public string m_sServerIP;
            public ArtworkSupport m_ArtworkSupport;

            public RescanParams(MooseOptions.ScanMethod eScanMethod, string sName, string sUser, string sPassword, bool bAffectUI, string sPort)
            {
                m_eScanMethod = eScanMethod;
                m_sName = sName;
                m_sUser = sUser;
                m_sPassword = sPassword;
                m_bAffectUI = bAffectUI;
                m_sPort = sPort;
            }
        }

        #region Slimserver Code

        #region class SlimSink (NetworkClientSink)
        /// <summary>
        /// Receives data and errors from a network client. It stores the last text, signals an
        /// AutoResetEvent and then forwards the data to the form. A thread can call reset and then
        /// wait to block until the next notification; the event releases one waiter and resets
        /// itself.
        /// </summary>
        public class SlimSink : Util.Network.NetworkClientSink
        {
            private string data_;
            /// <summary>
            /// Starts unsignalled, so a wait blocks until a notification arrives.
            /// </summary>
            private System.Threading.EventWaitHandle waiter_ = new System.Threading.AutoResetEvent(false);

            private MooseForm m_form;

            public SlimSink(MooseForm frm)
            {
                m_form = frm;
            }

            public string data
            {
                get { return data_; }
            }

            /// <summary>
            /// Clears any pending signal, so a notification that came before the next request
            /// cannot end the following wait early.
            /// </summary>
            public void reset()
            {
                waiter_.Reset();
            }

            /// <summary>
            /// Waits with no timeout: if neither notification arrives, the caller blocks forever.
            /// </summary>
            public void wait()
            {
                waiter_.WaitOne();
            }

            public void notifyDataReceived(byte[] data)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public void notifyDataReceived(string data)
            {
                // data_ is set before the signal, so a woken waiter sees the new text.
                // socket_data_arrival runs afterwards on this thread and may overlap with the
                // waiter.
                data_ = data; waiter_.Set();
                m_form.socket_data_arrival(data);
            }

            public void notifyExceptionOccurred(Exception e)
            {
                // On error the exception message replaces the data, so a waiter wakes with the
                // error text instead of a reply before socket_error is called.
                data_ = e.Message; waiter_.Set();

                m_form.socket_error(e);
            }
        }
        #endregion
        #endregion

    }
}

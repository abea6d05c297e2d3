/*
 * Keeps what the client has learned about the server: a version string parsed into major, minor
 * and point numbers for feature checks, prefs and counts taken from CLI replies, rescan and
 * brief-message state, and the IR blaster devices. ServerInfo owns one IRDevices, which holds
 * IRDevice objects looked up by their CLI-encoded name. Setting Version is what fills the three
 * numbers the Version checks compare against. Until it is set, they are all 0, so every check
 * answers false.
 */
using System;
using System.Collections.Generic;

namespace Moose
{
    /// <summary>
    /// What Moose knows about the Squeezebox server: its version, prefs, rescanning state,
    /// the "show briefly" message, the audio folder and the IR blaster devices.
    /// </summary>
    public class ServerInfo
    {
        public string m_sAudioDir = "";

        private string m_sVersion = "";
        private int m_nMajor;
        private int m_nMinor;
        private int m_nPoint;
        private int m_nPlayerCount;
        private string m_sRescanning = "";
        private string m_sRescanningDetails = "";
        private string m_sShowBrieflyText = "";
        /// <summary>
        /// Starts at DateTime.MinValue, which is earlier than any real time.
        /// </summary>
        private DateTime m_dtShowBrieflyExpire = DateTime.MinValue;
        private IRDevices m_IRDevices = new IRDevices();

        public ServerInfo()
        {
            // All prefs start as empty strings, not null.
            PrefDBSource = "";
            PrefCacheDir = "";
            PrefLibraryName = "";
            PrefHttpPort = "";
            PrefDBPassword = "";
            PrefDBUserName = "";
            PrefQueriedServer = "";
        }

        // e.g. "7.3.2" or "7.5.0 - r12345"
        public string Version
        {
            get { return m_sVersion; }
            set
            {
                // Null becomes an empty string, which parses to 0.0.0.
                m_sVersion = value ?? "";
                int[] parts = new int[3];
                // Each dot-separated part gives its leading digits. For example, "7.5.0 - r12345"
                // splits into "7", "5" and "0 - r12345", which gives 7.5.0. A short string such as
                // "7.3" leaves the point number at 0.
                string[] s = m_sVersion.Trim().Split('.');
                for (int i = 0; i < parts.Length && i < s.Length; i++)
                {
                    int n = 0;
                    while (n < s[i].Length && char.IsDigit(s[i][n]))
                        n++;
                    // A part with no leading digit, such as "beta", ends parsing, and the
                    // remaining numbers stay 0.
                    if (n == 0)
                        break;
                    parts[i] = int.Parse(s[i].Substring(0, n));
                    // Trailing text after the digits, as in "2b", keeps the 2 but stops parsing,
                    // so later parts are ignored.
                    if (n < s[i].Length)
                        break;
                }
                m_nMajor = parts[0];
                m_nMinor = parts[1];
                m_nPoint = parts[2];
            }
        }

        /// <summary>
        /// Compares major, then minor, then point, and the first that differs decides. For example,
        /// 7.0.5 against 7.1.0 returns false because minor 0 is less than 1, while 6.5.0 against
        /// 6.5.0 returns true.
        /// </summary>
        private bool VersionAtLeast(int nMajor, int nMinor, int nPoint)
        {
            if (m_nMajor != nMajor)
                return m_nMajor > nMajor;
            if (m_nMinor != nMinor)
                return m_nMinor > nMinor;
            return m_nPoint >= nPoint;
        }

        /// <summary>
        /// Only the major number matters, so 5.0 and 5.4.2 both count.
        /// </summary>
        public bool VersionFive()
        {
            return m_nMajor == 5;
        }

        public bool VersionSixPointFiveOrGreater()
        {
            return VersionAtLeast(6, 5, 0);
        }

        public bool VersionSevenOrGreater()
        {
            return VersionAtLeast(7, 0, 0);
        }

        public bool VersionSevenPointOneOrGreater()
        {
            return VersionAtLeast(7, 1, 0);
        }

        public bool VersionSevenPointSixPointOneOrGreater()
        {
            return VersionAtLeast(7, 6, 1);
        }

        // the reply to "pref audiodir ?"
        public void SetAudioDir(string sDir)
        {
            // A missing reply or a bare "?" is stored as an empty string.
            m_sAudioDir = (sDir == null || sDir == "?") ? "" : sDir;
        }

        // the reply to "player count ?"
        public void SetPlayerCount(string sCount)
        {
            // On text that is not an integer, TryParse sets the count to 0 instead of keeping the
            // old value.
            int.TryParse(sCount, out m_nPlayerCount);
        }

        // "1" while the server rescans
        public string Rescanning
        {
            get { return m_sRescanning; }
            // Unlike RescanningDetails, a null here is stored as it is.
            set { m_sRescanning = value; }
        }

        public string RescanningDetails
        {
            get { return m_sRescanningDetails; }
            set { m_sRescanningDetails = value ?? ""; }
        }

        public string ShowBrieflyText
        {
            get { return m_sShowBrieflyText; }
            set { m_sShowBrieflyText = value; }
        }

        public DateTime ShowBrieflyExpire
        {
            get { return m_dtShowBrieflyExpire; }
            set { m_dtShowBrieflyExpire = value; }
        }

        // server prefs read over the CLI ("pref dbsource ?" etc.)
        public string PrefDBSource { get; set; }
        public string PrefCacheDir { get; set; }
        public string PrefLibraryName { get; set; }
        public string PrefHttpPort { get; set; }
        public string PrefDBPassword { get; set; }
        public string PrefDBUserName { get; set; }
        public string PrefQueriedServer { get; set; }

        // tags for "status - 1": everything the status decoder reads
        public string StatusRequestTags
        {
            get { return "aAdegijklorstuyKRXY"; }
        }

        // first pass of a multipass playlist fetch: titles only, so the list shows quickly
        public string PlaylistBuildingTagsPass1
        {
            get { return ""; }
        }

        // last pass: the full details of each entry
        public string PlaylistBuildingTagsPass2
        {
            // Same tags as StatusRequestTags, so entries from the last pass carry the same fields
            // as a status reply.
            get { return "aAdegijklorstuyKRXY"; }
        }

        public IRDevices IRDevices
        {
            get { return m_IRDevices; }
        }
    }

    /// <summary>
    /// The devices of the server's IR blaster plugin ("irblaster devices").
    /// </summary>
    public class IRDevices
    {
        public List<IRDevice> m_lstDevices = new List<IRDevice>();

        public void Reset()
        {
            m_lstDevices.Clear();
        }

        public void AddItem(string sDevice)
        {
            // A duplicate name is ignored, so listing the same devices again with or without Reset
            // keeps one entry per name.
            if (GetItem(sDevice) == null)
                m_lstDevices.Add(new IRDevice(sDevice));
        }

        public IRDevice GetItem(string sDevice)
        {
            foreach (IRDevice device in m_lstDevices)
            {
                // Linear search by exact, case-sensitive name match; returns null when no device
                // matches.
                if (device.Name == sDevice)
                    return device;
            }
            return null;
        }
    }

    /// <summary>
    /// One IR blaster device and its buttons ("irblaster buttons &lt;device&gt;"). Names are kept CLI-encoded.
    /// </summary>
    public class IRDevice
    {
        public List<string> m_lstButtons = new List<string>();
        private string m_sName;

        public IRDevice(string sName)
        {
            m_sName = sName;
        }

        public string Name
        {
            get { return m_sName; }
        }

        public string DisplayableName
        {
            get { return MooseForm.stringDecode(m_sName); }
        }

        public void Reset()
        {
            m_lstButtons.Clear();
        }

        public void AddButton(string sButton)
        {
            // Unlike IRDevices.AddItem, there is no duplicate check, so a button added twice
            // appears twice.
            m_lstButtons.Add(sButton);
        }

        // the CLI command that fires a button
        public string GetCLICommand(string sButton)
        {
            // The name is sent CLI-encoded, exactly as it was received; DisplayableName is only
            // the decoded form for display.
            return "irblaster send " + m_sName + " " + sButton;
        }
    }
}

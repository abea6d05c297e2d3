/*
 * Exchanges line-based text commands with a music server over a socket. It connects, sends named
 * queries through TelnetSend, and reassembles incoming chunks into whole lines. Each line goes to
 * the handler for the selected player or to the server-wide handler, which updates the form's
 * fields and status bar. After each chunk it advances the outgoing command sequence by matching
 * the reply's first word against m_sLastDequeuedCommand. Shared fields such as m_sTelnetCommand,
 * m_sMessageFromServer and the playing-state strings carry state between calls. Static helpers
 * percent-encode and decode the text used on the wire.
 */
using System;

namespace Moose
{
    public partial class MooseForm : MooseBaseForm
    {
        #region Telnet - Socket functionality


        /// <summary>
        /// Turns the configured port text into a number, returning -1 when it is unusable.
        /// Out-of-range values such as "70000" return -1 without logging, while "8080" returns
        /// 8080. Non-numeric text makes Convert throw, which is logged here before returning -1. A
        /// null string converts to 0 and is accepted.
        /// </summary>
        private int get_port(string port)
        {
            try
            {
                int i = System.Convert.ToInt32(port);
                if (i >= 0 && i <= 65535)
                    return i;
                else
                    return -1;
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: Bad port - " + port);
                return -1;
            }
        }


        private void buttonTelnet_Click(object sender, System.EventArgs e)
        {
            // Asking for the title also starts the title, artist, album, path chain that
            // HandleReply advances one step per reply.
            DoTelnetStuff("title");
        }

        /// <summary>
        /// Converts only the first buffer_size bytes with the system default encoding, then hands
        /// the text to the string overload, which does the line splitting.
        /// </summary>
        protected void socket_data_arrival(easy_socket.tcp.Socket_Data sender, easy_socket.tcp.EventArgs_ReceiveDataSocket e)
        {
            // get the data
            String strdata = System.Text.Encoding.Default.GetString(e.buffer, 0, e.buffer_size);

            // do stuff with it
            socket_data_arrival(strdata);
        }
      
        private void ConnectTelnet()
        {
            // Only the socket connect happens here. Login and the startup queries are sent later
            // from PostTelnetConnection, once the connected event fires.
            SetStatusText("Connecting to server");

            string sIP = m_frmOptions.ServerIP;
            int nPort = get_port(m_frmOptions.m_sPort);
            int nWebPort = 0;
            if (nPort == -1 || nWebPort == -1 )
            {
                MooseOptions.AddToLog("Invalid port number");
                SetStatusText("Connecting to server - invalid port number");
                return;
            }

            // Closes any existing connection first so the old socket's events do not mix with the
            // new one.
            TelnetClose();

            TelnetConnect(sIP, nPort);

            SetStatusText("Connected to server.. Logging in.. Please wait..");
        }

        private void DisconnectTelnet()
        {
            DisconnectTelnet(false);
        }

        /// <summary>
        /// Resets every piece of per-connection state so that values left from one server never
        /// show after reconnecting. Pass true while shutting down to skip the form refresh.
        /// </summary>
        private void DisconnectTelnet(bool bShuttingDown)
        {
            TelnetClose();
            m_sTelnetCommand = "";
            m_sPlayingTitle = "";
            m_sCurrentTitle = "";
            m_sPlayingArtist = "";
            m_sPlayingAlbum = "";
            m_sPlayingPath = "";

            if (!bShuttingDown)
                UpdatePlayerForm(false);

            m_sPower = "";
            m_sConnected = "";
            m_sMode = "";
            m_sBitrate = "";
            m_nPlayingIndex = -1;
            m_nPlayingTotal = -1;
            m_sPlayingPathFile = "";
            m_sPlayingPathAlbum = "";
            m_sPlayingPathArtist = "";
            m_bCoverart = false;
            m_nPlaylistBuildingPass =0;
            m_bBuildingPlaylist =false;
            // Empties the partial-line buffer so that a fragment from the old connection is not
            // joined to the first line of the next one.
            m_sMessageFromServer.Remove(0, m_sMessageFromServer.Length);
        }

        private bool IsConnectedOk()
        {
            return IsConnectedOk(true);
        }

        /// <summary>
        /// Checks only local preconditions. Telnet must be enabled. In connector mode both
        /// m_connector and m_sink must exist, and the link state is never checked. Otherwise m_clt
        /// must exist, and it must also report Connected when the argument is true.
        /// </summary>
        private bool IsConnectedOk(bool bWorriedAboutBeingConnected)
        {
            // == Connected() just means socket is available
            // == Connected() doesnt mean it has actually connected to the remote host just yet ?
            if (!m_frmOptions.m_bTelnet)
                return false;
            if (m_frmOptions.UseSlimConnector)
            {
                if (m_connector == null || m_sink == null)
                    return false;
            }
            if (!m_frmOptions.UseSlimConnector &&  m_clt == null)
                  return false;
            if (bWorriedAboutBeingConnected && !m_frmOptions.UseSlimConnector && !m_clt.Connected)
                return false;
            return true;
        }

        /// <summary>
        /// Maps a short command name to the protocol line that is sent. The name is stored in
        /// m_sTelnetCommand, which HandleReply and the player handlers read to decide which query
        /// comes next. Nothing is sent when IsConnectedOk fails.
        /// </summary>
        private void DoTelnetStuff(string sCommand)
        {
            if (!IsConnectedOk())
                return;

            string sPlayerAddress = m_frmOptions.GetPlayerAddress();
            m_frmPlaying.PlayerInfo.PlayerMAC = sPlayerAddress;

            m_sTelnetCommand = sCommand;
            switch (m_sTelnetCommand)
            {
                case "login":
                    // The user name and password go out as plain space-separated words on the
                    // login line.
                    TelnetSend("login " + m_frmOptions.m_sUserName + " " + m_frmOptions.m_sPassword + "\n");
                    break;

                case "fwd":
                    TelnetSend(sPlayerAddress + " button jump_fwd\n");
                    break;

                case "rew":
                    TelnetSend(sPlayerAddress + " button jump_rew\n");
                    break;

                case "stop":
                    TelnetSend(sPlayerAddress + " button stop\n");
                    break;

                case "play":
                    TelnetSend(sPlayerAddress + " button play\n");
                    break;

                case "powerbutton":
                    TelnetSend(sPlayerAddress + " power\n");
                    break;

                case "mode":
                    TelnetSend(sPlayerAddress + " mode ?\n");
                    break;

                case "tracks":
                    TelnetSend(sPlayerAddress + " playlist tracks ?\n");
                    break;

                case "power":
                    TelnetSend(sPlayerAddress + " power ?\n");
                    break;

                case "connected":
                    TelnetSend(sPlayerAddress + " connected ?\n");
                    break;

                case "title":
                    TelnetSend(sPlayerAddress + " title ?\n");
                    break;

                case "artist":
                    TelnetSend(sPlayerAddress + " artist ?\n");
                    break;

                case "album":
                    TelnetSend(sPlayerAddress + " album ?\n");
                    break;

                case "path":
                    TelnetSend(sPlayerAddress + " path ?\n");
                    break;

                case "status":
                    // While a playlist build pass is running (m_nPlaylistBuildingPass not 0), the
                    // status query is held back. Empty power information also triggers a
                    // rescan-progress query.
                    if (m_nPlaylistBuildingPass == 0)
                        TelnetSend(sPlayerAddress + " status - 1 tags:" + m_frmPlaying.ServerInfo.StatusRequestTags + "\n");
                    if (m_frmPlaying.PlayerInfo.GetPower() == "")
                        TelnetSend("rescanprogress\n");
                    break;

                case "audiodir":
                    TelnetSend("pref audiodir ?\n");
                    break;

                case "listen":
                    TelnetSend("listen 1\n");
                    break;

                case "count":
                    TelnetSend("player count ?\n");
                    break;

                case "version":
                    TelnetSend("version ?\n");
                    break;

                case "players":
                    TelnetSend("players 0 8\n");
                    break;

                case "refresh_dynamicplaylists":
                    TelnetSend(sPlayerAddress + " dynamicplaylist playlists all\n");
                    break;

                case "playlistname":
                    TelnetSend(sPlayerAddress + " playlist name ?\n");
                    break;

                case "rescanprogress":
                    TelnetSend("rescanprogress\n");
                    break;

                case "prefbindaddress":
                    TelnetSend("pref bindAddress ?\n");
                    break;

                case "prefdbsource":
                    TelnetSend("pref dbsource ?\n");
                    break;

                case "prefcachedir":
                    TelnetSend("pref cachedir ?\n");
                    break;

                case "preflibraryname":
                    TelnetSend("pref libraryname ?\n");
                    break;

                case "prefhttpport":
                    TelnetSend("pref httpport ?\n");
                    break;

                case "prefdbpassword":
                    TelnetSend("pref dbpassword ?\n");
                    break;

                case "prefdbusername":
                    TelnetSend("pref dbusername ?\n");
                    break;

                case "irblasterdevices":
                    TelnetSend("irblaster devices\n");
                    break;

                default:
                    // Any other name is sent only when it begins with "time", and it is passed
                    // after the player address. A name shorter than four characters makes
                    // Substring throw an exception that is not caught here.
                    if (m_sTelnetCommand.Substring(0, 4) == "time")
                    {
                        TelnetSend(sPlayerAddress + " " + m_sTelnetCommand + "\n");
                    }
                    break;
            }
        }

        /// <summary>
        /// Plays a file or folder with a local program instead of through the server. It returns
        /// false when the resolved path is empty, when neither a directory nor a file exists there,
        /// or when the process cannot be started.
        /// </summary>
        public bool Do_LocalPlay(string sPlayer, string sSongPath, string sResolvedPath, int nSongID, int nAlbumID, int nArtistID, QueueMode mode )
        {
            if (string.IsNullOrEmpty(sResolvedPath))
                return false;
            String sCmd = ResolveShortcuts(sResolvedPath);
            bool bFileexists = false;
            try
            {
                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sCmd);
                if (di.Exists)
                    bFileexists = true;
            }
            catch { }
            try
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(sCmd);
                if (fi.Exists)
                    bFileexists = true;
            }
            catch { }
            if (!bFileexists)
            {
                MooseOptions.AddToLog("EXCEPTION: Do_LocalPlay - URL doesnt exist - " + sCmd);
                return false;
            }

            // Quotes the path so that spaces survive as a single argument. On Windows the
            // separator is already a backslash and the replace changes nothing, while elsewhere
            // "C:\a\b.mp3" becomes "C:/a/b.mp3".
            sCmd = "\"" + sCmd.Replace('\\', System.IO.Path.DirectorySeparatorChar) + "\"";
            try
            {
                if (sPlayer.Length > 0)
                {
                    // For a player executable with this name, queue mode Add prefixes the switch,
                    // giving for example /ADD "C:\a\b.mp3". Any other program gets only the quoted
                    // path.
                    if (sPlayer.ToLower().EndsWith("winamp.exe"))
                    {
                        if (mode == QueueMode.Add)
                            sCmd = "/ADD " + sCmd;
                    }
                    System.Diagnostics.Process.Start(sPlayer, sCmd);
                }
                else
                    System.Diagnostics.Process.Start(sCmd);
            }
            catch (System.IO.FileNotFoundException eCmd)
            {
                MooseOptions.AddToLog("EXCEPTION: Do_LocalPlay - (" + sPlayer + "  " + sCmd + ") (" + eCmd + ")");
                return false;
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: Do_LocalPlay - Problem executing the url - " + sCmd);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the server to play or queue by database ID and falls back to a file URL. The checks
        /// run in order: song ID, then album with artist, then album alone, then artist alone. For
        /// example, song 0, album 12 and artist 5 send "cmd:load album_id:12 artist_id:5".
        /// </summary>
        public bool Do_PlayList_Play(string sPlayerID, string sSongPath, string sResolvedPath, int nSongID, int nAlbumID, int nArtistID, string sCommand)
        {
            bool bOk = true;

            string sCmd = sCommand;
            // The playlistcontrol command uses "load" where callers say "play". The URL fallback
            // further down still sends the original word.
            if (sCommand == "play")
                sCmd = "load";

            if (nSongID > 0)
            {
                // playlistcontrol cmd:load track_id:484              
                TelnetSend(sPlayerID + " playlistcontrol cmd:" + sCmd + " track_id:" + nSongID + "\n");
            }
            else if (nAlbumID > 0 && nArtistID > 0)
            {
                TelnetSend(sPlayerID + " playlistcontrol cmd:" + sCmd + " album_id:" + nAlbumID + " artist_id:" + nArtistID + "\n");
            }
            else if (nAlbumID > 0)
            {
                TelnetSend(sPlayerID + " playlistcontrol cmd:" + sCmd + " album_id:" + nAlbumID + "\n");
            }
            else if (nArtistID > 0)
            {
                TelnetSend(sPlayerID + " playlistcontrol cmd:" + sCmd + " artist_id:" + nArtistID + "\n");
            }
            else
                bOk = false;

            // The fallback is used only when no ID was positive. It returns false only if the song
            // path is also empty.
            if (!bOk)
            {
                if (!string.IsNullOrEmpty(sSongPath))
                {
                    string sURLBase = "";
                    // A resolved path wins. A shortcut path is used as it stands, because sURLBase
                    // is still empty. Otherwise the server's audio directory is put in front, with
                    // a "/" added when it has no trailing separator.
                    if (sResolvedPath.Length > 0)
                        sSongPath = filePrefix + sResolvedPath;
                    else if (sSongPath.IndexOf(".lnk") > -1)
                        sSongPath = sURLBase + sSongPath;
                    else
                    {
                        if (m_frmPlaying.ServerInfo.m_sAudioDir != null && m_frmPlaying.ServerInfo.m_sAudioDir.Length > 0)
                        {
                            sURLBase = filePrefix + m_frmPlaying.ServerInfo.m_sAudioDir;
                            if (!sURLBase.EndsWith("\\") &&
                                !sURLBase.EndsWith("/") &&
                                !sURLBase.EndsWith("%2F"))
                                sURLBase = sURLBase + "/";
                        }
                        sSongPath = sURLBase + sSongPath;
                    }
                    // Backslashes become forward slashes before encoding, so the separators are
                    // then escaped along with the rest of the path.
                    sSongPath = sSongPath.Replace("\\", "/");

                    sSongPath = stringEncode(sSongPath);
                    sSongPath = sSongPath.Replace("%2f", "/");

                    string sLoadInsert = sCommand;
                    TelnetSend(sPlayerID + " playlist " + sLoadInsert + " " + sSongPath + "\n");
                    bOk = true;
                }
            }

            return bOk;
        }

        /// <summary>
        /// Runs when the server drops the link. Polling stops first so that no timer tick sends on
        /// the dead socket. A drop while login is pending is reported as a failed login, since the
        /// server closes the socket on bad credentials.
        /// </summary>
        protected void socket_closed_by_remote_side(easy_socket.tcp.Socket_Data sender, System.EventArgs e)
        {
            // connection closed
            if (m_timerCLIPoll.Enabled)
            {
                m_timerCLIPoll.Stop();
            }

            if (m_sTelnetCommand == "login" || m_sLastDequeuedCommand.StartsWith("login "))
            {
                SetStatusText("Failed to login to server - password correct ?");
            }
            MooseOptions.AddToLog("socket_closed_by_remote_side");
            DisconnectTelnet();
            m_sTelnetCommand = "";

            m_bConnectedToServer = false;
            // A fresh ServerInfo and empty power information make the refreshed form show no
            // server or player data.
            NowPlaying.ServerInfo = new ServerInfo();
            NowPlaying.PlayerInfo.UpdatePowerInformation("");
            UpdatePlayerForm(true);
        }

        /// <summary>
        /// Stops the poll timer before changing its interval to 1000 ms so that the new interval
        /// applies from the restart. With the command queue in use, the startup queries are sent
        /// only once per m_bDoLogin, which is cleared before queuing.
        /// </summary>
        public void PostTelnetConnection()
        {
            MooseOptions.AddToLog("PostTelnetConnection");
            m_timerCLIPoll.Stop();
            m_timerCLIPoll.Interval = 1000;

            m_bConnectedToServer = true;
              
            if (UsingTelnetQueue)
            {
                if (m_bDoLogin)
                {
                    m_bDoLogin = false;
                    QueueUpStartingCommands();
                }
            }

            m_timerCLIPoll.Start();
        }

        protected void socket_connected_to_remote_host(easy_socket.tcp.Socket_Data sender, System.EventArgs e)
        {
            MooseOptions.AddToLog("socket_connected_to_remote_host");

            // test, then Login via telnet with server
            PostTelnetConnection();
        }

        /// <summary>
        /// Splits the chunk on CR and LF. Every piece except the last was followed by a delimiter
        /// and is a complete line. The last piece is a fragment kept in m_sMessageFromServer until
        /// later data completes it. For example, "a b\nc d" handles "a b" and keeps "c d". A
        /// following "e\n" then yields the line "c de".
        /// </summary>
        public void socket_data_arrival(string strdata)
        {
            // do stuff with it
            string reply = strdata; // full response

            if (MooseOptions.m_bLog)
                MooseOptions.AddToLog("socket_data_arrival: " + reply);
            bool bCompleteReply = false;

            if (strdata.Length > 0)
            {
                char[] delimiter = { '\n', '\r' } ;
                string[] slist = strdata.Split(delimiter);
                int nIndex = 0;
                for (int i = 0; i < slist.Length; i++)
                {
                    nIndex++;
                    // True for every piece except the last, because a piece has a delimiter after
                    // it only if another piece follows.
                    bool bLineTerminated = (nIndex < slist.Length);
                    if (slist[i] != null && slist[i].Length == 1 && slist[i].Equals("\r"))
                    {
                        continue;
                    }
                    if (slist[i] == null || slist[i].Length <= 0)
                    {
                        continue;
                    }

                    // A buffered fragment is the start of this line, so it is joined in front and
                    // the buffer is emptied before handling.
                    if (bLineTerminated)
                    {
                        // this is the end - we have a complete message
                        if (m_sMessageFromServer.Length > 0)
                        {
                            m_sMessageFromServer.Append(slist[i]);
                            reply = m_sMessageFromServer.ToString();
                        }
                        else
                            reply = slist[i];

                        if (m_sMessageFromServer.Length > 0)
                            m_sMessageFromServer.Remove(0, m_sMessageFromServer.Length);
                        HandleReply(ref reply, bLineTerminated);
                    }
                    else
                    {
                        // save the message - it will be completed in a later message
                        m_sMessageFromServer.Append(slist[i]);
                        // Set when a fragment is left over, which means the last reply is
                        // incomplete and the sequence must not advance yet.
                        bCompleteReply = true;
                    }

                    
                }
            }

            // With no partial line pending, the next command is sent either when nothing is
            // awaiting a reply, or when the first word of the last reply matches the first word of
            // the command that was waiting.
            if (!bCompleteReply)
            {
                // was waiting to hear a response to the last command sent
                if (m_sLastDequeuedCommand == "")
                {
                    DequeueNextTelnetCommand();
                    return;
                }
                try
                {
                    string sLowerCaseString1;
                    if (m_sLastDequeuedCommand.Length > 50)
                        sLowerCaseString1 = m_sLastDequeuedCommand.Substring(0, 50).ToLower(); // just get first 50 characters to save memory when converting to lower case
                    else
                        sLowerCaseString1 = m_sLastDequeuedCommand.ToLower();

                    // Splits into at most two parts, so element 0 is the text before the first
                    // space, comma, period, CR or LF.
                    string[] arrLowerSplitString1 = sLowerCaseString1.Split(new char[] { ' ', ',', '.', (char)10, (char)13 }, 2);
                    string sLowerCaseString2;
                    if (reply.Length > 50)
                    {
                        sLowerCaseString2 = reply.Substring(0, 50).ToLower(); // just get first 50 characters to save memory when converting to lower case
                        // The reply is decoded so that its escaped first word can be compared with
                        // the command text, which is stored unescaped.
                        sLowerCaseString2 = stringDecode(sLowerCaseString2);
                    }
                    else
                        sLowerCaseString2 = stringDecode(reply.ToLower());

                    string[] arrLowerSplitString2 = sLowerCaseString2.Split(new char[] { ' ', ',', '.', (char)10, (char)13 }, 2);
                    if (arrLowerSplitString1[0] == arrLowerSplitString2[0])
                    {
                        m_sLastDequeuedCommand = "";
                        DequeueNextTelnetCommand();
                    }
                }
                catch (System.Exception eCmd)
                {
                    MooseOptions.AddToLog("EXCEPTION: socket_data_arrival: " + eCmd.Message);
                }
            }
        }

        /// <summary>
        /// Handles replies that are not for the selected player, and player replies that the player
        /// handler did not take. It returns true when the reply was consumed. Without the command
        /// queue, each startup reply sends the next query: login, count, players, version,
        /// audiodir, listen.
        /// </summary>
        protected bool HandlePossibleServerReply(ref string sReply, bool bLineTerminated, bool bOriginallyAPlayerReply)
        {
            if (string.IsNullOrEmpty(sReply))
                return false;
            
            if (sReply.Contains("client reconnect") || sReply.Contains("client new") || sReply.Contains("client disconnect"))
            {
                DoTelnetStuff("count");
                DoTelnetStuff("players");                
            }

            // A reply starting with "0" is reported as not handled.
            if (sReply.StartsWith("0")) // playerindex=0
                return false;
            else if (sReply.StartsWith("login"))
            {
                SetStatusText("Logged in to server ok");
                if (!UsingTelnetQueue)
                    DoTelnetStuff("count");
                return true;
            }
            else if (sReply.StartsWith("player count"))
            {
                // tricky, need to read for playercount
                string reply = sReply.Substring("player count".Length).Trim();
                m_frmPlaying.ServerInfo.SetPlayerCount(stringDecode(reply, false));
                if (!UsingTelnetQueue)
                    DoTelnetStuff("players");
                return true;
            }
            else if (sReply.StartsWith("players"))
            {
                DecodePlayersReply(sReply, bLineTerminated);
                if (!UsingTelnetQueue)
                    DoTelnetStuff("version");
                return true;
            }
            else if (sReply.StartsWith("version"))
            {
                string reply = sReply.Substring("version".Length).Trim();
                m_frmPlaying.ServerInfo.Version = stringDecode(reply, false);                

                if (m_frmLibrary != null)
                    m_frmLibrary.ServerInfo = m_frmPlaying.ServerInfo;

                if (!UsingTelnetQueue)
                    DoTelnetStuff("audiodir");
                return true;
            }
            else if (sReply.StartsWith("pref audiodir"))
            {
                string reply = sReply.Substring("pref audiodir".Length).Trim();
                m_frmPlaying.ServerInfo.SetAudioDir(stringDecode(reply, false));
                if (!UsingTelnetQueue)
                    DoTelnetStuff("listen");
                return true;
            }
            else if (sReply.StartsWith("listen"))
            {
                // In connector mode the listener is created only once, on the first listen reply,
                // using the same server address and port as the connection.
                if (m_listener == null && m_frmOptions.UseSlimConnector)
                {
                    string sIP = m_frmOptions.ServerIP;
                    int nPort = get_port(m_frmOptions.m_sPort);             
                    m_listener = new Moose.Util.Network.SlimListener(m_sink, sIP, nPort);
                }
                if (m_frmPlaying != null && m_frmPlaying.PlayerInfo != null && m_frmPlaying.PlayerInfo.PlayerPlaylist != null && m_frmPlaying.PlayerInfo.PlayerPlaylist.Items != null)
                    m_frmPlaying.PlayerInfo.PlayerPlaylist.Items.Clear();
                return true;
            }
            else if (sReply.StartsWith("musicfolder"))
            {  
                    // Library replies are decoded only when they are complete lines and the
                    // library form exists. Otherwise the chain falls through to return false.
                    if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeMusicFolder(ref sReply);                
            }
            else if (sReply.StartsWith("custombrowse"))
            {
                    if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeCustomBrowse(ref sReply);                
            }
            else if (sReply.StartsWith("songinfoitems"))
            {
                if (bLineTerminated && m_frmLibrary != null)
                    return m_frmLibrary.DecodeSongInfoItems(ref sReply);
            }
            else if (sReply.StartsWith("irblaster"))
            {
                DecodeIRBlasterReply(sReply, bLineTerminated);
                return true;
            }
            else if (sReply.StartsWith("trackstat"))
            {
                 TrackStatRatingReply(sReply);
                 return true;
            }
            else if (sReply.StartsWith("rss"))
            {
                   if (bLineTerminated && m_frmLibrary != null)
                       return m_frmLibrary.DecodeStations("rss", ref sReply);               
            }
            else if (sReply.StartsWith("radios"))
            {
                    if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeRadios(ref sReply);               
            }
            else if (sReply.StartsWith("music_services"))
            {
                    if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeRadios(ref sReply);                
            }
            else if (sReply.StartsWith("apps"))
            {
                 if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeRadios(ref sReply);         
            }
            else if (sReply.StartsWith("playlists"))
            {
                 if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodePlaylists(ref sReply);               
            }
            else if (sReply.StartsWith("dynamicplaylist"))
            {
                 if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeDynamicPlaylists(ref sReply);               
            }
            else if (sReply.StartsWith("albums"))
            {
                  if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeAlbums(ref sReply);               
           }
            else if (sReply.StartsWith("artists"))
            {
                  if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeArtists(ref sReply);               
            }
            else if (sReply.StartsWith("titles"))
            {
                  if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeTracks(ref sReply);                
            }
            else if (sReply.StartsWith("genres"))
            {
                  if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeGenres(ref sReply);                
            }
            else if (sReply.StartsWith("favorites"))
            {
                  if (bLineTerminated && m_frmLibrary != null)
                        return m_frmLibrary.DecodeFavourites(ref sReply);                
            }
            else if (sReply.StartsWith("rescanprogress"))
            {
                if (m_frmPlaying.ServerInfo != null)
                {
                    string s = DecodeRescanProgress(ref sReply);
                    m_frmPlaying.ServerInfo.RescanningDetails = s;
                }
                return true;
            }
            else if (sReply.StartsWith("pref "))
            {
                DecodePrefs(ref sReply);
                return true;
            }
            else if (bLineTerminated && m_frmLibrary != null)
            {
                // Any other complete line is offered to the station decoder when it begins with a
                // name from m_lstStations followed by a space.
                foreach (string station in m_lstStations)
                {
                    if (sReply.StartsWith(station + " "))
                        return m_frmLibrary.DecodeStations(station, ref sReply);
                }
            }
            return false;
        }

        /// <summary>
        /// Receives a reply with the player address already removed. The field values are read by
        /// fixed offsets after their keyword and its space, for example 6 characters for "title ".
        /// It returns true only for status and a decoded dynamic playlist. Every other case returns
        /// false, so HandleReply also passes the text to the server handler.
        /// </summary>
        protected bool HandleCurrentPlayerReply(ref string sReply, bool bLineTerminated)
        {
            if (sReply == null || sReply.Length == 0)
                return false;

            if (sReply.StartsWith("status "))
            {
                DecodeCurrentStatusReply(sReply, bLineTerminated);
                return true;
            }
            else if (sReply.StartsWith("trackstat"))
            {
                TrackStatRatingReply(sReply);
            }
            else if (sReply.StartsWith("title"))
            {
                m_sPlayingTitle = "";
                m_sPlayingTitle = stringDecode(sReply.Substring(6), true).Trim();
            }
            else if (sReply.StartsWith("artist"))
            {
                m_sPlayingArtist = "";
                m_sPlayingArtist = stringDecode(sReply.Substring(7), true).Trim();
            }
            else if (sReply.StartsWith("album"))
            {
                m_sPlayingAlbum = "";
                m_sPlayingAlbum = stringDecode(sReply.Substring(6), true).Trim();
            }
            else if (sReply.StartsWith("path"))
            {
                m_sPlayingPath = "";
                m_sPlayingPath = stringDecode(sReply.Substring(5), false).Trim();
                m_sPlayingPathFile = "";
                m_sPlayingPathAlbum = "";
                m_sPlayingPathArtist = "";
                // Needs at least three segments. "music/Artist/Album/01.mp3" gives file "01.mp3",
                // album "Album" and artist "Artist", while "a/b" leaves all three empty.
                string[] sList = m_sPlayingPath.Split(new char[] { '/' });
                if (sList != null)
                {
                    if (sList.GetLength(0) > 2)
                    {
                        m_sPlayingPathFile = sList[sList.GetLength(0) - 1];
                        m_sPlayingPathAlbum = sList[sList.GetLength(0) - 2];
                        m_sPlayingPathArtist = sList[sList.GetLength(0) - 3];
                    }
                }
                UpdatePlayerForm(false);
                NowPlaying.PlayerInfo.PlayingPathFile = m_sPlayingPathFile;
                NowPlaying.PlayerInfo.PlayingPathAlbum = m_sPlayingPathAlbum;
                NowPlaying.PlayerInfo.PlayingPathArtist = m_sPlayingPathArtist;
            }
            else if (sReply.StartsWith("connected"))
            {
                m_sConnected = "";
                m_sConnected = stringDecode(sReply.Substring(10), false).Trim();
                // Connected, power, mode and tracks form a chain that starts the next query only
                // while the player is connected, powered, playing and has tracks. Each stop clears
                // m_sTelnetCommand.
                if (m_sConnected == "0")
                {
                    m_sTelnetCommand = "";
                }
                else
                {
                    DoTelnetStuff("power");
                }
            }
            else if (sReply.StartsWith("power"))
            {
                m_sPower = "";
                m_sPower = stringDecode(sReply.Substring(6), false).Trim();
                m_frmPlaying.PlayerInfo.UpdatePowerInformation(m_sPower);
                if (m_sPower == "0")
                {
                    m_sTelnetCommand = "";
                }
                else
                {
                    DoTelnetStuff("mode");
                }
            }
            else if (sReply.StartsWith("mode"))
            {
                m_sMode = "";
                m_sMode = stringDecode(sReply.Substring(5), false).Trim();

                if (m_sMode != "play")
                {
                    m_sTelnetCommand = "";
                }
                else
                {
                    DoTelnetStuff("tracks");
                }
            }
            else if (sReply.StartsWith("tracks"))
            {
                // The track count is used only for servers where VersionFive is true. Non-numeric
                // text makes ToInt32 throw, and HandleReply catches and logs that.
                if (m_frmPlaying.ServerInfo.VersionFive())
                {
                    string nTotalString = sReply.Substring(7).Trim();
                    m_nPlayingTotal = System.Convert.ToInt32(nTotalString);
                    if (nTotalString == "0")
                    {
                        m_sTelnetCommand = "";
                    }
                    else
                    {
                        DoTelnetStuff("title");
                    }
                }
            }
            else if (sReply.StartsWith("newsong") || sReply.StartsWith("playlist newsong"))
            {
                DoTelnetStuff("status");
                // The playlist is refreshed when a load asked for it, when exactly one track is
                // queued, or when tracks exist but the local list is missing or empty.
                if (m_bRefreshPlaylistAfterNewSong || m_nPlayingTotal == 1 || (m_nPlayingTotal > 0 &&  m_frmPlaying != null && m_frmPlaying.PlayerInfo != null && ((m_frmPlaying.PlayerInfo.PlayerPlaylist == null) || (m_frmPlaying.PlayerInfo.PlayerPlaylist != null && m_frmPlaying.PlayerInfo.PlayerPlaylist.Items == null) || (m_frmPlaying.PlayerInfo.PlayerPlaylist != null && m_frmPlaying.PlayerInfo.PlayerPlaylist.Items != null && m_frmPlaying.PlayerInfo.PlayerPlaylist.Items.Count == 0))))
                {
                    PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                    this.NowPlayingEvent(this, e);
                    m_bRefreshPlaylistAfterNewSong = false;
                }
            }
            else if (sReply.StartsWith("playlist delete 0") ||
                sReply.StartsWith("playlist addtracks") )
            {
                PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                this.NowPlayingEvent(this, e);
                m_bRefreshPlaylistAfterNewSong = false;
            }
            else if (sReply.StartsWith("playlist loadtracks"))
            {
                // Defers the refresh to the next newsong reply instead of refreshing for each
                // loaded track.
                m_bRefreshPlaylistAfterNewSong = true;
            }
            else if (sReply.StartsWith("playlist tracks"))
            {
                PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                this.NowPlayingEvent(this, e);
            }
            else if (sReply.StartsWith("playlist load_done"))
            {
                PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                this.NowPlayingEvent(this, e);
            }
            else if (sReply.StartsWith("playlist shuffle"))
            {
                PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                this.NowPlayingEvent(this, e);
            }
            else if (sReply.StartsWith("playlist name"))
            {
                string sPlaylistName = sReply.Substring("playlist name".Length).Trim();
                if (MooseOptions.m_bLog)
                    MooseOptions.AddToLog("Playlist Name: " + sPlaylistName);
            }
            else if (sReply.StartsWith("client reconnect") || sReply.StartsWith("client new") || sReply.StartsWith("client disconnect"))
            {
                QueueUpStartingCommands();
            }

            else if (sReply.StartsWith("dynamicplaylist"))
            {
                if (bLineTerminated && m_frmLibrary != null)
                    return m_frmLibrary.DecodeDynamicPlaylists(ref sReply);
            }
            else if (sReply.StartsWith("musicip play") || sReply.StartsWith("musicip add"))
            {
                PlayerEventArgs e = new PlayerEventArgs("refresh playlist");
                this.NowPlayingEvent(this, e);
            }
            else if (sReply.StartsWith("musicip"))
            {
                try
                {
                    if (ResponseToMusicIP != null)
                    {
                        ResponseToMusicIP(ref sReply);
                        // Invoke runs OpenMusicIPDialog on the form's UI thread, so the dialog is
                        // shown from that thread.
                        this.Invoke(new System.Windows.Forms.MethodInvoker(OpenMusicIPDialog));
                    }
                    }
                    catch (System.Exception eOpeningPlaylist)
                    {
                    MooseOptions.AddToLog("EXCEPTION: Failed to call ResponseToMusicIP. Reason: " + eOpeningPlaylist.Message);
                    }
                
            }

            return false;
        }

        public void OpenMusicIPDialog()
        {
            m_frmMusicIP.Show();
            m_frmMusicIP.ParseLastResponse();
           }

        /// <summary>
        /// Sends the startup queries in this order, with login first and only when LoginRequired
        /// says so. Each one goes through DoTelnetStuff, so each is skipped while IsConnectedOk
        /// fails.
        /// </summary>
        protected void QueueUpStartingCommands()
        {
             if (LoginRequired())
            {
                DoTelnetStuff("login");
            }
            DoTelnetStuff("count");
            DoTelnetStuff("version");
            DoTelnetStuff("audiodir");
            DoTelnetStuff("players");
            DoTelnetStuff("status");
            DoTelnetStuff("listen");
            DoTelnetStuff("playlistname");
            
            DoTelnetStuff("prefdbsource");
            DoTelnetStuff("prefcachedir");
            DoTelnetStuff("preflibraryname");
            DoTelnetStuff("prefhttpport");
            DoTelnetStuff("prefdbpassword");
            DoTelnetStuff("prefdbusername");
            DoTelnetStuff("irblasterdevices");
        }

        /// <summary>
        /// Dispatches one complete reply line. It then sets the status text from the current state,
        /// advances the title, artist, album, path chain, and refreshes the form. The thread
        /// culture is set to en-GB on every call, which fixes number and date formatting for code
        /// running on this thread.
        /// </summary>
        protected void HandleReply(ref string sReply, bool bLineTerminated)
        {
            if (sReply == null || sReply.Length == 0)
                    return;

            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-GB");
            if (MooseOptions.m_bLog)
                MooseOptions.AddToLog("Reply: " + sReply);
            
            bool bPlayerReply = false;
            try
            {
                string playeraddress = m_frmOptions.GetPlayerAddress();
                // Replies carry the player address escaped, so the local address is encoded and
                // lowercased the same way before the prefix comparison.
                playeraddress = stringEncode(playeraddress).ToLower();
                if (sReply.Length > playeraddress.Length)
                {
                    string checkforplayeraddress = sReply.Substring(0, playeraddress.Length).ToLower();
                    if (checkforplayeraddress.Length > 0 && checkforplayeraddress == playeraddress)
                        bPlayerReply = true;
                    // Sync and power-on markers are acted on only when they begin at character 27
                    // of the reply.
                    if (sReply.Contains(" sync ") && sReply.IndexOf(" sync ") == 27) // pausing / unpausing
                    {
                        DecodeSyncReply(sReply, bLineTerminated);
                    }
                    if (sReply.Contains(" button power_on ") && sReply.IndexOf(" button power_on ") == 27) // synchronizations alter
                    {
                        RefreshPlayers();
                    }
                }
            }
            catch
            {
            }

            // Exceptions from the server handler are discarded without logging, while errors on
            // the player path are logged.
            if (!bPlayerReply)
            {
                try
                {
                    if (HandlePossibleServerReply(ref sReply, bLineTerminated, false))
                    {
                    }
                }
                catch
                {
                }
            }
            else
            {
                try
                {
                    // Drops everything up to the first space, which is the player address, and
                    // tries the player handler before the server handler.
                    string sNewResponse = sReply.Substring(sReply.IndexOf(" ") + 1);
                    bool bOk = HandleCurrentPlayerReply(ref sNewResponse, bLineTerminated);
                    if (!bOk)
                        HandlePossibleServerReply(ref sNewResponse, bLineTerminated, true);
                }
                catch (System.Exception eReply)
                {
                    MooseOptions.AddToLog("EXCEPTION: "  + eReply.Message);
                }
            }

            if (m_sConnected == "0")
            {
                SetStatusText("Unit not connected to server");
            }
            else if ( m_sPower == "0")
            {
                SetStatusText("Unit power not on");
            }
            else if ( m_sMode != "play" )
            {
                if (m_sMode == "stop")
                    SetStatusText("Stopped");
                else if (m_sMode == "pause")
                    SetStatusText("Paused");
             }
            else if (m_nPlayingTotal < 1)
            {
                SetStatusText("No tracks in unit's playlist");
            }
            else if (m_sPlayingPathFile != "")
            {
                // The index is zero-based, so index 2 of 10 tracks shows "{3 of 10}".
                int nTemp = m_nPlayingIndex + 1;
                string sTemp = "Playing: " + m_sPlayingPathFile + " (" + m_sPlayingPathArtist + ") [" + m_sPlayingPathAlbum + "]   {" + nTemp + " of " + m_nPlayingTotal + "}";
                SetStatusText(sTemp);
            }
            else
            {
                int nTemp = m_nPlayingIndex+1;
                string sTemp = "Playing: " + stringDecode(m_sPlayingTitle, false) + " (" + stringDecode(this.m_sPlayingArtist, false) + ") [" + stringDecode(this.m_sPlayingAlbum, false) + "]   {" + nTemp + " of " + m_nPlayingTotal + "}";
                SetStatusText(sTemp);
            }

            // Runs after the handlers, so a handler that has just sent "title" makes this send
            // "artist" in the same call. Any command outside the chain is cleared.
            if (m_sTelnetCommand == "title")
            {
                DoTelnetStuff("artist");
            }
            else if (m_sTelnetCommand == "artist")
            {
                DoTelnetStuff("album");
            }
            else if (m_sTelnetCommand == "album")
            {
                DoTelnetStuff("path");
            }
            else
            {
                m_sTelnetCommand = "";
            }

            bool bUpdatedControlState = false;
                bUpdatedControlState = true;
            UpdatePlayerForm(bUpdatedControlState);
        }
        #endregion Telnet - Socket fuctionality
        #region RFC 3986 encoding

        /// <summary>
        /// Escapes text with EscapeDataString, then HTML-encodes the result. For example, "a b"
        /// becomes "a%20b".
        /// </summary>
        public static string EncodeAsUtf8String(string inputString)
        {
            return ClientEncode(inputString);
        }

        /// <summary>
        /// Returns the same value as the one-argument overload, since sOldResult plays no part in
        /// the result.
        /// </summary>
        public static string ClientEncode(string sInput, string sOldResult)
        {
            string sTempResult1 = System.Uri.EscapeDataString(sInput);

            string sNewResult = System.Net.WebUtility.HtmlEncode(sTempResult1);

            string sTempResult2 = System.Net.WebUtility.HtmlEncode(sInput);
            string sTempResult3 = System.Uri.EscapeUriString(sInput);

            int cmp = System.String.Compare(sNewResult, sOldResult, true);

            return sNewResult;

        }

        public static string ClientEncode(string sInput)
        {
            string sTempResult1 = System.Uri.EscapeDataString(sInput);

            return System.Net.WebUtility.HtmlEncode(sTempResult1);
        }

        /// <summary>
        /// Reverses ClientEncode by HTML-decoding first and then unescaping, so "a%20b" becomes "a
        /// b".
        /// </summary>
        public static string ClientDecode(string sInput)
        {
            string sTempResult1 = System.Net.WebUtility.HtmlDecode(sInput);

            return System.Uri.UnescapeDataString(sTempResult1);
        }

        /// <summary>
        /// Returns the same value as the one-argument ClientDecode, since sOldResult plays no part
        /// in the result.
        /// </summary>
        public static string ClientDecode(string sInput , string sOldResult)
        {
            string sTempResult1 = System.Net.WebUtility.HtmlDecode(sInput);

            string sResult = System.Uri.UnescapeDataString(sTempResult1);

            int cmp = System.String.Compare(sResult, sOldResult, true);

            return sResult;
        }

        private string stringEncode(string sString)
        {
            return EncodeAsUtf8String(sString);
        }
        #endregion RFC 3986 encoding

        #region Legacy decoding
        /// <summary>
        /// Treats each character as a single byte and decodes those bytes as UTF-8. For example,
        /// the two characters U+00C3 U+00A9 become "é". Any character above U+00FF loses its high
        /// byte in the cast.
        /// </summary>
        public static string _DecodeUtf8BinaryString(string inputString)
        {
            // As UTF-8 only deals with single bytes we need to grab the char as in ascii
            byte[] byteStr = new byte[inputString.Length];

            //Move the bytes into an array
            int k;
            for (k = 0; k < inputString.Length; k++)
            {
                byteStr[k] = (byte)inputString[k];
            }

            //convert the bytes from UTF-8
            return System.Text.Encoding.UTF8.GetString(byteStr, 0, inputString.Length);
        }

        public static string _DecodeUtf8String(string inputString)
        {
            // The shortest percent escape is three characters long, so null and shorter inputs are
            // returned unchanged.
            if (inputString == null || inputString.Length < 3)
                return inputString;
            return ClientDecode(inputString);
        }

        /// <summary>
        /// Returns the UTF-8 bytes of the string, for example two bytes, 0xC3 0xA9, for "é".
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
            return encoding.GetBytes(str);
        }
        #endregion
    }
}

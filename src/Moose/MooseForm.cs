/*
 * Builds and keeps the in-memory music library (m_Library), either by loading a cached .moo file
 * or by rebuilding it from a folder scan, a SQLite database or a MySQL database, then saving it
 * back to the cache path and raising LoadLibraryCompleted. LoadLibraryFromFile is the load entry
 * point: it routes cursor and options-form changes through Invoke, falls back to DoStandardRescan
 * when the cache is missing, outdated or older than the server database, and ends with
 * PostLoadLibraryFromFile. DoStandardRescan picks the source from the options, and DoRescan runs
 * the scan inline or, for MySQL only, on a worker thread held in m_threadRescan, which refuses a
 * second rescan until DoThreadedRescan clears it. The Read* methods each refuse to start while
 * their progress form is still alive, and each replaces m_Library. GetLibraryItemPath and
 * ResolveShortcuts turn library entries into browse paths and real file-system paths.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;


namespace Moose
{
	public partial class MooseForm : MooseBaseForm
	{
        #region public methods


        /// <summary>
        /// Loads the cached library named by m_sLibraryCachePath and decides whether a rescan is
        /// needed. It clears m_loadThread when done, and UI changes go through Invoke so the
        /// options form and cursor are touched on the form's own thread. The callback is passed
        /// through to Library.Load for progress reporting.
        /// </summary>
        private void LoadLibraryFromFile(ProgressChangedEventHandler callback)
        {
            // Set when the user declined to rebuild a missing or outdated cache, so later loads
            // skip straight out instead of asking again.
            if (m_bDontTryLoadingLibraryAgain)
            {
                MooseOptions.AddToLog("Skipping LoadLibraryFromFile due to flag m_bDontTryLoadingLibraryAgain");
                return;
            }

            // UTC start time, so the "Moo Loading Took" message can report whole seconds at the
            // end.
            DateTime dtThen = DateTime.UtcNow;

            SetStatusText("Loading library file");

            // Invoke blocks until PreLoadLibraryFromFile has disabled the options form and shown
            // the wait cursor; PostLoadLibraryFromFile undoes both.
            MethodInvoker localHandleMethod = new MethodInvoker(PreLoadLibraryFromFile);
            this.Invoke(localHandleMethod);

            // An empty cache path means there is nothing to load and nothing to offer a rescan
            // for, so only a message is shown and m_Library stays as it was.
            if (m_frmOptions.m_sLibraryCachePath.Length == 0)
            {
                string sMessage = "The Moo file's filename is empty. " +
                                  "Please specify a valid filename in the preferences.";
                MessageBox.Show(null, sMessage, "Problems loading moo file");
            }
            else if (!LoadLibrary(m_frmOptions.m_sLibraryCachePath, callback))
            {
                string sMessage = "There is no .moo database file. Would you like to scan and create one now ?";

                // LoadLibrary failed, so the wording depends on whether the file is on disk: an
                // existing file that still won't load is reported as an old format, an absent one
                // as missing.
                FileInfo info = new FileInfo(m_frmOptions.m_sLibraryCachePath);
                if (info.Exists)
                {
                    sMessage = "The existing .moo database file is of an old format and needs recreating. Would you like to create a new .moo file now ?";
                }


                string sCaption = "Problems loading moo file";
                MessageBoxButtons mbButtons = MessageBoxButtons.YesNo;
                // Defaults to Yes so that, with AutoRescanWithoutAsking set, the rebuild goes
                // ahead without any dialog.
                DialogResult dr = DialogResult.Yes;

                if (!m_frmOptions.AutoRescanWithoutAsking)
                {
                    dr = MessageBox.Show(null, sMessage, sCaption, mbButtons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0);

                }
                if (dr == DialogResult.No)
                {
                    // Declining makes every later LoadLibraryFromFile call return at once.
                    m_bDontTryLoadingLibraryAgain = true;
                }
                else if (dr == DialogResult.Yes)
                {
                    // With no scan method chosen there is no source to rebuild from, so the
                    // options dialog is opened instead of scanning.
                    if (m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.Unknown)
                    {
                        sMessage = "Moose needs to rescan Database - Please choose a scan method via the options dialog.";
                        MessageBox.Show(null, sMessage, sCaption);
                        DoOptions();
                    }
                    else
                    {
                        // true lets a MySQL rescan run on a worker thread; in that case
                        // m_threadRescan is set and the post-load block below is skipped, since
                        // DoThreadedRescan raises LoadLibraryCompleted itself.
                        DoStandardRescan(true);
                    }
                }
            }
            else
            {
                // The cache loaded fine; for database sources it may still be older than the
                // server's last rescan, so CheckForNewerDatabase compares the two times.
                if (m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.MySql || m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.SQLite)
                {
                    MooseOptions.AddToLog("m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.MySql or SQLite");

                    Console.WriteLine(Environment.StackTrace);
                    // Any failure while reading the server's rescan time, copying the SQLite file
                    // or rescanning is logged and swallowed, leaving the cached library in place.
                    try
                    {
                        bool bRescan = CheckForNewerDatabase();

                        if (bRescan)
                        {
                            bool bRescan2 = true;
                            // Without AutoRescanWithoutAsking the user is asked, and only a Yes
                            // keeps bRescan2 true; with it set the rescan goes ahead silently.
                            if (!m_frmOptions.AutoRescanWithoutAsking)
                            {
                                DialogResult dr = DialogResult.Yes;

                                if (!m_frmOptions.AutoRescanWithoutAsking)
                                {
                                    string sMessage = "Ther server's database has been modified since Moose last scanned it. Would you like Moose to rescan now ?";
                                    string sCaption = "Moose database out of date";
                                    MessageBoxButtons mbButtons = MessageBoxButtons.YesNo;
                                    dr = MessageBox.Show(null, sMessage, sCaption, mbButtons, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1, 0);

                                }
                                bRescan2 = (dr == DialogResult.Yes);
                            }

                            if (bRescan2)
                            {
                                DoStandardRescan(true);
                            }
                        }
                    }
                    catch
                    {
                        MooseOptions.AddToLog("EXCEPTION: Problems with CheckForNewerDatabase");
                    }
                }
            }

            // Only when no threaded rescan is running and a library exists; a failed load, a
            // declined prompt or a background rescan all skip the timing message and
            // PostLoadLibraryFromFile.
            if (m_threadRescan == null && m_Library != null)
            {
                DateTime dtNow = DateTime.UtcNow;

                // The cast truncates, so a load of 2.9 seconds is reported as "2s".
                long lElapsed = (long)((dtNow - dtThen).TotalSeconds);
                string sTemp = "Moo Loading Took " + lElapsed.ToString() + "s";
                SetStatusText(sTemp);
                MooseOptions.AddToLog(sTemp);

                this.Invoke(new MethodInvoker(PostLoadLibraryFromFile));
            }

            SetStatusText("");
            // Clears the loader thread reference, marking that no load is in progress any more.
            m_loadThread = null;

            // Same condition as above: while a threaded rescan is pending, DoThreadedRescan raises
            // LoadLibraryCompleted when it finishes instead.
            if (m_threadRescan == null && m_Library != null)
            {
                try
                {
                    if (LoadLibraryCompleted != null)
                    {
                        LoadLibraryCompleted();
                    }
                }
                catch ( Exception ex)
                {
                    // A handler that throws is logged and does not stop the loader from finishing.
                    MooseOptions.AddToLog("EXCEPTION: Failed to call LoadLibraryCompleted. Reason: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread through Invoke. The options form is disabled so its settings can't
        /// change during the load, and the current cursor is kept in m_cursorBeforeLoad for
        /// PostLoadLibraryFromFile to restore.
        /// </summary>
        private void PreLoadLibraryFromFile()
        {
            m_frmOptions.Enabled = false;

            m_cursorBeforeLoad = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            // Pumps pending messages so the wait cursor shows before the blocking load starts.
            Application.DoEvents();
        }

        /// <summary>
        /// Runs on the UI thread through Invoke once a library is loaded, letting the library form
        /// refresh and putting the status bar back to the playing title.
        /// </summary>
        private void PostLoadLibraryFromFile()
        {
            try
            {
                if (m_frmLibrary != null)
                {
                    m_frmLibrary.PostLoadLibraryFromFile();
                }

                // Three passes of DoEvents let the messages raised by the library form's refresh
                // be handled before the status text is set.
                Application.DoEvents();
                Application.DoEvents();
                Application.DoEvents();

                SetStatusText(m_sPlayingTitle);
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: LoadLibraryFromFile");
            }

            // Outside the try, so the cursor and the options form are restored even when the
            // library form's refresh throws.
            if (m_cursorBeforeLoad != null)
            {
                this.Cursor = m_cursorBeforeLoad;
                m_cursorBeforeLoad = null;
            }

            m_frmOptions.Enabled = true;
        }

        /// <summary>
        /// Start-up order matters: registry settings load first, then command-line values override
        /// them for this session, before any scan, player or window uses them.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            m_frmOptions.LoadRegistry();

            // A cache path, player or server given at start-up replaces the registry value;
            // choosing a player also selects slot 1.
            if (!string.IsNullOrEmpty(UseThisMooAtStartup))
            {
                m_frmOptions.m_sLibraryCachePath = UseThisMooAtStartup;
            }

            if (!string.IsNullOrEmpty(UseThisPlayerAtStartup))
            {
                m_frmOptions.m_sPlayer1 = UseThisPlayerAtStartup;
                m_frmOptions.m_nPlayer = 1;
            }

            if (!string.IsNullOrEmpty(UseThisServerAtStartup))
            {
                m_frmOptions.ServerIP = UseThisServerAtStartup;
            }

            // A start-and-scan rebuilds the library synchronously (false forces no worker thread)
            // before any window is created; it needs a scan method already set in the options.
            if (m_bStartAndScan)
            {
                if (m_frmOptions.m_eScanMethod == MooseOptions.ScanMethod.Unknown)
                {
                    string sMessage = "JustScan specified on the commandline, but scan method needs to be set via the options dialog.";
                    MessageBox.Show(null, sMessage, "Moose");
                }
                else
                {
                    DoStandardRescan(false);
                }

                // When asked to quit after scanning, the form closes and returns before
                // base.OnLoad, so no windows or timers are set up.
                if(m_bQuitAfterScanning)
                {
                    Close();
                    Dispose();
                    return;
                }
            }

            if (m_bStartSoftsqueeze)
            {
                OpenSoftSqueeze();
            }

            if (m_bStartSqueezeSlave)
            {
                OpenSqueezeSlave();
            }

            if (m_bStartSqueezePlay)
            {
                OpenSqueezePlay();
            }

            // The MusicIP responder hands its commands back through QueueCLICommand, so they share
            // this form's command queue.
            m_frmMusicIP = new MusicIPResponse(this);
            m_frmMusicIP.QueueCLICommand += new DelegateQueueCLICommand(QueueCLICommand);

            m_frmPlaying = new NowPlayingForm();
            // The now-playing form is given this form's window handle and its drop and event
            // callbacks before it is shown.
            m_frmPlaying.MooseHWnd = this.Handle;
            m_frmPlaying.PlayDroppedItem += new DelegatePlayDroppedItem(PlayDroppedItem);
            m_frmPlaying.AddDroppedItem += new DelegateAddDroppedItem(AddDroppedItem);
            m_frmPlaying.FireEvent += new NowPlayingEventHandler(NowPlayingEvent);
            m_frmPlaying.ColumnHeaderSizes = m_frmOptions.ColumnHeaderSizes;

            // MinimiseToTray is reset on each start and set again only when AlwaysStartMinimized
            // is on, so it follows that option instead of a saved value.
            m_frmOptions.MinimiseToTray = false;
            if (m_frmOptions.AlwaysStartMinimized)
            {
                m_frmPlaying.MinimiseToTrayOnStartup = true;
                m_frmOptions.MinimiseToTray = true;
            }

            UpdateNowPlayingOptions(m_frmOptions);
            DoTimings();

            // Shown first and then hidden, so the form and its handle exist before it goes to the
            // tray icon.
            m_frmPlaying.Show();

            if (m_frmOptions.MinimiseToTray)
            {
                m_frmPlaying.Hide();
                m_frmPlaying.ShowTrayIcon();
            }

            // hack, sort.
            Cursor oldCursor = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            // Clears any library built by a start-up scan; the scan has already written it to the
            // cache file through DoRescan.
            m_Library = null;
            base.OnLoad(e);
            this.Cursor = oldCursor;

            // Restarting with a one-millisecond interval makes the connect timer's first Tick come
            // as soon as the message loop runs.
            m_timerConnect.Stop();
            m_timerConnect.Interval = 1;
            m_timerConnect.Start();

            m_textBrush = new System.Drawing.SolidBrush(Color.Black);
            this.Text = "Library";

            // Touch-screen, party and full-screen modes come from start-up flags and are applied
            // after the now-playing form exists.
            m_frmPlaying.TouchScreenMode = m_bStartInTouchScreenMode;
            m_frmPlaying.PartyMode = m_bStartInPartyMode;
            m_frmPlaying.FullScreenMode = m_bStartInFullScreenMode;

            if (m_bOpenLibraryAtStartup)
            {
                OpenLibraryForm("last");
            }
        }

        /// <summary>
        /// Reads the server database's last rescan time. The blank value it starts with is returned
        /// unchanged for the folder or unknown scan methods, or when the SQLite file could not be
        /// copied locally.
        /// </summary>
        private DateTime GetLastRescanTime()
        {
            DateTime dt = new DateTime(1970, 1, 1);

            if (Options.ScanningMethod == MooseOptions.ScanMethod.MySql)
            {
                // scan from mysql
                string sMySqlServer = m_frmOptions.ServerIP; // should be the same as mySQLServerIP
                string sMySqlUser = m_frmOptions.m_sMySqlUser;
                string sMySqlPassword = m_frmOptions.m_sMySqlPassword;
                string sMySqlDBName = m_frmOptions.m_sMySqlDBName;
                string sMySqlPort = m_frmOptions.m_sMySqlPort;

                dt = ScanDB.GetLastRescanTime(sMySqlServer, sMySqlUser, sMySqlPassword, sMySqlDBName, sMySqlPort);
            }
            else if (Options.ScanningMethod == MooseOptions.ScanMethod.SQLite)
            {
                string sSQLiteDB = m_frmOptions.m_sDBPath;

                // With CopySQLiteDBForCheck the query runs against a local copy of the SQLite file
                // instead of the file at m_sDBPath.
                if (m_frmOptions.CopySQLiteDBForCheck)
                {
                    string sNewSQLiteDB = "";
                    if (!CopySQLiteDBLocally(sSQLiteDB, ref sNewSQLiteDB))
                        return dt;

                    sSQLiteDB = sNewSQLiteDB;
                }

                dt = ScanDB.GetLastRescanTimeSQLite(sSQLiteDB);
            }

            return dt;
        }

        /// <summary>
        /// Returns true only when out-of-date warnings are on, both the library's and the server's
        /// rescan times are set, and the server's time is strictly later. It reads
        /// m_Library.DBLastRescan, so it needs a loaded library; LoadLibraryFromFile calls it only
        /// after LoadLibrary succeeded.
        /// </summary>
        private bool CheckForNewerDatabase()
        {
            MooseOptions.AddToLog("CheckForNewerDatabase");


            if (!m_frmOptions.OutOfDateWarnings)
                return false;

            DateTime dtBlank = new DateTime(1970, 1, 1);

            // is the database date earlier than the library date ?
            DateTime dtLibrary = m_Library.DBLastRescan;
            // A library with the blank rescan time has nothing to compare against, so no warning
            // is raised.
            if (dtLibrary.CompareTo(dtBlank) == 0)
            {
                MooseOptions.AddToLog("CheckForNewerDatabase: library rescan time is 0");
                return false;
            }

            DateTime dt = GetLastRescanTime();
            // ToBinary() of 0 is the default DateTime value; it and the blank value both mean the
            // server gave no usable time.
            if (dt.ToBinary() == 0 || dt.CompareTo(dtBlank) == 0)
            {
                MooseOptions.AddToLog("CheckForNewerDatabase: server rescan time is 0");
                return false;
            }

            // Equal times count as up to date, so only a strictly newer server rescan asks for a
            // rebuild.
            if (dt.CompareTo(dtLibrary) <= 0)
            {
                MooseOptions.AddToLog("CheckForNewerDatabase: server rescan time is older (or same as) library");
                return false;
            }
            
            MooseOptions.AddToLog("CheckForNewerDatabase: server rescan time is newer than library's");
            return true;
        }

        /// <summary>
        /// Rebuilds m_Library by walking the folder tree at sPath with a Scan that reports to a
        /// multi-line progress form. A still-open progress form means a scan is already running, so
        /// the call returns without doing anything.
        /// </summary>
        public void ReadLibraryFolders(string sPath)
        {
            if (m_frmProgressMultiple != null && !m_frmProgressMultiple.IsDisposed)
            {
                return;
            }

            MooseOptions.AddToLog("**************************");
            MooseOptions.AddToLog("Moose " + m_sVersion);

            if (m_frmPlaying == null || m_frmPlaying.ServerInfo == null || m_frmPlaying.ServerInfo.Version == null || m_frmPlaying.ServerInfo.Version == "")
            {
                MooseOptions.AddToLog("Server version unknown");
            }
            else
            {
                MooseOptions.AddToLog("Server version " + m_frmPlaying.ServerInfo.Version);
            }

            MooseOptions.AddToLog("Scanning '" + sPath + "' for files");

            // do scanning
            m_Library = null;
            // A fresh Library replaces the current one before scanning, so the old library is gone
            // even if the scan fails part way.
            m_Library = new Library();
            m_ourScan = null;
            m_ourScan = new Scan();

            if (m_frmProgressMultiple != null)
            {
                m_frmProgressMultiple.Dispose();
            }

            m_frmProgressMultiple = new ProgressForm();
            m_ourScan.Initialise(m_frmProgressMultiple);

            m_frmProgressMultiple.Show();

            // Records the source on the library; the same path is given as both arguments to
            // DoScan.
            m_Library.ScanningMethod = Library.ScanMethod.Folders;

            m_ourScan.DoScan(m_Library, sPath, sPath);

            if (m_Library == null)
            {
                MooseOptions.AddToLog("Scanning folder problems: " + sPath);
                MessageBox.Show("Problems scanning folders (enable log for full details)", "Problems", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

            // Each step checks IsDisposed again because Close on a form shown with Show already
            // disposes it, leaving the last check false.
            if (m_frmProgressMultiple != null && !m_frmProgressMultiple.IsDisposed)
            {
                m_frmProgressMultiple.Hide();
            }

            if (m_frmProgressMultiple != null && !m_frmProgressMultiple.IsDisposed)
            {
                m_frmProgressMultiple.Close();
            }

            if (m_frmProgressMultiple != null && !m_frmProgressMultiple.IsDisposed)
            {
                m_frmProgressMultiple.Dispose();
            }
        }

        /// <summary>
        /// Copies the SQLite database at sSourceDB to a fixed file name under the thumbnail folder
        /// root and returns its path through sLocalDB. Returns false, with a log entry and a
        /// message box, on a read-only old copy or any exception; sLocalDB is left untouched then.
        /// </summary>
        public bool CopySQLiteDBLocally(string sSourceDB, ref string sLocalDB)
        {
            try
            {
                // determine local (tricky if cached files stored on network shares)
                string sLocalDBPath = GetThumbnailFolderRoot();

                // Adds a separator only when the root is non-empty and lacks one; with an empty
                // root the file name is relative to the current directory.
                if (sLocalDBPath != "" && !sLocalDBPath.EndsWith("\\") && !sLocalDBPath.EndsWith("/"))
                {
                    sLocalDBPath += "\\";
                }

                sLocalDBPath += "MooseSQLite.tmp.db";

                FileInfo fiDumpFile = new FileInfo(sLocalDBPath);

                if (fiDumpFile.Exists)
                {
                    // A read-only copy would make the overwrite fail, so the user is asked to
                    // delete it by hand.
                    if (fiDumpFile.IsReadOnly)
                    {
                        string sMessage = "Local SQLite cache file \"" + sLocalDBPath + "\" is read only. Please delete this file and try again.";
                        MooseOptions.AddToLog(sMessage);
                        MessageBox.Show(sMessage, "Problems copying SQLite DB file", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return false;
                    }
                    else
                    {
                        fiDumpFile.Delete();
                    }
                }

                FileInfo fiSource = new FileInfo(sSourceDB);

                // Overwrite is true, so each call replaces the previous local copy.
                fiSource.CopyTo(sLocalDBPath, true);

                sLocalDB = sLocalDBPath;

                MooseOptions.AddToLog("SQLite DB copied from " + sSourceDB + " to " + sLocalDB);
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("EXCEPTION: SQLite DB Copying problems: " + ex.Message);
                MessageBox.Show(ex.Message, "Problems copying SQLite DB file", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            return true;

        }

        public void ReadLibrarySQLiteWithLocking( string sPath)
        {
            if (m_frmPlaying != null && m_frmPlaying.ServerInfo != null && !NowPlaying.ServerInfo.VersionSevenPointSixPointOneOrGreater())
            {
                // hack to force the SQLite db to unsync its contents from disk with its cache.
                TelnetSend("pragma locking_mode = NORMAL\n");
                TelnetSend("pragma wal_checkpoint\n");
                // Blocks the calling thread for five seconds so the server can finish the
                // checkpoint before the file is read.
                System.Threading.Thread.Sleep(5000);
            }

            ReadLibrarySQLite(sPath);

        }

        /// <summary>
        /// Rebuilds the library from the SQLite database at sPath through ScanDB, with a
        /// single-line progress form whose live presence blocks re-entry. On success it either
        /// refreshes cached artwork or, when UpdateThumbnails is off, calls ReclaimHues.
        /// </summary>
        public void ReadLibrarySQLite(string sPath)
        {
            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                return;
            }

            MooseOptions.AddToLog("**************************");
            MooseOptions.AddToLog("Moose " + m_sVersion);

            if (m_frmPlaying == null || m_frmPlaying.ServerInfo == null || m_frmPlaying.ServerInfo.Version == "")
            {
                MooseOptions.AddToLog("Server version unknown");
            }
            else
            {
                MooseOptions.AddToLog("Server version " + m_frmPlaying.ServerInfo.Version);
            }

            MooseOptions.AddToLog("Scanning SQLite DB '" + sPath + "' for files");

            // do scanning
            string sQuerySQLite = sPath;

            // With CopySQLiteDB the scan reads a local copy; if the copy fails the method returns
            // and m_Library is left as it was.
            if (m_frmOptions.CopySQLiteDB)
            {
                // activate sqlite dump
                string sNewDB = "";
                if (!CopySQLiteDBLocally(sPath, ref sNewDB))
                    return;

                sQuerySQLite = sNewDB;
            }

            // The scan fills a local Library, and m_Library is only replaced after the progress
            // form is gone.
            Library lib = new Library();

            lib.ScanningMethod = Library.ScanMethod.SQLite;

            m_dbScan = null;
            m_dbScan = new ScanDB();

            if (m_frmProgress != null)
            {
                m_frmProgress.Dispose();
            }

            m_frmProgress = new ProgressFormSingle();

            
            m_dbScan.Initialise(m_frmProgress);
            m_frmProgress.Show();

            Application.DoEvents();

            try
            {
                // Artist and album grouping options are copied onto the scanner before
                // DoSQLiteScan builds the library.
                m_dbScan.FavourAlbumArtistOverArtist = m_frmOptions.FavourAlbumArtistOverArtist;
                m_dbScan.FavourPrimaryArtistOverArtist = m_frmOptions.FavourPrimaryArtistOverArtist;
                m_dbScan.TreatNoAlbumAsVA = m_frmOptions.TreatNoAlbumAsVA;

                m_dbScan.DoSQLiteScan(lib, sQuerySQLite);
            }
            catch (FileNotFoundException ex)
            {
                MooseOptions.AddToLog("SQLite DB Scanning problems -> " + ex.Message);
                MessageBox.Show("Problems with SQLite support DLL: " + ex.Message +  " This could be due to not having the Microsoft Visual Studio 2010 SP1 runtimes. See website for details.", "SQLite loading problems", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                lib = null;
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("SQLite DB Scanning problems -> " + ex.Message);
                lib = null;
            }

            if (lib == null)
            {
                MooseOptions.AddToLog("EXCEPTION: SQLite DB Scanning problems: " + sPath);
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Hide();
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Close();
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Dispose();
            }

            // m_Library is replaced even when lib is null, so a failed scan leaves no library in
            // memory.
            m_Library = lib;

            if (m_Library != null)
            {
                if (m_frmOptions.UpdateThumbnails)
                {
                    MooseOptions.AddToLog("Scanning Sqlite DB went well - onto Artwork scanning");
                    CacheAllArtwork(m_ArtworkSupport, false);
                }
                else
                {
                    MooseOptions.AddToLog("Scanning Sqlite DB went well - reclaim hues rather than scan");
                    ReclaimHues(m_ArtworkSupport);
                }
            }

        }

        /// <summary>
        /// Rebuilds the library from a MySQL database through ScanDB; it is static so the rescan
        /// worker thread can call it as well. It shares the m_frmProgress guard with
        /// ReadLibrarySQLite, so neither starts while the other's progress form is open. Artwork
        /// work is left to its callers.
        /// </summary>
        static public void ReadLibraryMySql(string sServer, string sUser, string sPassword, string sDBName, string sPort)
        {
            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                return;
            }

            MooseOptions.AddToLog("**************************");
            MooseOptions.AddToLog("Moose " + m_sVersion);

            if (m_frmPlaying == null || m_frmPlaying.ServerInfo == null || m_frmPlaying.ServerInfo.Version == "")
            {
                MooseOptions.AddToLog("Server version unknown");
            }
            else
            {
                MooseOptions.AddToLog("Server version " + m_frmPlaying.ServerInfo.Version);
            }


            // Logs server, database, user and port but not the password.
            MooseOptions.AddToLog("Scanning MySql DB '" + sDBName + "' on '" + sServer + "' (user '" + sUser + "' '" + sPort + "' for files");

            // do scanning
            Library lib = new Library();

            m_dbScan = null;
            m_dbScan = new ScanDB();

            if (m_frmProgress != null)
            {
                m_frmProgress.Dispose();
            }

            m_frmProgress = new ProgressFormSingle();
            m_dbScan.Initialise(m_frmProgress);
            m_frmProgress.Title = "Scanning MySQL database";
            m_frmProgress.Text = "Scanning MySQL database";
            m_frmProgress.Show();

            Application.DoEvents();

            lib.ScanningMethod = Library.ScanMethod.MySQL;

            try
            {
                m_dbScan.FavourAlbumArtistOverArtist = m_frmOptions.FavourAlbumArtistOverArtist;
                m_dbScan.FavourPrimaryArtistOverArtist = m_frmOptions.FavourPrimaryArtistOverArtist;
                m_dbScan.TreatNoAlbumAsVA = m_frmOptions.TreatNoAlbumAsVA;

                m_dbScan.DoMySqlScan(lib, sServer, sUser, sPassword, sDBName, sPort);
            }
            catch (FileNotFoundException ex)
            {
                MooseOptions.AddToLog("MySql DB Scanning problems -> " + ex.Message);
                MessageBox.Show("Problems locating the MySql support dll's, please make sure MySql.Data.dll is located in path (see website for install instructions)", "MySql dll not found", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                lib = null;
            }
            catch (Exception ex)
            {
                MooseOptions.AddToLog("MySql DB Scanning problems -> " + ex.Message);
                lib = null;
            }

            if (lib == null)
            {
                MooseOptions.AddToLog("MySql DB Scanning problems");
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Hide();
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Close();
            }

            if (m_frmProgress != null && !m_frmProgress.IsDisposed)
            {
                m_frmProgress.Dispose();
            }

            // Assigned even when lib is null, so callers test m_Library after this call to learn
            // whether the scan worked.
            m_Library = lib; // save a copy for caching functions
            // lib will now be non null ideally
            // m_Library knows the scan method thanks to lib
        }

        /// <summary>
        /// Clears m_Library first, so after a false return no library is held; Library.Load returns
        /// null on failure and gets the progress callback.
        /// </summary>
        public bool LoadLibrary(string sPath, ProgressChangedEventHandler callback)
        {
            m_Library = null;
            Library lib = new Library();
            lib = lib.Load(sPath, callback);

            if (lib != null)
            {
                m_Library = lib;
            }
            else
            {
                Console.WriteLine("Library loading problems for {0}", sPath);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null library is skipped, so a failed scan never overwrites the cache file.
        /// </summary>
        static public void SaveLibrary(Library lib, string sPath)
        {
            if (lib != null)
            {
                lib.Save(sPath);
            }
        }

        /// <summary>
        /// Builds two paths for a song, album or artist: the returned path relative to the library
        /// (parent folder, artist, album, song name) and sResolvedSongPath under sAudioRoot with
        /// .lnk shortcuts translated at each level. sBrowse gets the same relative path without the
        /// song name. Example: root "D:\Music", parent "Rock", artist "Abba", album "Gold", song
        /// "Dance.mp3" returns "Rock\Abba\Gold\Dance.mp3", sBrowse "Rock\Abba\Gold" and resolved
        /// "D:\Music\Rock\Abba\Gold\Dance.mp3".
        /// </summary>
        static public string GetLibraryItemPath(Library.Song song, Library.Album album, Library.Artist artist, LinkTranslator linkTranslator, string sAudioRoot, out string sBrowse, out string sResolvedSongPath)
        {
            // All three null gives three empty strings; sAudioRoot must not be null, as EndsWith
            // is called on it below.
            if (song == null && album == null && artist == null)
            {
                sBrowse = "";
                sResolvedSongPath = "";
                return "";
            }

            // Missing levels are filled from the most specific one given: a song supplies its
            // album and the album supplies its artist, overriding the arguments passed in.
            if (song != null)
            {
                album = song.Album;
            }

            if (album != null)
            {
                artist = album.Artist;
            }

            // we have album and artist
            sResolvedSongPath = sAudioRoot;
            // Guarantees a trailing separator; an empty root becomes a bare "\".
            if (!sResolvedSongPath.EndsWith("\\") && !sResolvedSongPath.EndsWith("/"))
            {
                sResolvedSongPath = sResolvedSongPath + "\\";
            }

            sBrowse = "";

            if (artist != null)
            {
                string sArtistParentDir = artist.ParentDir;

                string sSongPath = sArtistParentDir;

                if (sArtistParentDir.Length > 0)
                {
                    sSongPath = sArtistParentDir + "\\" + artist.Name;
                    sResolvedSongPath = sResolvedSongPath + sArtistParentDir;
                    // Each level is checked for a .lnk ending, so a shortcut at that level is
                    // replaced by its target before the next name is added.
                    if (sResolvedSongPath.ToLower().EndsWith(".lnk"))
                        sResolvedSongPath = linkTranslator.TranslateNetworkShortcut(sResolvedSongPath, true, true);

                    if (sResolvedSongPath.Length > 0)
                    {
                        sResolvedSongPath = sResolvedSongPath + "\\";
                    }

                    sResolvedSongPath = sResolvedSongPath + artist.Name;
                    if (sResolvedSongPath.ToLower().EndsWith(".lnk"))
                        sResolvedSongPath = linkTranslator.TranslateNetworkShortcut(sResolvedSongPath, true, true);
                }
                else
                {
                    // With no parent folder the artist folder sits directly under the library
                    // root.
                    sSongPath = artist.Name;

                    string sOKPath = Options.m_sLibraryPath;

                    if (sOKPath.Length > 0)
                    {
                        // If the configured library path ends with the artist name, the library
                        // itself is taken to be that artist's folder and the name is left out:
                        // library "D:\Music\Abba" and artist "Abba" give i = 9 = 13 - 4. This is a
                        // string suffix test, not a folder comparison.
                        int i = sOKPath.LastIndexOf(sSongPath);
                        if (i >= 0 && i == ( sOKPath.Length - sSongPath.Length ) )
                        {
                            sSongPath = "";
                        }
                    }

                    if (sSongPath != "")
                    {
                        sResolvedSongPath = sResolvedSongPath + artist.Name;
                        if (sResolvedSongPath.ToLower().EndsWith(".lnk"))
                            sResolvedSongPath = linkTranslator.TranslateNetworkShortcut(sResolvedSongPath, true, true);
                    }
                }

                if (album != null)
                {
                    // No separator when the artist part was dropped, so the relative path starts
                    // at the album name.
                    if (sSongPath.Length > 0)
                    {
                        sSongPath += "\\";
                    }

                    sSongPath += album.Name;

                    if (sResolvedSongPath.Length > 0)
                    {
                        if (!sResolvedSongPath.EndsWith("\\") && !sResolvedSongPath.EndsWith("/"))
                        {
                            sResolvedSongPath = sResolvedSongPath + "\\";
                        }
                    }

                    sResolvedSongPath = sResolvedSongPath + album.Name;
                    if (sResolvedSongPath.ToLower().EndsWith(".lnk"))
                        sResolvedSongPath = linkTranslator.TranslateNetworkShortcut(sResolvedSongPath, true, true);

                }

                // first create path that would single clicking in library would occur
                sBrowse = sSongPath;

                if (song != null)
                {
                    // then create path that would exist if you double clicked in library
                    sSongPath = sSongPath + "\\" + song.Name;

                    if (sResolvedSongPath.Length > 0)
                    {
                        if (!sResolvedSongPath.EndsWith("\\") && !sResolvedSongPath.EndsWith("/"))
                        {
                            sResolvedSongPath = sResolvedSongPath + "\\";
                        }
                    }

                    sResolvedSongPath = sResolvedSongPath + song.Name;
                }

                return sSongPath;
            }

            // Reached when no artist could be found, even through the song or album; sBrowse is
            // empty and sResolvedSongPath holds only the root.
            return "";
        }

        /// <summary>
        /// Replaces the first ".lnk" segment of a path with that shortcut's target and keeps the
        /// rest. Example: "\\srv\share\Music.lnk\Abba" splits into "\\srv\share\Music.lnk" and
        /// "\Abba". The lookup is case-insensitive, and a match at index 0 is ignored; an index
        /// above 0 guarantees at least five characters, so Substring(0, 2) is in range.
        /// </summary>
        public string ResolveShortcuts(string sInput)
        {
            if (sInput.ToLower().IndexOf(".lnk") > 0)
            {
                string sLNKPart = sInput.Substring(0, sInput.ToLower().IndexOf(".lnk") + 4);
                string sTheRestPart = sInput.Substring(sInput.ToLower().IndexOf(".lnk") + 4);

                // For a UNC path, LinkTranslator is asked first using only the lowercased shortcut
                // file name; an empty answer falls through to reading the .lnk file itself.
                if (sInput.Substring(0, 2) == "\\\\")
                {
                    // network shortcut
                    int i = sLNKPart.ToLower().LastIndexOf("\\");

                    string sShortcutName = sLNKPart.Substring(i + 1);
                    sShortcutName = sShortcutName.ToLower();

                    LinkTranslator lt = new LinkTranslator(true);
                    string sReplacementPath = lt.TranslateNetworkShortcut(sShortcutName);

                    if (sReplacementPath != "")
                    {
                        return sReplacementPath + sTheRestPart;
                    }

                }

                // ShellShortcut reads the shortcut file; an empty target leaves the input
                // unchanged.
                Moose.ShellLink.ShellShortcut sc = new Moose.ShellLink.ShellShortcut(sLNKPart);

                if( sc.Path.Length > 0)
                {
                    return sc.Path + sTheRestPart;
                }

            }

            return sInput;
        }

        /// <summary>
        /// Returns the name of the first artist, in library order, owning an album whose name
        /// matches sAlbum case-insensitively. An empty sAlbum matches the first album found, and no
        /// library or no match returns "".
        /// </summary>
        public string FindArtistForAlbum(string sAlbum)
        {
            if (m_Library != null)
            {
                foreach( Library.Artist artist in m_Library.ListArtists)
                {
                    foreach( Library.Album album in artist.ListAlbums)
                    {
                        if (sAlbum.Length == 0 || album.Name.ToLower() == sAlbum.ToLower())
                        {
                            return artist.Name;
                        }
                    }
                }
            }

            return "";
        }

        private void MooseForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs a rescan with the source the options name: library folder path for Folder, database
        /// name for MySql, database file for SQLite. Only MySql passes bThreadedOk on, so it is the
        /// only source that can run in the background; with an Unknown method nothing happens.
        /// </summary>
        public void DoStandardRescan(bool bThreadedOk)
        {
            switch (m_frmOptions.m_eScanMethod)
            {
                case MooseOptions.ScanMethod.Folder:
                    DoRescan(m_frmOptions.m_eScanMethod, m_frmOptions.m_sLibraryPath, m_frmOptions.m_sMySqlUser, m_frmOptions.m_sMySqlPassword, false, m_frmOptions.m_sMySqlPort, false);
                    break;
                case MooseOptions.ScanMethod.MySql:
                    DoRescan(m_frmOptions.m_eScanMethod, m_frmOptions.m_sMySqlDBName, m_frmOptions.m_sMySqlUser, m_frmOptions.m_sMySqlPassword, false, m_frmOptions.m_sMySqlPort, bThreadedOk);
                    break;
                case MooseOptions.ScanMethod.SQLite:
                    DoRescan(m_frmOptions.m_eScanMethod, m_frmOptions.m_sDBPath, m_frmOptions.m_sMySqlUser, m_frmOptions.m_sMySqlPassword, false, m_frmOptions.m_sMySqlPort, false);
                    break;
            }
        }

        /// <summary>
        /// Rescans the library from the given source, then saves it to the cache path and raises
        /// LoadLibraryCompleted. A non-null m_threadRescan means a background rescan is still
        /// running, so the call returns.
        /// </summary>
        public void DoRescan(MooseOptions.ScanMethod eScanMethod, string sName, string sUser, string sPassword, bool bAffectUI, string sPort, bool bThreadedOk)
        {
            if (m_threadRescan != null)
                return;

            bool bDoThread = bThreadedOk;

            if (bDoThread)
            {
                // Folder and SQLite scans always run on the calling thread; only MySql can go to a
                // worker.
                if ((eScanMethod == MooseOptions.ScanMethod.Folder) || (eScanMethod == MooseOptions.ScanMethod.SQLite ) )
                {
                    bDoThread = false;
                }
            }

            if (bDoThread)
            {
                m_threadRescan = new Thread(new ParameterizedThreadStart(DoThreadedRescan));
                // The worker receives a snapshot of the options it needs (server IP, thumbnail
                // flag, artwork support) in RescanParams instead of reading the options form.
                m_threadRescanParams = new RescanParams(eScanMethod, sName, sUser, sPassword, bAffectUI, sPort);
                m_threadRescanParams. m_sServerIP = m_frmOptions.MySQLServerIP;
                m_threadRescanParams.m_bUpdateThumbnails = m_frmOptions.UpdateThumbnails;
                m_threadRescanParams.m_ArtworkSupport = m_ArtworkSupport;
                // The bind address is set before the thread starts, as the inline MySql path does
                // before its scan.
                CheckAndSetBindAddress();
                m_threadRescan.Start(m_threadRescanParams);
            }
            else
            {
                // bAffectUI puts up the wait cursor and disables the options form via Invoke;
                // DoStandardRescan always passes false.
                if (bAffectUI)
                {
                    this.Invoke(new MethodInvoker(PreRescan));
                }

                switch (eScanMethod)
                {
                    case MooseOptions.ScanMethod.SQLite:
                        ReadLibrarySQLiteWithLocking(sName);
                        break;
                    case MooseOptions.ScanMethod.MySql:
                        string sServerIP = m_frmOptions.MySQLServerIP;
                        CheckAndSetBindAddress();
                        ReadLibraryMySql(sServerIP, sUser, sPassword, sName, sPort);
                        // On a successful MySql scan artwork follows here, as the SQLite reader
                        // does inside itself; a failed scan leaves m_Library null and skips it.
                        if (m_Library != null)
                        {
                            if (m_frmOptions.UpdateThumbnails)
                            {
                                MooseOptions.AddToLog("Scanning MySql DB went well - onto Artwork scanning");
                                CacheAllArtwork(m_ArtworkSupport, false);
                            }
                            else
                            {
                                MooseOptions.AddToLog("Scanning MySql DB went well - reclaim hues rather than scan");
                                ReclaimHues(m_ArtworkSupport);
                            }
                        }
                        break;

                    case MooseOptions.ScanMethod.Folder:
                        ReadLibraryFolders(sName);
                        break;
                }

                // Saving and the completion event run whatever the scan result; SaveLibrary
                // ignores a null library, so a failed scan keeps the old cache file.
                SaveLibrary(m_Library, m_frmOptions.m_sLibraryCachePath);

                if (LoadLibraryCompleted != null)
                {
                    LoadLibraryCompleted();
                }

                if (bAffectUI)
                {
                    this.Invoke(new MethodInvoker(PostRescan));
                }
            }
        }

        /// <summary>
        /// Worker-thread body for a MySql rescan started by DoRescan; any other method is logged
        /// and no scan runs. It then saves the library, raises LoadLibraryCompleted on this worker
        /// thread, so handlers touching controls must marshal to the UI, and finally clears
        /// m_threadRescan.
        /// </summary>
        static public void DoThreadedRescan(object obj)
        {
            RescanParams rescan = (RescanParams)obj;

            switch (rescan.m_eScanMethod)
            {
                case MooseOptions.ScanMethod.MySql:
                    ReadLibraryMySql(rescan.m_sServerIP, rescan.m_sUser, rescan.m_sPassword, rescan.m_sName, rescan.m_sPort);
                    // m_Library is null when ReadLibraryMySql failed, which skips the artwork
                    // step.
                    if (m_Library != null)
                    {
                        if (rescan.m_bUpdateThumbnails)
                        {
                            MooseOptions.AddToLog("Scanning MySql DB went well - onto Artwork scanning");
                            CacheAllArtwork(rescan.m_ArtworkSupport, false);
                        }
                        else
                        {
                            MooseOptions.AddToLog("Scanning MySql DB went well - reclaim hues rather than scan");
                            ReclaimHues(rescan.m_ArtworkSupport);
                        }
                    }
                break;

                default:
                    MooseOptions.AddToLog("bad - unsupported rescan method");
                break;
            }

            SaveLibrary(m_Library, m_frmOptions.m_sLibraryCachePath);

            if(LoadLibraryCompleted!=null)
            {
                LoadLibraryCompleted();
            }

            // Cleared last, so DoRescan and LoadLibraryFromFile keep treating the rescan as
            // running until saving and the completion event are done.
            m_threadRescan = null;
        }

        /// <summary>
        /// Keeps the current cursor in m_cursorBeforeRescan, shows the wait cursor and locks the
        /// options form; PostRescan undoes both.
        /// </summary>
        private void PreRescan()
        {
            m_cursorBeforeRescan = this.Cursor;
            this.Cursor = Cursors.WaitCursor;
            m_frmOptions.Enabled = false;

            return;
        }

        /// <summary>
        /// Restores the cursor only if PreRescan saved one, then clears it so a second call leaves
        /// the cursor alone.
        /// </summary>
        private void PostRescan()
        {
            if (m_cursorBeforeRescan != null)
            {
                this.Cursor = m_cursorBeforeRescan;
                m_cursorBeforeRescan = null;
            }

            m_frmOptions.Enabled = true;

            return;
        }

        #endregion public methods

        #region properties

        /// <summary>
        /// The Playing* properties pass straight through to fields describing the current track;
        /// PlayingTitle is also what PostLoadLibraryFromFile puts back into the status bar.
        /// </summary>
        public string PlayingTitle
        {
            get
            {
                return m_sPlayingTitle;
            }
            set
            {
                m_sPlayingTitle = value;
            }
        }

        public string PlayingArtist
        {
            get
            {
                return m_sPlayingArtist;
            }
            set
            {
                m_sPlayingArtist = value;
            }
        }

        public string PlayingAlbum
        {
            get
            {
                return m_sPlayingAlbum;
            }
            set
            {
                m_sPlayingAlbum = value;
            }
        }

        /// <summary>
        /// Read-only and taken from the now-playing form's player info, so it needs m_frmPlaying,
        /// which OnLoad creates.
        /// </summary>
        public int PlayingTrackNum
        {
            get
            {
                return m_frmPlaying.PlayerInfo.PlayingTrackNum;
            }
        }

        public string PlayingPathFile
        {
            get
            {
                return m_sPlayingPathFile;
            }
            set
            {
                m_sPlayingPathFile = value;
            }
        }

        public string PlayingPathAlbum
        {
            get
            {
                return m_sPlayingPathAlbum;
            }
            set
            {
                m_sPlayingPathAlbum = value;
            }
        }

        public string PlayingPathArtist
        {
            get
            {
                return m_sPlayingPathArtist;
            }
            set
            {
                m_sPlayingPathArtist = value;
            }
        }

        /// <summary>
        /// Backed by m_sTrackID, not a Playing-prefixed field like the other properties here.
        /// </summary>
        public string PlayingTrackID
        {
            get
            {
                return m_sTrackID;
            }
            set
            {
                m_sTrackID = value;
            }
        }

        #endregion properties
    }

}

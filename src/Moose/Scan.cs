/*
 * Walks a music folder tree and fills a Library with artists, albums and songs, treating any
 * folder that holds an audio file as an album and that folder's parent as its artist. The public
 * DoScan normalises the paths and records the audio root, then the recursive overload descends
 * into subfolders and follows Windows .lnk shortcuts, recording each shortcut's target in
 * library.LinkTranslator. Each recursive call gets a slice of the 0..1 overall progress range and
 * splits it evenly among its children. The progress form is held in static state and is used
 * without a null check, so Initialise must run before DoScan; closing the form (Visible false) is
 * read as a cancel.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Moose.ShellLink;

namespace Moose
{
    public class Scan
    {
        public Scan()
        {            
        }

        /// <summary>
        /// Resets the static counters and progress form, which are shared by every Scan instance,
        /// so calling this on one instance affects all of them.
        /// </summary>
        public void Initialise(ProgressForm frmProg)
        {
            m_nTotalDirectories = 0;
            m_nTotalDirectoriesScanned = 0;

            m_frmProgress = frmProg;
        }

        /// <summary>
        /// Sets the per-level bar on a 0..1000 scale using integer arithmetic; for example, 3 of 8
        /// done gives 375. DoEvents lets the form process a close, which the scan later sees as
        /// Visible being false.
        /// </summary>
        public static void UpdateProgress(int nLevel, int nTotal, int nDone)
        {
            m_frmProgress.SetProgressValue(nLevel, 1000 * nDone / nTotal);
            Application.DoEvents();
        }

        /// <summary>
        /// Strips one trailing backslash from each path, so "D:\Music\" becomes "D:\Music".
        /// m_sAudioRoot is built from the unstripped source and ends with exactly one backslash
        /// unless it is empty, which makes the later prefix comparison in lnk mode line up. The
        /// recursion then starts at level 0 with the full 0..1 progress range.
        /// </summary>
        public Library DoScan(Library library, String sSourcePath, String sRootPath)
        {
            MooseOptions.AddToLog("DoScan: '" + sSourcePath + "', '" + sRootPath + "'");

            // remove the trailing "\" (if any)
            String sNewSourcePath = sSourcePath;
            if (!string.IsNullOrEmpty(sSourcePath) && sSourcePath[sSourcePath.Length-1] == '\\')
                sNewSourcePath = sSourcePath.Substring(0, sSourcePath.Length-1);

            String sNewRootPath = sRootPath;
            if (!string.IsNullOrEmpty(sRootPath) && sRootPath[sRootPath.Length-1] == '\\')
                sNewRootPath = sRootPath.Substring(0, sRootPath.Length-1);

            m_frmProgress.SetProgressTotalValue(0);

            m_sAudioRoot = sSourcePath;
            if (!string.IsNullOrEmpty(m_sAudioRoot) && m_sAudioRoot[m_sAudioRoot.Length - 1] != '\\')
                m_sAudioRoot += "\\";

            return DoScan(library, sNewSourcePath, sNewRootPath, 0, 0, 1);
        }

        /// <summary>
        /// Returns false for null input or an empty extension.
        /// </summary>
        private bool IsAudioFile (FileInfo dfile)
        {
            if (dfile == null)
                return false;
            String sExtension = dfile.Extension;
            if (string.IsNullOrEmpty (sExtension))
                return false;

            // Exact lower-case matches for the common extensions skip the regex. Other spellings
            // such as ".MP3" fall through to the regex, which ignores case.
            if (sExtension==".mp3" || sExtension==".flac")
                return true;
            if (sExtension==".jpg")
                return false;

            return (System.Text.RegularExpressions.Regex.IsMatch (sExtension, "^\\.(mp3|flac|flc|mp2|ogg|mp4|m4a|m4b|mov|ape|shn|wav|wave|wma|mp+|mp\\+|mpc|mus|aif|aiff)$", System.Text.RegularExpressions.RegexOptions.IgnoreCase));
        }

        /// <summary>
        /// Scans one folder and returns the same library it was given, including on error or
        /// cancel. progStart..progTarget is this call's share of the overall bar, and nLevel is 0
        /// for the top folder.
        /// </summary>
        public Library DoScan(Library library, String sSourcePath, String sRootPath, int nLevel, double progStart, double progTarget)
        {
            try
            {
                // Bad input is reported to the user and not thrown, so a caller always gets the
                // library back.
                if (sSourcePath == null || sRootPath == null ||
                    sSourcePath == "" || sRootPath == "")
                {
                    MessageBox.Show("Problem scanning - empty source or root", "Folder Scanning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return library;
                }

                MooseOptions.AddToLog("");
                MooseOptions.AddToLog("Folder: " + sSourcePath);

                // A hidden progress form means the user cancelled, so the scan stops before
                // touching the disk.
                if (m_frmProgress.Visible != true)
                {
                    MessageBox.Show("Cancelled", "Folder Scanning",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return library;
                }

                // The absolute path with a trailing backslash is the base for child folder paths
                // and for each .lnk file's path.
                String sAbsPath = Path.GetFullPath(sSourcePath);
                if (sAbsPath[sAbsPath.Length-1] != '\\')
                    sAbsPath += "\\";

                StartXMLFile(library);

                DirectoryInfo dParent = new DirectoryInfo(sSourcePath);

                if (dParent.Exists != true)
                {
                    Console.WriteLine("The directory '{0}' does not exist - set the files directory in the Preferences dialog\n",
                          sSourcePath);
                    MessageBox.Show("The folder '" + sSourcePath + "' does not exist - set the files folder in the Preferences dialog\n");
                    return library;
                }

                // enumerate directories
                DirectoryInfo[] artistDirs = dParent.GetDirectories();
                MooseOptions.AddToLog("Directories (level " + nLevel + "): " + artistDirs.Length);
                m_nTotalDirectories += artistDirs.Length;
                int nTotal = artistDirs.Length;

                int nShortcuts = 0;
                // Shortcuts are only counted at the top level, so only there do they get their own
                // share of the progress range.
                if (nLevel == 0)
                {
                    FileInfo[] files1 = dParent.GetFiles();
                    foreach (FileInfo file in files1)
                    {
                        if (file.Extension.ToLower() == ".lnk")
                            nShortcuts++;
                    }
                }

                int nProgress = 0;
                // With 3 subfolders and 1 shortcut over 0..1, each gets 0.25, and the second
                // subfolder scans within 0.25..0.5.
                double progPer = (progTarget - progStart) / (artistDirs.Length + nShortcuts);

                double subProgStart = progStart;
                foreach (DirectoryInfo dir in artistDirs)
                {
                    m_nTotalDirectoriesScanned += 1;
                    // The post-increment reports how many children finished before this one.
                    UpdateProgress(nLevel, artistDirs.Length + nShortcuts, nProgress++);

                    // A ".lnk" in the root path means this folder was reached through a shortcut.
                    // In that case the child's root path grows by the folder name, so the logical
                    // path through the shortcut is kept for naming later.
                    if (sRootPath.LastIndexOf(".lnk") > 0)
                    {
                        DoScan (library, sAbsPath + dir.Name, sRootPath + "\\" + dir.Name, nLevel + 1, subProgStart, subProgStart + progPer);
                    }
                    else
                    {
                        // avoid the directories "." and "..", which are listed first and have no date
                        if (dir.Name != "." && dir.Name != "..")
                        {
                            DoScan(library, sAbsPath + dir.Name, sRootPath, nLevel + 1, subProgStart, subProgStart + progPer);
                        }
                    }
                    // The slice advances whether or not the child found anything, which keeps the
                    // overall bar monotonic.
                    subProgStart += progPer;
                    m_frmProgress.SetProgressTotalValue(subProgStart);

                    if (m_frmProgress.Visible != true)
                        return library;
                }

                // Files are examined after all subfolders, so an album folder's own tracks are
                // added after any nested content.
                bool bMusicFile = false;
                FileInfo[] files = dParent.GetFiles();
                foreach (FileInfo file in files)
                {
                    MooseOptions.AddToLog(" File: " + file);

                    if (IsAudioFile(file))
                    {
                        //  found a music track, so this parent directory must contain an album
                        bMusicFile = true;
                    }
                    else if (file.Extension.ToLower() == ".lnk")
                    {
                        // shortcut (Windows)
                        if (nLevel == 0)
                            UpdateProgress(nLevel, nTotal + nShortcuts, nProgress++);

                        string sTheRealTarget = "";
                        // For a UNC root, the static translator is asked for a target by the
                        // shortcut's file name first; shortcut.Path is the fallback.
                        if (sRootPath.Substring(0, 2) == "\\\\")
                        {
                            sTheRealTarget = m_LinkTranslator.TranslateNetworkShortcut(file.Name);
                        }

                        // Resolves the .lnk on disk; shortcut.Path is its target.
                        ShellShortcut shortcut = new ShellShortcut (sAbsPath + file.Name);
                        MooseOptions.AddToLog("  shortcut: (" + sAbsPath + file.Name + ") translates to (" + shortcut.Path + ")");

                        // store translation for analysing playlists
                        String filenameToTranslate1 = shortcut.Path;

                        if (sTheRealTarget == "")
                            sTheRealTarget = shortcut.Path;

                        if (filenameToTranslate1 != "")
                            library.LinkTranslator.Add(file.Name, filenameToTranslate1);

                        // assuming the link code is working correctly (absolute path)
                        if (sTheRealTarget != "")
                        {
                            string fromPath = file.Name;
                            // The key is the full path of the .lnk when the current folder lies
                            // under the root path, otherwise just the file name. Either way it
                            // ends in ".lnk".
                            if (sAbsPath.StartsWith (sRootPath))
                            {
                                fromPath = sAbsPath;
                                if (fromPath [fromPath.Length - 1] != '\\')
                                    fromPath += "\\";
                                fromPath += file.Name;
                            }

                            library.LinkTranslator.Add(fromPath, filenameToTranslate1);

                            // Passing fromPath as the root path puts every folder under the target
                            // into lnk mode, because their root paths now contain ".lnk".
                            DoScan (library, sTheRealTarget, fromPath, nLevel + 1, subProgStart, subProgStart + progPer);
                        }
                        // Runs even when no target was found, so the shortcut's progress slice is
                        // still used up.
                        subProgStart += progPer;
                        m_frmProgress.SetProgressTotalValue(subProgStart);
                    }
                }

                // if we have found something, then we are in a music leaf node,
                // so output a single body
                if (bMusicFile)
                {
                    if (dParent.Parent != null)
                        MooseOptions.AddToLog("  artist: " + dParent.Parent.Name);
                    String sArtistName = "";
                    if (dParent.Parent != null)
                        sArtistName = dParent.Parent.Name;

                    String sAlbumName = dParent.Name;

                    if (files.Length > 0)
                    {
                        // avoid strings of null characters being written
                        String sDirectory = "";
                        // The grandparent's full path becomes the artist's parent directory; below
                        // it is made relative to the root.
                        if (dParent.Parent != null &&
                            dParent.Parent.Parent != null &&
                            dParent.Parent.Parent.FullName != null)
                            sDirectory = dParent.Parent.Parent.FullName;

                        if (sRootPath.LastIndexOf (".lnk") > 0)
                        {
                            sDirectory = "";
                            // Example: root path "C:\Music\Rock.lnk\Band\Album" splits into 5
                            // parts. Parts 0..2 give "C:\Music\Rock.lnk", and with m_sAudioRoot
                            // "C:\Music\" the directory becomes "Rock.lnk".
                            string[] sComponents = sRootPath.Split (new Char[] {'\\'});
                            if (sComponents.GetLength(0) > 1)
                            {
                                for (int sco = 0; sco <= sComponents.GetLength(0) - 3; sco++)
                                {
                                    if (sco != 0)
                                        sDirectory += "\\";
                                    sDirectory += sComponents [sco];
                                }
    
                                // wrong if moving direction up the tree level
                                if (sComponents[sComponents.GetLength(0)-2].LastIndexOf(".lnk") > 0)
                                    sArtistName = sComponents[sComponents.GetLength(0)-2];
                                // When the shortcut points straight at an album folder, the last
                                // part is the .lnk name, and that name is used as the album name.
                                if (sComponents[sComponents.GetLength(0)-1].LastIndexOf(".lnk") > 0)
                                    sAlbumName = sComponents[sComponents.GetLength(0)-1];

                                String sD = sDirectory;
                                if (sD[sD.Length - 1] != '\\')
                                    sD += "\\";

                                // Makes the directory relative to the audio root when it starts
                                // with it; when it equals the root, the directory becomes empty.
                                if (sD.IndexOf(m_sAudioRoot) == 0)
                                {
                                    if (sD.Length == m_sAudioRoot.Length)
                                        sDirectory = "";
                                    else
                                        sDirectory = sDirectory.Substring (m_sAudioRoot.Length);
                                }
                                MooseOptions.AddToLog("  sDirectory: " + sDirectory);
                            }
                            else
                                sDirectory = sRootPath;
                        }
                        else
                        {
                            // Drops the root and one separator. With root "C:\Music" and
                            // grandparent "C:\Music\Rock", the result is "Rock"; a grandparent
                            // equal to the root gives "".
                            if (sDirectory.Length > sRootPath.Length + 1)
                                sDirectory = sDirectory.Substring(sRootPath.Length + 1);
                            else
                                sDirectory = "";
                        }

                        // check if artist already exists
                        Library.Artist alArtist = null;
                        // if parent.parent.dirs.length>1 then
                        if (dParent.Parent != null &&
                            dParent.Parent.GetDirectories().GetLength(0) > 1)
                        {
                            // Matches by name and parent directory, ignoring case; if several
                            // match, the last one wins. This search only runs when the artist
                            // folder has more than one subfolder, so an artist with a single album
                            // folder is always passed to AddArtist.
                            foreach (Library.Artist artist in library.ListArtists)
                            {
                                if (artist.Name.ToLower().CompareTo(sArtistName.ToLower()) == 0
                                    && artist.ParentDir.ToLower().CompareTo(sDirectory.ToLower()) == 0)
                                {
                                    alArtist = artist;
                                }
                            }
                        }

                        // The artist's date is the artist folder's write time, or the album
                        // folder's when there is no parent.
                        if (alArtist == null)
                        {
                            if (dParent.Parent == null)
                                alArtist = library.AddArtist (sArtistName, sDirectory, dParent.LastWriteTime);    
                            else
                                alArtist = library.AddArtist (sArtistName, sDirectory, dParent.Parent.LastWriteTime);    
                        }

                        // "mp3" is only a starting value. Each audio file overwrites ContentType,
                        // so the album ends with the extension of the last audio file in GetFiles
                        // order; for example, "Track.FLAC" gives "flac".
                        Library.Album alAlbum = library.AddAlbum (alArtist, sAlbumName, dParent.LastWriteTime, "mp3");

                        foreach (FileInfo file in files)
                        {
                            MooseOptions.AddToLog("  file: " + file.Name);

                            String sExtension = file.Extension;
                            if (sExtension != null && sExtension.Length > 0)
                            {
                                if (sExtension.Length > 0 && IsAudioFile (file))
                                {
                                    sExtension = file.Extension.Substring (1).ToLower ();
                                    library.AddSong (alAlbum, file.Name, file.LastWriteTime);
                                    alAlbum.ContentType = sExtension;
                                }
                                else if (file.Name != null)
                                    MooseOptions.AddToLog("  not adding file: '" + file.Name + "' as not known audio format");

                            }
                            else
                                MooseOptions.AddToLog("  (invalid extension, not adding)");
                        }
                    }
                }

                return library;
            }
            catch (Exception e)
            {
                // Each recursive call has its own catch. A failing subfolder ends only its own
                // call, and the parent goes on with the next entry, keeping whatever was added so
                // far.
                MooseOptions.AddToLog ("EXCEPTION: DoScan (" + sSourcePath + ", " + sRootPath + ", " + nLevel + "): " + e.Message);
                MessageBox.Show("Problem scanning: " + e.Message , "Folder Scanning", 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);    
                return library;
            }
        }

        /// <summary>
        /// Adds one artist with DateTime.MinValue as its date, and one album per given folder that
        /// contains at least one file. Every file is added as a song with no audio-format check,
        /// and such albums get ContentType "M". Subfolders of the album folders are not searched.
        /// </summary>
        public static void ScanArtist(Library library, DirectoryInfo[] dArtist, String sName, String sParentDirName)
        {
            Library.Artist alArtist = library.AddArtist (sName, sParentDirName, DateTime.MinValue);

            foreach (DirectoryInfo aldir in dArtist)
            {
                MooseOptions.AddToLog("   album: " + aldir.Name);

                FileInfo[] fTrack = aldir.GetFiles();
                if (fTrack.Length > 0)
                {
                    Library.Album alAlbum = library.AddAlbum (alArtist, aldir.Name, aldir.LastWriteTime, "");

                    foreach (FileInfo file in fTrack)
                    {
                        MooseOptions.AddToLog("   song: " + file.Name);

                        library.AddSong(alAlbum, file.Name, file.LastWriteTime);
                    }
                    alAlbum.ContentType = "M";
                }
            }
        }

        /// <summary>
        /// Returns the size of the given directory, in bytes
        /// </summary>
        /// <param name="d"></param>
        /// <returns></returns>
        public static long DirSize(DirectoryInfo d) 
        {
            // Recurses through every subfolder and does no error handling, so any exception from
            // GetFiles or GetDirectories propagates to the caller.
            long Size = 0;

            // Add file sizes.
            FileInfo[] fis = d.GetFiles();
            foreach (FileInfo fi in fis) 
            {
                Size += fi.Length;
            }

            // Add subdirectory sizes.
            DirectoryInfo[] dis = d.GetDirectories();
            foreach (DirectoryInfo di in dis) 
            {
                Size += DirSize(di);   
            }
            return(Size);  
        }

        public static void StartXMLFile(Library library)
        {
        }

        public static void FinishXMLFile(Library library)
        {
        }

        public static void StartArtist(Library library, String sArtist)
        {
            RemoveIllegalCharacters(sArtist);
        }

        public static void FinishArtist(Library library, String sArtist)
        {
        }

        public static void StartAlbum(Library library, String sAlbum)
        {
            RemoveIllegalCharacters(sAlbum);
        }

        public static void FinishAlbum(Library library, String sAlbum)
        {
        }

        public static void AddSong(Library library, String sSong)
        {
            RemoveIllegalCharacters(sSong);

        }

        public static void RemoveIllegalCharacters(String sInput)
        {
        }

        /// <summary>
        /// Set by the public DoScan and ending with a backslash; lnk mode strips it from directory
        /// paths.
        /// </summary>
        private String m_sAudioRoot = "";

        /// <summary>
        /// Static totals that accumulate across every DoScan call until Initialise resets them.
        /// </summary>
        private static int m_nTotalDirectories = 0;
        private static int m_nTotalDirectoriesScanned = 0;

        /// <summary>
        /// Shared by the static UpdateProgress, and also serves as the cancel signal through its
        /// Visible property.
        /// </summary>
        private static ProgressForm m_frmProgress = null;
        /// <summary>
        /// One translator shared by all instances, used only for shortcuts found under a UNC root
        /// path.
        /// </summary>
        private static LinkTranslator m_LinkTranslator = new LinkTranslator (true);

    }
}

/*
 * Holds the music library in memory as a tree of artists, albums and songs, plus flat lists of
 * genres and server playlists, and keeps it between runs by binary-serializing the whole Library
 * object to one file. Scanners build the tree through the AddArtist, AddAlbum and AddSong
 * overloads. The folder-scan overloads set names and dates, and the database-scan overloads reuse
 * or mirror them and then fill ids, years, URLs, ratings and genre ids. Each album and song gets a
 * back reference to its parent when it is added, so the tree can be walked both ways. Lookups walk
 * the lists in order, and Artist.FindAlbum(int) first checks the static LastAlbum cache. Load
 * reads the file in chunks with progress reports and rejects any stored object whose format number
 * differs from MOO_FORMAT.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Moose
{
    /// <summary>
    /// The music library: Library -> Artist -> Album -> Song, the genres as an id -> name table
    /// and the server playlists. It is kept between runs in the .moo file (the whole object, serialized).
    /// </summary>
    [Serializable]
    public class Library
    {
        // bump when the layout of the stored classes changes: older .moo files are then rejected
        private const int MOO_FORMAT = 1;

        /// <summary>
        /// Records which kind of scan filled the library; it is stored with the library and printed
        /// by Dump.
        /// </summary>
        public enum ScanMethod { Folders, SQLite, MySQL };

        /// <summary>
        /// Set from the constant when a Library is constructed, so a saved file carries the format
        /// number of the build that wrote it. Deserialization restores the stored value instead of
        /// running this initializer, which is what lets Load compare it against the current
        /// constant.
        /// </summary>
        private int m_nFormat = MOO_FORMAT;
        private ScanMethod m_eScanningMethod = ScanMethod.Folders;
        /// <summary>
        /// Starts at the Unix epoch, so any real rescan time compares as later.
        /// </summary>
        private DateTime m_dtDBLastRescan = new DateTime(1970, 01, 01);
        private List<Artist> m_lstArtists = new List<Artist>();
        private List<Genre> m_lstGenres = new List<Genre>();
        private List<SSPlaylist> m_lstPlaylists = new List<SSPlaylist>();
        private LinkTranslator m_LinkTranslator = new LinkTranslator();

        /// <summary>
        /// Static, so it is shared by every Library instance, and it is not written to the .moo
        /// file because serialization stores instance fields only.
        /// </summary>
        private static Artist m_LastArtist;

        public Library()
        {
        }

        public ScanMethod ScanningMethod
        {
            get { return m_eScanningMethod; }
            set { m_eScanningMethod = value; }
        }

        public DateTime DBLastRescan
        {
            get { return m_dtDBLastRescan; }
            set { m_dtDBLastRescan = value; }
        }

        public List<Artist> ListArtists
        {
            get { return m_lstArtists; }
        }

        public List<Genre> ListGenres
        {
            get { return m_lstGenres; }
        }

        public List<SSPlaylist> ListPlaylists
        {
            get { return m_lstPlaylists; }
        }

        public LinkTranslator LinkTranslator
        {
            get { return m_LinkTranslator; }
        }

        public static Artist LastArtist
        {
            get { return m_LastArtist; }
            set { m_LastArtist = value; }
        }

        /// <summary>
        /// Linear search with case-sensitive ordinal equality; the first match wins if names
        /// repeat, and null means no artist has that exact name.
        /// </summary>
        public Artist FindArtist(string sName)
        {
            foreach (Artist artist in m_lstArtists)
            {
                if (artist.Name == sName)
                    return artist;
            }
            return null;
        }

        // folder scan: the artist's folder and the folder above it
        public Artist AddArtist(string sName, string sParentDir, DateTime dtLastWritten)
        {
            // No check for an existing name is made here: adding the same name twice gives two
            // artists, and FindArtist then returns the earlier one. Callers that want one artist
            // per name must look it up first.
            Artist artist = new Artist();
            artist.Name = sName;
            // A null parent folder is stored as "", so ParentDir is never null after this
            // overload.
            artist.ParentDir = sParentDir ?? "";
            artist.DateLastWritten = dtLastWritten;
            m_lstArtists.Add(artist);
            return artist;
        }

        // database scan
        public Artist AddArtist(string sName, string sMBID, DateTime dtAdded, int nDBID, string sNameSort)
        {
            // ParentDir keeps its "" default on this path; NameSort and the server id are filled
            // instead.
            Artist artist = new Artist();
            artist.Name = sName;
            artist.DateLastWritten = dtAdded;
            artist.ID = nDBID;
            artist.NameSort = sNameSort;
            m_lstArtists.Add(artist);
            return artist;
        }

        // folder scan
        public Album AddAlbum(Artist artist, string sName, DateTime dtLastWritten, string sContentType)
        {
            // Sets the album's back reference before appending it, so every album reached through
            // ListAlbums knows its artist. Duplicate names are not checked.
            Album album = new Album();
            album.Name = sName;
            album.DateLastWritten = dtLastWritten;
            album.ContentType = sContentType;
            album.Artist = artist;
            artist.ListAlbums.Add(album);
            return album;
        }

        // database scan
        public Album AddAlbum(Artist artist, string sTitle, DateTime dtAdded, string sContentType, int nYear, int nDBID, string sArtworkID, int nDisc)
        {
            // Delegates to the folder-scan overload so linking into the artist happens in one
            // place, then adds the database-only fields.
            Album album = AddAlbum(artist, sTitle, dtAdded, sContentType);
            album.Year = nYear;
            album.ID = nDBID;
            album.AlbumArtworkID = sArtworkID;
            album.Disc = nDisc;
            return album;
        }

        // folder scan: the song is the file
        public Song AddSong(Album album, string sFileName, DateTime dtLastWritten)
        {
            // The file name becomes the song's Name and the song is linked both ways with its
            // album.
            Song song = new Song();
            song.Name = sFileName;
            song.Album = album;
            album.ListSongs.Add(song);
            return song;
        }

        // database scan
        public Song AddSong(Album album, string sTitle, DateTime dtAdded, int nTrackNum, bool bLossless, string sURL, int nTrackID, int nRating, List<int> lstGenres, int nDisc, string sTrackArtist, float fSecs)
        {
            // Goes through the folder-scan overload, so here the track title ends up in Name.
            Song song = AddSong(album, sTitle, dtAdded);
            song.TrackNumber = nTrackNum;
            song.URL = sURL;
            song.ID = nTrackID;
            song.Rating = nRating;
            // A null genre list leaves Genres empty instead of throwing; AddRange copies the ids
            // into the song's own list.
            if (lstGenres != null)
                song.Genres.AddRange(lstGenres);
            song.Disc = nDisc;
            song.TrackArtist = sTrackArtist;
            song.Secs = fSecs;
            return song;
        }

        public void AddGenre(string sName, int nID)
        {
            // No duplicate check: if two genres share an id, GetGenre returns the one added first.
            m_lstGenres.Add(new Genre(sName, nID));
        }

        public void AddPlaylist(string sName, string sURL, int nID, DateTime dtTimestamp)
        {
            SSPlaylist playlist = new SSPlaylist(sName, nID);
            playlist.URL = sURL;
            m_lstPlaylists.Add(playlist);
        }

        /// <summary>
        /// The name of a genre id; "" when unknown (never null).
        /// bSimplify keeps only the first part of compound genres ("Rock/Pop", "Rock; Indie" -> "Rock").
        /// </summary>
        public string GetGenre(int nID, bool bSimplify)
        {
            // Starts empty so an unknown id falls through to "" and the simplify step still has a
            // non-null string to work on.
            string sGenre = "";
            foreach (Genre genre in m_lstGenres)
            {
                if (genre.ID == nID)
                {
                    sGenre = genre.Name ?? "";
                    break;
                }
            }

            if (bSimplify)
            {
                // Cuts at the first separator found. Example: " indie; rock" finds ';' at 6, keeps
                // " indie", trims to "indie", then capitalises to "Indie". The test is n > 0, so a
                // separator at index 0 keeps the whole string: "/Rock" stays "/Rock".
                int n = sGenre.IndexOfAny(new char[] { '/', ';', ',', '\\' });
                if (n > 0)
                    sGenre = sGenre.Substring(0, n);
                sGenre = sGenre.Trim();
                // Guards Substring(0, 1), which would throw on the empty string returned for an
                // unknown id or a name made only of spaces.
                if (sGenre.Length > 0)
                    sGenre = sGenre.Substring(0, 1).ToUpper() + sGenre.Substring(1);
            }
            return sGenre;
        }

        public void Dump()
        {
            // Counts albums and songs by walking the whole tree, then writes a single summary line
            // to the log.
            int nAlbums = 0;
            int nSongs = 0;
            foreach (Artist artist in m_lstArtists)
            {
                nAlbums += artist.ListAlbums.Count;
                foreach (Album album in artist.ListAlbums)
                    nSongs += album.ListSongs.Count;
            }
            MooseOptions.AddToLog("Library: " + m_eScanningMethod + " scan, " + m_lstArtists.Count + " artists, " + nAlbums + " albums, "
                + nSongs + " songs, " + m_lstGenres.Count + " genres, " + m_lstPlaylists.Count + " playlists, last rescan " + m_dtDBLastRescan);
        }

        /// <summary>
        /// Reads a .moo file. Returns null when the file is missing, unreadable or of an old format.
        /// </summary>
        public Library Load(string sPath, ProgressChangedEventHandler callback)
        {
            try
            {
                // A missing file is not an error here; it returns null without logging, the same
                // as other failures.
                if (!File.Exists(sPath))
                    return null;

                byte[] data;
                using (FileStream fs = new FileStream(sPath, FileMode.Open, FileAccess.Read))
                {
                    // The whole file is read into one byte array before any deserialization
                    // starts.
                    int nLength = (int)fs.Length;
                    data = new byte[nLength];
                    int nRead = 0;
                    int nLastPercent = -1;
                    while (nRead < nLength)
                    {
                        // Reads at most 64 KiB per call so that progress can be reported between
                        // chunks. A zero read before the expected length means the file ended
                        // early, and the load gives up with null.
                        int n = fs.Read(data, nRead, Math.Min(65536, nLength - nRead));
                        if (n <= 0)
                            return null;
                        nRead += n;
                        // The 100L makes the product long, so nRead * 100 cannot overflow int on
                        // large files. Example: 300,000 of 1,000,000 bytes read gives 30.
                        int nPercent = (int)(nRead * 100L / nLength);
                        // Fires only when the whole percentage changes, so there are at most 101
                        // calls for values 0 to 100. The sender is the Library that Load was
                        // called on, not the one being loaded, which is returned as a new object
                        // and leaves the receiver unchanged.
                        if (callback != null && nPercent != nLastPercent)
                            callback(this, new ProgressChangedEventArgs(nPercent, sPath));
                        nLastPercent = nPercent;
                    }
                }

                // "as" turns a file whose root object is some other type into null instead of an
                // exception.
                Library lib = new BinaryFormatter().Deserialize(new MemoryStream(data)) as Library;
                // Both a wrong root type and a different format number end in the same logged
                // message and a null result.
                if (lib == null || lib.m_nFormat != MOO_FORMAT)
                {
                    MooseOptions.AddToLog("Load: '" + sPath + "' is not a current .moo file");
                    return null;
                }
                return lib;
            }
            catch (Exception e)
            {
                // Every failure, whether I/O or deserialization, is logged and turned into null,
                // so callers only need a null check.
                MooseOptions.AddToLog("EXCEPTION: Library.Load '" + sPath + "': " + e.Message);
                return null;
            }
        }

        public bool Save(string sPath)
        {
            try
            {
                // FileMode.Create replaces any existing file. The single Serialize call writes
                // everything reachable from this Library: every artist, album, song, genre and
                // playlist, plus the link translator.
                using (FileStream fs = new FileStream(sPath, FileMode.Create, FileAccess.Write))
                {
                    new BinaryFormatter().Serialize(fs, this);
                }
                return true;
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: Library.Save '" + sPath + "': " + e.Message);
                return false;
            }
        }

        //
        // The entries
        //

        [Serializable]
        public class BaseEntry
        {
            /// <summary>
            /// Name starts as "" and ID as 0. Subclasses set these through the properties in their
            /// constructors.
            /// </summary>
            private string m_sName = "";
            private int m_nID;

            public string Name
            {
                get { return m_sName; }
                set { m_sName = value; }
            }

            public int ID
            {
                get { return m_nID; }
                set { m_nID = value; }
            }

            /// <summary>
            /// Returns the bare name, so anything that displays entries through ToString shows the
            /// name.
            /// </summary>
            public override string ToString()
            {
                return m_sName;
            }
        }

        [Serializable]
        public class Artist : BaseEntry, IEnumerable
        {
            private string m_sNameSort = "";
            private string m_sParentDir = "";
            private DateTime m_dtLastWritten;
            private List<Album> m_lstAlbums = new List<Album>();

            /// <summary>
            /// Static, so one cached album is shared by all artists. FindAlbum(int) only reads it
            /// and callers set it. It is not serialized.
            /// </summary>
            private static Album m_LastAlbum;

            public Artist()
            {
            }

            public string NameSort
            {
                get { return m_sNameSort; }
                set { m_sNameSort = value; }
            }

            public string ParentDir
            {
                get { return m_sParentDir; }
                set { m_sParentDir = value; }
            }

            public DateTime DateLastWritten
            {
                get { return m_dtLastWritten; }
                set { m_dtLastWritten = value; }
            }

            public List<Album> ListAlbums
            {
                get { return m_lstAlbums; }
            }

            public static Album LastAlbum
            {
                get { return m_LastAlbum; }
                set { m_LastAlbum = value; }
            }

            /// <summary>
            /// Lets foreach over an Artist walk its albums directly.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return m_lstAlbums.GetEnumerator();
            }

            // by name; an album of the same type ("mp3", "flc", or "M"/"F") is preferred
            public Album FindAlbum(string sName, string sType)
            {
                // Names compare case-insensitively. The first name match is kept as a fallback and
                // returned if no match also has the wanted type. Example: albums "Blue" (mp3) then
                // "blue" (flac). FindAlbum("BLUE", "flc") returns the second; FindAlbum("Blue",
                // "ogg") returns the first.
                Album found = null;
                foreach (Album album in m_lstAlbums)
                {
                    if (string.Compare(album.Name, sName, true) == 0)
                    {
                        if (found == null)
                            found = album;
                        if (album.IsOfType(sType))
                            return album;
                    }
                }
                return found;
            }

            // by the server's database id
            public Album FindAlbum(int nDBID)
            {
                // The cached album is used only if it also belongs to this artist, so an album of
                // another artist with the same id is never returned from here.
                if (m_LastAlbum != null && m_LastAlbum.ID == nDBID && m_LastAlbum.Artist == this)
                    return m_LastAlbum;

                // Falls back to a linear scan; the first album with the id wins and null means
                // none.
                foreach (Album album in m_lstAlbums)
                {
                    if (album.ID == nDBID)
                        return album;
                }
                return null;
            }

            public List<int> GetGenres()
            {
                // Union of all album genre ids, in the order first seen, with no duplicates.
                List<int> lstGenres = new List<int>();
                foreach (Album album in m_lstAlbums)
                {
                    foreach (int nGenre in album.GetGenres())
                    {
                        if (!lstGenres.Contains(nGenre))
                            lstGenres.Add(nGenre);
                    }
                }
                return lstGenres;
            }
        }

        [Serializable]
        public class Album : BaseEntry, IEnumerable
        {
            /// <summary>
            /// Set by Library.AddAlbum; it is what FindAlbum(int) compares against to validate the
            /// cache.
            /// </summary>
            private Artist m_Artist;
            private List<Song> m_lstSongs = new List<Song>();
            private int m_nYear;
            private int m_nDisc;
            private string m_sContentType = "";
            private DateTime m_dtLastWritten;
            private string m_sAlbumArtworkID = "";
            /// <summary>
            /// Color.Empty marks "not yet known", as distinct from any real colour including black.
            /// </summary>
            private Color m_colAlbumArtwork = Color.Empty;

            public Album()
            {
            }

            public Artist Artist
            {
                get { return m_Artist; }
                set { m_Artist = value; }
            }

            public List<Song> ListSongs
            {
                get { return m_lstSongs; }
            }

            public int Year
            {
                get { return m_nYear; }
                set { m_nYear = value; }
            }

            public int Disc
            {
                get { return m_nDisc; }
                set { m_nDisc = value; }
            }

            public string ContentType
            {
                get { return m_sContentType; }
                set { m_sContentType = value; }
            }

            public DateTime DateLastWritten
            {
                get { return m_dtLastWritten; }
                set { m_dtLastWritten = value; }
            }

            public string AlbumArtworkID
            {
                get { return m_sAlbumArtworkID; }
                set { m_sAlbumArtworkID = value; }
            }

            public bool HasArtwork
            {
                // Both an empty id and the id "0" count as no artwork.
                get { return !string.IsNullOrEmpty(m_sAlbumArtworkID) && m_sAlbumArtworkID != "0"; }
            }

            // Empty until the cover's colour is known
            public Color AlbumArtworkColour
            {
                get { return m_colAlbumArtwork; }
                set { m_colAlbumArtwork = value; }
            }

            public IEnumerator GetEnumerator()
            {
                return m_lstSongs.GetEnumerator();
            }

            internal bool IsOfType(string sType)
            {
                // An empty type on either side never matches, so FindAlbum then falls back to its
                // first name match.
                if (string.IsNullOrEmpty(sType) || string.IsNullOrEmpty(m_sContentType))
                    return false;
                // Compared lower-cased, so "MP3" and "mp3" match through the plain equality below.
                string a = m_sContentType.ToLower();
                string b = sType.ToLower();
                if (a == b)
                    return true;
                // Groups aliases. "f", "flc" and "flac" are one lossless group, and "m" and "mp3"
                // are another. Example: "FLAC" against "f" is true, "flac" against "mp3" is false,
                // and "ogg" against "mp3" is false.
                bool bLosslessA = (a == "f" || a == "flc" || a == "flac");
                bool bLosslessB = (b == "f" || b == "flc" || b == "flac");
                // If either side is lossless, the answer is decided here and the mp3 test below is
                // not reached.
                if (bLosslessA || bLosslessB)
                    return bLosslessA && bLosslessB;
                return (a == "m" || a == "mp3") && (b == "m" || b == "mp3");
            }

            // the genre ids of the songs
            public List<int> GetGenres()
            {
                // Union of the songs' genre ids, in the order first seen; Artist.GetGenres builds
                // on this.
                List<int> lstGenres = new List<int>();
                foreach (Song song in m_lstSongs)
                {
                    foreach (int nGenre in song.Genres)
                    {
                        if (!lstGenres.Contains(nGenre))
                            lstGenres.Add(nGenre);
                    }
                }
                return lstGenres;
            }

            // the genre id most of the songs have; -1 when there is none
            public int GetMainGenreID()
            {
                // Counts each genre id across all songs. The best is replaced only when a count
                // becomes strictly greater, so a tie goes to the genre that reached that count
                // first. Example: songs with genres [1], [2] and [2, 1]. Genre 1 leads at 1, genre
                // 2 then reaches 2 and takes over, and genre 1's second hit only ties, so the
                // result is 2.
                Dictionary<int, int> dictCount = new Dictionary<int, int>();
                int nBest = -1;
                int nBestCount = 0;
                foreach (Song song in m_lstSongs)
                {
                    foreach (int nGenre in song.Genres)
                    {
                        int n;
                        dictCount.TryGetValue(nGenre, out n);
                        dictCount[nGenre] = ++n;
                        if (n > nBestCount)
                        {
                            nBestCount = n;
                            nBest = nGenre;
                        }
                    }
                }
                return nBest;
            }

            // the album's folder, from the URL of one of its songs
            public string GuessURL()
            {
                // Uses the first song whose URL has a slash or backslash after index 0 and returns
                // everything before the last one. Example: "music/Artist/Album/01.flac" gives
                // "music/Artist/Album". Songs with no such separator are skipped, and "" means
                // none qualified.
                foreach (Song song in m_lstSongs)
                {
                    if (!string.IsNullOrEmpty(song.URL))
                    {
                        int n = song.URL.LastIndexOfAny(new char[] { '/', '\\' });
                        if (n > 0)
                            return song.URL.Substring(0, n);
                    }
                }
                return "";
            }
        }

        [Serializable]
        public class Song : BaseEntry
        {
            /// <summary>
            /// Set by Library.AddSong, which also appends the song to this album's list.
            /// </summary>
            private Album m_Album;
            private string m_sTrackArtist = "";
            private int m_nTrackNumber;
            private int m_nDisc;
            private float m_fSecs;
            private int m_nRating = -1;
            private List<int> m_lstGenres = new List<int>();
            private string m_sURL = "";

            public Song()
            {
            }

            public Album Album
            {
                get { return m_Album; }
                set { m_Album = value; }
            }

            public string TrackArtist
            {
                get { return m_sTrackArtist; }
                set { m_sTrackArtist = value; }
            }

            public int TrackNumber
            {
                get { return m_nTrackNumber; }
                set { m_nTrackNumber = value; }
            }

            public int Disc
            {
                get { return m_nDisc; }
                set { m_nDisc = value; }
            }

            public float Secs
            {
                get { return m_fSecs; }
                set { m_fSecs = value; }
            }

            // -1 when not rated
            public int Rating
            {
                get { return m_nRating; }
                set { m_nRating = value; }
            }

            public List<int> Genres
            {
                get { return m_lstGenres; }
            }

            public string URL
            {
                get { return m_sURL; }
                set { m_sURL = value; }
            }

            // the track number first, so that songs sort in album order
            public override string ToString()
            {
                // Pads to two digits: track 7 of "Intro" gives "07. Intro", and 123 stays "123.
                // ...". A track number of zero or less shows the name alone.
                if (m_nTrackNumber > 0)
                    return string.Format("{0:00}. {1}", m_nTrackNumber, Name);
                return Name;
            }
        }

        [Serializable]
        public class Genre : BaseEntry
        {
            /// <summary>
            /// Genres exist only with a name and an id; Library.AddGenre is the path that creates
            /// them.
            /// </summary>
            public Genre(string sName, int nID)
            {
                Name = sName;
                ID = nID;
            }
        }

        [Serializable]
        public class Favourite : BaseEntry
        {
            private string m_sTextualID = "";
            private string m_sURL = "";

            // old favourites system: numbered
            public Favourite(string sName, int nID, string sURL)
            {
                Name = sName;
                ID = nID;
                // The numeric id is also stored as its decimal text, for example 42 becomes "42",
                // so code reading TextualID works for both kinds of favourite.
                m_sTextualID = nID.ToString();
                m_sURL = sURL;
            }

            // new favourites system: hierarchical ids such as "3.1.2"
            public Favourite(string sName, string sTextualID, string sURL)
            {
                // ID keeps its default of 0 here; only TextualID identifies these favourites.
                Name = sName;
                m_sTextualID = sTextualID;
                m_sURL = sURL;
            }

            public string TextualID
            {
                get { return m_sTextualID; }
                set { m_sTextualID = value; }
            }

            public string URL
            {
                get { return m_sURL; }
                set { m_sURL = value; }
            }
        }

        [Serializable]
        public class SSPlaylist : BaseEntry
        {
            private string m_sURL = "";

            public SSPlaylist(string sName, int nID)
            {
                // The URL is set afterwards through the property, as Library.AddPlaylist does.
                Name = sName;
                ID = nID;
            }

            public string URL
            {
                get { return m_sURL; }
                set { m_sURL = value; }
            }
        }

        [Serializable]
        public class DynamicPlaylist : BaseEntry
        {
            private string m_sTextualID = "";

            public DynamicPlaylist(string sName, string sTextualID)
            {
                // ID stays 0; the textual id is what identifies the playlist.
                Name = sName;
                m_sTextualID = sTextualID;
            }

            public string TextualID
            {
                get { return m_sTextualID; }
                set { m_sTextualID = value; }
            }
        }

        [Serializable]
        public class MusicFolder : BaseEntry
        {
            public MusicFolder(string sName, int nID)
            {
                // Just a named id; it carries nothing beyond BaseEntry.
                Name = sName;
                ID = nID;
            }
        }

        [Serializable]
        public class CustomBrowse : BaseEntry
        {
            private string m_sPlayString = "";

            public CustomBrowse(string sName, int nID, string sPlayString)
            {
                // The play string is stored as given and can be changed later through PlayString.
                Name = sName;
                ID = nID;
                m_sPlayString = sPlayString;
            }

            // what follows "custombrowse <command>" to play this level
            public string PlayString
            {
                get { return m_sPlayString; }
                set { m_sPlayString = value; }
            }
        }

        // several entries dragged at once
        [Serializable]
        public class ListOfItems : BaseEntry
        {
            /// <summary>
            /// A public field holding any mix of entry kinds in the order they were added. The
            /// entry's own Name and ID stay at their defaults.
            /// </summary>
            public List<BaseEntry> m_lstItems = new List<BaseEntry>();

            public ListOfItems()
            {
            }

            public void AddItem(BaseEntry entry)
            {
                // No duplicate or null check is made; the same entry can be added more than once.
                m_lstItems.Add(entry);
            }
        }
    }
}

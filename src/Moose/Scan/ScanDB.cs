/*
 * Reads a media server's music library database, either an SQLite file or a MySQL server, and
 * fills an in-memory Library with artists, albums, songs, playlists and genres. The nested
 * sqlSchema object holds the column names and positional indices that every query is built from,
 * and SetSchemaID adjusts them to the detected schema version before any track row is read. Each
 * scan walks the tracks table on one connection while a second connection answers the per-track
 * lookups for album, contributor and genre rows. For each audio track it decides whether the album
 * is a compilation and which contributor becomes the artist, then adds artist, album and song to
 * the library. Progress goes to a shared progress form, which also acts as the cancel signal, and
 * two static helpers read only the last-rescan time without scanning.
 */
using System;
using System.Net;
using System.Text;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MySql.Data.MySqlClient;
using System.Net.Sockets;
using System.IO;
using System.Reflection;
using System.Windows.Threading;
using System.Data.SQLite;

namespace Moose
{
    #region ScanDB
    /// <summary>
    /// One instance carries the schema mapping, the artist-choice options and a small memory of the
    /// last album added, which links consecutive tracks during a scan. Initialise must be called
    /// with a progress form before DoSQLiteScan or DoMySqlScan, because both report progress
    /// through it before entering their try blocks. The schema object is changed by each scan, so
    /// it reflects the last database scanned.
    /// </summary>
    public class ScanDB
    {
        #region SqlSchema
        /// <summary>
        /// Groups one description per database table. Each nested ind* class pairs column-name
        /// strings (the s* fields), which are joined into SELECT lists, with integer positions (the
        /// i* fields) that match the order those names appear in its QueryString, so readers can
        /// fetch values by index. Reordering a QueryString getter without changing the matching i*
        /// values makes positional reads pick up the wrong column.
        /// </summary>
        public class sqlSchema
        {
            /// <summary>
            /// Receives either the raw metainformation version from an older MySQL database or 100
            /// plus the dbix_migration version. The checks are cumulative rather than exclusive:
            /// for 112 the &gt;=18, &gt;=106 and &gt;=112 blocks all run, so tracks use timestamp
            /// and content_type, the rating column is dropped and artwork becomes a text path.
            /// Nothing resets fields to their defaults, so calling it again on the same schema
            /// object never undoes an earlier change.
            /// </summary>
            public void SetSchemaID(int nSchemaVersion)
            {
                // Out-of-range versions are only logged; the matching blocks below still apply.
                // Any value from the 100-based numbering, such as 112, is above 18 and therefore
                // always logs the second warning.
                if (nSchemaVersion < 13)
                    MooseOptions.AddToLog("Schema versions before 13 not really supported properly");
                if (nSchemaVersion > 18)
                    MooseOptions.AddToLog("Schema versions after 18 not tested properly");
                // From version 18 the age, content type and artwork columns carry new names. Both
                // the positional query strings and the SQLite scan's GetOrdinal lookups read these
                // fields, so the renaming affects both scans.
                if (nSchemaVersion >= 18)
                {
                    indexTracks.sAge = "timestamp";
                    indexTracks.sContenttype = "content_type";
                    indexAlbums.sArtwork = "artwork";
                }

                // Emptying sRating makes indTracks.QueryString leave the rating column out of the
                // SELECT list. The MySQL scan tests sRating for emptiness before reading, and the
                // SQLite scan skips the read when the rating ordinal is -1. With rating gone, secs
                // moves one position to the left, which is why both scans find secs by name rather
                // than by a fixed index.
                if (nSchemaVersion >= 106)
                {
                    indexTracks.sRating = "";
                    indexTracks.iRATING = -1;
                }
                // The artwork column now holds text, so the scans read it with GetString instead
                // of converting a numeric id to its decimal string.
                if (nSchemaVersion >= 112)
                {
                    indexAlbums.ArtworkIsString = true;
                }
            }

            /// <summary>
            /// Single instance shared by every query; SetSchemaID changes its names in place.
            /// </summary>
            public indTracks indexTracks = new indTracks();
            /// <summary>
            /// Describes the tracks table. The positions iID to iRATING follow the QueryString
            /// order: id 0, url 1, title 2, album 3, tracknum 4, content type 5, age 6, audio 7,
            /// lossless 8, disc 9, rating 10. Secs and primary_artist have no index field because
            /// their position depends on whether rating is present.
            /// </summary>
            public class indTracks
            {
                public string sId = "id";
                public string sUrl = "url";
                public string sTitle = "title";
                public string sAlbum = "album";
                public string sTracknum = "tracknum";
                public string sContenttype = "ct";
                public string sAge = "age";
                public string sAudio = "audio";
                public string sLossless = "lossless";
                public string sDisc = "disc";
                public string sRating = "rating";
                /// <summary>
                /// Not part of QueryString; the MySQL scan only renames it to "fs" when a probe
                /// query on filesize fails.
                /// </summary>
                public string sFilesize = "filesize";
                public string sSecs = "secs";
                public string sPrimaryArtist = "primary_artist";

                /// <summary>
                /// Left at its default of 0 because id is always the first column of QueryString.
                /// </summary>
                public int iID;
                public int iURL = 1;
                public int iTITLE = 2;
                public int iALBUM = 3;
                public int iTRACKNUM = 4;
                public int iCONTENTTYPE = 5;
                public int iAGE = 6;
                public int iAUDIO = 7;
                public int iLOSSLESS = 8;
                public int iDISC = 9;
                public int iRATING = 10;

                /// <summary>
                /// Joins the column names with commas, appending rating, secs and primary artist
                /// only when their names are non-empty, so no stray comma appears. With defaults it
                /// returns
                /// "id,url,title,album,tracknum,ct,age,audio,lossless,disc,rating,secs,primary_artist",
                /// thirteen columns. After SetSchemaID(112) it returns
                /// "id,url,title,album,tracknum,content_type,timestamp,audio,lossless,disc,secs,primary_artist",
                /// where secs has moved from position 11 to position 10.
                /// </summary>
                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sUrl + ",";
                        sQuery += sTitle + ",";
                        sQuery += sAlbum + ",";
                        sQuery += sTracknum + ",";
                        sQuery += sContenttype + ",";
                        sQuery += sAge + ",";
                        sQuery += sAudio + ",";
                        sQuery += sLossless + ",";
                        sQuery += sDisc;
                        if (sRating != "")
                            sQuery += "," + sRating;
                        if (sSecs != "")
                            sQuery += "," + sSecs;
                        if (sPrimaryArtist != "")
                            sQuery += "," + sPrimaryArtist;
                        return sQuery;
                    }
                }
                /// <summary>
                /// Selects only the id column, which the slower MySQL scan uses to list all track
                /// ids first; the id lands at position 0, matching iID.
                /// </summary>
                public string QueryStringJustIDs
                {
                    get
                    {
                        return (sId);
                    }
                }
                /// <summary>
                /// The column name placed on the left of "=" when the slower MySQL scan fetches one
                /// track row by its id.
                /// </summary>
                public string QueryStringWhereID
                {
                    get
                    {
                        return (sId);
                    }
                }
            }

            public indAlbums indexAlbums = new indAlbums();
            /// <summary>
            /// Describes the albums table. Positions are id 0, title 1, year 2, artwork 3,
            /// compilation 4, disc 5 and contributor 6. QueryString includes the contributor column
            /// for databases whose albums carry their artist directly; QueryStringNew leaves it out
            /// for databases where album contributors live in contributor_album.
            /// </summary>
            public class indAlbums
            {
                public string sId = "id";
                public string sTitle = "title";
                public string sYear = "year";
                public string sArtwork = "artwork_path";
                public string sCompilation = "compilation";
                public string sDisc = "disc";
                public string sContributorid = "contributor";

                public int iID;
                public int iTITLE = 1;
                public int iYEAR = 2;
                public int iARTWORK = 3;
                public int iCOMPILATION = 4;
                public int iDISC = 5;
                public int iCONTRIBUTORID = 6;

                /// <summary>
                /// False means the artwork column holds an integer id, which the scans turn into
                /// its decimal string, for example 57 becomes "57". True, set for schema 112 and
                /// later, means the column holds a path read as text.
                /// </summary>
                private bool m_bArtworkIsString = false;
                public bool ArtworkIsString
                {
                    get { return m_bArtworkIsString; }
                    set { m_bArtworkIsString = value; }
                }
                /// <summary>
                /// With defaults it returns
                /// "id,title,year,artwork_path,compilation,disc,contributor". The MySQL scan uses
                /// it only when the contributor_album table is missing, and then reads the
                /// contributor value by name.
                /// </summary>
                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sTitle + ",";
                        sQuery += sYear + ",";
                        sQuery += sArtwork + ",";
                        sQuery += sCompilation + ",";
                        sQuery += sDisc + ",";
                        sQuery += sContributorid;
                        return sQuery;
                    }
                }
                /// <summary>
                /// The first six album columns without contributor, for example
                /// "id,title,year,artwork,compilation,disc" from schema 18. Both scans set
                /// iCONTRIBUTORID to -1 before using it, since the result has no seventh column.
                /// </summary>
                public string QueryStringNew
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sTitle + ",";
                        sQuery += sYear + ",";
                        sQuery += sArtwork + ",";
                        sQuery += sCompilation + ",";
                        sQuery += sDisc;
                        return sQuery;
                    }
                }
            }

            public indArtists indexArtists = new indArtists();
            /// <summary>
            /// Describes the contributors table, read once per track after a contributor id has
            /// been chosen: id at 0, display name at 1, sort name at 2.
            /// </summary>
            public class indArtists
            {
                public string sId = "id";
                public string sName = "name";
                public string sNameSort = "namesort";

                public int iID;
                public int iNAME = 1;
                public int iNAMESORT = 2;

                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sName + ",";
                        sQuery += sNameSort;
                        return sQuery;
                    }
                }
            }

            public indContributorTracks indexContributorTracks = new indContributorTracks();
            /// <summary>
            /// Describes the contributor_track lookup used for compilation tracks. The single
            /// selected column sits at position 0, which iCONTRIBUTOR's default of 0 points at; the
            /// track filter is written into the WHERE clause by the scans.
            /// </summary>
            public class indContributorTracks
            {
                public string sContributor = "contributor";
                public int iCONTRIBUTOR;
                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sContributor;
                        return sQuery;
                    }
                }
            }

            /// <summary>
            /// These numbers are compared with the role column of contributor_album, so they must
            /// keep their values. The scans cast them to int when writing SQL and compare role
            /// values read from rows against them.
            /// </summary>
            public enum ArtistRoles
            {
                Unknown = 0,
                Artist = 1,
                Composer = 2,
                Conductor = 3,
                Band = 4,
                AlbumArtist = 5,
                TrackArtist = 6
            }

            public indContributorAlbums indexContributorAlbums = new indContributorAlbums();
            /// <summary>
            /// Describes contributor_album rows. QueryString selects contributor then role,
            /// positions 0 and 1 (iCONTRIBUTOR defaults to 0, iROLE is 1). sAlbum and sRole also
            /// appear in WHERE clauses that the scans build themselves.
            /// </summary>
            public class indContributorAlbums
            {
                public string sContributor = "contributor";
                public string sRole = "role";
                public string sAlbum = "album";

                public int iCONTRIBUTOR;
                public int iROLE = 1;
                public int iALBUM = 2;


                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sContributor + ",";
                        sQuery += sRole;
                        return sQuery;
                    }
                }
            }

            public indGenreTracks indexGenreTracks = new indGenreTracks();
            /// <summary>
            /// Describes genre_track; the genre id is the only selected column and sits at position
            /// 0.
            /// </summary>
            public class indGenreTracks
            {
                public string sGenre = "genre";

                public int iGENRE;
                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sGenre;
                        return sQuery;
                    }
                }
            }

            public indGenres indexGenres = new indGenres();
            /// <summary>
            /// Describes the genres table read after all tracks: id at 0, name at 1.
            /// </summary>
            public class indGenres
            {
                public string sId = "id";
                public string sName = "name";
                
                public int iID;
                public int iNAME = 1;

                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sName;
                        return sQuery;
                    }
                }
            }

            public indTracksPersistent indexTracksPersistent = new indTracksPersistent();
            /// <summary>
            /// Column names and positions for per-track persistent data such as date added, rating,
            /// play count and last-played time; the i* values number the eight named columns in
            /// declaration order.
            /// </summary>
            public class indTracksPersistent
            {
                public string sId = "id";
                public string sUrl = "url";
                public string sMusicbrainzID = "musicbrainz_id";
                public string sTrack = "track";
                public string sAdded = "added";
                public string sRating = "rating";
                public string sPlayCount = "playCount";
                public string sLastPlayed = "lastplayed";

                public int iID;
                public int iURL = 1;
                public int iMUSICBRAINZ_ID = 2;
                public int iTRACK = 3;
                public int iADDED = 4;
                public int iRATING = 5;
                public int iPLAYCOUNT = 6;
                public int iLASTPLAYED = 7;

                public string QueryString
                {
                    get
                    {
                        string sQuery = "";
                        sQuery += sId + ",";
                        sQuery += sUrl + ",";
                        sQuery += sTrack + ",";
                        sQuery += sAdded + ",";
                        sQuery += sRating + ",";
                        sQuery += sPlayCount + ",";
                        sQuery += sLastPlayed;
                        return sQuery;
                    }
                }
            }
        }
        #endregion

        #region ScanDB - public struff
        /// <summary>
        /// Static, so every ScanDB instance reports to whichever form Initialise set last. Both
        /// scans also read its Visible flag after each track: hiding the form ends the scan early
        /// and returns the library built so far.
        /// </summary>
        private static ProgressFormSingle m_frmProgress = null;

        /// <summary>
        /// When false, an album titled "No album" in any letter case is treated as not a
        /// compilation, whatever its compilation flag says.
        /// </summary>
        private bool m_bTreatNoAlbumAsVA = false;
        /// <summary>
        /// These three fields remember the outcome for the last track actually added: its album id,
        /// whether that album was a compilation and, if not, its artist name. When the next track's
        /// album row has no usable compilation flag and belongs to the same album, the scan reuses
        /// the decision and the artist instead of querying contributor_album again. DoMySqlScan
        /// resets them at its start.
        /// </summary>
        private bool m_bLastAddedAlbumWasCompilation = false;
        private int m_nLastAddedAlbumID = -1;
        private string m_sLastArtist = "";
        /// <summary>
        /// When true, a contributor with the AlbumArtist role (5) is preferred over one with the
        /// Artist role (1) when choosing an album's artist.
        /// </summary>
        private bool m_bFavourAlbumArtistOverArtist = true;
        /// <summary>
        /// When true and the track row has a primary_artist value, that contributor id is used
        /// directly and the contributor_album lookups are skipped.
        /// </summary>
        private bool m_bFavourPrimaryArtistOverArtist = true;

        /// <summary>
        /// Public and mutable: SetSchemaID, the album query setup (iCONTRIBUTORID) and the filesize
        /// probe (sFilesize) all change it during a scan.
        /// </summary>
        public sqlSchema schema = new sqlSchema();

        public ScanDB()
        {
        }

        /// <summary>
        /// Stores the form in the static field; must run before either scan method, which call the
        /// form before any error handling.
        /// </summary>
        public void Initialise(ProgressFormSingle frmProg)
        {
            m_frmProgress = frmProg;
        }

        public bool FavourAlbumArtistOverArtist
        {
            get { return (m_bFavourAlbumArtistOverArtist); }
            set { m_bFavourAlbumArtistOverArtist = value; }
        }

        public bool FavourPrimaryArtistOverArtist
        {
            get { return (m_bFavourPrimaryArtistOverArtist); }
            set { m_bFavourPrimaryArtistOverArtist = value; }
        }

        public bool TreatNoAlbumAsVA
        {
            get { return (m_bTreatNoAlbumAsVA); }
            set { m_bTreatNoAlbumAsVA = value; }
        }
        #endregion

        /// <summary>
        /// Fills the given library in place from an SQLite database file and returns it. It returns
        /// null when the schema is too old to scan. On cancel it returns the partly filled library
        /// before the genre pass and before Dump; after a handled exception it shows a message,
        /// runs Dump and returns whatever was added.
        /// </summary>
        public Library DoSQLiteScan(Library library, string sDBFile)
        {
            MooseOptions.AddToLog("DoSQLiteScan: '" + sDBFile + "'");
            m_frmProgress.SetProgressTotalValue(0);

            long nTotalTracks = 0;
            long nTotalMusicTracks = 0;

            try
            {
                // FailIfMissing is set in this connection string, so a wrong path makes Open throw
                // and the scan ends in the SQLiteException handler below.
                string sConnectionString = ScanDB.GetSQLiteConnectionString(sDBFile);

                // Two connections on the same file: the first keeps the tracks reader open for the
                // whole loop while the second runs the album, contributor and genre queries for
                // each track.
                SQLiteConnection sqlite_conn1 = new SQLiteConnection(sConnectionString);
                SQLiteConnection sqlite_conn2 = new SQLiteConnection(sConnectionString);
                sqlite_conn1.Open();
                sqlite_conn2.Open();

                #region get schema
                // The version is 100 plus the migration value; for example, a stored value of "12"
                // gives 112. If the table is missing or the value cannot be parsed, the exception
                // is swallowed and the version stays 100, which the next check rejects.
                int nSchemaVersion = 100;
                try
                {
                    SQLiteCommand sqlite_cmdSchema = sqlite_conn1.CreateCommand();
                    sqlite_cmdSchema.CommandText = "SELECT value FROM dbix_migration WHERE name = 'version'";
                    SQLiteDataReader sqlite_readerSchema = sqlite_cmdSchema.ExecuteReader();
                    if (sqlite_readerSchema.Read())
                    {
                        string sVersion = sqlite_readerSchema.GetString(0);
                        nSchemaVersion += int.Parse(sVersion);
                    }
                    if (sqlite_readerSchema != null)
                        sqlite_readerSchema.Close();
                }
                catch { }

                MooseOptions.AddToLog("Schema version: " + nSchemaVersion);
                schema.SetSchemaID(nSchemaVersion);
                #endregion

                #region Check we are not using an old Slimserver
                // A version below 101 means no migration entry was found. The scan warns and
                // returns null rather than the library, so callers of this method must handle a
                // null result.
                if (nSchemaVersion < 101)
                {
                    string support = @"The old SqLiteDB scanning code has been removed. If you are using Slimserver 6.5 or earlier, please use version 0.74 of Moose.";

                    MooseOptions.AddToLog(support);
                    MessageBox.Show(support, "SQLite Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    
                    return null;
                }
                #endregion

                #region Total tracks in DB
                // Counts every row, including playlists and other non-audio entries; it serves
                // only as the progress denominator.
                SQLiteCommand sqlite_cmdTotalTracks = sqlite_conn1.CreateCommand();
                sqlite_cmdTotalTracks.CommandText = "SELECT COUNT(*) FROM tracks";
                SQLiteDataReader sqlite_readerTotalTracks = sqlite_cmdTotalTracks.ExecuteReader();

                if (sqlite_readerTotalTracks.Read())
                    nTotalTracks = sqlite_readerTotalTracks.GetInt64(0);

                MooseOptions.AddToLog("Total (music) tracks: " + nTotalTracks);
                #endregion

                if (sqlite_readerTotalTracks != null)
                    sqlite_readerTotalTracks.Close();

                #region Date of last rescan
                // The value is stored as text holding seconds since the Unix epoch. A missing row
                // or unparsable text leaves 0, which gives the epoch itself; a stored value of
                // "3600" gives one hour after the epoch. The result goes to library.DBLastRescan.
                SQLiteCommand sqlite_cmdLastRescan = sqlite_conn1.CreateCommand();
                sqlite_cmdLastRescan.CommandText = "SELECT value FROM metainformation WHERE name = \"lastRescanTime\";";

                SQLiteDataReader sqlite_readerLastRescan = null;

                int nLastRescanAge = 0;
                try
                {
                    sqlite_readerLastRescan = sqlite_cmdLastRescan.ExecuteReader();
                    if (sqlite_readerLastRescan.Read())
                        nLastRescanAge = int.Parse(sqlite_readerLastRescan.GetString(0));
                } catch {}

                if (sqlite_readerLastRescan != null)
                    sqlite_readerLastRescan.Close();

                DateTime dtLastScanBase = new DateTime(1970, 01, 01);
                DateTime dtLastScan = dtLastScanBase.AddSeconds(nLastRescanAge);
                MooseOptions.AddToLog("metainformation.lastRescanTime: " + nTotalTracks + " " + dtLastScan.ToString());
                library.DBLastRescan = dtLastScan;
                #endregion
                
                m_frmProgress.SetProgressTotalValue(0);

                // Selecting every column means each value is located by name through GetOrdinal
                // below, so this scan does not depend on column order, unlike the MySQL scan,
                // which reads by position.
                SQLiteCommand sqlite_cmd = sqlite_conn1.CreateCommand();
                sqlite_cmd.CommandText = "SELECT * FROM tracks";

                SQLiteDataReader readerTrack = sqlite_cmd.ExecuteReader();
                sqlite_cmd.Dispose();

                // Ordinals are found once, before the loop, using the names as adjusted by
                // SetSchemaID; from version 18, for example, the age ordinal is that of
                // "timestamp".
                int sTitle = readerTrack.GetOrdinal(schema.indexTracks.sTitle);
                int sId = readerTrack.GetOrdinal(schema.indexTracks.sId);
                int sAudio = readerTrack.GetOrdinal(schema.indexTracks.sAudio);
                int sContenttype = readerTrack.GetOrdinal(schema.indexTracks.sContenttype);
                int sRating = readerTrack.GetOrdinal(schema.indexTracks.sRating);
                int sDisc = readerTrack.GetOrdinal(schema.indexTracks.sDisc);
                int sUrl = readerTrack.GetOrdinal(schema.indexTracks.sUrl);
                int sAge = readerTrack.GetOrdinal(schema.indexTracks.sAge);
                int sTracknum = readerTrack.GetOrdinal(schema.indexTracks.sTracknum);
                int sLossless = readerTrack.GetOrdinal(schema.indexTracks.sLossless);
                int sAlbum = readerTrack.GetOrdinal(schema.indexTracks.sAlbum);
                int sSecs = readerTrack.GetOrdinal(schema.indexTracks.sSecs);
                int sPrimaryArtist = readerTrack.GetOrdinal(schema.indexTracks.sPrimaryArtist);
                
                // Remembers the id of the last album that the contributor count below turned into
                // a compilation, so later tracks of that album skip the count query. Its start
                // value of -2 matches neither a real album id nor the -1 left when an album id
                // cannot be read.
                int nLastCompilation = -2;

                // One pass per tracks row. Each column is read in its own try block, so one
                // unreadable value leaves that field at its default instead of dropping the row.
                while (readerTrack.Read())
                {
                    #region track columns
                    int nTrackID = -1;
                    string sTrackTitle = "";
                    bool bTrackAudio = false;
                    string sTrackContentType = "";
                    int iRating = -1;
                    int nDisc = -1;

                    try
                    {
                        // The title is read first as raw bytes and decoded as UTF-8. If the
                        // provider returns a string instead, the cast throws and the fallback
                        // reads it as text through stringDecode. If both fail, the title stays
                        // empty, and the row is later counted but not added as a song.
                        byte[] t = (byte[])readerTrack[sTitle];
                        sTrackTitle = System.Text.Encoding.UTF8.GetString(t, 0, t.Length);
                    }
                    catch
                    {
                        try
                        {
                            sTrackTitle = MooseForm.stringDecode(readerTrack.GetString(sTitle));
                        }
                        catch { }
                    }
                    try
                    {
                        // Convert accepts whichever integer type the provider returns for the id;
                        // a failure leaves -1.
                        nTrackID = Convert.ToInt32(readerTrack[sId]);
                    }
                    catch { }

                    try
                    {
                        bTrackAudio = Convert.ToBoolean(readerTrack[sAudio]);
                    }
                    catch { }

                    try
                    {
                        sTrackContentType = readerTrack.GetString(sContenttype);
                    }
                    catch { }

                    try
                    {
                        // Rating is read only when its ordinal is not -1, and as a byte, so values
                        // run from 0 to 255. NULL or unreadable values leave -1.
                        if (sRating != -1)
                        {
                            try
                            {
                                iRating = readerTrack.GetByte(sRating);
                            }
                            catch { }
                        }
                        else
                            iRating = -1;
                    }
                    catch { }

                    // Checking for NULL first leaves disc at -1 for tracks without a disc number
                    // instead of relying on the exception handler.
                    if (!readerTrack.IsDBNull(sDisc))
                    {
                        try
                        {
                            nDisc = readerTrack.GetInt32(sDisc);
                        }
                        catch { }
                    }

                    MooseOptions.AddToLog("Processed readerTrack");

                    // A false audio flag marks a row that is not a song; only playlist content
                    // types produce anything from it.
                    if (!bTrackAudio)
                    {
                        #region processing playlists

                        // Playlist rows of type ssp, m3u or pls become library playlists keyed by
                        // the track id. The age is seconds since the Unix epoch, so an age of
                        // 86400 gives a timestamp one day after it; an unreadable age gives the
                        // epoch.
                        if (sTrackContentType == "ssp" || sTrackContentType == "m3u" || sTrackContentType == "pls")
                        {
                            MooseOptions.AddToLog("Found playlist: '" + sTrackTitle + "' - id: " + nTrackID);

                            string sPlaylistLocalPath = "";
                            int nPlaylistAge = 0;

                            try
                            {
                                sPlaylistLocalPath = MooseForm.stringDecode(Convert.ToString(readerTrack[sUrl]));
                            }
                            catch { }
                            try
                            {
                                nPlaylistAge = readerTrack.GetInt32(sAge);
                            }
                            catch { }

                            DateTime dtBase = new DateTime(1970, 01, 01);
                            DateTime dtTimestamp = dtBase.AddSeconds(nPlaylistAge);

                            library.AddPlaylist(sTrackTitle, sPlaylistLocalPath, nTrackID, dtTimestamp);
                        }
                        else
                        {
                            // These content types are dropped without logging, while any other
                            // non-audio type is logged as skipped.
                            if (sTrackContentType == "lnk" || sTrackContentType == "dir" || sTrackContentType == "cpl" || sTrackContentType == "cue" || sTrackContentType == "cur")
                            {
                                //skip - audio is set for these, but we dont want them
                            }
                            else
                            {
                                MooseOptions.AddToLog("Skipping '" + sTrackTitle + "' - id: " + nTrackID);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region track columns
                        // Defaults used when a column is missing or unreadable: track number 0,
                        // album id -1, duration 0 and primary artist -1.
                        int nTrackNum = 0;
                        bool bTrackLossless = false;
                        string sTrackLocalPath = "";
                        int nTrackAge = 0;
                        int nAlbumID = -1;
                        float fSecs = 0;
                        int nPrimaryArtist = -1;

                        try
                        {
                            nTrackNum = readerTrack.GetInt32(sTracknum);
                        }
                        catch { }
                        try
                        {
                            bTrackLossless = readerTrack.GetBoolean(sLossless);
                        }
                        catch { }
                        try
                        {
                            sTrackLocalPath = MooseForm.stringDecode(readerTrack.GetString(sUrl));
                        }
                        catch { }
                        try
                        {
                            nTrackAge = readerTrack.GetInt32(sAge);
                        }
                        catch { }
                        try
                        {
                            nAlbumID = readerTrack.GetInt32(sAlbum);
                        }
                        catch { }
                        
                        fSecs = 0;
                        if (!readerTrack.IsDBNull(sSecs))
                        {
                            try
                            {
                                fSecs = readerTrack.GetFloat(sSecs);
                            }
                            catch {}
                        }

                        nPrimaryArtist = -1;
                        if (!readerTrack.IsDBNull(sPrimaryArtist))
                        {
                            try
                            {
                                nPrimaryArtist = readerTrack.GetInt32(sPrimaryArtist);
                            }
                            catch { }
                        }

                        // Filled by the album and contributor lookups that follow; strings still
                        // empty when the song is added are replaced with placeholder names.
                        string sAlbumValidArtist = "";
                        string sArtistNameSort = "";
                        string sAlbumTitle = "";
                        int nAlbumDBID = -1;
                        int nAlbumYear = -1;
                        int nArtistDBID = -1;
                        string sAlbumCoverArtPath = "";
                        string sArtistID = "";
                        bool bAlbumCompilation = false;
                        List<int> nGenreList = new List<int>();
                        int nAlbumDiscNum = -1;

                        #endregion

                        #region get album columns
                        //need to get album stuff as well...
                        MooseOptions.AddToLog("DoSqLiteScan: TrackURL: " + sTrackLocalPath);
                        
                        SQLiteCommand sqlite_cmd2 = sqlite_conn2.CreateCommand();
                        MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 1");

                        // The SQLite scan always uses the album query without a contributor
                        // column, because artists come from contributor_album or
                        // contributor_track, so no seventh column exists to read.
                        schema.indexAlbums.iCONTRIBUTORID = -1;
                        string sqlite_cmdStr = "SELECT " + schema.indexAlbums.QueryStringNew + " FROM albums WHERE id = '" + nAlbumID + "'";
                        sqlite_cmd2.CommandText = sqlite_cmdStr;
                        
                        SQLiteDataReader readerAlbum = sqlite_cmd2.ExecuteReader();

                        // No album row was found, for example when the album id is -1. Title and
                        // artist stay empty, all contributor lookups are skipped, and the track is
                        // later filed under the placeholder artist and album with album id -1.
                        if (!readerAlbum.Read())
                        {
                            MooseOptions.AddToLog("DoSqLiteScan: !readerAlbum.Read");
                            MooseOptions.AddToLog("DoSqLiteScan: CommandText was: " + sqlite_cmdStr);
                            MooseOptions.AddToLog("DoSqLiteScan: TrackURL was: " + sTrackLocalPath);
                            MooseOptions.AddToLog("DoSqLiteScan: TrackNum was: " + nTrackNum);

                            sqlite_cmd2.Dispose();

                            readerAlbum.Close(); readerAlbum = null;
                        }
                        else
                        {
                            MooseOptions.AddToLog("DoSqLiteScan: readerAlbum.Read");

                            #region album columns
                            try
                            {
                                // The title is fetched by name, first as UTF-8 bytes; the fallback
                                // fetches by position iTITLE and decodes the text.
                                byte[] o = (byte[])readerAlbum[schema.indexAlbums.sTitle];
                                sAlbumTitle = System.Text.Encoding.UTF8.GetString(o, 0, o.Length);
                            }
                            catch
                            {
                                try
                                {
                                    sAlbumTitle = MooseForm.stringDecode(readerAlbum.GetString(schema.indexAlbums.iTITLE));
                                }
                                catch { }
                            }
                            try
                            {
                                // Id and year are read by position, matching the QueryStringNew
                                // order; unreadable values leave -1.
                                nAlbumDBID = readerAlbum.GetInt32(schema.indexAlbums.iID);
                            }
                            catch { }
                            try
                            {
                                nAlbumYear = readerAlbum.GetInt32(schema.indexAlbums.iYEAR);
                            }
                            catch { }

                            // NULL artwork leaves the path empty. Otherwise it is a text path when
                            // ArtworkIsString is set, or an integer id stored as its decimal
                            // string; an id of 57 becomes "57".
                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iARTWORK))
                            {
                                if (schema.indexAlbums.ArtworkIsString)
                                {
                                    sAlbumCoverArtPath = MooseForm.stringDecode(readerAlbum.GetString(schema.indexAlbums.iARTWORK));
                                    MooseOptions.AddToLog("DoSqLiteScan: sAlbumArtworkID - " + sAlbumCoverArtPath);
                                }
                                else
                                {
                                    try
                                    {
                                        int nAlbumArtworkID = readerAlbum.GetInt32(schema.indexAlbums.iARTWORK);
                                        sAlbumCoverArtPath = nAlbumArtworkID.ToString();
                                        MooseOptions.AddToLog("DoSqLiteScan: converted sAlbumArtworkID - " + sAlbumCoverArtPath);
                                    }
                                    catch { }
                                }
                            }

                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iDISC))
                            {
                                try
                                {
                                    nAlbumDiscNum = readerAlbum.GetInt32(schema.indexAlbums.iDISC);
                                }
                                catch { }
                            }


                            // Stays true until the compilation column yields a readable flag. A
                            // NULL or unreadable flag keeps it true and sends the album through
                            // the inference steps below.
                            bool bCompProblem = true;

                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iCOMPILATION))
                            {
                                try
                                {
                                    bAlbumCompilation = readerAlbum.GetBoolean(schema.indexAlbums.iCOMPILATION);
                                    bCompProblem = false;
                                }
                                catch { }
                            }

                            // The "No album" title check ignores case and settles the album as not
                            // a compilation, overriding any flag read above.
                            if (!TreatNoAlbumAsVA)
                            {
                                if (string.Compare(sAlbumTitle, "No album", true) == 0)
                                {
                                    bCompProblem = false;
                                    bAlbumCompilation = false;
                                }
                            }

                            // The album command and reader are released here, before the
                            // contributor queries below run on the second connection.
                            sqlite_cmd2.Dispose();
                            readerAlbum.Close();
                            readerAlbum.Dispose();

                            // If the previous added track belonged to the same album, its
                            // compilation decision is reused. For a non-compilation its artist
                            // name is copied too, which makes the artist non-empty and skips the
                            // contributor_album lookups below. Tracks of one album that do not
                            // arrive one after another fall through to the count query instead.
                            if (bCompProblem)
                            {
                                if (nAlbumDBID == m_nLastAddedAlbumID)
                                {
                                    bCompProblem = false;
                                    bAlbumCompilation = m_bLastAddedAlbumWasCompilation;
                                    if (!bAlbumCompilation)
                                        sAlbumValidArtist = m_sLastArtist;
                                }
                            }

                            // Still undecided, so compilation status is inferred from how many
                            // contributors are credited with the Artist role on the album.
                            if (bCompProblem)
                            {
                                //problemo with album table having a compilation or not
                                //we need to seek out in the Contributor_Album table
                                //role = 1 is artist
                                
                                readerAlbum.Close();
                                readerAlbum = null;

                                // This album was already found to be a compilation by an earlier
                                // count, so the query is not repeated.
                                if (nAlbumDBID == nLastCompilation)
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: Making album a compilation");
                                    bAlbumCompilation = true;
                                }
                                else
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: Compilation is null, so double-checking");
                                    SQLiteCommand sqlite_cmdThree = sqlite_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 7");
                                   
                                    // Counts the contributor_album rows with role 1 (Artist) for
                                    // this album. For example, album 42 credited to contributors 7
                                    // and 9 with role 1 gives a count of 2, so it becomes a
                                    // compilation and nLastCompilation becomes 42. A count of 0 or
                                    // 1 leaves it as a normal album.
                                    sqlite_cmdThree.CommandText = "SELECT COUNT("+
                                        schema.indexContributorAlbums.sContributor +
                                        ") FROM contributor_album WHERE " +
                                        schema.indexContributorAlbums.sAlbum +
                                        " = '" + nAlbumDBID + "' AND " +
                                        schema.indexContributorAlbums.sRole + "='" +
                                        (int)sqlSchema.ArtistRoles.Artist + "'";

                                    SQLiteDataReader readerCompilation = sqlite_cmdThree.ExecuteReader();
                                    sqlite_cmdThree.Dispose();

                                    int nMultiAlbum = 0;
                                    if (readerCompilation.Read())
                                    {
                                        try
                                        {
                                            nMultiAlbum =(int)readerCompilation.GetInt64(0);
                                        }
                                        catch { }
                                    }
                                    if (nMultiAlbum > 1)
                                    {
                                        MooseOptions.AddToLog("DoSqLiteScan: Album has multiple contributors, but isnt flagged as a compilation - bad ss");
                                        bAlbumCompilation = true;
                                        nLastCompilation = nAlbumDBID;
                                    }

                                    readerCompilation.Close();
                                    readerCompilation = null;

                                    sqlite_cmdThree.Dispose();
                                }
                            }

                            if (readerAlbum != null)
                            {
                                readerAlbum.Close();
                                readerAlbum = null;
                            }
                            #endregion

                            //Now the potentially different case of a compilation

                            int nContributor = -1;

                            // For a compilation, the artist comes from the first contributor_track
                            // row of this track. That contributor becomes the song's own artist,
                            // while the album itself is later filed under "Various Artists".
                            if (bAlbumCompilation)
                            {
                                //get it from contributor_track
                                MooseOptions.AddToLog("DoSqLiteScan: Compilation");
                                SQLiteCommand sqlite_cmdThree = sqlite_conn2.CreateCommand();
                                MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 2");
                                
                                sqlite_cmdThree.CommandText = "SELECT " + schema.indexContributorTracks.QueryString + " FROM contributor_track WHERE track = '" + nTrackID + "'";

                                SQLiteDataReader readerContributor = sqlite_cmdThree.ExecuteReader();
                                sqlite_cmdThree.Dispose();
                                
                                if (readerContributor.Read())
                                {
                                    try
                                    {
                                        nContributor = readerContributor.GetInt32(schema.indexContributorTracks.iCONTRIBUTOR);
                                    }
                                    catch { }
                                }
                                readerContributor.Close();
                                readerContributor = null;

                                sqlite_cmdThree.Dispose();
                            }
                            else if (sAlbumValidArtist == "")
                            { //problemo with album table

                                // Only reached for a non-compilation with no artist carried over
                                // from the previous track. A primary artist on the track row wins
                                // when that option is set.
                                if (FavourPrimaryArtistOverArtist && nPrimaryArtist != -1)
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: Using PrimaryArtist");
                                    nContributor = nPrimaryArtist;
                                }
                                else
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: HaveContributorAlbumTable");

                                    // With the Artist role preferred, the query is filtered to
                                    // role 1 and the first row's contributor is taken. With
                                    // AlbumArtist preferred, the query is not filtered and its
                                    // rows are not read here, so the choice falls through to the
                                    // role passes below.
                                    sqlSchema.ArtistRoles iPreferredRole = sqlSchema.ArtistRoles.Artist;
                               
                                    if (FavourAlbumArtistOverArtist)
                                        iPreferredRole = sqlSchema.ArtistRoles.AlbumArtist;

                                    SQLiteCommand sqlite_cmdFive = sqlite_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 3");
                                   
                                    sqlite_cmdFive.CommandText = "SELECT " + schema.indexContributorAlbums.QueryString + " FROM contributor_album WHERE album = '" + nAlbumDBID + "'";
                                    if (iPreferredRole == sqlSchema.ArtistRoles.Artist)
                                        sqlite_cmdFive.CommandText += 
                                            " AND " + schema.indexContributorAlbums.sRole + 
                                            " = '" + (int)iPreferredRole + "'";

                                    SQLiteDataReader readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                    sqlite_cmdFive.Dispose();

                                    if (iPreferredRole == sqlSchema.ArtistRoles.Artist)
                                        if (readerContributorAlbum.Read())
                                        {
                                            try
                                            {
                                                nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    readerContributorAlbum.Close();
                                    readerContributorAlbum = null;
                                }

                                // Each pass below re-executes the same unfiltered query to get a
                                // fresh reader, because a data reader only moves forward. Pass
                                // order: AlbumArtist if favoured, then Artist, then AlbumArtist if
                                // not favoured, then Band, then TrackArtist, then any row. For
                                // example, with rows for contributor 7 as Composer (2) and 9 as
                                // Band (4), and album artist favoured, the first three passes find
                                // nothing and the Band pass picks 9.
                                if (nContributor == -1)
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: No Contributor");
                                    MooseOptions.AddToLog("Track '" + sTrackLocalPath + "' has no artist role - checking for other roles");

                                    SQLiteCommand sqlite_cmdFive = sqlite_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 4");

                                    sqlite_cmdFive.CommandText = "SELECT " + schema.indexContributorAlbums.QueryString + " FROM contributor_album WHERE album = '" + nAlbumDBID + "'";
                                 
                                    SQLiteDataReader readerContributorAlbum = sqlite_cmdFive.ExecuteReader();

                                    #region initialise artist names
                                    int iRole = 0;
                                    #endregion

                                    if (nContributor == -1 && FavourAlbumArtistOverArtist)
                                    {
                                        // The loop condition stops once a row with the wanted role
                                        // has been seen, so the first matching row in result order
                                        // wins.
                                        while (readerContributorAlbum.Read() && iRole != (int)sqlSchema.ArtistRoles.AlbumArtist)
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                if (iRole == (int)sqlSchema.ArtistRoles.AlbumArtist)
                                                    nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    if (nContributor == -1)
                                    {
                                        readerContributorAlbum.Close();
                                        readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                        iRole = 0;
                                        while (
                                            readerContributorAlbum.Read() && 
                                            iRole != (int)sqlSchema.ArtistRoles.Artist
                                            )
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                if (iRole == (int)sqlSchema.ArtistRoles.Artist)
                                                    nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    if (nContributor == -1 && !FavourAlbumArtistOverArtist)
                                    {
                                        readerContributorAlbum.Close();
                                        readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                        iRole = 0;
                                        while (readerContributorAlbum.Read() && iRole != (int)sqlSchema.ArtistRoles.AlbumArtist)
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                if (iRole == (int)sqlSchema.ArtistRoles.AlbumArtist)
                                                    nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    if (nContributor == -1)
                                    {
                                        readerContributorAlbum.Close();
                                        readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                        iRole = 0;
                                        while (readerContributorAlbum.Read() && iRole != (int)sqlSchema.ArtistRoles.Band)
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                if (iRole == (int)sqlSchema.ArtistRoles.Band)
                                                    nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    if (nContributor == -1)
                                    {
                                        readerContributorAlbum.Close();
                                        readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                        iRole = 0;
                                        while (readerContributorAlbum.Read() && iRole != (int)sqlSchema.ArtistRoles.TrackArtist)
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                if (iRole == (int)sqlSchema.ArtistRoles.TrackArtist)
                                                    nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    // The last resort reads every row and overwrites the choice
                                    // each time, so the final row returned wins whatever its role;
                                    // rows for contributors 7 and then 9 give 9.
                                    if (nContributor == -1)
                                    {
                                        readerContributorAlbum.Close();
                                        readerContributorAlbum = sqlite_cmdFive.ExecuteReader();
                                        while (readerContributorAlbum.Read())
                                        {
                                            try
                                            {
                                                iRole = (int)readerContributorAlbum[schema.indexContributorAlbums.sRole];
                                            }
                                            catch { }
                                            try
                                            {
                                                nContributor = readerContributorAlbum.GetInt32(schema.indexContributorAlbums.iCONTRIBUTOR);
                                            }
                                            catch { }
                                        }
                                    }

                                    readerContributorAlbum.Close();
                                    readerContributorAlbum = null;
                                    sqlite_cmdFive.Dispose();
                                }
                            }

                            // In the SQLite scan the artist id is set only here, from the chosen
                            // contributor number; -1 means nothing was found.
                            if (sArtistID == "" && nContributor != -1)
                                sArtistID = nContributor.ToString();

                            // Logged when neither a contributor nor a carried-over artist name is
                            // available; the track still gets added under the placeholder artist.
                            if (sArtistID == "" && sAlbumValidArtist == "")
                            {
                                 MooseOptions.AddToLog("Track '" + sTrackLocalPath + "' has no artist roles at all");
                            }

                            // Looks up the chosen contributor's display name (UTF-8 bytes first,
                            // decoded text as fallback), its database id and its sort name. The
                            // name serves both as the album's artist and, through tempArtistName,
                            // as the song's artist.
                            if (sArtistID != "")
                            {
                                MooseOptions.AddToLog("DoSqLiteScan: Contributor");
                                SQLiteCommand sqlite_cmdFive = sqlite_conn2.CreateCommand();
                                MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 5");

                                sqlite_cmdFive.CommandText = "SELECT " + schema.indexArtists.QueryString + " FROM contributors WHERE id = '" + sArtistID + "'";

                                SQLiteDataReader readerArtist = sqlite_cmdFive.ExecuteReader();
                                MooseOptions.AddToLog("DoSqLiteScan: sqlite_cmd3.ExecuteReader");

                                sqlite_cmdFive.Dispose();

                                if (readerArtist.Read())
                                {
                                    try
                                    {
                                        byte[] u = (byte[])readerArtist.GetValue(schema.indexArtists.iNAME);
                                        sAlbumValidArtist = System.Text.Encoding.UTF8.GetString(u, 0, u.Length);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            sAlbumValidArtist = MooseForm.stringDecode(readerArtist.GetString(schema.indexArtists.iNAME));
                                        }
                                        catch { }
                                    }
                                    try
                                    {
                                        nArtistDBID = readerArtist.GetInt32(schema.indexArtists.iID);
                                    }
                                    catch { }

                                    try
                                    {
                                        sArtistNameSort = MooseForm.stringDecode(readerArtist.GetString(schema.indexArtists.iNAMESORT));
                                    }
                                    catch { }
                                }
                                readerArtist.Close();
                                readerArtist = null;

                                MooseOptions.AddToLog("DoSqLiteScan: Done Contributor");
                            }
                        }

                        MooseOptions.AddToLog("DoSqLiteScan: Genre -1");
                        // Collects the track's genre ids from genre_track. Contains keeps each id
                        // once in first-seen order; rows for genres 3, 5 and 3 give the list 3, 5.
                        SQLiteCommand sqlite_cmd4 = sqlite_conn2.CreateCommand();
                        MooseOptions.AddToLog("DoSqLiteScan: sqlite_conn2.CreateCommand 6");

                        sqlite_cmd4.CommandText = "SELECT " + schema.indexGenreTracks.QueryString + " FROM genre_track WHERE track = '" + nTrackID + "'";

                        SQLiteDataReader readerTrackGenre = sqlite_cmd4.ExecuteReader();
                        sqlite_cmd4.Dispose();

                        int nGenres = 0;
                        while (readerTrackGenre.Read())
                        {

                            nGenres++;
                            try
                            {
                              int nTrackGenre =  readerTrackGenre.GetInt32(schema.indexGenreTracks.iGENRE);
                              if (!nGenreList.Contains(nTrackGenre))
                              {
                                  nGenreList.Add(nTrackGenre);
                              }
                            }
                            catch { }
                        }

                        readerTrackGenre.Close();
                        readerTrackGenre = null;

                        // Only rows with a title become songs; untitled audio rows are still
                        // counted for progress below.
                        if (sTrackTitle != "")
                        {

                            MooseOptions.AddToLog("DoSqLiteScan: moo");
                            //yay, got enough info to create a track


                            if (sAlbumValidArtist == "") // dont create "No artist"
                            {
                                // An empty artist or album name becomes a placeholder name, and
                                // the sort name is cleared so the placeholder artist has no sort
                                // key.
                                sAlbumValidArtist = "!No Artist";
                                sArtistNameSort = "";
                            }

                            if (sAlbumTitle == "") // dont create "No album"
                            {
                                sAlbumTitle = "!No Album";
                            }

                            string sArtistMBID = "";
                            DateTime b = new DateTime(1970, 01, 01);
                            // The track's age is seconds since the Unix epoch; this date becomes
                            // the added date for a new artist, album and song.
                            DateTime DateLastAdded = b.AddSeconds(nTrackAge);

                            string sTrackType = sTrackContentType;

                            // Keeps the resolved contributor name before a compilation renames the
                            // album artist. The song receives it, so a compilation track keeps its
                            // own performer while its album sits under "Various Artists".
                            string tempArtistName = sAlbumValidArtist;
                            if (bAlbumCompilation)
                            {
                                sAlbumValidArtist = "Various Artists";
                                sArtistNameSort = "Various Artists";
                            }

                            // The artist is found by name or created; Library.LastArtist is
                            // updated only when a new artist is created.
                            Library.Artist thisArtist = library.FindArtist(sAlbumValidArtist);
                            if (thisArtist == null)
                            {
                                thisArtist = library.AddArtist(sAlbumValidArtist, sArtistMBID, DateLastAdded, nArtistDBID, sArtistNameSort);
                                Library.LastArtist = thisArtist;
                            }

                            // Keeps the artist's DateLastWritten at the newest track date seen so
                            // far.
                            if (thisArtist.DateLastWritten < DateLastAdded)
                                thisArtist.DateLastWritten = DateLastAdded;

                            // Looks up the album by its database id within this artist, so two
                            // albums with the same title but different ids stay separate. A new
                            // album takes its year, artwork, disc and type from the first track
                            // that creates it; later tracks do not change those values.
                            Library.Album myAlbum = thisArtist.FindAlbum(nAlbumDBID);

                            if (myAlbum == null)
                            {
                                myAlbum = library.AddAlbum(thisArtist, sAlbumTitle, DateLastAdded, sTrackType, nAlbumYear, nAlbumDBID, sAlbumCoverArtPath, nAlbumDiscNum);
                                Library.Artist.LastAlbum = myAlbum;
                            }

                            // Recorded only after a song is added, for the next track's reuse step
                            // above.
                            m_nLastAddedAlbumID = myAlbum.ID;
                            m_bLastAddedAlbumWasCompilation = bAlbumCompilation;
                            if (!bAlbumCompilation)
                                m_sLastArtist = sAlbumValidArtist;
                            else
                                m_sLastArtist = "";

                            library.AddSong(myAlbum, sTrackTitle, DateLastAdded, nTrackNum, bTrackLossless, sTrackLocalPath, nTrackID, iRating, nGenreList, nDisc, tempArtistName, fSecs);
                        }

                        // Counts every audio row, titled or not; this count drives the progress
                        // fraction.
                        nTotalMusicTracks = nTotalMusicTracks + 1;

                        // Integer division spreads about a thousand updates over the scan. For
                        // 25,000 total tracks the slice is 26, so the form updates on tracks 1,
                        // 27, 53 and so on, about 960 times. DoEvents lets the progress form
                        // repaint and process a cancel click between updates.
                        int nSlicePoint = (int)((nTotalTracks  / 1000) + 1);
                        if ((nTotalMusicTracks % nSlicePoint) == 1)
                        {
                            m_frmProgress.SetProgressTotalValue((double)nTotalMusicTracks / (double)nTotalTracks);
                            Application.DoEvents();
                        }
                    }
                    #endregion

                    // A hidden progress form means the user cancelled: both connections are closed
                    // and the library built so far is returned, without the genre pass or Dump.
                    if (m_frmProgress.Visible == false)
                    {
                        MooseOptions.AddToLog("Cancelled");
                        sqlite_conn1.Close();
                        sqlite_conn2.Close();
                        
                        return (library);
                    }
                }

                readerTrack.Close();
                readerTrack = null;

                #region adding Genres
                // After the track loop, all genres are loaded on the first connection, whose track
                // reader is now closed. An unreadable id is added as -1 and an unreadable name as
                // an empty string.
                SQLiteCommand sqlite_cmdG = sqlite_conn1.CreateCommand();
                sqlite_cmdG.CommandText = "SELECT " + schema.indexGenres.QueryString + " FROM genres";

                SQLiteDataReader readerGenre = sqlite_cmdG.ExecuteReader();
                sqlite_cmdG.Dispose();

                while (readerGenre.Read())
                {
                    int nGenreID = -1;
                    string sGenreName = "";
                    try
                    {
                        nGenreID = readerGenre.GetInt32(schema.indexGenres.iID);
                    }
                    catch { }
                    try
                    {
                        sGenreName = MooseForm.stringDecode(readerGenre.GetString(schema.indexGenres.iNAME));
                    }
                    catch { }

                    library.AddGenre(sGenreName, nGenreID);
                }
                
                readerGenre.Close();
                readerGenre = null;
                #endregion
                
                sqlite_conn1.Close();
                sqlite_conn2.Close();

                MooseOptions.AddToLog("Scan succesful - added " + nTotalMusicTracks + " tracks");
                #endregion
            }
            catch (System.DllNotFoundException e)
            {
                // A missing native SQLite library surfaces as DllNotFoundException. Like the other
                // two handlers, it shows a message box and then falls through to Dump, returning
                // the partly filled library rather than null.
                MooseOptions.AddToLog("EXCEPTION: " + e.Message);
                string sErr = "Unable to locate the SQLite support DLLs: " + e.Message;
                MessageBox.Show(sErr, "SQLite Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (System.Data.SQLite.SQLiteException e)
            {
                MooseOptions.AddToLog("EXCEPTION: "+e.Message);
                MessageBox.Show("Problem scanning: " + e.Message, "SQLite Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch(System.Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: " + e.Message);
                MessageBox.Show("Problem scanning: " + e.Message, "SQLite Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            // Reached after normal completion and after any handled exception, but not after a
            // cancel or the old-schema return.
            library.Dump();
            return library;
        }

        /// <summary>
        /// Builds a MySqlConnection with pooling off but does not open it. It resolves the server
        /// name through DNS and keeps the last IPv4 address in the result, since the loop
        /// overwrites it; non-IPv4 addresses are only logged. If DNS returns no addresses, the name
        /// is parsed as a literal IP address. Without a usable address, the server name itself goes
        /// into the connection string. An exception anywhere in this part is logged and a second
        /// connection string built from the server name is used instead.
        /// </summary>
        private static MySqlConnection NewConnection(string sServer, string sUser, string sPassword, string sDBName, string sPort)
        {
            MooseOptions.AddToLog("DoMySqlScan: NewConnection for server " + sServer);

            MySqlConnection conn = null;
            try
            {
                if (conn == null)
                {
                    IPAddress ipAddress = null;
                    IPAddress[] hostAddresses = Dns.GetHostAddresses(sServer);
                    foreach (IPAddress host in hostAddresses)
                    {
                        if (host.AddressFamily == AddressFamily.InterNetwork)
                        {
                            // IPv4 - ex: 127.0.0.1
                            ipAddress = host;
                            MooseOptions.AddToLog("mysql connect: could use IP " + ipAddress);
                        }
                        else
                        {
                            MooseOptions.AddToLog("mysql connect: not using IP " + ipAddress + ", " + host.AddressFamily);
                        }
                    }

                    if (hostAddresses.Length == 0)
                    {
                        MooseOptions.AddToLog("DoMySqlScan: NewConnection hostAddresses.Length == 0 for " + sServer);
                        try
                        {
                            ipAddress = System.Net.IPAddress.Parse(sServer);
                            MooseOptions.AddToLog("DoMySqlScan: NewConnection IPAddress.Parse saved the day " + ipAddress);
                        }
                        catch
                        {
                            ipAddress = null;
                        }
                    }

                    string sAddress = sServer;
                    if (ipAddress != null)
                        sAddress = ipAddress.ToString();

                    // The user id and password are embedded in this connection string. A port is
                    // appended only when non-empty; "3306", for example, adds ";port=3306".
                    string sConnectionString = String.Format("Database={0};Data Source={1};User Id={2};Password={3};Pooling=false",
                        sDBName, sAddress, sUser, sPassword);
                    // don't pool, close the connection each time finished

                    if (sPort != "")
                        sConnectionString = sConnectionString + String.Format(";port={0}", sPort);
                    conn = new MySqlConnection(sConnectionString);
                }
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: new MySqlConnection for server " + sServer + ", " + e.Message);
                // keep trying as server name may have worked sometimes
            }
            if (conn == null)
            {
                MooseOptions.AddToLog("DoMySqlScan: NewConnection resolved IP address was no use, trying " + sServer);
                string sConnectionString = String.Format("server={0}; user id={1}; password={2}; database={3}; pooling=false",
                    sServer, sUser, sPassword, sDBName);
                if (sPort != "")
                    sConnectionString = sConnectionString + String.Format(";port={0}", sPort);
                conn = new MySqlConnection(sConnectionString);
            }
            
            return(conn);
        }

        private void mRecreateAllExecutableResources()
        {
            Assembly a = Assembly.GetExecutingAssembly();

            String[] arrMe = a.GetManifestResourceNames();

            int i;
            for (i = 0; i < arrMe.Length; i++)
            {
                if (arrMe[i].EndsWith(".dll"))
                {
                    ManifestResourceInfo rc = a.GetManifestResourceInfo(arrMe[i]);

                    String sFilePath = arrMe[i];
                    FileInfo fi = new FileInfo(sFilePath);

                    FileStream fsDLL = fi.OpenWrite();

                    Stream myResourceStream = a.GetManifestResourceStream(arrMe[i]);

                    byte[] buffer = new byte[300000];
                    myResourceStream.Read(buffer, 0, 300000);

                    Assembly a1 = System.Reflection.Assembly.Load(buffer);

                    try
                    {
                        MySql.Data.MySqlClient.MySqlConnection c = new MySql.Data.MySqlClient.MySqlConnection();
                    }
                    catch
                    {
                    }

                    byte[] b = new byte[4096];
                    int n;
                    while ((n = myResourceStream.Read(b, 0, 4096)) > 0)
                    {
                        fsDLL.Write(b, 0, n);
                    }
                    fsDLL.Close();
                    myResourceStream.Close();
                }
            }
        }

        #region Scan MySql Databases
        /// <summary>
        /// Fills the given library from a MySQL server and always returns that same library object,
        /// never null. A failed connection returns it unchanged; a cancel returns it partly filled
        /// without Dump; a handled scan error shows a message, then runs Dump and returns it. The
        /// finally block closes both connections on every exit from the main try, including the
        /// cancel return.
        /// </summary>
        public Library DoMySqlScan(Library library, string sServer, string sUser, string sPassword, string sDBName, string sPort)
        {
            MooseOptions.AddToLog("DoMySqlScan: '" + sServer + "' '" + sDBName + "' '" + sUser + "' '" + sPort + "'");

            // Clears the last-album memory so the final album of an earlier scan cannot influence
            // the first track of this one.
            m_nLastAddedAlbumID = -1;
            m_bLastAddedAlbumWasCompilation = false;
            m_sLastArtist = "";
            int nStartTicks = Environment.TickCount;

            m_frmProgress.SetProgressTotalValue(0);

            long nTotalTracks = 0;
            long i = 0;

            MySqlConnection mysql_conn = null;
            MySqlConnection mysql_conn2 = null;
            MySqlCommand mysql_cmd = null;
            MySqlDataReader readerTrack = null;
            bool bDoCancel = false;
            try
            {
                // Both connections are opened before scanning: the first carries the tracks query
                // and the second carries every per-track lookup and the final genre query.
                mysql_conn = NewConnection(sServer, sUser, sPassword, sDBName, sPort);
                mysql_conn.Open();

                mysql_conn2 = NewConnection(sServer, sUser, sPassword, sDBName, sPort);
                mysql_conn2.Open();

            }
            catch (System.DllNotFoundException e)
            {
                MooseOptions.AddToLog("EXCEPTION: " + e.Message);
                string sErr = "Unable to locate the MySQL support DLLs.";
                MessageBox.Show(sErr, "MySQL Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (MySqlException e)
            {
                // Connection failures show a message, with an extra hint when the error number is
                // UnableToConnectToHost, and set bDoCancel so that any open connection is closed
                // and the library is returned unchanged.
                MooseOptions.AddToLog("EXCEPTION: Error connecting to the MySql server: " + e.Message);

                string sAdditionalSupport = "";
                if (e.Number == (int)MySqlErrorCode.UnableToConnectToHost)
                    sAdditionalSupport = "\nThis could happen if port 9092 or mysqld.exe is not allowed through a firewall on the server machine. Alternatively if MySQL is bound to the local machine via the my.tt file, or if MySQL has recently been unbound but not restarted.";
                MessageBox.Show("Problem connecting to MySql server: " + e.Message + sAdditionalSupport, "MySql Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                bDoCancel = true;
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: Error connecting to MySql: " + e.Message);
                MessageBox.Show("Problem connecting to MySql: " + e.Message, "MySql Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                bDoCancel = true;
            }



            if (bDoCancel)
            {
                if (mysql_conn != null) mysql_conn.Close();
                if (mysql_conn2 != null) mysql_conn2.Close();

                return (library);
            }

            MooseOptions.AddToLog("DoMySqlScan: Connections created ok");
            try
            {

                #region get schema
                // Older databases keep a numeric version in metainformation.version. If that query
                // throws a MySqlException, the newer layout is assumed and the version becomes 100
                // plus the dbix_migration value, so a stored "12" gives 112. SetSchemaID then
                // adjusts the column names before any track query is built.
                int nSchemaVersion = 0;
                MySqlCommand mysql_cmdSchema = mysql_conn.CreateCommand();
                mysql_cmdSchema.CommandText = "SELECT version FROM metainformation";
                MySqlDataReader readerSchema = null;
                try
                {
                    readerSchema = mysql_cmdSchema.ExecuteReader();
                    if (readerSchema.Read())
                    {
                        nSchemaVersion = readerSchema.GetInt32(0);
                    }
                }
                catch (MySqlException)
                {
                    if (readerSchema != null)
                        readerSchema.Close();
                    nSchemaVersion = 100;
                    mysql_cmdSchema.CommandText = "SELECT value FROM dbix_migration WHERE name = 'version'";

                    readerSchema = mysql_cmdSchema.ExecuteReader();
                    if (readerSchema.Read())
                    {
                        string sVersion = readerSchema.GetString(0);
                        nSchemaVersion += int.Parse(sVersion);
                    }
                }

                MooseOptions.AddToLog("Schema version: " + nSchemaVersion);
                schema.SetSchemaID(nSchemaVersion);

                readerSchema.Close();

                // Probes for the filesize column; if selecting it fails, the older name "fs" is
                // recorded in the schema. The probe reader is closed whether or not the query
                // succeeded.
                MySqlCommand mysql_cmdTestFilesize = mysql_conn.CreateCommand();
                mysql_cmdTestFilesize.CommandText = "SELECT filesize FROM tracks";
                MySqlDataReader readerTestFilesize = null;

                try
                {
                    readerTestFilesize = mysql_cmdTestFilesize.ExecuteReader();
                }
                catch
                {
                    schema.indexTracks.sFilesize = "fs";
                }

                try
                {
                    readerTestFilesize.Close();
                }
                catch { }

                mysql_cmdTestFilesize.Dispose();
                #endregion

                #region check contributors again album
                // Probes for the contributor_album table. Without it, album rows carry their
                // artist's contributor id directly, so the album query below switches to
                // QueryString and the role lookups are skipped.
                bool bHaveContributorAlbumTable = true;
                MySqlCommand mysql_cmdCompAlbumTest = mysql_conn.CreateCommand();
                mysql_cmdCompAlbumTest.CommandText = "SELECT album FROM contributor_album";
                MySqlDataReader readerCompAlbumTest = null;

                try
                {
                    readerCompAlbumTest = mysql_cmdCompAlbumTest.ExecuteReader();
                }
                catch
                {
                    bHaveContributorAlbumTable = false;
                }

                try
                {
                    readerCompAlbumTest.Close();
                }
                catch { }

                mysql_cmdCompAlbumTest.Dispose();
                #endregion

                #region Total tracks in DB
                // The row count of tracks is the denominator for the progress fraction and the
                // total shown in the progress text.
                MySqlCommand mysql_cmdTotalTracks = mysql_conn.CreateCommand();
                mysql_cmdTotalTracks.CommandText = "SELECT COUNT(*) FROM tracks";
                MySqlDataReader readerTotalTracks = mysql_cmdTotalTracks.ExecuteReader();

                if (readerTotalTracks.Read())
                    nTotalTracks = readerTotalTracks.GetInt64(0);

                MooseOptions.AddToLog("Total (music) tracks: " + nTotalTracks);

                readerTotalTracks.Close();
                #endregion

                
                #region Date of last rescan
                // Reads the last-rescan time from a schema-qualified metainformation table. The
                // value is seconds since the Unix epoch; a missing row or parse failure leaves 0
                // and gives the epoch itself.
                MySqlCommand mysql_cmdLastScan = mysql_conn.CreateCommand();
                mysql_cmdLastScan.CommandText = "SELECT value FROM slimserver.metainformation WHERE name = \"lastRescanTime\";";

                MySqlDataReader readerLastScan = null;

                int nLastRescanAge = 0;
                try
                {
                    readerLastScan = mysql_cmdLastScan.ExecuteReader();
                    if (readerLastScan.Read())
                        nLastRescanAge = int.Parse(readerLastScan.GetString(0));
                }
                catch { }

                if (readerLastScan != null)
                    readerLastScan.Close();

                DateTime dtLastScanBase = new DateTime(1970, 01, 01);
                DateTime dtLastScan = dtLastScanBase.AddSeconds(nLastRescanAge);
                MooseOptions.AddToLog("metainformation.lastRescanTime: " + nTotalTracks + " " + dtLastScan.ToString());
                library.DBLastRescan = dtLastScan;
                #endregion

                m_frmProgress.SetProgressTotalValue(0);

                mysql_cmd = mysql_conn.CreateCommand();
                ArrayList alTrackIDList = new ArrayList();

                // With FastScan off, all track ids are fetched first and each track is then
                // fetched by its own short query. With FastScan on, a single query streams every
                // track row through the loop.
                bool bSlowerScan = !(MooseForm.Options.FastScan);

                if (bSlowerScan)
                {
                    MooseOptions.AddToLog("About to query track IDs");
                    mysql_cmd.CommandText = "SELECT " + schema.indexTracks.QueryStringJustIDs + " FROM tracks";

                    readerTrack = mysql_cmd.ExecuteReader();
                    mysql_cmd.Dispose();

                    while (readerTrack.Read())
                    {
                        uint iTrackID = 0;
                        try
                        {
                            // Ids are stored in the ArrayList boxed as uint, and the later lookups
                            // unbox them with a (uint) cast, so the stored type must stay uint.
                            iTrackID = readerTrack.GetUInt32(schema.indexTracks.iID);
                            alTrackIDList.Add(iTrackID);
                        }
                        catch { }
                    }
                    readerTrack.Close();
                    readerTrack = null;

                    MooseOptions.AddToLog("Added " + alTrackIDList.Count + " track IDs");
                }

                if (!bSlowerScan)
                {
                    mysql_cmd.CommandText = "SELECT " + schema.indexTracks.QueryString + " FROM tracks";

                    readerTrack = mysql_cmd.ExecuteReader();
                    mysql_cmd.Dispose();
                }

                // Moves to the first row before the loop. The slower scan pops the first id,
                // queries that single row and advances onto it; the fast scan reads the first
                // streamed row. An empty tracks table leaves bContinue false and the loop never
                // runs.
                bool bContinue = true;
                if (bSlowerScan)
                {
                    if (readerTrack != null)
                    {
                        readerTrack.Close();
                        readerTrack = null;
                    }
                    bContinue = (alTrackIDList.Count > 0);
                    if (bContinue)
                    {
                        mysql_cmd.CommandText = "SELECT " + schema.indexTracks.QueryString + " FROM tracks WHERE " + schema.indexTracks.QueryStringWhereID + "=" + (uint)alTrackIDList[0];
                        alTrackIDList.RemoveAt(0);
                        readerTrack = mysql_cmd.ExecuteReader();
                        mysql_cmd.Dispose();

                        readerTrack.Read();
                    }
                }
                else
                {
                    bContinue = readerTrack.Read();
                }

                // Secs and primary artist are found by name because their positions move: with
                // rating present, secs sits at position 11, and from schema 106, with rating
                // removed, it sits at 10. All other track columns are read by their fixed i*
                // positions.
                int iSecsOrdinal = readerTrack.GetOrdinal(schema.indexTracks.sSecs);
                int iPrimaryArtist = readerTrack.GetOrdinal(schema.indexTracks.sPrimaryArtist);

                // Same role as in the SQLite scan: remembers the last album turned into a
                // compilation by the contributor count, starting at -2 so no album id matches.
                int nLastCompilation = -2;

                while (bContinue)
                {
                    #region process track
                    #region track columns
                    MooseOptions.AddToLog("Processing readerTrack");
                    int nTrackID = 0;
                    string sTrackTitle = "";
                    bool bTrackAudio = false;
                    string sTrackContentType = "";
                    int iRating = -1;
                    int nDisc = -1;

                    try
                    {
                        // Title by position: raw bytes decoded as UTF-8 first, then decoded text
                        // as fallback; an empty title later keeps the row from becoming a song.
                        byte[] o = (byte[])readerTrack.GetValue(schema.indexTracks.iTITLE);
                        sTrackTitle = System.Text.Encoding.UTF8.GetString(o, 0, o.Length);
                    }
                    catch
                    {
                        try
                        {
                            sTrackTitle = MooseForm.stringDecode(readerTrack.GetString(schema.indexTracks.iTITLE));
                        }
                        catch { }
                    }
                    try
                    {
                        // The id is read unsigned and cast to int; an unreadable id leaves 0.
                        nTrackID = (int)readerTrack.GetUInt32(schema.indexTracks.iID);
                    }
                    catch { }

                    try
                    {
                        bTrackAudio = readerTrack.GetBoolean(schema.indexTracks.iAUDIO);
                    }
                    catch { }
                    try
                    {
                        sTrackContentType = readerTrack.GetString(schema.indexTracks.iCONTENTTYPE);
                    }
                    catch { }
                    try
                    {
                        // Rating is read only while the schema still has the column and the value
                        // is not NULL; the byte read limits it to 0–255, and all other cases leave
                        // -1.
                        if (schema.indexTracks.sRating != "")
                        {
                            if (!readerTrack.IsDBNull(schema.indexTracks.iRATING))
                            {
                                try
                                {
                                    iRating = readerTrack.GetByte(schema.indexTracks.iRATING);
                                }
                                catch { }
                            }
                        }
                        else
                            iRating = -1;
                    }
                    catch { }

                    if (!readerTrack.IsDBNull(schema.indexTracks.iDISC))
                    {
                        try
                        {
                            nDisc = (int)readerTrack.GetUInt32(schema.indexTracks.iDISC);
                        }
                        catch { }
                    }

                    MooseOptions.AddToLog("Processed readerTrack");
                    #endregion

                    #region trackAudio = 0 make a playlist
                    if (!bTrackAudio)
                    {
                        // Playlist rows are handled as in the SQLite scan, except that url and age
                        // are read by position; the age counts seconds from the Unix epoch.
                        if (sTrackContentType == "ssp" || sTrackContentType == "m3u" || sTrackContentType == "pls")
                        {
                            MooseOptions.AddToLog("Found playlist: '" + sTrackTitle + "' - id: " + nTrackID);

                            string sPlaylistLocalPath = "";
                            int nPlaylistAge = 0;

                            try
                            {
                                sPlaylistLocalPath = MooseForm.stringDecode(readerTrack.GetString(schema.indexTracks.iURL));
                            }
                            catch { }
                            try
                            {
                                nPlaylistAge = (int)readerTrack.GetUInt32(schema.indexTracks.iAGE);
                            }
                            catch { }

                            DateTime dtBase = new DateTime(1970, 01, 01);
                            DateTime dtTimestamp = dtBase.AddSeconds(nPlaylistAge);

                            library.AddPlaylist(sTrackTitle, sPlaylistLocalPath, nTrackID, dtTimestamp);
                        }
                        else
                        {
                            if (sTrackContentType == "lnk" || sTrackContentType == "dir" || sTrackContentType == "cpl" || sTrackContentType == "cue" || sTrackContentType == "cur")
                            {
                                //skip - audio is set for these, but we dont want them
                            }
                            else
                            {
                                MooseOptions.AddToLog("Skipping '" + sTrackTitle + "' - id: " + nTrackID);
                            }
                        }
                    }
                    #endregion
                    #region have an audio track
                    else
                    {
                        #region track columns
                        int nTrackNum = 0;
                        bool bTrackLossless = false;
                        string sTrackLocalPath = "";
                        int nTrackAge = 0;
                        int nAlbumID = -1;

                        float fSecs = 0f;
                        int nPrimaryArtist = -1;

                        // Audio columns are read by position, with unsigned values cast to int;
                        // each read has its own try block, so one bad value keeps its default
                        // without dropping the row.
                        try
                        {
                            nTrackNum = (int)readerTrack.GetUInt32(schema.indexTracks.iTRACKNUM);
                        }
                        catch { }
                        try
                        {
                            bTrackLossless = readerTrack.GetBoolean(schema.indexTracks.iLOSSLESS);
                        }
                        catch { }
                        try
                        {
                            sTrackLocalPath = MooseForm.stringDecode(readerTrack.GetString(schema.indexTracks.iURL));
                        }
                        catch { }
                        try
                        {
                            nTrackAge = (int)readerTrack.GetUInt32(schema.indexTracks.iAGE);
                        }
                        catch { }
                        try
                        {
                            nAlbumID = (int)readerTrack.GetUInt32(schema.indexTracks.iALBUM);
                        }
                        catch { }

                        fSecs = 0f;
                        if (!readerTrack.IsDBNull(iSecsOrdinal))
                        {
                            try
                            {
                                fSecs = readerTrack.GetFloat(iSecsOrdinal);
                            }
                            catch {}
                        }
                        nPrimaryArtist = -1;
                        if (!readerTrack.IsDBNull(iPrimaryArtist))
                        {
                            try
                            {
                                nPrimaryArtist = readerTrack.GetInt32(iPrimaryArtist);
                            }
                            catch { }
                        }
                        #endregion

                        string sAlbumValidArtist = "";
                        string sArtistNameSort = "";
                        string sAlbumTitle = "";
                        int nAlbumDBID = -1;
                        int nAlbumYear = -1;
                        int nArtistDBID = -1;
                        string sAlbumCoverArtPath = "";
                        string sArtistID = "";
                        bool bAlbumCompilation = false;
                        List<int> nGenreList = new List<int>();
                        int nAlbumDiscNum = -1;

                        //need to get album stuff as well...

                        MooseOptions.AddToLog("DoMySqlScan: TrackURL: " + sTrackLocalPath);

                        MySqlCommand mysql_cmd2 = mysql_conn2.CreateCommand();

                        MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 1");

                        string sCommandText;
                        // With a contributor_album table, the album query omits the contributor
                        // column and iCONTRIBUTORID is marked -1. Without the table, the
                        // contributor column is selected and later read by name as the artist id.
                        if (bHaveContributorAlbumTable)
                        {
                            schema.indexAlbums.iCONTRIBUTORID = -1;
                            sCommandText = "SELECT " + schema.indexAlbums.QueryStringNew + " FROM albums WHERE id = '" + nAlbumID + "'";
                            mysql_cmd2.CommandText = sCommandText;
                        }
                        else
                        {
                            sCommandText = "SELECT " + schema.indexAlbums.QueryString + " FROM albums WHERE id = '" + nAlbumID + "'";
                            mysql_cmd2.CommandText = sCommandText;
                        }

                        MySqlDataReader readerAlbum = mysql_cmd2.ExecuteReader();
                        mysql_cmd2.Dispose();
                        
                        if (!readerAlbum.Read())
                        {
                            MooseOptions.AddToLog("DoMySqlScan: !readerAlbum.Read");
                            MooseOptions.AddToLog("DoMySqlScan: CommandText was: "+sCommandText);
                            MooseOptions.AddToLog("DoMySqlScan: TrackURL was: " + sTrackLocalPath);
                            MooseOptions.AddToLog("DoMySqlScan: TrackNum was: " + nTrackNum);
                            readerAlbum.Close(); readerAlbum = null;
                        }
                        else
                        {
                            MooseOptions.AddToLog("DoMySqlScan: readerAlbum.Read");

                            #region album columns
                            try
                            {
                                byte[] o = (byte[])readerAlbum.GetValue(schema.indexAlbums.iTITLE);
                                sAlbumTitle = System.Text.Encoding.UTF8.GetString(o, 0, o.Length);
                            }
                            catch
                            {
                                try
                                {
                                    sAlbumTitle = MooseForm.stringDecode(readerAlbum.GetString(schema.indexAlbums.iTITLE));
                                }
                                catch { }
                            }
                            try
                            {
                                nAlbumDBID = (int)readerAlbum.GetUInt32(schema.indexAlbums.iID);
                            }
                            catch { }
                            try
                            {
                                // Year is read as a 16-bit unsigned value; NULL or unreadable
                                // years leave -1.
                                nAlbumYear = readerAlbum.GetUInt16(schema.indexAlbums.iYEAR);
                            }
                            catch { }

                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iARTWORK))
                            {
                                if (schema.indexAlbums.ArtworkIsString)
                                {
                                    try
                                    {
                                        sAlbumCoverArtPath = MooseForm.stringDecode(readerAlbum.GetString(schema.indexAlbums.iARTWORK));
                                    }
                                    catch { }
                                }
                                else
                                {
                                    try
                                    {
                                        int nAlbumArtworkID = (int)readerAlbum.GetUInt32(schema.indexAlbums.iARTWORK);
                                        sAlbumCoverArtPath = nAlbumArtworkID.ToString();
                                    }
                                    catch { }
                                }
                            }

                            // Without a contributor_album table, the album row's contributor value
                            // is the artist id; contributor 7 gives "7", which skips the role
                            // lookups below.
                            if (!bHaveContributorAlbumTable)
                            {
                                try
                                {
                                    sArtistID = MooseForm.stringDecode(Convert.ToString(readerAlbum[schema.indexAlbums.sContributorid]));
                                }
                                catch { }
                            }

                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iDISC))
                            {
                                try
                                {
                                    nAlbumDiscNum = (int)readerAlbum.GetUInt32(schema.indexAlbums.iDISC);
                                }
                                catch { }
                            }

                            bool bCompProblem = true;

                            if (!readerAlbum.IsDBNull(schema.indexAlbums.iCOMPILATION))
                            {
                                try
                                {
                                    bAlbumCompilation = readerAlbum.GetBoolean(schema.indexAlbums.iCOMPILATION);
                                    bCompProblem = false;
                                }
                                catch { }
                            }

                            // Marks the "No album" override. Besides forcing a non-compilation, it
                            // sends the track to the per-track contributor_track lookup below, so
                            // each loose track gets its own artist rather than one album-wide
                            // artist.
                            bool bVAKludge = false;
                            if (!TreatNoAlbumAsVA)
                            {
                                if (string.Compare(sAlbumTitle, "No album", true) == 0)
                                {
                                    bCompProblem = false;
                                    bAlbumCompilation = false;
                                    bVAKludge = true;
                                }
                            }

                            // Reuses the previous track's decision and artist when it belonged to
                            // the same album, exactly as in the SQLite scan.
                            if (bCompProblem)
                            {
                                if (nAlbumDBID == m_nLastAddedAlbumID)
                                {
                                    bCompProblem = false;
                                    bAlbumCompilation = m_bLastAddedAlbumWasCompilation;
                                    if (!bAlbumCompilation)
                                        sAlbumValidArtist = m_sLastArtist;
                                }
                            }

                            if (bCompProblem)
                            {
                                //problemo with album table having a compilation or not
                                //we need to seek out in the Contributor_Album table
                                //role = 1 is artist
                                
                                readerAlbum.Close();
                                readerAlbum = null;

                                if (nAlbumDBID == nLastCompilation)
                                {
                                    MooseOptions.AddToLog("DoMySqlScan: Making album a compilation");
                                    bAlbumCompilation = true;
                                }
                                else
                                {
                                    MooseOptions.AddToLog("DoMySqlScan: Compilation is null, so double-checking");
                                    MySqlCommand mysql_cmdThree = mysql_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 7");

                                    // Counts the Artist-role (1) contributors on the album; more
                                    // than one, such as contributors 7 and 9 on album 42, makes
                                    // the album a compilation and stores 42 in nLastCompilation.
                                    mysql_cmdThree.CommandText = "SELECT COUNT(" +
                                        schema.indexContributorAlbums.sContributor +
                                        ") FROM contributor_album WHERE " +
                                        schema.indexContributorAlbums.sAlbum +
                                        " = '" + nAlbumDBID + "' AND " +
                                        schema.indexContributorAlbums.sRole + "='" +
                                        (int)sqlSchema.ArtistRoles.Artist + "'";

                                    MySqlDataReader readerCompilation = mysql_cmdThree.ExecuteReader();
                                    mysql_cmdThree.Dispose();

                                    int nMultiAlbum = 0;
                                    if (readerCompilation.Read())
                                    {
                                        try
                                        {
                                            nMultiAlbum =(int) readerCompilation.GetInt64(0);
                                        }
                                        catch { }
                                    }

                                    if (nMultiAlbum > 1)
                                    {
                                        MooseOptions.AddToLog("DoMySqlScan: Album has multiple contributors, but isnt flagged as a compilation - bad ss");
                                        bAlbumCompilation = true;
                                        nLastCompilation = nAlbumDBID;
                                    }

                                    readerCompilation.Close();
                                    readerCompilation = null;

                                    mysql_cmdThree.Dispose();
                                }
                            }

                            if (readerAlbum != null)
                            {
                                readerAlbum.Close();
                                readerAlbum = null;
                            }
                            #endregion

                            //Now the potentially different case of a compilation
                            if (bAlbumCompilation || (sArtistID == "" && !bHaveContributorAlbumTable) || bVAKludge)
                            {
                                //get it from contributor_track
                                MooseOptions.AddToLog("DoMySqlScan: Compilation");
                                // The per-track lookup runs in three cases: a compilation, a
                                // database without contributor_album whose album row gave no
                                // artist, or the "No album" override. The first contributor_track
                                // row supplies the artist id as text.
                                MySqlCommand mysql_cmdThree = mysql_conn2.CreateCommand();
                                MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 2");
                                mysql_cmdThree.CommandText = "SELECT " + schema.indexContributorTracks.QueryString + " FROM contributor_track WHERE track = '" + nTrackID + "'";
                                MySqlDataReader readerContributor = mysql_cmdThree.ExecuteReader();
                                mysql_cmdThree.Dispose();
                                if (readerContributor.Read())
                                {
                                    try
                                    {
                                        sArtistID = MooseForm.stringDecode(readerContributor.GetString(schema.indexContributorTracks.iCONTRIBUTOR));
                                    }
                                    catch { }
                                }
                                readerContributor.Close();
                                readerContributor = null;

                                mysql_cmdThree.Dispose();
                            }
                            else if (bHaveContributorAlbumTable && sAlbumValidArtist == "")
                            { //problemo with album table

                                //1=ARTIST 5=ALBUMARTIST
                                sqlSchema.ArtistRoles iPreferredRole = sqlSchema.ArtistRoles.Artist;

                                // Reached only when the contributor_album table exists and no
                                // artist is known yet. A primary artist on the track row wins when
                                // that option is set.
                                if (FavourPrimaryArtistOverArtist && nPrimaryArtist != -1)
                                {
                                    MooseOptions.AddToLog("DoSqLiteScan: Using PrimaryArtist");
                                    sArtistID = nPrimaryArtist.ToString();
                                }
                                else
                                {
                                    MooseOptions.AddToLog("DoMySqlScan: HaveContributorAlbumTable");

                                    // With AlbumArtist favoured, the unfiltered result is not read
                                    // here, so the choice falls through to the single-pass
                                    // collection below; with Artist preferred, the filtered
                                    // query's first row is taken.
                                    if (FavourAlbumArtistOverArtist)
                                        iPreferredRole = sqlSchema.ArtistRoles.AlbumArtist;

                                    MySqlCommand mysql_cmdFive = mysql_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 3");
                                    mysql_cmdFive.CommandText = "SELECT " + schema.indexContributorAlbums.QueryString + " FROM contributor_album WHERE album = '" + nAlbumDBID + "'";
                                    if (iPreferredRole == sqlSchema.ArtistRoles.Artist)

                                        mysql_cmdFive.CommandText += " AND " + schema.indexContributorAlbums.sRole + " = '" + (int)iPreferredRole + "'";

                                    MySqlDataReader readerContributorAlbum = mysql_cmdFive.ExecuteReader();
                                    mysql_cmdFive.Dispose();

                                    if (iPreferredRole == sqlSchema.ArtistRoles.Artist)
                                        if (readerContributorAlbum.Read())
                                        {
                                            try
                                            {
                                                sArtistID = MooseForm.stringDecode(readerContributorAlbum.GetString(schema.indexContributorAlbums.iCONTRIBUTOR));
                                            }
                                            catch { }
                                        }
                                    readerContributorAlbum.Close();
                                    readerContributorAlbum = null;
                                }

                                // A single pass stores each row's contributor under its role, so a
                                // later row of the same role overwrites an earlier one; a row
                                // matching the preferred role sets the artist id directly. For
                                // example, with rows for contributor 7 as Artist and 9 as
                                // AlbumArtist and album artist favoured, the result is "9". With
                                // only a Composer row, none of the kept roles match, the id stays
                                // empty and the track ends up under the placeholder artist.
                                if (string.IsNullOrEmpty(sArtistID))
                                {
                                    MooseOptions.AddToLog("DoMySqlScan: No Contributor");
                                    MooseOptions.AddToLog("Track '" + sTrackLocalPath + "' has no artist role - checking for other roles");

                                    MySqlCommand mysql_cmdFive = mysql_conn2.CreateCommand();
                                    MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 4");
                                    mysql_cmdFive.CommandText = "SELECT " + schema.indexContributorAlbums.QueryString + " FROM contributor_album WHERE album = '" + nAlbumDBID + "'";

                                    MySqlDataReader readerContributorAlbum = mysql_cmdFive.ExecuteReader();
                                    mysql_cmdFive.Dispose();
     
                                    #region initialise artist names
                                    sqlSchema.ArtistRoles iRole = sqlSchema.ArtistRoles.Unknown;

                                    string sArtist = "";
                                    string sAlbumArtist = "";
                                    string sBand = "";
                                    string sTrackArtist = "";
                                    #endregion

                                    while (readerContributorAlbum.Read())
                                    {
                                        string sGenericArtist = "";

                                        try
                                        {
                                            iRole = (sqlSchema.ArtistRoles)(int)readerContributorAlbum.GetUInt32(schema.indexContributorAlbums.iROLE);
                                        }
                                        catch { }
                                        try
                                        {
                                            sGenericArtist = MooseForm.stringDecode(readerContributorAlbum.GetString(schema.indexContributorAlbums.iCONTRIBUTOR));
                                        }
                                        catch { }

                                        if (iRole == sqlSchema.ArtistRoles.Artist)
                                            sArtist = sGenericArtist;
                                        if (iRole == sqlSchema.ArtistRoles.AlbumArtist)
                                            sAlbumArtist = sGenericArtist;
                                        if (iRole == sqlSchema.ArtistRoles.Band)
                                            sBand = sGenericArtist;
                                        if (iRole == sqlSchema.ArtistRoles.TrackArtist)
                                            sTrackArtist = sGenericArtist;

                                        if (iRole == iPreferredRole)
                                            sArtistID = sGenericArtist;
                                    }

                                    // The fallback order mirrors the SQLite scan: album artist if
                                    // favoured, then artist, then album artist if not favoured,
                                    // then band, then track artist.
                                    if (string.IsNullOrEmpty(sArtistID) && FavourAlbumArtistOverArtist)
                                        sArtistID = sAlbumArtist;
                                    if (string.IsNullOrEmpty(sArtistID))
                                        sArtistID = sArtist;
                                    if (string.IsNullOrEmpty(sArtistID) && !FavourAlbumArtistOverArtist)
                                        sArtistID = sAlbumArtist;
                                    if (string.IsNullOrEmpty(sArtistID))
                                        sArtistID = sBand;
                                    if (string.IsNullOrEmpty(sArtistID))
                                        sArtistID = sTrackArtist;

                                    readerContributorAlbum.Close();
                                    readerContributorAlbum = null;
                                }                           
                            }

                            if (string.IsNullOrEmpty(sArtistID) && string.IsNullOrEmpty(sAlbumValidArtist))
                            {
                                MooseOptions.AddToLog("Track '" + sTrackLocalPath + "' has no artist roles at all");
                            }

                            // The contributor row is fetched with the id bound as a parameter.
                            // Display name and sort name are each decoded from UTF-8 bytes first,
                            // with decoded text as fallback; an unreadable id leaves -1.
                            if (!string.IsNullOrEmpty(sArtistID))
                            {
                                MooseOptions.AddToLog("DoMySqlScan: Contributor");
                                MySqlCommand mysql_cmdFive = mysql_conn2.CreateCommand();
                                MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 5");
                                mysql_cmdFive.CommandText = "SELECT " + schema.indexArtists.QueryString + " FROM contributors WHERE id = @id";
                                mysql_cmdFive.Parameters.AddWithValue("@id", sArtistID);

                                MySqlDataReader readerArtist = mysql_cmdFive.ExecuteReader();
                                MooseOptions.AddToLog("DoMySqlScan: mysql_cmd3.ExecuteReader");
                                mysql_cmdFive.Dispose();

                                if (readerArtist.Read())
                                {
                                    try
                                    {
                                        byte[] a = (byte[])readerArtist.GetValue(schema.indexArtists.iNAME);
                                        sAlbumValidArtist = System.Text.Encoding.UTF8.GetString(a, 0, a.Length);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            sAlbumValidArtist = MooseForm.stringDecode(readerArtist.GetString(schema.indexArtists.iNAME));
                                        }
                                        catch { }
                                    }
                                    try
                                    {
                                        nArtistDBID = (int)readerArtist.GetUInt32(schema.indexArtists.iID);
                                    }
                                    catch { }
                                    try
                                    {
                                        byte[] p = (byte[])readerArtist.GetValue(schema.indexArtists.iNAMESORT);
                                        sArtistNameSort = System.Text.Encoding.UTF8.GetString(p, 0, p.Length);
                                    }
                                    catch
                                    {
                                        try
                                        {
                                            sArtistNameSort = MooseForm.stringDecode(readerArtist.GetString(schema.indexArtists.iNAMESORT));
                                        }
                                        catch { }
                                    }
                                }
                                
                                readerArtist.Close();
                                readerArtist = null;

                                MooseOptions.AddToLog("DoMySqlScan: Done Contributor");

                            }
                        }
                        
                        // Collects the track's genre ids from genre_track, keeping each id once in
                        // first-seen order, as in the SQLite scan.
                        MooseOptions.AddToLog("DoMySqlScan: Genre -1");
                        MySqlCommand mysql_cmdFour = mysql_conn2.CreateCommand();
                        MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 6");
                        mysql_cmdFour.CommandText = "SELECT " + schema.indexGenreTracks.QueryString + " FROM genre_track WHERE track = '" + nTrackID + "'";

                        MySqlDataReader readerTrackGenre = mysql_cmdFour.ExecuteReader();
                        mysql_cmdFour.Dispose();

                        int nGenres = 0;
                        while (readerTrackGenre.Read())
                        {
                            nGenres++;
                            try
                            {
                                int nTrackGenre = (int)readerTrackGenre.GetUInt32(schema.indexGenreTracks.iGENRE);
                                if (!nGenreList.Contains(nTrackGenre))
                                {
                                    nGenreList.Add(nTrackGenre);
                                }
                            }
                            catch { }
                        }

                        readerTrackGenre.Close();
                        readerTrackGenre = null;

                        //yay, got enough info to create a track
                        try
                        {
                            #region add track
                            // Adding the song and updating progress sit inside one try block: a
                            // failure is logged and the loop moves on to the next track.
                            if (sTrackTitle != "")
                            {
                                MooseOptions.AddToLog("DoMySqlScan: moo");

                                if (sAlbumValidArtist == "") // dont create "No artist"
                                {
                                    sAlbumValidArtist = "!No Artist";
                                    sArtistNameSort = "";
                                }
                            

                                if (sAlbumTitle == "") // dont create "No album"
                                {
                                    sAlbumTitle = "!No Album";
                                }

                                string sArtistMBID = "";
                                DateTime dtBase = new DateTime(1970, 01, 01);
                                DateTime DateLastAdded = dtBase.AddSeconds(nTrackAge);

                                string sTrackType = sTrackContentType;


                                string tempArtistName = sAlbumValidArtist;
                                // A compilation album is filed under "Various Artists", while
                                // tempArtistName keeps the performer name for the song.
                                if (bAlbumCompilation)
                                {
                                    sAlbumValidArtist = "Various Artists";
                                    sArtistNameSort = "Various Artists";
                                }

                                #region find artist
                                Library.Artist thisArtist = library.FindArtist(sAlbumValidArtist);
                                if (thisArtist == null)
                                {
                                    thisArtist = library.AddArtist(sAlbumValidArtist, sArtistMBID, DateLastAdded, nArtistDBID, sArtistNameSort);
                                    Library.LastArtist = thisArtist;
                                }

                                if (thisArtist.DateLastWritten < DateLastAdded)
                                    thisArtist.DateLastWritten = DateLastAdded;
                                #endregion

                                #region find album
                                Library.Album myAlbum = thisArtist.FindAlbum(nAlbumDBID);
                                if (myAlbum == null)
                                {
                                    myAlbum = library.AddAlbum(thisArtist, sAlbumTitle, DateLastAdded, sTrackType, nAlbumYear, nAlbumDBID, sAlbumCoverArtPath, nAlbumDiscNum);
                                    Library.Artist.LastAlbum = myAlbum;
                                }
                                #endregion

                                m_nLastAddedAlbumID = myAlbum.ID;
                                m_bLastAddedAlbumWasCompilation = bAlbumCompilation;
                                if (!bAlbumCompilation)
                                    m_sLastArtist = sAlbumValidArtist;
                                else
                                    m_sLastArtist = "";

                                library.AddSong(myAlbum, sTrackTitle, DateLastAdded, nTrackNum, bTrackLossless, sTrackLocalPath, nTrackID, iRating, nGenreList, nDisc, tempArtistName, fSecs);
                            }
                            #endregion

                            #region display
                            // i counts audio tracks that reach this point and supplies the final
                            // track count. Progress updates when i divides evenly by total/500 +
                            // 1: for 25,000 tracks the divisor is 51, giving updates at 51, 102
                            // and so on, about 490 in all; below 500 tracks the divisor is 1 and
                            // every track updates.
                            if ((i = i + 1) % ((int)(nTotalTracks / 500) + 1) == 0)
                            {
                                string sProgText = string.Format("({0}) - {1} of {2}", sAlbumValidArtist, i, nTotalTracks);
                                m_frmProgress.SetProgressTotalValue((double)i / (double)nTotalTracks, "Scanning MySql database: ", sProgText);
                                Application.DoEvents();
                            }
                            #endregion
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCPETION: Adding to library");
                        }
                    }
                    #endregion

                    // A hidden progress form ends the scan early and returns the library as built.
                    // Because the return is inside the try block, the finally block still closes
                    // both connections; the genre pass and Dump are skipped.
                    if (m_frmProgress.Visible == false)
                    {
                        MooseOptions.AddToLog("Cancelled");

                        if (mysql_conn != null) mysql_conn.Close();

                        return (library);
                    }
                    #endregion

                    #region get next track
                    MooseOptions.AddToLog("About to get next track");
                    // The slower scan closes the previous single-row reader, pops the next id,
                    // queries it and advances onto that row; nNextTrackID exists only for the log
                    // message. The fast scan simply reads the next streamed row, and a read error
                    // shows a message, ends the loop and still lets the genre pass run.
                    if (bSlowerScan)
                    {
                        uint nNextTrackID=0;
                        if (alTrackIDList.Count > 0) nNextTrackID = (uint)alTrackIDList[0];
                        try
                        {
                            if (readerTrack != null)
                            {
                                readerTrack.Close();
                                readerTrack = null;
                            }
                            bContinue = (alTrackIDList.Count > 0);
                            if (bContinue)
                            {
                                mysql_cmd.CommandText = "SELECT " + schema.indexTracks.QueryString + " FROM tracks WHERE " + schema.indexTracks.QueryStringWhereID + "=" + (uint)alTrackIDList[0];
                                alTrackIDList.RemoveAt(0);
                                readerTrack = mysql_cmd.ExecuteReader();
                                mysql_cmd.Dispose();

                                readerTrack.Read();
                            }
                        }
                        catch
                        {
                            MooseOptions.AddToLog("Problem with slow scan (Count: " + alTrackIDList.Count + ") (ID: " + nNextTrackID + ")");
                        }
                    }
                    else
                    {
                        try
                        {
                            bContinue = readerTrack.Read();
                        }
                        catch (Exception e)
                        {
                            MooseOptions.AddToLog("EXCEPTION: MySQL scanning - readerTrack.Read: " + e.Message);
                            MessageBox.Show("Problem MySql scanning: " + e.Message + " (try turning off fast scan)", "MySql Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);

                            bContinue = false;
                        }
                    }
                    #endregion
                }
                if (readerTrack != null)
                    readerTrack.Close();
                readerTrack = null;

                #region Add Genres
                MooseOptions.AddToLog("DoMySqlScan: Populate Genres");
                // Genres are loaded on the second connection after all tracks; an unreadable id is
                // added as -1.
                mysql_cmd = mysql_conn2.CreateCommand();
                MooseOptions.AddToLog("DoMySqlScan: mysql_conn2.CreateCommand 7");
                mysql_cmd.CommandText = "SELECT " + schema.indexGenres.QueryString + " FROM genres";
                MySqlDataReader reader = mysql_cmd.ExecuteReader();
                mysql_cmd.Dispose();

                while (reader.Read())
                {
                    long iGenreID = -1;
                    string sGenreName = "";
                    try
                    {
                        iGenreID = (int)reader.GetUInt32(schema.indexGenres.iID);
                    }
                    catch { }
                    try
                    {
                        sGenreName = MooseForm.stringDecode(reader.GetString(schema.indexGenres.iNAME));
                    }
                    catch { }

                    library.AddGenre(sGenreName, (int) iGenreID);
                }
                reader.Close();
                reader = null;
                #endregion

                // Sets the bar to complete before logging the summary.
                m_frmProgress.SetProgressTotalValue((double)1);
                Application.DoEvents();

                // Elapsed time is the TickCount difference in milliseconds divided by 1000 and
                // shown to two decimals, so 12,340 ms is logged as 12.34 seconds.
                string sDone = string.Format("MySql scan successful ({0} tracks, took {1:0.00} seconds)", i, (Environment.TickCount - nStartTicks) / 1000d);
                MooseOptions.AddToLog(sDone);
            }
            catch (System.DllNotFoundException e)
            {
                MooseOptions.AddToLog("EXCEPTION: " + e.Message);
                string sErr = "Unable to locate the MySQL support DLL (MySql.Data.dll). Further details can be found on the Moose website.";
                MessageBox.Show(sErr, "MySQL Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (MySqlException e)
            {
                MooseOptions.AddToLog("EXCEPTION: MySQL scanning: " + e.Message);
                MessageBox.Show("Problem MySql scanning: " + e.Message, "MySql Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: MySQL scanning: " + e.Message);
                MessageBox.Show("Problem MySql scanning: " + e.Message, "MySql Scanning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            finally
            {
                // Runs on every exit from the main try block, including the cancel return and the
                // error handlers.
                if (mysql_conn != null) mysql_conn.Close();
                if (mysql_conn2 != null) mysql_conn2.Close();
            }
            MooseOptions.AddToLog("DoMySqlScan: All happy");
            library.Dump();
            return (library);
        }
        #endregion

        /// <summary>
        /// Opens a connection only to read the last-rescan time, then closes it. Any connection
        /// failure, missing row or unparsable value returns the Unix epoch. The value is seconds
        /// since the epoch, so a stored "3600" returns one hour after it.
        /// </summary>
        public static DateTime GetLastRescanTime(string sServer, string sUser, string sPassword, string sDBName, string sPort)
        {
            MooseOptions.AddToLog("GetLastRescanTime: '" + sServer + "' '" + sDBName + "' '" + sUser + "' '" + sPort + "'");

            MySqlConnection mysql_conn = null;
            bool bCancelled = false;

            try
            {
                mysql_conn = NewConnection(sServer, sUser, sPassword, sDBName, sPort);

                if (mysql_conn != null)
                {
                    // The connection timeout is read only so it can be logged before Open is
                    // attempted.
                    int iTimeout = mysql_conn.ConnectionTimeout;

                    MooseOptions.AddToLog("GetLastRescanTime: mysql connection created, timeout: " + iTimeout);

                    mysql_conn.Open();

                    MooseOptions.AddToLog("GetLastRescanTime: opened");
                }
                else
                {
                    MooseOptions.AddToLog("GetLastRescanTime: null connection");
                    bCancelled = true;
                }
            }
            catch (System.DllNotFoundException e)
            {
                MooseOptions.AddToLog("EXCEPTION: " + e.Message);
                bCancelled = true;
            }
            catch (MySqlException e)
            {
                MooseOptions.AddToLog("EXCEPTION: Error connecting to the MySql server: " + e.Message);
                bCancelled = true;

            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: Error connecting to MySql: " + e.Message);
                bCancelled = true;
            }

            DateTime dtLastScan = new DateTime(1970, 01, 01);

            // The query runs only when the connection opened; otherwise the epoch set above is
            // returned.
            if (!bCancelled)
            {
                MySqlCommand mysql_cmdLastScan = mysql_conn.CreateCommand();

                mysql_cmdLastScan.CommandText = "SELECT value FROM slimserver.metainformation WHERE name = \"lastRescanTime\";";

                MySqlDataReader readerLastScan = null;

                int nLastRescanAge = 0;
                try
                {
                    readerLastScan = mysql_cmdLastScan.ExecuteReader();
                    if (readerLastScan.Read())
                        nLastRescanAge = int.Parse(readerLastScan.GetString(0));
                }
                catch { }

                if (readerLastScan != null)
                    readerLastScan.Close();

                DateTime dtLastScanBase = new DateTime(1970, 01, 01);
                dtLastScan = dtLastScanBase.AddSeconds(nLastRescanAge);
                MooseOptions.AddToLog("metainformation.lastRescanTime: " + nLastRescanAge + " " + dtLastScan.ToString());

                try
                {
                    mysql_conn.Close();
                }
                catch {}
            }

            return dtLastScan;
        }

        /// <summary>
        /// Builds the connection string used by both SQLite entry points. The default command
        /// timeout is 5 seconds, and FailIfMissing makes opening a missing file throw instead of
        /// creating an empty database. WAL journal mode is appended as raw text after the builder's
        /// output, and only when a current now-playing server is known and its version check
        /// passes.
        /// </summary>
        public static string GetSQLiteConnectionString(string sDBFile)
        {
                SQLiteConnectionStringBuilder connBuilder = new SQLiteConnectionStringBuilder();
                
                connBuilder.DataSource = sDBFile;
                connBuilder.Version = 3;
                connBuilder.DefaultTimeout = 5;
                connBuilder.FailIfMissing = true;
                connBuilder.LegacyFormat = false;
                
                string sConnectionString = connBuilder.ConnectionString;

                if (MooseForm.NowPlaying != null && MooseForm.NowPlaying.ServerInfo != null && MooseForm.NowPlaying.ServerInfo.VersionSevenPointSixPointOneOrGreater())
                    sConnectionString += ";Journal Mode=WAL;";
            
            return (sConnectionString);
        }
        
        /// <summary>
        /// Reads only the last-rescan time from an SQLite file. Each failure while opening (missing
        /// native library, SQLite error or anything else) is logged and returns the Unix epoch, as
        /// does a missing row or an unparsable value.
        /// </summary>
        public static DateTime GetLastRescanTimeSQLite(string sDBFile)
        {
            MooseOptions.AddToLog("GetLastRescanTimeSQLite: '" + sDBFile + "'");


            SQLiteConnection sqlite_conn = null;
            bool bCancelled = false;
            string sSQLiteVersion;
            string sConnectionString = "";

            try
            {
                // The library version is read only so it can be logged; it sits inside the try
                // block, so any exception it throws is handled by the catches below.
                sSQLiteVersion = SQLiteConnection.SQLiteVersion;
                MooseOptions.AddToLog("GetLastRescanTimeSQLite using: " + sSQLiteVersion);

                sConnectionString = ScanDB.GetSQLiteConnectionString(sDBFile);

                sqlite_conn = new SQLiteConnection(sConnectionString);
                sqlite_conn.Open();
            }
            catch (System.DllNotFoundException e)
            {
                MooseOptions.AddToLog("EXCEPTION: GetLastRescanTimeSQLite - " + e.Message);
                bCancelled = true;
            }
            catch (System.Data.SQLite.SQLiteException e)
            {
                MooseOptions.AddToLog("EXCEPTION: GetLastRescanTimeSQLite - SQLite Error connecting to db with (" + sConnectionString + "): " + e.Message);
                bCancelled = true;
            }
            catch (System.Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: GetLastRescanTimeSQLite - general error connecting to Sqlite: " + e.Message);
                bCancelled = true;
            }

            DateTime dtLastScan = new DateTime(1970, 01, 01);

            if (!bCancelled)
            {
                SQLiteCommand sqlite_cmd = sqlite_conn.CreateCommand();
                sqlite_cmd.CommandText = "SELECT value FROM metainformation WHERE name = \"lastRescanTime\";";

                SQLiteDataReader sqlite_reader = null;

                int nLastRescanAge = 0;
                try
                {
                    sqlite_reader = sqlite_cmd.ExecuteReader();
                    if (sqlite_reader.Read())
                        nLastRescanAge = int.Parse(sqlite_reader.GetString(0));
                }
                catch { }

                if (sqlite_reader != null)
                    sqlite_reader.Close();

                DateTime dtLastScanBase = new DateTime(1970, 01, 01);
                dtLastScan = dtLastScanBase.AddSeconds(nLastRescanAge);
                MooseOptions.AddToLog("metainformation.lastRescanTime: " + nLastRescanAge + " " + dtLastScan.ToString());

                try
                {
                    sqlite_conn.Close();
                }
                catch { }
            }
            
            return dtLastScan;
        }

    }
    #endregion
}

/*
 * Fills three linked views from the Library (an artist list box, an album list box and a
 * virtual-mode song grid) and keeps their selections consistent with each other. The population
 * methods build a SortedList whose string keys encode the chosen sort mode, then copy its values
 * into a list box or into m_lstSongs, which the grid reads lazily through CellValueNeeded.
 * Selecting in one view re-populates and re-selects the others, with m_bPopulateBoxes turned off
 * meanwhile so the list box selection handlers ignore the programmatic selection changes. The
 * m_bAlbumsListAll and m_bSongsListAll flags skip listing everything again when the unfiltered
 * view is already shown. The play buttons gather songs, albums or artists from the current
 * selection and hand them to the PlayLibraryItems or PlayLibraryItem delegates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Moose;
using Moose.Properties;

namespace Moose
{
    public partial class LibraryControl : UserControl
    {
        /// <summary>
        /// Builds a sort key from m_smArtistSortMode and adds the artist under it. The running
        /// counter is appended so that artists with the same name or date still get distinct keys,
        /// because SortedList.Add throws on a duplicate key. For example, NAME mode with "Abba" and
        /// counter 3 gives "abba 3". RANDOM puts a five-digit random number (0 to 99998) in front
        /// of the name. Any other sort mode returns without adding, so that artist is not listed.
        /// Any exception, such as a null name, is logged and the artist is skipped.
        /// </summary>
        private void AddArtistToSortedList(SortedList mySL, Library.Artist artist, int nCounter)
        {
            string sKey;
            try
            {
                // The "s" format gives a sortable timestamp (year first, zero padded), so the
                // string order of the keys follows time order. The counter is appended with no
                // separating space.
                if (m_smArtistSortMode == MooseOptions.SORT_MODE.NAME)
                    sKey = artist.Name.ToLower() + " " + nCounter.ToString();
                else if (m_smArtistSortMode == MooseOptions.SORT_MODE.DATE)
                    sKey = artist.DateLastWritten.ToString("s") + nCounter.ToString();
                else if (m_smArtistSortMode == MooseOptions.SORT_MODE.ARTISTSORT)
                {
                    // ARTISTSORT falls back to the display name when the artist has no sort name,
                    // so every artist still gets a key.
                    string s = artist.NameSort;
                    if (string.IsNullOrEmpty(s))
                        s = artist.Name;
                    sKey = s.ToLower() + " " + nCounter.ToString();
                }
                else if (m_smArtistSortMode == MooseOptions.SORT_MODE.RANDOM)
                    sKey = String.Format("{0:00000}",m_rnd.Next(99999)) + " " + artist.Name.ToLower() + " " + nCounter.ToString();
                else
                    return;

                mySL.Add(sKey, artist);
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: populateArtistsBox adding to ui");
            }
        }
    
        /// <summary>
        /// Only acts while m_bPopulateBoxes is true. For each selected artist it refills the album
        /// and song views filtered to that artist. The first pass clears both views and later
        /// passes append, so a multi-selection shows the union of the selected artists' albums and
        /// songs. The album view also keeps the current genre selection held in
        /// m_lstSelectedGenres.
        /// </summary>
        private void listBoxArtists_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs before the null check so that the sort buttons are updated even when the
            // selection has just been emptied.
            SortButtonGreying();

            if (listBoxArtists.SelectedItem == null)
                return;

            try
            {
                // Other handlers set m_bPopulateBoxes to false while they select artists in code,
                // so that this handler does not refill the albums and songs under them.
                if (m_bPopulateBoxes)
                {
                    bool bClear = true;
                    string sArtist;
                    foreach (Library.Artist art in listBoxArtists.SelectedItems)
                    {
                        sArtist = art.ToString();
                        // The " <all>" entry, with its leading space, is mapped to an empty
                        // artist, which the populate methods treat as "no artist filter".
                        if (sArtist == " <all>")
                        {
                            sArtist = "";
                        }

                        populateAlbumsBox("", m_lstSelectedGenres, sArtist,bClear, null);
                        populateSongsBox("", sArtist,null,bClear);

                        // After the first artist, later artists are appended rather than replacing
                        // the views.
                        bClear = false;
                   }
                }
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: listBoxArtists_SelectedIndexChanged");
            }
        }

        /// <summary>
        /// Read by populateAlbumsBox: when true, the sorted albums are added from last to first.
        /// </summary>
        public bool TabAlbumsReverseSort
        {
            get { return m_bTabAlbumsReverseSort; }
            set { m_bTabAlbumsReverseSort = value; }
        }

        /// <summary>
        /// Convenience overload: applies the current genre selection and always clears the box
        /// first.
        /// </summary>
        public void populateAlbumsBox(string sFilter, string sArtist)
        {
            populateAlbumsBox(sFilter, m_lstSelectedGenres, sArtist, true, null);
        }

        /// <summary>
        /// Lists exactly the given albums. The empty filter and artist with null genres send
        /// populateAlbumsBox down its lstAlbums branch, which ignores filtering.
        /// </summary>
        public void populateAlbumsBox(List<Library.Album> lstAlbums)
        {
            populateAlbumsBox("",null,"",true,lstAlbums);
        }

        /// <summary>
        /// Re-lists the albums currently shown so that a changed sort mode or reverse flag takes
        /// effect on the same set. The items are copied first because populateAlbumsBox clears
        /// listBoxAlbums.Items before it reads the list.
        /// </summary>
        public void RePopulateAlbumsBox()
        {
            MooseOptions.AddToLog("RePopulateAlbumsBox");

            List<Library.Album> lst = new List<Library.Album>();
            foreach (Library.Album album in listBoxAlbums.Items)
            {
                lst.Add(album);
            }
            populateAlbumsBox(lst);
        }

        /// <summary>
        /// Main album population. The method records the request, decides whether the unfiltered
        /// view is already showing, and optionally clears the box. It then fills a SortedList
        /// either from lstAlbums or by scanning every artist's albums against the artist,
        /// filter-word and genre tests. Finally it adds the values in forward or reverse key order
        /// and reports the count through SetStatusText. The bClear=false path lets
        /// listBoxArtists_SelectedIndexChanged append one artist's albums after another.
        /// </summary>
        public void populateAlbumsBox(string sFilter, ArrayList lstGenres, string sArtist, bool bClear, List<Library.Album> lstAlbums)
        {
            MooseOptions.AddToLog("populateAlbumsBox " + sFilter + ", " + sArtist + ", " + bClear);
            if (lstAlbums != null)
                MooseOptions.AddToLog("populateAlbumsBox lstAlbums: " + lstAlbums.Count);

            SortButtonGreying();
            try
            {
                // The last filter and artist are kept in fields whether or not the box is then
                // refilled.
                m_sLastPopulateAlbumsFilter = sFilter;
                m_sLastPopulateAlbumsArtist = sArtist;
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox - 1");
            }

            // With no list box or no Library the box is left as it is, but the status text is
            // still updated below.
            if (listBoxAlbums != null && Library != null)
            {
                try
                {
                    // Unfiltered shortcut: a request with no filter, artist, album list or genres
                    // returns at once if the previous call already listed everything, so the
                    // status text is skipped too. Any filtered call resets the flag, so the next
                    // unfiltered call lists everything again.
                    if (sFilter == "" && sArtist == "" && lstAlbums == null && (lstGenres == null || lstGenres.Count == 0))    
                    {
                        if (m_bAlbumsListAll == true)
                            return;

                        m_bAlbumsListAll = true;
                    }
                    else
                    {
                        m_bAlbumsListAll = false;
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox - 2");
                }

                // Redrawing is suspended until EndUpdate further down. Without bClear the new
                // albums are appended to whatever the box already holds.
                listBoxAlbums.BeginUpdate();
                if (bClear == true)
                {
                    listBoxAlbums.Items.Clear();
                }

                Cursor old = Cursor;
                Cursor = Cursors.WaitCursor;
                
                // The SortedList is local to each call, so keys only need to be unique within it.
                // nCounter gives every album added in this call its own suffix.
                SortedList mySL = new SortedList();
                int nCounter = 0;
                try
                {
                    if (lstAlbums != null)
                    {
                        foreach (Library.Album al in lstAlbums)
                        {
                            AddAlbumToSortedList(mySL, al, nCounter++);
                        }
                    }
                    else
                    {
                        string[] arrFilter = null;
                        // The filter is split on single spaces into words for FilterMatch, so
                        // "abbey road" becomes ["abbey", "road"].
                        if (sFilter.Length > 0)
                            arrFilter = sFilter.Split(' ');

                        foreach (Library.Artist artist in Library.ListArtists)
                        {
                            // Artist matching is a case-insensitive whole-name comparison. An
                            // empty sArtist accepts every artist.
                            if ((sArtist.Length == 0) || (artist.Name.ToLower().CompareTo(sArtist.ToLower()) == 0))
                            {
                                // The artist name is appended to the album text tested by the
                                // filter only while the artist list box is empty. For example,
                                // album "Abbey Road" by "The Beatles" is then tested as "abbey
                                // road the beatles". Once the artist box has items, only the album
                                // name and its genres are tested.
                                string sArtistPad = " " + artist.Name.ToLower();
                                if (listBoxArtists.Items.Count > 0)
                                    sArtistPad = "";

                                foreach (Library.Album album in artist)
                                {
                                    bool bMatchFilter = false;
                                    // With neither a filter nor an artist, every album passes.
                                    // Otherwise the album text is tried first, then each of the
                                    // album's genre names, and a single genre hit is enough
                                    // because of the |=.
                                    if (arrFilter == null && sArtist.Length == 0)
                                        bMatchFilter = true;
                                    else if (FilterMatch(album.Name.ToLower() + sArtistPad, arrFilter))
                                        bMatchFilter = true;
                                    else
                                    {
                                        List<int> idg = album.GetGenres();
                                        foreach (int ig in idg)
                                        {
                                            string sGenre = Library.GetGenre(ig,false);
                                            bMatchFilter |= FilterMatch(sGenre.ToLower(), arrFilter);
                                        }
                                    }
                                    // Selected genres are checked only after the text test has
                                    // passed. AlbumGenreMatch then decides, so it can exclude an
                                    // album but never bring back one that failed the text test.
                                    if (bMatchFilter == true && lstGenres != null && lstGenres.Count > 0)
                                    {
                                        bMatchFilter = AlbumGenreMatch(lstGenres, album);
                                    }

                                    if (bMatchFilter == true)
                                    {
                                        if (bMatchFilter == true)
                                        {
                                            // Post-increment: the first album added gets suffix 0.
                                            AddAlbumToSortedList(mySL, album, nCounter++);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox - 3");
                }

                try
                {
                    if (mySL != null)
                    {
                        MooseOptions.AddToLog("DoSearch: mySL count: " + mySL.Count);

                        // Sorted is turned off so that the box keeps the order the SortedList
                        // produced, including the reversed order.
                        listBoxAlbums.Sorted = false;

                        if (TabAlbumsReverseSort == true)
                        {
                            for (int i = mySL.Count - 1; i >= 0; i--)
                            {
                                listBoxAlbums.Items.Add(mySL.GetByIndex(i));
                            }
                        }
                        else
                        {
                            for (int i = 0; i < mySL.Count; i++)
                            {
                                listBoxAlbums.Items.Add(mySL.GetByIndex(i));
                            }
                        }
                    }
                    else
                    {
                        MooseOptions.AddToLog("DoSearch: mySL is null");
                    }
                }
                catch (SystemException exSys)
                {
                    MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox4 - " + exSys.Message + " " + TabAlbumsReverseSort);
                }
                catch (Exception ex)
                {
                    MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox5 - " + ex.Message + " " + TabAlbumsReverseSort);
                }
                mySL = null;

                // The cursor is restored before EndUpdate, whatever happened in the blocks above.
                Cursor = old;
                try
                {
                    listBoxAlbums.EndUpdate();

                    if (listBoxAlbums.Items.Count == 1)
                    {
                        Library.Album selAlbum = (Library.Album)listBoxAlbums.Items[0];
                        listBoxAlbums.BeginUpdate();
                        listBoxAlbums.Items.Clear();
                        listBoxAlbums.Items.Add(selAlbum);
                        listBoxAlbums.EndUpdate();
                    }
                }
                catch
                {
                    MooseOptions.AddToLog("EXCEPTION: populateAlbumsBox13");
                }
            }

            // Reports the number of albums now in the box. The unfiltered early return above never
            // reaches this.
            if (SetStatusText != null)
            {
                SetStatusText(listBoxAlbums.Items.Count.ToString(), "albums", false);
            }
        }

        /// <summary>
        /// Builds the album key for m_smAlbumSortMode. Every key ends with the counter so that
        /// equal names stay distinct. Numeric parts are compared as text: YEAR with 1969, "Abbey
        /// Road" and counter 4 gives "1969 abbey road 4", and TRACKS pads the song count to five
        /// digits, so 12 songs give "00012 ...". GENRE needs a Library; without one, and for DATE
        /// or any mode not listed here, the final branch keys by the last-written date.
        /// </summary>
        private void AddAlbumToSortedList(SortedList mySL, Library.Album album, int nCounter)
        {
            if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.NAME)
            {
                mySL.Add(album.Name.ToLower() + " " + nCounter.ToString(),
                    album);
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.YEAR)
            {
                mySL.Add(album.Year.ToString() + " " + album.Name.ToLower() + " " + nCounter.ToString(),
                    album);
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.FORMAT)
            {
                string sKey = album.ContentType + " " + album.Name.ToLower() + " " + nCounter.ToString();
                mySL.Add(sKey, album);
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.TRACKS)
            {
                if (album.ListSongs != null)
                {
                    String sFormatted = String.Format("{0:00000}", album.ListSongs.Count);
                    mySL.Add(sFormatted + " " + album.Name.ToLower() + " " + nCounter.ToString(),
                        album);
                }
                else
                {
                    mySL.Add("0 " + album.Name.ToLower() + " " + nCounter.ToString(),
                        album);
                }
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.GENRE && this.Library != null)
            {
                // The album's main genre id is turned into a name, simplified or not according to
                // the SimplifyGenres option, so albums group by genre name and then by album name.
                int ig = album.GetMainGenreID();
                string sGenre = Library.GetGenre(ig,MooseForm.Options.SimplifyGenres);
                string sKey = sGenre + " " + album.Name.ToLower() + " " + nCounter.ToString();

                mySL.Add(sKey, album);
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.RANDOM)
            {
                // The random prefix is zero-padded to five digits so that it orders correctly as
                // text. The album name and counter break ties.
                string sRnd = String.Format("{0:00000}", m_rnd.Next(99999));

                mySL.Add(sRnd + " " + album.Name.ToLower() + " " + nCounter.ToString(), 
                    album);
            }
            else if (this.m_smAlbumSortMode == MooseOptions.SORT_MODE.COLOUR)
            {
                string sKey;

                // Albums without an artwork colour get a 999999 prefix. The colour keys below
                // include no album name, only the colour value and the counter.
                if (album.AlbumArtworkColour.IsEmpty)
                {
                    sKey = String.Format("999999 {0} {1:000000}", album.Name.ToLower(),nCounter); //put empties at end
                }
                else
                {
                    switch (MooseForm.Options.ColourSortingMode)
                    {
                        case MooseOptions.ColourSortMode.Hue:
                            // Hue is a float from 0 to 360 that the 000000 format rounds to a
                            // whole number, so 210.4 becomes "000210".
                            sKey = String.Format("{0:000000} {1}", album.AlbumArtworkColour.GetHue(), nCounter);
                            break;
                        case MooseOptions.ColourSortMode.Brightness:
                            // Brightness and saturation lie between 0 and 1 and keep six decimals,
                            // so 0.5 becomes "0.500000".
                            sKey = String.Format("{0:0.000000} {1}", album.AlbumArtworkColour.GetBrightness(), nCounter);
                            break;
                        case MooseOptions.ColourSortMode.Saturation:
                            sKey = String.Format("{0:0.000000} {1}", album.AlbumArtworkColour.GetSaturation(), nCounter);
                            break;

                        case MooseOptions.ColourSortMode.CombinedRGB:
                            // The sum of R, G and B lies between 0 and 765, so six padded digits
                            // always order it correctly as text.
                            int v = album.AlbumArtworkColour.R + album.AlbumArtworkColour.G + album.AlbumArtworkColour.B;
                            sKey = String.Format("{0:000000} {1}", v, nCounter);
                            break;

                        case MooseOptions.ColourSortMode.Red:
                            int r = album.AlbumArtworkColour.R;
                            sKey = String.Format("{0:000000} {1}", r, nCounter);
                            break;

                        case MooseOptions.ColourSortMode.Blue:
                            int b = album.AlbumArtworkColour.B;
                            sKey = String.Format("{0:000000} {1}", b, nCounter);
                            break;

                        case MooseOptions.ColourSortMode.Green:
                            int g = album.AlbumArtworkColour.G;
                            sKey = String.Format("{0:000000} {1}", g, nCounter);
                            break;

                        default:
                        case MooseOptions.ColourSortMode.Average:
                            // Average, and any unlisted colour mode, use only the counter, which
                            // keeps the albums in the order they were added.
                            sKey = String.Format("{0:000000}", nCounter);
                            break;
                    }
                }

                mySL.Add(sKey, album);
            }
            else
            {
                mySL.Add(album.DateLastWritten.ToString("s")+nCounter.ToString(), 
                    album);
            }
        }  

        /// <summary>
        /// Only acts while m_bPopulateBoxes is true. With one album selected, the artist box is
        /// refilled with all artists, and each album's artist is located by its display text and
        /// selected. With several albums selected, the distinct artists are collected, and if there
        /// is more than one the artist box is replaced by just those artists, all selected. For
        /// each selected album, songs are appended to the grid while an artist is selected or only
        /// one album is selected; otherwise the grid is emptied.
        /// </summary>
        private void listBoxAlbums_SelectedIndexChanged(object sender, EventArgs e)
        {
            SortButtonGreying();

            if (listBoxAlbums.SelectedItem == null)
                return;

            bool bResetArtistSelections = false;
            if (m_bPopulateBoxes == true)
            {
                bool bClear = true;

                if (listBoxAlbums.SelectedItems.Count <= 1 || bResetArtistSelections == true)
                {
                    // Refilling the artist box clears its selection, and the loop below then
                    // selects again.
                    populateArtistsBox("");
                }

                List<int> lstArtistIds = new List<int>(); 
                List<Library.Artist> lstArtists = new List<Library.Artist>();
                string sAlbum;
                Library.Artist artist;
                string sArtist;
                int artIndex;
                foreach (Library.Album al in listBoxAlbums.SelectedItems)
                {
                    sAlbum = al.ToString();
                    if (sAlbum == " <all>")
                    {
                        sAlbum = "";
                    }

                    artist = al.Artist;
                    sArtist = artist.ToString();

                    //Avoid events messing up selected items
                    m_bPopulateBoxes = false;
                    if (listBoxAlbums.SelectedItems.Count > 1 && bResetArtistSelections == false)
                    {
                       if (!lstArtists.Contains(artist) )
                            lstArtists.Add(artist);
                    }
                    else
                    {
                        // FindStringExact matches the artist's display text and returns -1 when
                        // the artist is not in the box, in which case nothing is recorded.
                        artIndex = listBoxArtists.FindStringExact(sArtist);
                        if (artIndex != -1)
                        {
                            lstArtistIds.Add(artIndex);
                        }
                    }

                    //Re-enable events as we're back to the user now
                    m_bPopulateBoxes = true;
                    if ((listBoxArtists.SelectedItem != null && listBoxAlbums.SelectedItem != null)
                        || (listBoxAlbums.SelectedItems.Count == 1 && listBoxAlbums.SelectedItem != null))
                    {
                        // The first album clears the grid and later albums append their songs to
                        // it.
                        populateSongsBox("", sArtist, al, bClear);

                        bClear = false;
                    }
                    else
                    {
                        clearSongsBox();
                        m_bSongsListAll = false;
                    }
                }

                // The flag stays false while artists are selected in code, so
                // listBoxArtists_SelectedIndexChanged does not refill the album box and lose the
                // album selection being handled.
                m_bPopulateBoxes = false;

                listBoxArtists.BeginUpdate();

                listBoxArtists.ClearSelected();
                if (lstArtists.Count > 1)
                {
                    // The artist box is replaced by only the collected artists, so selecting every
                    // row selects exactly those artists.
                    populateArtistsBox(lstArtists);
                    for (int j = 0; j < listBoxArtists.Items.Count; j++)
                    {
                        this.SelectArtist(j);
                    }
                }
                else
                {
                    foreach (int j in lstArtistIds)
                    {
                        this.SelectArtist(j);
                    }
                }

                listBoxArtists.EndUpdate();

                lstArtistIds.Clear();

                m_bPopulateBoxes = true;
            }
        }

        /// <summary>
        /// Only the grid rows are cleared. The backing m_lstSongs is cleared separately by
        /// populateSongsBox.
        /// </summary>
        public void clearSongsBox()
        {
            gvSongs.Rows.Clear();
        }

        /// <summary>
        /// Convenience overload that always clears the grid first.
        /// </summary>
        public void populateSongsBox(string sFilter, string sArtist, Library.Album pAlbum)
        {
            populateSongsBox(sFilter, sArtist, pAlbum,true);
        }

        /// <summary>
        /// Rebuilds m_lstSongs for the artist, album and filter given, then resizes the virtual
        /// grid to it. Each matching album's songs are sorted on their own, because mySL is cleared
        /// per album, and appended in Library order. Within an album, songs are ordered by disc and
        /// then by their text. Empty sArtist or a null pAlbum means no restriction on that level,
        /// and pAlbum is compared by reference. With bClear false the songs are appended to the
        /// existing list.
        /// </summary>
        public void populateSongsBox(string sFilter, string sArtist, Library.Album pAlbum, bool bClear)
        {
            SortButtonGreying();

            try
            {
                m_sLastPopulateSongsBoxFilter = sFilter;
                m_sLastPopulateSongsBoxArtist = sArtist;
                m_sLastPopulateSongsBoxAlbum = pAlbum;

                if (this.Library != null)
                {
                    // Same unfiltered shortcut as for albums. Returning here leaves the method
                    // entirely, so the grid selection and column sizing at the end are skipped as
                    // well.
                    if (string.IsNullOrEmpty(sFilter) && string.IsNullOrEmpty(sArtist) && pAlbum == null)
                    {
                        if (m_bSongsListAll == true)
                            return;

                        m_bSongsListAll = true;
                    }
                    else
                    {
                        m_bSongsListAll = false;
                    }

                    if (bClear == true)
                    {
                        clearSongsBox();
                        m_lstSongs.Clear();
                   }

                    // Seeded from the clock. The numbers only break ties between keys.
                    Random rnd = new Random((int)DateTime.Now.Ticks);

                    SortedList mySL = new SortedList();

                    string[] arrFilter = null;
                    if (sFilter.Length > 0)
                        arrFilter = sFilter.Split(' ');

                    foreach (Library.Artist artist in Library.ListArtists)
                    {
                        if ((sArtist.Length == 0) || (artist.Name.ToLower().CompareTo(sArtist.ToLower()) == 0))
                        {
                            foreach (Library.Album album in artist.ListAlbums)
                            {
                                if ((pAlbum == album) || (pAlbum == null))
                                {
                                    mySL.Clear();
                                    try
                                    {
                                        foreach (Library.Song sng in album)
                                        {
                                            // With no filter, no artist and no album, every song
                                            // passes. In every other case inclusion rests on
                                            // FilterMatch against the song name or, when one is
                                            // set, the track artist.
                                            if ((arrFilter == null && sArtist.Length == 0 && pAlbum == null) ||
                                                (FilterMatch(sng.Name.ToLower(), arrFilter)) ||
                                                (!string.IsNullOrEmpty(sng.TrackArtist) && FilterMatch(sng.TrackArtist.ToLower(), arrFilter)))
                                            {
                                                bool bInclude = false;
                                                try
                                                {
                                                    // In music-only mode songs with a nonzero ID are
                                                    // kept. Songs with ID 0 are kept only if the last
                                                    // four characters of the name, lowercased, are one
                                                    // of the listed endings. Four characters are
                                                    // compared, so "flac" also covers ".flac" and "aiff"
                                                    // covers ".aiff". Names of four characters or fewer
                                                    // are dropped. Any exception while checking keeps
                                                    // the song.
                                                    if (m_bMusicOnlyMode == true)
                                                    {
                                                        if (sng.ID != 0)
                                                            bInclude = true;
                                                        else //unknown UA track type, could be album art
                                                        {
                                                            if (sng.Name.Length > 4)
                                                            {
                                                                string sLastFour = sng.Name.Substring(sng.Name.Length - 4).ToLower();
                                                                if (sLastFour.Equals(".mp3") ||
                                                                    sLastFour.Equals("flac") ||
                                                                    sLastFour.Equals(".flc") ||
                                                                    sLastFour.Equals(".mp2") ||
                                                                    sLastFour.Equals(".ogg") ||
                                                                    sLastFour.Equals(".mp4") ||
                                                                    sLastFour.Equals(".m4a") ||
                                                                    sLastFour.Equals(".m4b") ||
                                                                    sLastFour.Equals(".mov") ||
                                                                    sLastFour.Equals(".ape") ||
                                                                    sLastFour.Equals(".shn") ||
                                                                    sLastFour.Equals(".wav") ||
                                                                    sLastFour.Equals("wave") ||
                                                                    sLastFour.Equals(".wma") ||
                                                                    sLastFour.Equals(".mp+") ||
                                                                    sLastFour.Equals(".mpc") ||
                                                                    sLastFour.Equals(".mus") ||
                                                                    sLastFour.Equals(".aif") ||
                                                                    sLastFour.Equals("aiff")
                                                                    )
                                                                {
                                                                    bInclude = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                        bInclude = true;
                                                }
                                                catch
                                                {
                                                    bInclude = true;
                                                }

                                                if (bInclude == true)
                                                {
                                                    // Songs with no disc number are sorted as disc 1.
                                                    int disc = sng.Disc;
                                                    if (disc < 1)
                                                        disc = 1;

                                                    // The disc is padded to two digits and followed by
                                                    // the song text and a random number from 0 to 9998.
                                                    // For example, disc 0 becomes "01", then "Come
                                                    // Together", then "4821". If a key collides anyway,
                                                    // the Add throws and that song is logged and left
                                                    // out.
                                                    string sKey = string.Format("{0:00}{1}{2}",disc,sng.ToString(),rnd.Next(9999));
                                                    try
                                                    {
                                                        mySL.Add(sKey,
                                                            sng);
                                                    }
                                                    catch
                                                    {
                                                        MooseOptions.AddToLog("EXCEPTION: populatesongs adding to ui 2");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                        MooseOptions.AddToLog("EXCEPTION: populatesongs adding to ui");
                                    }

                                    try
                                    {
                                        if (mySL != null && mySL.Count > 0)
                                        {
                                            for (int i = 0; i < mySL.Count; i++)
                                            {
                                                // Copies the songs in key order onto the end of
                                                // m_lstSongs, which is what the grid rows index
                                                // into.
                                                m_lstSongs.Add((Library.Song)mySL.GetByIndex(i));
                                            }
                                        }
                                    }
                                    catch (SystemException exSys)
                                    {
                                        MooseOptions.AddToLog("EXCEPTION: populatesongsBox4 - " + exSys.Message);
                                    }
                                    catch (Exception ex)
                                    {
                                        MooseOptions.AddToLog("EXCEPTION: populatesongsBox5 - " + ex.Message);
                                    }
                                }
                            }
                        }
                    }

                    try
                    {
                        // The grid holds no data of its own: setting its RowCount is what makes
                        // the new songs appear.
                        AddSongsToControl();
                    }
                    catch
                    {
                        MooseOptions.AddToLog("EXCEPTION: populatesongs adding to control");
                    }
                }

                if (SetStatusText != null)
                {
                    SetStatusText(m_lstSongs.Count.ToString(), "songs", false);
                }


            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: populatesongs");
            }
            // Runs after a normal finish and after a logged exception, but not after the
            // unfiltered early return.
            gvSongs.ClearSelection();
            gvSongs.AutoSizeColumns();
        }

        #region populateSongsBox
        /// <summary>
        /// Puts gvSongs into virtual mode: the grid stores no cell values and asks
        /// gvSongs_CellValueNeeded for each visible cell, by row index into m_lstSongs.
        /// </summary>
        private void gvSongs_Init()
        {
            gvSongs.CellValueNeeded += new DataGridViewCellValueEventHandler(gvSongs_CellValueNeeded);
            gvSongs.VirtualMode = true;
            gvSongs.RowCount = 0;
        }

        /// <summary>
        /// Supplies one cell from m_lstSongs[e.RowIndex], choosing the field by column name. Column
        /// names not listed below leave the value unset. Row indexes above the list's count show
        /// "?".
        /// </summary>
        void gvSongs_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            if (e.RowIndex > m_lstSongs.Count)
            {
                e.Value = "?";
                return;
            }

            // The zeros set the minimum digit count of the index column from the list size, so
            // with 250 songs row 7 shows as "007" and the column orders correctly as text.
            string lpad = "0";
            if (m_lstSongs.Count >= 1000)
                lpad = "0000";
            else if (m_lstSongs.Count >= 100)
                lpad = "000";
            else if (m_lstSongs.Count >= 10)
                lpad = "00";

            Library.Song song = m_lstSongs[e.RowIndex];
          string colName = this.gvSongs.Columns[e.ColumnIndex].Name;
            switch (colName)
            {
                case ("ColumnImage"):
                    e.Value = Resources.media_play16;
                    break;
                case ("ColumnIndex"):
                    e.Value = e.RowIndex.ToString(lpad);
                    break;
                case ("ColumnTrackNum"):
                    e.Value = song.TrackNumber;
                    break;
                case ("ColumnTrack"):
                    e.Value = song.Name;
                    break;
                case ("ColumnArtist"):
                    e.Value = song.TrackArtist;
                    break;
                case ("ColumnBand"):
                    // The band, composer, conductor and comment columns are always shown empty.
                    e.Value = "";
                    break;
                case ("ColumnComposer"):
                    e.Value = "";
                    break;
                case ("ColumnConductor"):
                    e.Value = "";
                    break;
                case ("ColumnAlbumArtist"):
                    e.Value = song.Album.Artist.Name;
                    break;
                case ("ColumnTrackArtist"):
                    e.Value = song.TrackArtist;
                    break;
                case ("ColumnAlbum"):
                    e.Value = song.Album.Name;
                    break;
                case ("ColumnLength"):
                    // A zero length shows as blank. Lengths of an hour or more show hours, so 3725
                    // seconds give "01:02:05", and 245 seconds give "04:05". A value that
                    // TimeSpan.FromSeconds rejects leaves the cell empty.
                    if (song.Secs != 0 && song.Secs != float.NaN)
                    {
                        try
                        {
                            TimeSpan t;
                            t = TimeSpan.FromSeconds(song.Secs);
                            string sFormatted;
                            if (t.Hours > 0)
                                sFormatted = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                    t.Hours,
                                    t.Minutes,
                                    t.Seconds);
                            else
                                sFormatted = string.Format("{0:D2}:{1:D2}",
                                    t.Minutes,
                                    t.Seconds);
                            e.Value = sFormatted;
                        }
                        catch
                        {
                            e.Value = "";
                        }
                    }
                    else
                        e.Value = "";
                    break;
                case ("ColumnYear"):
                    if (song.Album.Year > 0)
                        e.Value = song.Album.Year;
                    else
                        e.Value = "";
                    break;
                case ("ColumnFormat"):
                    e.Value = MooseForm.GetTypeFromPath(song.URL);
                    break;
                case ("ColumnGenre"):
                    string sGenre = "";
                    // Genre ids are turned into names, simplified or not according to the options,
                    // and joined with commas, for example "rock,pop".
                    foreach(int i in song.Genres)
                    {
                        string ig = Library.GetGenre(i,MooseForm.Options.SimplifyGenres);
                        if (string.IsNullOrEmpty(sGenre))
                            sGenre += ig;
                        else
                            sGenre = sGenre + "," + ig;
                    }
                     e.Value = sGenre;
                    break;
                case ("ColumnRating"):
                    // A rating of -1 shows as blank.
                    if (song.Rating == -1)
                        e.Value = "";
                    else
                        e.Value = song.Rating.ToString();
                    break;
                case ("ColumnComment"):
                    e.Value = "";
                    break;
                case ("ColumnDisc"):
                    // A disc of zero or below shows as blank, although sorting treats it as disc
                    // 1.
                    if (song.Disc > 0)
                        e.Value = song.Disc;
                    else
                        e.Value = "";
                    break;
                case ("ColumnID"):
                    e.Value = song.ID;
                    break;
                case ("ColumnURL"):
                    e.Value = song.URL;
                    break;
            }
        }

        /// <summary>
        /// Sets m_bAddingSongsToControl while the selection is cleared and the row count changes.
        /// Any SelectionChanged fired during that returns at once instead of re-selecting artists
        /// and albums. Refresh repaints so that visible cells ask for their new values.
        /// </summary>
        private void AddSongsToControl()
        {
            m_bAddingSongsToControl = true;

            gvSongs.ClearSelection();
            gvSongs.RowCount = m_lstSongs.Count;
            gvSongs.Refresh();

            m_bAddingSongsToControl = false;
        }
#endregion //populateSongsBox

        /// <summary>
        /// Syncs the artist and album boxes to the selected songs. For one row, all artists are
        /// listed, the song's artist's albums are listed, and the artist and album are selected by
        /// display text and scrolled into view. For several rows, all artists are listed with each
        /// song's artist selected, and the album box is replaced by the distinct albums of those
        /// songs, all selected. m_bPopulateBoxes is false throughout, so the list box handlers do
        /// not refill the grid and lose the selection. The catch sets it back to true so it is not
        /// left off.
        /// </summary>
        private void gvSongs_SelectionChanged(object sender, EventArgs e)
        {
            SortButtonGreying();

            if (m_bAddingSongsToControl == true)
                return;

            try
            {
                if (gvSongs.SelectedRows.Count == 0)
                    return;

                if (gvSongs.SelectedRows.Count == 1)
                {
                    // Grid row indexes equal positions in m_lstSongs, because the virtual grid is
                    // sized straight from that list.
                    int index = (gvSongs.SelectedRows[0]).Index;
                    Library.Song song = m_lstSongs[index];
                    Library.Album album = song.Album;
                    Library.Artist artist = album.Artist;

                    m_bPopulateBoxes = false;

                    populateArtistsBox("");
                    populateAlbumsBox("", artist.ToString());

                    // Avoid events causing lots of work, after the selection is right
                    listBoxArtists.ClearSelected();
                    listBoxAlbums.ClearSelected();

                    SelectArtist(listBoxArtists.FindStringExact(artist.ToString()));
                    SelectAlbum(listBoxAlbums.FindStringExact(album.ToString()));

                    m_bPopulateBoxes = true;
                }
                else
                {
                    m_bPopulateBoxes = false;

                    populateArtistsBox("");
                    listBoxArtists.ClearSelected();

                    List<Library.Album> lstAlbums = new List<Library.Album>();

                    foreach (DataGridViewRow row in gvSongs.SelectedRows)
                    {
                        int index = row.Index;
                        Library.Song song = m_lstSongs[index];
                        Library.Album album = song.Album;
                        Library.Artist artist = album.Artist;

                        SelectArtist(listBoxArtists.FindStringExact(artist.ToString()));

                        // Albums are collected without duplicates and then shown as the only items
                        // in the album box.
                        if (!lstAlbums.Contains(album))
                        {
                            lstAlbums.Add(album);
                        }
                    }
                    populateAlbumsBox(lstAlbums);
                    for (int id = 0; id < listBoxAlbums.Items.Count; id++)
                    {
                        listBoxAlbums.SetSelected(id, true);
                    }
                }

                m_bPopulateBoxes = true;
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: gvSongs_SelectionChanged");
                m_bPopulateBoxes = true;
            }
        }

        private void SelectArtist(int nIndex)
        {
            ListBoxSelect(listBoxArtists, nIndex);
        }

        private void SelectAlbum(int nIndex)
        {
            ListBoxSelect(listBoxAlbums, nIndex);
        }

        /// <summary>
        /// A -1 index, such as a failed FindStringExact, is ignored. Otherwise the item is selected
        /// and the box is scrolled so the item sits near the middle. For example, a height of 200
        /// with an ItemHeight of 16 shows 12 rows, so index 30 gives TopIndex 24. A result below
        /// zero, such as index 3, is clamped to 0.
        /// </summary>
        private void ListBoxSelect(ListBox lb, int nIndex)
        {
            if (nIndex != -1)
            {
                lb.SetSelected(nIndex, true);

                int nTop = lb.TopIndex;
                int nVisibleItems = lb.Height / lb.ItemHeight;
                int x = (nIndex - (nVisibleItems / 2));
                if (x < 0)
                    x = 0;
                lb.TopIndex = x;
            }
        }

        /// <summary>
        /// Returns the name of the artist owning the first album, in Library order, whose name
        /// matches sAlbum without regard to case. An empty sAlbum matches the first album of any
        /// artist. Returns "" when there is no Library or no match.
        /// </summary>
        public string FindArtistForAlbum(string sAlbum)
        {
            if (this.Library != null)
            {
                foreach (Library.Artist artist in Library.ListArtists)
                {
                    foreach (Library.Album album in artist.ListAlbums)
                    {
                        if ((sAlbum.Length == 0) || (album.Name.ToLower() == sAlbum.ToLower()))
                        {
                            return artist.Name;
                        }
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Replaces a ".lnk" shortcut inside a path with its target and keeps the rest of the path.
        /// For example, "C:\Music\Fav.lnk\song.mp3" splits into "C:\Music\Fav.lnk" and "\song.mp3".
        /// Paths starting with \\ first try LinkTranslator on the lowercased shortcut file name.
        /// Otherwise, or if that returns "", the .lnk file is read through ShellShortcut. Input
        /// without ".lnk" after its first character, or a shortcut with an empty target, is
        /// returned unchanged.
        /// </summary>
        public string ResolveShortcuts(string sInput)
        {
            if (sInput.ToLower().IndexOf(".lnk") > 0)
            {
                string s1 = sInput.Substring(0, sInput.ToLower().IndexOf(".lnk") + 4);
                string s2 = sInput.Substring(sInput.ToLower().IndexOf(".lnk") + 4);

                // The ".lnk" test above guarantees at least five characters, so taking the first
                // two is in range.
                if (sInput.Substring(0, 2) == @"\\")
                {
                    // The text after the last backslash before ".lnk" is the shortcut's file name.
                    int iLastBackSlashAfterIP = s1.ToLower().LastIndexOf(@"\");

                    string sShortcut = s1.Substring(iLastBackSlashAfterIP + 1);
                    sShortcut = sShortcut.ToLower();
                    LinkTranslator lt = new LinkTranslator(true);
                    string sTranslatedTarget = lt.TranslateNetworkShortcut(sShortcut);

                    if (sTranslatedTarget != "")
                    {
                        return sTranslatedTarget + s2;
                    }
                }
                ShellLink.ShellShortcut sc = new ShellLink.ShellShortcut(s1);
                if (sc.Path.Length > 0)
                {
                    return sc.Path + s2;
                }
            }
            return sInput;
        }

        /// <summary>
        /// Chooses what to play in priority order. First come the selected song rows; then several
        /// selected albums; then every listed album when more than one is listed and none is
        /// selected; then several selected artists. A non-empty result goes to PlayLibraryItems.
        /// Otherwise GetSelectionPath supplies a single entry for PlayLibraryItem. PlayLibraryItem
        /// must be set even when the list delegate is used, because of the first check.
        /// </summary>
        private void DoPlay(QueueMode mode)
        {
            if (PlayLibraryItem == null)
                return;

            if (Library == null)
                return;
         
            ArrayList lstPath = new ArrayList();
            if (gvSongs.SelectedRows.Count >= 1)
            {
                // Keying by row index queues the selected songs in grid order, whatever order
                // SelectedRows yields them in. Row indexes are unique, so Add cannot hit a
                // duplicate key.
                SortedList sl = new SortedList();
                foreach (DataGridViewRow row in gvSongs.SelectedRows)
                {
                    sl.Add(row.Index, m_lstSongs[row.Index]);
                }
        
                foreach (DictionaryEntry song in sl)
                {
                    lstPath.Add(song.Value as Library.Song);
                }
            }
            if (lstPath.Count == 0 && listBoxAlbums.SelectedItems.Count > 1)
            {
                foreach (Library.Album album in listBoxAlbums.SelectedItems)
                {
                    lstPath.Add(album);
                }
            }
            if (lstPath.Count == 0 && listBoxAlbums.Items.Count > 1 && listBoxAlbums.SelectedItems.Count == 0)
            {
                foreach (Library.Album album in listBoxAlbums.Items)
                {
                    lstPath.Add(album);
                }
            }                
            if (lstPath.Count == 0 && listBoxArtists.SelectedItems.Count > 1)
            {
                foreach (Library.Artist artist in listBoxArtists.SelectedItems)
                {
                    lstPath.Add(artist);
                }
            }

            if (lstPath.Count > 0 )
            {
                if (PlayLibraryItems != null)
                {
                    PlayLibraryItems(lstPath, mode);
                }
            }
            else
            {
                string sBrowse, sResolvedSongPath;
                int nSongID = -1;
                int nAlbumID = -1;
                int nArtistID = -1;
                Library.BaseEntry entry = null;
                GetSelectionPath(out sBrowse, out sResolvedSongPath, out nSongID, out nAlbumID, out nArtistID, out entry);

                if (entry != null && this.PlayLibraryItem != null)
                {
                    this.PlayLibraryItem(entry, mode);
                }
            }         
        }

        private void buttonPlay_Click(object sender, EventArgs e)
        {
            DoPlay(QueueMode.Play);
        }

        private void buttonAdd_Click(object sender, EventArgs e)
        {
            DoPlay(QueueMode.Add);
        }

        private void buttonInsert_Click(object sender, EventArgs e)
        {
            DoPlay(QueueMode.Insert);
        }

        /// <summary>
        /// Lists all artists, albums and songs unfiltered, then selects one random row and makes it
        /// the current cell. The grid's SelectionChanged then syncs the artist and album boxes to
        /// that song. Next(nRows) already returns a value from 0 to nRows-1, so the modulo and the
        /// -1 check leave it unchanged.
        /// </summary>
        private void buttonRandom_Click(object sender, EventArgs e)
        {
            populateArtistsBox("");
            populateAlbumsBox("", "");
            populateSongsBox("", "", null);

            int nRows = gvSongs.Rows.Count;
            if (nRows > 0)
            {
                Random rnd = new Random((int)DateTime.Now.Ticks);
                int nRnd = rnd.Next(nRows);

                int nIndex = nRnd % nRows;
                if (nIndex != -1)
                {
                    gvSongs.ClearSelection();
                    gvSongs.Rows[nIndex].Selected = true;
                    gvSongs.CurrentCell = gvSongs.Rows[nIndex].Cells[0];
                }
            }
        }

        /// <summary>
        /// Copies the playing album and artist from the main form into the ref parameters. When the
        /// Library is scanned by folders, non-empty path-derived names are used instead. Returns
        /// false when there is no main form, or when artist, album and title are all empty. The
        /// parameters are filled in even when false is returned, unless the main form is missing.
        /// </summary>
        private bool ShouldCurrentButtonBeEnabled(ref string sAlbum, ref string sArtist)
        {
            if(LibraryForm.m_mainForm == null)
                return false;

            sAlbum = LibraryForm.m_mainForm.PlayingAlbum;
            sArtist = LibraryForm.m_mainForm.PlayingArtist;

            if (Library != null && Library.ScanningMethod == Library.ScanMethod.Folders)
            {
                if (!String.IsNullOrEmpty(LibraryForm.m_mainForm.PlayingPathAlbum))
                    sAlbum = LibraryForm.m_mainForm.PlayingPathAlbum;
                if (!String.IsNullOrEmpty(LibraryForm.m_mainForm.PlayingPathArtist))
                    sArtist = LibraryForm.m_mainForm.PlayingPathArtist;
            }

            //not a track, fail
            if (String.IsNullOrEmpty(sArtist) && String.IsNullOrEmpty(sAlbum) &&
                String.IsNullOrEmpty(LibraryForm.m_mainForm.PlayingTitle))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Passes the playing artist, album, file, title, track number and track ID to
        /// HighlightSpecificSong, but only when ShouldCurrentButtonBeEnabled reports that something
        /// is playing.
        /// </summary>
        private void buttonCurrent_Click(object sender, EventArgs e)
        {
            string sAlbum = "";
            string sArtist = "";
            if (ShouldCurrentButtonBeEnabled(ref sAlbum, ref sArtist) == true)
            {
                HighlightSpecificSong(sArtist, sAlbum,
                    LibraryForm.m_mainForm.PlayingPathFile,
                    LibraryForm.m_mainForm.PlayingTitle,
                    LibraryForm.m_mainForm.PlayingTrackNum,
                    LibraryForm.m_mainForm.PlayingTrackID);
            }
        }
    }
}

/*
 * Builds the genre filter menus and applies a clicked genre, stores and restores the song grid's
 * column order and visibility in the options, and reapplies colours when the options change.
 * BuildGenreMenu counts genre names over every album in the library and orders them by count or by
 * name. It puts the first 21 in the menu itself and leaves the rest to a "More Genres" submenu
 * that is filled when it first opens. GenreMenuItemClick edits m_lstSelectedGenres, the list the
 * builder reads to tick items, then reruns DoSearch with the search box text. LoadColumnStates
 * raises m_bLoadingColumnStates, so SaveColumnStates writes nothing until loading ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Moose
{
    public partial class LibraryControl : UserControl
    {
        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Genre menus

        //
        // Fills a genre menu, either the most popular genres first (by album count) or alphabetically.
        // The "More Genres" submenu is filled the first time it opens.
        //
        private void BuildGenreMenu(ToolStripMenuItem parentMenu, bool bMoreMenu, bool bAlphabetical)
        {
            // Clearing first makes every call a full rebuild; in a "More" submenu this also drops
            // the placeholder item added below.
            parentMenu.DropDownItems.Clear();

            // Read once, so every album is counted under names resolved the same way during this
            // build.
            bool bSimplifyMode = MooseForm.Options.SimplifyGenres;

            // Only the top-level menu gets the "All" item; it is ticked when no genre filter is
            // active.
            if (!bMoreMenu)
            {
                ToolStripMenuItem allGenresMenu = new ToolStripMenuItem();
                allGenresMenu.Name = "All";
                allGenresMenu.Text = "All Genres in Library";
                allGenresMenu.Click += new EventHandler(GenreMenuItemClick);
                allGenresMenu.Checked = m_lstSelectedGenres.Count == 0;

                parentMenu.DropDownItems.Add(allGenresMenu);
            }
            else if (bAlphabetical)
            {
                // Unhooking the opening handler attached further down means later openings of this
                // submenu keep the items built now instead of running that handler again.
                parentMenu.DropDownOpening -= menuToolSearchMoreGenresAlphabetical_DropDownOpening;
            }
            else
            {
                parentMenu.DropDownOpening -= menuToolSearchMoreGenres_DropDownOpening;
            }

            if (Library == null)
            {
                return;
            }

            // Maps a genre name to the number of times it occurs over all albums. If simplifying
            // maps two genre ids of one album to the same name, that album adds 2.
            Dictionary<string, int> dictGenreCount = new Dictionary<string, int>();
            foreach (Library.Artist a in Library.ListArtists)
            {
                foreach (Library.Album al in a)
                {
                    foreach (int i in al.GetGenres())
                    {
                        string sGenre = Library.GetGenre(i, bSimplifyMode);

                        if (dictGenreCount.ContainsKey(sGenre))
                            dictGenreCount[sGenre]++;
                        else
                            dictGenreCount[sGenre] = 1;
                    }
                }
            }

            // SortedList keys decide menu order, and Add throws on a duplicate key, so every key
            // below is made unique.
            SortedList sortedList = new SortedList();
            foreach (string sGenre in dictGenreCount.Keys)
            {
                if (!String.IsNullOrEmpty(sGenre))
                {
                    string sSortString;
                    // Alphabetical keys are the lowercased name plus a running number, so "Rock"
                    // and "rock" get distinct keys. By count, 999999 minus the count is padded to
                    // six digits so larger counts sort first: Folk with 2 becomes "999997Folk",
                    // ahead of Jazz with 1 as "999998Jazz". Names break ties.
                    if (bAlphabetical)
                        sSortString = sGenre.ToLower() + " " + sortedList.Count;
                    else
                        sSortString = String.Format("{0:000000}{1}", 999999 - dictGenreCount[sGenre], sGenre);
                    sortedList.Add(sSortString, sGenre);
                }
            }

            // Indices 0 to 20 (21 genres) go in the main menu and 21 to 400 go in "More". With 30
            // genres, the main menu shows 21 and "More" shows 9.
            int nInitialGenres = 20;
            int nMaxGenres = 400;

            for (int i = 0; i < sortedList.Count; i++)
            {
                if (!bMoreMenu && i > nInitialGenres)
                    break;

                if (i > nMaxGenres)
                    break;

                // The "More" submenu skips the indices the main menu already shows.
                if (!bMoreMenu || i > nInitialGenres)
                {
                    string sGenre = (string)sortedList.GetByIndex(i);
                    ToolStripMenuItem genreToolMenu = new ToolStripMenuItem();
                    // Name keeps the full genre string, which the click handler uses as the
                    // filter; only Text is shortened and gets the count.
                    genreToolMenu.Name = sGenre;

                    if (sGenre.Length > 40)
                        genreToolMenu.Text = sGenre.Substring(0, 40) + "...";
                    else
                        genreToolMenu.Text = sGenre;

                    genreToolMenu.Text += " [" + dictGenreCount[sGenre] + "]";
                    genreToolMenu.Click += new EventHandler(GenreMenuItemClick);
                    genreToolMenu.Checked = m_lstSelectedGenres.Contains(sGenre);

                    parentMenu.DropDownItems.Add(genreToolMenu);
                }
            }

            // Count > 21 means some genre reached index 21 or beyond and was left out of the main
            // menu.
            if (!bMoreMenu && sortedList.Count > nInitialGenres + 1)
            {
                ToolStripMenuItem moreMenu = new ToolStripMenuItem();
                moreMenu.Name = "More";
                moreMenu.Text = "More Genres";
                if (bAlphabetical)
                    moreMenu.DropDownOpening += menuToolSearchMoreGenresAlphabetical_DropDownOpening;
                else
                    moreMenu.DropDownOpening += menuToolSearchMoreGenres_DropDownOpening;

                // A child item gives "More Genres" a submenu to open, so DropDownOpening can fire.
                // A rebuild of that submenu clears this placeholder first.
                ToolStripMenuItem dummyMenu = new ToolStripMenuItem();
                dummyMenu.Name = "More";
                dummyMenu.Text = "More Genres";
                moreMenu.DropDownItems.Add(dummyMenu);

                parentMenu.DropDownItems.Add(moreMenu);
            }
        }

        //
        // A genre click filters the lists by that genre (CONTROL adds it to the selected ones),
        // "All" removes the genre filter.
        //
        private void GenreMenuItemClick(Object sender, EventArgs e)
        {
            ToolStripMenuItem genreToolMenu = (ToolStripMenuItem)sender;

            MooseOptions.AddToLog("GenreMenuItemClick: " + genreToolMenu.Name + " ( " + genreToolMenu.Text + ")");

            // The "All" item is recognised by its Name, so it clears every filter.
            if (genreToolMenu.Name == "All")
            {
                m_lstSelectedGenres.Clear();
            }
            else if (m_lstSelectedGenres.Contains(genreToolMenu.Name))
            {
                // Clicking a genre that is already selected deselects it, whatever keys are held.
                m_lstSelectedGenres.Remove(genreToolMenu.Name);
            }
            else
            {
                // The check needs Control alone: Control with Shift also replaces the selection
                // instead of adding to it.
                if (Control.ModifierKeys != Keys.Control)
                {
                    m_lstSelectedGenres.Clear();
                }
                m_lstSelectedGenres.Add(genreToolMenu.Name);
            }

            // Reruns the current text search so the lists reflect the new genre selection.
            DoSearch(textBox.Text);
        }

        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Song columns

        //
        // The order and visibility of the song columns are kept in the options as
        // "ColumnName=1,ColumnName=0,..." in display order (DragDropGridView.GetColumnStates)
        //
        private void LoadColumnStates()
        {
            string sStates = MooseForm.Options.LibraryColumnHeaderStates;
            if (string.IsNullOrEmpty(sStates))
            {
                // With no saved string, the grid keeps the column order it already has.
                return;
            }

            // While this flag is set, SaveColumnStates returns at once. A save requested inside
            // the loop therefore can't overwrite the stored string with a half-applied order.
            m_bLoadingColumnStates = true;
            try
            {
                int nDisplayIndex = 0;
                // Display indices count only the entries that match a column, so malformed entries
                // and unknown names leave no gaps in the order.
                foreach (string sState in sStates.Split(','))
                {
                    string[] arrState = sState.Split('=');
                    if (arrState.Length == 2 && gvSongs.Columns.Contains(arrState[0]))
                    {
                        DataGridViewColumn column = gvSongs.Columns[arrState[0]];
                        // Mono renumbers the columns after each change, putting equal indices in column
                        // order, so there each column in turn is sent past the end instead
                        if (MooseForm.Mono)
                            column.DisplayIndex = gvSongs.Columns.Count + nDisplayIndex++;
                        else
                            column.DisplayIndex = nDisplayIndex++;
                        // Only "1" shows a column; "0" or any other value hides it.
                        column.Visible = (arrState[1] == "1");
                    }
                }
            }
            catch
            {
                // A failure stops the loop where it happened; columns already handled keep their
                // new index and visibility.
                MooseOptions.AddToLog("EXCEPTION: LoadColumnStates " + sStates);
            }
            // Reached after the catch as well, since the catch swallows every exception, so saving
            // is never left blocked.
            m_bLoadingColumnStates = false;
        }

        private void SaveColumnStates()
        {
            if (m_bLoadingColumnStates)
            {
                return;
            }
            // Stores the string in the same "Name=1,Name=0" display-order form that
            // LoadColumnStates reads back.
            MooseForm.Options.LibraryColumnHeaderStates = gvSongs.GetColumnStates();
        }

        // The user dragged a column header to another place
        private void HeadersChanged()
        {
            SaveColumnStates();
        }

        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Colours

        private void OptionsChangedGUI()
        {
            try
            {
                if (this.IsDisposed == false)
                {
                    // Both list boxes take the same back colour, ColourPLBack1.
                    listBoxArtists.BackColor = MooseForm.Options.ColourPLBack1;
                    listBoxArtists.ForeColor = MooseForm.Options.ColourPLFore;
                    listBoxAlbums.BackColor = MooseForm.Options.ColourPLBack1;
                    listBoxAlbums.ForeColor = MooseForm.Options.ColourPLFore;
                    BackColor = MooseForm.Options.BackgroundColour;
                    toolTip1.Active = MooseForm.Options.ShowTooltips;
                    // Invalidate makes the owner-drawn lists and the control repaint with the new
                    // colours.
                    listBoxArtists.Invalidate();
                    listBoxAlbums.Invalidate();
                    Invalidate();
                }
            }
            catch
            {
            }
        }
    }
}

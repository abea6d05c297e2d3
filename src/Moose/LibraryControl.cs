/*
 * Handles the user input side of the library browser, which shows artists, albums and songs in
 * three panels. A left press in any panel arms a possible drag; the matching MouseMove starts a
 * drag once the pointer moves far enough, and DoDragDropStart optionally builds a custom drag
 * image and drives imageListDrag around the blocking DoDragDrop call. The album and artist tab
 * strips choose the sort mode and direction, write both into MooseForm.Options, and repopulate the
 * lists; SelectPreviousSortTabs restores them from the same options. The rest covers touch screen
 * and party layouts, the Enter key, arrow key focus cycling, button greying and the genre menus.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using static Moose.Library;
using RibbonStyle;
namespace Moose
{
    /**
     @ingroup GroupUI
    */
    public partial class LibraryControl : UserControl
    {
        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Drag drop

        /// <summary>
        /// Constructs an drag image that's a lot more pretty than the built in system.
        /// This uses an imagelist and slightly transparent graphics (mo' betta than that horrid animatedmouse thing).
        /// </summary>
        /// <param name="item"></param>
        private void constructDragImage(Library.BaseEntry item)
        {
            // Reuses the control's ImageList as the drag image store: it is cleared first, so
            // after this method it holds exactly one image, which is why DoDragDropStart can start
            // the drag with index 0.
            ImageList outImages = ImageList;
            outImages.Images.Clear();
            // Reading Handle forces the native image list to exist before the image is added; the
            // returned pointer itself is not used later in this method.
            IntPtr ip = outImages.Handle;
            Bitmap constructImage;
            Graphics graphicsImage;

            constructImage = new Bitmap(outImages.ImageSize.Width, outImages.ImageSize.Height);
            graphicsImage = Graphics.FromImage(constructImage);
            // The whole bitmap starts black because the image is added with black as the mask
            // colour, so every pixel left undrawn becomes transparent in the drag image. Pure
            // black pixels in album art become transparent as well.
            graphicsImage.FillRectangle(System.Drawing.Brushes.Black, 0, 0, constructImage.Width, constructImage.Height);

            // Only an exact Album type gets the cover art layout; any other entry, including
            // subclasses of Album, falls through to the plain centred text branch.
            if (item.GetType() == typeof(Library.Album))
            {
                Library.Album album = (Library.Album)item;
                // Album
                int iAlbumImageSize = 0;
                // The result may be null, in which case no cover is drawn, iAlbumImageSize stays
                // 0, and the text gets the full width.
                Image image = GetAlbumImage(album, false, false, false);
                if (image != null)
                {
                    // The cover is drawn as a square whose side is the smaller of the two bitmap
                    // dimensions, anchored at the top left. For example, a 256x64 image list gives
                    // a 64x64 cover and leaves 192 pixels for text.
                    int iImageHeight = constructImage.Height;
                    if (constructImage.Height > constructImage.Width)
                    {
                        iImageHeight = constructImage.Width;
                    }
                    graphicsImage.DrawImage(image, 0, 0, iImageHeight, iImageHeight);
                    iAlbumImageSize = iImageHeight;
                }

                // Album Name
                int textSpace = constructImage.Width - iAlbumImageSize;
                StringFormat drawFormat = new StringFormat(System.Drawing.StringFormatFlags.LineLimit);
                drawFormat.Alignment = StringAlignment.Center;
                // The label has one line for the album name and one for the artist name, plus a
                // third for the year only when the year is not 0.
                string sLabel = album.Name;
                sLabel = sLabel + "\n" + album.Artist.Name;
                if (album.Year != 0)
                {
                    sLabel = sLabel + "\n" + album.Year;
                }
                // Measuring with textSpace as the width limit lets the label wrap into the space
                // beside the cover, and LineLimit drops any line that would only partly fit.
                SizeF labelSize = graphicsImage.MeasureString(sLabel, this.Font, textSpace, drawFormat);
                float xstart = iAlbumImageSize;
                // ystart centres the label vertically and Xdiff centres it horizontally within the
                // text space. The checks below keep only one of the two: with a cover the text
                // sits right beside it, vertically centred; without a cover it is centred
                // horizontally at the top. For example, width 256 with no cover and a label 100
                // wide gives Xdiff 78 and ystart 0.
                int ystart = (int)((constructImage.Height - labelSize.Height) / 2f);
                int Xdiff = (int)((textSpace - labelSize.Width) / 2f);
                if (iAlbumImageSize > 0)
                {
                    Xdiff = 0;
                }
                if (iAlbumImageSize == 0)
                {
                    ystart = 0;
                }
                // The rectangle is exactly the measured label size, so the highlight fill behind
                // the text hugs the text instead of covering the whole bitmap.
                var r_text = new RectangleF(xstart + Xdiff, ystart, labelSize.Width, labelSize.Height);

                // Highlight box on text
                graphicsImage.FillRectangle(System.Drawing.SystemBrushes.Highlight, r_text);

                // Draw text
                graphicsImage.DrawString(sLabel, Font, System.Drawing.SystemBrushes.HighlightText, r_text, drawFormat);

                // Cleanup
                drawFormat.Dispose();
            }
            else
            {
                // Centered Text
                StringFormat drawFormat = new StringFormat(System.Drawing.StringFormatFlags.LineLimit);
                drawFormat.Alignment = StringAlignment.Center;
                // Non-album entries are labelled by ToString and use the full bitmap width for
                // wrapping.
                string sLabel = item.ToString();
                SizeF labelSize = graphicsImage.MeasureString(sLabel, this.Font, constructImage.Width, drawFormat);

                // Offset text centered
                int ystart = 0;
                // The text is centred horizontally only and stays at the top edge. For example, a
                // 256 wide image and a 120 wide label give Xdiff 68.
                int Xdiff = (int)((constructImage.Width - labelSize.Width) / 2f);
                var r_text = new RectangleF(Xdiff, ystart, labelSize.Width, labelSize.Height);

                // Highlight box on text
                graphicsImage.FillRectangle(System.Drawing.SystemBrushes.Highlight, r_text);

                // Draw text
                graphicsImage.DrawString(sLabel, Font, System.Drawing.SystemBrushes.HighlightText, r_text, drawFormat);

                // Cleanup
                drawFormat.Dispose();
            }
            // The bitmap and Graphics are disposed right after the Add call, so the image list
            // must hold its own copy of the pixels and not depend on constructImage afterwards.
            outImages.Images.Add(constructImage, System.Drawing.Color.Black);
            graphicsImage.Dispose();
            constructImage.Dispose();

            int imageCount = outImages.Images.Count;
        }

        /// <summary>
        /// Wraps DoDragDrop with the custom drag image when DoDrawDragImage is set. DoDragDrop
        /// blocks until the drop or cancel, so CompleteDrag runs only after the whole drag has
        /// finished.
        /// </summary>
        private void DoDragDropStart(Library.BaseEntry item, DragDropEffects eff)
        {
            if (DoDrawDragImage)
            {
                // constructDragImage must run before StartDrag, since StartDrag is handed index 0
                // of the list it rebuilds.
                constructDragImage(item);
                int imageCount = ImageList.Images.Count;
                imageListDrag.StartDrag(0, imageListDrag.Imagelist.ImageSize.Width / 2, -32);
                // Tells LibraryControl_GiveFeedback to repaint the control once, with the drag
                // image hidden, on the first feedback event of this drag.
                refreshControl = true;
            }
            DoDragDrop(item, eff);
            if (DoDrawDragImage)
            {
                imageListDrag.CompleteDrag();
            }
        }

        /// <summary>
        /// Starts a drag only while a left button press armed it in listBoxAlbums_MouseDown and the
        /// button is still held.
        /// </summary>
        private void listBoxAlbums_MouseMove(object sender, MouseEventArgs e)
        {
            if (listBoxAlbums_bPossibleDrag && e.Button == MouseButtons.Left)
            {
                double distanceMoved = Distance(listBoxAlbums_PossibleDragStart, e.Location);
                // A movement threshold of 2.0 stops ordinary clicks with a tiny jitter from
                // turning into drags.
                if (distanceMoved > 2.0)
                {
                    // Hit testing uses the press point and not the current mouse position, so the
                    // album dragged is the one under the original press even if the pointer has
                    // since moved over another row.
                    int listIndex = listBoxAlbums.IndexFromPoint(listBoxAlbums_PossibleDragStart);
                    if (listIndex != -1)
                    {
                        Library.Album album = (Library.Album)listBoxAlbums.Items[listIndex];
                        DoDragDropStart(album, (DragDropEffects.Copy | DragDropEffects.Move));
                        // Selection is applied only after DoDragDrop returns. The handler is
                        // called directly with null arguments so the rest of the browser updates
                        // for this album, and the drag no longer counts as armed.
                        listBoxAlbums.SelectedIndex = listIndex;
                        listBoxAlbums_SelectedIndexChanged(null, null);
                    }
                    // Disarming after the threshold, whether or not a row was hit, limits each
                    // press to one drag attempt.
                    listBoxAlbums_bPossibleDrag = false;
                    listBoxAlbums_PossibleDragStart = new Point(0, 0);
                }
            }
        }
        private void listBoxAlbums_MouseDown(object sender, MouseEventArgs e)
        {
            // Every press first disarms any earlier pending drag, so only a left press on an
            // actual row arms a new one.
            listBoxAlbums_bPossibleDrag = false;
            listBoxAlbums_PossibleDragStart = new Point(0, 0);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                // Drag arming is skipped entirely when MooseForm.Mono is true.
                if (MooseForm.Mono == false)
                {
                    int listIndex = listBoxAlbums.IndexFromPoint(e.Location);
                    if (listIndex != -1)
                    {
                        listBoxAlbums_bPossibleDrag = true;
                        listBoxAlbums_PossibleDragStart = e.Location;
                    }
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // A right click clears the selection in all three panels before selecting the
                // clicked album, so the context menu acts on only that album.
                gvSongs.ClearSelection();
                listBoxArtists.ClearSelected();
                listBoxAlbums.ClearSelected();
                int listIndex = listBoxAlbums.IndexFromPoint(new Point(e.X, e.Y));
                // When the click misses every row, the last album is selected instead. In an empty
                // list Count - 1 is -1, which leaves nothing selected.
                if (listIndex == -1)
                {
                    listIndex = listBoxAlbums.Items.Count - 1;
                }
                listBoxAlbums.SelectedIndex = listIndex;
            }
        }
        /// <summary>
        /// Same drag detection as listBoxAlbums_MouseMove, but it drags a single Artist and then
        /// reselects that artist.
        /// </summary>
        private void listBoxArtists_MouseMove(object sender, MouseEventArgs e)
        {
            if (listBoxArtists_bPossibleDrag && e.Button == MouseButtons.Left)
            {
                double distanceMoved = Distance(listBoxArtists_PossibleDragStart, e.Location);
                if (distanceMoved > 2.0)
                {
                    int listIndex = listBoxArtists.IndexFromPoint(listBoxArtists_PossibleDragStart);
                    if (listIndex != -1)
                    {
                        Library.Artist artist = (Library.Artist)listBoxArtists.Items[listIndex];
                        DoDragDropStart(artist, (DragDropEffects.Copy | DragDropEffects.Move));
                        listBoxArtists.SelectedIndex = listIndex;
                        listBoxArtists_SelectedIndexChanged(null, null);
                    }
                    listBoxArtists_bPossibleDrag = false;
                    listBoxArtists_PossibleDragStart = new Point(0, 0);
                }
            }
        }
        /// <summary>
        /// Mirrors listBoxAlbums_MouseDown for the artist list. On right click a miss gives -1,
        /// which clears the selection and does not fall back to the last artist.
        /// </summary>
        private void listBoxArtists_MouseDown(object sender, MouseEventArgs e)
        {
            listBoxArtists_bPossibleDrag = false;
            listBoxArtists_PossibleDragStart = new Point(0, 0);

            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (MooseForm.Mono == false)
                {
                    int listIndex = listBoxArtists.IndexFromPoint(e.Location);
                    if (listIndex != -1)
                    {
                        listBoxArtists_bPossibleDrag = true;
                        listBoxArtists_PossibleDragStart = e.Location;
                    }
                }
            }
            else if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                gvSongs.ClearSelection();
                listBoxArtists.ClearSelected();
                listBoxAlbums.ClearSelected();
                listBoxArtists.SelectedIndex = listBoxArtists.IndexFromPoint(new Point(e.X, e.Y));
            }
        }
        /// <summary>
        /// Drags every selected song row together as one ListOfItems.
        /// </summary>
        private void gvSongs_MouseMove(object sender, MouseEventArgs e)
        {
            if (gvSongs_bPossibleDrag && e.Button == MouseButtons.Left)
            {
                double distanceMoved = Distance(gvSongs_PossibleDragStart, e.Location);
                if (distanceMoved > 2.0)
                {
                    // The SortedList is keyed by row index, so the dragged songs come out in grid
                    // order no matter in which order the rows were selected. Row indexes are
                    // unique, so Add never sees a duplicate key.
                    var sorted = new SortedList();
                    foreach (DataGridViewRow gvr in gvSongs.SelectedRows)
                    {
                        // This lookup needs m_lstSongs to line up row for row with the grid rows.
                        Library.Song ss = m_lstSongs[gvr.Index];
                        sorted.Add(gvr.Index, ss);
                    }
                    {
                        Library.ListOfItems songs = new Library.ListOfItems();
                        foreach (DictionaryEntry kvp in sorted)
                        {
                            songs.AddItem((kvp.Value as Library.Song));
                        }
                        // With no rows selected, the ListOfItems is dragged empty.
                        DoDragDropStart(songs, (DragDropEffects.Copy | DragDropEffects.Move));
                    }
                    gvSongs_bPossibleDrag = false;
                    gvSongs_PossibleDragStart = new Point(0, 0);
                }
            }
        }
        /// <summary>
        /// Unlike the list boxes, the grid does no hit test: any left press anywhere in it arms a
        /// drag, and MouseMove then takes whatever rows are selected.
        /// </summary>
        private void gvSongs_MouseDown(object sender, MouseEventArgs e)
        {
            gvSongs_bPossibleDrag = false;
            gvSongs_PossibleDragStart = new Point(0, 0);

            if (e.Button == System.Windows.Forms.MouseButtons.Left && MooseForm.Mono == false)
            {
                gvSongs_bPossibleDrag = true;
                gvSongs_PossibleDragStart = e.Location;
            }
        }



        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Tabs

        private void tabAlbums_MouseUp(object sender, MouseEventArgs e)
        {
            // Clearing the flag on mouse up means that the next click on the already selected tab
            // is treated by tabAlbums_Click as a request to reverse the sort.
            m_tabAlbums_SelectionChanging = false;
        }
        /// <summary>
        /// Picks the album sort mode from the selected tab's lower case name and resets the
        /// direction to that mode's default: reversed for date, year and track count, forward for
        /// all other modes.
        /// </summary>
        private void tabAlbums_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Set here and cleared on MouseUp, so the Click raised by the same press that changed
            // the tab does not also reverse the newly chosen default direction.
            m_tabAlbums_SelectionChanging = true;
            TabAlbumsReverseSort = false;
            // If no name matches, m_smAlbumSortMode keeps its earlier value, but the direction has
            // already been reset to forward and is still saved.
            if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabname"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.NAME;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabdate"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.DATE;
                TabAlbumsReverseSort = true;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabyear"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.YEAR;
                TabAlbumsReverseSort = true;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabformat"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.FORMAT;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabtracks"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.TRACKS;
                TabAlbumsReverseSort = true;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabgenre"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.GENRE;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabcolour"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.COLOUR;
            }
            else if (tabAlbums.SelectedTab.Name.ToLower().Equals("tabrnd"))
            {
                m_smAlbumSortMode = MooseOptions.SORT_MODE.RANDOM;
            }
            // Both settings are written back to the shared options before the list is rebuilt, so
            // the choice persists and SelectPreviousSortTabs can restore it.
            MooseForm.Options.LibraryAlbumSortMode = m_smAlbumSortMode;
            MooseForm.Options.LibraryAlbumSortModeReverse = TabAlbumsReverseSort;
            tabAlbums_UpdateTabSortIcon();
            // m_bAlbumsListAll is cleared before every repopulate triggered from these tabs.
            m_bAlbumsListAll = false;
            RePopulateAlbumsBox();
        }
        // Updates the correct image on the album list sort types
        private void tabAlbums_UpdateTabSortIcon()
        {
            // Image index 0 marks the selected tab as forward and 1 as reversed; every other tab
            // gets -1, which shows no image.
            for (int i = 0; i < tabAlbums.TabCount; i++)
            {
                if (tabAlbums.TabPages[i] == tabAlbums.SelectedTab)
                {
                    if (TabAlbumsReverseSort)
                    {
                        tabAlbums.SelectedTab.ImageIndex = 1;
                    }
                    else
                    {
                        tabAlbums.SelectedTab.ImageIndex = 0;
                    }
                }
                else
                {
                    tabAlbums.TabPages[i].ImageIndex = -1;
                }
            }
        }
        /// <summary>
        /// Reverses the current album sort only when the click comes from pressing the tab that was
        /// already selected.
        /// </summary>
        private void tabAlbums_Click(object sender, EventArgs e)
        {
            if (!m_tabAlbums_SelectionChanging)
            {
                TabAlbumsReverseSort = !TabAlbumsReverseSort;
                MooseForm.Options.LibraryAlbumSortModeReverse = TabAlbumsReverseSort;
                tabAlbums_UpdateTabSortIcon();
                m_bAlbumsListAll = false;
                RePopulateAlbumsBox();
            }
        }



        private void tabArtists_MouseUp(object sender, MouseEventArgs e)
        {
            m_tabArtists_SelectionChanging = false;
        }
        /// <summary>
        /// Artist equivalent of tabAlbums_SelectedIndexChanged. Only the date mode defaults to
        /// reversed, and an unknown tab name leaves the mode unchanged.
        /// </summary>
        private void tabArtists_SelectedIndexChanged(object sender, EventArgs e)
        {
            m_tabArtists_SelectionChanging = true;
            TabArtistsReverseSort = false;
            if (tabArtists.SelectedTab.Name.ToLower().Equals("tabname2"))
            {
                m_smArtistSortMode = MooseOptions.SORT_MODE.NAME;
            }
            else if (tabArtists.SelectedTab.Name.ToLower().Equals("tabdate2"))
            {
                m_smArtistSortMode = MooseOptions.SORT_MODE.DATE;
                TabArtistsReverseSort = true;
            }
            else if (tabArtists.SelectedTab.Name.ToLower().Equals("tabartistsort2"))
            {
                m_smArtistSortMode = MooseOptions.SORT_MODE.ARTISTSORT;
            }
            else if (tabArtists.SelectedTab.Name.ToLower().Equals("tabrnd2"))
            {
                m_smArtistSortMode = MooseOptions.SORT_MODE.RANDOM;
            }
            MooseForm.Options.LibraryArtistSortMode = m_smArtistSortMode;
            MooseForm.Options.LibraryArtistSortModeReverse = TabArtistsReverseSort;
            tabArtists_UpdateTabSortIcon();
            m_bArtistsListAll = false;
            RePopulateArtistsBox();
        }

        /// <summary>
        /// Restores the sort tabs and direction icons from the saved options at startup. It returns
        /// straight away in the designer, so MooseForm.Options is never read at design time.
        /// </summary>
        private void SelectPreviousSortTabs()
        {
            if (DesignMode || LicenseManager.UsageMode == LicenseUsageMode.Designtime) return;
            // Artists
            m_smArtistSortMode = MooseForm.Options.LibraryArtistSortMode;
            // These indexes must match the tab order of tabArtists. A mode with no case here
            // leaves the current tab as it is.
            switch (m_smArtistSortMode)
            {
                case MooseOptions.SORT_MODE.NAME:
                    // Setting SelectedIndex to a different tab raises
                    // tabArtists_SelectedIndexChanged, which runs its own mode, options and
                    // repopulate logic before this method continues.
                    tabArtists.SelectedIndex = 0;
                    break;

                case MooseOptions.SORT_MODE.DATE:
                    tabArtists.SelectedIndex = 1;
                    break;

                case MooseOptions.SORT_MODE.RANDOM:
                    tabArtists.SelectedIndex = 2;
                    break;

                case MooseOptions.SORT_MODE.ARTISTSORT:
                    tabArtists.SelectedIndex = 3;
                    break;
            }
            // The direction is read from the options only after the tab has been selected, and the
            // icon is then redrawn to match it.
            TabArtistsReverseSort = MooseForm.Options.LibraryArtistSortModeReverse;
            tabArtists_UpdateTabSortIcon();

            // Albums
            m_smAlbumSortMode = MooseForm.Options.LibraryAlbumSortMode;
            // Album tab order: name 0, colour 1, date 2, format 3, year 4, genre 5, tracks 6,
            // random 7. Other modes leave the tab as it is.
            switch (m_smAlbumSortMode)
            {
                case MooseOptions.SORT_MODE.NAME:
                    tabAlbums.SelectedIndex = 0;
                    break;

                case MooseOptions.SORT_MODE.COLOUR:
                    tabAlbums.SelectedIndex = 1;
                    break;

                case MooseOptions.SORT_MODE.DATE:
                    tabAlbums.SelectedIndex = 2;
                    break;

                case MooseOptions.SORT_MODE.FORMAT:
                    tabAlbums.SelectedIndex = 3;
                    break;

                case MooseOptions.SORT_MODE.YEAR:
                    tabAlbums.SelectedIndex = 4;
                    break;

                case MooseOptions.SORT_MODE.GENRE:
                    tabAlbums.SelectedIndex = 5;
                    break;

                case MooseOptions.SORT_MODE.TRACKS:
                    tabAlbums.SelectedIndex = 6;
                    break;

                case MooseOptions.SORT_MODE.RANDOM:
                    tabAlbums.SelectedIndex = 7;
                    break;
            }
            TabAlbumsReverseSort = MooseForm.Options.LibraryAlbumSortModeReverse;
            tabAlbums_UpdateTabSortIcon();
        }

        // Updates the correct image on the artists list sort types
        private void tabArtists_UpdateTabSortIcon()
        {
            for (int i = 0; i < tabArtists.TabCount; i++)
            {
                if (tabArtists.TabPages[i] == tabArtists.SelectedTab)
                {
                    if (TabArtistsReverseSort)
                    {
                        tabArtists.SelectedTab.ImageIndex = 1;
                    }
                    else
                    {
                        tabArtists.SelectedTab.ImageIndex = 0;
                    }
                }
                else
                {
                    tabArtists.TabPages[i].ImageIndex = -1;
                }
            }
        }
        /// <summary>
        /// Artist equivalent of tabAlbums_Click: reverses the sort only for a press on the tab that
        /// was already selected.
        /// </summary>
        private void tabArtists_Click(object sender, EventArgs e)
        {
            if (!m_tabArtists_SelectionChanging)
            {
                TabArtistsReverseSort = !TabArtistsReverseSort;
                MooseForm.Options.LibraryArtistSortModeReverse = TabArtistsReverseSort;
                tabArtists_UpdateTabSortIcon();
                m_bArtistsListAll = false;
                RePopulateArtistsBox();
            }
        }

        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Add to favourites

        private void contextAddToFavourites_Click(object sender, EventArgs e)
        {
            DoContextMenuAddToSomething(LibraryTreeControl.AddToType.Favourites);
        }

        /// <summary>
        /// Only the Favourites type has an action; any other AddToType value, and any null entry,
        /// does nothing.
        /// </summary>
        private void AddToSomething(LibraryTreeControl.AddToType type, Library.BaseEntry entry)
        {
            if (entry == null) return;
            switch (type)
            {
                case LibraryTreeControl.AddToType.Favourites:
                    AddToFavourites(entry);
                    break;
            }

        }

        /// <summary>
        /// Resolves the current selection through GetSelectionPath and passes the resulting entry
        /// to AddToSomething. It does nothing when there is no Library, when no entry comes back,
        /// or when PlayLibraryItem is null.
        /// </summary>
        private void DoContextMenuAddToSomething(LibraryTreeControl.AddToType type)
        {
            if (Library == null) return;
            string sBrowse, sResolvedSongPath;
            int nSongID = -1;
            int nAlbumID = -1;
            int nArtistID = -1;
            Library.BaseEntry li = null;

            // Only the entry li is used here; the path strings and the song, album and artist ids
            // are ignored.
            GetSelectionPath(out sBrowse, out sResolvedSongPath, out nSongID, out nAlbumID, out nArtistID, out li);

            if (li != null)
            {
                if (PlayLibraryItem != null)
                {
                    AddToSomething(type, li);
                }
            }
        }
        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Key commands

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Keys.Enter | Keys.None is just Keys.Enter, and keyData carries modifier bits, so
            // only a bare Enter matches. Shift+Enter or Ctrl+Enter falls straight through to the
            // base handler.
            if (keyData == (Keys.Enter | Keys.None))
            {
                // The configured Enter mode maps straight to the matching QueueMode; any other
                // value of m_eEnterMode does nothing.
                switch (MooseForm.Options.m_eEnterMode)
                {
                    case MooseOptions.EnterMode.Play:
                        DoPlay(QueueMode.Play);
                        break;

                    case MooseOptions.EnterMode.Insert:
                        DoPlay(QueueMode.Insert);
                        break;

                    case MooseOptions.EnterMode.Add:
                        DoPlay(QueueMode.Add);
                        break;
                }
            }

            // The base result is returned even after DoPlay, so Enter is not marked as handled
            // here and default processing still sees it.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        private void LibraryControl_DragDrop(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Only drags that MooseForm.ValidDragItem accepts are shown as copy; everything else shows
        /// the no drop cursor.
        /// </summary>
        private void LibraryControl_DragEnter(object sender, DragEventArgs e)
        {
            if (MooseForm.ValidDragItem(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Keeps the custom drag image following the pointer. On the first feedback after
        /// DoDragDropStart, the image is hidden while the control repaints so it is not painted
        /// into the control, then shown again.
        /// </summary>
        private void LibraryControl_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (DoDrawDragImage)
            {
                if (refreshControl)
                {
                    imageListDrag.HideDragImage(true);
                    this.Update();
                    imageListDrag.HideDragImage(false);
                    refreshControl = false;
                }
                // DragMove runs on every feedback event, not just the first, so the image follows
                // every pointer move.
                imageListDrag.DragMove();
            }
        }




        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    AlbumTouchSize

        public bool PartyMode
        {
            // Party mode cuts the three play buttons down to the one matching
            // MooseForm.Options.PartyPlayMode; leaving party mode shows all three again.
            get
            {
                return m_bPartyMode;
            }
            set
            {
                // Work is done only on a real change, so setting the same value again leaves any
                // later visibility changes alone.
                if (m_bPartyMode != value)
                {
                    m_bPartyMode = value;
                    if (value)
                    {
                        buttonPlay.Visible = (MooseForm.Options.PartyPlayMode == MooseOptions.EnterMode.Play);
                        buttonInsert.Visible = (MooseForm.Options.PartyPlayMode == MooseOptions.EnterMode.Insert);
                        buttonAdd.Visible = (MooseForm.Options.PartyPlayMode == MooseOptions.EnterMode.Add);
                    }
                    else
                    {
                        buttonPlay.Visible = true;
                        buttonInsert.Visible = true;
                        buttonAdd.Visible = true;
                    }
                    // The greying is recomputed because visibility changed, which also refreshes
                    // each button's enabled state and colours.
                    SortButtonGreying();
                }
            }
        }

        /// <summary>
        /// Switches between a large touch layout and the normal layout. Both branches resize the
        /// tab strips, then the lists, then the fonts, then the buttons, and the list layout
        /// depends on the new tab heights.
        /// </summary>
        public bool TouchScreenMode
        {
            get
            {
                return m_bTouchScreenMode;
            }
            set
            {
                if (m_bTouchScreenMode != value)
                {
                    m_bTouchScreenMode = value;
                    if (value)
                    {
                        // Touch mode doubles the tab strip height from 23 to 46.
                        tabArtists.Size = new Size(tabArtists.Size.Width, 46);
                        tabAlbums.Size = new Size(tabAlbums.Size.Width, 46);

                        // Each list starts one pixel above the bottom of its tab strip and fills
                        // the rest of its split container panel. Both list heights subtract the
                        // artist tab height, which equals the album tab height in both branches.
                        listBoxArtists.Location = new Point(0, tabArtists.Size.Height - 1);
                        listBoxArtists.Size = new Size(this.splitContainer2.Panel1.Width, this.splitContainer2.Panel1.Height - tabArtists.Size.Height);
                        listBoxAlbums.Location = new Point(0, tabAlbums.Size.Height - 1);
                        listBoxAlbums.Size = new Size(this.splitContainer2.Panel2.Width, this.splitContainer2.Panel2.Height - tabArtists.Size.Height);

                        // Each font swap disposes the old font first and is wrapped separately, so
                        // a failure on one control is logged and the remaining controls still
                        // change.
                        try
                        {
                            listBoxArtists.Font.Dispose();
                            listBoxArtists.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: listBoxArtists font change");
                        }

                        try
                        {
                            tabArtists.Font.Dispose();
                            tabArtists.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: tabArtists font change");
                        }

                        try
                        {
                            tabAlbums.Font.Dispose();
                            tabAlbums.Font = new Font("Microsoft Sans Serif", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: tabAlbums font change");
                        }

                        try
                        {
                            contextMenuLists.Font.Dispose();
                            contextMenuLists.Font = new Font("Tahoma", 16F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: contextmenulists font change");
                        }

                        // Touch buttons are 31 pixels high instead of 24; buttonGenres stays wider
                        // than the rest at 82 pixels in both modes.
                        Size sBigButton = new Size(64, 31);
                        buttonPlay.Size = sBigButton;
                        buttonRandom.Size = sBigButton;
                        buttonCurrent.Size = sBigButton;
                        buttonAdd.Size = sBigButton;
                        buttonInsert.Size = sBigButton;
                        buttonAll.Size = sBigButton;
                        buttonGenres.Size = new Size(82, 31);
                    }
                    else
                    {
                        tabArtists.Size = new Size(tabArtists.Size.Width, 23);
                        tabAlbums.Size = new Size(tabAlbums.Size.Width, 23);

                        listBoxArtists.Location = new Point(0, tabArtists.Size.Height - 1);
                        listBoxArtists.Size = new Size(this.splitContainer2.Panel1.Width, this.splitContainer2.Panel1.Height - tabArtists.Size.Height);
                        listBoxAlbums.Location = new Point(0, tabAlbums.Size.Height - 1);
                        listBoxAlbums.Size = new Size(this.splitContainer2.Panel2.Width, this.splitContainer2.Panel2.Height - tabArtists.Size.Height);

                        try
                        {
                            listBoxArtists.Font.Dispose();
                            listBoxArtists.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: listBoxArtists font change");
                        }

                        try
                        {
                            tabArtists.Font.Dispose();
                            tabArtists.Font = new Font("Microsoft Sans Serif",9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: tabArtists font change");
                        }

                        try
                        {
                            tabAlbums.Font.Dispose();
                            tabAlbums.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: tabAlbums font change");
                        }

                        try
                        {
                            contextMenuLists.Font.Dispose();
                            contextMenuLists.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                        }
                        catch
                        {
                            MooseOptions.AddToLog("EXCEPTION: contextmenulists font change");
                        }
                        

                        Size sSmallButton = new Size(64, 24);
                        buttonPlay.Size = sSmallButton;
                        buttonRandom.Size = sSmallButton;
                        buttonCurrent.Size = sSmallButton;
                        buttonAdd.Size = sSmallButton;
                        buttonInsert.Size = sSmallButton;
                        buttonAll.Size = sSmallButton;
                        buttonGenres.Size = new Size(82, 24);
                    }
                }
            }
        }

        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Sort buttons

        private void buttonRandom_MouseEnter(object sender, EventArgs e)
        {
            // The seed is the clock ticks cast to int, which may be negative; the Random
            // constructor accepts any int. Next(255) gives each channel a value from 0 to 254, so
            // each hover picks a new highlight colour.
            Random rdm = new Random((int)DateTime.Now.Ticks);
            int randred     = rdm.Next(255);
            int randgreen   = rdm.Next(255);
            int randblue    = rdm.Next(255);
            buttonRandom.ColorOn = Color.FromArgb(randred, randgreen, randblue);
        }
        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Keyboard navigation

        private void listBoxArtists_KeyDown(object sender, KeyEventArgs e)
        {
            // Arrow keys move focus through a cycle: Right goes artists, albums, songs, then back
            // to artists, and Left goes the other way. Marking the key handled stops the list from
            // also moving its own selection.
            if (e.KeyCode == Keys.Right)
            {
                listBoxAlbums.Focus();
                e.Handled = true;
                // When albums get focus with nothing selected, the first album is selected so the
                // panel has a current item.
                if (listBoxAlbums.SelectedIndices.Count == 0)
                {
                    SelectAlbum(0);
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                gvSongs.Focus();
                e.Handled = true;
            }
        }
        private void listBoxAlbums_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right)
            {
                gvSongs.Focus();
                e.Handled = true;
                // The first song row is selected and also made the current cell; the row count
                // check avoids indexing an empty grid.
                if (gvSongs.SelectedRows.Count == 0 && gvSongs.Rows.Count > 0)
                {
                    gvSongs.Rows[0].Selected = true;
                    gvSongs.CurrentCell = gvSongs.Rows[0].Cells[0];
                }
            }
            else if (e.KeyCode == Keys.Left)
            {
                listBoxArtists.Focus();
                e.Handled = true;
            }
        }
        private void gvSongs_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Right)
            {
                listBoxArtists.Focus();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Left)
            {
                listBoxAlbums.Focus();
                e.Handled = true;
            }
        }

        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Button greying

        private void SortButtonGreying()
        {
            try
            {
                Color colNormBack = Color.FromArgb(186, 209, 240);
                Color colGreyBack = Color.FromArgb(100, 186, 209, 240);
                Color colNormFore = Color.DarkBlue;
                Color colGreyFore = Color.FromArgb(100, Color.DarkBlue);

                string sAlbum = "";
                string sArtist = "";
                // The album and artist strings are filled by reference but not used here; only the
                // returned flag matters.
                buttonCurrent.Enabled = ShouldCurrentButtonBeEnabled(ref sAlbum, ref sArtist);

                Color colButtonBase = colNormBack;
                Color colButtonFore = colNormFore;
                if (buttonCurrent.Enabled == false)
                {
                    colButtonBase = colGreyBack;
                    colButtonFore = colGreyFore;
                }
                buttonCurrent.ColorBase = colButtonBase;
                buttonCurrent.ForeColor = colButtonFore;

                // Any selected song row, album or artist enables add, insert and play.
                // SelectedItem and SelectedIndices are both checked for each list box.
                bool songselected = (gvSongs.SelectedRows.Count > 0
                    || listBoxAlbums.SelectedItem != null
                    || listBoxAlbums.SelectedIndices.Count > 0
                    || listBoxArtists.SelectedItem != null
                    || listBoxArtists.SelectedIndices.Count > 0);

                buttonAdd.Enabled = songselected;
                buttonInsert.Enabled = songselected;
                buttonPlay.Enabled = songselected;

                colButtonBase = colNormBack;
                colButtonFore = colNormFore;
                if (songselected == false)
                {
                    colButtonBase = colGreyBack;
                    colButtonFore = colGreyFore;
                }

                buttonAdd.ColorBase = colButtonBase;
                buttonAdd.ForeColor = colButtonFore;

                buttonInsert.ColorBase = colButtonBase;
                buttonInsert.ForeColor = colButtonFore;

                buttonPlay.ColorBase = colButtonBase;
                buttonPlay.ForeColor = colButtonFore;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the search box and fills the artist and album lists with empty filters.
        /// </summary>
        private void buttonAll_Click(object sender, EventArgs e)
        {
            textBox.Text = "";
            populateArtistsBox("");
            populateAlbumsBox("", "");
            // Holding exactly Control (no other modifier) leaves the song list as it is; any other
            // modifier state also repopulates the songs.
            if (Control.ModifierKeys != Keys.Control)
            {
                populateSongsBox("", "", null);
            }
        }
        // ------------------------------------------------------------------------------------------------------------------//
        // -------------------------                    Genres sorting

        private void buttonGenres_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.buttonGenres.ContextMenuStrip != null)
                {
                    // The menu opens just below the button: offset 0 across, and the button's own
                    // height down.
                    this.buttonGenres.ContextMenuStrip.Show((Control)buttonGenres, 0, buttonGenres.Height);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each genre menu is rebuilt every time it opens, so it reflects the library at that
        /// moment. The alphabetical handlers pass true as the third argument and the popular ones
        /// pass false.
        /// </summary>
        private void contextMenuGenrePopular_DropDownOpening(object sender, EventArgs e)
        {
            BuildGenreMenu(contextMenuGenrePopular, false, false);
        }

        private void contextMenuGenreAlphabetical_DropDownOpening(object sender, EventArgs e)
        {
            BuildGenreMenu(contextMenuGenreAlphabetical, false, true);
        }

        private void contextMenuGenrePopular_DropDownClosed(object sender, EventArgs e)
        {
         }

        private void contextMenuGenreAlphabetical_DropDownClosed(object sender, EventArgs e)
        {
        }



        /// <summary>
        /// The search menu variants pass the opening item itself as the menu to fill and pass true
        /// as the second argument, unlike the context menu variants.
        /// </summary>
        private void menuToolSearchMoreGenres_DropDownOpening(object sender, EventArgs e)
        {
            BuildGenreMenu((ToolStripMenuItem)sender, true, false);
        }

        private void menuToolSearchMoreGenresAlphabetical_DropDownOpening(object sender, EventArgs e)
        {
            BuildGenreMenu((ToolStripMenuItem)sender, true, true);
        }
    }
}

/*
 * Shows a player's playlist in a read-only grid and passes command strings for changes to
 * FirePlayerEvent. Each refresh from MooseForm.UpdatePlaylistView replaces the PlayerInfo and
 * rebuilds every row from its playlist, restoring selection and scroll by playlist index. The
 * playing row gets an icon only when the control is the now-playing one. Remove commands gather
 * playlist indexes, save an undo point and delete from the highest index down, then ask for a
 * refresh. Rows are never removed here directly; they change on the next refill.
 * InitialiseEventHandlers must be called before refreshes arrive, and Dispose unhooks the handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// The player's current playlist (gvPlaylist in the now playing window, and the library window's
    /// now playing tab). One row per PlaylistItem, kept in the row's Tag; the playing row is marked.
    /// Changes go to the server as CLI commands through FireEvent.
    /// </summary>
    public class PlaylistControl : DragDropGridView
    {
        public delegate void DelegateSortChanged();
        public delegate void DelegateHeadersChanged();

        /// <summary>
        /// Sorts rows back into playlist order
        /// </summary>
        public class RowIndexComparator : IComparer
        {
            /// <summary>
            /// Orders by playlist index. Both rows must carry a PlaylistItem in their Tag.
            /// </summary>
            public int Compare(object x, object y)
            {
                PlaylistItem itemX = (PlaylistItem)((DataGridViewRow)x).Tag;
                PlaylistItem itemY = (PlaylistItem)((DataGridViewRow)y).Tag;
                return itemX.GetIndex().CompareTo(itemY.GetIndex());
            }
        }

        private bool m_bContextMenuAllowed = true;
        private bool m_bNowPlayingPlaylist;
        private PlayerInfo m_PlayerInfo;

        private DataGridViewImageColumn ColumnImage;
        private DataGridViewTextBoxColumn ColumnIndex;
        private DataGridViewTextBoxColumn ColumnTrack;
        private DataGridViewTextBoxColumn ColumnArtist;
        private DataGridViewTextBoxColumn ColumnAlbum;
        private DataGridViewTextBoxColumn ColumnLength;

        public PlaylistControl()
        {
            AllowDrop = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            MultiSelect = true;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            BorderStyle = BorderStyle.None;
            CellBorderStyle = DataGridViewCellBorderStyle.None;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            ScrollBars = ScrollBars.Vertical;     // the columns fill the width

            ColumnImage = new DataGridViewImageColumn();
            ColumnImage.Name = "ColumnImage";
            ColumnImage.HeaderText = "";
            ColumnImage.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            ColumnImage.Width = 20;
            ColumnImage.SortMode = DataGridViewColumnSortMode.Automatic;
            // A null NullValue leaves rows without an image blank instead of showing the grid's
            // default missing-image glyph.
            ColumnImage.DefaultCellStyle.NullValue = null;

            ColumnIndex = NewTextColumn("ColumnIndex", "#", 0);
            ColumnIndex.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            ColumnTrack = NewTextColumn("ColumnTrack", "Title", 40);
            ColumnArtist = NewTextColumn("ColumnArtist", "Artist", 25);
            ColumnAlbum = NewTextColumn("ColumnAlbum", "Album", 25);
            ColumnLength = NewTextColumn("ColumnLength", "Length", 0);
            ColumnLength.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;

            Columns.AddRange(new DataGridViewColumn[] { ColumnImage, ColumnIndex, ColumnTrack, ColumnArtist, ColumnAlbum, ColumnLength });

            // Hands MarkPlayingRow to the base grid's DoSortChanged hook, so the playing mark can
            // be recomputed when the row order changes.
            DoSortChanged = new DelegateSortChanged(MarkPlayingRow);
        }

        /// <summary>
        /// A positive weight shares the spare width in proportion. Title, Artist and Album at 40,
        /// 25 and 25 get 40/90, 25/90 and 25/90 of it. A weight of 0 instead sizes the column to
        /// its contents, as for # and Length.
        /// </summary>
        private static DataGridViewTextBoxColumn NewTextColumn(string sName, string sHeader, float fFillWeight)
        {
            DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
            column.Name = sName;
            column.HeaderText = sHeader;
            if (fFillWeight > 0)
                column.FillWeight = fFillWeight;
            else
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            return column;
        }

        #region properties
        public bool ContextMenuAllowed
        {
            get { return m_bContextMenuAllowed; }
            set { m_bContextMenuAllowed = value; }
        }

        public bool ReorderingAllowed
        {
            get { return AllowReorder; }
            set { AllowReorder = value; }
        }

        public bool NowPlayingPlaylist
        {
            get { return m_bNowPlayingPlaylist; }
            set { m_bNowPlayingPlaylist = value; }
        }

        public PlayerInfo PInfo
        {
            get { return m_PlayerInfo; }
            set { m_PlayerInfo = value; }
        }
        #endregion

        public void InitialiseEventHandlers()
        {
            MooseForm.UpdatePlaylistView += new UpdatePlaylistViewEventHandler(UpdatePlaylistView);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                MooseForm.UpdatePlaylistView -= new UpdatePlaylistViewEventHandler(UpdatePlaylistView);
            }
            base.Dispose(disposing);
        }

        // the context menu strip is only shown while allowed (party mode can forbid it)
        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            if (ContextMenuStrip != null)
            {
                // Hooks Opening on whichever strip is assigned. The allowed flag is therefore
                // tested each time a menu opens, not when the strip is set.
                ContextMenuStrip.Opening += new CancelEventHandler(ContextMenuStrip_Opening);
            }
            base.OnContextMenuStripChanged(e);
        }

        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (!m_bContextMenuAllowed)
            {
                e.Cancel = true;
            }
        }

        #region filling the rows
        private void UpdatePlaylistView(PlayerInfo pi)
        {
            // A null PlayerInfo is stored too; FillRows then leaves the grid empty.
            m_PlayerInfo = pi;
            FillRows();
        }

        private void FillRows()
        {
            // keep the user's place and selection over the refill
            List<int> lstSelected = GetSelectedIndexes();
            // This is -1 when there are no rows, and then no scroll position is restored.
            int nFirstDisplayed = FirstDisplayedScrollingRowIndex;

            Rows.Clear();
            if (m_PlayerInfo != null && m_PlayerInfo.PlayerPlaylist != null && m_PlayerInfo.PlayerPlaylist.Items != null)
            {
                IList items = m_PlayerInfo.PlayerPlaylist.Items;
                for (int i = 0; i < items.Count; i++)
                {
                    PlaylistItem item = (PlaylistItem)items[i];
                    // The # column shows a one-based position, so playlist index 0 appears as 1.
                    // It is stored as a number, so it sorts numerically.
                    int nRow = Rows.Add(new object[] { null, item.GetIndex() + 1, item.Title, item.Artist, item.Album, FormatLength(item.Duration) });
                    Rows[nRow].Tag = item;
                }
            }
            // Done before the selection is restored, so PlayingIndex matches the new rows.
            MarkPlayingRow();

            ClearSelection();
            foreach (DataGridViewRow row in Rows)
            {
                // Selection is matched by playlist index, not by row position. If index 5 was
                // selected, the new row whose item has index 5 is selected again.
                if (lstSelected.Contains(((PlaylistItem)row.Tag).GetIndex()))
                    row.Selected = true;
            }
            // Restored only while still in range. For example, a first displayed row of 30 is
            // dropped if the playlist has shrunk to 20 rows.
            if (nFirstDisplayed >= 0 && nFirstDisplayed < Rows.Count)
            {
                FirstDisplayedScrollingRowIndex = nFirstDisplayed;
            }
        }

        private void MarkPlayingRow()
        {
            int nPlayingRow = -1;
            if (m_bNowPlayingPlaylist && m_PlayerInfo != null)
            {
                // Every row's icon is set or cleared. PlayingIndex stays -1 when this is not the
                // now-playing playlist or no row matches.
                int nPlayingIndex = m_PlayerInfo.GetPlayingIndex();
                foreach (DataGridViewRow row in Rows)
                {
                    bool bPlaying = ((PlaylistItem)row.Tag).GetIndex() == nPlayingIndex;
                    row.Cells[ColumnImage.Index].Value = bPlaying ? Properties.Resources.media_play16 : null;
                    if (bPlaying)
                        nPlayingRow = row.Index;
                }
            }
            PlayingIndex = nPlayingRow;
        }

        private static string FormatLength(int nSecs)
        {
            // Zero or negative lengths show as an empty cell.
            if (nSecs <= 0)
                return "";
            TimeSpan t = TimeSpan.FromSeconds(nSecs);
            // For example, 3725 seconds gives "01:02:05" and 245 seconds gives "04:05".
            if (t.Hours > 0)
                return string.Format("{0:D2}:{1:D2}:{2:D2}", t.Hours, t.Minutes, t.Seconds);
            return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        }
        #endregion

        #region helpers
        // playlist indexes of the selected rows
        private List<int> GetSelectedIndexes()
        {
            List<int> lst = new List<int>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                lst.Add(((PlaylistItem)row.Tag).GetIndex());
            }
            return lst;
        }

        // the item the song commands work on: the first selected one, or else the playing one
        private PlaylistItem GetChosenItem()
        {
            PlaylistItem chosen = null;
            foreach (DataGridViewRow row in SelectedRows)
            {
                PlaylistItem item = (PlaylistItem)row.Tag;
                // Takes the selected item with the lowest playlist index, not the first one
                // clicked.
                if (chosen == null || item.GetIndex() < chosen.GetIndex())
                    chosen = item;
            }
            // PlayingIndex is a row index, so it is range-checked before it is used to fall back
            // to the playing row.
            if (chosen == null && PlayingIndex >= 0 && PlayingIndex < Rows.Count)
            {
                chosen = (PlaylistItem)Rows[PlayingIndex].Tag;
            }
            return chosen;
        }

        // deletes the rows the test picks, from the highest index down, then refreshes
        private void RemoveWhere(Predicate<PlaylistItem> bRemove)
        {
            // Indexes are kept in ascending order so the loop below can delete from the highest
            // down. Deleting 2 and 5 sends 5 first; sending 2 first would shift the old 5 down to
            // 4.
            SortedList<int, int> lstDelete = new SortedList<int, int>();
            foreach (DataGridViewRow row in Rows)
            {
                PlaylistItem item = (PlaylistItem)row.Tag;
                if (bRemove(item))
                    lstDelete.Add(item.GetIndex(), item.GetIndex());
            }
            // When nothing matches, no undo point is saved and no command is sent.
            if (lstDelete.Count == 0)
                return;

            // One undo point is saved for the whole batch of deletes.
            FirePlayerEvent("saveundo");
            for (int i = lstDelete.Count - 1; i >= 0; i--)
            {
                FirePlayerEvent("playlist delete " + lstDelete.Values[i]);
            }
            FirePlayerEvent("refresh playlist");
        }
        #endregion

        #region menu handlers
        public void contextRefresh_Click(object sender, EventArgs e)
        {
            FirePlayerEvent("refresh playlist");
        }

        public void contextRemoveAll_Click(object sender, EventArgs e)
        {
            FirePlayerEvent("saveundo");
            FirePlayerEvent("playlist clear");
            FirePlayerEvent("refresh playlist");
        }

        public void RemoveSelectedItemFromPlaylist()
        {
            List<int> lstSelected = GetSelectedIndexes();
            RemoveWhere(delegate(PlaylistItem item) { return lstSelected.Contains(item.GetIndex()); });
        }

        public void contextRemoveSelected_Click(object sender, EventArgs e)
        {
            RemoveSelectedItemFromPlaylist();
        }

        public void contextRemoveSelectedAlbum_Click(object sender, EventArgs e)
        {
            List<string> lstAlbums = new List<string>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                lstAlbums.Add(((PlaylistItem)row.Tag).Album);
            }
            // Matches on album name only, so every row with the same album text is removed,
            // whatever its artist.
            RemoveWhere(delegate(PlaylistItem item) { return lstAlbums.Contains(item.Album); });
        }

        public void contextRemoveSelectedArtists_Click(object sender, EventArgs e)
        {
            List<string> lstArtists = new List<string>();
            foreach (DataGridViewRow row in SelectedRows)
            {
                lstArtists.Add(((PlaylistItem)row.Tag).Artist);
            }
            RemoveWhere(delegate(PlaylistItem item) { return lstArtists.Contains(item.Artist); });
        }

        public void contextRemoveAllExcept_Click(object sender, EventArgs e)
        {
            List<int> lstSelected = GetSelectedIndexes();
            // With nothing selected, every item would fail the test and the whole playlist would
            // go, so this returns early.
            if (lstSelected.Count == 0)
                return;
            RemoveWhere(delegate(PlaylistItem item) { return !lstSelected.Contains(item.GetIndex()); });
        }

        public void contextRemoveAllBefore_Click(object sender, EventArgs e)
        {
            List<int> lstSelected = GetSelectedIndexes();
            if (lstSelected.Count == 0)
                return;
            lstSelected.Sort();
            // Removes everything before the lowest selected index. With 3 and 7 selected, indexes
            // 0 to 2 go.
            int nFirst = lstSelected[0];
            RemoveWhere(delegate(PlaylistItem item) { return item.GetIndex() < nFirst; });
        }

        public void contextRemoveAllAfter_Click(object sender, EventArgs e)
        {
            List<int> lstSelected = GetSelectedIndexes();
            if (lstSelected.Count == 0)
                return;
            lstSelected.Sort();
            // Removes everything after the highest selected index. With 3 and 7 selected, index 8
            // onward goes.
            int nLast = lstSelected[lstSelected.Count - 1];
            RemoveWhere(delegate(PlaylistItem item) { return item.GetIndex() > nLast; });
        }

        public void contextSelectAll_Click(object sender, EventArgs e)
        {
            SelectAll();
        }

        public void contextInvertSelection_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in Rows)
            {
                // Flips each row separately, so the selected and unselected rows swap.
                row.Selected = !row.Selected;
            }
        }

        public void contextClearSelection_Click(object sender, EventArgs e)
        {
            ClearSelection();
        }

        public void songInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PlaylistItem item = GetChosenItem();
            if (item != null)
            {
                // Works on the lowest selected item, or the playing one when none is selected, and
                // does nothing when neither exists.
                FirePlayerEvent("open songinfo " + item.ID);
            }
        }

        public void contextCreateMIPPlaylist_Click(object sender, EventArgs e)
        {
            PlaylistItem item = GetChosenItem();
            if (item != null)
            {
                FirePlayerEvent("musicip mix song_id:" + item.ID + " tags:gald");
            }
        }
        #endregion
    }
}

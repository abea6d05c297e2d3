using System;
using System.Collections;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// Builds the per-track submenus (Play / Add / Insert a single track of an album).
    /// One helper is shared by the library dialogs (LibraryForm.m_LibraryMenuHelper).
    /// </summary>
    public class LibraryMenuHelper
    {
        private Library.Album m_TracksMenuAlbum = null;
        private QueueMode m_TracksMenuQueueMode = QueueMode.Play;

        // The album the track menu was last built for
        public Library.Album TracksMenuAlbum
        {
            get { return m_TracksMenuAlbum; }
        }

        // What a click on a track does
        public QueueMode TracksMenuQueueMode
        {
            get { return m_TracksMenuQueueMode; }
            set { m_TracksMenuQueueMode = value; }
        }

        public void BuildTracksMenu(ToolStripMenuItem parentMenu, Library.Album album)
        {
            m_TracksMenuAlbum = album;
            parentMenu.DropDownItems.Clear();

            if (album == null || album.ListSongs == null)
            {
                return;
            }

            // Sort by disc, then track
            SortedList sl = new SortedList();
            foreach (Library.Song song in album.ListSongs)
            {
                sl.Add(string.Format("{0:00}{1}{2:00000}", song.Disc, song.ToString(), sl.Count), song);
            }

            QueueMode mode = m_TracksMenuQueueMode;
            foreach (Library.Song song in sl.Values)
            {
                ToolStripMenuItem trackMenu = new ToolStripMenuItem();
                trackMenu.Text = song.ToString();
                trackMenu.Tag = song;
                trackMenu.Click += delegate(object sender, EventArgs e)
                {
                    PlayTrack((Library.Song)((ToolStripMenuItem)sender).Tag, mode);
                };
                parentMenu.DropDownItems.Add(trackMenu);
            }
        }

        private void PlayTrack(Library.Song song, QueueMode mode)
        {
            if (LibraryForm.m_mainForm != null)
            {
                LibraryForm.m_mainForm.PlayLibraryItem(song, mode);
            }
        }
    }
}

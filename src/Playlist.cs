using System;
using System.Collections;
using System.Collections.Generic;

namespace Moose
{
    /// <summary>
    /// A player's playlist as read from "status &lt;from&gt; &lt;count&gt; tags:..." replies.
    /// Items holds PlaylistItems ordered by their playlist index.
    /// </summary>
    public class Playlist
    {
        private string m_sName;
        private ArrayList m_listItems = new ArrayList();

        public Playlist(string sName)
        {
            m_sName = sName;
        }

        public string Name
        {
            get { return m_sName; }
        }

        public ArrayList Items
        {
            get { return m_listItems; }
        }

        // first pass (or the only one): a new entry at nIndex
        public void AppendToPlaylist(int nIndex, string sID, string sTitle, string sPath, string sArtist, string sAlbum,
            string sYear, string sTrackNum, int nDuration, List<string> listGenres, string sComment, string sBitrate,
            string sType, int nDisc, int iRating, string sBand, string sComposer, string sConductor,
            string sAlbumArtist, string sTrackArtist, string sReplayGain, string sAlbumReplayGain)
        {
            PlaylistItem item = FindOrAdd(nIndex);
            item.Set(sID, sTitle, sPath, sArtist, sAlbum, nDuration);
        }

        // later pass: the full details of the entry at nIndex. Without multipass there was no first pass, so a missing entry is added.
        public void UpdateItem(int nIndex, string sID, string sTitle, string sPath, string sArtist, string sAlbum,
            string sYear, string sTrackNum, int nDuration, List<string> listGenres, string sComment, string sBitrate,
            string sType, int nDisc, int iRating, string sBand, string sComposer, string sConductor,
            string sAlbumArtist, string sTrackArtist, string sReplayGain, string sAlbumReplayGain)
        {
            PlaylistItem item = FindOrAdd(nIndex);
            item.Set(sID, sTitle, sPath, sArtist, sAlbum, nDuration);
        }

        private PlaylistItem FindOrAdd(int nIndex)
        {
            int nPos = 0;
            while (nPos < m_listItems.Count)
            {
                PlaylistItem item = (PlaylistItem)m_listItems[nPos];
                if (item.GetIndex() == nIndex)
                    return item;
                if (item.GetIndex() > nIndex)
                    break;
                nPos++;
            }
            PlaylistItem newItem = new PlaylistItem(nIndex);
            m_listItems.Insert(nPos, newItem);
            return newItem;
        }
    }

    /// <summary>
    /// One entry of a Playlist.
    /// </summary>
    public class PlaylistItem
    {
        private int m_nIndex;
        private string m_sURL = "";

        public string ID = "";
        public string Title = "";
        public string Artist = "";
        public string Album = "";
        public int Duration;    // seconds

        // what makes two entries the same song (for removing duplicates)
        public string m_sIndexTitle = "";

        public PlaylistItem(int nIndex)
        {
            m_nIndex = nIndex;
        }

        // the position in the player's playlist
        public int GetIndex()
        {
            return m_nIndex;
        }

        // the file's extension, lower case ("mp3", "flac", "flc", "wav"...)
        public string GetURLEnding()
        {
            string sPath = m_sURL;
            int n = sPath.LastIndexOf('#');
            if (n > 0)
                sPath = sPath.Substring(0, n);
            n = sPath.LastIndexOf('.');
            if (n < 0 || n < sPath.LastIndexOf('/'))
                return "";
            return sPath.Substring(n + 1).ToLower();
        }

        internal void Set(string sID, string sTitle, string sPath, string sArtist, string sAlbum, int nDuration)
        {
            ID = sID;
            Title = sTitle;
            m_sURL = sPath;
            Artist = sArtist;
            Album = sAlbum;
            Duration = nDuration;
            m_sIndexTitle = (sArtist + " - " + sAlbum + " - " + sTitle).ToLower();
        }
    }
}

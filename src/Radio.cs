/*
 * Holds one playable item from the server's browse menus as a serializable library entry. The
 * constructor sets its site, item ID, name, URL and image URL, which are read-only afterwards. The
 * thumbnail is the only part callers can change, and it is not serialized.
 */
using System;
using System.Drawing;

namespace Moose
{
    public class Radio
    {
        /// <summary>
        /// A radio station, RSS feed, app or music-service item of the server's browse menus;
        /// played with "&lt;site&gt; playlist &lt;cmd&gt; item_id:&lt;id&gt;".
        /// </summary>
        [Serializable]
        public class RadioStation : Library.BaseEntry
        {
            private string m_sSite;
            private string m_sStationID;
            private string m_sURL;
            private string m_sImageURL;

            /// <summary>
            /// Because this field is NonSerialized, a deserialized station has a null thumbnail
            /// until it is set again.
            /// </summary>
            [NonSerialized]
            private Image m_imgThumbnail;

            /// <summary>
            /// Only sSite, sID, sName, sURL and sImageURL are kept; sType, sDesc, sLength and
            /// sTitle are accepted but not stored.
            /// </summary>
            public RadioStation(string sSite, string sID, string sName, string sType, string sURL, string sDesc, string sLength, string sTitle, string sImageURL)
            {
                m_sSite = sSite;
                m_sStationID = sID;
                // Name is stored through the base entry's property, not in a field of this class.
                Name = sName;
                m_sURL = sURL;
                m_sImageURL = sImageURL;
            }

            public string Site
            {
                get { return m_sSite; }
            }

            public string StationID
            {
                get { return m_sStationID; }
            }

            public string URL
            {
                get { return m_sURL; }
            }

            public string ImageURL
            {
                get { return m_sImageURL; }
            }

            // the logo, once downloaded
            public Image ThumbnailImage
            {
                get { return m_imgThumbnail; }
                set { m_imgThumbnail = value; }
            }
        }
    }
}

/*
 * Sends SOAP lookups for an album to the web service and reads values out of the XML replies. Each
 * public method starts with FindAlbum, which builds an ItemSearch request from escaped elements
 * (Element), posts it with SendRequest and takes the first Item in the reply; GetValue then reads
 * text from that item. GetSimilar makes a second request, a SimilarityLookup on the found item's
 * ASIN, and appends one AmazonItem per returned Item. Network and parse exceptions, error elements
 * and empty searches are logged, and callers get "", null or no added items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Xml;

namespace Moose
{
    /// <summary>
    /// Looks up albums with Amazon's E-Commerce web service (SOAP): the item's page, its cover image
    /// and similar albums
    /// </summary>
    public class AmazonLookup
    {
        /// <summary>
        /// Request and reply elements live in this namespace; the tag-name searches below pass it,
        /// so same-named elements in other namespaces are not matched.
        /// </summary>
        private const string AmazonNamespace = "http://webservices.amazon.com/AWSECommerceService/2005-10-05";
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout takes them, so each request waits 10 seconds at
        /// most.
        /// </summary>
        private const int RequestTimeout = 10000;

        /// <summary>
        /// One similar album read from a SimilarityLookup reply; the fields start as "" so a
        /// missing element leaves an empty string rather than null.
        /// </summary>
        public class AmazonItem
        {
            public string Album = "";
            public string Artist = "";
            public string URL = "";
        }

        /// <summary>
        /// Returns the URL of the album's cover image, largest first, or "" if Amazon doesn't know it
        /// </summary>
        public string GetImageURL(string sSoapURL, string sArtist, string sAlbum)
        {
            // The "Images" response group asks the service to include the image elements read
            // below.
            XmlElement item = FindAlbum(sSoapURL, sArtist, sAlbum, "Images");
            if (item == null)
            {
                return "";
            }

            // Sizes are tried largest first: if an item has no LargeImage URL but has a
            // MediumImage URL, the medium URL is returned.
            foreach (string sImage in new string[] { "LargeImage", "MediumImage", "SmallImage" })
            {
                string sURL = GetValue(item, sImage, "URL");
                if (sURL != "")
                {
                    return sURL;
                }
            }
            return "";
        }

        /// <summary>
        /// Returns the URL of the album's page, or "" if Amazon doesn't know it
        /// </summary>
        public string GetURL(string sSoapURL, string sArtist, string sAlbum)
        {
            XmlElement item = FindAlbum(sSoapURL, sArtist, sAlbum, "Small");
            if (item == null)
            {
                return "";
            }
            // DetailPageURL is read as a direct child of the Item element.
            return GetValue(item, "DetailPageURL");
        }

        /// <summary>
        /// Adds the albums Amazon finds similar to the given album to lstItems
        /// </summary>
        public void GetSimilar(string sSoapURL, string sArtist, string sAlbum, List<AmazonItem> lstItems)
        {
            XmlElement item = FindAlbum(sSoapURL, sArtist, sAlbum, "Small");
            if (item == null)
            {
                return;
            }

            // The ASIN is a direct child of the Item; without it no similarity lookup can be made.
            string sASIN = GetValue(item, "ASIN");
            if (sASIN == "")
            {
                return;
            }

            string sRequest = Element("ItemId", sASIN) + Element("ResponseGroup", "Small");
            XmlDocument doc = SendRequest(sSoapURL, "SimilarityLookup", sRequest);
            if (doc == null)
            {
                return;
            }

            // Items are appended and lstItems is never cleared here, so calling twice with the
            // same list adds the results twice.
            foreach (XmlElement similar in doc.GetElementsByTagName("Item", AmazonNamespace))
            {
                AmazonItem amazonItem = new AmazonItem();
                amazonItem.Album = GetValue(similar, "ItemAttributes", "Title");
                amazonItem.Artist = GetValue(similar, "ItemAttributes", "Artist");
                amazonItem.URL = GetValue(similar, "DetailPageURL");
                lstItems.Add(amazonItem);
            }
        }

        /// <summary>
        /// ItemSearch in the music index for artist and album; returns the first item found or null
        /// </summary>
        private XmlElement FindAlbum(string sSoapURL, string sArtist, string sAlbum, string sResponseGroup)
        {
            // Only the URL and album are required; a null artist still becomes an empty Artist
            // element through Element.
            if (string.IsNullOrEmpty(sSoapURL) || string.IsNullOrEmpty(sAlbum))
            {
                return null;
            }

            string sRequest = Element("SearchIndex", "Music")
                + Element("Artist", sArtist)
                + Element("Title", sAlbum)
                + Element("ResponseGroup", sResponseGroup);

            XmlDocument doc = SendRequest(sSoapURL, "ItemSearch", sRequest);
            if (doc == null)
            {
                return null;
            }

            // GetElementsByTagName searches the whole reply in document order, so items[0] is the
            // first item the service returned.
            XmlNodeList items = doc.GetElementsByTagName("Item", AmazonNamespace);
            if (items.Count == 0)
            {
                MooseOptions.AddToLog("Amazon: nothing found for " + sArtist + " - " + sAlbum);
                return null;
            }
            return (XmlElement)items[0];
        }

        private XmlDocument SendRequest(string sSoapURL, string sOperation, string sRequest)
        {
            // sOperation is put in unescaped and must be a plain element name; sRequest is
            // inserted as raw XML, which is why callers build it with Element.
            string sEnvelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?>"
                + "<soap:Envelope xmlns:soap=\"" + SoapNamespace + "\">"
                + "<soap:Body>"
                + "<" + sOperation + " xmlns=\"" + AmazonNamespace + "\">"
                + "<Request>" + sRequest + "</Request>"
                + "</" + sOperation + ">"
                + "</soap:Body>"
                + "</soap:Envelope>";

            try
            {
                // ContentLength has to count bytes, not characters: an "é" in an album title is
                // one char but two UTF-8 bytes.
                byte[] body = Encoding.UTF8.GetBytes(sEnvelope);

                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sSoapURL);
                request.Method = "POST";
                request.ContentType = "text/xml; charset=utf-8";
                request.Headers.Add("SOAPAction", "\"http://soap.amazon.com/" + sOperation + "\"");
                request.Timeout = RequestTimeout;
                request.ContentLength = body.Length;
                // The body is written and its stream closed before GetResponse, which sends the
                // request.
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }

                XmlDocument doc = new XmlDocument();
                using (WebResponse response = request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    doc.Load(stream);
                }

                // Error elements are only logged; the document is still returned, and callers then
                // simply find no Item in it.
                foreach (XmlElement error in doc.GetElementsByTagName("Error", AmazonNamespace))
                {
                    MooseOptions.AddToLog("Amazon " + sOperation + ": " + GetValue(error, "Message"));
                }
                return doc;
            }
            catch (Exception e)
            {
                // Timeouts, HTTP error statuses and unparsable replies all end here and give null.
                MooseOptions.AddToLog("EXCEPTION: Amazon " + sOperation + " - " + e.Message);
                return null;
            }
        }

        private static string Element(string sName, string sValue)
        {
            // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities, so
            // "Simon & Garfunkel" is sent as "Simon &amp; Garfunkel"; null is sent as an empty
            // element.
            return "<" + sName + ">" + SecurityElement.Escape(sValue == null ? "" : sValue) + "</" + sName + ">";
        }

        // the text of the child element at the given path below parent, or ""
        private static string GetValue(XmlElement parent, params string[] path)
        {
            // Each step takes the first child element whose local name matches, ignoring
            // namespace; e.g. ("ItemAttributes", "Title") reads Item/ItemAttributes/Title. An
            // empty path returns the parent's own trimmed text.
            XmlElement element = parent;
            foreach (string sName in path)
            {
                XmlElement child = null;
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement && node.LocalName == sName)
                    {
                        child = (XmlElement)node;
                        break;
                    }
                }
                if (child == null)
                {
                    return "";
                }
                element = child;
            }
            return element.InnerText.Trim();
        }
    }
}

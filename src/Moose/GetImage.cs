using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;

namespace Moose
{
    /// <summary>
    /// Downloads an image (cover art, station logos) over HTTP, with basic authentication
    /// when a user name is given (the server's web login).
    /// </summary>
    public class GetImage
    {
        private int m_nTimeout = 15000;

        /// <summary>
        /// Returns the image at sURL, or null if it can't be fetched or isn't an image.
        /// </summary>
        public Image Get(string sURL, string sUserName, string sPassword)
        {
            if (String.IsNullOrEmpty(sURL))
            {
                return null;
            }

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sURL);
                request.Timeout = m_nTimeout;
                request.ReadWriteTimeout = m_nTimeout;
                if (!String.IsNullOrEmpty(sUserName))
                {
                    string sAuth = Convert.ToBase64String(Encoding.UTF8.GetBytes(sUserName + ":" + sPassword));
                    request.Headers[HttpRequestHeader.Authorization] = "Basic " + sAuth;
                    request.Credentials = new NetworkCredential(sUserName, sPassword);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                {
                    MemoryStream ms = new MemoryStream();
                    stream.CopyTo(ms);
                    ms.Position = 0;
                    // The Image keeps reading its stream, so the MemoryStream stays with it
                    return Image.FromStream(ms);
                }
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("GetImage failed for " + sURL + ": " + e.Message);
                return null;
            }
        }
    }
}

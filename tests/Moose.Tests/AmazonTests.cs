/*
 * Tests AmazonLookup against a small HTTP server on the loopback interface. The server answers
 * each accepted connection with the next canned SOAP reply and records every request body.
 * Envelope wraps item XML in a response for a named operation. Serve starts the server on a
 * background thread and returns the endpoint URL the lookup is given. Replies are used in the
 * order listed, so a test that makes a search and then a similarity call must queue the search
 * reply first. An unreachable service is simulated with a port that was bound and then released.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace Moose.Tests
{
    public class AmazonTests
    {
        /// <summary>
        /// Namespace placed on every response element; the tests also expect it on the operation
        /// element of each request.
        /// </summary>
        const string Ns = "http://webservices.amazon.com/AWSECommerceService/2005-10-05";

        /// <summary>
        /// Builds a SOAP response whose body holds an &lt;op&gt;Response element wrapping Items.
        /// The items argument is inserted verbatim, so callers pass ready-made XML, and an empty
        /// string gives an empty Items element.
        /// </summary>
        static string Envelope(string op, string items)
        {
            return "<?xml version=\"1.0\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                + "<" + op + "Response xmlns=\"" + Ns + "\"><Items>" + items + "</Items></" + op + "Response></soap:Body></soap:Envelope>";
        }

        // answers each HTTP POST on 127.0.0.1 with the next canned reply and records the request bodies
        static string Serve(List<string> requests, params string[] replies)
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint
            // after Start.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The thread accepts exactly one connection per reply and then stops the listener in
            // finally. A client that makes more calls than there are replies finds the port
            // closed.
            Thread t = new Thread(delegate ()
            {
                try
                {
                    foreach (string reply in replies)
                    {
                        using (TcpClient c = listener.AcceptTcpClient())
                        {
                            NetworkStream s = c.GetStream();
                            int length = 0;
                            string line;
                            // Headers are read until the blank line that ends them; only
                            // Content-Length and Expect affect what happens next.
                            while ((line = ReadLine(s)) != "")
                            {
                                // Substring(15) skips the 15 characters of "content-length:", so
                                // "Content-Length: 312" gives 312. Without this header, length
                                // stays 0 and no body is read.
                                if (line.ToLower().StartsWith("content-length:")) length = int.Parse(line.Substring(15).Trim());
                                // A client that sends Expect waits for this interim reply before
                                // sending the body, so without it the body read below would wait.
                                if (line.ToLower().StartsWith("expect:")) Send(s, "HTTP/1.1 100 Continue\r\n\r\n");
                            }
                            byte[] body = new byte[length];
                            // Read can return fewer bytes than requested, so the loop continues
                            // until all length bytes have arrived.
                            for (int n = 0; n < length; ) n += s.Read(body, n, length - n);
                            // The list is shared with the test thread, so each addition is made
                            // under its lock.
                            lock (requests) requests.Add(Encoding.UTF8.GetString(body));
                            byte[] content = Encoding.UTF8.GetBytes(reply);
                            // Content-Length is the UTF-8 byte count of the reply, not its
                            // character count, so replies with non-ASCII names are framed
                            // correctly. Connection: close matches the one-reply-per-connection
                            // loop.
                            Send(s, "HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + content.Length + "\r\nConnection: close\r\n\r\n");
                            s.Write(content, 0, content.Length);
                        }
                    }
                }
                catch (IOException) { }
                finally { listener.Stop(); }
            });
            // Background, so a server still waiting for a connection that never comes does not
            // keep the test process alive.
            t.IsBackground = true;
            t.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/onca/soap?Service=AWSECommerceService";
        }

        /// <summary>
        /// Reads one header line byte by byte, dropping CR and stopping at LF or at end of stream.
        /// Each byte is cast straight to char, which suits ASCII header text. At end of stream it
        /// returns what it has collected, so a closed connection yields an empty line and ends the
        /// header loop.
        /// </summary>
        static string ReadLine(NetworkStream s)
        {
            StringBuilder sb = new StringBuilder();
            int b;
            while ((b = s.ReadByte()) >= 0 && b != '\n') if (b != '\r') sb.Append((char)b);
            return sb.ToString();
        }

        /// <summary>
        /// Writes status lines and headers as ASCII bytes.
        /// </summary>
        static void Send(NetworkStream s, string text)
        {
            byte[] data = Encoding.ASCII.GetBytes(text);
            s.Write(data, 0, data.Length);
        }

        /// <summary>
        /// One search hit with an ASIN, a detail page URL, small and large image URLs, and artist
        /// and title attributes; each test checks a different part of it.
        /// </summary>
        const string FoundItem = "<Item><ASIN>B000000002</ASIN><DetailPageURL>http://127.0.0.1:9010/dp/B000000002</DetailPageURL>"
            + "<SmallImage><URL>http://127.0.0.1:9000/small.jpg</URL></SmallImage><LargeImage><URL>http://127.0.0.1:9000/large.jpg</URL></LargeImage>"
            + "<ItemAttributes><Artist>Amber Lane</Artist><Title>Harbour Songs</Title></ItemAttributes></Item>";

        /// <summary>
        /// The album title contains an ampersand so the test can check that the request escapes it
        /// as &amp;amp; inside Title. The item offers both image sizes, and the large URL is the
        /// expected result.
        /// </summary>
        [Fact]
        public void GetImageURL_SearchesArtistAndAlbum_AndPrefersTheLargeImage()
        {
            List<string> requests = new List<string>();
            string url = Serve(requests, Envelope("ItemSearch", FoundItem));

            string image = new AmazonLookup().GetImageURL(url, "Amber Lane", "Harbour Songs & Co");

            Assert.Equal("http://127.0.0.1:9000/large.jpg", image);
            Assert.Contains("<ItemSearch xmlns=\"" + Ns + "\">", requests[0]);
            Assert.Contains("<Artist>Amber Lane</Artist>", requests[0]);
            Assert.Contains("<Title>Harbour Songs &amp; Co</Title>", requests[0]);
        }

        /// <summary>
        /// GetURL is expected to return the found item's DetailPageURL.
        /// </summary>
        [Fact]
        public void GetURL_ReturnsTheItemPage()
        {
            string url = Serve(new List<string>(), Envelope("ItemSearch", FoundItem));

            Assert.Equal("http://127.0.0.1:9010/dp/B000000002", new AmazonLookup().GetURL(url, "Amber Lane", "Harbour Songs"));
        }

        /// <summary>
        /// Two replies are queued. The search supplies the ASIN, and a SimilarityLookup for that
        /// ASIN must follow. Its single item, with non-ASCII artist and title, must be decoded into
        /// an AmazonItem appended to the caller's list.
        /// </summary>
        [Fact]
        public void GetSimilar_LooksUpTheFoundItemsASIN_AndListsTheSimilarAlbums()
        {
            List<string> requests = new List<string>();
            string url = Serve(requests, Envelope("ItemSearch", FoundItem), Envelope("SimilarityLookup",
                "<Request><IsValid>True</IsValid><SimilarityLookupRequest><ItemId>B000000002</ItemId></SimilarityLookupRequest></Request>"
                + "<Item><ASIN>B000000004</ASIN><DetailPageURL>http://127.0.0.1:9010/dp/B000000004</DetailPageURL>"
                + "<ItemAttributes><Artist>Sigrún Ólafsdóttir</Artist><Title>Ljós</Title></ItemAttributes></Item>"));
            List<AmazonLookup.AmazonItem> similar = new List<AmazonLookup.AmazonItem>();

            new AmazonLookup().GetSimilar(url, "Amber Lane", "Harbour Songs", similar);

            // Exactly two requests shows that GetSimilar made only the search and the lookup.
            Assert.Equal(2, requests.Count);
            Assert.Contains("<SimilarityLookup xmlns=\"" + Ns + "\">", requests[1]);
            Assert.Contains("<ItemId>B000000002</ItemId>", requests[1]);
            AmazonLookup.AmazonItem item = Assert.Single(similar);
            Assert.Equal("Ljós", item.Album);
            Assert.Equal("Sigrún Ólafsdóttir", item.Artist);
            Assert.Equal("http://127.0.0.1:9010/dp/B000000004", item.URL);
        }

        /// <summary>
        /// The first reply reports zero results and the second has an empty Items element, and
        /// neither may produce an image or any similar items. GetURL on a closed port is expected
        /// to return an empty string, not throw.
        /// </summary>
        [Fact]
        public void NothingFoundOrNoService_GivesEmptyResults()
        {
            string empty = Serve(new List<string>(), Envelope("ItemSearch", "<TotalResults>0</TotalResults>"), Envelope("ItemSearch", ""));
            // Binding port 0 and stopping at once yields a port that was just free and now has no
            // listener, so a connection to it is refused.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string closed = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/onca/soap";
            probe.Stop();
            List<AmazonLookup.AmazonItem> similar = new List<AmazonLookup.AmazonItem>();

            Assert.Equal("", new AmazonLookup().GetImageURL(empty, "Nobody", "Nothing"));
            new AmazonLookup().GetSimilar(empty, "Nobody", "Nothing", similar);
            Assert.Equal("", new AmazonLookup().GetURL(closed, "Amber Lane", "Harbour Songs"));
            Assert.Empty(similar);
        }
    }
}

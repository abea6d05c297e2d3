// Stand-in for Amazon's retired E-Commerce web service (AWSECommerceService, SOAP) that Moose's AmazonLookup calls.
// It answers ItemSearch and SimilarityLookup from the sample library (the Squeezebox server stand-in's seed file):
// the album's cover is the server stand-in's HTTP cover URL, its page is served here (/dp/<ASIN>), and the similar
// albums are the other albums of the same genre or album artist. Moose reaches it as an HTTP proxy (http_proxy=http://127.0.0.1:9010),
// so it takes requests with an absolute URI for the Amazon host as well as plain ones.
//
//   mono AmazonService.exe [--port 9010] [--seed stubs/SlimServer/library.sql] [--server http://127.0.0.1:9000/]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace AmazonService
{
    class Program
    {
        const string AmazonNamespace = "http://webservices.amazon.com/AWSECommerceService/2005-10-05";
        const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        static SeedLibrary s_library;
        static string s_server = "http://127.0.0.1:9000/";
        static string s_self;

        static void Main(string[] args)
        {
            int port = 9010;
            string seed = FindSeed(AppDomain.CurrentDomain.BaseDirectory) ?? FindSeed(Environment.CurrentDirectory);
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                string a = args[i].TrimStart('-').ToLower();
                if (a == "port") port = int.Parse(args[i + 1]);
                else if (a == "seed") seed = args[i + 1];
                else if (a == "server") s_server = args[i + 1].EndsWith("/") ? args[i + 1] : args[i + 1] + "/";
            }
            s_library = new SeedLibrary(seed);
            s_self = "http://127.0.0.1:" + port + "/";

            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Amazon stand-in: {0} albums from {1}, listening on {2}", s_library.Albums.Count, seed, s_self);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Thread t = new Thread(() => Serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        // stubs/SlimServer/library.sql in a folder above dir
        static string FindSeed(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
                foreach (string f in new[] { "SlimServer/library.sql", "stubs/SlimServer/library.sql" })
                    if (File.Exists(Path.Combine(d.FullName, f)))
                        return Path.Combine(d.FullName, f);
            return null;
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                {
                    NetworkStream stream = client.GetStream();
                    string requestLine = ReadLine(stream);
                    if (string.IsNullOrEmpty(requestLine)) return;
                    Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    string line;
                    while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0) headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
                    }
                    string[] parts = requestLine.Split(' ');
                    string method = parts[0], target = parts.Length > 1 ? parts[1] : "/";
                    // an absolute URI (proxy request) is answered as if it were for us
                    string path = target.StartsWith("http://") ? target.Substring(target.IndexOf('/', 7) < 0 ? target.Length : target.IndexOf('/', 7)) : target;

                    byte[] body = new byte[0];
                    string length;
                    if (headers.TryGetValue("Content-Length", out length))
                    {
                        string expect;
                        if (headers.TryGetValue("Expect", out expect) && expect.ToLower() == "100-continue")
                            Write(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                        body = ReadBytes(stream, int.Parse(length));
                    }
                    Console.WriteLine("{0} {1}", method, target);

                    if (method == "POST")
                        Respond(stream, "200 OK", "text/xml; charset=utf-8", Soap(Encoding.UTF8.GetString(body)));
                    else if (method == "GET" && path.StartsWith("/dp/"))
                    {
                        Album a = s_library.Albums.FirstOrDefault(x => x.ASIN == path.Substring(4));
                        if (a != null) Respond(stream, "200 OK", "text/html; charset=utf-8", ItemPage(a));
                        else Respond(stream, "404 Not Found", "text/plain", "No such item");
                    }
                    else
                        Respond(stream, "404 Not Found", "text/plain", "Not found");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }

        // ---- the web service ----

        static string Soap(string request)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(request);
            XmlElement body = (XmlElement)doc.GetElementsByTagName("Body", SoapNamespace)[0];
            XmlElement operation = body.ChildNodes.OfType<XmlElement>().First();
            // No access key or signature is read or checked here, whereas the real service rejects
            // requests without valid credentials.
            XmlElement req = Child(operation, "Request") ?? operation;

            List<Album> found;
            if (operation.LocalName == "ItemSearch")
            {
                string artist = Text(req, "Artist").ToLower(), title = Text(req, "Title").ToLower();
                // Matching is plain case-insensitive substring containment on title and artist,
                // and a search without a Title returns no items. The real ItemSearch also answers
                // artist-only searches.
                found = s_library.Albums.Where(a => title != "" && a.Title.ToLower().Contains(title)
                    && (artist == "" || a.Artists.Any(n => n != "" && (n.ToLower().Contains(artist) || artist.Contains(n.ToLower()))))).ToList();
            }
            else if (operation.LocalName == "SimilarityLookup")
            {
                Album item = s_library.Albums.FirstOrDefault(a => a.ASIN == Text(req, "ItemId"));
                found = item == null ? new List<Album>()
                    : s_library.Albums.Where(a => Similar(a, item)).ToList();
            }
            else
                return Envelope(operation.LocalName + "Response", "<OperationRequest><Errors><Error><Code>AWS.InvalidOperationParameter</Code><Message>"
                    + SecurityElement.Escape(operation.LocalName) + " is not supported here</Message></Error></Errors></OperationRequest>");

            bool images = req.ChildNodes.OfType<XmlElement>().Any(e => e.LocalName == "ResponseGroup" && e.InnerText.Contains("Images"));
            StringBuilder items = new StringBuilder();
            items.Append("<Items><Request><IsValid>True</IsValid></Request>");
            // Every match is returned in one response with TotalPages fixed at 1, whereas the real
            // ItemSearch splits results into pages of ten.
            items.AppendFormat("<TotalResults>{0}</TotalResults><TotalPages>1</TotalPages>", found.Count);
            foreach (Album a in found)
            {
                items.Append("<Item>");
                items.Append(Element("ASIN", a.ASIN));
                items.Append(Element("DetailPageURL", s_self + "dp/" + a.ASIN));
                if (images && a.FirstTrackId > 0)
                    foreach (string size in new[] { "SmallImage", "MediumImage", "LargeImage" })
                        items.Append("<" + size + ">" + Element("URL", CoverURL(a)) + "</" + size + ">");
                items.Append("<ItemAttributes>" + Element("Artist", a.Artist) + Element("ProductGroup", "Music") + Element("Title", a.Title) + "</ItemAttributes>");
                items.Append("</Item>");
            }
            items.Append("</Items>");
            return Envelope(operation.LocalName + "Response", items.ToString());
        }

        // "customers who bought this also bought": the other albums of the same genre or album artist
        static bool Similar(Album a, Album item)
        {
            return a != item && (a.Genres.Intersect(item.Genres).Any() || a.Artist == item.Artist);
        }

        static string Envelope(string response, string content)
        {
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNamespace + "\"><soap:Body>"
                + "<" + response + " xmlns=\"" + AmazonNamespace + "\">" + content + "</" + response + "></soap:Body></soap:Envelope>";
        }

        static string CoverURL(Album a)
        {
            return s_server + "music/" + a.FirstTrackId + "/cover";
        }

        static string ItemPage(Album a)
        {
            StringBuilder html = new StringBuilder();
            html.Append("<html><head><title>" + Html(a.Title + " - " + a.Artist) + "</title></head><body>");
            html.Append("<h1>" + Html(a.Title) + "</h1><h2>" + Html(a.Artist) + "</h2>");
            if (a.FirstTrackId > 0) html.Append("<img src=\"" + Html(CoverURL(a)) + "\" width=\"300\"/>");
            html.Append("<p>Year: " + Html(a.Year) + "<br/>Genre: " + Html(string.Join(", ", a.Genres)) + "<br/>ASIN: " + a.ASIN + "</p>");
            html.Append("<h3>Customers who bought this also bought</h3><ul>");
            foreach (Album s in s_library.Albums.Where(x => Similar(x, a)))
                html.Append("<li><a href=\"/dp/" + s.ASIN + "\">" + Html(s.Title + " - " + s.Artist) + "</a></li>");
            html.Append("</ul></body></html>");
            return html.ToString();
        }

        // ---- small helpers ----

        static XmlElement Child(XmlElement parent, string name)
        {
            return parent.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
        }

        static string Text(XmlElement parent, string name)
        {
            XmlElement e = Child(parent, name);
            return e == null ? "" : e.InnerText.Trim();
        }

        static string Element(string name, string value)
        {
            return "<" + name + ">" + SecurityElement.Escape(value ?? "") + "</" + name + ">";
        }

        static string Html(string s)
        {
            return System.Web.HttpUtility.HtmlEncode(s);
        }

        static void Respond(NetworkStream stream, string status, string contentType, string content)
        {
            byte[] body = Encoding.UTF8.GetBytes(content);
            string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + contentType + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
            Write(stream, Encoding.ASCII.GetBytes(head));
            Write(stream, body);
        }

        static void Write(NetworkStream stream, byte[] data)
        {
            stream.Write(data, 0, data.Length);
        }

        static string ReadLine(NetworkStream stream)
        {
            List<byte> bytes = new List<byte>();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n')
                if (b != '\r') bytes.Add((byte)b);
            return b < 0 && bytes.Count == 0 ? null : Encoding.UTF8.GetString(bytes.ToArray());
        }

        static byte[] ReadBytes(NetworkStream stream, int count)
        {
            byte[] data = new byte[count];
            int read = 0, n;
            while (read < count && (n = stream.Read(data, read, count - read)) > 0)
                read += n;
            return data;
        }
    }
}

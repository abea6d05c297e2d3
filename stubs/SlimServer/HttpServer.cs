// Stand-in for the Squeezebox server (SqueezeCenter/LMS): its web server (default port 9000), which serves the
// album covers Moose fetches: music/<trackid>/cover, music/<artworkid>/cover and music/current/cover?player=<mac>
// (any "cover..." file name, e.g. cover.jpg or cover_100x100): the cover.jpg in the album's folder, also for an album
// the database lists without artwork when asked by track id. Basic auth when the server has a user and password.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SlimServer
{
    class HttpServer
    {
        readonly HttpListener m_listener = new HttpListener();
        readonly Commands m_commands;
        static readonly Regex s_cover = new Regex("^/music/(?<id>[^/]+)/(?<file>cover[^/]*|thumb[^/]*)$", RegexOptions.IgnoreCase);

        public HttpServer(int port, Commands commands)
        {
            // Only requests to the loopback address reach this stub, whereas the Squeezebox
            // server's web interface listens on all network interfaces by default.
            m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            m_commands = commands;
        }

        public void Start()
        {
            m_listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "http" }.Start();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = m_listener.GetContext(); }
                catch (Exception e) { Program.Log("http: " + e.Message); continue; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var resp = ctx.Response;
            int status = 200;
            try
            {
                if (Program.LoginRequired && !Authorised(req))
                {
                    status = 401;
                    resp.AddHeader("WWW-Authenticate", "Basic realm=\"SlimServer\"");
                    Text(resp, 401, "Authorization required");
                    return;
                }
                string path = Uri.UnescapeDataString(req.Url.AbsolutePath);
                var m = s_cover.Match(path);
                string file = null;
                if (m.Success)
                {
                    lock (Program.Lock) file = CoverFile(m.Groups["id"].Value, req.QueryString["player"]);
                }
                else if (path == "/" || path == "/index.html")
                {
                    Text(resp, 200, "Squeezebox server stand-in for Moose. Covers: /music/<id>/cover.jpg", "text/html");
                    return;
                }
                if (file == null)
                {
                    status = 404;
                    Text(resp, 404, "Not found: " + path);
                    return;
                }
                byte[] data = File.ReadAllBytes(file);
                resp.StatusCode = 200;
                // Every cover or thumb name, including sized ones such as cover_100x100, gets the
                // album folder's cover.jpg sent whole as image/jpeg, whereas the Squeezebox server
                // scales the image to the size the name asks for.
                resp.ContentType = "image/jpeg";
                resp.ContentLength64 = data.Length;
                resp.OutputStream.Write(data, 0, data.Length);
                resp.OutputStream.Close();
            }
            catch (Exception e)
            {
                status = 500;
                Program.Log("http error: " + e.Message);
                try { resp.Abort(); } catch (Exception) { }
            }
            finally
            {
                Program.Log("http " + req.HttpMethod + " " + req.Url.PathAndQuery + " -> " + status);
            }
        }

        static bool Authorised(HttpListenerRequest req)
        {
            string h = req.Headers["Authorization"];
            if (h == null || !h.StartsWith("Basic ")) return false;
            string up;
            try { up = Encoding.UTF8.GetString(Convert.FromBase64String(h.Substring(6).Trim())); }
            catch (FormatException) { return false; }
            return up == Program.User + ":" + Program.Password;
        }

        static void Text(HttpListenerResponse resp, int status, string text, string type = "text/plain")
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            resp.StatusCode = status;
            resp.ContentType = type + "; charset=utf-8";
            resp.ContentLength64 = b.Length;
            resp.OutputStream.Write(b, 0, b.Length);
            resp.OutputStream.Close();
        }

        // "current" (the player's playing track), an album's artwork id, or a track id
        string CoverFile(string id, string player)
        {
            var lib = m_commands.Lib;
            Album album = null;
            if (id == "current")
            {
                var p = player != null ? m_commands.FindPlayer(player) : m_commands.Players.FirstOrDefault();
                if (p != null && p.Pb.Current != null) album = p.Pb.Current.Track.Album;
            }
            else
            {
                album = lib.Albums.Values.FirstOrDefault(a => a.HasArtwork && a.Artwork == id);
                int n;
                Track t;
                if (album == null && int.TryParse(id, out n) && lib.Tracks.TryGetValue(n, out t)) album = t.Album;
            }
            return album != null ? album.CoverFile : null;
        }
    }
}

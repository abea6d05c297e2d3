// Stand-in for Amazon's catalogue: the albums of the sample library, read from the Squeezebox server
// stand-in's seed file (stubs/SlimServer/library.sql, plain CREATE TABLE / INSERT INTO ... VALUES SQL).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace AmazonService
{
    class Album
    {
        public int Id;
        public string Title = "", Artist = "", Year = "";
        public List<string> Artists = new List<string>();   // album artist and every contributor
        public List<string> Genres = new List<string>();
        public int FirstTrackId;
        /// <summary>
        /// The ASIN here is made up from the album id: "B" followed by the id padded to nine
        /// digits, so album 42 gives B000000042. Amazon assigns its own ten-character ASINs.
        /// </summary>
        public string ASIN { get { return "B" + Id.ToString("D9"); } }
    }

    class SeedLibrary
    {
        public List<Album> Albums = new List<Album>();

        // table -> rows of column -> value (null for NULL)
        Dictionary<string, List<Dictionary<string, string>>> m_tables = new Dictionary<string, List<Dictionary<string, string>>>();
        Dictionary<string, List<string>> m_columns = new Dictionary<string, List<string>>();

        public SeedLibrary(string seedFile)
        {
            string sql = string.Join("\n", File.ReadAllLines(seedFile, Encoding.UTF8).Where(l => !l.TrimStart().StartsWith("--")));
            foreach (Match m in Regex.Matches(sql, @"CREATE TABLE (\w+) \((.*?)\);", RegexOptions.Singleline))
                m_columns[m.Groups[1].Value] = SplitTopLevel(m.Groups[2].Value)
                    .Select(c => c.Trim().Split(' ')[0]).Where(c => c.Length > 0 && c.ToUpper() != "PRIMARY").ToList();
            foreach (Match m in Regex.Matches(sql, @"INSERT INTO (\w+) VALUES"))
                ReadRows(m.Groups[1].Value, sql, m.Index + m.Length);

            Dictionary<string, string> contributors = Rows("contributors").ToDictionary(r => r["id"], r => r["name"]);
            Dictionary<string, string> genres = Rows("genres").ToDictionary(r => r["id"], r => r["name"]);
            foreach (var r in Rows("albums"))
            {
                Album a = new Album();
                a.Id = int.Parse(r["id"]);
                a.Title = r["title"] ?? "";
                a.Year = r["year"] ?? "";
                if (r["contributor"] != null && contributors.ContainsKey(r["contributor"]))
                    a.Artist = contributors[r["contributor"]];
                a.Artists.Add(a.Artist);
                foreach (var ca in Rows("contributor_album").Where(x => x["album"] == r["id"] && contributors.ContainsKey(x["contributor"])))
                    a.Artists.Add(contributors[ca["contributor"]]);
                var tracks = Rows("tracks").Where(t => t["album"] == r["id"]).Select(t => int.Parse(t["id"])).OrderBy(t => t).ToList();
                a.FirstTrackId = tracks.Count > 0 ? tracks[0] : 0;
                foreach (var gt in Rows("genre_track").Where(g => tracks.Contains(int.Parse(g["track"]))))
                    if (genres.ContainsKey(gt["genre"]) && !a.Genres.Contains(genres[gt["genre"]]))
                        a.Genres.Add(genres[gt["genre"]]);
                Albums.Add(a);
            }
        }

        IEnumerable<Dictionary<string, string>> Rows(string table)
        {
            List<Dictionary<string, string>> rows;
            return m_tables.TryGetValue(table, out rows) ? rows : new List<Dictionary<string, string>>();
        }

        // splits at commas outside brackets
        static List<string> SplitTopLevel(string s)
        {
            List<string> parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { parts.Add(s.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(s.Substring(start));
            return parts;
        }

        // reads "(v, 'text', NULL), (...) ;" starting at pos
        void ReadRows(string table, string sql, int pos)
        {
            List<string> columns = m_columns[table];
            if (!m_tables.ContainsKey(table))
                m_tables[table] = new List<Dictionary<string, string>>();
            List<string> values = null;
            StringBuilder token = new StringBuilder();
            bool quoted = false, wasQuoted = false;
            for (int i = pos; i < sql.Length; i++)
            {
                char c = sql[i];
                if (quoted)
                {
                    if (c == '\'' && i + 1 < sql.Length && sql[i + 1] == '\'') { token.Append('\''); i++; }
                    else if (c == '\'') quoted = false;
                    else token.Append(c);
                }
                else if (c == '\'') { quoted = true; wasQuoted = true; }
                else if (c == '(') { values = new List<string>(); token.Clear(); wasQuoted = false; }
                else if (c == ',' && values != null || c == ')')
                {
                    string v = token.ToString().Trim();
                    values.Add(!wasQuoted && v.ToUpper() == "NULL" ? null : v);
                    token.Clear();
                    wasQuoted = false;
                    if (c == ')')
                    {
                        Dictionary<string, string> row = new Dictionary<string, string>();
                        for (int n = 0; n < columns.Count && n < values.Count; n++)
                            row[columns[n]] = values[n];
                        m_tables[table].Add(row);
                        values = null;
                    }
                }
                else if (c == ';') return;
                else if (values != null) token.Append(c);
            }
        }
    }
}

// Stand-in for the Squeezebox server (SqueezeCenter/LMS): the virtual players and what they play.
// Elapsed time advances while playing; at the end of a track the next one starts (repeat and shuffle honoured).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SlimServer
{
    // one place in the current playlist (the same track may be there twice)
    class Entry { public Track Track; public Entry(Track t) { Track = t; } }

    // what a player (or a sync group) plays: synced players share one Playback
    class Playback
    {
        public List<Entry> Queue = new List<Entry>();      // in play order (shuffled when shuffle is on)
        public List<Entry> Original = new List<Entry>();   // in the order added
        public int Index;
        public string Mode = "stop";
        public int Shuffle, Repeat;
        public string Name = "";
        public long Timestamp = Now();
        double m_offset;
        DateTime m_started;
        static readonly Random s_random = new Random();

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        public Entry Current { get { return Index >= 0 && Index < Queue.Count ? Queue[Index] : null; } }

        public double Elapsed
        {
            get { return Mode == "play" ? m_offset + (DateTime.UtcNow - m_started).TotalSeconds : m_offset; }
        }

        public void Seek(double secs)
        {
            var c = Current;
            if (c == null) return;
            if (secs < 0) secs = 0;
            if (c.Track.Secs > 0 && secs > c.Track.Secs) secs = c.Track.Secs;
            m_offset = secs;
            m_started = DateTime.UtcNow;
        }

        public void SetMode(string mode)
        {
            if (Current == null) mode = "stop";
            double e = Elapsed;
            Mode = mode;
            m_offset = mode == "stop" ? 0 : e;
            m_started = DateTime.UtcNow;
        }

        // jump to a place and play it from the start
        public void Jump(int index)
        {
            Index = index;
            m_offset = 0;
            m_started = DateTime.UtcNow;
            Mode = Current == null ? "stop" : "play";
        }

        void Changed()
        {
            Timestamp = Now();
            if (Shuffle == 0) Original = new List<Entry>(Queue);
        }

        public void Clear()
        {
            Queue.Clear(); Original.Clear(); Index = 0; Name = "";
            SetMode("stop");
            Changed();
        }

        public void Add(IEnumerable<Track> tracks)
        {
            foreach (var t in tracks)
            {
                var e = new Entry(t);
                Queue.Add(e);
                if (Shuffle != 0) Original.Add(e);
            }
            Changed();
        }

        // after the current track
        public void Insert(IEnumerable<Track> tracks)
        {
            var cur = Current;
            int pos = cur == null ? Queue.Count : Index + 1;
            int opos = cur == null ? Original.Count : Original.IndexOf(cur) + 1;
            foreach (var t in tracks)
            {
                var e = new Entry(t);
                Queue.Insert(pos++, e);
                if (Shuffle != 0) Original.Insert(opos++, e);
            }
            Changed();
        }

        public bool Delete(int index)
        {
            if (index < 0 || index >= Queue.Count) return false;
            var e = Queue[index];
            Queue.RemoveAt(index);
            Original.Remove(e);
            if (index < Index) Index--;
            else if (index == Index)
            {
                if (Index >= Queue.Count) { Index = 0; SetMode("stop"); }
                else if (Mode != "stop") { string mode = Mode; Jump(Index); if (mode == "pause") SetMode("pause"); }
                else Seek(0);
            }
            Changed();
            return true;
        }

        public bool Move(int from, int to)
        {
            if (from < 0 || from >= Queue.Count || to < 0 || to >= Queue.Count) return false;
            var cur = Current;
            var e = Queue[from];
            Queue.RemoveAt(from);
            Queue.Insert(to, e);
            Index = cur == null ? 0 : Queue.IndexOf(cur);
            Changed();
            return true;
        }

        public void SetShuffle(int mode)
        {
            if (mode == Shuffle) return;
            var cur = Current;
            if (Shuffle == 0) Original = new List<Entry>(Queue);
            Shuffle = mode;
            if (mode == 0)
                Queue = new List<Entry>(Original);
            else
            {
                var rest = Original.Where(e => e != cur).ToList();
                var order = new List<Entry>();
                if (mode == 2)
                {
                    // albums in random order, each album's songs kept together; the playing album first
                    var groups = rest.GroupBy(e => e.Track.Album).OrderBy(g => s_random.Next()).ToList();
                    if (cur != null) order.Add(cur);
                    var own = groups.FirstOrDefault(g => cur != null && g.Key == cur.Track.Album);
                    if (own != null) { order.AddRange(own); groups.Remove(own); }
                    foreach (var g in groups) order.AddRange(g);
                }
                else
                {
                    if (cur != null) order.Add(cur);
                    order.AddRange(rest.OrderBy(e => s_random.Next()));
                }
                Queue = order;
            }
            Index = cur == null ? 0 : Queue.IndexOf(cur);
            Timestamp = Now();
        }

        // called by the clock: true when a new track started (or playing stopped at the end)
        public bool Tick(out bool started)
        {
            started = false;
            var c = Current;
            if (Mode != "play" || c == null || c.Track.Secs <= 0 || Elapsed < c.Track.Secs) return false;
            if (Repeat == 1) { Jump(Index); started = true; return true; }
            if (Index + 1 < Queue.Count) { Jump(Index + 1); started = true; return true; }
            if (Repeat == 2 && Queue.Count > 0) { Jump(0); started = true; return true; }
            Index = 0;
            SetMode("stop");
            return true;
        }
    }

    class Player
    {
        public string Id, Name, Model, DisplayType;
        public string Ip = "127.0.0.1:3483";
        /// <summary>
        /// The player is always connected and powered on in this stub, whereas a real server
        /// follows each device's actual connection and power state.
        /// </summary>
        public bool Connected = true;
        public int Power = 1;
        public int Volume = 50;            // negative when muted
        /// <summary>
        /// Fixed reading here. A real server reports the signal strength the player device itself
        /// sends.
        /// </summary>
        public int SignalStrength = 88;
        public Playback Pb = new Playback();
        public List<Track> LastMix = new List<Track>();
        public int Index;
    }
}

/*
 * Names the icon values that library tree views choose from. Each member has an explicit integer,
 * so any code that stores or casts these values depends on them staying fixed.
 */
using System.Windows.Forms;

namespace Moose {
    /// <summary>
    /// Used to populate the icons column of Library Tree views
    /// </summary>
    internal enum TreeIcons {
        cd = 0,
        cd_music = 1,
        music = 2,
        wizard = 3,
        radio = 4,
        slim = 5,
        playlist = 6,
        shoutcast = 7,
        rss = 8,
        radiotime = 9,
        radioio = 10,
        podcast = 11,
        lma = 12,
        device = 13, //eg Ipod, Touch, Iphone
        stopwatch = 14,
        warning = 15,
        playlist_blue = 16,
        bluedot = 17,
        greendot = 18,
        reddot = 19,
        artists2 = 20,
        cd_gold = 21,
        server = 22,
        playlist_green = 23,
        playlist_red = 24,
        playlist_yellow = 25,
        pandora = 26,
        live365 = 27,
        mp3tunes = 28,
        radioio2 = 29,
        rhapsody = 30,
        slacker = 31,

        /// <summary>
        /// These two members sit apart from the run of 0 to 31, so the count of members is not the
        /// highest value plus one.
        /// </summary>
        album_art = 100,
        station_art = 101
    }

}

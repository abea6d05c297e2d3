/*
 * Shows the current track, artist and album text from a PlayerInfo in a WPF control. On load it
 * subscribes to the static PlayerInfo.PlayerInfoChanged event and fills its fields from
 * MooseForm.CurrentPlayerInfo when that is non-null. Each change event with a non-null PlayerInfo
 * refreshes all fields through SetDisplayableText. On unload it unsubscribes.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Moose
{
    public partial class WPFTrackTextControl : UserControl
    {
        public WPFTrackTextControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            PlayerInfo.PlayerInfoChanged +=
                new PlayerInfoChangedEventHandler(PlayerInfoChanged);
            PlayerInfo pi = MooseForm.CurrentPlayerInfo;
            if (pi != null)
                SetDisplayableText(pi);
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate instance still removes the earlier subscription, because delegate
            // removal matches target and method; without this, the static event keeps a reference
            // to this control.
            PlayerInfo.PlayerInfoChanged -=
                new PlayerInfoChangedEventHandler(PlayerInfoChanged);
        }

        private void SetDisplayableText(PlayerInfo pi)
        {
            string track = pi.GetTrackDisplayableText();
            string artist = pi.GetArtistDisplayableText();
            string album = pi.GetAlbumDisplayableText(true);
            string artistTitle = "Artist";
            // With no artist, the label becomes "Playing" only if secondary text exists; an empty
            // artist with empty secondary text leaves the label blank.
            if (String.IsNullOrEmpty(artist))
            {
                artistTitle = "";
                string playing_title = pi.GetSecondaryDisplayableText();
                if (!String.IsNullOrEmpty(playing_title))
                    artistTitle = "Playing";
            }
            string albumTitle = "Album";
            if (String.IsNullOrEmpty(album))
                albumTitle = "";

            string trackindex = "";
            string time = "";
            string format = "";
            // Index, time and bitrate stay empty unless there is a track name, so those fields are
            // cleared when no track is shown.
            if (!String.IsNullOrEmpty(track))
            {
                trackindex = pi.GetTrackIndexDisplayableText();
                time = pi.GetTimeDisplayableText();
                format = pi.GetBitrateDisplayableText();
            }

            // Any exception during assignment is caught and dropped, so fields after the one that
            // threw keep their previous text.
            try
            {
                TrackCount.Text = trackindex;
                TrackName.Text = track;
                TrackFormat.Text = format;
                TrackTime.Text = time;
                TrackArtistLabel.Text = artistTitle;
                TrackArtist.Text = artist;
                TrackAlbumLabel.Text = albumTitle;
                TrackAlbum.Text = album;
            }
            catch (Exception)
            {
            }
        }

        private void PlayerInfoChanged(PlayerInfo pi, string sWhatChanged)
        {
            try
            {
                if (pi != null)
                {
                    SetDisplayableText(pi);
                }
            }
            catch
            {
            }
        }

    }
}

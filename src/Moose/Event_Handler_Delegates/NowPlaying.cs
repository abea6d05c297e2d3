/*
 * Event signature passing a sender and the player event arguments.
 */
namespace Moose {
    public delegate void NowPlayingEventHandler(object sender, PlayerEventArgs fe);

}

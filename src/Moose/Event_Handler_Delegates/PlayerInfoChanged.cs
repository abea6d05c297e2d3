/*
 * Event signature passing player info and text naming what changed.
 */
namespace Moose {
    public delegate void PlayerInfoChangedEventHandler(PlayerInfo pi, string sWhatChanged);

}

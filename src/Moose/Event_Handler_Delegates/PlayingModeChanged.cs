/*
 * Event signature carrying the new playing mode as a string.
 */
namespace Moose {
    public delegate void PlayingModeChangedEventHandler(string sNewMode);
}

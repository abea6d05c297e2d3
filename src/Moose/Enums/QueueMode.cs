/*
 * Tells a play request whether to play, add or insert items, stored in a byte.
 */
namespace Moose {
    public enum QueueMode : byte {
        Play = 0,
        Add = 1,
        Insert = 2
    }
}

/*
 * Callback that queues one library entry under a queue mode and returns a bool.
 */
namespace Moose {
    public delegate bool DelegatePlayLibraryItem(Library.BaseEntry entry, QueueMode mode);

}

/*
 * Callback that queues an untyped ArrayList of entries under one queue mode.
 */
using System.Collections;

namespace Moose {
    public delegate bool DelegatePlayLibraryItems(ArrayList entries, QueueMode mode);

}

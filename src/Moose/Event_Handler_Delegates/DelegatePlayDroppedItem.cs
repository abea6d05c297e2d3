/*
 * Callback taking a drag event and a queue mode for a dropped item.
 */
using System.Windows.Forms;

namespace Moose {
    public delegate void DelegatePlayDroppedItem(DragEventArgs e, QueueMode q);

}

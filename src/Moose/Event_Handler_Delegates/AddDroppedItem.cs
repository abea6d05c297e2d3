/*
 * Declares the callback that receives a drag-and-drop event to add an item.
 */
using System.Windows.Forms;

namespace Moose {
    public delegate void DelegateAddDroppedItem(DragEventArgs e);

}

/*
 * Parameterless callback for changes to the column headers.
 */
using System.Windows.Forms;

namespace Moose {
    public delegate void DelegateColumnHeadersChanged();

}

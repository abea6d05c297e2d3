/*
 * Callback that builds a Library, reporting progress through the supplied handler.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Moose {
    public delegate Library DelegateLoadLibrary(ProgressChangedEventHandler callback);
}

/*
 * Declares a delegate type for callbacks that take a BaseEntry and return a bool.
 */
using System.Windows.Forms;
using static Moose.Library;

namespace Moose
{
    public delegate bool DelegateAddToJukebox(BaseEntry entry);
}

using System.Windows.Forms;
using Library;

namespace Moose
{
    public delegate bool DelegateAddToJukebox(BaseEntry entry);
}

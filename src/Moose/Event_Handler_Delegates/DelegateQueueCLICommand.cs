/*
 * Callback that queues a command string and says whether it targets the player.
 */
using System.Windows.Forms;

namespace Moose {
    public delegate bool DelegateQueueCLICommand(string sCommand, bool bPlayerCommand);

}

/*
 * Callback that attaches a new node under a root, with flags for expanding.
 */
using System.Windows.Forms;

namespace Moose {
    public delegate void DelegateAddNodeToTree(TreeNode nodeRoot, TreeNode nodeNew, bool bExpandable, bool bExpandRoot);

}

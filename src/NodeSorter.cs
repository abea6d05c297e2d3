using System;
using System.Collections;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// Comparer used to sort most of the Treeview nodes, so nodes appear in
    /// a sensible order after server responses
    /// </summary>
    public class NodeSorter : IComparer
    {
        /// <summary>
        /// Rules are tried in order and the first that applies decides the result; most of them
        /// examine only x.
        /// </summary>
        public int Compare(object x, object y)
        {
            TreeNode tx = x as TreeNode;
            // don't sort server nodes
            if( tx.Level < 2 && tx.SelectedImageIndex != 8 )
                return 0;

            TreeNode ty = y as TreeNode;

            // user nodes go before the others
            if( tx.Level >= 2 && (tx.SelectedImageIndex == 21 || ty.SelectedImageIndex == 21) )
            {
                // Two image-21 nodes skip this block and are ordered by their text below.
                if( tx.SelectedImageIndex != 21 || ty.SelectedImageIndex != 21 )
                {
                    if( ty.SelectedImageIndex == 21 )
                        return 1;
                    else if( tx.SelectedImageIndex == 21 )
                        return -1;
                }
            }

            // radio and playlist bits should stop before the end but not at the top
            if( tx.SelectedImageIndex == 8 || tx.SelectedImageIndex == 11)
                return -1;

            // re-order the top level nodes in serveronly mode
            if(tx.Parent != null && tx.Parent.Name == "cli_favourites" )
                return -1;
            if(tx.Parent != null && tx.Parent.Name == "cli_albums_1" )
                return -1;
            if(tx.Parent != null && tx.Parent.Name.StartsWith("cli_playlist_") )
                return -1;
            if(tx.Parent != null && tx.Parent.Name.StartsWith("cli_custombrowse_") )
                return -1;

            // do ascending sort on every other node
            return String.Compare( tx.Text, ty.Text );
        }
    }
}

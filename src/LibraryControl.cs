/*
 * Declares part of a Windows Forms user control made of two nested split containers, list boxes,
 * draggable tab controls with tab pages, ribbon-style menu buttons, a text box with a prompt,
 * context menus, a timer, a tooltip and a drag-and-drop grid view with typed columns. Alongside
 * these widgets it holds delegate-typed fields, a Random instance, boolean flags, two SORT_MODE
 * values, and fields for an earlier artist list, filter strings, artist strings and an Album. Its
 * only behaviour here is Dispose, which releases the components container and then passes disposal
 * to the base UserControl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TheBaseClassLibrary;

namespace Moose
{
    public partial class LibraryControl : UserControl
    {
        #region Designer Fields

        /// <summary>
        /// Holds designer-created components that are not child controls; Dispose releases it only
        /// on the explicit disposal path and only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private SplitContainer splitContainer1;
        private SplitContainer splitContainer2;
        private ListBox listBoxArtists;
        private TabPage tabName2;
        private TabPage tabDate2;
        private ListBox listBoxAlbums;
        private TabPage tabName;
        private TabPage tabColour;
        private TabPage tabDate;
        private TabPage tabFormat;
        private TabPage tabYear;
        private TabPage tabTracks;
        private TabPage tabGenre;
        private RibbonStyle.RibbonMenuButton buttonInsert;
        private RibbonStyle.RibbonMenuButton buttonAdd;
        private RibbonStyle.RibbonMenuButton buttonPlay;
        private RibbonStyle.RibbonMenuButton buttonRandom;
        private TextBoxWithPrompt textBox;
        private Timer timer1;
        private ToolTip toolTip1;
        private ContextMenuStrip contextMenuLists;
        private ToolStripMenuItem contextPlay;
        private ToolStripMenuItem contextAdd;
        private ToolStripMenuItem contextInsert;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem contextAddToFavourites;
        private ImageList imageListSort;
        private TabPage tabArtistsort2;
        private TabPage tabRnd2;
        private TabPage tabRnd;
        private RibbonStyle.RibbonMenuButton buttonCurrent;
        private RibbonStyle.RibbonMenuButton buttonAll;
        private RibbonStyle.RibbonMenuButton buttonGenres;
        private ContextMenuStrip contextMenuGenreRoot;
        private ToolStripMenuItem contextMenuGenrePopular;
        private ToolStripMenuItem contextMenuGenreAlphabetical;
        private ToolStripMenuItem dummyToolStripMenuItem;
        private ToolStripMenuItem dummyToolStripMenuItem1;
        private ToolStripMenuItem contextPlayTrack;
        private ToolStripMenuItem dummyToolStripMenuItem2;
        private ToolStripMenuItem contextInsertTrack;
        private ToolStripMenuItem dummyToolStripMenuItem3;
        private ToolStripMenuItem contextAddTrack;
        private ToolStripMenuItem dummyToolStripMenuItem4;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem contextCreateMIPPlaylist;
        private DraggableTabControl tabArtists;
        private DraggableTabControl tabAlbums;
        private DragDropGridView gvSongs;
        private DataGridViewImageColumn ColumnImage;
        private DataGridViewTextBoxColumn ColumnIndex;
        private DataGridViewTextBoxColumn ColumnTrackNum;
        private DataGridViewTextBoxColumn ColumnTrack;
        private DataGridViewTextBoxColumn ColumnArtist;
        private DataGridViewTextBoxColumn ColumnBand;
        private DataGridViewTextBoxColumn ColumnComposer;
        private DataGridViewTextBoxColumn ColumnConductor;
        private DataGridViewTextBoxColumn ColumnAlbumArtist;
        private DataGridViewTextBoxColumn ColumnTrackArtist;
        private DataGridViewTextBoxColumn ColumnAlbum;
        private DataGridViewTextBoxColumn ColumnLength;
        private DataGridViewTextBoxColumn ColumnYear;
        private DataGridViewTextBoxColumn ColumnFormat;
        private DataGridViewTextBoxColumn ColumnGenre;
        private DataGridViewRatingColumn ColumnRating;
        private DataGridViewTextBoxColumn ColumnComment;
        private DataGridViewTextBoxColumn ColumnDisc;
        private DataGridViewTextBoxColumn ColumnID;
        private DataGridViewTextBoxColumn ColumnURL;
        private DataGridViewTextBoxColumn ColumnPadding;

        #endregion

        #region Private Fields

        /// <summary>
        /// Delegate fields start out null, as all reference fields do, so invoking one before it
        /// has been assigned throws NullReferenceException.
        /// </summary>
        private DelegateLoadLibrary m_delLoadLibrary;
        private DelegatePlayLibraryItem m_delPlayLibraryItem;
        private DelegateQueueCLICommand m_delQueueCLICommand;
        private DelegateGetAlbumImage m_delGetAlbumImage;
        private DelegateSetStatusText m_delSetStatusText;
        private DelegatePlayLibraryItems m_delPlayLibraryItems;
        private DelegateAddToFavourites m_delAddToFavourites;
        private DelegatePlayDroppedItem m_delPlayDroppedItem;

        /// <summary>
        /// Boolean fields default to false, so every flag in these groups starts cleared until some
        /// member sets it.
        /// </summary>
        private bool m_bLibraryLoading;
        /// <summary>
        /// Null until assigned. Keeping one Random instance and reusing it avoids the repeated
        /// sequences that several time-seeded Random objects created in quick succession can
        /// produce.
        /// </summary>
        private Random m_rnd;
        private bool m_bAlreadyShown;
        private bool m_bShown;
        private bool m_bPopulateBoxes;
        private bool m_bArtistsListAll;
        private bool m_bAlbumsListAll;
        private bool m_bSongsListAll;
        /// <summary>
        /// SORT_MODE is an enum, so until these are assigned they hold the value zero, whichever
        /// member that is.
        /// </summary>
        private MooseOptions.SORT_MODE m_smArtistSortMode;
        private MooseOptions.SORT_MODE m_smAlbumSortMode;
        /// <summary>
        /// All of these start null, including the list and the Album, so any comparison of a new
        /// value against one of them has to allow for null.
        /// </summary>
        private List<Library.Artist> m_lstLastPopulateArtistsList;
        private string m_sLastPopulateArtistsFilter;
        private string m_sLastPopulateAlbumsFilter;
        private string m_sLastPopulateAlbumsArtist;
        private string m_sLastPopulateSongsBoxFilter;
        private string m_sLastPopulateSongsBoxArtist;
        private Library.Album m_sLastPopulateSongsBoxAlbum;
        private bool m_bMusicOnlyMode;
        private bool m_bTabArtistsReverseSort;
        private bool m_bTabAlbumsReverseSort;

        private bool m_bAddingSongsToControl;
        private bool refreshControl;

        private ImageList m_customDragImageList;
        private bool listBoxAlbums_bPossibleDrag;
        private bool listBoxArtists_bPossibleDrag;
        private bool gvSongs_bPossibleDrag;

        private bool m_tabAlbums_SelectionChanging;
        private bool m_tabArtists_SelectionChanging;

        private bool m_bPartyMode;

        private bool m_bTouchScreenMode;

        /// <summary>
        /// Both references are null until assigned, so code that reads them before then has to
        /// check for null.
        /// </summary>
        private ToolStripMenuItem m_menuOpenedGenre;
        private ServerInfo m_ServerInfo;

        private bool m_bLoadingColumnStates;
        #endregion

        #region Protected Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only when called through Dispose() and not from a finalizer.
            // Managed objects such as the components container are released only on that path, and
            // the null check covers a container that was never assigned.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Runs last and unconditionally, so the UserControl base still releases its window
            // handle and child controls whichever branch ran above.
            base.Dispose(disposing);
        }

        #endregion
    }
}

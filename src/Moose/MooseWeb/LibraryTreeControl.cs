/*
 * Shows a lazily expanded tree of the local library, the server's browse categories, radio and
 * online services, and content feeds, and turns double clicks, context menus and drags into
 * PlayLibraryItem, AddToFavourites and QueueCLICommand events. Expanding a node whose only child
 * is the _dummy placeholder either builds children at once or queues a server command and records
 * the node in one of the m_Cli*RequestNode fields. The matching Decode method later splits the
 * space-separated, percent-encoded key:value reply, adds nodes under the recorded node through
 * Invoke, and clears the field. Node Name strings are the routing key for expansion, menu choice
 * and playback. Favourites run in one of two modes chosen by MooseForm.NewFavouritesSystem; moves,
 * deletes, renames and folder creation are sent as commands, and then the favourites node is
 * rebuilt so it reloads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using RibbonStyle;

namespace Moose
{
    /// <summary>
    /// Hosts the tree and three buttons: refresh, clear, and a split button that pops up whichever
    /// context strip matches the current selection. The constructor wires static events from
    /// MooseForm and MooseOptions, and FormClosing must be called to unhook them.
    /// </summary>
    public class LibraryTreeControl : System.Windows.Forms.UserControl
    {
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Public so the owning form can reach the tree directly; it is a LibraryTreeView, whose
        /// ClearTree is used by ClearTree below.
        /// </summary>
        public LibraryTreeView treeView1;
        /// <summary>
        /// Default strip for library, server-category and radio nodes. Its Add to Favourites,
        /// Insert and mix items are enabled per selection by looking them up by Name in Items, so
        /// renaming those items in the designer would break the lookups.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem contextPlay;
        private System.Windows.Forms.ToolStripMenuItem contextAdd;
        private System.Windows.Forms.ToolStripMenuItem contextInsert;
        private RibbonStyle.RibbonMenuButton buttonRefresh;
        private RibbonStyle.RibbonMenuButton buttonClear;
        /// <summary>
        /// Strip with a single Launch entry, used for content-feed nodes and the notice nodes;
        /// Launch plays the selection.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuRSS;
        private System.Windows.Forms.ToolStripMenuItem contextLaunch;
        private System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// Favourites strip for the older numeric-id mode: play, add, insert, move up, move down
        /// and delete.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextFavourites;
        private System.Windows.Forms.ToolStripMenuItem contextFavPlay;
        private System.Windows.Forms.ToolStripMenuItem contextFavAdd;
        private System.Windows.Forms.ToolStripMenuItem contextFavInsert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem contextFavMoveUp;
        private System.Windows.Forms.ToolStripMenuItem contextFavMoveDown;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem contextFavDelete;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem contextAddToFavourites;
        private System.Windows.Forms.ToolStripMenuItem contextCreateMIPPlaylist;
        /// <summary>
        /// Favourites strip for the newer mode. It shares the play, add, insert, move and delete
        /// handlers with contextFavourites and adds Move Into, Rename and Create Folder.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextFavourites2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem moveIntoToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
        /// <summary>
        /// Placeholder entry so that Move Into shows a submenu arrow; the submenu items are
        /// replaced each time it opens.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem dummyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem createFolderToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        /// <summary>
        /// One-shot timer that starts a favourite rename after the click or menu command that
        /// requested it has finished. No interval is set, so the WinForms default applies.
        /// </summary>
        private System.Windows.Forms.Timer timerLabelEdit;
        /// <summary>
        /// Split button whose ContextMenuStrip is swapped on every selection change; clicking it
        /// shows that strip under the button.
        /// </summary>
        private RibbonStyle.RibbonMenuButton buttonMenu;

        /// <summary>
        /// True while the host reports this control as shown; a finished library load refreshes the
        /// tree only when this is set.
        /// </summary>
        private bool m_bShown;
        /// <summary>
        /// True from the moment Library starts a load through LoadLibrary until the completion
        /// notification; it stops Library from starting a second load.
        /// </summary>
        private bool m_bLibraryLoading;
        /// <summary>
        /// Backs Initialised; until the host sets it, assigning ServerInfo does not rebuild the
        /// tree.
        /// </summary>
        private bool m_bInitialised;

        /// <summary>
        /// The designer container owns the image list, the four context strips and the timer,
        /// because they were created with it. The tree and buttons are disposed as child controls
        /// by the base Dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Designer-generated layout. Image list entries 0 to 31 define the icon indices that this
        /// class uses as bare numbers, for example 14 for the placeholder child, 15 for error rows
        /// and 24 for favourites, so reordering the list changes those icons. The tree is
        /// owner-drawn and allows label editing, which treeView1_BeforeLabelEdit gates. Expansion,
        /// selection, clicks, label edits and drags are routed to the handlers below, and both
        /// favourites strips reuse the same click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( LibraryTreeControl ) );
            this.imageList = new System.Windows.Forms.ImageList( this.components );
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.contextPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.contextAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.contextInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.contextAddToFavourites = new System.Windows.Forms.ToolStripMenuItem();
            this.contextCreateMIPPlaylist = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuRSS = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.contextLaunch = new System.Windows.Forms.ToolStripMenuItem();
            this.contextFavourites = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.contextFavPlay = new System.Windows.Forms.ToolStripMenuItem();
            this.contextFavAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.contextFavInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.contextFavMoveUp = new System.Windows.Forms.ToolStripMenuItem();
            this.contextFavMoveDown = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.contextFavDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.contextFavourites2 = new System.Windows.Forms.ContextMenuStrip( this.components );
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
            this.moveIntoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.dummyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.createFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
            this.timerLabelEdit = new System.Windows.Forms.Timer( this.components );
            this.treeView1 = new LibraryTreeView();
            this.buttonRefresh = new RibbonStyle.RibbonMenuButton();
            this.buttonClear = new RibbonStyle.RibbonMenuButton();
            this.buttonMenu = new RibbonStyle.RibbonMenuButton();
            this.contextMenu.SuspendLayout();
            this.contextMenuRSS.SuspendLayout();
            this.contextFavourites.SuspendLayout();
            this.contextFavourites2.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList
            // 
            this.imageList.ImageStream = ( (System.Windows.Forms.ImageListStreamer) ( resources.GetObject( "imageList.ImageStream" ) ) );
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName( 0 , "cd.png" );
            this.imageList.Images.SetKeyName( 1 , "music1.png" );
            this.imageList.Images.SetKeyName( 2 , "music.png" );
            this.imageList.Images.SetKeyName( 3 , "astrologer.png" );
            this.imageList.Images.SetKeyName( 4 , "radio.png" );
            this.imageList.Images.SetKeyName( 5 , "slim.png" );
            this.imageList.Images.SetKeyName( 6 , "table_sql.png" );
            this.imageList.Images.SetKeyName( 7 , "shoutcast.png" );
            this.imageList.Images.SetKeyName( 8 , "rss.png" );
            this.imageList.Images.SetKeyName( 9 , "radiotime2.png" );
            this.imageList.Images.SetKeyName( 10 , "radioio2.png" );
            this.imageList.Images.SetKeyName( 11 , "podcast3.png" );
            this.imageList.Images.SetKeyName( 12 , "lma.png" );
            this.imageList.Images.SetKeyName( 13 , "handheld_device.png" );
            this.imageList.Images.SetKeyName( 14 , "stopwatch.png" );
            this.imageList.Images.SetKeyName( 15 , "warning.png" );
            this.imageList.Images.SetKeyName( 16 , "form_blue.png" );
            this.imageList.Images.SetKeyName( 17 , "nav_plain_blue.png" );
            this.imageList.Images.SetKeyName( 18 , "nav_plain_green.png" );
            this.imageList.Images.SetKeyName( 19 , "nav_plain_red.png" );
            this.imageList.Images.SetKeyName( 20 , "security_agent.png" );
            this.imageList.Images.SetKeyName( 21 , "cd_gold.png" );
            this.imageList.Images.SetKeyName( 22 , "data_copy.png" );
            this.imageList.Images.SetKeyName( 23 , "form_green.png" );
            this.imageList.Images.SetKeyName( 24 , "form_red.png" );
            this.imageList.Images.SetKeyName( 25 , "form_yellow.png" );
            this.imageList.Images.SetKeyName( 26 , "pandora_25x25.png" );
            this.imageList.Images.SetKeyName( 27 , "live365_25x25.png" );
            this.imageList.Images.SetKeyName( 28 , "mp3tunes_25x25.png" );
            this.imageList.Images.SetKeyName( 29 , "radioio_25x25.png" );
            this.imageList.Images.SetKeyName( 30 , "rhapsody_25x25.png" );
            this.imageList.Images.SetKeyName( 31 , "slacker_25x25.png" );
            // 
            // contextMenu
            // 
            this.contextMenu.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.contextMenu.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.contextPlay,
            this.contextAdd,
            this.contextInsert,
            this.toolStripSeparator3,
            this.contextAddToFavourites,
            this.contextCreateMIPPlaylist} );
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.Size = new System.Drawing.Size( 183 , 120 );
            // 
            // contextPlay
            // 
            this.contextPlay.Name = "contextPlay";
            this.contextPlay.Size = new System.Drawing.Size( 182 , 22 );
            this.contextPlay.Text = "Play";
            this.contextPlay.Click += new System.EventHandler( this.contextPlay_Click );
            // 
            // contextAdd
            // 
            this.contextAdd.Name = "contextAdd";
            this.contextAdd.Size = new System.Drawing.Size( 182 , 22 );
            this.contextAdd.Text = "Add";
            this.contextAdd.Click += new System.EventHandler( this.contextAdd_Click );
            // 
            // contextInsert
            // 
            this.contextInsert.Name = "contextInsert";
            this.contextInsert.Size = new System.Drawing.Size( 182 , 22 );
            this.contextInsert.Text = "Insert";
            this.contextInsert.Click += new System.EventHandler( this.contextInsert_Click );
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size( 179 , 6 );
            // 
            // contextAddToFavourites
            // 
            this.contextAddToFavourites.Name = "contextAddToFavourites";
            this.contextAddToFavourites.Size = new System.Drawing.Size( 182 , 22 );
            this.contextAddToFavourites.Tag = "favs";
            this.contextAddToFavourites.Text = "Add to Favourites";
            this.contextAddToFavourites.Click += new System.EventHandler( this.contextAddToFavourites_Click );
            // 
            // contextCreateMIPPlaylist
            // 
            this.contextCreateMIPPlaylist.Name = "contextCreateMIPPlaylist";
            this.contextCreateMIPPlaylist.Size = new System.Drawing.Size( 182 , 22 );
            this.contextCreateMIPPlaylist.Text = "Create MusicIP Playlist";
            this.contextCreateMIPPlaylist.Click += new System.EventHandler( this.contextCreateMIPPlaylist_Click );
            // 
            // contextMenuRSS
            // 
            this.contextMenuRSS.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.contextMenuRSS.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.contextLaunch} );
            this.contextMenuRSS.Name = "contextMenuRSS";
            this.contextMenuRSS.Size = new System.Drawing.Size( 109 , 26 );
            // 
            // contextLaunch
            // 
            this.contextLaunch.Name = "contextLaunch";
            this.contextLaunch.Size = new System.Drawing.Size( 108 , 22 );
            this.contextLaunch.Text = "Launch";
            this.contextLaunch.Click += new System.EventHandler( this.contextLaunch_Click );
            // 
            // contextFavourites
            // 
            this.contextFavourites.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.contextFavourites.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.contextFavPlay,
            this.contextFavAdd,
            this.contextFavInsert,
            this.toolStripSeparator1,
            this.contextFavMoveUp,
            this.contextFavMoveDown,
            this.toolStripSeparator2,
            this.contextFavDelete} );
            this.contextFavourites.Name = "contextMenu";
            this.contextFavourites.Size = new System.Drawing.Size( 131 , 148 );
            // 
            // contextFavPlay
            // 
            this.contextFavPlay.Name = "contextFavPlay";
            this.contextFavPlay.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavPlay.Text = "Play";
            this.contextFavPlay.Click += new System.EventHandler( this.contextFavPlay_Click );
            // 
            // contextFavAdd
            // 
            this.contextFavAdd.Name = "contextFavAdd";
            this.contextFavAdd.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavAdd.Text = "Add";
            this.contextFavAdd.Click += new System.EventHandler( this.contextFavAdd_Click );
            // 
            // contextFavInsert
            // 
            this.contextFavInsert.Name = "contextFavInsert";
            this.contextFavInsert.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavInsert.Text = "Insert";
            this.contextFavInsert.Click += new System.EventHandler( this.contextFavInsert_Click );
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size( 127 , 6 );
            // 
            // contextFavMoveUp
            // 
            this.contextFavMoveUp.Name = "contextFavMoveUp";
            this.contextFavMoveUp.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavMoveUp.Text = "Move Up";
            this.contextFavMoveUp.Click += new System.EventHandler( this.contextFavMoveUp_Click );
            // 
            // contextFavMoveDown
            // 
            this.contextFavMoveDown.Name = "contextFavMoveDown";
            this.contextFavMoveDown.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavMoveDown.Text = "Move Down";
            this.contextFavMoveDown.Click += new System.EventHandler( this.contextFavMoveDown_Click );
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size( 127 , 6 );
            // 
            // contextFavDelete
            // 
            this.contextFavDelete.Name = "contextFavDelete";
            this.contextFavDelete.Size = new System.Drawing.Size( 130 , 22 );
            this.contextFavDelete.Text = "Delete";
            this.contextFavDelete.Click += new System.EventHandler( this.contextFavDelete_Click );
            // 
            // contextFavourites2
            // 
            this.contextFavourites2.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.contextFavourites2.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1,
            this.toolStripMenuItem2,
            this.toolStripMenuItem3,
            this.toolStripSeparator4,
            this.toolStripMenuItem4,
            this.toolStripMenuItem5,
            this.moveIntoToolStripMenuItem,
            this.toolStripSeparator5,
            this.renameToolStripMenuItem,
            this.createFolderToolStripMenuItem,
            this.toolStripSeparator6,
            this.toolStripMenuItem6} );
            this.contextFavourites2.Name = "contextMenu";
            this.contextFavourites2.Size = new System.Drawing.Size( 141 , 220 );
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem1.Text = "Play";
            this.toolStripMenuItem1.Click += new System.EventHandler( this.contextFavPlay_Click );
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem2.Text = "Add";
            this.toolStripMenuItem2.Click += new System.EventHandler( this.contextFavAdd_Click );
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem3.Text = "Insert";
            this.toolStripMenuItem3.Click += new System.EventHandler( this.contextFavInsert_Click );
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size( 137 , 6 );
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem4.Text = "Move Up";
            this.toolStripMenuItem4.Click += new System.EventHandler( this.contextFavMoveUp_Click );
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem5.Text = "Move Down";
            this.toolStripMenuItem5.Click += new System.EventHandler( this.contextFavMoveDown_Click );
            // 
            // moveIntoToolStripMenuItem
            // 
            this.moveIntoToolStripMenuItem.DropDownItems.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this.dummyToolStripMenuItem} );
            this.moveIntoToolStripMenuItem.Name = "moveIntoToolStripMenuItem";
            this.moveIntoToolStripMenuItem.Size = new System.Drawing.Size( 140 , 22 );
            this.moveIntoToolStripMenuItem.Text = "Move Into";
            this.moveIntoToolStripMenuItem.DropDownOpening += new System.EventHandler( this.moveIntoToolStripMenuItem_DropDownOpening );
            // 
            // dummyToolStripMenuItem
            // 
            this.dummyToolStripMenuItem.Name = "dummyToolStripMenuItem";
            this.dummyToolStripMenuItem.Size = new System.Drawing.Size( 108 , 22 );
            this.dummyToolStripMenuItem.Text = "dummy";
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size( 137 , 6 );
            // 
            // renameToolStripMenuItem
            // 
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Size = new System.Drawing.Size( 140 , 22 );
            this.renameToolStripMenuItem.Text = "Rename";
            this.renameToolStripMenuItem.Click += new System.EventHandler( this.contextFavRename_Click );
            // 
            // createFolderToolStripMenuItem
            // 
            this.createFolderToolStripMenuItem.Name = "createFolderToolStripMenuItem";
            this.createFolderToolStripMenuItem.Size = new System.Drawing.Size( 140 , 22 );
            this.createFolderToolStripMenuItem.Text = "Create Folder";
            this.createFolderToolStripMenuItem.Click += new System.EventHandler( this.contextFavCreateNode_Click );
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size( 137 , 6 );
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size( 140 , 22 );
            this.toolStripMenuItem6.Text = "Delete";
            this.toolStripMenuItem6.Click += new System.EventHandler( this.contextFavDelete_Click );
            // 
            // timerLabelEdit
            // 
            this.timerLabelEdit.Tick += new System.EventHandler( this.timerLabelEdit_Tick );
            // 
            // treeView1
            // 
            this.treeView1.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom )
                        | System.Windows.Forms.AnchorStyles.Left )
                        | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.treeView1.BackColor = System.Drawing.Color.AliceBlue;
            this.treeView1.Cursor = System.Windows.Forms.Cursors.Default;
            this.treeView1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawAll;
            this.treeView1.Font = new System.Drawing.Font( "Microsoft Sans Serif" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.treeView1.FullRowSelect = true;
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList;
            this.treeView1.ItemHeight = 20;
            this.treeView1.LabelEdit = true;
            this.treeView1.LineColor = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 172 ) ) ) ) , ( (int) ( ( (byte) ( 168 ) ) ) ) , ( (int) ( ( (byte) ( 153 ) ) ) ) );
            this.treeView1.Location = new System.Drawing.Point( 0 , 0 );
            this.treeView1.Margin = new System.Windows.Forms.Padding( 4 );
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size( 407 , 448 );
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler( this.treeView1_NodeMouseDoubleClick );
            this.treeView1.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler( this.treeView1_AfterCollapse );
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler( this.treeView1_AfterLabelEdit );
            this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler( this.treeView1_BeforeExpand );
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler( this.treeView1_AfterSelect );
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler( this.treeView1_NodeMouseClick );
            this.treeView1.BeforeLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler( this.treeView1_BeforeLabelEdit );
            this.treeView1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler( this.treeView1_BeforeSelect );
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler( this.treeView1_ItemDrag );
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.buttonRefresh.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonRefresh.BackColor = System.Drawing.Color.Transparent;
            this.buttonRefresh.ColorBase = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 186 ) ) ) ) , ( (int) ( ( (byte) ( 209 ) ) ) ) , ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.buttonRefresh.ColorBaseStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 152 ) ) ) ) , ( (int) ( ( (byte) ( 187 ) ) ) ) , ( (int) ( ( (byte) ( 213 ) ) ) ) );
            this.buttonRefresh.ColorOn = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 214 ) ) ) ) , ( (int) ( ( (byte) ( 78 ) ) ) ) );
            this.buttonRefresh.ColorOnStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 196 ) ) ) ) , ( (int) ( ( (byte) ( 177 ) ) ) ) , ( (int) ( ( (byte) ( 118 ) ) ) ) );
            this.buttonRefresh.ColorPress = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonRefresh.ColorPressStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 64 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonRefresh.FadingSpeed = 30;
            this.buttonRefresh.FlatAppearance.BorderSize = 0;
            this.buttonRefresh.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonRefresh.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.buttonRefresh.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonRefresh.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonRefresh.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonRefresh.ImageOffset = 8;
            this.buttonRefresh.ImageScale = false;
            this.buttonRefresh.IsPressed = false;
            this.buttonRefresh.KeepPress = false;
            this.buttonRefresh.Location = new System.Drawing.Point( 417 , 425 );
            this.buttonRefresh.Margin = new System.Windows.Forms.Padding( 0 );
            this.buttonRefresh.MaxImageSize = new System.Drawing.Point( 0 , 0 );
            this.buttonRefresh.MenuPos = new System.Drawing.Point( 0 , 0 );
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Radius = 8;
            this.buttonRefresh.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonRefresh.Size = new System.Drawing.Size( 100 , 24 );
            this.buttonRefresh.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonRefresh.SplitDistance = 0;
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "Refresh Tree";
            this.buttonRefresh.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonRefresh.Title = "";
            this.buttonRefresh.UseVisualStyleBackColor = false;
            this.buttonRefresh.Click += new System.EventHandler( this.buttonRefresh_Click );
            // 
            // buttonClear
            // 
            this.buttonClear.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.buttonClear.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.None;
            this.buttonClear.BackColor = System.Drawing.Color.Transparent;
            this.buttonClear.ColorBase = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 186 ) ) ) ) , ( (int) ( ( (byte) ( 209 ) ) ) ) , ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.buttonClear.ColorBaseStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 152 ) ) ) ) , ( (int) ( ( (byte) ( 187 ) ) ) ) , ( (int) ( ( (byte) ( 213 ) ) ) ) );
            this.buttonClear.ColorOn = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 214 ) ) ) ) , ( (int) ( ( (byte) ( 78 ) ) ) ) );
            this.buttonClear.ColorOnStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 196 ) ) ) ) , ( (int) ( ( (byte) ( 177 ) ) ) ) , ( (int) ( ( (byte) ( 118 ) ) ) ) );
            this.buttonClear.ColorPress = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonClear.ColorPressStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 64 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonClear.FadingSpeed = 30;
            this.buttonClear.FlatAppearance.BorderSize = 0;
            this.buttonClear.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonClear.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.buttonClear.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonClear.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonClear.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.None;
            this.buttonClear.ImageOffset = 8;
            this.buttonClear.ImageScale = false;
            this.buttonClear.IsPressed = false;
            this.buttonClear.KeepPress = false;
            this.buttonClear.Location = new System.Drawing.Point( 417 , 397 );
            this.buttonClear.Margin = new System.Windows.Forms.Padding( 0 );
            this.buttonClear.MaxImageSize = new System.Drawing.Point( 0 , 0 );
            this.buttonClear.MenuPos = new System.Drawing.Point( 0 , 0 );
            this.buttonClear.Name = "buttonClear";
            this.buttonClear.Radius = 8;
            this.buttonClear.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonClear.Size = new System.Drawing.Size( 100 , 24 );
            this.buttonClear.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.No;
            this.buttonClear.SplitDistance = 0;
            this.buttonClear.TabIndex = 2;
            this.buttonClear.Text = "Clear Tree";
            this.buttonClear.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            this.buttonClear.Title = "";
            this.buttonClear.UseVisualStyleBackColor = false;
            this.buttonClear.Click += new System.EventHandler( this.buttonClear_Click );
            // 
            // buttonMenu
            // 
            this.buttonMenu.Anchor = ( (System.Windows.Forms.AnchorStyles) ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right ) ) );
            this.buttonMenu.Arrow = RibbonStyle.RibbonMenuButton.e_arrow.ToDown;
            this.buttonMenu.BackColor = System.Drawing.Color.Transparent;
            this.buttonMenu.ColorBase = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 186 ) ) ) ) , ( (int) ( ( (byte) ( 209 ) ) ) ) , ( (int) ( ( (byte) ( 240 ) ) ) ) );
            this.buttonMenu.ColorBaseStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 152 ) ) ) ) , ( (int) ( ( (byte) ( 187 ) ) ) ) , ( (int) ( ( (byte) ( 213 ) ) ) ) );
            this.buttonMenu.ColorOn = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 214 ) ) ) ) , ( (int) ( ( (byte) ( 78 ) ) ) ) );
            this.buttonMenu.ColorOnStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 196 ) ) ) ) , ( (int) ( ( (byte) ( 177 ) ) ) ) , ( (int) ( ( (byte) ( 118 ) ) ) ) );
            this.buttonMenu.ColorPress = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 255 ) ) ) ) , ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonMenu.ColorPressStroke = System.Drawing.Color.FromArgb( ( (int) ( ( (byte) ( 128 ) ) ) ) , ( (int) ( ( (byte) ( 64 ) ) ) ) , ( (int) ( ( (byte) ( 0 ) ) ) ) );
            this.buttonMenu.FadingSpeed = 30;
            this.buttonMenu.FlatAppearance.BorderSize = 0;
            this.buttonMenu.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonMenu.Font = new System.Drawing.Font( "Tahoma" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte) ( 0 ) ) );
            this.buttonMenu.ForeColor = System.Drawing.Color.DarkBlue;
            this.buttonMenu.GroupPos = RibbonStyle.RibbonMenuButton.e_groupPos.None;
            this.buttonMenu.ImageLocation = RibbonStyle.RibbonMenuButton.e_imagelocation.Left;
            this.buttonMenu.ImageOffset = 8;
            this.buttonMenu.ImageScale = false;
            this.buttonMenu.IsPressed = false;
            this.buttonMenu.KeepPress = false;
            this.buttonMenu.Location = new System.Drawing.Point( 417 , 0 );
            this.buttonMenu.Margin = new System.Windows.Forms.Padding( 0 );
            this.buttonMenu.MaxImageSize = new System.Drawing.Point( 16 , 16 );
            this.buttonMenu.MenuPos = new System.Drawing.Point( 0 , 0 );
            this.buttonMenu.Name = "buttonMenu";
            this.buttonMenu.Radius = 8;
            this.buttonMenu.ShowBase = RibbonStyle.RibbonMenuButton.e_showbase.Yes;
            this.buttonMenu.Size = new System.Drawing.Size( 100 , 24 );
            this.buttonMenu.SplitButton = RibbonStyle.RibbonMenuButton.e_splitbutton.Yes;
            this.buttonMenu.SplitDistance = 0;
            this.buttonMenu.TabIndex = 4;
            this.buttonMenu.Text = "Context Menu";
            this.buttonMenu.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.buttonMenu.Title = "";
            this.buttonMenu.UseVisualStyleBackColor = true;
            this.buttonMenu.Click += new System.EventHandler( this.buttonMenu_Click );
            // 
            // LibraryTreeControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add( this.treeView1 );
            this.Controls.Add( this.buttonRefresh );
            this.Controls.Add( this.buttonClear );
            this.Controls.Add( this.buttonMenu );
            this.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Margin = new System.Windows.Forms.Padding( 4 );
            this.Name = "LibraryTreeControl";
            this.Size = new System.Drawing.Size( 521 , 449 );
            this.Load += new System.EventHandler( this.LibraryTreeControl_Load );
            this.contextMenu.ResumeLayout( false );
            this.contextMenuRSS.ResumeLayout( false );
            this.contextFavourites.ResumeLayout( false );
            this.contextFavourites2.ResumeLayout( false );
            this.ResumeLayout( false );
        }

        /// <summary>
        /// Raised to play, add or insert a library or server entry; every caller passes the entry
        /// together with a QueueMode.
        /// </summary>
        public event DelegatePlayLibraryItem PlayLibraryItem;
        /// <summary>
        /// Sends a text command to the server; every expansion branch shows a false return as not
        /// connected. The second argument is true for the dynamic playlist, custom browse, feed,
        /// station-item and mix commands, and false for all others.
        /// </summary>
        public event DelegateQueueCLICommand QueueCLICommand;
        /// <summary>
        /// Asked by Library to start loading; it receives a progress handler that updates the
        /// status text.
        /// </summary>
        public event DelegateLoadLibrary LoadLibrary;
        /// <summary>
        /// Raised by AddToSomething when Add to Favourites is chosen.
        /// </summary>
        public event DelegateAddToFavourites AddToFavourites;
        /// <summary>
        /// Status text sink used for library load progress.
        /// </summary>
        public event DelegateSetStatusText SetStatusText;

        /// <summary>
        /// Starts the library load lazily. It returns the loaded library when there is one and
        /// returns null while a load is running. Otherwise it invokes LoadLibrary once, sets the
        /// loading flag, and returns whatever MooseForm.Library holds at that moment, which is null
        /// unless the load finished synchronously. SetStatusText is invoked directly, so a status
        /// handler must be attached whenever LoadLibrary has one.
        /// </summary>
        public Library Library
        {
            get
            {
                if ( MooseForm.Library != null )
                    return MooseForm.Library;
                // A second caller during the load gets null instead of starting another load.
                if ( m_bLibraryLoading )
                    return null;
                if ( LoadLibrary != null )
                {
                    SetStatusText.Invoke("Loading...", "", false);
                    LoadLibrary.Invoke( new ProgressChangedEventHandler(LoadLibraryProgressChanged ) );
                    m_bLibraryLoading = true;
                }
                return MooseForm.Library;
            }
        }
        /// <summary>
        /// Formats the load percentage for the status text; for example, 42 becomes Loading: 42%.
        /// </summary>
        private void LoadLibraryProgressChanged( object sender , ProgressChangedEventArgs e )
        {
            string sProgress = "Loading: " + e.ProgressPercentage + "%";
            SetStatusText.Invoke(sProgress, "", false );
        }
        /// <summary>
        /// Handler for MooseForm.LoadLibraryCompleted, which may fire on a thread other than the
        /// control's. It clears the loading flag and marshals the refresh onto the control's thread
        /// with Invoke. Exceptions, such as Invoke failing because the window handle is gone, are
        /// swallowed.
        /// </summary>
        private void LoadLibraryCompleted()
        {
            try
            {
                m_bLibraryLoading = false;
                // The IsDisposed check avoids marshalling to a control that was torn down while
                // the load ran.
                if ( !this.IsDisposed )
                    this.Invoke( new System.Windows.Forms.MethodInvoker( LoadLibraryCompletedInvoked ) );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Runs on the UI thread and rebuilds the tree only while it is shown, so a hidden control
        /// does no work.
        /// </summary>
        private void LoadLibraryCompletedInvoked()
        {
            if ( m_bShown )
                RefreshTree();
        }

        /// <summary>
        /// Called by the host when the view is shown or hidden; showing reapplies the colour
        /// options before the control is marked visible.
        /// </summary>
        public void Shown( bool bShown )
        {
            if(bShown)
            {
				OptionsChangedGUI();
                m_bShown = true;
            }
            else
            {
                m_bShown = false;
            }
        }
        /// <summary>
        /// Node tooltips are switched on only when not running under Mono, as the constructor
        /// decides.
        /// </summary>
        private void InitializeComponentNonMono()
        {
            this.treeView1.ShowNodeToolTips = true;
        }
        /// <summary>
        /// Host-set flag; until it is true, ServerInfo assignments only store the value.
        /// </summary>
        public bool Initialised
        {
            get
            {
                return m_bInitialised;
            }
            set
            {
                m_bInitialised = value;
            }
        }
   
        /// <summary>
        /// Subscribes to two static events. A static event keeps this instance reachable, so
        /// FormClosing must be called to detach both.
        /// </summary>
        public LibraryTreeControl()
        {
            InitializeComponent();
            // The same Mono flag also makes PopulateTree and LibraryTreeControl_Load skip
            // population.
            if ( MooseForm.Mono == false )
                InitializeComponentNonMono();            
            // The completion handler is attached at construction, before Library can start any
            // load, so a load started through Library reports back here.
            MooseForm.LoadLibraryCompleted += new LoadLibraryCompletedEventHandler( this.LoadLibraryCompleted );
            MooseOptions.OptionsChangedGUI += new OptionsChangedGUIEventHandler(this.OptionsChangedGUI);
        }
        /// <summary>
        /// Counterpart of the constructor. It detaches the options event, marks the control hidden,
        /// then detaches the load-completed event and ignores any exception.
        /// </summary>
        public void FormClosing()
        {
            MooseOptions.OptionsChangedGUI -= new OptionsChangedGUIEventHandler(this.OptionsChangedGUI);
            Shown( false );
            try
            {
                MooseForm.LoadLibraryCompleted -= new LoadLibraryCompletedEventHandler( this.LoadLibraryCompleted );
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rebuilds the whole tree and discards every branch that has been expanded.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            RefreshTree();
        }

        /// <summary>
        /// Wraps PopulateTree in BeginUpdate and EndUpdate, so the tree is redrawn once after all
        /// roots are added and sorted. It touches the tree directly and must run on the UI thread,
        /// which is why ServerInfo and LoadLibraryCompletedInvoked reach it through Invoke.
        /// </summary>
        private void RefreshTree()
        {
            treeView1.BeginUpdate();    
            PopulateTree();
            treeView1.EndUpdate();
        }

        /// <summary>
        /// Delegates to LibraryTreeView.ClearTree; PopulateTree calls this before adding roots.
        /// </summary>
        private void ClearTree()
        {
            treeView1.ClearTree();
        }

        /// <summary>
        /// Tree node that carries the library or server object it represents. Its Name is the
        /// routing key for expansion, menus and playback, for example _dummy, album or
        /// cli_artist_12, while Text is only the label shown.
        /// </summary>
        public class LibraryTreeNode : TreeNode
        {
            private Library.BaseEntry m_libEntry;

            /// <summary>
            /// Redeclares Text with new; the property only forwards to TreeNode.Text.
            /// </summary>
            new public string Text   // hide base default
            {
                get
                {
                    return base.Text;
                }
                set
                {
                    base.Text = value;
                }
            }

            /// <summary>
            /// The object that is played, dragged, mixed or edited for this node; null for
            /// category, placeholder and message nodes.
            /// </summary>
            public Library.BaseEntry LibraryEntry
            {
	            get
	            {
		            return m_libEntry;
	            }
	            set
	            {	
                    m_libEntry = value;
	            }
            }

            /// <summary>
            /// Uses the same image index for the normal and selected states, so the icon does not
            /// change when the node is selected.
            /// </summary>
            public LibraryTreeNode( string text, string name , Library.BaseEntry libEntry , int nIcon ) : base( text , nIcon , nIcon )
            {
                Name = name;
                m_libEntry = libEntry;
            }
            /// <summary>
            /// Node with no entry and no explicit image; the tree's ImageIndex of 0 applies.
            /// </summary>
            public LibraryTreeNode( string text , string name ) : base( text )
            {
                Name = name;
                m_libEntry = null;
            }
        }
        /// <summary>
        /// Adds a node at top level when rootNode is null, otherwise under rootNode. It always
        /// gives the node a _dummy child with icon 14 so the expand glyph shows, and
        /// treeView1_BeforeExpand recognises that lone placeholder and fills the node on first
        /// expansion.
        /// </summary>
        private LibraryTreeNode AddRootNode( string sDisplayName , string sInternalName , TreeNode rootNode , Library.BaseEntry libEntry , int nIcon )
        {
            LibraryTreeNode node = new LibraryTreeNode( sDisplayName , sInternalName , libEntry , nIcon );
        
            if ( node != null )
            {
                if ( rootNode == null )
                    treeView1.Nodes.Add( node );
                else
                    rootNode.Nodes.Add( node );
                // AfterCollapse, BeforeExpand and AddNodeToTree all test the placeholder by this
                // exact name.
                node.Nodes.Add( new LibraryTreeNode( "" , "_dummy" , null , 14 ) );
            }
            return node;
        }
        /// <summary>
        /// Top-level overload with no parent and no entry.
        /// </summary>
        private LibraryTreeNode AddRootNode( string sDisplayName , string sInternalName, int nIcon  )
        {
            return AddRootNode( sDisplayName , sInternalName , null , null , nIcon );
        }
        /// <summary>
        /// Named image indices reused by the populate and add methods below.
        /// </summary>
        const int iconArtists = 20;
        const int iconArtist = 0;
        const int iconArtistSpecial = 21;
        const int iconAlbum = 100;
        const int iconMusic = 2;

        /// <summary>
        /// Rebuilds the top level. It clears the tree, and under Mono it stops there with the tree
        /// empty. Otherwise it adds the Library and Server roots, plus the services and Content
        /// roots only when ServerInfo reports version 6.5 or later. Root names come from
        /// GetRootName (library_root, server_root, radio_root, rss_root), which are the names
        /// BeforeExpand, WhichMenu and AddStation look for. The roots are then ordered with
        /// NodeSorter.
        /// </summary>
        private void PopulateTree()
        {
            ClearTree();
            if ( MooseForm.Mono == true )
                return;

            AddRootNode( "Library" , GetRootName( "library" ),iconArtist );
            AddRootNode( "Server" , GetRootName( "server") , 22);
            // ServerInfo is null until the host assigns it, and in that case both of these roots
            // are left out.
            if ( this.ServerInfo != null && this.ServerInfo.VersionSixPointFiveOrGreater() )
                AddRootNode( "Online Radio / Music Services" , GetRootName( "radio" ) , 4 );
            if ( this.ServerInfo != null && this.ServerInfo.VersionSixPointFiveOrGreater() )
                AddRootNode( "Content" , GetRootName( "rss" ) , 13 );
            treeView1.TreeViewNodeSorter = new NodeSorter();
            treeView1.Sort();
        }

        /// <summary>
        /// Empties the top level directly instead of calling ClearTree. Nothing repopulates it
        /// until Refresh Tree, a ServerInfo assignment after initialisation, or a completed library
        /// load.
        /// </summary>
        private void buttonClear_Click(object sender, EventArgs e)
        {
            treeView1.Nodes.Clear();
        }

        /// <summary>
        /// Which strip a node uses, as chosen by treeView1_WhichMenu.
        /// </summary>
        private enum TreeviewMenu
	    {
            eDefault,
            eRSS,   // RSS / radio
            eFavourites
	    }

        /// <summary>
        /// Keeps buttonMenu's strip in step with the selection, so the split button offers the same
        /// menu as a right-click. The default strip's items are enabled from WhichMenu's flags and
        /// from contextMIPEnabled, which reads the new SelectedNode.
        /// </summary>
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeviewMenu which;
            bool bAllowInsertInDefaultMenu = true;
            bool bAllowAddToFavourites = true;
            bool bAllowAddToJukebox = true;
            bool bAllowMIP = contextMIPEnabled();
            // The initial true values are overwritten, because WhichMenu assigns every out flag
            // before it returns.
            which = treeView1_WhichMenu(e.Node, out bAllowInsertInDefaultMenu, out bAllowAddToFavourites, out bAllowAddToJukebox );
            switch ( which )
            {
                case TreeviewMenu.eRSS:
                    buttonMenu.ContextMenuStrip = contextMenuRSS;
                    break;
                case TreeviewMenu.eFavourites:
                    // The two favourites modes use different strips; only contextFavourites2 has
                    // Rename, Create Folder and Move Into.
                    if ( MooseForm.NewFavouritesSystem() )
                        buttonMenu.ContextMenuStrip = contextFavourites2;
                    else
                        buttonMenu.ContextMenuStrip = contextFavourites;
                    break;
                case TreeviewMenu.eDefault:
                default:
                    contextMenu.Items[ "contextAddToFavourites" ].Enabled = bAllowAddToFavourites;
                    contextMenu.Items[ "contextCreateMIPPlaylist" ].Enabled = bAllowMIP;
                    contextMenu.Items[ "contextInsert" ].Enabled = bAllowInsertInDefaultMenu;
                    buttonMenu.ContextMenuStrip = contextMenu;                   
                   break;
            }
        }

        /// <summary>
        /// Collapsing a music folder node drops its children and restores the placeholder, so the
        /// next expansion sends a fresh request. The Music Folder category matches too, because
        /// cli_musicfolders also starts with cli_musicfolder. Clearing m_CliTracksRequestNode also
        /// lets that next request through, since the per-folder branch refuses to send while a
        /// tracks request is recorded.
        /// </summary>
        private void treeView1_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            if ( e.Node != null )
            {
                // the collapsed node was expanded previously, it may be a tracks request node, we stop it requiring refetch
                if ( e.Node.Name.StartsWith( "cli_musicfolder" ) )
                {
                    m_CliTracksRequestNode = null;
                    e.Node.Nodes.Clear();
                    e.Node.Nodes.Add( new LibraryTreeNode( "" , "_dummy", null , 14 ) );
                }
            }          
        }

        /// <summary>
        /// Lazy loader keyed on the node Name. Local branches build children at once. Server
        /// branches change the placeholder text to hold on..., record the node in the matching
        /// m_Cli*RequestNode field and queue a command; the Decode method for that reply later adds
        /// children under the recorded node, and AddNodeToTree removes the placeholder. While a
        /// request is recorded, most per-item branches refuse to send a second one.
        /// </summary>
        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // The wait cursor covers only the synchronous part of the expansion; the saved cursor
            // is restored after the branch chain, before any reply arrives.
            Cursor cOld = this.Cursor;
            this.Cursor = Cursors.WaitCursor;

            if ( e.Node != null )
            {
                // Only a lone placeholder triggers loading. Once real children exist, collapsing
                // and expanding again reuses them, except for music folders, which AfterCollapse
                // resets.
                if ( e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Name == "_dummy" )
                {
                    // Numeric test branches. odd gives the 250 odd numbers from 1 to 499, even
                    // gives the 249 even numbers from 2 to 498, and random gives 9999 values from
                    // 0 to 99, because iconAlbum (100) is the upper bound.
                    if ( e.Node.Name == "odd" )
                    {
                        e.Node.Nodes.Clear();
                        for ( int n = 1; n < 500; n++)
                        {
                            if ( (n%2) !=0 )
                                e.Node.Nodes.Add( new LibraryTreeNode( n.ToString() , "number" ) );
                        }
                    }
                    else if ( e.Node.Name == "even" )
                    {
                        e.Node.Nodes.Clear();
                        for ( int n = 1; n < 500; n++)
                        {
                            if ( (n%2) ==0 )
                                e.Node.Nodes.Add( new LibraryTreeNode( n.ToString() , "number" ) );
                        }
                    }
                    else if ( e.Node.Name == "random" )
                    {
                        e.Node.Nodes.Clear();
                        // Seeded from the clock ticks cast to int, so each expansion gives a
                        // different sequence.
                        Random rnd = new Random( (int) DateTime.Now.Ticks );
                        for ( int n = 1; n < 10000; n++)
                        {
                            e.Node.Nodes.Add( new LibraryTreeNode( rnd.Next(iconAlbum).ToString() , "number" ) );
                        }
                    }
                    else if ( e.Node.Name == "library_root" )
                    {
                        // Local library root: its single Artists child is named artists, which
                        // PopulateAllArtists fills when it is expanded.
                        e.Node.Nodes.Clear();
                        LibraryTreeNode artists = new LibraryTreeNode( "Artists" , "artists" , null, iconArtists);
                        AddNodeToTree( e.Node , artists , true , true );
                    }
                    else if ( e.Node.Name == "server_root" )
                    {
                        // Server root: builds the fixed category list. The category names, such as
                        // cli_albums and cli_artists, become the trunk names that WhichMenu,
                        // DoContextMenu and contextMIPEnabled test. Dynamic playlists is added
                        // only for server 6.5 or later, and Music Folder only when
                        // MooseForm.BrowseMusicFolderViaCLI allows it.
                        e.Node.Nodes.Clear();
                        LibraryTreeNode node;
                        node = new LibraryTreeNode("Albums" , "cli_albums" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode( "Artists" , "cli_artists" , null , iconArtists);
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode( "Tracks" , "cli_tracks" , null , iconMusic );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode( "Genres" , "cli_genres" , null , 25 );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode( "Playlists" , "cli_playlists" , null , 6 );
                        AddNodeToTree( e.Node , node , true , true );
                        if ( this.ServerInfo.VersionSixPointFiveOrGreater() )
                        {
                            node = new LibraryTreeNode( "Dynamic playlists" , "dynamic_playlists" , null , 3 );
                            AddNodeToTree( e.Node , node , true , true );
                        }
                        // The favourites category is remembered in m_nodeFavouritesRoot, so
                        // RefreshFavourites can replace it and the Move Into menu can list its
                        // folders. Its label follows the spelling option.
                        node = new LibraryTreeNode( GetFavouritesText( true ) , "cli_favourites" , null , 24 );
                        m_nodeFavouritesRoot = node;
                        AddNodeToTree( e.Node , node , true , true );
                        if ( MooseForm.BrowseMusicFolderViaCLI() )
                        {
                            node = new LibraryTreeNode( "Music Folder" , "cli_musicfolders" , null , iconArtist);
                            AddNodeToTree( e.Node , node , true , true );
                        }
                        node = new LibraryTreeNode( "Custom Browse" , "cli_custombrowse" , null , 23 );
                        AddNodeToTree( e.Node , node , true , true );
                    }
                    else if ( e.Node.Name == "cli_albums" )
                    {
                        // Album filters, where each child name selects a command below. Clearing
                        // the albums request field first means an earlier request that was never
                        // answered cannot block these children. A-M and M-Z are both named
                        // cli_albums_a, so they expand the same way.
                        m_CliAlbumsRequestNode = null;
                        LibraryTreeNode node;
                        node = new LibraryTreeNode("Albums (All)" , "cli_albums_3" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (New)" , "cli_albums_1" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (First 100)" , "cli_albums_2" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (Compilations)" , "cli_albums_4" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (Year 2007)" , "cli_albums_2007" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (Year 2008)" , "cli_albums_2008" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums (Year 2009)" , "cli_albums_2009" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums A-M" , "cli_albums_a" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Albums M-Z" , "cli_albums_a" , null , iconArtist );
                        AddNodeToTree( e.Node , node , true , true );
                    }
                    else if ( e.Node.Name == "cli_albums_1")
                    {
                        // Pattern shared by the album filters. The placeholder text becomes a
                        // status line, the node is recorded only when no albums request is
                        // pending, and a failed send clears the record and reports not connected.
                        // If a request is already pending, nothing is sent and the text stays hold
                        // on....
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            // ensure fresh request
                            m_CliAlbumsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "albums 0 100 tags:jaly sort:new" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                    }
                    else if ( e.Node.Name == "cli_albums_2")
                    {
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            // ensure fresh request
                            m_CliAlbumsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "albums 0 100 tags:jaly" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                    }
                    else if ( e.Node.Name == "cli_albums_3")
                    {
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            // ensure fresh request
                            m_CliAlbumsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "albums 0 1000 tags:jaly" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                    }
                    else if ( e.Node.Name == "cli_albums_4")
                    {
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            // ensure fresh request
                            m_CliAlbumsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "albums 0 1000 tags:jaly compilation:1" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                    }
                    else if ( (e.Node.Name == "cli_albums_2007") || (e.Node.Name == "cli_albums_2008") || (e.Node.Name == "cli_albums_2009"))
                    {
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            // ensure fresh request
                            m_CliAlbumsRequestNode = e.Node;
                            // The year is taken as the last four characters of the name, so a name
                            // ending in a four-digit year sends year: followed by those digits.
                            string sYear = e.Node.Name.Substring( e.Node.Name.Length-4 );
                            if ( QueueCLICommand.Invoke( "albums 0 1000 tags:jaly year:"+sYear , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                    }
                    else if ( e.Node.Name == "cli_albums_a")
                    {
                        // Alphabetic album browsing is not requested from the server;
                        // PopulateAlbumBar adds a notice node instead.
                        e.Node.Nodes.Clear();
                        PopulateAlbumBar( (LibraryTreeNode) e.Node );
                    }
                    else if (e.Node.Name == "cli_artists" )
                    {
                        // Artist filters, reset the same way as the album filters; A-M and N-Z
                        // share the name cli_artists_a.
                        m_CliArtistsRequestNode = null;
                        LibraryTreeNode node;
                        node = new LibraryTreeNode("Artists (All)" , "cli_artists_all" , null , iconArtists );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Artists A-M" , "cli_artists_a" , null , iconArtists );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Artists N-Z" , "cli_artists_a" , null , iconArtists );
                        AddNodeToTree( e.Node , node , true , true );
                    }
                    else if ( e.Node.Name == "cli_artists_a")
                    {
                        e.Node.Nodes.Clear();
                        PopulateArtistBar( (LibraryTreeNode) e.Node );
                    }
                    else if ( e.Node.Name == "cli_artists_all")
                    {
                        // ensure fresh request
                        m_CliArtistsRequestNode = e.Node;
                        // Unlike the per-genre branch, All artists records the node without
                        // checking, which replaces any pending artists request, and it keeps the
                        // record even when the send fails.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && QueueCLICommand.Invoke( "artists 0 1000" , false ) == false )
                        {
                            e.Node.Nodes[0].Text = "problem - not connected to server ?";
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_artist_"))
                    {
                        // Artist node created by DecodeArtists. The id after cli_artist_ selects
                        // that artist's albums; for example, cli_artist_12 sends artist_id:12.
                        // Replies go through the albums request field, so while an album request
                        // is pending the row shows busy - try reopening..., and expanding the node
                        // again retries because the placeholder is still its only child.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliAlbumsRequestNode == null )
                        {
                            m_CliAlbumsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "albums 0 1000 tags:jly artist_id:" + e.Node.Name.Substring( "cli_artist_".Length )  , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliAlbumsRequestNode = null;
                            }
                        }
                        else
                        {
                            e.Node.Nodes[0].Text = "busy - try reopening...";
                        }
                    }
                    else if ( e.Node.Name == "cli_tracks" )
                    {
                        // Track filters, reset the same way as the album filters.
                        m_CliTracksRequestNode = null;
                        LibraryTreeNode node;
                        node = new LibraryTreeNode("Tracks (All)" , "cli_tracks_all" , null , iconMusic );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Tracks A-M" , "cli_tracks_a" , null , iconMusic );
                        AddNodeToTree( e.Node , node , true , true );
                        node = new LibraryTreeNode("Tracks N-Z" , "cli_tracks_a" , null , iconMusic );
                        AddNodeToTree( e.Node , node , true , true );
                    }
                    else if ( e.Node.Name == "cli_tracks_a")
                    {
                        e.Node.Nodes.Clear();
                        PopulateTracksBar( (LibraryTreeNode) e.Node );
                    }
                    else if ( e.Node.Name == "cli_tracks_all")
                    {
                        // ensure fresh request
                        m_CliTracksRequestNode = e.Node;
                        // All tracks asks with 200 where most lists here use 1000.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && QueueCLICommand.Invoke( "titles 0 200 tags:ta" , false ) == false )
                        {
                            e.Node.Nodes[0].Text = "problem - not connected to server ?";
                        }
                    }
                    else if ( e.Node.Name == "cli_genres")
                    {
                        // Genres clears both the album and the artist request fields. This keeps
                        // the genre children, which list artists, and the artist nodes below them,
                        // which list albums, from being blocked by an earlier unanswered request.
                        // The genre list itself is added by AddCLIGenre under the first cli_genres
                        // node found, not through a request field.
                        m_CliAlbumsRequestNode = null;
                        m_CliArtistsRequestNode = null;
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && QueueCLICommand.Invoke( "genres 0 1000" , false ) == false )
                        {
                            e.Node.Nodes[0].Text = "problem - not connected to server ?";
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_genre_"))
                    {
                        // Genre node: lists the artists in that genre; for example, cli_genre_7
                        // sends genre_id:7. DecodeArtists adds cli_artist_ nodes here, and those
                        // in turn expand to albums.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliArtistsRequestNode == null )
                        {
                            m_CliArtistsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "artists 0 1000 genre_id:" + e.Node.Name.Substring( "cli_genre_".Length )  , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliArtistsRequestNode = null;
                            }
                        }
                        else
                        {
                            e.Node.Nodes[0].Text = "busy - try reopening...";
                        }
                    }
                    else if ( e.Node.Name == "cli_playlists")
                    {
                        // Playlists always records the node and sends, even when a request is
                        // pending. DecodePlaylists adds the results under the cli_playlists node
                        // and clears the field.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null )
                        {
                            // ensure fresh request
                            m_CliPlaylistsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "playlists 0 1000" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliPlaylistsRequestNode = null;
                            }
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_playlist_"))
                    {
                        // Playlist node created by AddCLIPlaylist. Its tracks are requested by
                        // playlist id and added by AddCLIPlaylistTrack under this node, since
                        // DecodePlaylistsTracks reads the same field.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliPlaylistsRequestNode == null )
                        {
                            m_CliPlaylistsRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "playlists tracks 0 1000 playlist_id:" + e.Node.Name.Substring( "cli_playlist_".Length ) , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliPlaylistsRequestNode = null;
                            }
                        }
                        else
                        {
                            e.Node.Nodes[0].Text = "busy - try reopening...";
                        }

                    }
                    else if ( e.Node.Name == "cli_favourites")
                    {
                        // The two favourites modes send different list commands; the newer one
                        // also asks for URLs so that leaf items can show them. Only the newer path
                        // clears the field when the send fails.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null )
                        {
                            // ensure fresh request
                            if ( MooseForm.NewFavouritesSystem() )
                            {
                                m_CliFavouritesRequestNode = e.Node;
                                if ( QueueCLICommand.Invoke( "favorites items 0 1000 want_url:1" , false ) == false )
                                {
                                    e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                    m_CliFavouritesRequestNode = null;
                                }
                            }
                            else
                            {
                                m_CliFavouritesRequestNode = e.Node;
                                if ( QueueCLICommand.Invoke( "favorites 0 1000" , false ) == false )
                                {
                                    e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                }
                            }
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_favourite_"))
                    {
                        // In the newer mode a favourite folder is expanded by its item id; for
                        // example, cli_favourite_2.1 sends item_id:2.1. In the older mode nothing
                        // is sent, and the placeholder simply shows the stored URL, which
                        // DoContextMenu then plays through the parent's entry.
                        if ( MooseForm.NewFavouritesSystem() )
                        {
                            e.Node.Nodes[0].Text = "hold on...";
                            if ( QueueCLICommand != null && m_CliFavouritesRequestNode == null )
                            {
                                m_CliFavouritesRequestNode = e.Node;
                                if ( QueueCLICommand.Invoke( "favorites items 0 1000 item_id:" + e.Node.Name.Substring( "cli_favourite_".Length ) + "  want_url:1" , false ) == false )
                                {
                                    e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                    m_CliFavouritesRequestNode = null;
                                }
                            }
                            else
                            {
                                e.Node.Nodes[0].Text = "busy - try reopening...";
                            }
                        }
                        else
                            e.Node.Nodes[0].Text = ((Library.Favourite)((LibraryTreeNode)e.Node).LibraryEntry).URL;
                    }
                    else if ( e.Node.Name == "dynamic_playlists")
                    {
                        // Dynamic playlists are added by DecodeDynamicPlaylists under the first
                        // dynamic_playlists node found, so no request field is recorded.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null  )
                        {
                            if ( QueueCLICommand.Invoke( "dynamicplaylist playlists" , true ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                            }
                        }
                    }
                    else if ( e.Node.Name == "cli_musicfolders" )
                    {
                        // ensure fresh request
                        m_CliTracksRequestNode = e.Node;       
                        // Music Folder records m_CliTracksRequestNode without checking. It shares
                        // that field with Tracks because DecodeMusicFolder, AddCLITrack and
                        // AddCLIMusicFolder all add under it.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && QueueCLICommand.Invoke( "musicfolder 0 1000" , false ) == false )
                        {
                            e.Node.Nodes[0].Text = "problem - not connected to server ?";
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_musicfolder_"))
                    {
                        // Folder node created by AddCLIMusicFolder; for example,
                        // cli_musicfolder_17 sends folder_id:17. treeView1_AfterCollapse resets
                        // these nodes, so each reopening fetches again.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliTracksRequestNode == null  )
                        {
                            m_CliTracksRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "musicfolder 0 1000 folder_id:" + e.Node.Name.Substring( "cli_musicfolder_".Length ) , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliTracksRequestNode = null;
                            }
                        }
                        else
                        {
                            e.Node.Nodes[0].Text = "busy - try reopening...";
                        }
                    }
                    else if ( e.Node.Name == "cli_custombrowse" )
                    {
                        // ensure fresh request
                        m_CliCBRequestNode = e.Node;       
                        // Custom browse top level: records the node without checking and, with no
                        // hierarchy given, asks for the first level.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && QueueCLICommand.Invoke( "custombrowse browse 0 1000" , true ) == false )
                        {
                            e.Node.Nodes[0].Text = "problem - not connected to server ?";
                        }
                    }
                    else if ( e.Node.Name.StartsWith("cli_custombrowse_"))
                    {
                        // Custom browse item: the name suffix is the level ID built by
                        // AddCLICustomBrowse, for example hierarchy:album album:5, which is
                        // appended to the browse command to go down one level.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null && m_CliCBRequestNode == null  )
                        {
                            m_CliCBRequestNode = e.Node;
                            if ( QueueCLICommand.Invoke( "custombrowse browse 0 1000 " + e.Node.Name.Substring( "cli_custombrowse_".Length ) , true ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                m_CliCBRequestNode = null;
                            }
                        }
                        else
                        {
                            e.Node.Nodes[0].Text = "busy - try reopening...";
                        }
                    }
                    else if(e.Node.Name == "musicfolder")
                    {
                        // Local library branches, filled synchronously from Library. musicfolder
                        // gets a notice node, artists gets one node per artist, all_artists gets
                        // every album, artist gets that artist's albums, all_albums gets every
                        // song of the node's artist, and album gets its songs.
                        e.Node.Nodes.Clear();
                        PopulateAllMusicFolder( (LibraryTreeNode) e.Node );
                    }
                    else if(e.Node.Name == "artists")
                    {
                        e.Node.Nodes.Clear();
                        PopulateAllArtists( (LibraryTreeNode) e.Node );
                    }
                    else if(e.Node.Name == "all_artists")
                    {
                        e.Node.Nodes.Clear();
                        PopulateAllAlbums( (LibraryTreeNode) e.Node );
                    }
                    else if(e.Node.Name == "artist")
                    {
                        e.Node.Nodes.Clear();
                        PopulateAlbums( (LibraryTreeNode) e.Node );
                    }
                    else if(e.Node.Name == "all_albums")
                    {
                        e.Node.Nodes.Clear();
                        PopulateAllSongs( (LibraryTreeNode) e.Node );
                    }
                    else if(e.Node.Name == "album")
                    {
                        e.Node.Nodes.Clear();
                        PopulateSongs( (LibraryTreeNode) e.Node );
                    }
                    else if ( e.Node.Name == "radio_root" )
                    {
                        // Services root: three list commands are queued, and each failure
                        // overwrites the same status text. Children are added by AddStation as
                        // radio_<cmd> nodes.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null )
                        {
                            if ( QueueCLICommand.Invoke( "radios 0 1000" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                            }
                            if ( QueueCLICommand.Invoke( "music_services 0 1000" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                            }
                            if ( QueueCLICommand.Invoke( "apps 0 1000" , false ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                            }

                        }
                    }
                    else if ( e.Node.Name == "rss_root" )
                    {
                        // The Content root gets one fixed child named radio_rss (GetRadioNodeName
                        // of rss) with the feed icon.
                        e.Node.Nodes.Clear();
                        LibraryTreeNode node;
                        node = new LibraryTreeNode( "RSS" , GetRadioNodeName( "rss" ) , null, GetIconForSite( "rss") );
                        AddNodeToTree( e.Node , node , true, true );

                    }
                    else if ( e.Node.Name == "radio_rss" )
                    {
                        // The feed list is requested in the same items form used for stations
                        // below.
                        e.Node.Nodes[0].Text = "hold on...";
                        if ( QueueCLICommand != null )
                        {
                            if ( QueueCLICommand.Invoke( "rss items 0 1000" , true ) == false )
                            {
                                e.Node.Nodes[0].Text = "problem - not connected to server ?";
                            }
                        }
                    }
                    else
                    {
                        // Any other name is first checked against the station nodes that
                        // AddStation creates, named radio_ plus a command held in
                        // MooseForm.m_lstStations. A match sends that command followed by items 0
                        // 1000; for example, radio_picks sends picks items 0 1000.
                        bool bFound = false;
                        foreach ( string s in MooseForm.m_lstStations )
                        {
                            string sRadioNodeName = GetRadioNodeName( s );
                            if ( e.Node.Name == sRadioNodeName )
                            {
                                e.Node.Nodes[0].Text = "hold on...";
                                if ( QueueCLICommand != null )
                                {
                                    string sRequest = s + " items 0 1000";
                                    if ( QueueCLICommand.Invoke( sRequest , true ) == false )
                                    {
                                        e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                    }
                                    // bFound is set only when a command was actually queued, so
                                    // without a QueueCLICommand subscriber the search below still
                                    // runs.
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                        if ( bFound == false )
                        {
                            string sFP = e.Node.FullPath.ToLower();
                            string sStation = "";
                            // Deeper station items climb to their level-1 ancestor, the
                            // radio_<site> node, to recover the site; for example, a level-3 node
                            // uses Parent.Parent. Nodes at level 1, or deeper than level 7, leave
                            // the site empty and send nothing.
                            if ( e.Node.Level == 2 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Name );
                            }
                            else if ( e.Node.Level == 3 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Parent.Name );
                            }
                            else if ( e.Node.Level == 4 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Parent.Parent.Name );
                            }
                            else if ( e.Node.Level == 5 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Parent.Parent.Parent.Name );
                            }
                            else if ( e.Node.Level == 6 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Parent.Parent.Parent.Parent.Name );
                            }
                            else if ( e.Node.Level == 7 )
                            {
                                sStation = GetRadioNameFromNode( e.Node.Parent.Parent.Parent.Parent.Parent.Parent.Name );
                            }
                            

                            // Both the feed case and the general case ask the site for the
                            // children of this item, using the node Name as item_id, for example
                            // picks items 0 1000 item_id:3.5 want_url:1. AddStation gives these
                            // nodes their dotted ids as names, and DecodeStations files the reply
                            // under the matching node through FindNode.
                            if ( sStation == "rss" )
                            {
                                e.Node.Nodes[0].Text = "hold on...";
                                string sItemID = e.Node.Name;
                                if ( QueueCLICommand != null )
                                {
                                    // find the item id for the rss item
                                    string sRequest = sStation + " items 0 1000 item_id:" + sItemID + " want_url:1";
                                    if ( QueueCLICommand.Invoke( sRequest , true ) == false )
                                    {
                                        e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                    }
                                }
                            }
                            else if ( sStation != "" )
                            {
                                e.Node.Nodes[0].Text = "hold on...";
                                string sItemID = e.Node.Name;
                                if ( QueueCLICommand != null )
                                {
                                    string sRequest = sStation + " items 0 1000 item_id:" + sItemID + " want_url:1";
                                    if ( QueueCLICommand.Invoke( sRequest , true ) == false )
                                    {
                                        e.Node.Nodes[0].Text = "problem - not connected to server ?";
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Cursor = cOld;
        }

        /// <summary>
        /// Adds a notice node under the given node, which AddRootNode gives a placeholder, and then
        /// a child holding the link text. AddNodeToTree removes that placeholder because it is the
        /// only child and, with both flags false, adds the link as a leaf without expanding.
        /// Choosing Play or Launch on either node passes the link to DoContextMenu, which plays it
        /// as a feed.
        /// </summary>
        private void PopulateTracksBar( LibraryTreeNode node )
        {
            string sBug = "To see this feature, please vote for bug 2735";
            LibraryTreeNode bugParent = AddRootNode( sBug , "voteforparent", node , null , iconArtistSpecial );

            string sBugLink = "http://bugs.slimdevices.com/show_bug.cgi?id=2735";
            LibraryTreeNode bugNode = new LibraryTreeNode( sBugLink , "votefor" , null , iconArtistSpecial );

            AddNodeToTree( bugParent , bugNode , false , false );

        }
        /// <summary>
        /// Same notice as PopulateTracksBar, used for the alphabetic artist filters.
        /// </summary>
        private void PopulateArtistBar( LibraryTreeNode node )
        {
            string sBug = "To see this feature, please vote for bug 2735";
            LibraryTreeNode bugParent = AddRootNode( sBug , "voteforparent", node , null , iconArtistSpecial );

            string sBugLink = "http://bugs.slimdevices.com/show_bug.cgi?id=2735";
            LibraryTreeNode bugNode = new LibraryTreeNode( sBugLink , "votefor" , null , iconArtistSpecial );

            AddNodeToTree( bugParent , bugNode , false , false );
        }
        /// <summary>
        /// Same notice, used for the alphabetic album filters.
        /// </summary>
        private void PopulateAlbumBar( LibraryTreeNode node )
        {
            string sBug = "To see this feature, please vote for bug 2735";
            LibraryTreeNode bugParent = AddRootNode( sBug , "voteforparent", node , null , iconArtistSpecial );

            string sBugLink = "http://bugs.slimdevices.com/show_bug.cgi?id=2735";
            LibraryTreeNode bugNode = new LibraryTreeNode( sBugLink , "votefor" , null , iconArtistSpecial );

            AddNodeToTree( bugParent , bugNode , false , false );
        }
        
        /// <summary>
        /// Same notice with a different link text, used for the local music folder node.
        /// </summary>
        private void PopulateAllMusicFolder( LibraryTreeNode node )
        {
            string sBug = "To see this feature, please vote for bug 4595";
            LibraryTreeNode bugParent = AddRootNode( sBug , "voteforparent", node , null , iconArtistSpecial );

            string sBugLink = "http://bugs.slimdevices.com/show_bug.cgi?id=4595";
            LibraryTreeNode bugNode = new LibraryTreeNode( sBugLink , "votefor" , null , iconArtistSpecial );

            AddNodeToTree( bugParent , bugNode , false , false );
        }
        
        /// <summary>
        /// Reading Library may start a load and return null; in that case nothing is added and the
        /// node, already cleared, stays empty. Otherwise an All row shows the artist count, for
        /// example All (3) for three artists, followed by one expandable node per artist labelled
        /// like Name (2 albums).
        /// </summary>
        private void PopulateAllArtists( LibraryTreeNode node )
        {
            if ( this.Library != null )
            {
                string sAllDisplayName = "All (" + this.Library.ListArtists.Count + ")";
                AddRootNode( sAllDisplayName , "all_artists" , node , null , iconArtistSpecial );
                foreach ( Library.Artist artist in this.Library.ListArtists )
                {
                    string sDisplayName;
                    sDisplayName = artist.Name + " (" + artist.ListAlbums.Count + " albums)";
                    // Only the exact name Various Artists gets the special artist icon.
                    if ( artist.Name == "Various Artists" )
                        AddRootNode( sDisplayName , "artist" , node , artist , iconArtistSpecial );
                    else
                        AddRootNode( sDisplayName , "artist" , node , artist , iconArtist );
                }
            }
        }

        /// <summary>
        /// Flattens every artist's albums under one node, reached through the all_artists row. Each
        /// album can be expanded to its songs through the album branch.
        /// </summary>
        private void PopulateAllAlbums (LibraryTreeNode node )
        {
            if ( this.Library != null )
            {
                foreach ( Library.Artist artist in this.Library.ListArtists )
                {
                    foreach ( Library.Album album in artist.ListAlbums )
                    {
                        string sDisplayName = GetAlbumDisplayName( album );
                        AddRootNode( sDisplayName , "album" , node , album , iconAlbum );
                    }
                }
            }
        }

        /// <summary>
        /// Builds an album label from the name, the artist in brackets, the year, and a bracketed
        /// list of disc, track count and content type, each only when present. For example, Hits
        /// with artist X, disc 2, 12 songs and content type mp3 gives Hits [X] (Disc 2, 12 tracks,
        /// mp3). A positive year is appended after a comma unless the name already contains it, and
        /// a null album gives No album info.
        /// </summary>
        private string GetAlbumDisplayName( Library.Album album )
        {
            if ( album == null )
                return "No album info";
            string sDetails = "";
			if ( album.Disc > 0 )
			{
				if ( sDetails.Length > 0 )
					sDetails += ", ";
                sDetails += "Disc " + album.Disc;
			}
            if ( album.ListSongs != null && album.ListSongs.Count > 0 )
            {
                if ( sDetails.Length > 0 )
                    sDetails += ", ";
                sDetails += album.ListSongs.Count + " tracks";
            }
			if ( album.ContentType != null && album.ContentType .Length > 0)
			{
				if ( sDetails.Length > 0 )
					sDetails += ", ";
			    sDetails += album.ContentType;
			}
			string sDisplayName = album.Name;
            if ( album.Artist != null && string.IsNullOrEmpty( album.Artist.Name ) == false )
                sDisplayName += " [" + album.Artist.Name +"]";
            if ( album.Year > 0 )
            {
                if ( sDisplayName.Contains( album.Year.ToString() ) == false )
                    sDisplayName += ", " + album.Year;
            }
			if ( sDetails .Length > 0 )
				sDisplayName += " (" + sDetails + ")";
		    return sDisplayName;
        }

        /// <summary>
        /// Lists the artist stored on the node; a node without an entry adds nothing.
        /// </summary>
        private void PopulateAlbums( LibraryTreeNode node )
        {
            if ( this.Library != null )
            {
                Library.Artist artist = (Library.Artist) node.LibraryEntry;
                if ( artist == null )
                    return;
                foreach ( Library.Album album in artist.ListAlbums )
                {
				    string sDisplayName = GetAlbumDisplayName (album);
                    AddRootNode( sDisplayName , "album" , node , album , iconAlbum );
                }
            }
        }

        /// <summary>
        /// Adds the songs of all of the node's artist's albums directly under the node, one album
        /// after another.
        /// </summary>
        private void PopulateAllSongs (LibraryTreeNode node )
        {
            if ( this.Library != null )
            {
                Library.Artist artist = (Library.Artist) node.LibraryEntry;
                foreach ( Library.Album album in artist.ListAlbums )
                {
                    PopulateSongs( node , album );
                }
            }
        }

        /// <summary>
        /// Album node: lists its songs; a node without an entry adds nothing.
        /// </summary>
        private void PopulateSongs( LibraryTreeNode node )
        {
            if ( this.Library != null )
            {
                Library.Album album = (Library.Album) node.LibraryEntry;
                if ( album == null )
                    return;
                PopulateSongs( node , album );
            }
        }

        /// <summary>
        /// Song nodes get no placeholder, so they cannot expand; the label comes from
        /// Song.ToString.
        /// </summary>
        private void PopulateSongs( LibraryTreeNode node , Library.Album album )
        {
            foreach ( Library.Song song in album.ListSongs )
            {
                node.Nodes.Add( new LibraryTreeNode( song.ToString() , "song", song , iconMusic ) );
            }
        }

        /// <summary>
        /// Station node names are the lower-cased site prefixed with radio_; for example, Picks
        /// becomes radio_picks. BeforeExpand and FindNode rebuild names the same way, so all of
        /// them must keep this rule.
        /// </summary>
        private string GetRadioNodeName( string sSite )
        {
            string sSite2 = sSite.ToLower();
            return "radio_" + sSite2;
        }
        /// <summary>
        /// Inverse of GetRadioNodeName, without restoring case: radio_picks gives picks. A name
        /// without the prefix gives an empty string, which BeforeExpand treats as no station.
        /// </summary>
        private string GetRadioNameFromNode( string sName )
        {
            if ( sName.StartsWith("radio_"))
                return sName.Substring("radio_".Length);
            return "";
        }

        private void treeView1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
        }
        /// <summary>
        /// Chooses the strip and the flags for a node. Local album, song and artist nodes use the
        /// default strip, with artists barred from favourites. Other nodes are classified by the
        /// root and trunk from FindRootAndTrunk. Notice nodes and Content items use the Launch
        /// strip, and services items use the default strip without favourites. Items at level 2 or
        /// deeper under the server use the default strip without favourites, except that favourites
        /// get the favourites strip and dynamic playlists also lose Insert. Roots and server
        /// categories keep the default strip with every flag true.
        /// </summary>
        private TreeviewMenu treeView1_WhichMenu(TreeNode node , out bool bAllowInsertInDefaultMenu , out bool bAllowAddToFavourites , out bool bAllowAddToJukebox )
        {
            bAllowInsertInDefaultMenu = true;
            bAllowAddToFavourites = true;
            bAllowAddToJukebox = true;

            TreeviewMenu returnMenu = TreeviewMenu.eDefault;
            if ( node.Name == "album" || node.Name == "song" || node.Name == "artist" )
            {
                returnMenu = TreeviewMenu.eDefault;
                bAllowAddToFavourites = node.Name != "artist";
                bAllowAddToJukebox = node.Name != "artist";
            }
            else
            {
                TreeNode nodeRoot;
                TreeNode nodeTrunk;
                bool bFoundRoot = FindRootAndTrunk( node , out nodeRoot , out nodeTrunk );
                if ( bFoundRoot )
                {
                    if ( node.Name.StartsWith( "votefor" ) )
                    {
                        returnMenu = TreeviewMenu.eRSS;
                        bAllowAddToFavourites = bAllowAddToJukebox = false;
                    }
                    else if ( nodeRoot.Name.ToLower() == "rss_root" )
                    {
                        LibraryTreeNode treenode = (LibraryTreeNode) node;
                        Radio.RadioStation rss = (Radio.RadioStation) treenode.LibraryEntry;
                        returnMenu = TreeviewMenu.eRSS;
                        bAllowAddToFavourites = bAllowAddToJukebox = false;
                    }
                    else if ( nodeRoot.Name.ToLower() == "radio_root" )
                    {
                        returnMenu = TreeviewMenu.eDefault;
                        bAllowAddToFavourites = bAllowAddToJukebox = false;
                    }
                    else if ( nodeRoot.Name.ToLower() == "server_root" && node.Level >= 2 )
                    {
                        // The trunk is the level-1 server category above the node, so the whole
                        // branch under, say, Playlists gets one decision.
                        if ( nodeTrunk.Name.ToLower() == "cli_playlists" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        } 
                        if ( nodeTrunk.Name.ToLower() == "cli_favourites" )
                        {
                            returnMenu = TreeviewMenu.eFavourites;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_artists" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_albums" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_tracks" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_genres" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_musicfolders" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        if ( nodeTrunk.Name.ToLower() == "cli_custombrowse" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                        else if ( nodeTrunk.Name.ToLower() == "dynamic_playlists" )
                        {
                            returnMenu = TreeviewMenu.eDefault;
                            bAllowInsertInDefaultMenu = false;
                            bAllowAddToFavourites = bAllowAddToJukebox = false;
                        }
                    }
                }
            }
            return returnMenu;
        }

        /// <summary>
        /// Right-click selects the node first, so the menu handlers, which all read SelectedNode,
        /// act on the clicked node. In party mode the option can suppress the menu, but the
        /// selection still changes.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ( e.Button == MouseButtons.Right )
            {
            
                treeView1.SelectedNode = e.Node;

                if ( PartyMode == true && MooseForm.Options.PartyShowContextMenus == false )
                    return;

                bool bAllowInsertInDefaultMenu = true;
                bool bAllowAddToFavourites = true;
                bool bAllowAddToJukebox = true;
                bool bAllowMIP = contextMIPEnabled();

                TreeviewMenu which = treeView1_WhichMenu( e.Node , out bAllowInsertInDefaultMenu , out bAllowAddToFavourites , out bAllowAddToJukebox );
                switch ( which )
                {
                    case TreeviewMenu.eRSS:
                        contextMenuRSS.Show( treeView1 , new Point( e.X , e.Y ) );
                        break;
                    case TreeviewMenu.eFavourites:
                        if ( MooseForm.NewFavouritesSystem() )
                        {
                            contextFavourites2.Show( treeView1 , new Point( e.X , e.Y ) );
                        }
                        else
                        {
                            contextFavourites.Show( treeView1 , new Point( e.X , e.Y ) );
                        }
                        break;
                    case TreeviewMenu.eDefault:
                    default:
                        contextMenu.Items[ "contextAddToFavourites" ].Enabled = bAllowAddToFavourites;
                        contextMenu.Items[ "contextCreateMIPPlaylist" ].Enabled = bAllowMIP;
                        contextMenu.Show( treeView1 , new Point( e.X , e.Y ) );
                        contextMenu.Items[ "contextInsert" ].Enabled = bAllowInsertInDefaultMenu;
                        break;
                }
            }
        }

        /// <summary>
        /// Walks up the parents to the top-level node. nodeTrunk ends as the root's child on that
        /// path, that is the level-1 ancestor. For server_root &gt; cli_albums &gt; cli_albums_1
        /// &gt; album, the root is server_root and the trunk is cli_albums. For a root node the
        /// trunk stays null, for a level-1 node it is the node itself, and only a null start
        /// returns false.
        /// </summary>
        private bool FindRootAndTrunk( TreeNode nodeStart , out TreeNode nodeRoot , out TreeNode nodeTrunk )
        {
            nodeRoot = nodeStart;
            nodeTrunk = null;
            if ( nodeRoot == null)
                return false;
            while ( nodeRoot.Parent != null )
            {
                nodeTrunk = nodeRoot;
                nodeRoot = nodeRoot.Parent;
            }
            return true;
        }
        /// <summary>
        /// A double click acts on SelectedNode, like the menu items do. In party mode the option
        /// chooses play, add or insert, and any other option value does nothing; outside party mode
        /// it plays.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if ( PartyMode == true )
            {
                switch ( MooseForm.Options.PartyPlayMode )
                {
                    case MooseOptions.EnterMode.Play:
                        DoContextMenu( QueueMode.Play );
                        break;
                    case MooseOptions.EnterMode.Add:
                        DoContextMenu( QueueMode.Add );
                        break;
                    case MooseOptions.EnterMode.Insert:
                        DoContextMenu( QueueMode.Insert );
                        break;
                }
            }
            else
            {
                // default to play
                DoContextMenu( QueueMode.Play );
            }
        }

        /// <summary>
        /// Sends the selection to PlayLibraryItem in the given mode. Local album, song and artist
        /// nodes pass their entry. Notice nodes pass their link as a feed station built on the
        /// spot. Services and Content items pass their entry when they have one. Items under the
        /// listed server categories pass their entry; under favourites, a node without an entry,
        /// such as the URL row under an older-mode favourite, plays its parent's entry instead.
        /// Category nodes have no entry, so nothing happens for them.
        /// </summary>
        private void DoContextMenu( QueueMode mode )
        {
            TreeNode node = treeView1.SelectedNode;
            if ( node != null )
            {
                if ( node.Name == "album" || node.Name == "song" || node.Name == "artist" )
                {
                    if ( PlayLibraryItem != null )
                    {
                        LibraryTreeNode treeNode = (LibraryTreeNode) node;
                        if ( treeNode.LibraryEntry != null )
                            PlayLibraryItem.Invoke( treeNode.LibraryEntry , mode );
                    }
                }
                else
                {
                    // The notice node and its link child both resolve to the link child.
                    if ( node.Name.StartsWith( "votefor" ) )
                    {
                        LibraryTreeNode treenode = (LibraryTreeNode)node;
                        if ( treenode.Name == "voteforparent" )
                            treenode = (LibraryTreeNode)treenode.Nodes[0];
                        if ( treenode.Name == "votefor" )
                        {
                            string sURL = treenode.Text;
                            Radio.RadioStation rss = new Radio.RadioStation( "rss" , "votefor" , "votefor" , "votefor" , sURL , "bug" , "2" , "" , "" );
                            PlayLibraryItem.Invoke( rss , QueueMode.Play );
                        }
                    }
                    else
                    {
                        TreeNode nodeRoot;
                        TreeNode nodeTrunk;
                        bool bFoundRoot = FindRootAndTrunk( node , out nodeRoot , out nodeTrunk );
                        if ( bFoundRoot )
                        {
                            if ( nodeRoot.Name.ToLower() == "radio_root" || nodeRoot.Name.ToLower() == "rss_root" )
                            {
                                // top level radio or rrs item selected
                                LibraryTreeNode alibTreeNode = (LibraryTreeNode) node;
                                if ( alibTreeNode.LibraryEntry != null )
                                    PlayLibraryItem.Invoke( alibTreeNode.LibraryEntry , mode );
                            }
                            else if ( nodeTrunk != null )
                            {
                                if ( nodeTrunk.Name == "dynamic_playlists"
                                || nodeTrunk.Name == "cli_favourites"
                                || nodeTrunk.Name == "cli_albums"
                                || nodeTrunk.Name == "cli_artists"
                                || nodeTrunk.Name == "cli_tracks"
                                || nodeTrunk.Name == "cli_genres" 
                                || nodeTrunk.Name == "cli_musicfolders" 
                                || nodeTrunk.Name == "cli_custombrowse" 
                                || nodeTrunk.Name == "cli_playlists" )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    if ( treenode.LibraryEntry == null && nodeTrunk.Name == "cli_favourites"  )
                                    {
                                        treenode = (LibraryTreeNode) node.Parent;
                                        if ( treenode.LibraryEntry != null )
                                            PlayLibraryItem.Invoke( treenode.LibraryEntry , mode );
                                    }
                                    else if ( treenode.LibraryEntry != null )
                                        PlayLibraryItem.Invoke( treenode.LibraryEntry , mode );
                                }
                            }
                        }
                    }
                }
            }
        }

        private void contextPlay_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Play );
        }

        private void contextAdd_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Add );
        }

        private void contextInsert_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Insert );
        }

        /// <summary>
        /// Launch, the only item on the feed strip, plays immediately.
        /// </summary>
        private void contextLaunch_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Play );
        }


        /// <summary>
        /// Targets for AddToSomething; only Favourites has a case there.
        /// </summary>
        public enum AddToType : byte
        {
            Favourites ,
            Jukebox
        }

        /// <summary>
        /// Null entries, for example from category nodes, are ignored; Favourites raises
        /// AddToFavourites.
        /// </summary>
        private void AddToSomething( AddToType type , Library.BaseEntry entry )
        {
            if ( entry == null )
                return;
            switch ( type )
            {
                case AddToType.Favourites:
                    AddToFavourites( entry );
                    break;
            }
        }
        /// <summary>
        /// Finds the selected node's entry the way DoContextMenu does and hands it to
        /// AddToSomething. The favourites category is not in the trunk list here, so favourites
        /// cannot be added again. Local nodes are handled only while PlayLibraryItem has a
        /// subscriber.
        /// </summary>
        private void DoContextMenuAddToSomething( AddToType type )
        {
            TreeNode node = treeView1.SelectedNode;
            if ( node != null )
            {
                if ( node.Name == "album" || node.Name == "song" || node.Name == "artist" )
                {
                    if ( PlayLibraryItem != null )
                    {
                        LibraryTreeNode alibTreeNode = (LibraryTreeNode) node;
                        AddToSomething( type , alibTreeNode.LibraryEntry );
                    }
                }
                else
                {
                    TreeNode nodeRoot;
                    TreeNode nodeTrunk;
                    bool bFoundRoot = FindRootAndTrunk( node , out nodeRoot , out nodeTrunk );
                    if ( bFoundRoot )
                    {
                        if ( nodeRoot.Name.ToLower() == "radio_root" || nodeRoot.Name.ToLower() == "rss_root" )
                        {
                            // top level radio or rrs item selected
                            LibraryTreeNode alibTreeNode = (LibraryTreeNode) node;
                            AddToSomething( type , alibTreeNode.LibraryEntry );
                        }
                        else if ( nodeTrunk != null )
                        {
                            if ( nodeTrunk.Name == "dynamic_playlists"
                            || nodeTrunk.Name == "cli_albums"
                            || nodeTrunk.Name == "cli_artists"
                            || nodeTrunk.Name == "cli_tracks"
                            || nodeTrunk.Name == "cli_genres" 
                            || nodeTrunk.Name == "cli_musicfolders" 
                            || nodeTrunk.Name == "cli_custombrowse" 
                            || nodeTrunk.Name == "cli_playlists" )
                            {
                                LibraryTreeNode treenode = (LibraryTreeNode) node;
                                AddToSomething( type , treenode.LibraryEntry );
                            }
                        }
                    }
                }
            }
        }

        private void contextAddToFavourites_Click(object sender, EventArgs e)
        {
            DoContextMenuAddToSomething( LibraryTreeControl.AddToType.Favourites );
        }
        private void contextAddToJukebox_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Icon for a site with no title or name to fall back on.
        /// </summary>
        public int GetIconForSite( string sSite )
        {
            return GetIconForSite( sSite , "" , "" );
        }
        /// <summary>
        /// Maps a site key, compared in lower case, to an image index, and several services share
        /// the generic radio icon 4. An unknown site falls back to the title and then to the name,
        /// each looked up with the one-argument overload, so the fallback goes only one step; for
        /// example, site x with title podcast gives 11. moreradio is tested only after those
        /// fallbacks, so it maps to 4 only when both are empty; anything else gets iconMusic.
        /// </summary>
        public int GetIconForSite( string sSite , string sTitle , string sName )
        {
            string sSiteLower = sSite.ToLower();
            if ( sSiteLower == "picks" )
                return 5;
		    if ( sSiteLower == "shoutcast" )
				return 7;
			if ( sSiteLower == "radioio" )
				return 29;
			if ( sSiteLower == "pandora" )
				return 26;
			if ( sSiteLower == "rss" )
				return 8;
			if ( sSiteLower == "radiotime" || sSiteLower == "local" || sSiteLower == "world" || sSiteLower == "music" || sSiteLower == "providers" )
				return 9;
			if ( sSiteLower == "lma" )
				return 12;
			if ( sSiteLower == "podcast" )
				return 11;
			if ( sSiteLower == "wikiradio" )
				return 4;
			if ( sSiteLower == "alien" || sSiteLower == "bbc" )
				return 4;
			if ( sSiteLower == "mypicks" )
				return 4;
			if ( sSiteLower == "live365" )
				return 27;
			if ( sSiteLower == "slacker" )
				return 31;
			if ( sSiteLower == "mp3tunes" )
				return 28;
			if ( sSiteLower == "rhapsodydirect" )
				return 30;

		    if ( sSiteLower == "lastfm" )
			{
				return 4;
			}
		    if ( sSiteLower == "lfm" )
			{
				return 4;
			}
			if ( sSiteLower == "sirius" )
			{
				return 4;
			}
			if ( sSiteLower == "absolute radio uk" )
			{
				return 4;
			}
			if ( sSiteLower == "accuradio" )
			{
				return 4;
			}
			if ( sSiteLower == "di.fm - digitally imported" )
			{
				return 4;
			}
			if ( sSiteLower == "sky.fm" )
			{
				return 4;
			}
			if ( sSiteLower == "somafm" )
			{
				return 4;
			}
			if ( sSiteLower == "deezer" )
			{
				return 4;
			}
            if ( sTitle != "" )
            {
                return GetIconForSite( sTitle );
            }
            if ( sName != "" )
            {
                return GetIconForSite( sName );
            }
			if ( sSiteLower == "moreradio" )
				return 4;
            return iconMusic;
        }

        /// <summary>
        /// Turns the services list reply into station nodes. The reply is split on spaces, and each
        /// token is key%3Avalue, where %3A is the percent-encoded colon; the key may not contain
        /// the characters 3 or A. A station's fields build up until a key repeats, which sends the
        /// pending station to AddStation and starts a new one. For example, cmd%3Apicks
        /// name%3APicks type%3Axmlbrowser cmd%3Apodcast sends picks when the second cmd arrives.
        /// </summary>
        public bool DecodeRadios( ref string sReply )
        {
            string sName = "";
            string sType = "";
            string sCmd = "";
            string sIcon = "";
            // Tree calls are marshalled with Invoke so this decoder can run on a thread other than
            // the tree's; AddStation marshals each insertion the same way.
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>[^3A]+)%3A(?<value>.+)" );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    // A token without %3A fails the match and is skipped. An exception in one
                    // token is logged, and parsing continues with the next.
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        // Only the value is passed through MooseForm.stringDecode; the key is
                        // lower-cased but otherwise compared as received.
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );

                        switch ( key )
                        {
                            case "cmd":
                                if ( string.IsNullOrEmpty( sCmd ) == false )
                                {
                                    AddStation( sName , sType , sCmd , sIcon );
                                    sIcon = sType = sName = sCmd = "";
                                }
                                sCmd = sValue;
                                break;
                            case "name":
                                if ( string.IsNullOrEmpty( sName ) == false )
                                {
                                    AddStation( sName , sType , sCmd , sIcon );
                                    sIcon = sType = sName = sCmd = "";
                                }
                                sName = sValue;
                                break;
                            case "type":
                                if ( string.IsNullOrEmpty( sType ) == false )
                                {
                                    AddStation( sName , sType , sCmd , sIcon );
                                    sIcon = sType = sName = sCmd = "";
                                }
                                sType = sValue;
                                break;
                            case "icon":
                                if ( string.IsNullOrEmpty( sIcon ) == false )
                                {
                                    AddStation( sName , sType , sCmd , sIcon );
                                    sIcon = sType = sName = sCmd = "";
                                }
                                sIcon = sValue;
                                // Icons that start with plugin are relative to the server. The
                                // server path gets a trailing slash if it ends in neither kind of
                                // slash; for example, base and plugins/a.png give
                                // base/plugins/a.png.
                                if ( sIcon.StartsWith("plugin"))
                                {
                                    string sServerPath = MooseForm.Options.ServerPath;
                                    if ( sServerPath.EndsWith( "\\" ) == false && sServerPath.EndsWith( "/" ) == false )
                                        sServerPath += "/";
                                    sIcon = sServerPath + sValue ;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch(System.Exception ex)
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode radios: " + ex.Message );
                }
            }
            // Sends the last station, which no repeated key closed.
            if ( string.IsNullOrEmpty( sCmd ) == false )
            {
                AddStation( sName , sType , sCmd , sIcon );
            }
            {
                sIcon = sType = sName = sCmd = "";
            }
            // A podcast entry is added even when the server did not list one, so that node exists
            // once the list arrives. It is skipped only if a podcast command is already
            // registered.
            if ( MooseForm.m_lstStations.Contains( "podcast" ) == false )
                AddStation( "podcast" , "xmlbrowser" , "podcast" , "" );
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            return true;
        }
        /// <summary>
        /// Adds one station under radio_root, only for xmlbrowser items that have both a name and a
        /// command. The command is registered in MooseForm.m_lstStations so BeforeExpand can
        /// recognise radio_&lt;cmd&gt; and send &lt;cmd&gt; items 0 1000. With an icon URL, the
        /// node carries a RadioStation holding it and uses image 101; without one, it has no entry
        /// and takes its icon from GetIconForSite. It returns false when radio_root is absent or
        /// the item is skipped. Each call adds a node, and only the station list is de-duplicated.
        /// </summary>
        public bool AddStation( string sName , string sType , string sCmd , string sIcon )
        {
            try
            {
                // Only a top-level radio_root counts, because Find is called non-recursively.
                TreeNode[] nodes = treeView1.Nodes.Find( "radio_root" , false );
                if ( nodes.Length == 0 )
                    return false;
                TreeNode rootNode = nodes[ 0 ];
                if ( string.IsNullOrEmpty( sName ) == false && string.IsNullOrEmpty( sCmd ) == false )
                {
                    if ( sType == "xmlbrowser")
                    {
                        if ( MooseForm.m_lstStations.Contains( sCmd ) == false )
                            MooseForm.m_lstStations.Add( sCmd );
                        LibraryTreeNode node;
                        if ( sIcon != "" )
                        {
                            Radio.RadioStation station2 = new Radio.RadioStation( "" , "" , sName , sType , "" , "" , "" , "" , sIcon );
                            node = new LibraryTreeNode( sName , GetRadioNodeName( sCmd ) , station2 , 101 );
                        }
                        else
                        {
                            node = new LibraryTreeNode( sName , GetRadioNodeName( sCmd ) , null , GetIconForSite( sCmd ));
                        }

                        // Insertion is marshalled onto the tree's thread; the flags make the
                        // station expandable and expand radio_root.
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { rootNode , node , true , true } );
                        return true;
                    }
                }
            }
            catch ( System.Exception ex )
            {
                MooseOptions.AddToLog( "EXCEPTION: Add Station: " + ex.Message );
            }
            return false;
        }
        /// <summary>
        /// Parses a station item reply for sSite. Items are delimited by the id key: each new id
        /// sends the previous item to AddStation, using title and then source when the name is
        /// empty, and resets the item fields. Keys before the first id, such as count, item_id and
        /// networkerror, describe the request as a whole. Several known keys are ignored, and
        /// unknown keys are logged.
        /// </summary>
        public bool DecodeStations( string sSite , ref string sReply )
        {
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );

            string sCount = "";
            string sID = "";
            string sName = "";
            string sType = "";
            string sHasItems = "";
            string sURL = "";
            string sDesc = "";
            string sLength = "";
            string sTitle = "";
            string sSource = "";
            string sError = "";
            string sitemid = "";
            string sImageURL = "";

            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>[^3A]+)%3A(?<value>.+)" );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );

                        switch ( key )
                        {
                            case "isaudio":
                                break;
                            case "want_url":
                                break;
                            case "pubdate":
                                break;
                            case "value":
                                break;
                            case "count":
                                sCount = sValue;
                                break;
                            // An id closes the previous item, so every field seen since the last
                            // id belongs to it.
                            case "id":
                                if ( sID != "" )
                                {
                                    if ( sName == "" )
                                        sName = sTitle;
                                    if ( sName == "" )
                                        sName = sSource;
                                    AddStation( sSite , sID , sName , sType , sHasItems , sURL , sDesc , sLength , sTitle , sImageURL );
                                }
                                // The new id is stored after the reset, because the reset also
                                // clears sID.
                                sTitle = sSource = sLength = sDesc = sURL = sHasItems = sType = sName = sID = "";
                                sID = sValue;
                                sImageURL = "";
                                break;
                            case "name":
                                sName = sValue;
                                break;
                            case "enclosure_type":
                                sType = sValue;
                                break;
                            case "type":
                                sType = sValue;
                                break;
                            case "hasitems":
                                sHasItems = sValue;
                                break;
                            case "url":
                                sURL = sValue;
                                break;
                            case "link":
                                sURL = sValue;
                                break;
                            case "description":
                                sDesc = sValue;
                                break;
                            case "length":
                                sLength = sValue;
                                break;
                            case "title":
                                sTitle = sValue;
                                break;
                            case "networkerror":
                                sError = sValue;
                                break;
							case "item_id":
								sitemid = sValue;
								break;
							case "source":
								sSource = sValue;
                                break;
                            case "image":
                                sImageURL = sValue;
                                break;
                           default:
                                MooseOptions.AddToLog( "Unsupported Stations key: " + key + ":" + sValue );
                                break;
                        }
                    }
                }
                catch(System.Exception ex)
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode stations: " + ex.Message );
                }
            }
            // At the end of the reply, a network error with no items becomes a warning row. When
            // the request carried an item id, the error row's id is that id plus .0; for example,
            // 3.5 gives 3.5.0, so FindNode files it under the node named 3.5. Otherwise id 0 puts
            // it under the station node, and any error value other than 1 is added to the label.
            // Without an error, the last item is sent with the same name fallbacks.
            if ( sError == "1" && sCount == "0" && sitemid != "" )
            {
                // no matches found
                AddStation( sSite , sitemid + ".0" , "Network Error" , "error" , sHasItems , sURL , sDesc , sLength );
            }
            else if ( sError == "1" && sCount == "0" )
            {
                AddStation( sSite , "0" , "Network Error" , "error" , sHasItems , sURL , sDesc , sLength );
            }
            else if ( string.IsNullOrEmpty( sError ) == false && sCount=="0" )
            { 
                AddStation( sSite , "0" , "Network Error - "+ sError , "error" , sHasItems , sURL , sDesc , sLength );
            }
            else if ( string.IsNullOrEmpty( sID ) == false )
            {
                if ( sName == "" )
                    sName = sTitle;
                if ( sName == "" )
                    sName = sSource;
                AddStation( sSite , sID , sName , sType , sHasItems , sURL , sDesc , sLength , sTitle , sImageURL );
            }

            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            return true;
        }
        /// <summary>
        /// Maps a site to its top-level node name. rss, library and server have their own roots,
        /// and every other value, including each station site, maps to radio_root.
        /// </summary>
        private string GetRootName( string sSite  )
        {
                if ( sSite == "rss" )
                    return "rss_root";
                if ( sSite == "library" )
                    return "library_root";
                if ( sSite == "server" )
                    return "server_root";
                return "radio_root";
        }
        /// <summary>
        /// Overload with no title and no image.
        /// </summary>
        private bool AddStation( string sSite , string sID , string sName , string sType , string sHasItems , string sURL , string sDesc, string sLength )
        {
            return AddStation( sSite , sID , sName , sType , sHasItems , sURL , sDesc , sLength, "", "" );
        }
        /// <summary>
        /// Drops the first dotted segment when the first dot is at index 2 or later: 12.4 gives 4.
        /// 3.5 and 7 are returned unchanged, because the first dot is at index 1 or there is none.
        /// </summary>
        public string RemoveLeadingCacheID( string sID )
        {
            try
            {
                int n = sID.IndexOf( '.' );
                if ( n > 1 )
                {
                    return sID.Substring( n + 1 ); // convert the 123.3.5 to 3.5
                }
            }
            catch
            {
            }
            return sID;
        }
        /// <summary>
        /// Adds one station item. The id is normalised by RemoveLeadingCacheID, and the parent
        /// comes from FindNode, falling back to the site's root. Items whose type starts with
        /// audio, video or error become leaves, and errors get warning icon 15. If the parent has
        /// no child with that id, the node is added. If it already has one and the site is rss, the
        /// description is added under the existing node in chunks. Exceptions are logged and give
        /// false.
        /// </summary>
        private bool AddStation( string sSite , string sID , string sName , string sType , string sHasItems , string sURL , string sDesc , string sLength, string sTitle, string sImageURL )
        {
            try
            {
                MooseOptions.AddToLog( "Add station: " + sSite + ", " + sID + ", " + sName + ", " + sType + ", " + sHasItems + ", " + sURL );
                string sIDOriginal = sID;
                sID = RemoveLeadingCacheID( sIDOriginal ) ;
                // Without the site's root, as when the server is older than 6.5 and the radio and
                // Content roots were never added, nothing is added but true is still returned.
                TreeNode[] nodes = treeView1.Nodes.Find( GetRootName( sSite ) , false );
                if ( nodes.Length > 0 )
                {
                    TreeNode rootNode = FindNode( sSite , sID );
                    if ( rootNode == null )
                    {
                        rootNode = nodes[ 0 ];
                    }

                    if ( rootNode != null )
                    {
                        Radio.RadioStation station = new Radio.RadioStation( sSite , sID , sName , sType , sURL , sDesc , sLength , sTitle, sImageURL );
                        string stype = sType.ToLower();
                        bool bExpandable = true;
                        // Type prefixes are compared in lower case, so Audio/mpeg counts as audio.
                        if ( stype.StartsWith( "audio" ) || stype.StartsWith( "video" ) || stype.StartsWith( "error" ) )
                        {
                            bExpandable = false;
                        }
                        LibraryTreeNode node;
                        node = new LibraryTreeNode( sName , sID , station , 101 );
                        if ( stype.StartsWith( "error" ) )
                        {
                            node = new LibraryTreeNode( sName , sID , station , 15 );
                        }
                        if ( node != null )
                        {
                            // Duplicates are detected by node Name, which is the normalised id,
                            // among the parent's direct children only.
                            TreeNode[] childs = rootNode.Nodes.Find( node.Name , false );
                            if ( childs.Length == 0 )
                            {
                                treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { rootNode , node , bExpandable , true } );
                            }
                            else
                            {
                                if ( sSite == "rss" )
                                {
                                    // add a new node that is a breakup of sDesc in blocks of desired size
                                    if ( string.IsNullOrEmpty( sDesc ) == false )
                                    {
                                        // Words are joined with spaces until the text is longer
                                        // than 100 characters or the last word is reached. The
                                        // text is then added as a leaf named id.n, where n is the
                                        // index of the word that closed the chunk; for example, a
                                        // short three-word description becomes one row named id.2.
                                        string[] lstWords = sDesc.Split( new char[] { ' ' } );
                                        string sSum = "";
                                        for ( int n = 0 ; n < lstWords.GetLength( 0 ) ; n++ )
                                        {
                                            sSum += lstWords[n];
                                            if ( sSum.Length > 100 || ((n+1)>=lstWords.GetLength( 0 )) )
                                            {
                                                LibraryTreeNode desc = new LibraryTreeNode(sSum , sID + "." + n , station , GetIconForSite( sSite ) );
                                                treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { childs[ 0 ] , desc , false , false } );
                                                sSum = "";
                                            }
                                            else
                                                sSum += " "; // need space to separate words
                                        }
                                        bExpandable = false; // these will be the child items
                                    }
                                    if ( string.IsNullOrEmpty( sType ) )
                                        bExpandable = false; // these will be the child items
                                }
                            }
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                MooseOptions.AddToLog( "EXCEPTION: Add station: " + ex.Message );
                return false;
            }
            return true;
        }
        /// <summary>
        /// Finds the parent for a station item id. An id with no dot, or with two segments whose
        /// first is longer than 5 characters, belongs directly under the radio_&lt;site&gt; node.
        /// Otherwise the parent id is every segment but the last, searched for under the station
        /// node; 3.5.2 looks for a node named 3.5. If that is missing, the first node named 0 is
        /// used, and null makes AddStation fall back to the root.
        /// </summary>
        private TreeNode FindNode( string sSite , string sID )
        {
            TreeNode[] nodes = treeView1.Nodes.Find( GetRootName( sSite ) , false );
            if ( nodes.Length > 0 )
            {
                string sRadioNodeName = GetRadioNodeName( sSite );
                if ( string.IsNullOrEmpty( sRadioNodeName ) == false )
                {
                    TreeNode[] nodes2 = nodes[ 0 ].Nodes.Find( sRadioNodeName , false );
                    TreeNode station = nodes2[ 0 ];
                    if ( sID.Contains( "." ) == false ) // no seq items found
                    {
                        return station;
                    }
                    else
                    {
                        TreeNode rootNode = station;
                        // the id needs split into its hierarchy
                        string[] cmdargs = sID.Split( new char[] { '.' } );
                        // For example, abcdef.4 has a 6-character first segment and is filed under
                        // the station node, while 3.4 is searched for under a node named 3.
                        if ( cmdargs.GetLength( 0 ) == 2 && cmdargs[ 0 ].Length > 5 )
                        {
                            return station;
                        }
                        string sFindID = "";
                        int i;
                        // Joins every segment except the last back together with dots.
                        for ( i = 0 ; i < cmdargs.GetLength( 0 ) - 1 ; i++ )
                        {
                            if ( sFindID.Length > 0 )
                                sFindID += ".";
                            sFindID += cmdargs[ i ];
                        }

                        // The search is recursive, so the first node with that name anywhere under
                        // the station is used.
                        TreeNode[] nodes3 = station.Nodes.Find( sFindID , true );
                        if ( nodes3.Length == 0 )
                            nodes3 = station.Nodes.Find( "0" , true );
                        if ( nodes3.Length == 0 )
                            return null;
                        rootNode = nodes3[ 0 ];

                        return rootNode;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Adds nodeNew under nodeRoot on the calling thread, so callers on other threads go
        /// through Invoke with DelegateAddNodeToTree. A sole child named _dummy or error is removed
        /// first, which replaces the hold on... placeholder or an earlier error row with real
        /// results. Expandable nodes get a fresh placeholder, and bExpandRoot expands the parent.
        /// </summary>
        private void AddNodeToTree( TreeNode nodeRoot , TreeNode nodeNew , bool bExpandable , bool bExpandRoot )
        {
            // Only a sole child is checked, so nothing is removed once real children exist.
            if ( nodeRoot.Nodes.Count == 1 )
            {
                if ( nodeRoot.Nodes[ 0 ].Name == "_dummy" || nodeRoot.Nodes[ 0 ].Name == "error" )
                {
                    nodeRoot.Nodes.Clear();
                }
            }
            nodeRoot.Nodes.Add( nodeNew );
            // Leaf rows pass false so they show no expand glyph.
            if ( bExpandable == true )
            {
                nodeNew.Nodes.Add( new LibraryTreeNode( "" , "_dummy" , null , 14  ) );
            }
            if ( bExpandRoot )
                nodeRoot.Expand();

        }

        /// <summary>
        /// Initial population when the control loads, skipped under Mono; only the default strip
        /// gets the AlphaStripRenderer.
        /// </summary>
        private void LibraryTreeControl_Load(object sender, EventArgs e)
        {
            if ( MooseForm.Mono == false )
            {
                treeView1.BeginUpdate();    
                PopulateTree();
                treeView1.EndUpdate();
                contextMenu.Renderer = new AlphaStripRenderer();
            }
        }

        /// <summary>
        /// Adds an expandable playlist node named cli_playlist_&lt;id&gt;, so expanding it requests
        /// its tracks. A non-numeric id becomes -1 in the playlist object, and an id starting with
        /// error gets the warning icon.
        /// </summary>
        private void AddCLIPlaylist( string sName , string sID , TreeNode nodeRoot )
        {
            if ( nodeRoot != null )
            {
                int nID =  -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch 
                {
                }
                Library.SSPlaylist playlist = new Library.SSPlaylist( sName , nID );
                LibraryTreeNode node;
                node = new LibraryTreeNode( sName , "cli_playlist_" + sID , playlist , 16 );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sName , "cli_playlist_" + sID , playlist , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                }
            }

        }
        /// <summary>
        /// Adds a track leaf under the playlist recorded in m_CliPlaylistsRequestNode, labelled
        /// with Song.ToString and the duration in brackets. Nothing is added when no playlist is
        /// recorded.
        /// </summary>
        private void AddCLIPlaylistTrack( string sName , string sID , string sArtist , string sAlbum , string sDuration )
        {
            TreeNode nodeRoot = m_CliPlaylistsRequestNode;

            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }
                Library.Song song = new Library.Song();
                song.Name = sName;
                song.ID = nID;
                song.TrackArtist = sArtist;
                if ( string.IsNullOrEmpty( sAlbum ) == false )
                {
                    song.Album = new Library.Album();
                    song.Album.Name = sAlbum;
                }
                string sDisplayName = song.ToString();
                // The duration is appended even when it is empty, which gives [].
                sDisplayName = sDisplayName + " [" + sDuration + "]";
                LibraryTreeNode node;
                node = new LibraryTreeNode( sDisplayName , sID , song , iconMusic );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sName , sID , song , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                }
            }

        }
        /// <summary>
        /// Parses a playlist tracks reply. The key playlist%20index starts each track; only values
        /// are decoded, so the key keeps its percent-encoded space. Each index sends the previous
        /// track and resets the fields. A count of 0 adds a message row under the playlist. The
        /// request field is cleared at the end, so another playlist can be opened.
        /// </summary>
        public bool DecodePlaylistsTracks( ref string sReply )
        {
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            string sCount = "";
            string sID = "";
            string sName = "";
            string sArtist = "";
            string sAlbum = "";
            string sDuration = "";
            string sPlaylistIndex = "";
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>[^3A]+)%3A(?<value>.+)" );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                        switch ( key )
                        {
                            case "count":
                                sCount = sValue;
                                break;
                            case "playlist%20index":
                                if ( sPlaylistIndex != "" )
                                {
                                    AddCLIPlaylistTrack( sName , sID , sArtist , sAlbum , sDuration );
                                }
                                sPlaylistIndex = sValue;
                                sDuration = sAlbum = sArtist = sName = sID = "";
                                break;
                            case "id":
                                sID = sValue;
                                 break;
                            case "title":
                                sName = sValue;
                                break;
                            case "artist":
                                sArtist = sValue;
                                break;
                            case "album":
                                sAlbum = sValue;
                                break;
                            case "duration":
                                // Duration seconds are truncated and split into minutes:seconds
                                // without zero padding; for example, 187.4 becomes 3:7. A value
                                // that cannot be parsed leaves the duration empty.
                                sDuration = "";
                                try
                                {
                                    int nDuration = (int) double.Parse( sValue, System.Globalization.CultureInfo.InvariantCulture );
                                    int nMinutes = nDuration / 60;
                                    nDuration = nDuration - (nMinutes * 60);
                                    sDuration = nMinutes.ToString() + ":" + nDuration.ToString();
                                }
                                catch
                                {
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode playlists tracks: " + ex.Message );
                }
            }
            // The message goes through AddPlaylist under the pending playlist node, and nothing is
            // added when none is recorded.
            if ( sCount == "0" )
            {
                // no matches found
                AddPlaylist( "no tracks in playlist" , "error" , m_CliPlaylistsRequestNode );
            }
            if ( sPlaylistIndex != "" )
            {
                AddCLIPlaylistTrack( sName , sID , sArtist , sAlbum , sDuration );
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            m_CliPlaylistsRequestNode = null;
            return true;
        }
        /// <summary>
        /// Parses the playlist list reply, or passes a playlists tracks reply to
        /// DecodePlaylistsTracks. Items are delimited by the id key and take their name from
        /// playlist. They are added under the first cli_playlists node rather than under the
        /// request field, which is then cleared.
        /// </summary>
        public bool DecodePlaylists( ref string sReply )
        {
             // Both reply kinds arrive here, so this prefix selects the track parser.
             if ( sReply.StartsWith( "playlists tracks" ))
            {
                // alternate message format
                return DecodePlaylistsTracks( ref sReply );
            }

           treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            string sCount = "";
            string sID = "";
            string sName = "";
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>[^3A]+)%3A(?<value>.+)" );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                        switch ( key )
                        {
                            case "count":
                                sCount = sValue;
                                break;
                            case "id":
                                if ( sID != "" )
                                {
                                    AddCLIPlaylist( sName , sID , GetPlaylistRoot() );
                                }
                                sName = "";
                                sID = sValue;
                                break;
                            case "playlist":
                                sName = sValue;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode playlists: " + ex.Message );
                }
            }
            if ( sCount == "0" )
            {
                // no matches found
                AddPlaylist( "no playlists on server", "error" , GetPlaylistRoot() );
            }
            if ( sID != "" )
            {
                AddCLIPlaylist( sName , sID , GetPlaylistRoot() );
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            m_CliPlaylistsRequestNode = null;
            return true;
        }
        /// <summary>
        /// Parses the dynamic playlist list. Items are delimited by playlistid and take their names
        /// from playlistname. sCount starts at 0, so a reply without a count is treated as empty,
        /// and then the pending item is not sent. The exact bare reply dynamicplaylist playlists
        /// gets a message suggesting the plugin or an active client is missing.
        /// </summary>
        public bool DecodeDynamicPlaylists( ref string sReply )
        {
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            string sCount = "0";
            string sID = "";
            string sName = "";
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>[^3A]+)%3A(?<value>.+)" );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                        switch ( key )
                        {
                            case "count":
                                sCount = sValue;
                                break;
                            case "playlistid":
                                if ( sID != "" )
                                {
                                    AddDynamicPlaylist( sName , sID );
                                }
                                sName = "";
                                sID = sValue;
                                break;
                            case "playlistname":
                                sName = sValue;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode dynamic playlists: " + ex.Message );
                }
            }
            if ( sCount == "0" )
            {
                // no matches found
                if ( sReply == "dynamicplaylist playlists\n" )
                    AddDynamicPlaylist( "no dynamic playlists found - is the plugin installed, and is there an active client ?" , "error" );
                else
                    AddDynamicPlaylist( "no dynamic playlists" , "error" );
            }
            else
            {
                if ( sID != "" )
                {
                    AddDynamicPlaylist( sName , sID );
                }
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            return true;
        }

        /// <summary>
        /// Skips ids starting with dynamicplaylist_standard_. Every other playlist is added as a
        /// leaf under the first dynamic_playlists node anywhere in the tree, named by its id.
        /// </summary>
        private void AddDynamicPlaylist( string sName , string sID )
        {
            if ( sID.StartsWith( "dynamicplaylist_standard_" ) )
                return;

            TreeNode[] nodes = treeView1.Nodes.Find( "dynamic_playlists" , true );

            if ( nodes.Length > 0 )
            {
                TreeNode nodeRoot = nodes[ 0 ];
                if ( nodeRoot != null )
                {
                    Library.DynamicPlaylist dynamicplaylist = new Library.DynamicPlaylist( sName , sID );
                    LibraryTreeNode node;
                    node = new LibraryTreeNode( sName , sID , dynamicplaylist , 23  );
                    if ( sID.StartsWith( "error" ) )
                    {
                        node = new LibraryTreeNode( sName , sID , dynamicplaylist , 15 );
                    }
                    if ( node != null )
                    {
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                    }
                }
            }
        }
        /// <summary>
        /// Returns the first cli_playlists node anywhere in the tree, or null before the server
        /// branch has been expanded; AddCLIPlaylist and AddPlaylist add nothing under a null root.
        /// </summary>
        private TreeNode GetPlaylistRoot()
        {
            TreeNode[] nodes = treeView1.Nodes.Find( "cli_playlists" , true );
            if ( nodes.Length > 0 )
            {
                return nodes[ 0 ];
            }
            return null;
        }

        /// <summary>
        /// Adds a leaf named by the raw id, so unlike the nodes from AddCLIPlaylist it never
        /// expands. It is used for message rows and for playlists found in music folders.
        /// </summary>
        private void AddPlaylist( string sName , string sID , TreeNode nodeRoot )
        {
            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }
                Library.SSPlaylist playlist = new Library.SSPlaylist( sName , nID );
                LibraryTreeNode node;
                node = new LibraryTreeNode( sName , sID , playlist , 16 );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sName , sID , playlist , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                }
            }

        }
        /// <summary>
        /// Server details used for the version checks. Setting it rebuilds the tree through Invoke
        /// once Initialised is true, and any exception, for example from a missing window handle,
        /// is ignored.
        /// </summary>
        ServerInfo m_ServerInfo;
        public ServerInfo ServerInfo
        {
            get
            {
                return m_ServerInfo;
            }
            set
            {
                m_ServerInfo = value;
                // Before initialisation the value is only stored; Load and Refresh Tree read it
                // later.
                if ( Initialised == true )
                {
                    if ( treeView1.Handle != null )
                    {
                        try
                        {
                            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( RefreshTree ) );
                        }
                        catch ( System.Exception )
                        {
                        }
                    }
                }
            }
        }
        /// <summary>
        /// One pending-request field per reply family. A BeforeExpand branch records the node, and
        /// the matching Decode method adds its results under it and then clears it; many branches
        /// refuse to send while their field is set. Music folders share the tracks field, and
        /// artist nodes share the albums field.
        /// </summary>
        TreeNode m_CliAlbumsRequestNode;
        TreeNode m_CliArtistsRequestNode;
        TreeNode m_CliTracksRequestNode;
        TreeNode m_CliCBRequestNode;
        TreeNode m_CliFavouritesRequestNode;
        TreeNode m_CliPlaylistsRequestNode;
        /// <summary>
        /// Builds an Album from the reply fields and adds it as a leaf under the pending albums
        /// node, labelled by GetAlbumDisplayName. An id or year that cannot be parsed leaves -1 or
        /// leaves the year unset. The node name is the raw id, so an error row is named error and
        /// is replaced by later results.
        /// </summary>
        private void AddCLIAlbum( string sName , string sID , string sArtworkID , string sYear, string sArtist )
        {
            TreeNode nodeRoot = m_CliAlbumsRequestNode;
            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }

                Library.Album album = new Library.Album();
                album.Name = sName;
                album.ID = nID ;
                try
                {
                    album.Year = int.Parse( sYear );
                }
                catch
                {
                }
                try
                {
                    album.AlbumArtworkID = sArtworkID;
                }
                catch
                {
                }
                try 
                {
                    if ( string.IsNullOrEmpty( sArtist ) == false )
                    {
                        album.Artist = new Library.Artist();
                        album.Artist.Name = sArtist;
                    }
                }
                catch
                {
                }
                string sDisplayName = GetAlbumDisplayName( album );
                LibraryTreeNode node;
                node = new LibraryTreeNode( sDisplayName , sID , album , iconAlbum );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sDisplayName , sID , album , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                }
            }
        }
        /// <summary>
        /// Parses an albums reply, but only while an albums request is pending; otherwise it
        /// returns false without parsing. The key pattern matches right to left, so the key ends at
        /// the first %3A and any later encoded colons stay in the value. Items are delimited by id.
        /// A count of 0 adds a no albums found row, the last item is sent, and the field is
        /// cleared.
        /// </summary>
        public bool DecodeAlbums( ref string sReply )
        {
            TreeNode nodeRoot = m_CliAlbumsRequestNode;
            if ( nodeRoot != null )
            {
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
                string sCount = "";
                string sID = "";
                string sName = "";
                string sArtworkID = "";
                string sArtist = "";
                string sYear = "";
                Regex regexSpaceSplit = new Regex( @" " );
                Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
                foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
                {
                    try
                    {
                        Match match = regex.Match( sItem );
                        if ( match.Success )
                        {
                            string key = match.Groups[ "key" ].Value.ToLower();
                            string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                            switch ( key )
                            {
                                case "count":
                                    sCount = sValue;
                                    break;
                                case "id":
                                    if ( sID != "" )
                                    {
                                        AddCLIAlbum( sName , sID , sArtworkID , sYear , sArtist );
                                    }
                                    // Reset before the new id is stored, since the reset also
                                    // clears it.
                                    sArtist = sYear = sName = sArtworkID = sID = "";
                                    sID = sValue;
                                    break;
                                case "album":
                                    sName = sValue;
                                    break;
                                case "artwork_track_id":
                                    sArtworkID = sValue;
                                    break;
                                case "year":
                                    sYear = sValue;
                                    break;
                                case "artist":
                                    sArtist = sValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch ( System.Exception ex )
                    {
                        MooseOptions.AddToLog( "EXCEPTION: Decode albums: " + ex.Message );
                    }
                }
                if ( sCount == "0" )
                {
                    // no matches found
                    AddCLIAlbum( "no albums found" , "error" , "" , "0" , "" );
                }
                if ( sID != "" )
                {
                    AddCLIAlbum( sName , sID , sArtworkID , sYear , sArtist );
                }
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
                // Clearing the field lets the album filters and artist nodes that share it send
                // again.
                m_CliAlbumsRequestNode = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds an expandable artist node named cli_artist_&lt;id&gt; under the pending artists
        /// node; expanding it requests that artist's albums.
        /// </summary>
        private void AddCLIArtist( string sName , string sID )
        {
            TreeNode nodeRoot = m_CliArtistsRequestNode;
            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }
                Library.Artist artist = new Library.Artist();
                artist.Name = sName;
                artist.ID = nID;
                LibraryTreeNode node;
                node = new LibraryTreeNode( sName , "cli_artist_" + sID, artist , iconArtist );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sName , "cli_artist_" + sID , artist , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                }
            }
        }
        /// <summary>
        /// Parses an artists reply the same way as DecodeAlbums, with artist as the name key.
        /// Results go under the pending artists node, which may be the All artists filter or a
        /// genre node.
        /// </summary>
        public bool DecodeArtists( ref string sReply )
        {
            TreeNode nodeRoot = m_CliArtistsRequestNode;
            if ( nodeRoot != null )
            {
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
                string sCount = "";
                string sID = "";
                string sName = "";
                Regex regexSpaceSplit = new Regex( @" " );
                Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
                foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
                {
                    try
                    {
                        Match match = regex.Match( sItem );
                        if ( match.Success )
                        {
                            string key = match.Groups[ "key" ].Value.ToLower();
                            string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                            switch ( key )
                            {
                                case "count":
                                    sCount = sValue;
                                    break;
                                case "id":
                                    if ( sID != "" )
                                    {
                                        AddCLIArtist( sName , sID );
                                    }
                                    sName = "";
                                    sID = sValue;
                                    break;
                                case "artist":
                                    sName = sValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch ( System.Exception ex )
                    {
                        MooseOptions.AddToLog( "EXCEPTION: Decode artists: " + ex.Message );
                    }
                }
                if ( sCount == "0" )
                {
                    // no matches found
                    AddCLIArtist( "no artists found" , "error" );
                }
                if ( sID != "" )
                {
                    AddCLIArtist( sName , sID );
                }
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
                m_CliArtistsRequestNode = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds a track leaf under m_CliTracksRequestNode, which may be the tracks filter or a
        /// music folder. It is labelled by Song.ToString, except error rows, which show the raw
        /// message.
        /// </summary>
        private void AddCLITrack( string sName , string sID , string sArtist , string sAlbum )
        {
            TreeNode nodeRoot = m_CliTracksRequestNode;
            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }
                Library.Song song = new Library.Song();
                song.Name = sName;
                song.ID = nID;
                song.TrackArtist = sArtist;
                if ( string.IsNullOrEmpty( sAlbum ) == false )
                {
                    song.Album = new Library.Album();
                    song.Album.Name = sAlbum;
                }
                string sDisplayName = song.ToString();
                LibraryTreeNode node;
                node = new LibraryTreeNode( sDisplayName , sID , song , iconMusic );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sName , sID , song , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                }
            }
        }

        /// <summary>
        /// Parses a titles reply the same way as DecodeAlbums, with title, artist and album keys,
        /// and only while a tracks request is pending.
        /// </summary>
        public bool DecodeTracks( ref string sReply )
        {
            if ( m_CliTracksRequestNode != null )
            {
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
                string sCount = "";
                string sID = "";
                string sName = "";
                string sArtist = "";
                string sAlbum = "";
                Regex regexSpaceSplit = new Regex( @" " );
                Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
                foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
                {
                    try
                    {
                        Match match = regex.Match( sItem );
                        if ( match.Success )
                        {
                            string key = match.Groups[ "key" ].Value.ToLower();
                            string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                            switch ( key )
                            {
                                case "count":
                                    sCount = sValue;
                                    break;
                                case "id":
                                    if ( sID != "" )
                                    {
                                        AddCLITrack( sName , sID , sArtist , sAlbum );
                                    }
                                    sAlbum = sArtist = sName = "";
                                    sID = sValue;
                                    break;
                                case "title":
                                    sName = sValue;
                                    break;
                                case "artist":
                                    sArtist = sValue;
                                    break;
                                case "album":
                                    sAlbum = sValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch ( System.Exception ex )
                    {
                        MooseOptions.AddToLog( "EXCEPTION: Decode tracks: " + ex.Message );
                    }
                }
                if ( sCount == "0" )
                {
                    // no matches found
                    AddCLITrack( "no tracks found" , "error" , "" , "" );
                }
                if ( sID != "" )
                {
                    AddCLITrack( sName , sID , sArtist , sAlbum );
                }
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
                m_CliTracksRequestNode = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds a genre under the first cli_genres node anywhere in the tree, not under a request
        /// field. A name over 40 characters is cut to 40 and followed by ..., so a 45-character
        /// name shows 43 characters. The node is expandable and named cli_genre_&lt;id&gt;.
        /// </summary>
        private void AddCLIGenre( string sName , string sID )
        {
            TreeNode[] nodes = treeView1.Nodes.Find( "cli_genres" , true );
            if ( nodes.Length > 0 )
            {
                TreeNode nodeRoot = nodes[ 0 ];
                if ( nodeRoot != null )
                {
                    int nID = -1;
                    try
                    {
                        nID = int.Parse( sID );
                    }
                    catch
                    {
                    }
                    Library.Genre genre = new Library.Genre( sName , nID );
                    string sDisplayName = sName;
                    if ( sDisplayName.Length > 40 )
                        sDisplayName = sDisplayName.Substring( 0 , 40 ) + "...";
                    LibraryTreeNode node;
                    node = new LibraryTreeNode( sDisplayName , "cli_genre_" + sID , genre , 25 );
                    if ( sID.StartsWith( "error" ))
                    {
                        node = new LibraryTreeNode( sDisplayName , "cli_genre_" + sID , genre , 15 );
                    }
                    if ( node != null )
                    {
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                    }
                }
            }
        }
        /// <summary>
        /// Parses a genres reply with the right-to-left key pattern. There is no pending-request
        /// check, because AddCLIGenre finds its parent itself.
        /// </summary>
        public bool DecodeGenres( ref string sReply )
        {
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            string sCount = "";
            string sID = "";
            string sName = "";
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                        switch ( key )
                        {
                            case "count":
                                sCount = sValue;
                                break;
                            case "id":
                                if ( sID != "" )
                                {
                                    AddCLIGenre( sName , sID );
                                }
                                sName = "";
                                sID = sValue;
                                break;
                            case "genre":
                                sName = sValue;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode genres: " + ex.Message );
                }
            }
            if ( sCount == "0" )
            {
                // no matches found
                AddCLIGenre( "no genres found" , "error" );
            }
            if ( sID != "" )
            {
                AddCLIGenre( sName , sID );
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            return true;
        }

        /// <summary>
        /// Handles a music folder row by its type. Tracks become leaves through AddCLITrack,
        /// playlists become leaves through AddPlaylist, and folders become expandable
        /// cli_musicfolder_&lt;id&gt; nodes. Any other type gives a no files row named empty. The
        /// count-0 call passes an empty type, so it also shows no files.
        /// </summary>
        private void AddCLIMusicFolder( string sFilename , string sID , string sType )
        {
            if ( sType == "track" )
            {
                AddCLITrack( sFilename , sID , "" , "" );
            }
            else if ( sType == "playlist" )
            {
                AddPlaylist( sFilename , sID , m_CliTracksRequestNode );
            }
            else if ( sType == "folder" )
            {
                TreeNode nodeRoot = m_CliTracksRequestNode;
                if ( nodeRoot != null )
                {
                    int nID = -1;
                    try
                    {
                        nID = int.Parse( sID );
                    }
                    catch
                    {
                    }
                    Library.MusicFolder musicfolder = new Library.MusicFolder( sFilename , nID );
                    string sDisplayName = sFilename;
                    if ( sDisplayName.Length > 40 )
                        sDisplayName = sDisplayName.Substring( 0 , 40 ) + "...";
                    LibraryTreeNode node;
                    node = new LibraryTreeNode( sDisplayName , "cli_musicfolder_" + sID , musicfolder , 24 );
                    if ( sID.StartsWith( "error" ))
                    {
                        node = new LibraryTreeNode( sDisplayName , "cli_musicfolder_" + sID , musicfolder , 15 );
                    }
                    if ( node != null )
                    {
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                    }
                }
            }
            else 
            {
                TreeNode nodeRoot = m_CliTracksRequestNode;
                if ( nodeRoot != null )
                {
                    LibraryTreeNode node = new LibraryTreeNode( "no files" , "empty" , null , 15 );
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , false } );
                }
            }
        }
        /// <summary>
        /// Parses a music folder reply delimited by id, with filename and type keys, only while
        /// m_CliTracksRequestNode is set; the field is cleared at the end.
        /// </summary>
        public bool DecodeMusicFolder( ref string sReply )
        {
            if ( m_CliTracksRequestNode != null )
            {
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
                string sCount = "";
                string sID = "";
                string sName = "";
                string sType = "";
                Regex regexSpaceSplit = new Regex( @" " );
                Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
                foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
                {
                    try
                    {
                        Match match = regex.Match( sItem );
                        if ( match.Success )
                        {
                            string key = match.Groups[ "key" ].Value.ToLower();
                            string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                            switch ( key )
                            {
                                case "count":
                                    sCount = sValue;
                                    break;
                                case "id":
                                    if ( sID != "" )
                                    {
                                        AddCLIMusicFolder( sName , sID , sType );
                                    }
                                    sName = "";
                                    sType = "";
                                    sID = sValue;
                                    break;
                                case "filename":
                                    sName = sValue;
                                    break;
                                case "type":
                                    sType = sValue;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    catch ( System.Exception ex )
                    {
                        MooseOptions.AddToLog( "EXCEPTION: Decode musicfolder: " + ex.Message );
                    }
                }
                if ( sCount == "0" )
                {
                    // no matches found
                    AddCLIMusicFolder( "no items found" , "error" , "" );
                }
                if ( sID != "" )
                {
                    AddCLIMusicFolder( sName , sID , sType );
                }
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
                m_CliTracksRequestNode = null;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds one custom browse row under the pending node. Its level ID records the path needed
        /// to fetch its children. With an empty hierarchy, level album and id 5, it is
        /// hierarchy:album album:5, and the node name cli_custombrowse_hierarchy:album album:5
        /// makes BeforeExpand send that text. A deeper level joins the hierarchy with a comma and
        /// carries the collected parameters, giving for example hierarchy:album,track with the
        /// parameters and track:9 after it. Labels are cut at 40 characters and followed by the
        /// type in brackets, then p or m for playable or mixable.
        /// </summary>
        private void AddCLICustomBrowse( string sHierarchy , string sParameters , string sLevel , string sItemID ,
            string sItemName , string sItemType , bool bPlayable , bool bMixable )
        {
            // Error rows use sLevel as their text, which is how the message strings reach the
            // tree.
            if ( sItemType == "error" )
            {
                TreeNode nodeRoot = m_CliCBRequestNode;
                if ( nodeRoot != null )
                {
                    LibraryTreeNode node = new LibraryTreeNode( sLevel , "empty" , null , 15 );
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , false } );
                }
            }
            else
            {
                TreeNode nodeRoot = m_CliCBRequestNode;
                if ( nodeRoot != null )
                {
                    int nID = -1;
                    try
                    {
                        nID = int.Parse( sItemID );
                    }
                    catch
                    {
                    }
                    string sLevelID = "";
                    string sDisplayName = sItemName;
                    if ( sDisplayName.Length > 40 )
                        sDisplayName = sDisplayName.Substring( 0 , 40 ) + "...";
                    sDisplayName = sDisplayName + "(" + sItemType + ")";
                    if ( bPlayable == true )
                        sDisplayName += " p";
                    if ( bMixable == true )
                        sDisplayName += " m";
                    string sNewHierachy;
                    // The first level starts the hierarchy, and deeper levels append to the
                    // hierarchy echoed back in the reply.
                    if ( sHierarchy == "" )
                        sNewHierachy = "hierarchy:" + sLevel;
                    else
                        sNewHierachy = "hierarchy:" + sHierarchy + "," + sLevel;
                    if ( string.IsNullOrEmpty( sParameters ) == false )
                        sNewHierachy += " " + sParameters;
                    sLevelID = sNewHierachy +" "+sLevel+":"+sItemID;
                    Library.CustomBrowse custombrowse = new Library.CustomBrowse( sItemName , nID , sLevelID );
                    LibraryTreeNode node = new LibraryTreeNode( sDisplayName , "cli_custombrowse_" + sLevelID , custombrowse , 23 );
                    if ( sItemID.StartsWith( "error" ))
                    {
                        node = new LibraryTreeNode( sDisplayName , "cli_custombrowse_" + sItemID , custombrowse , 15 );
                    }
                    if ( node != null )
                    {
                        // Track rows are leaves and do not expand the parent; every other type is
                        // expandable and expands the parent.
                        if ( sItemType == "track" )
                            treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , false } );
                        else
                            treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                    }
                }
            }
        }
        /// <summary>
        /// Parses a custom browse reply, with rows delimited by the level key. Unrecognised keys
        /// that arrive after hierarchy but before count are the request's shared parameters and are
        /// collected as space-led key:value pairs. Playable and mixable count as true unless their
        /// value is 0, so a missing value counts as true. A reply with neither a count nor any rows
        /// gets a row suggesting the plugin is not installed.
        /// </summary>
        public bool DecodeCustomBrowse( ref string sReply )
        {
            if ( m_CliCBRequestNode != null )
            {
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
                string sCount = "";
                string sHierarchy = "";
                string sParameters = "";
                string sLevelValue = "";
                string sItemID = "";
                string sName = "";
                string sType = "";
                string sPlayable = "";
                string sMixable = "";
                Regex regexSpaceSplit = new Regex( @" " );
                Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
                foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
                {
                    try
                    {
                        Match match = regex.Match( sItem );
                        if ( match.Success )
                        {
                            string key = match.Groups[ "key" ].Value.ToLower();
                            string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                            switch ( key )
                            {
                                case "itemcontext":
                                    break;
                                case "count":
                                    sCount = sValue;
                                    break;
                                case "hierarchy":
                                    sHierarchy = sValue;
                                    break;
                                case "level":
                                    // A new level value closes the previous row.
                                    if ( sLevelValue != "" )
                                    {
                                        AddCLICustomBrowse( sHierarchy , sParameters , sLevelValue , sItemID , sName , sType , sPlayable != "0" , sMixable != "0" );
                                    }
                                    sMixable = sPlayable = sType = sName = sItemID= "";
                                    sLevelValue = sValue;
                                    break;
                                case "itemid":
                                    sItemID = sValue;
                                    break;
                                case "itemname":
                                    sName = sValue;
                                    break;
                                case "itemtype":
                                    sType = sValue;
                                    break;
                                case "itemplayable":
                                    sPlayable = sValue;
                                    break;
                                case "itemmixable":
                                    sMixable = sValue;
                                    break;
                                default:
                                    // Once count has been seen, unknown keys are no longer treated
                                    // as parameters.
                                    if ( string.IsNullOrEmpty( sCount ) && string.IsNullOrEmpty( sHierarchy ) == false )
                                    {
                                        // load parameters - the common parameters such as artist etc
                                        sParameters += " " + key + ":" + sValue;
                                    }
                                    break;
                            }
                        }
                    }
                    catch ( System.Exception ex )
                    {
                        MooseOptions.AddToLog( "EXCEPTION: Decode musicfolder: " + ex.Message );
                    }
                }
                if ( sCount == "0" )
                {
                    // no matches found
                    AddCLICustomBrowse( sHierarchy , sParameters  , "no items found" , "error" , "" , "error" , false , false );
                }
                if ( sLevelValue != "" )
                {
                    AddCLICustomBrowse( sHierarchy , sParameters , sLevelValue , sItemID , sName , sType , sPlayable != "0" , sMixable != "0" );
                }
                // A reply with neither count nor any level is taken as the plugin not answering.
                if ( sCount == "" && sLevelValue == "" )
                {
                    // no data returned from a request - no error detail
                    AddCLICustomBrowse( sHierarchy , sParameters , "no reply from custombrowse plugin - is it installed ?" , "error" , "" , "error", false , false );
                }
                treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
                m_CliCBRequestNode = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a favourite row. In the newer mode it passes straight to AddCLINewFavourite.
        /// Otherwise it adds an expandable cli_favourite_&lt;id&gt; node with a numeric id under
        /// the pending favourites node, and expanding it shows the stored URL. Names are cut at 40
        /// characters.
        /// </summary>
        private void AddCLIFavourite( string sName , string sID , string sURL, string sHasItems, string sIsAudio )
        {
            if ( MooseForm.NewFavouritesSystem() )
            {
                AddCLINewFavourite( sName , sID , sURL , sHasItems , sIsAudio );
                return;
            }
            TreeNode nodeRoot = m_CliFavouritesRequestNode;
            if ( MooseForm.NewFavouritesSystem() && nodeRoot == null )
            {
                TreeNode[] nodes = treeView1.Nodes.Find( "cli_favourites" , true );
                if ( nodes.Length > 0 )
                {
                    nodeRoot = nodes[ 0 ];
                }
            }
            if ( nodeRoot != null )
            {
                int nID = -1;
                try
                {
                    nID = int.Parse( sID );
                }
                catch
                {
                }
                Library.Favourite favourites = new Library.Favourite( sName , nID , sURL );
                string sDisplayName = sName;
                if ( sDisplayName.Length > 40 )
                    sDisplayName = sDisplayName.Substring( 0 , 40 ) + "...";
                LibraryTreeNode node;
                node = new LibraryTreeNode( sDisplayName , "cli_favourite_" + sID , favourites , 24 );
                if ( sID.StartsWith( "error" ))
                {
                    node = new LibraryTreeNode( sDisplayName , "cli_favourite_" + sID , favourites , 15 );
                }
                if ( node != null )
                {
                    treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                }
            }
        }

        /// <summary>
        /// Rebuilds the favourites node and expands it again only if it was expanded before;
        /// DecodeFavourites calls this through Invoke when the server reports a change.
        /// </summary>
        public void RefreshFavourites()
        {
            RefreshFavourites( false );
        }

        /// <summary>
        /// Parses a favourites reply. In the newer mode only replies starting with favorites item
        /// are parsed; a favorites changed notice triggers a rebuild, and any other reply returns
        /// false. Rows are delimited by id and take their name from title or name.
        /// </summary>
        public bool DecodeFavourites( ref string sReply )
        {
            // Newer-mode list replies start with favorites item; anything else, including the
            // change notice, is not a list.
            if ( MooseForm.NewFavouritesSystem() && sReply.StartsWith( "favorites item" ) == false )
            {
                if ( sReply == "favorites changed" )
                {
                    treeView1.Invoke( new System.Windows.Forms.MethodInvoker( RefreshFavourites ) );
                }
                return false; // not handled
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.BeginUpdate ) );
            string sCount = "";
            string sID = "";
            string sName = "";
            string sURL = "";
            string sIsAudio = "";
            string sHasItems = "";
            Regex regexSpaceSplit = new Regex( @" " );
            Regex regex = new Regex( @"(?<key>.+)%3A(?<value>.+)" , RegexOptions.RightToLeft );
            foreach ( string sItem in regexSpaceSplit.Split( sReply ) )
            {
                try
                {
                    Match match = regex.Match( sItem );
                    if ( match.Success )
                    {
                        string key = match.Groups[ "key" ].Value.ToLower();
                        string sValue = MooseForm.stringDecode( match.Groups[ "value" ].Value );
                        switch ( key )
                        {
                            case "count":
                                sCount = sValue;
                                break;
                            case "id":
                                if ( sID != "" )
                                {
                                    AddCLIFavourite( sName , sID , sURL , sHasItems , sIsAudio );
                                }
                                sName = "";
                                sURL = "";
                                sID = sValue;
                                sIsAudio = "";
                                sHasItems = "";
                                break;
                            case "title":
                                sName = sValue;
                                break;
                            case "name":
                                sName = sValue;
                                break;
                            case "isaudio":
                                sIsAudio = sValue;
                                break;
                            case "hasitems":
                                sHasItems = sValue;
                                break;
                            case "url":
                                sURL = sValue;
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch ( System.Exception ex )
                {
                    MooseOptions.AddToLog( "EXCEPTION: Decode favourites: " + ex.Message );
                }
            }
            if ( sCount == "0" )
            {
                // no matches found
                AddCLIFavourite( "no "+GetFavouritesText(false)+" found" , "error" , "" , "" , "" );
            }
            if ( sID != "" )
            {
                AddCLIFavourite( sName , sID , sURL , sHasItems, sIsAudio );
            }
            treeView1.Invoke( new System.Windows.Forms.MethodInvoker( treeView1.EndUpdate ) );
            // In the older mode the field stays set after the reply, and the older-mode expansion
            // branch sets it again without checking.
            if ( MooseForm.NewFavouritesSystem() )
                m_CliFavouritesRequestNode = null;
            return true;
        }

        /// <summary>
        /// Favourites label in the spelling chosen by the US English option: capitalised for node
        /// labels, lower case inside messages.
        /// </summary>
        private string GetFavouritesText( bool bFirstCharUpper )
        {
            if ( bFirstCharUpper )
            {
                if ( MooseForm.Options.USEnglish )
                    return "Favorites";
                else
                    return "Favourites";
            }
            else
            {
                if ( MooseForm.Options.USEnglish )
                    return "favorites";
                else
                    return "favourites";
            }
        }
        /// <summary>
        /// Adds a newer-mode favourite using its dotted textual id. When m_bShowFavouriteIDs is set
        /// the label is prefixed with the id, as in 2.1 - Name, and it is cut at 50 characters.
        /// Rows with items become expandable folders. Rows without items become leaves whose text
        /// is the URL, or no subitems when there is none, with icon 18. Audio rows use the music
        /// icon and error rows the warning icon.
        /// </summary>
        private void AddCLINewFavourite( string sName , string sID , string sURL , string sHasItems , string sIsAudio )
        {
            TreeNode nodeRoot = m_CliFavouritesRequestNode;
            if ( nodeRoot != null )
            {
                Library.Favourite favourites = new Library.Favourite( sName , sID , sURL );
                string sExtendedName = sName;
                if ( m_bShowFavouriteIDs == true )
                {
                    sExtendedName = sID + " - " + sName;
                }
                if ( sExtendedName.Length > 50 )
                    sExtendedName = sExtendedName.Substring( 0 , 50 ) + "...";
                int nIcon = 24;
                if ( sIsAudio == "1" )
                    nIcon = iconMusic;
                LibraryTreeNode node = new LibraryTreeNode( sExtendedName , "cli_favourite_" + sID , favourites , nIcon );
                if ( sID.StartsWith( "error" ) )
                {
                    node = new LibraryTreeNode( sExtendedName , "cli_favourite_" + sID , favourites , 15 );
                }
                else if(sHasItems == "")
                {
					string sGetURL = sURL;
					if ( string.IsNullOrEmpty (sGetURL) )
						sGetURL = "no subitems";
					// Leaf favourites show their URL instead of their name.
					node = new LibraryTreeNode( sGetURL , "cli_favourite_" + sID , favourites , 18 );
				}
                if ( node != null )
                {
                    if ( sHasItems == "" )
                    {
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , false , true } );
                    }
                    else
                    {
                        treeView1.Invoke( new DelegateAddNodeToTree( AddNodeToTree ) , new object[] { nodeRoot , node , true , true } );
                    }
                }
            }
        }
        private void contextFavPlay_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Play );
        }

        private void contextFavAdd_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Add );
        }

        private void contextFavInsert_Click(object sender, EventArgs e)
        {
            DoContextMenu( QueueMode.Insert );
        }
        /// <summary>
        /// Older-mode favourites commands using the numeric id; the newer mode goes to
        /// DoNewFavContext. Move Up subtracts one and is skipped at id 0, Move Down adds one, and
        /// Delete also removes the node at once. Each of these then replaces the favourites node
        /// under its parent with a fresh one that reloads when expanded, so the selected node is
        /// expected to be a direct child of the favourites node.
        /// </summary>
        private void DoFavContext( string sCommand )
        {
            if ( QueueCLICommand == null )
                return ;
            if ( MooseForm.NewFavouritesSystem() )
            {
                DoNewFavContext( sCommand );
                return;
            }
            bool bDoRefresh = false;
            TreeNode node = treeView1.SelectedNode;
            if ( node != null )
            {
                LibraryTreeNode nodetree = (LibraryTreeNode) node;
                if ( nodetree.LibraryEntry != null )
                {
                    Library.Favourite favProp = (Library.Favourite) nodetree.LibraryEntry;
                    int nItemID = favProp.ID;
                    int nNewItemID = favProp.ID;
                    // When the selection is a direct child of favourites, rootNode is the
                    // favourites node and rootRootNode is the server node.
                    TreeNode rootNode = node.Parent;
                    TreeNode rootRootNode = rootNode.Parent;
                    switch ( sCommand )
                    {
                        case "MoveUp":
                            nNewItemID = nItemID - 1;
                            // Move Up at id 0 sends nothing and leaves the tree unchanged.
                            if ( nNewItemID >= 0 )
                            {
                                QueueCLICommand.Invoke( "favorites move " + nItemID + " " + nNewItemID , false );
                                bDoRefresh = true;
                            }
                            break;
                        case "MoveDown":
                            nNewItemID = nItemID + 1;
                            if ( nNewItemID > 0 )
                            {
                                QueueCLICommand.Invoke( "favorites move " + nItemID + " " + nNewItemID , false );
                                bDoRefresh = true;
                            }
                            break;
                        case "Delete":
                            QueueCLICommand.Invoke( "favorites delete " + nItemID , false );
                            // The node is removed locally at once; the rebuild below then reloads
                            // from the server.
                            node.Remove();
                            bDoRefresh = true;
                            break;
                        default:
                            break;
                    }

                    if ( bDoRefresh == true )
                    {
                        // The favourites node is replaced and the new one expanded, which queues a
                        // fresh list request through BeforeExpand.
                        rootNode.Remove();
                        LibraryTreeNode newRootNode = new LibraryTreeNode( GetFavouritesText( true ), "cli_favourites" , null , 24 );
                        m_nodeFavouritesRoot = newRootNode;
                        AddNodeToTree( rootRootNode , newRootNode , true , true );
                        newRootNode.Expand();
                        // deselect the selected node 
                        treeView1.SelectedNode = null;
                    }
                }
            }
        }
        /// <summary>
        /// Applies a newer-mode command to the current selection.
        /// </summary>
        private void DoNewFavContext( string sCommand )
        {
            DoNewFavContext( sCommand , treeView1.SelectedNode , "" );
        }
        /// <summary>
        /// Newer-mode favourites commands using the dotted textual id, split after its last dot:
        /// 2.3 gives prefix 2. and index 3. Move Up then targets 2.2, Move Down targets 2.4, and an
        /// index of 0 stays 0 on Move Up. Rename sends the new title encoded by
        /// MooseForm.EncodeAsUtf8String. Every command ends by rebuilding the favourites node in
        /// the expanded state.
        /// </summary>
        private void DoNewFavContext( string sCommand , TreeNode nodeSelected , string sNewName )
        {
            if ( QueueCLICommand == null )
                return ;
            bool bDoRefresh = false;
            if ( nodeSelected != null )
            {
                LibraryTreeNode nodetree = (LibraryTreeNode) nodeSelected;
                if ( nodetree.LibraryEntry != null )
                {
                    Library.Favourite favProp = (Library.Favourite) nodetree.LibraryEntry;
                    string sItemID = favProp.TextualID;
                    // For an id without a dot the prefix stays empty and the whole id is the
                    // index; for example, 4 moves to 3 or to 5.
                    int n = favProp.TextualID.LastIndexOf( '.' );
                    string sBeginID = "";
                    string sEndID = favProp.TextualID;
                    if ( n != -1 )
                    {
                        n++;
                        sBeginID = favProp.TextualID.Substring( 0 , n );
                        sEndID = favProp.TextualID.Substring( n , favProp.TextualID.Length - n );
                    }
                    switch ( sCommand )
                    {
                        case "MoveUp":
                            int nID = int.Parse( sEndID );
                            if ( nID > 0 )
                                nID--;
                            string sNewID = sBeginID + nID.ToString();
                            QueueCLICommand.Invoke( "favorites move from_id:" + sItemID + " to_id:" + sNewID , false );
                            bDoRefresh = true;
                            break;
                        case "MoveDown":
                            int nDID = int.Parse( sEndID );
                            nDID++;
                            string sDNewID = sBeginID + nDID.ToString();
                            QueueCLICommand.Invoke( "favorites move from_id:" + sItemID + " to_id:" + sDNewID , false );
                            bDoRefresh = true;
                            break;
                        case "Delete":
                            QueueCLICommand.Invoke( "favorites delete item_id:" + sItemID , false );
                            nodeSelected.Remove();
                            bDoRefresh = true;
                            break;
                        case "Rename":
                            QueueCLICommand.Invoke( "favorites rename item_id:" + sItemID + " title:" + MooseForm.EncodeAsUtf8String( sNewName ) , false );
                            bDoRefresh = true;
                            break;
                        case "CreateNode":
                            // A favourite with a URL is an item, so the new level is placed at its
                            // position. One without a URL is a folder, so the new level goes first
                            // inside it.
                            if ( string.IsNullOrEmpty( favProp.URL ) == false )
                            {
                                QueueCLICommand.Invoke( "favorites addlevel item_id:" + sItemID + " title:new" , false );
                            }
                            else
                            {
                                QueueCLICommand.Invoke( "favorites addlevel item_id:" + sItemID + ".0 title:new" , false );
                            }
                            bDoRefresh = true;
                            break;
                        case "Refresh":
                            bDoRefresh = true;
                            break;
                        default:
                            break;
                    }

                    if ( bDoRefresh == true )
                    {
                        RefreshFavourites( true );
                    }
                }
            }
        }

        /// <summary>
        /// When true, favourite labels start with the id and a dash. The rename code strips that
        /// prefix before editing and restores it when the edit is abandoned.
        /// </summary>
        private bool m_bShowFavouriteIDs;
        /// <summary>
        /// Replaces m_nodeFavouritesRoot with a new placeholder node in the same parent. Expanding
        /// the new node runs BeforeExpand, which queues a fresh favourites request. It does nothing
        /// before the server branch has been expanded.
        /// </summary>
        private void RefreshFavourites( bool bForceExpand )
        {
            if ( m_nodeFavouritesRoot != null )
            {
                // The expansion state is captured before removal so the rebuilt node can match it.
                bool bFavouritesIsExpanded = m_nodeFavouritesRoot.IsExpanded;
                TreeNode nodeParent = m_nodeFavouritesRoot.Parent;
                m_nodeFavouritesRoot.Remove();
                m_nodeFavouritesRoot = new LibraryTreeNode( GetFavouritesText( true ) , "cli_favourites" , null , 24 );
                // AddNodeToTree gives the new node a placeholder and expands the parent.
                AddNodeToTree( nodeParent , m_nodeFavouritesRoot , true , true );
                if ( bForceExpand || bFavouritesIsExpanded )
                    m_nodeFavouritesRoot.Expand();
                // deselect the selected node 
                treeView1.SelectedNode = null;
            }
        }
        /// <summary>
        /// The current favourites category node. Every rebuild replaces it, so other code must not
        /// keep references to an earlier one.
        /// </summary>
        LibraryTreeNode m_nodeFavouritesRoot = null;
        private void contextFavMoveUp_Click(object sender, EventArgs e)
        {
            DoFavContext( "MoveUp" );
        }

        private void contextFavMoveDown_Click(object sender, EventArgs e)
        {
            DoFavContext( "MoveDown" );
        }

        private void contextFavDelete_Click(object sender, EventArgs e)
        {
            DoFavContext( "Delete" );
        }

        /// <summary>
        /// Dragging starts only for nodes that have an entry; the entry itself is the drag data,
        /// offered for copy or move.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            LibraryTreeNode node = (LibraryTreeNode) e.Item;
            if ( node != null )
            {
                if ( node.LibraryEntry != null )
                {
                    // Set the drag node and initiate the DragDrop
                    DoDragDrop( node.LibraryEntry , DragDropEffects.Copy | DragDropEffects.Move  );
                }
            }
        }

        /// <summary>
        /// Rebuilds the Move Into submenu each time it opens. It adds a Top Level item with an
        /// empty Name, then one item for each top-level favourite that has no URL, that is each
        /// folder, named by its textual id. MoveIntoItemClick reads the target from the item Name.
        /// </summary>
        private void moveIntoToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            if ( m_nodeFavouritesRoot == null )
                return;
            ToolStripMenuItem item = (ToolStripMenuItem) sender;
            item.DropDownItems.Clear();
            ToolStripMenuItem menuItem;

            menuItem = new ToolStripMenuItem();
            menuItem.Name = "";
            menuItem.Text = "Top Level";
            menuItem.Click += new EventHandler( this.MoveIntoItemClick );
            item.DropDownItems.Add( menuItem );

            foreach ( LibraryTreeNode node in m_nodeFavouritesRoot.Nodes )
            {
                Library.Favourite fav = (Library.Favourite) node.LibraryEntry;
                // Only folders, which have no URL, are offered as targets.
                if ( string.IsNullOrEmpty( fav.URL ) )
                {
                    menuItem = new ToolStripMenuItem();
                    menuItem.Name = fav.TextualID;
                    menuItem.Text = node.Text;
                    menuItem.Click += new EventHandler( this.MoveIntoItemClick );
                    item.DropDownItems.Add( menuItem );
                }
            }
        }

        /// <summary>
        /// Moves the selected favourite into the first slot of the chosen target: Top Level becomes
        /// 0, and a folder 2 becomes 2.0. Choosing the item itself sends nothing; otherwise the
        /// move is followed by a rebuild.
        /// </summary>
        private void MoveIntoItemClick(object sender, EventArgs e)
        {
            LibraryTreeNode node = (LibraryTreeNode) this.treeView1.SelectedNode;
            Library.Favourite fav = (Library.Favourite) node.LibraryEntry;
            ToolStripMenuItem item = (ToolStripMenuItem) sender;
            string sNewLocation = item.Name;
            if ( fav.TextualID != sNewLocation )
            {
                if ( sNewLocation == "" )
                    sNewLocation = "0";
                else
                    sNewLocation += ".0";
                QueueCLICommand.Invoke( "favorites move from_id:" + fav.TextualID + " to_id:" + sNewLocation , false );
                // refresh
                DoNewFavContext( "Refresh" );
            }
        }

        /// <summary>
        /// Set just before the timer calls BeginEdit, so BeforeLabelEdit can tell a requested
        /// rename from any other edit attempt.
        /// </summary>
        bool m_bTimerEdit;
        /// <summary>
        /// Rename does not begin editing here; the timer tick does, after this menu click has
        /// finished.
        /// </summary>
        private void contextFavRename_Click(object sender, EventArgs e)
        {
            timerLabelEdit.Start();
        }

        private void contextFavCreateNode_Click(object sender, EventArgs e)
        {
            DoFavContext( "CreateNode" );
        }

        /// <summary>
        /// Stops the timer so each start gives one tick. It strips an id prefix such as 2.1 - from
        /// the label so that only the title is edited, then begins the edit with the flag set.
        /// </summary>
        private void timerLabelEdit_Tick(object sender, EventArgs e)
        {
            timerLabelEdit.Stop();
            if ( treeView1.SelectedNode != null )
            {
                // The prefix is removed from the node text itself, so AfterLabelEdit must put it
                // back if the edit is abandoned.
                if ( this.m_bShowFavouriteIDs == true )
                {
                    // hide the ids in the title prior to edit
                    if ( treeView1.SelectedNode.Text.Contains( " - " ) )
                        treeView1.SelectedNode.Text = treeView1.SelectedNode.Text.Substring( treeView1.SelectedNode.Text.IndexOf( " - " ) + 3 );
                }

                m_bTimerEdit = true;
                treeView1.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// Gate for label edits, which the tree allows in general. An edit not started by the timer
        /// is cancelled; for a newer-mode favourite at level 2 or deeper under the server, the
        /// timer is then started so the edit comes back through the tick. A timer-started edit
        /// clears the flag and is allowed only for such favourites.
        /// </summary>
        private void treeView1_BeforeLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if ( m_bTimerEdit == false )
            {
                e.CancelEdit = true;
                // if its added to a timer, cannot cancel here - so menu press is a timer, but timer tick is edit
                TreeNode nodeRoot;
                TreeNode nodeTrunk;
                bool bFoundRoot = FindRootAndTrunk( e.Node , out nodeRoot , out nodeTrunk );
                // The first, unflagged attempt is cancelled in every case; for a newer-mode
                // favourite the timer then starts a second, flagged attempt.
                if ( bFoundRoot == true && nodeRoot.Name.ToLower() == "server_root" && e.Node.Level >= 2 )
                {
                    if ( nodeTrunk.Name.ToLower() == "cli_favourites" )
                    {
                        if ( MooseForm.NewFavouritesSystem() )
                        {
                            timerLabelEdit.Start();
                        }
                    }
                }
            }
            else
            {
                m_bTimerEdit = false;
                TreeNode nodeRoot;
                TreeNode nodeTrunk;
                bool bFoundRoot = FindRootAndTrunk( e.Node , out nodeRoot , out nodeTrunk );
                if ( bFoundRoot == true && nodeRoot.Name.ToLower() == "server_root" && e.Node.Level >= 2 )
                {
                    if ( nodeTrunk.Name.ToLower() == "cli_favourites" )
                    {
                        if ( MooseForm.NewFavouritesSystem() )
                        {
                            return;
                        }
                    }
                }
                // Flagged edits on any other node are still refused.
                e.CancelEdit = true;
            }
        }

        /// <summary>
        /// A non-blank label is sent as a rename and the local edit is cancelled, since the rebuild
        /// will show the server's title. A blank or abandoned edit, where Label is null because the
        /// user cancelled, is cancelled too. When ids are shown, the prefix removed by the tick is
        /// put back from the selected node's entry.
        /// </summary>
        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            // Whitespace-only labels are treated as an abandoned edit.
            if ( e.Label != null && e.Label.Trim().Length > 0 )
            {
                e.CancelEdit = true;
                if ( e.Label != null )
                {
                    DoNewFavContext( "Rename" , e.Node , e.Label );
                }
            }
            else
            {
                try
                {
                    e.CancelEdit = true;
                    if ( m_bShowFavouriteIDs )
                    {
                        LibraryTreeNode nodetree = (LibraryTreeNode) this.treeView1.SelectedNode;
                        Library.Favourite favProp = (Library.Favourite) nodetree.LibraryEntry;
                        e.Node.Text = favProp.TextualID + " - " + e.Node.Text;
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Party mode changes double-click behaviour and can hide context menus, depending on the
        /// options.
        /// </summary>
        bool m_bPartyMode = false;
        public bool PartyMode
        {
            get
            {
                return m_bPartyMode;
            }
            set
            {
                if ( m_bPartyMode != value )
                {
                    m_bPartyMode = value;
                }
            }
        }
        bool m_bTouchScreenMode;
        /// <summary>
        /// Switches between touch and normal sizing: 25 or 20 pixel rows, 16 or 8.25 point fonts
        /// for the tree, the four strips and the menu button, and a button 50 or 24 pixels high
        /// labelled Menu or Context Menu. Each old font is disposed before its replacement is
        /// assigned, and failures are logged. Setting the current value again does nothing.
        /// </summary>
        public bool TouchScreenMode
        {
            get
            {
                return m_bTouchScreenMode;
            }
            set
            {
                if ( m_bTouchScreenMode != value )
                {
                    m_bTouchScreenMode = value;
                    if ( value == true )
                    {
                        treeView1.ItemHeight = 25;
                        try
                        {
                            treeView1.Font.Dispose();
                            treeView1.Font = new Font( "Microsoft Sans Serif" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                        }
                        catch 
                        {
                            MooseOptions.AddToLog( "EXCEPTION: treeView1 font change" );
                        }
                        try
                        {
                            contextMenu.Font.Dispose();
                            contextMenu.Font = new Font( "Tahoma" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextMenuRSS.Font.Dispose();
                            contextMenuRSS.Font = new Font( "Tahoma" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextFavourites.Font.Dispose();
                            contextFavourites.Font = new Font( "Tahoma" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextFavourites2.Font.Dispose();
                            contextFavourites2.Font = new Font( "Tahoma" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            buttonMenu.Font.Dispose();
                            buttonMenu.Font = new Font( "Tahoma" , 16f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                        }
                        catch
                        {
                            MooseOptions.AddToLog( "EXCEPTION: menu font change" );
                        }
                        buttonMenu.Size = new System.Drawing.Size(100, 50);
                        buttonMenu.Text = "Menu";
                    }
                    else
                    {
                        treeView1.ItemHeight = 20;
                        try
                        {
                            treeView1.Font.Dispose();
                            treeView1.Font = new Font( "Microsoft Sans Serif" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                        }
                        catch
                        {
                            MooseOptions.AddToLog( "EXCEPTION: treeView1 font change" );
                        }
                        try
                        {
                            contextMenu.Font.Dispose();
                            contextMenu.Font = new Font( "Tahoma" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextMenuRSS.Font.Dispose();
                            contextMenuRSS.Font = new Font( "Tahoma" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextFavourites.Font.Dispose();
                            contextFavourites.Font = new Font( "Tahoma" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                            
                            contextFavourites2.Font.Dispose();
                            contextFavourites2.Font = new Font( "Tahoma" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
 
                            buttonMenu.Font.Dispose();
                            buttonMenu.Font = new Font( "Tahoma" , 8.25f , FontStyle.Regular , GraphicsUnit.Point , ( (byte) ( 0 ) ) );
                        }
                        catch
                        {
                            MooseOptions.AddToLog( "EXCEPTION: contextMenu font change" );
                        }
                        buttonMenu.Size = new System.Drawing.Size(100, 24);
                        buttonMenu.Text = "Context Menu";
                    }
                }
            }
        }

        /// <summary>
        /// Shows the strip chosen by treeView1_AfterSelect just below the button, then returns
        /// focus to the tree. In party mode the option can suppress it, and exceptions are
        /// swallowed.
        /// </summary>
        private void buttonMenu_Click(object sender, EventArgs e)
        {
            try
            {
                if ( PartyMode == true && MooseForm.Options.PartyShowContextMenus == false )
                    return;
                if ( buttonMenu.ContextMenuStrip != null )
                {
                    // The strip is placed at x 0 and at y equal to the button height, that is
                    // directly under the button.
                    buttonMenu.ContextMenuStrip.Show( buttonMenu , 0 , buttonMenu.Height );
                }
                treeView1.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enables the mix item only for servers reporting 7.1 or later. It also requires a node
        /// with an entry that is either a local album, song or artist, or sits under the Tracks,
        /// Albums, Artists or Genres categories. Any exception is logged and disables the item.
        /// </summary>
        private bool contextMIPEnabled()
        {
            try
            {
                if ( ServerInfo == null )
                    return false;
                if ( ServerInfo.VersionSevenPointOneOrGreater() == false )
                    return false;

                TreeNode node = treeView1.SelectedNode;
                if ( node != null )
                {
                    if ( node.Name == "album" || node.Name == "song" || node.Name == "artist" )
                    {
                        LibraryTreeNode treeNode = (LibraryTreeNode) node;
                        if ( treeNode.LibraryEntry != null )
                        {
                            return true;
                        }
                    }
                    else
                    {
                        TreeNode nodeRoot;
                        TreeNode nodeTrunk;
                        bool bFoundRoot = FindRootAndTrunk( node , out nodeRoot , out nodeTrunk );
                        if ( bFoundRoot )
                        {
                            if ( nodeTrunk != null )
                            {
                                if ( nodeTrunk.Name == "cli_tracks"
                                || nodeTrunk.Name == "cli_albums"
                                || nodeTrunk.Name == "cli_artists"
                                || nodeTrunk.Name == "cli_genres"
                                )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    if ( treenode.LibraryEntry != null )
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch ( System.Exception ex )
            {
                MooseOptions.AddToLog( "EXCEPTION: contextMIPEnabled " + ex.Message );
            }

            return false;
        }

        /// <summary>
        /// Builds an id filter from the selected node's entry according to its kind, for example
        /// album_id:12 for an album with id 12, and queues the mix command with it. Local nodes are
        /// considered only while PlayLibraryItem has a subscriber, and cast or other errors are
        /// logged.
        /// </summary>
        private void contextCreateMIPPlaylist_Click( object sender , EventArgs e )
        {
            try
            {
                if ( QueueCLICommand == null )
                    return;
                string sCommand = "";

                TreeNode node = treeView1.SelectedNode;
                if ( node != null )
                {
                    if ( node.Name == "album" || node.Name == "song" || node.Name == "artist" )
                    {
                        if ( PlayLibraryItem != null )
                        {
                            LibraryTreeNode treeNode = (LibraryTreeNode) node;
                            if ( node.Name == "song" )
                            {
                                Library.Song song = (Library.Song) treeNode.LibraryEntry;
                                sCommand = "song_id:" + song.ID;
                            }
                            if ( node.Name == "album" )
                            {
                                Library.Album album = (Library.Album) treeNode.LibraryEntry;
                                sCommand = "album_id:" + album.ID;
                            }
                            if ( node.Name == "artist" )
                            {
                                Library.Artist artist = (Library.Artist) treeNode.LibraryEntry;
                                sCommand = "artist_id:" + artist.ID;
                            }
                        }
                    }
                    else
                    {
                        TreeNode nodeRoot;
                        TreeNode nodeTrunk;
                        bool bFoundRoot = FindRootAndTrunk( node , out nodeRoot , out nodeTrunk );
                        if ( bFoundRoot )
                        {
                            if ( nodeTrunk != null )
                            {
                                if ( nodeTrunk.Name == "cli_tracks" )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    Library.Song song = (Library.Song) treenode.LibraryEntry;
                                    sCommand = "song_id:" + song.ID;
                                }
                                if ( nodeTrunk.Name == "cli_albums" )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    Library.Album album = (Library.Album) treenode.LibraryEntry;
                                    sCommand = "album_id:" + album.ID;
                                }
                                if ( nodeTrunk.Name == "cli_artists" )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    Library.Artist artist = (Library.Artist) treenode.LibraryEntry;
                                    sCommand = "artist_id:" + artist.ID;
                                }
                                if ( nodeTrunk.Name == "cli_genres" )
                                {
                                    LibraryTreeNode treenode = (LibraryTreeNode) node;
                                    Library.Genre genre = (Library.Genre) treenode.LibraryEntry;
                                    sCommand = "genre_id:" + genre.ID;
                                }
                            }
                        }
                    }
                }
                // Nothing is sent when no filter was built, for example for a category node.
                if ( string.IsNullOrEmpty( sCommand ) == false )
                {
                    QueueCLICommand.Invoke( "musicip mix " + sCommand + " tags:gald" , true );
                }
            }
            catch ( System.Exception ex )
            {
                MooseOptions.AddToLog( "EXCEPTION: contextCreateMIPPlaylist_Click " + ex.Message );
            }
        }
        /// <summary>
        /// Applies the playlist colour options to the tree and the background colour option to the
        /// control. It is hooked to a static options event, so the IsDisposed check keeps a
        /// disposed control from being touched; exceptions are swallowed.
        /// </summary>
        private void OptionsChangedGUI()
        {
            try
            {
                if ( this.IsDisposed == false )
                {
                    this.treeView1.BackColor = MooseForm.Options.ColourPLBack1;
                    this.treeView1.ForeColor = MooseForm.Options.ColourPLFore;
                    this.treeView1.LineColor = MooseForm.Options.ColourPLFore;
                    BackColor = MooseForm.Options.BackgroundColour;
                    treeView1.Invalidate();
                    Invalidate();
                }
            }
            catch
            {
            }
        }
    }
}

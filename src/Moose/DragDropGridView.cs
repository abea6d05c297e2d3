/*
 * Implements a playlist grid that supports selection-preserving mouse handling, row reordering by
 * drag and drop, drops of library items and Explorer files, and a right-click column chooser. A
 * left press on a row snapshots the selection and a drag box; OnMouseMove starts DoDragDrop with a
 * DragItemData once the pointer leaves that box. OnDragOver validates the data and paints an
 * insertion line. OnDragDrop turns the drop into QueueMode requests, AddDroppedItem calls or
 * "playlist move" commands sent through FireEvent, followed by "refresh playlist". m_previousItem
 * links OnDragOver to OnDragLeave, OnLostFocus and OnDragDrop, which clear it so the next
 * drag-over repaints.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
using static Moose.Library;


namespace Moose
{
    /// <summary>
    /// Grid that adds drag-and-drop reordering and a column chooser to ColouredGridView; it changes
    /// the playlist only by raising events for the owning form.
    /// </summary>
    public class DragDropGridView : ColouredGridView
    {
        // Create a simple class to hold information in the DataObject.
        // We're going to pass this class to the target to provide
        // information including the source gridview and a collection
        // containing the selected rows.
        private class DragItemData
        {
            /// <summary>
            /// Grid that began the drag; OnDragDrop removes that grid's selected rows after
            /// handling the drop.
            /// </summary>
            private DragDropGridView m_gridView;
            private System.Collections.ArrayList m_dragRows;

            // Properties for read-only access.
            public DragDropGridView GridView
            {
                get
                {
                    return this.m_gridView;
                }
            }

            /// <summary>
            /// Holds clones of the selected rows made by GetDataForDragDrop; OnDragDrop reads each
            /// clone's Tag as a PlaylistItem to find its playlist index.
            /// </summary>
            public System.Collections.ArrayList DragRows
            {
                get
                {
                    return this.m_dragRows;
                }
            }

            // The main constructor for the helper class.
            public DragItemData(DragDropGridView gridView)
            {
                // Starts with an empty row list, so a drag that had no selected rows has a Count
                // of 0 and OnDragDrop ignores it.
                m_gridView = gridView;
                m_dragRows = new System.Collections.ArrayList();
            }
        }

        //Declare a delegate type for the event to process call queue 
        public event DelegatePlayDroppedItem PlayDroppedItem;

        //Declare a delegate type for the event to adding the call queue 
        public event DelegateAddDroppedItem AddDroppedItem;

        /// <summary>
        /// When set, it is called through BeginInvoke with the first path of an Explorer file drop.
        /// </summary>
        public NowPlayingForm.DelegateOpenFile DoOpenFile = null;
        //Declare firevent delegate, this is an event that the form wants to be notified of
        public event NowPlayingEventHandler FireEvent;

        //Declare an event for column changes
        public event DelegateColumnHeadersChanged ColumnHeadersChanged;

        // lets derived grids send a command to the form
        protected void FirePlayerEvent(string sCommand)
        {
            // The null check lets derived grids send commands when no form has subscribed.
            if (FireEvent != null)
                FireEvent(this, new PlayerEventArgs(sCommand));
        }
       

        /// <summary>
        /// Area of SystemInformation.DragSize centred on the last left press over a row; the
        /// pointer must leave it before a drag starts, and Rectangle.Empty means no drag is
        /// possible.
        /// </summary>
        private System.Drawing.Rectangle dragBoxFromMouseDown;

        /// <summary>
        /// Row hit by the last mouse press, or -1 when the press was not on a row.
        /// </summary>
        private int rowIndexFromMouseDown;

        /// <summary>
        /// Location of the press that may start a drag; reset to (0,0) when no drag is pending.
        /// </summary>
        private System.Drawing.Point m_PossibleDragStart = new System.Drawing.Point(0,0);

        /// <summary>
        /// Set by OnMouseDown when the press lands on a row, and cleared when a drag starts or on
        /// the next press.
        /// </summary>
        private bool m_bPossibleDrag = false;

        /// <summary>
        /// Row indexes that were selected before the base class handled the press; key and value
        /// are the same, so the list acts as a sorted set. OnCellMouseUp uses it to tell a
        /// Ctrl-click on a row that was already selected.
        /// </summary>
        private SortedList<int, int> m_SelectedRowsBeforeMouseDown = new SortedList<int, int>();
        /// <summary>
        /// Row indexes selected right after the press; OnMouseMove reselects them before dragging.
        /// It is null when the press missed every row.
        /// </summary>
        private SortedList<int, int> m_SelectedRowsAfterMouseDown;

        /// <summary>
        /// When false, drops are passed to PlayDroppedItem or the base class and rows are never
        /// reordered.
        /// </summary>
        private bool m_allowReorder = true;
        private Color m_lineColor = Color.Red;

        /// <summary>
        /// Row that the insertion line was last drawn over; a change of row triggers Invalidate so
        /// the old line is erased.
        /// </summary>
        private DataGridViewRow m_previousItem;


        [Category("Behavior")]
        public bool AllowReorder
        {
            get { return m_allowReorder; }
            set { m_allowReorder = value; }
        }

        [Category("Appearance")]
        public Color LineColor
        {
            get { return m_lineColor; }
            set { m_lineColor = value; }
        }

        /// <summary>
        /// Index of the first row met while enumerating SelectedRows when the drag began. This
        /// follows the enumeration order, which need not be the lowest index; -1 means no rows.
        /// </summary>
        public int m_nFirstDraggedItemIndex = -1; // keeps track of where mouse drag started

        /// <summary>
        /// Euclidean distance between two points, for example (0,0) and (3,4) gives 5.
        /// </summary>
        private double Distance(System.Drawing.Point p1, System.Drawing.Point p2)
        {
            int a = Math.Abs(p1.X - p2.X);
            int b = Math.Abs(p1.Y - p2.Y);
            return Math.Sqrt(a * a + b * b);
        }

        /// <summary>
        /// Sets the same defaults as the field initializers: reordering allowed and a red insertion
        /// line.
        /// </summary>
        public DragDropGridView()
        {
            m_allowReorder = true;
            m_lineColor = System.Drawing.Color.Red;
        }

        /// <summary>
        /// Leaves a multi-row selection intact when the press lands on a cell that is already
        /// selected, so the selection can still be dragged. A right-click selects the row under the
        /// pointer.
        /// </summary>
        protected override void OnCellMouseDown(System.Windows.Forms.DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex >= 0)
            {
                // Returning early skips the base handler, which would otherwise reduce the
                // selection to this one cell or row.
                if (Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                    return;
                
                try
                {
                  
                    // A right-click clears the other rows unless Ctrl alone is held, then selects
                    // the clicked row so a context action works on it. Any exception in this block
                    // is ignored.
                    if (e.Button == System.Windows.Forms.MouseButtons.Right)
                    {
                        if (System.Windows.Forms.Control.ModifierKeys != System.Windows.Forms.Keys.Control)
                            ClearSelection();

                        Rows[e.RowIndex].Selected = true;
                    }
                    
                }
                catch
                {
                }
            }
            base.OnCellMouseDown(e);
        }

        /// <summary>
        /// Completes Ctrl-click toggling. Because OnCellMouseDown skips the base handler for a cell
        /// that is already selected, the deselect happens here, on release.
        /// </summary>
        protected override void OnCellMouseUp(DataGridViewCellMouseEventArgs e)
        {
           

            // remove item from selection
            if (e.RowIndex >= 0)
            {
                if (Rows[e.RowIndex].Cells[e.ColumnIndex].Selected)
                {
                    // Only Ctrl with no other modifier counts; a row that was in the selection
                    // before the press is taken out of it.
                    if (Control.ModifierKeys == Keys.Control)
                    {
                        // if this row was selected before click, unselect it now
                        bool bWasSelected = false;
                        foreach (int rowIndex in m_SelectedRowsBeforeMouseDown.Values)
                        {
                            if (e.RowIndex == rowIndex)
                                bWasSelected = true;
                        }

                        if (bWasSelected)
                            Rows[e.RowIndex].Cells[e.ColumnIndex].Selected = false;
                    }
                }
            }
            base.OnCellMouseUp(e);
        }

        /// <summary>
        /// Starts a move drag once the left button has carried the pointer outside
        /// dragBoxFromMouseDown.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!AllowReorder)
            {
                base.OnMouseMove(e);
                return;
            }
            // All four conditions are required: a press on a row, the left button still down, a
            // drag box set, and the pointer outside the box. Small jitter during a click therefore
            // never starts a drag.
            if (m_bPossibleDrag && (e.Button & MouseButtons.Left) == MouseButtons.Left
                && this.dragBoxFromMouseDown != Rectangle.Empty && !this.dragBoxFromMouseDown.Contains(e.X, e.Y))
            {
                    // The base class may have changed the selection while the mouse moved, so the
                    // rows saved at press time are selected again before they are packaged.
                    foreach (int rowIndex in m_SelectedRowsAfterMouseDown.Values)
                    {
                        this.Rows[rowIndex].Selected = true;
                    }
                
                // DoDragDrop blocks until the drop completes or is cancelled; only after that are
                // the pending-drag flags cleared.
                DoDragDrop( this.GetDataForDragDrop(), DragDropEffects.Move);
                m_bPossibleDrag = false;
                m_PossibleDragStart = new Point(0,0);
            }
            else
            {
                base.OnMouseMove(e);
            }
        }

        /// <summary>
        /// Builds the column-chooser menu in on-screen column order. Each item is checked when its
        /// column is visible, and its Tag holds the column Name for FieldChooserMenuItemClick.
        /// </summary>
        protected ContextMenu BuildHeaderMenu()
        {
            ContextMenu menu = new ContextMenu();
            System.Windows.Forms.MenuItem menuItem = null;

            System.Collections.Generic.SortedList<int, System.Windows.Forms.DataGridViewColumn> columns = new System.Collections.Generic.SortedList<int, System.Windows.Forms.DataGridViewColumn>();
    
            foreach (DataGridViewColumn column in Columns)
            {
                // DataGridView keeps DisplayIndex unique across columns, so the key works as the
                // sort position; a repeated key would make Add throw.
                columns.Add(column.DisplayIndex, column);
            }


            foreach (DataGridViewColumn column in columns.Values)
            {
                // Columns with empty header text get no menu entry, so they cannot be shown or
                // hidden from this menu.
                if (!string.IsNullOrEmpty(column.HeaderText))
                {
                    menuItem = new MenuItem();
                    menuItem.Text = column.HeaderText;

                    // make sure the menu item doesn't have a sort key in it
                    if (menuItem.Text.Contains("("))
                    {
                        // Header text is cut at the first "(" and trimmed, so "Title (asc)" shows
                        // as "Title".
                        menuItem.Text = menuItem.Text.Substring(0, menuItem.Text.IndexOf('('));
                        menuItem.Text = menuItem.Text.Trim();
                    }

                    // The column is found again by Name because the displayed text may have been
                    // shortened.
                    menuItem.Tag = column.Name;
                    menuItem.Checked = column.Visible;
                    menuItem.Click += new System.EventHandler(FieldChooserMenuItemClick);
                    menu.MenuItems.Add(menuItem);
                }
            }

            return menu;
        }

        /// <summary>
        /// Serialises column visibility in display order as "Name=1" or "Name=0" pairs joined by
        /// commas. For example, a visible Title before a hidden Album gives "Title=1,Album=0". A
        /// grid with no columns gives an empty string.
        /// </summary>
        public string GetColumnStates()
        {
            string states = "";

            System.Collections.Generic.SortedList<int, System.Windows.Forms.DataGridViewColumn> columns = new System.Collections.Generic.SortedList<int, System.Windows.Forms.DataGridViewColumn>();

            foreach (DataGridViewColumn column in Columns)
            {
                columns.Add(column.DisplayIndex, column);
            }

            foreach (DataGridViewColumn column in columns.Values)
            {
                string state = "";

                // states is empty only before the first column is added, because every entry
                // contributes at least "Name=", so no leading comma is written.
                if (!String.IsNullOrEmpty(states))
                {
                    // add a comma if this not the first one
                    state = ",";
                }

                state = state + column.Name + "=";

                // Visible columns are written as 1 and hidden ones as 0; no other values appear.
                if (column.Visible)
                {
                    state = state + "1";
                }
                else
                {
                    state = state + "0";
                }

                states = states + state;
            }

            return states;
        }

        /// <summary>
        /// Toggles the visibility of the column named in the clicked item's Tag, then reports the
        /// change so listeners can save the layout.
        /// </summary>
        private void FieldChooserMenuItemClick(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MenuItem menuItem = (System.Windows.Forms.MenuItem)sender;
            MooseOptions.AddToLog("FieldChooserMenuItemClick: " + menuItem.Name + " ( " + menuItem.Text + ")");

            foreach (DataGridViewColumn column in Columns)
            {
                if (column.Name == (string)menuItem.Tag)
                {
                    // The check mark is flipped first and then copied to Visible, so the menu and
                    // the column stay in step.
                    menuItem.Checked = !menuItem.Checked;
                    column.Visible = menuItem.Checked;
                }
            }

            // Raised even when no column matched the Tag.
            if (ColumnHeadersChanged != null)
            {
                ColumnHeadersChanged();
            }
        }

        private bool m_bAllowFieldChooser = false;

        /// <summary>
        /// When true, a right-click on a column header opens the menu from BuildHeaderMenu.
        /// </summary>
        [Category("Advanced Data Grid View Properties"), Description("Allow Users to select from the available Columns")]
        [DefaultValue(false)]
        public virtual bool AllowFieldChooser
        {
            get
            {
                return m_bAllowFieldChooser;
            }
            set
            {
                m_bAllowFieldChooser = value;
            }
        }



        /// <summary>
        /// Records the selection before and after the base press handling, clears the selection on
        /// clicks in empty space, opens the column chooser, and prepares a possible drag.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {

            // Any drag still pending from an earlier press is cancelled before this press is
            // evaluated.
            m_bPossibleDrag = false;
            m_PossibleDragStart = new Point(0, 0);

            // save off selected rows
            m_SelectedRowsBeforeMouseDown.Clear();
 
            // Taken before base.OnMouseDown so it reflects the selection the user saw before
            // clicking; OnCellMouseUp compares against it.
            foreach(DataGridViewRow row in this.SelectedRows)
            {
                m_SelectedRowsBeforeMouseDown.Add(row.Index, row.Index);
            }

            // The base class updates the selection here; everything below sees the new selection.
            base.OnMouseDown(e);

            DataGridView.HitTestInfo hitTest = HitTest(e.X, e.Y);

            // A click outside every grid element deselects all rows and forgets the earlier
            // selection, so OnCellMouseUp will not toggle anything.
            if (hitTest.Type == DataGridViewHitTestType.None)
            {
                // clear selection
                foreach (DataGridViewRow row in this.Rows)
                {
                    row.Selected = false;
                }
                m_SelectedRowsBeforeMouseDown.Clear();

            }

            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                // The header menu needs a right-click, AllowFieldChooser set, and a hit on a
                // column header; each condition is checked in turn.
                if (AllowFieldChooser)
                {
                    if (hitTest.Type == DataGridViewHitTestType.ColumnHeader)
                    {
                         ContextMenu headerMenu = BuildHeaderMenu();
                         if (headerMenu != null)
                         {
                             headerMenu.Show(this, new Point(e.X, e.Y));
                         }
                    }
                }
            }
 
            // HitTest returns -1 for anything that is not a row, including column headers and
            // empty space, which disables dragging below.
            this.rowIndexFromMouseDown = hitTest.RowIndex;

            if (rowIndexFromMouseDown != -1)
            {
                // A new list is built for each press, so OnMouseMove restores exactly the
                // selection made by this click.
                m_SelectedRowsAfterMouseDown = new SortedList<int, int>();

                foreach (DataGridViewRow row in this.SelectedRows)
                {
                    m_SelectedRowsAfterMouseDown.Add(row.Index,row.Index );
                }

                m_PossibleDragStart = e.Location;
                m_bPossibleDrag = true;
                // alwasy calculate for a possible drag
                Size dragSize = SystemInformation.DragSize;
                // The box is centred on the press point. With a 4x4 DragSize and a press at
                // (100,50), it spans x 98 to 102 and y 48 to 52.
                dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2),
                    e.Y - (dragSize.Height / 2)), dragSize);
            }
            else
            {
                // Clearing both values makes the Rectangle.Empty test in OnMouseMove fail, so no
                // drag starts.
                dragBoxFromMouseDown = Rectangle.Empty;
                m_SelectedRowsAfterMouseDown = null;
            }

        }



        //This section is where the drag is determined to be valid
        protected override void OnDragOver(System.Windows.Forms.DragEventArgs e)
        {
            // With reordering off, the base handler decides the effect and no insertion line is
            // drawn.
            if (!AllowReorder)
            {
                base.OnDragOver(e);
                return;
            }
            // Data counts as acceptable when MooseForm.ValidDragItem accepts it or when it carries
            // this grid's DragItemData; anything else is refused.
            bool valid = false;
            if (MooseForm.ValidDragItem(e))
                valid = true;


            if (e.Data.GetDataPresent(typeof(DragItemData).ToString()))
                valid = true;
            
            // Refused data gets None and no line, so the cursor shows the drop is not allowed.
            if (!valid)
            {
                e.Effect = DragDropEffects.None;
                return;
            } 


            //Test that there are items in to move
            if (Rows.Count > 0)
            {
                //The mouse locations are relative to the screen, so they must be
                //converted to client coordinates.
                Point clientPoint = this.PointToClient(new Point(e.X, e.Y));

                //Get the row the mouse is over in the GridView
                DataGridView.HitTestInfo ht = HitTest(clientPoint.X, clientPoint.Y);

                // Hovering over headers, scroll bars or empty space shows Move without a line;
                // OnDragDrop treats such drops as adding to the playlist.
                if (ht.Type != DataGridViewHitTestType.Cell && ht.Type != DataGridViewHitTestType.RowHeader)
                {
                    // etheir below rows or some other not full row area, just move to end
                    e.Effect = DragDropEffects.Move;
                    Invalidate();

                    base.OnDragOver(e);
                    return;

                }

                // Now determine if this is a valid item
                if (MooseForm.ValidDragItem(e))
                {
                    // Library data is insertable between rows if it is a ListOfItems or a Song, an
                    // Album with songs, or an Artist with at least one album that has songs.
                    bool validForInsert = false;

                    if (e.Data.GetDataPresent(typeof(ListOfItems)))
                        validForInsert = true;


                    if (e.Data.GetDataPresent(typeof(Song)))
                        validForInsert = true;

                    // An album with no songs would add nothing, so it does not enable inserting at
                    // a row.
                    if (e.Data.GetDataPresent(typeof(Album)))
                    {

                        Album album = (Album)e.Data.GetData(typeof(Album));

                        if (album.ListSongs.Count > 0)
                            validForInsert = true;
                    }

                    // Insertion is allowed as soon as any album of the artist has at least one
                    // song; empty albums are skipped.
                    if (e.Data.GetDataPresent(typeof(Artist)))
                    {

                        Artist artist = (Artist)e.Data.GetData(typeof(Artist));
                        if (artist.ListAlbums.Count > 0)
                        {
                            foreach (Album album in artist.ListAlbums)
                            {
                                if (album.ListSongs.Count > 0)
                                {
                                    validForInsert = true;
                                }
                            }
                        }
                    }

                    // Library data with nothing to insert gets Copy and no insertion line, and the
                    // handler stops here.
                    if (!validForInsert)
                    {
                        // if we got here, then we don't allow this item to be dropped in playlist
                        e.Effect = DragDropEffects.Copy;
                        Invalidate();
                        base.OnDragOver(e);
                        return;
                    }
                }

                //gets the row that is currenlty highlighted
                DataGridViewRow row = Rows[ht.RowIndex];

                //Graphics is used to paint the line along the selected point
                Graphics graphics = this.CreateGraphics();

                //if the mouse is above a valid row do this
                if (row != null)
                {

                    // Invalidate runs on the first hover and whenever the hovered row changes, so
                    // the previous line is erased before the new one is drawn.
                    if ((null != m_previousItem && m_previousItem != row) || m_previousItem == null)
                    {
                        Invalidate();
                    }
                    // Remembered so that OnDragLeave, OnLostFocus and OnDragDrop can clear it.
                    m_previousItem = row;

                    //get the size of the row and drawthe line accordingly
                    System.Drawing.Rectangle rec1 = row.AccessibilityObject.Bounds;
                    // The accessibility bounds are in screen coordinates, so they are converted to
                    // client coordinates to find where the row's top edge is drawn.
                    System.Drawing.Point upperLeft1 = PointToClient(rec1.Location);
                    //get row to locate control
                    System.Drawing.Rectangle rec = row.AccessibilityObject.Bounds;


                    //if you wanted to make a box to show drag you would do thids here
                    System.Drawing.Rectangle endBox = new System.Drawing.Rectangle(upperLeft1, rec.Size);

                    //try to draw a red line along the top of the row that the mouse is over
                    graphics.DrawLine(new Pen(m_lineColor, 2), new Point(endBox.X, endBox.Y), new Point(endBox.X + this.Bounds.Width, endBox.Y));
                    // Draws a small right-pointing triangle at the left end of the line, 5 pixels
                    // above and below the row's top edge.
                    graphics.FillPolygon(new SolidBrush(m_lineColor), new Point[]{
                        new Point(endBox.X,endBox.Y-5),new Point(endBox.X+5,endBox.Y),new Point(endBox.X,endBox.Y+5)});
                    // Draws a matching left-pointing triangle 4 to 9 pixels in from the grid's
                    // right edge.
                    graphics.FillPolygon(new SolidBrush(m_lineColor), new Point[]{
                        new Point(this.Bounds.Width-4,endBox.Y-5),
                        new Point(this.Bounds.Width-9,endBox.Y),
                        new Point(this.Bounds.Width-4,endBox.Y+5)});

                    //if the item is one being drag its a no go to move it so stop lettting itr move
                    foreach (DataGridViewRow dr in SelectedRows)
                        if (dr.Index == row.Index)
                        {
                            //set the effect to non if this row is selected
                            e.Effect = DragDropEffects.None;
                            // Dropping onto a row that is part of the selection is refused by
                            // setting None, though the line has already been drawn.
                            return;
                        }


                }
                else
                {
                    //if its greater then allow it to be moved at the end of the gridview
                    e.Effect = DragDropEffects.Move;
                    // Forgetting the previous row makes the next hover over a row invalidate
                    // again.
                    if (m_previousItem != null)
                    {
                        m_previousItem = null;
                        Invalidate();
                    }

                    // In this branch the line is drawn along the bottom edge of the last row,
                    // marking a drop at the end of the list.
                    row = Rows[Rows.Count - 1];

                    System.Drawing.Rectangle rec1 = row.AccessibilityObject.Bounds;
                    System.Drawing.Point upperLeft1 = PointToClient(rec1.Location);
                    System.Drawing.Rectangle rec = row.AccessibilityObject.Bounds;

                    System.Drawing.Rectangle endBox = new System.Drawing.Rectangle(upperLeft1, rec.Size);
                    // bottom is the row's top plus its height; for a row at y=40 with height 20
                    // the line is at y=60.
                    int bottom = endBox.Y + endBox.Height;

                    //draws a red line under the last item
                    graphics.DrawLine(new Pen(m_lineColor, 2), new Point(endBox.X, bottom), new Point(endBox.X + Bounds.Width, bottom));
                    graphics.FillPolygon(new SolidBrush(m_lineColor), new Point[]{
                        new Point(endBox.X,bottom-5),new Point(endBox.X+5,bottom),new Point(endBox.X,bottom+5)});
                    graphics.FillPolygon(new SolidBrush(m_lineColor), new Point[]{
                        new Point(Bounds.Width-4,bottom-5),new Point(Bounds.Width-9,bottom),new Point(Bounds.Width-4,bottom+5)});

                    base.OnDragOver(e);
                    return;
                }
            }

            // Reached with an empty grid or after hovering over an unselected row. Library items
            // get Copy and this grid's own rows get Move.
            e.Effect = DragDropEffects.Move;
            // Now determine if this is a valid item
            if (MooseForm.ValidDragItem(e))
            {
                e.Effect = DragDropEffects.Copy;
            }
            //standard dragover handling
            base.OnDragOver(e);
        }

        /// <summary>
        /// Turns a drop into playlist actions. Drops outside rows add or play the items, a
        /// non-reordering grid queues them, Explorer files are opened, library items are appended
        /// then moved into place, and this grid's own rows are reordered with "playlist move from
        /// to" commands.
        /// </summary>
        protected override void OnDragDrop(System.Windows.Forms.DragEventArgs e)
        {
            //gets the point where you dropped it
            Point clientPoint = this.PointToClient(new Point(e.X, e.Y));

            // The drop point arrives in screen coordinates and is converted before the hit test,
            // just as in OnDragOver.
            DataGridView.HitTestInfo ht = HitTest(clientPoint.X, clientPoint.Y);

            // dropped outside of a row
            if (!(ht.Type == DataGridViewHitTestType.Cell || ht.Type == DataGridViewHitTestType.RowHeader))
            {
                // Now determine if this is a valid item
                if (MooseForm.ValidDragItem(e))
                {

                    // Drops outside the rows do nothing unless a form handles PlayDroppedItem and
                    // the data passes ValidDragItem; this grid's own rows dropped here are
                    // ignored.
                    if (PlayDroppedItem != null)
                    {
                        // Only Ctrl alone or Shift alone counts; Ctrl and Shift together is
                        // treated as no modifier.
                        bool ctrlOrShiftKeyPressed = (Control.ModifierKeys == Keys.Control
                                                    || Control.ModifierKeys == Keys.Shift
                                                     );
                        // Empty space and the horizontal scroll bar always add the items. Other
                        // areas, such as column headers, play them unless Ctrl or Shift was held,
                        // in which case they are added.
                        switch (ht.Type)
                        {
                            case DataGridViewHitTestType.None:
                                // dropping into nothing, just add to playlist

                                PlayDroppedItem(e, QueueMode.Add);

                                break;
                            case DataGridViewHitTestType.HorizontalScrollBar:
                                // dropping into nothing, just add to playlist

                                PlayDroppedItem(e, QueueMode.Add);
                                break;
                            default:
                                if (ctrlOrShiftKeyPressed)
                                {
                                    PlayDroppedItem(e, QueueMode.Add);
                                }
                                else
                                {
                                    //Queueing call
                                    PlayDroppedItem(e, QueueMode.Play);
                                }
                                break;
                        }

                        // fire event to refresh playlist view
                        PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                        // FireEvent is called without a null check here, unlike in
                        // FirePlayerEvent.
                        FireEvent(this, playerargs);
                    }
                }
                // handle run away items being dropped on us... might want to handle this differently in the
                // future if we want to provide some kind of visual feedback, but we don't handle that yet.
                return;
            }

            // if we get here and we don't support reordering,
            // just add it to the playlist
            if (!m_allowReorder && MooseForm.ValidDragItem(e))
            {
                // Without reordering, a drop on a row queues items with QueueMode.Insert when Ctrl
                // or Shift is held, and with QueueMode.Add otherwise.
                if (PlayDroppedItem != null)
                {
                    bool ctrlOrShiftKeyPressed = (Control.ModifierKeys == Keys.Control
                                                || Control.ModifierKeys == Keys.Shift
                                                 );
                    if (ctrlOrShiftKeyPressed)
                    {
                        PlayDroppedItem(e, QueueMode.Insert);
                    }
                    else
                    {
                        PlayDroppedItem(e, QueueMode.Add);
                    }
                }

                return;
            }

            // Any error while reading the file list is swallowed, and the drop then goes on to the
            // remaining checks.
            Array a;
            try
            {
                // see if it's a Windows Filesystem Drop
                a = (Array)e.Data.GetData(DataFormats.FileDrop);
                if (a != null)
                {
                    // Only the first path is used when several files are dropped.
                    string fileName = a.GetValue(0).ToString();
                    if (DoOpenFile != null)
                    {
                        // BeginInvoke runs the open after this handler returns, so the drag source
                        // is not kept waiting while the file loads.
                        this.BeginInvoke(DoOpenFile, new object[] { fileName });
                    }
                    return;
                }
            }
            catch (System.Exception)
            {
            }

            // not reorderable, don't handle it
            if (!m_allowReorder)
            {
                // this will allow someone else up the chain to handle it.
                base.OnDragDrop(e);
                return;
            }

            // get the row index
            int dragDropRowIndex = ht.RowIndex;
            // Row the drop landed on; library items are moved to start at its index.
            DataGridViewRow dragDropRow = this.Rows[dragDropRowIndex];

            //our own item was dragged over us...
            if (MooseForm.ValidDragItem(e))
            {
                // Library items are first appended at the end by AddDroppedItem and then moved up
                // one by one to begin at the drop row.
                int dropRowIndex = dragDropRow.Index;
                // Rows.Count taken before AddDroppedItem is where the first appended song lands.
                // For example, with 10 rows and a 3-song album dropped on row 4, songs at 10, 11
                // and 12 move to 4, 5 and 6.
                int index = Rows.Count;


                if (e.Data.GetDataPresent(typeof(Artist)))
                {

                    Artist artist = (Artist)e.Data.GetData(typeof(Artist));

                    // The song total decides how many move commands are sent; if counting throws,
                    // the total stays at whatever was counted so far.
                    int nTotalSongsDropped = 0;
                    try
                    {
                        foreach (Album album in artist.ListAlbums)
                        {
                            nTotalSongsDropped = nTotalSongsDropped + album.ListSongs.Count;
                        }
                    }
                    catch
                    {
                    }

                    // AddDroppedItem is called without a null check, so the form must subscribe
                    // before library items can be dropped on rows.
                    AddDroppedItem(e);

                    // Song i sits at index+i after appending and goes to dropRowIndex+i, which
                    // keeps the album order.
                    for (int i = 0; i < nTotalSongsDropped; i++)
                    {
                        string movecmd = "playlist move ";
                        movecmd += index + i;
                        movecmd += " ";
                        movecmd += dropRowIndex + i;
                        PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                        FireEvent(this, movearg);
                    }

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);

                }
                // Each format is checked separately, so data offering more than one of these types
                // runs more than one block.
                if (e.Data.GetDataPresent(typeof(Album)))
                {

                    Album album = (Album)e.Data.GetData(typeof(Album));

                    // Moves one command per song in the album, using the same index arithmetic as
                    // the artist case.
                    AddDroppedItem(e);

                    for (int i = 0; i < album.ListSongs.Count; i++)
                    {
                        string movecmd = "playlist move ";
                        movecmd += index + i;
                        movecmd += " ";
                        movecmd += dropRowIndex + i;
                        PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                        FireEvent(this, movearg);
                    }

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);
                }

                // For a ListOfItems, the number of moves is m_lstItems.Count.
                if (e.Data.GetDataPresent(typeof(ListOfItems)))
                {
                    ListOfItems list = (ListOfItems)e.Data.GetData(typeof(ListOfItems));

                    AddDroppedItem(e);

                    // Item i goes from index+i to dropRowIndex+i, keeping the order of the list.
                    for (int i = 0; i < list.m_lstItems.Count; i++)
                    {
                        string movecmd = "playlist move ";
                        movecmd += index + i;
                        movecmd += " ";
                        movecmd += dropRowIndex + i;
                        PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                        FireEvent(this, movearg);
                    }

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);

                }

                // A single song needs only one move, from the end of the list to the drop row.
                if (e.Data.GetDataPresent(typeof(Song)))
                {

                    AddDroppedItem(e);

                    string movecmd = "playlist move ";
                    movecmd += index;
                    movecmd += " ";
                    movecmd += dropRowIndex;
                    PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                    FireEvent(this, movearg);

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);

                }

                // Library drops end here; the row-removal and selection-clearing code below runs
                // only for this grid's own drags.
                return;
            }

            // From here on only this grid's DragItemData is handled; any other data is dropped
            // silently.
            if (!e.Data.GetDataPresent(typeof(DragItemData).ToString()))
                return;

            DragItemData data =
                (DragItemData)e.Data.GetData(typeof(DragItemData).ToString());
            // A drag with no source grid or no rows changes nothing.
            if (data.GridView == null || data.DragRows.Count == 0)
                return;

            // Playlist indexes of the dragged rows in ascending order. A repeated index would make
            // Add throw.
            SortedList<int, int> dragRows = new SortedList<int, int>();

            for (int rowIndex = 0; rowIndex < data.DragRows.Count; rowIndex++)
            {
                DataGridViewRow row = (DataGridViewRow)data.DragRows[rowIndex];
                // The playlist position comes from the row's PlaylistItem tag, not from its row
                // position in the grid.
                int nItemIndex = ((PlaylistItem)row.Tag).GetIndex();
                dragRows.Add(nItemIndex, nItemIndex);
            }
            //dropping the row in the top area of the gridview

            if (dragDropRow == null)
                if (FireEvent != null)
                {
                    // this is the place to move it
                    Int32 dragDropRowIndex2 = Rows.Count - 1;

                    // Working from the highest index down, each item goes to the current last free
                    // slot and the target then steps back one, so the items end up at the bottom
                    // in their original order.
                    for (int rowIndex = dragRows.Count - 1; rowIndex >= 0; rowIndex--)
                    {
                        int dragRowIndex = dragRows.Values[rowIndex];
                        {
                            string movecmd = "playlist move ";
                            movecmd += dragRowIndex;
                            movecmd += " ";
                            movecmd += dragDropRowIndex2;
                            PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                            FireEvent(this, movearg);
                        }
                        // The target moves up one so the next, lower item lands directly above the
                        // one just moved.
                        dragDropRowIndex2--;
                    }

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);
                }

            if (dragDropRow != null)
            {
                // The target starts at the drop row; items after it are pulled up to sit in front
                // of it.
                dragDropRowIndex = dragDropRow.Index;

                if (FireEvent != null)
                {

                    // first remove selected rows above the drag point
                    // this shifts position of drag drop row up as the items are removed.
                    foreach (int rowIndex in dragRows.Values)
                    {
                        // Items are visited in ascending order. Only those after the target are
                        // moved, so an item processed earlier never shifts the later, higher
                        // indexes.
                        if (rowIndex > dragDropRowIndex)
                        {
                            string movecmd = "playlist move ";
                            movecmd += rowIndex;
                            movecmd += " ";
                            movecmd += dragDropRowIndex;
                            PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                            FireEvent(this, movearg);
                            // Each moved item takes the target slot, so the next one is placed
                            // just after it. For example, with a drop on 2 and items 5 and 7, 5
                            // goes to 2 and 7 goes to 3.
                            dragDropRowIndex++;
                        }
                    }

                    // now insert the rows as we back up from drag point, original drag order
                    // is presrved
                    dragDropRowIndex = dragDropRow.Index - 1;
                    // Items before the drop row are taken from the highest index down and moved to
                    // just above it, so their original order is kept.
                    for (int rowIndex = dragRows.Count - 1; rowIndex >= 0; rowIndex--)
                    {
                        int dragRowIndex = dragRows.Values[rowIndex];
                        // Items already at or after the target are left in place.
                        if (dragRowIndex < dragDropRowIndex)
                        {
                            string movecmd = "playlist move ";
                            movecmd += dragRowIndex;
                            movecmd += " ";
                            movecmd += dragDropRowIndex;
                            PlayerEventArgs movearg = new PlayerEventArgs(movecmd);
                            FireEvent(this, movearg);
                            // After moving 3 to target 5, the target becomes 4, so item 1 lands
                            // just before item 3.
                            dragDropRowIndex--;
                        }
                    }

                    // fire event to refresh playlist view
                    PlayerEventArgs playerargs = new PlayerEventArgs("refresh playlist");
                    FireEvent(this, playerargs);
                }
            }

            // The selected rows of the source grid are removed from the grid itself; the playlist
            // is changed only by the commands above.
            if (data.GridView != null)
            {
                foreach (DataGridViewRow row in data.GridView.SelectedRows)
                {
                    // Remove the previously copied row from the drag source.
                    data.GridView.Rows.Remove(row);
                }
            }

            // Clearing the hovered row means the next drag-over starts with a fresh repaint.
            if (null != m_previousItem)
            {
                m_previousItem = null;
            }

            // The selection is cleared after a reorder; Invalidate then erases the insertion line.
            foreach (DataGridViewRow row in this.Rows)
            {
                row.Selected = false;
            }

            Invalidate();

            //standard handling for drop
            base.OnDragDrop(e);

        }

        /// <summary>
        /// Sets the first effect the cursor shows when data enters the grid.
        /// </summary>
        protected override void OnDragEnter(System.Windows.Forms.DragEventArgs drgevent)
        {
            // Native moose drop
            if (MooseForm.ValidDragItem(drgevent))
            {
                // Library items always show Copy, whether or not reordering is allowed.
                drgevent.Effect = DragDropEffects.Copy;
                return;
            }

            // Windows Explorer drop
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Files dragged from Explorer also show Copy; OnDragDrop opens the first one.
                drgevent.Effect = DragDropEffects.Copy;
                return;
            }


            // With reordering off, any other data is left to the base handler.
            if (!AllowReorder)
            {
                base.OnDragEnter(drgevent);
                return;
            }

            // Only this grid's own DragItemData may be moved; every other format gets None.
            if (!drgevent.Data.GetDataPresent(typeof(DragItemData).ToString()))
                drgevent.Effect = DragDropEffects.None;
            else
            {
                drgevent.Effect = DragDropEffects.Move;
                base.OnDragEnter(drgevent);
            }
        }

        /// <summary>
        /// Losing focus forgets the hovered row and repaints, so a leftover insertion line is
        /// erased.
        /// </summary>
        protected override void OnLostFocus(System.EventArgs e)
        {
            ResetOutOfRange();
            Invalidate();

            base.OnLostFocus(e);
        }

        /// <summary>
        /// Leaving during a drag erases the insertion line in the same way, and the next entry
        /// starts a fresh repaint.
        /// </summary>
        protected override void OnDragLeave(System.EventArgs e)
        {
            ResetOutOfRange();

            Invalidate();

            base.OnDragLeave(e);
        }




        /// <summary>
        /// Packages the current selection for DoDragDrop. Rows are cloned, and
        /// m_nFirstDraggedItemIndex records the index of the first row met while enumerating
        /// SelectedRows.
        /// </summary>
        private DragItemData GetDataForDragDrop()
        {
            DragItemData dragData = new
                DragItemData(this);
            m_nFirstDraggedItemIndex = -1; // keeps track of where mouse drag started
            foreach (DataGridViewRow row in SelectedRows)
            {
                // Only the first row enumerated sets the index; -1 means none has been seen yet.
                if (-1 == m_nFirstDraggedItemIndex)
                {
                    m_nFirstDraggedItemIndex = row.Index;
                }

                // Clones are stored, so OnDragDrop reads each clone's Tag to find the playlist
                // position.
                dragData.DragRows.Add(row.Clone());
            }

            return dragData;
        }



        /// <summary>
        /// Forgets the row the insertion line was drawn on, so the next drag-over calls Invalidate
        /// before drawing.
        /// </summary>
        private void ResetOutOfRange()
        {
            if (null != m_previousItem)
            {

                m_previousItem = null;
            }
        }
    }
}

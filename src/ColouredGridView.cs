/*
 * A DataGridView subclass that paints its own rows and cells using colours and fonts from
 * MooseForm.Options. Plain rows alternate between two cached solid brushes, while selected and
 * playing rows get vertical gradients, and text colour depends on selection and playing state.
 * OnRowPrePaint turns off the default background, focus and foreground painting and fills the
 * whole row, then OnCellPainting draws bitmaps and text over it and marks each such cell handled.
 * PlayingIndex and Playing are set from outside and each triggers a repaint. The grid hooks
 * MooseOptions.OptionsChangedGUI in its constructor to rebuild brushes and font, and unhooks it in
 * Dispose.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Moose
{
    public class ColouredGridView : System.Windows.Forms.DataGridView
    {
        /// <summary>
        /// Invoked after every Sort so a listener can react to the new row order; while it is null,
        /// nothing is called.
        /// </summary>
        public PlaylistControl.DelegateSortChanged DoSortChanged;
        /// <summary>
        /// Invoked after a column's display index changes, which happens when the user drags a
        /// column header to a new position.
        /// </summary>
        public PlaylistControl.DelegateHeadersChanged DoHeadersChanged;

        /// <summary>
        /// -1 means no row is playing; both painting overrides compare it against e.RowIndex.
        /// </summary>
        private int m_nIndexPlaying = -1;
        /// <summary>
        /// Setting this through Playing only stores it and repaints the grid.
        /// </summary>
        private bool m_bPlaying;
        /// <summary>
        /// Cached solid brushes for even rows (m_brushBack1) and odd rows (m_brushBack2), rebuilt
        /// by ReCacheBrushes and disposed by DestroyBrushes; m_brushBack1 is also filled under
        /// every row before that row's own brush.
        /// </summary>
        private SolidBrush m_brushBack1;
        private SolidBrush m_brushBack2;
        /// <summary>
        /// Becomes true after the first row paint with visible headers has applied the option
        /// fonts; until then each such paint runs OptionsChangedGUI.
        /// </summary>
        private bool m_bInitialisedFonts;
        
        public int PlayingIndex
        {
            get
            {
                return m_nIndexPlaying;
            }
            set
            {
                // Invalidate repaints the whole grid, so both the previous and the new playing row
                // pick up their colours.
                m_nIndexPlaying = value;
                Invalidate();
            }
        }

        public bool Playing
        {
            get
            {
                return m_bPlaying;
            }
            set
            {
                m_bPlaying = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Brushes are cached before the options event is hooked, so at run time the first paint
        /// already has both cached brushes.
        /// </summary>
        public ColouredGridView () : base()
        {
            DoubleBuffered = true;
            ReCacheBrushes();

            MooseOptions.OptionsChangedGUI += OptionsChangedGUI;
        }

		protected override void OnColumnWidthChanged(DataGridViewColumnEventArgs e)
		{
			DoubleBuffered = true;

			base.OnColumnWidthChanged(e);
		}

		protected override void OnMouseCaptureChanged(EventArgs e)
		{
			DoubleBuffered = true;

			base.OnMouseCaptureChanged(e);
		}

		/// <summary>
		/// Double buffering is off while a mouse button is held and comes back on at mouse up, on a
		/// capture change or after a column width change.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			DoubleBuffered = false;

			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			DoubleBuffered = true;
			base.OnMouseUp(e);
		}

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The event is static, so without this the event would keep this grid reachable
                // and keep calling it after disposal.
                MooseOptions.OptionsChangedGUI -= OptionsChangedGUI;
                
                DestroyBrushes();
            }
            base.Dispose(disposing);
        }
        
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
                     
        protected override void OnColumnDisplayIndexChanged(DataGridViewColumnEventArgs e)
        {
            base.OnColumnDisplayIndexChanged(e);
            
            if (DoHeadersChanged != null)
            {
                // Invoke calls the delegate synchronously on the thread that owns the grid's
                // handle.
                this.Invoke(DoHeadersChanged);
            }
        }
        
        public override void Sort(DataGridViewColumn dataGridViewColumn, ListSortDirection direction)
        {
            // The column named ColumnImage is sorted with PlaylistControl.RowIndexComparator, and
            // the requested direction is ignored; every other column uses the built-in sort with
            // that direction.
            if (dataGridViewColumn.Name == "ColumnImage")
            {
                base.Sort(new PlaylistControl.RowIndexComparator());
            }
            else
            {
                base.Sort(dataGridViewColumn,direction);
            }
            // Selection is cleared after either kind of sort, before DoSortChanged runs.
            ClearSelection();
            
            if (DoSortChanged != null)
            {
                this.Invoke(DoSortChanged);
            }
        }
        
        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
        	// Fonts are applied lazily on the first row paint once headers are visible, by the
        	// same path an options change takes.
        	if (!m_bInitialisedFonts && ColumnHeadersVisible)
        	{
        		OptionsChangedGUI();
	        	m_bInitialisedFonts = true;
        	}
        
            // Override default drawing
            e.PaintParts &= ~DataGridViewPaintParts.Focus;
            e.PaintParts &= ~DataGridViewPaintParts.Background;
            // With Background and ContentForeground removed, cells no longer paint their own
            // background or content; the row fill below and OnCellPainting take their place.
            e.PaintParts &= ~DataGridViewPaintParts.ContentForeground;
            
            // Our overridden row painting code
            Rectangle rect = new Rectangle(e.RowBounds.Left, e.RowBounds.Top,
                e.RowBounds.Width, e.RowBounds.Height);
            // GetBackgroundBrush sets this to false only for the cached brushes, which must
            // outlive this paint and so are not disposed here.
            bool bDisposeBackBrushAfterUse = false;
            bool bIsSelected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
            bool bPlaying = (PlayingIndex != -1 && e.RowIndex == PlayingIndex);
            
            Brush backBrush = GetBackgroundBrush(bIsSelected, bPlaying, e.RowIndex, rect, ref bDisposeBackBrushAfterUse);
            
            if (backBrush != null)
            {
                if (m_brushBack1 != null)
                {
                    // Filled over the same rectangle as the chosen brush, so it shows only where
                    // that brush's colours are transparent.
                    e.Graphics.FillRectangle(m_brushBack1, e.RowBounds);
                }
                e.Graphics.FillRectangle(backBrush, rect);
                
                if (bDisposeBackBrushAfterUse)
                {
                    backBrush.Dispose();
                }
            }
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            // At design time every cell keeps its default painting.
            if (DesignMode)
            {
                return;
            }
            
            // Header cells always fall through to default painting: those with a value return
            // here, and those without one are not handled either.
            if (e.RowIndex == -1)
            {
                if (e.Value != null)
                {
                    return;
                }
            }
            else if (e.RowIndex >= 0)
            {
                // Cells whose template type is Moose.DataGridViewRatingCell keep their own
                // painting; Handled=false leaves them to the base.
                if (Columns[e.ColumnIndex].CellTemplate.GetType() == Type.GetType("Moose.DataGridViewRatingCell"))
                {
                    e.Handled = false;
                    return;
                }
                
                if (e.Value != null)
                {
                    Rectangle rect = e.CellBounds;
                    bool bIsSelected = (e.State & DataGridViewElementStates.Selected) == DataGridViewElementStates.Selected;
                    bool bPlaying = (PlayingIndex != -1 && e.RowIndex == PlayingIndex);

                    // The formatted value is preferred so column formatting applies, with the raw
                    // Value as the fallback.
                    object o = e.FormattedValue;
                    if (o == null)
                    {
                        o = e.Value;
                    }
                    if (o.GetType() == typeof(Bitmap))
                    {
                        Bitmap bmp = o as Bitmap;
                        // && binds tighter than ||, so a bitmap in column 0 is drawn only on the
                        // playing row, while bitmaps in later columns are always drawn; in column
                        // 0 of row 3 it appears only when PlayingIndex is 3.
                        if (bPlaying && e.ColumnIndex == 0 || e.ColumnIndex > 0)
                        {
                        	// Centres the bitmap in the cell: a 16x16 image in a 100x20 cell at
                        	// (0,40) gives the point (0+50-8, 40+10-8) = (42,42).
                        	Point pPlayImage = new Point(rect.X + rect.Width / 2 - bmp.Width / 2, rect.Y + rect.Height / 2 - bmp.Height / 2);
                            e.Graphics.DrawImageUnscaledAndClipped(bmp, new Rectangle(pPlayImage, bmp.Size));
                        }
                    }
                    else
                    {
                        // Any value that is not a bitmap is treated as text; "as" yields null when
                        // the value is not a string.
                        string s = o as string;
                        TextFormatFlags textFlags = 
                            TextFormatFlags.EndEllipsis | 
                            TextFormatFlags.NoPrefix | 
                            TextFormatFlags.SingleLine |
                            TextFormatFlags.VerticalCenter |
                            TextFormatFlags.PreserveGraphicsClipping;
                            
                        // Only MiddleRight and MiddleCenter get horizontal flags; every other
                        // alignment draws left-aligned, still vertically centred.
                        if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleRight)
                        {
                            textFlags |= TextFormatFlags.Right;
                        }
                        if (e.CellStyle.Alignment == DataGridViewContentAlignment.MiddleCenter)
                        {
                            textFlags |= TextFormatFlags.HorizontalCenter;
                        }
                            
                        Color colFore = GetForegroundColour(bIsSelected, bPlaying);
                            
                        TextRenderer.DrawText(e.Graphics, s, e.CellStyle.Font, rect, 
                            colFore, textFlags);                        
                   }
                   
                    // Handled tells the grid to skip its own painting of this cell, including
                    // cells where a column-0 bitmap was not drawn.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Picks one of four option colours from the two flags; the playing flag is tested first.
        /// </summary>
        protected Color GetForegroundColour (bool bSelected, bool bPlaying)
        {
            if (bPlaying)
            {
                if (bSelected)
                {
                    return MooseForm.Options.ColourPLForeSelPlaying;
                }
                else
                {
                    return MooseForm.Options.ColourPLForePlaying;
                }
            }
            else
            {
                if (bSelected)
                {
                    return MooseForm.Options.ColourPLForeSel;
                }
                else
                {
                    return MooseForm.Options.ColourPLFore;
                }
            }
        }

        /// <summary>
        /// Selected and playing rows get a new vertical LinearGradientBrush over rowBounds; plain
        /// rows get the cached brush for their parity, or a new solid brush if none is cached. For
        /// example, unselected, not-playing row 4 with caches built returns m_brushBack1 and sets
        /// the flag to false.
        /// </summary>
        protected Brush GetBackgroundBrush (bool bSelected, bool bPlaying, int nRowIndex, Rectangle rowBounds, ref bool bDisposeBackBrushAfterUse)
        {
            // Starts as true, so every newly created brush is disposed by the caller.
            bDisposeBackBrushAfterUse = true;
            
            Brush backBrush = null;
            if (!bPlaying)
            {
                if (bSelected)
                {
                    // Selected rows gradient fill background
                    backBrush = new LinearGradientBrush(rowBounds, MooseForm.Options.ColourPLBackSel1, 
                            MooseForm.Options.ColourPLBackSel2, LinearGradientMode.Vertical);
                }
                else
                {
                    // Unselected rows, plain background
                    if (nRowIndex % 2 == 0)
                    {
                        if (m_brushBack1 != null)
                        {
                            bDisposeBackBrushAfterUse = false;
                            return m_brushBack1;
                        }
                        else
                        {
                            // Reached only when no brushes are cached, such as at design time.
                            backBrush = new SolidBrush(MooseForm.Options.ColourPLBack1);
                        }
                    }
                    else
                    {
                        if (m_brushBack2 != null)
                        {
                            bDisposeBackBrushAfterUse = false;
                            return m_brushBack2;
                        }
                        else
                        {
                            backBrush = new SolidBrush(MooseForm.Options.ColourPLBack2);
                        }
                    }
                }
            }
            else // Playing
            {
                // Playing row gradient fill background
                if (bSelected)
                {
                   backBrush = new LinearGradientBrush(rowBounds, MooseForm.Options.ColourPLBackSelPlaying1, 
                            MooseForm.Options.ColourPLBackSelPlaying2, LinearGradientMode.Vertical);
                }
                else
                {
                    backBrush = new LinearGradientBrush(rowBounds, MooseForm.Options.ColourPLBackPlaying1, 
                            MooseForm.Options.ColourPLBackPlaying2, LinearGradientMode.Vertical);
                }
            }
            return backBrush;
        }

		/// <summary>
		/// Handles both option changes and the lazy font set-up; the IsDisposed check covers the
		/// event firing after disposal, and any exception is caught and ignored.
		/// </summary>
		public void OptionsChangedGUI()
		{
			try
			{
	            if (!IsDisposed)
	            {
	                ReCacheBrushes();
	                ReCacheFonts();
	                Invalidate();
	            }
			}
			catch
			{
			}
		}

		public void ReCacheFonts()
        {
            // AutoSize lets the header row resize to fit the new font.
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            Font = MooseBaseForm.m_GraphicsUtils.GetFont(MooseForm.Options.FontPlaylist, (int)MooseForm.Options.FontPlaylistSize, FontStyle.Regular);
        }

        /// <summary>
        /// The fields keep their references after disposal, so ReCacheBrushes assigns new brushes
        /// straight after calling this.
        /// </summary>
        private void DestroyBrushes()
        {
            if (m_brushBack1 != null)
            {
                m_brushBack1.Dispose();
            }
            if (m_brushBack2 != null)
            {
                m_brushBack2.Dispose();
            }
        }

        private void ReCacheBrushes()
        {
            // At design time no options are read, the brushes stay null and GetBackgroundBrush
            // creates a new brush for each row.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                return;
            }

            DestroyBrushes();

            m_brushBack1 = new SolidBrush(MooseForm.Options.ColourPLBack1);
            m_brushBack2 = new SolidBrush(MooseForm.Options.ColourPLBack2);
            
            // BackgroundColor fills the area below the last row with the even-row colour.
            BackgroundColor = MooseForm.Options.ColourPLBack1;
        }

		public void AutoSizeColumns()
		{
			AutoResizeColumns();
		}
    }
}

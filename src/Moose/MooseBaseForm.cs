/*
 * Replaces the system window frame with a hand-drawn title bar, a rounded outline and sizing
 * margins, and makes the form move, resize, maximize and go full screen without that frame. Load,
 * Resize and SortOutAfterUndock rebuild the cached outline paths, apply the outer one as the
 * window Region and lay out the title buttons from the current width. Paint draws the title,
 * margins and gripper from the client and non-client rectangles. The mouse handlers share the
 * Sizing direction, size offset and drag flag to resize or drag the window by hand. Maximize and
 * full-screen changes go through Save and Restore, which hold the prior state in fields until it
 * is put back.
 */
using System;
using System.Drawing.Text;
using System.Drawing;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Data.SQLite;
using MySql;
using MySql.Data;
using Glass;

namespace Moose
{
    /// <summary>
    /// Summary description for MooseBaseForm.
    /// </summary>
    public class MooseBaseForm : System.Windows.Forms.Form
	{
        #region Declarations for Custom Drawn Title Stuff

        //**********

        public int m_nSizingGripSize;
        /// <summary>
        /// One object shared by every instance of this form; the title, sizing-margin and font
        /// calls all go through it.
        /// </summary>
        public static GraphicsUtils m_GraphicsUtils = new GraphicsUtils ();

        //**********
        private string m_sTitle = "";
        /// <summary>
        /// Tells which edge or corner is being dragged. MouseDown sets it, MouseMove reads it to
        /// compute new bounds, and MouseUp puts it back to None, which means no resize is in
        /// progress.
        /// </summary>
        public enum SizingDirection
            {
                None,
                Left,
                Right,
                Top,
                Bottom,
                TopLeft,
                TopRight,
                BottomLeft,
                BottomRight
            } ;
        
        // Object variables:
        public int m_nSizingMarginX = 8;
        /// <summary>
        /// With the X margin above, sets how many pixels in from each edge count as a sizing band
        /// in CursorInEdgeSizingArea and how far GetClientRectangle insets the client area.
        /// </summary>
        public int m_nSizingMarginY = 8;
        /// <summary>
        /// Height of the strip returned by GetTitleRect, which is used both to draw the title and
        /// to hit-test title-bar drags.
        /// </summary>
        public int m_nTitleBarHeight = 28;
        /// <summary>
        /// Corner radius for CreateFormShape; each corner arc is drawn in a box of twice this size,
        /// so 8 gives 16 by 16 arcs.
        /// </summary>
        public int m_nBorderPathRadius = 8;
        /// <summary>
        /// While set, Sizable returns false, so there are no sizing margins, no inset client area
        /// and no edge hit testing.
        /// </summary>
        public bool m_bFullScreenMode = false;
        /// <summary>
        /// While set, Paint draws nothing, sizing is off and GetFormShape hands back the plain
        /// rectangle.
        /// </summary>
        public bool m_bRemovedWindowFurniture = false;
        /// <summary>
        /// Cached outlines: the outer one becomes the window Region, the inner one is passed to the
        /// margin drawing, and the square one is used when maximized or without furniture.
        /// DisposeFormPaths clears all three so the next GetFormShape rebuilds them.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath gpFormOutside = null;
        private System.Drawing.Drawing2D.GraphicsPath gpFormInside = null;
        private System.Drawing.Drawing2D.GraphicsPath gpFormSquare = null;
        /// <summary>
        /// Makes MooseBaseForm_Load do its set-up only once.
        /// </summary>
        private bool m_bBaseLoaded;
        private bool m_bDrawGripper;
        private bool m_bFlatBackground;
        private bool m_bCustomTitleBar;
        private bool m_bDrawCustomTitleBar;
        private bool m_bNoTitleBar;
        /// <summary>
        /// True while the left button is held on the drawn title bar; under Mono, MouseMove uses it
        /// to move the form by hand.
        /// </summary>
        private bool m_bFormDrag;
        private MooseBaseForm.SizingDirection m_SizingDirection;
        /// <summary>
        /// Gap from the cursor to the right and bottom edges at mouse down, added back to the
        /// cursor position on each move so the edge keeps the same distance from the pointer.
        /// </summary>
        public Point m_SizeOffset;
        /// <summary>
        /// Cursor position at the start of a Mono title drag; each move shifts the form by the
        /// distance from this point.
        /// </summary>
        private Point m_DragStart;
		/// <summary>
		/// EnterFullscreen sets its DisableSave and ExitFullscreen clears it, so the state is not
		/// saved while full screen.
		/// </summary>
		public Moose.FormState m_formState;
		
		/// <summary>
		/// These fields are filled by Save and read back by Restore; they hold one saved state at a
		/// time.
		/// </summary>
		private FormWindowState m_winState;
		private FormBorderStyle m_brdStyle;
		private bool m_topMost;
		private Rectangle m_bounds;
		private Size m_oldMaxSize;
		private Rectangle m_oldRestoreBounds;
		/// <summary>
		/// Stops Maximize from running Save a second time, which would overwrite the saved normal
		/// state; Restore clears it.
		/// </summary>
		private bool IsMaximized = false;
		#endregion
        
        #region From Fullform

		// Constructor / Destructor:

		private const int SM_CXVSCROLL = 2;
		private const int SM_CXMAXIMIZED = 61;
		private const int SM_CYMAXIMIZED = 62;
		private const int SM_CYSIZE = 1;
		private const int SM_CYCAPTION = 4;
		private const int SM_CYSIZEFRAME = 33;
		private const int SM_CXSIZEFRAME = 32;
		private const int HT_CAPTION = 2;
		private const int WM_NCLBUTTONDOWN = 161;
		private const uint SWP_SHOWWINDOW = 0x0040;

		public MooseBaseForm()
		{
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        /// <summary>
        /// Client area minus the sizing bands. Example with 800x600 and margins of 8: with no title
        /// bar, the inset gives (8,8,784,584). With a title bar, inflating by (-8,-4) gives
        /// (8,4,784,592), and moving it up 4 gives (8,0,784,592), so the top reaches the edge and
        /// the bottom keeps an 8-pixel band.
        /// </summary>
        public virtual System.Drawing.Rectangle GetClientRectangle()
        {
            if (Sizable() && !m_bRemovedWindowFurniture)
            {
                // Inflate client rectangle to allow room for the sizing margins
                Rectangle rcClient = base.ClientRectangle;
                if (m_bNoTitleBar)
                {
                    rcClient.Inflate(new Size(-m_nSizingMarginX, -m_nSizingMarginY));
                }
                else // If it has a title bar, don't hide the top margin region
                {
                    rcClient.Inflate(new Size(-m_nSizingMarginX, -(m_nSizingMarginY / 2)));
                    rcClient.Offset(0, -(m_nSizingMarginY / 2));
                }

                return rcClient;
            }

            // Maximized, full-screen or furniture-free forms have no bands, so the whole base area
            // is the client.
            return base.ClientRectangle;
        }

        /// <summary>
        /// The base version is the full base client area. The outline, the title rectangle and the
        /// edge hit tests are all measured against it.
        /// </summary>
        public virtual System.Drawing.Rectangle GetNonClientRectangle()
        {
            System.Drawing.Rectangle rcNonClient = base.ClientRectangle;
            return rcNonClient;
        }

        /// <summary>
        /// By default the background fills the inset client area.
        /// </summary>
        public virtual System.Drawing.Rectangle GetBackgroundRect()
        {
            return GetClientRectangle();
        }

        /// <summary>
        /// This hides the base property rather than overriding it, so only code holding a
        /// MooseBaseForm reference gets the inset rectangle; code using a Form or Control reference
        /// still gets the full area.
        /// </summary>
        new public System.Drawing.Rectangle ClientRectangle
        {
            get { return GetClientRectangle(); }
        }

		private void MooseBaseForm_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// A form without furniture keeps the plain painting of its controls only.
			if(m_bRemovedWindowFurniture)
			{
				return;
			}

            try
            {
                Rectangle rcClient = this.GetClientRectangle();
                Rectangle rcNonClient = this.GetNonClientRectangle();
                Rectangle rcBackground = this.GetBackgroundRect();

                Rectangle rcTitle = GetTitleRect();

                Graphics dc = e.Graphics;
                if (dc != null)
                {
                    // The focus result picks between the active and inactive look of the title and
                    // margins.
                    bool bFocused = HasFocus();
                    if (m_bDrawCustomTitleBar)
                    {
                        DrawWindowTitle(dc, bFocused);
                    }

                    // draw sizing margins
                    if (rcNonClient != rcClient)
                    {
                        // if this area is in the paint rectangle 
                        Rectangle rcPaint = GraphicsUtils.GetClipRect(dc);
                        // The margins are redrawn only when the clip reaches the band, that is
                        // when any clip edge lies on or beyond the matching client edge. With
                        // client (8,0,784,592), a clip of (10,10,50,50) touches no band and skips
                        // this work.
                        if ((rcPaint.X <= rcClient.X) ||
                            (rcPaint.Y <= rcClient.Y) ||
                            (rcPaint.Right >= rcClient.Right) ||
                            (rcPaint.Bottom >= rcClient.Bottom))
                        {
                            // Width and height are cut by one so the right and bottom border
                            // pixels fall inside the form rather than one past it.
                            Rectangle borderRect = new Rectangle(rcNonClient.Left, rcNonClient.Top, rcNonClient.Width - 1, rcNonClient.Height - 1);
                            // The inner path is likewise one pixel smaller, so it matches
                            // borderRect.
                            System.Drawing.Drawing2D.GraphicsPath shape = GetFormShape(true);
                            m_GraphicsUtils.DrawSizingMargins(dc, borderRect, rcTitle, m_nSizingMarginX, m_nSizingMarginY, bFocused, shape, m_bNoTitleBar);
                        }
                    }

                    // No gripper while maximized, since the window cannot be resized then.
                    if (this.DrawMooseGripper && (this.WindowState != FormWindowState.Maximized))
                    {
                        GraphicsUtils.DrawGripper(dc, rcClient);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Builds a closed rounded rectangle clockwise from the top-left arc, with each corner arc
        /// in a box of twice the radius. With radius 8 on (0,0,100,50), the arcs sit in 16x16 boxes
        /// and the straight edges run between x 8 and 92 and between y 8 and 42.
        /// </summary>
        private System.Drawing.Drawing2D.GraphicsPath CreateRoundRectangle(Rectangle rectangle, int radius)
        {
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();

            int left = rectangle.Left;
            int top = rectangle.Top;
            int width = rectangle.Width;
            int height = rectangle.Height;
            int d = radius * 2;

            path.AddArc(left, top, d, d, 180, 90);
            path.AddLine(left + radius, top, left + width - radius, top);
            path.AddArc(left + width - d, top, d, d, 270, 90);
            path.AddLine(left + width, top + radius, left + width, top + height - radius);
            path.AddArc(left + width - d, top + height - d, d, d, 0, 90);
            path.AddLine(left + width - radius, top + height, left + radius, top + height);
            path.AddArc(left, top + height - d, d, d, 90, 90);
            path.AddLine(left, top + height - radius, left, top + radius);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// A path assigned here is disposed by the next DisposeFormPaths, so the caller hands over
        /// ownership of it.
        /// </summary>
        public System.Drawing.Drawing2D.GraphicsPath FormOutside
        {
            get { return gpFormOutside; }
            set { gpFormOutside = value; }
        }

        /// <summary>
        /// Fields are nulled after disposal so GetFormShape sees them as missing and rebuilds them
        /// rather than using disposed paths.
        /// </summary>
        private void DisposeFormPaths()
        {
            if(gpFormOutside != null)
                gpFormOutside.Dispose();

            if(gpFormInside != null)
                gpFormInside.Dispose();

            if(gpFormSquare != null)
                gpFormSquare.Dispose();

            gpFormOutside = null;
            gpFormInside = null;
            gpFormSquare = null;
        }

        private void RecalculateFormPaths()
        {
            DisposeFormPaths();
            gpFormOutside = CreateFormShape(false);
            gpFormInside = CreateFormShape(true);

            // Uses the window size at the origin, because a Region is in window coordinates rather
            // than screen coordinates.
            Rectangle rc = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
            gpFormSquare = new System.Drawing.Drawing2D.GraphicsPath();
            gpFormSquare.AddRectangle(rc);
        }

		/// <summary>
		/// Traces the outline clockwise from the top edge, alternating straight edges with quarter
		/// arcs in boxes of twice the radius, and closes the figure. For the inner path, width and
		/// height shrink by one, so it fits a border drawn on the last pixel column and row.
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath CreateFormShape(bool bInsidePath)
		{
			int radius = m_nBorderPathRadius;
			System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
			int x = 0, y = 0, width, height;
			Rectangle r = this.GetNonClientRectangle();
			width = r.Width;
			height = this.GetNonClientRectangle().Height;
			
	        if (bInsidePath)
	        {
	        	width--;
	        	height--;
	        }
	        
	        path.AddLine(x + radius, y, x + width - (radius * 2), y);
	        path.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
	        path.AddLine(x + width, y + radius, x + width, y + height);
	        path.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
	        path.AddLine(x + width, y + height, x, y + height);
	        path.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
	        path.AddLine(x, y + height, x, y + radius);
	        path.AddArc(x, y, radius * 2, radius * 2, 180, 90);
			path.CloseFigure();
			
			return path;
		}

		/// <summary>
		/// Rebuilds the cache when any path is missing, and on every call when there is no title
		/// bar. It returns a rounded path only for a normal or minimized window that still has its
		/// furniture.
		/// </summary>
		private System.Drawing.Drawing2D.GraphicsPath GetFormShape(bool bInsidePath)
        {
            if (gpFormSquare == null || gpFormInside == null ||
                gpFormOutside == null || m_bNoTitleBar)
            {
                RecalculateFormPaths();
            }

            if (!m_bRemovedWindowFurniture && (this.WindowState != FormWindowState.Maximized))
            {
                if (bInsidePath)
                {
                    return gpFormInside;
                }
                else
                {
                    return gpFormOutside;
                }
            }
            else
            {
                // Maximized or furniture-free windows use the plain rectangle, so the Region
                // covers every pixel of the window.
                return gpFormSquare;
            }

        }

        private void MooseBaseForm_Load(object sender, System.EventArgs e)
        {
            MooseBaseForm_Load();
        }

        /// <summary>
        /// Has no parameters, so it can also be called directly; after the first run, m_bBaseLoaded
        /// makes further calls do nothing.
        /// </summary>
        protected void MooseBaseForm_Load()
        {
            if (!m_bBaseLoaded)
            {
                // Dropping the cache first means the shape is built from the size the form has at
                // load rather than at any earlier time.
                DisposeFormPaths();
                System.Drawing.Drawing2D.GraphicsPath path = GetFormShape(false);
                // The Region clips the window to the outline; pixels outside it are neither shown
                // nor hit-tested.
                this.Region = new Region(path);
                PositionTitleButtons();

                ClientRectangleChanged();

                m_bBaseLoaded = true;
            }
        }

        /// <summary>
        /// Setting it repaints at once; Paint reads it and also skips the gripper while maximized.
        /// </summary>
        [
            Browsable(true),
            Description("Draw a custom size gripper in the window.")
        ]
        public bool DrawMooseGripper
        {
            get
            {
                return m_bDrawGripper;
            }

            set
            {
                m_bDrawGripper = value;
                Invalidate();
            }
        }


        /// <summary>
        /// Stored flag; setting it repaints the form.
        /// </summary>
        [
            Browsable(true),
            Description("Draw a flat background rather than a fancy one.")
        ]
        public bool FlatBackground
        {
            get
            {
                return m_bFlatBackground;
            }

            set
            {
                m_bFlatBackground = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Read by CreateParams. WinForms reads CreateParams when the window handle is created, so
        /// this must be set before then to take effect.
        /// </summary>
        public bool CustomTitleBar
        {
            get
            {
                return m_bCustomTitleBar;
            }
            set
            {
                m_bCustomTitleBar = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Turns on both title drawing in Paint and title-bar dragging in MouseDown; full-screen
        /// mode clears it and leaving restores it.
        /// </summary>
        public bool DrawCustomTitleBar
        {
            get
            {
                return m_bDrawCustomTitleBar;
            }
            set
            {
                m_bDrawCustomTitleBar = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Changes how GetClientRectangle insets the top, and makes GetFormShape rebuild the paths
        /// on every call.
        /// </summary>
        public bool NoTitleBar
        {
            get
            {
                return m_bNoTitleBar;
            }
            set
            {
                m_bNoTitleBar = value;
                Invalidate();
            }
        }

		protected override CreateParams CreateParams
        {
			get
            {
				CreateParams createParams = base.CreateParams;

				// In the designer the base parameters are returned unchanged.
				if (!this.DesignMode)
                {
					if (this.CustomTitleBar)
                    {
						int dClassStyle = 0x08;  //CS_DBLCLKS;
						// Packs major and minor version into one number, for example 6.1 gives 61,
						// which passes the 51 test below and adds the drop-shadow class style.
						int osVersion = Environment.OSVersion.Version.Major * 10;
						osVersion = osVersion + Environment.OSVersion.Version.Minor;

						if (osVersion >= 51 ) //CP_WINXPSP1ISHIGH
							dClassStyle = 131072 | 8;  //CS_DROPSHADOW | CS_DBLCLKS;

						uint dwStyle = (uint)createParams.Style;
						// The mask clears only the caption bits named in the existing comment and
						// keeps every other style bit. The unchecked cast is needed because the
						// result can exceed int.MaxValue.
						dwStyle = dwStyle & 0xff3fffff;  //~WS_CAPTION

						createParams.Style = unchecked((int)dwStyle);
                        // ClassStyle is replaced outright, not combined with the base value.
                        createParams.ClassStyle = dClassStyle;
					
						// Off Mono, both maximum size and maximized bounds are clamped to the
						// working area; on Mono only the maximum size is set, to the largest
						// trackable window size.
						if (!MooseForm.Mono)
                        {
							this.MaximumSize =
								System.Windows.Forms.SystemInformation.WorkingArea.Size;
							this.MaximizedBounds = 
								System.Windows.Forms.SystemInformation.WorkingArea;
						} else {
							this.MaximumSize =
								System.Windows.Forms.SystemInformation.MaxWindowTrackSize;
						}

					}
				}

				return createParams;
			}
		}

		public string Title
		{
			get { return m_sTitle; }
			set
				{
					m_sTitle = value;
					Invalidate();
				}
		}

		#region Main Close (for modified fullform class to override

		/// <summary>
		/// Every close path here ends in this method: the close button, the mini close button and a
		/// double-click on the icon.
		/// </summary>
		protected virtual void DoExit()
		{
			this.Close();
		}
		#endregion
		#region Custom Form Buttons
		private void buttonClose_Click(object sender, System.EventArgs e)
		{
			DoExit();
		}

		private void buttonMax_Click(object sender, System.EventArgs e)
		{
			DoMaximize();
		}

		private void buttonMin_Click(object sender, System.EventArgs e)
		{
			this.WindowState = FormWindowState.Minimized;
		}

		private void buttonMoose_DoubleClick(object sender, System.EventArgs e)
		{
			DoExit();
		}

		#endregion
		
		/// <summary>
		/// A strip across the full non-client width, with the title-bar height. The default of 28
		/// on a 760-wide form gives (0,0,760,28).
		/// </summary>
		protected Rectangle GetTitleRect()
		{
			int nButtonHeight = this.m_nTitleBarHeight;
			int nButtonWidth = nButtonHeight;
			Rectangle rectTitle = new Rectangle(GetNonClientRectangle().Location, new Size(GetNonClientRectangle().Width, nButtonWidth));
			return rectTitle;
		}

		/// <summary>
		/// If no control of this form has focus, it compares the foreground window's process id
		/// with this process, so focus in another window of the same program still counts. Under
		/// Mono it is always true, and an exception leaves the ContainsFocus value.
		/// </summary>
		public bool HasFocus()
		{
        	bool bFocused = this.ContainsFocus;
			try
			{
				if (!bFocused)
				{
					if (!MooseForm.Mono) {
						IntPtr wnd = Win32.User32.GetForegroundWindow();
						uint pid = 0;
						Win32.User32.GetWindowThreadProcessId(wnd, out pid);
						Process curProc = Process.GetCurrentProcess();
						bFocused = (curProc.Id == pid);
					} else {
						bFocused = true;
					}
				}
			}
			catch
			{
			}
        
        	return bFocused;
		}

		/// <summary>
		/// Returns early when the repaint clip misses the title strip. The text starts past the
		/// icon: with the icon at X 8 and width 18, iconMargin is 8*2+18 = 34, which leaves equal
		/// space on both sides of the icon.
		/// </summary>
		protected void DrawWindowTitle(System.Drawing.Graphics g, bool bFocused)
		{
			Rectangle titleRect = GetTitleRect();
			Rectangle rcPaint = GraphicsUtils.GetClipRect(g);
			if (!titleRect.IntersectsWith(rcPaint))
			{
				return;
			}
			
			int fontSize = 14;
			// The font is fetched through the shared helper on each title paint.
			Font textFont = GetFont("Arial", fontSize, (System.Drawing.FontStyle.Bold));
			
			int iconMargin = this.buttonMoose.Location.X * 2 + this.buttonMoose.Width;
            bool bMaximized = this.WindowState == FormWindowState.Maximized;
			m_GraphicsUtils.DrawWindowTitle(g, titleRect, bFocused, Title, textFont, iconMargin, bMaximized);
		}

		protected System.Drawing.Font GetFont(string family, int size, System.Drawing.FontStyle style)
		{
			return m_GraphicsUtils.GetFont(family, size, style);
		}

		/// <summary>
		/// Deactivation queues a repaint, while activation below repaints at once through Refresh,
		/// so the active look shows immediately.
		/// </summary>
		private void MooseBaseForm_Deactivate(object sender, System.EventArgs e)
		{
			this.Invalidate();
		}

		private void MooseBaseForm_Activated(object sender, System.EventArgs e)
		{
			this.Refresh();
		}

		private void buttonMiniClose_Click(object sender, System.EventArgs e)
		{
			DoExit();
		}

		/// <summary>
		/// Toggles between maximized and normal. Off Mono it hands off to DoNormalMaximize; under
		/// Mono the maximized bounds are set to the working-area size at the origin before the
		/// state changes.
		/// </summary>
		public void DoMaximize()
		{
			if (!MooseForm.Mono) {
				this.DoNormalMaximize();
				return;
			}
			if (this.WindowState == FormWindowState.Maximized)
			{ 			
				Rectangle rectWorkingArea = Screen.GetWorkingArea(this);
				this.MaximizedBounds = new Rectangle(0, 0, rectWorkingArea.Width, rectWorkingArea.Height);
				this.WindowState = FormWindowState.Normal;
				// The maximize and restore buttons share one spot, so only one of them is visible
				// at a time.
				this.buttonNewMax.Visible = true;
				this.buttonNewRestore.Visible = false;
			}
			else
			{
				Rectangle rectWorkingArea = Screen.GetWorkingArea(this);
				this.MaximizedBounds = new Rectangle(0, 0, rectWorkingArea.Width, rectWorkingArea.Height);
				this.WindowState = FormWindowState.Maximized;
				this.buttonNewMax.Visible = false;
				this.buttonNewRestore.Visible = true;
			}
		}

		/// <summary>
		/// Logs each screen's bounds and working area, and those of the screen holding the form,
		/// then toggles the state. A logging failure is logged and does not stop the toggle.
		/// </summary>
		private void DoNormalMaximize()
		{
            try
            {
                MooseOptions.AddToLog("=============");
                MooseOptions.AddToLog("DoMaximize()");
                foreach (Screen s in Screen.AllScreens)
                {

                    MooseOptions.AddToLog("Device Name: " + s.DeviceName);
                    MooseOptions.AddToLog("Bounds: " + s.Bounds.ToString());
                    MooseOptions.AddToLog("Type: " + s.GetType().ToString());
                    MooseOptions.AddToLog("Working Area: " + s.WorkingArea.ToString());
                    MooseOptions.AddToLog("Primary Screen: " + s.Primary.ToString());
                }
                MooseOptions.AddToLog("GetWorkingArea for screen with form: " + Screen.GetWorkingArea(this));
                MooseOptions.AddToLog("GetBounds for screen with form: " + Screen.GetBounds(this));
                MooseOptions.AddToLog("screen with form is primary: " + Screen.FromControl(this).Primary);
                MooseOptions.AddToLog("devicename for screen with form: " + Screen.FromControl(this).DeviceName);
                MooseOptions.AddToLog("bpp for screen with form: " + Screen.FromControl(this).BitsPerPixel);
            }
            catch
            {
                MooseOptions.AddToLog("DoMaximize went pop");
            }
            MooseOptions.AddToLog("=============");

			System.Drawing.Rectangle rectWorkingArea;
                if (this.WindowState == FormWindowState.Maximized)
                {
                    rectWorkingArea = Screen.GetWorkingArea(this);
                    this.MaximizedBounds = rectWorkingArea;
                    // If the saved normal size is bigger than the working area, the maximum size
                    // is lowered to fit. Example: restore bounds of 1920x1200 on a 1920x1040
                    // working area give a MaximumSize of 1920x1040.
                    if(this.RestoreBounds.Width > rectWorkingArea.Size.Width || this.RestoreBounds.Height > rectWorkingArea.Size.Height)
                    {
                        this.MaximumSize = rectWorkingArea.Size;
                    }
                    this.WindowState = FormWindowState.Normal;
                    this.buttonNewMax.Visible = true;
                    this.buttonNewRestore.Visible = false;
                }
                else
                {
                    rectWorkingArea = Screen.GetWorkingArea(this);
                    this.MaximizedBounds = rectWorkingArea;
                    // The two lines below replace the per-screen bounds set just above with the
                    // working area from SystemInformation.
                    this.MaximumSize = SystemInformation.WorkingArea.Size;
                    this.MaximizedBounds = SystemInformation.WorkingArea;
                    this.WindowState = FormWindowState.Maximized;
                    this.buttonNewMax.Visible = false;
                    this.buttonNewRestore.Visible = true;
                }
                // Queues a repaint so the margins and title match the new state.
                ClientRectangleChanged();
		}
        
		/// <summary>
		/// Overridable hook run after the client area changes size or state; the base version only
		/// queues a repaint.
		/// </summary>
		public virtual void ClientRectangleChanged()
        {
			Invalidate();
			if(this.WindowState == FormWindowState.Maximized)
            {
				return;
			}
		}

		/// <summary>
		/// Brings the maximize and restore buttons in line with WindowState. Minimized counts as
		/// not normal and shows restore. In full-screen mode or without furniture, neither button
		/// is changed.
		/// </summary>
		public virtual void SortMaxButtonOut()
        {
            if (this.WindowState == FormWindowState.Normal)
            {
                if (!m_bFullScreenMode && !m_bRemovedWindowFurniture)
                {
                    buttonNewMax.Visible = true;
                    buttonNewRestore.Visible = false;
                }
            }
            else if (!m_bFullScreenMode && !m_bRemovedWindowFurniture)
            {
                buttonNewMax.Visible = false;
                buttonNewRestore.Visible = true;
            }
            
        }

        private void MooseBaseForm_Shown(object sender, System.EventArgs e)
        {
            SortMaxButtonOut();
        }
        #region Moving code

        public SizingDirection Sizing
		{
            get
            {
                return m_SizingDirection;
            }
            set
            {
                m_SizingDirection = value;
            }
        }

        /// <summary>
        /// Places the buttons leftward from the form width. With a width of 760: close at 725,
        /// maximize and restore at 696, minimize at 667, tray and dock at 638, or tray at 725 when
        /// close is hidden. The mini buttons step 20 from the right edge, or 40 when their graphic
        /// scales.
        /// </summary>
        public void PositionTitleButtons()
        {
            int nButtonHeight = 29;
            int nButtonWidth = 35;
            int nButtonMargin = 5;

            if (this.buttonNewClose.Visible == true)
			{
                this.buttonNewClose.Location = new Point(this.Width - nButtonWidth, nButtonMargin);
			}

            this.buttonNewMax.Location = new Point(this.Width - nButtonWidth - nButtonHeight, nButtonMargin);
            this.buttonNewRestore.Location = new Point(this.Width - nButtonWidth - nButtonHeight, nButtonMargin);

            if (this.buttonNewMin.Visible == true)
			{
                this.buttonNewMin.Location = new Point(this.Width - nButtonWidth - (nButtonHeight * 2), nButtonMargin);
			}

            if (this.buttonNewTray.Visible == true)
            {
				if (this.buttonNewClose.Visible == true)
				{
                	this.buttonNewTray.Location = new Point(this.Width - nButtonWidth - (nButtonHeight * 3), nButtonMargin);
                }
                else
                {
                    this.buttonNewTray.Location = new Point(this.Width - nButtonWidth, nButtonMargin);
                }
            }

            if (this.buttonNewDock.Visible == true)
            {
                this.buttonNewDock.Location = new Point(this.Width - nButtonWidth - (nButtonHeight * 3), nButtonMargin);
            }

			int nMiniCloseStep = 20;
			int nMiniUndockStep = 20;
			int nMiniButtonTop = 3;

			 if (this.buttonNewMiniClose.Visible == true && this.buttonNewMiniClose.ScaleGraphic == false)
			{
                this.buttonNewMiniClose.Location = new Point(this.Width - nMiniCloseStep, nMiniButtonTop);
			}

			if (this.buttonNewUndock.Visible == true && this.buttonNewUndock.ScaleGraphic == false)
			{
                this.buttonNewUndock.Location = new Point(this.Width - nMiniCloseStep - nMiniUndockStep, nMiniButtonTop);
			}

			if (this.buttonNewMiniClose.Visible == true && this.buttonNewMiniClose.ScaleGraphic == true)
			{
                this.buttonNewMiniClose.Location = new Point(this.Width - nMiniCloseStep * 2, nMiniButtonTop);
			}

			if (this.buttonNewUndock.Visible == true && this.buttonNewUndock.ScaleGraphic == true)
			{
                this.buttonNewUndock.Location = new Point(this.Width - nMiniCloseStep * 2 - nMiniUndockStep * 2, nMiniButtonTop);
			}
        }

        /// <summary>
        /// Runs the same rebuild as Resize, for use after the form's size or frame changes while
        /// undocking.
        /// </summary>
        public void SortOutAfterUndock()
        {
            DisposeFormPaths();
            System.Drawing.Drawing2D.GraphicsPath path = GetFormShape(false);
            this.Region = new Region(path);
            PositionTitleButtons();
        }

        /// <summary>
        /// The outline depends on the current size, so the paths and Region are rebuilt and the
        /// buttons moved on each resize.
        /// </summary>
        protected void MooseBaseForm_Resize(object sender, System.EventArgs e)
        {
            DisposeFormPaths();
            System.Drawing.Drawing2D.GraphicsPath path = GetFormShape(false);
            this.Region = new Region(path);
            PositionTitleButtons();
        }

	    /// <summary>
	    /// Ends any drag or resize. Cursor.Clip is cleared so the pointer is not left confined to
	    /// an area.
	    /// </summary>
	    private void MooseBaseForm_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            m_bFormDrag = false;
            if (this.Sizing != SizingDirection.None)
            {
                this.Sizing = SizingDirection.None;
                this.Cursor = Cursors.Default;
                Cursor.Clip = Rectangle.Empty;
            }
        }
        private void MooseBaseForm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // handle any sizing if enabled
            this.Sizing = CursorInEdgeSizingArea(e.Location);
            if (this.Sizing != SizingDirection.None)
            {
                // Example: a form at (100,100) of 400x300 has Right 500 and Bottom 400; a click at
                // (395,295) gives an offset of (500-495, 400-395) = (5,5).
                m_SizeOffset = new Point(this.Right - (e.X + this.Location.X), this.Bottom - (e.Y + this.Location.Y));
                return;
            }
            
            // A drag starts only with the left button, inside the title strip, and while the
            // custom title is drawn.
            Region rgnTitle = new Region(GetTitleRect());
            m_bFormDrag = (rgnTitle.IsVisible(e.X, e.Y) && e.Button == MouseButtons.Left && m_bDrawCustomTitleBar);

            if (m_bFormDrag) // Can't call Move while maximized...
            {
                // A double-click on the title toggles maximize instead of dragging.
                if(e.Clicks > 1)
                {
                    DoMaximize();
                    return;
                }

                if (this.WindowState == FormWindowState.Normal)
                {
					if (MooseForm.Mono) {
						m_DragStart = e.Location; // no caption drag under Mono: MouseMove moves the form
						return;
					}
                    // Can't call Move while Maximized...
                    Capture = false;
                    // Releasing capture and then sending the window a non-client button-down on
                    // the caption hands the drag to the system's own window-move loop.
                    Message msg =
                        Message.Create(Handle, WM_NCLBUTTONDOWN, (IntPtr)HT_CAPTION, IntPtr.Zero);
                    WndProc(ref msg);

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Resizing is allowed only in the normal or minimized state, outside full screen and with
        /// furniture.
        /// </summary>
        public bool Sizable()
        {
            return (WindowState != FormWindowState.Maximized && !m_bFullScreenMode && !m_bRemovedWindowFurniture);
        }

        /// <summary>
        /// Hit-tests a point against the gripper square and the four edge bands, and also sets the
        /// matching cursor as it goes. The gripper wins first, then left and right with their
        /// corners, then top and bottom. With margins of 8 on a 400x300 form: (3,3) is TopLeft,
        /// (3,150) is Left and (200,296) is Bottom.
        /// </summary>
        public SizingDirection CursorInEdgeSizingArea(Point pnt)
        {
            if (!Sizable())
            {
                return SizingDirection.None;
            }

            // hit within window...
            PointF pntClient = new PointF(pnt.X, pnt.Y);
            Rectangle rect = GetNonClientRectangle(); // only valid on a normal window

            if (m_nSizingGripSize > 0)
            {
                // Uses the inset client rectangle, so the grip square sits inside the sizing
                // bands.
                Rectangle g = this.ClientRectangle;
                RectangleF rcGrip = new RectangleF(g.Right - m_nSizingGripSize, ClientRectangle.Bottom - m_nSizingGripSize, m_nSizingGripSize, m_nSizingGripSize);
                if (rcGrip.Contains(pntClient))
                {
                    Cursor = Cursors.SizeNWSE;
                    return SizingDirection.BottomRight;
                }
            }

            // calc max areas to check 
            RectangleF left = new RectangleF(rect.Left, rect.Top, m_nSizingMarginX, rect.Height);
            RectangleF right = new RectangleF(rect.Right - m_nSizingMarginX, rect.Top, m_nSizingMarginX, rect.Height);
            RectangleF top = new RectangleF(rect.Left, rect.Top, rect.Width, m_nSizingMarginY);
            RectangleF bottom = new RectangleF(rect.Left, rect.Bottom - m_nSizingMarginY, rect.Width, m_nSizingMarginY);

            // true if on left or right side
            if (left.Contains(pntClient))
            {
                // topleft
                if (top.Contains(pntClient))
                {
                    Cursor = Cursors.SizeNWSE;
                    return SizingDirection.TopLeft;
                }
                // bottomleft
                else if (bottom.Contains(pntClient))
                {
                    Cursor = Cursors.SizeNESW;
                    return SizingDirection.BottomLeft;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                    return SizingDirection.Left;
                }
            }
            else if (right.Contains(pntClient))
            {
                // topright
                if (top.Contains(pntClient))
                {
                    Cursor = Cursors.SizeNESW;
                    return SizingDirection.TopRight;
                }
                // bottomright
                else if (bottom.Contains(pntClient))
                {
                    Cursor = Cursors.SizeNWSE;
                    return SizingDirection.BottomRight;
                }
                else
                {
                    Cursor = Cursors.SizeWE;
                    return SizingDirection.Right;
                }
            }

            // true if on top or bottom side
            if (top.Contains(pntClient))
            {
                Cursor = Cursors.SizeNS;
                return SizingDirection.Top;
            }
            else if (bottom.Contains(pntClient))
            {
                Cursor = Cursors.SizeNS;
                return SizingDirection.Bottom;
            }

            return SizingDirection.None;
        }

        /// <summary>
        /// While sizing, right and bottom edges follow the cursor plus the saved offset. Left and
        /// top edges move by the cursor's form-relative position and keep the opposite edge fixed.
        /// Example: Bounds (100,100,400,300) and a left drag to e.X = -20 give width 420 and left
        /// 80. With MinimumSize width 200 and e.X = 250, width 150 is too small, so left becomes
        /// 100+400-200 = 300 and width becomes 200.
        /// </summary>
        private void MooseBaseForm_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (Sizing != SizingDirection.None)
            {
                int left = Bounds.X;
                int top = Bounds.Y;
                int width = Bounds.Width;
                int height = Bounds.Height;

                if (Sizing == SizingDirection.Right || Sizing == SizingDirection.BottomRight || Sizing == SizingDirection.TopRight)
                {
                    width = e.X + m_SizeOffset.X;
                }

                if (Sizing == SizingDirection.Left || Sizing == SizingDirection.BottomLeft || Sizing == SizingDirection.TopLeft)
                {
                    width = Bounds.Width - e.X;
                    if (width < MinimumSize.Width)
                    {
                        left = Bounds.X + Bounds.Width - MinimumSize.Width;
                        width = MinimumSize.Width;
                    }
                    else
                    {
                        left = Bounds.X + e.X;
                    }
                }

                if (Sizing == SizingDirection.Bottom || Sizing == SizingDirection.BottomLeft || Sizing == SizingDirection.BottomRight)
                {
                    height = e.Y + m_SizeOffset.Y;
                }

                if (Sizing == SizingDirection.Top || Sizing == SizingDirection.TopLeft || Sizing == SizingDirection.TopRight)
                {
                    height = Bounds.Height - e.Y;
                    if (height < MinimumSize.Height)
                    {
                        top = Bounds.Y + Bounds.Height - MinimumSize.Height;
                        height = MinimumSize.Height;
                    }
                    else
                    {
                        top = Bounds.Y + e.Y;
                    }
                }
                // The bounds change in one call, and Refresh repaints right away so the margins
                // keep up with the drag.
                this.SetBounds(left, top, width, height);
                this.Refresh();
            }
            else if (m_bFormDrag && MooseForm.Mono)
            {
                // Mono drag: shifts the form by how far the cursor has moved from where the drag
                // started.
                this.Location = new Point(this.Location.X + e.X - m_DragStart.X, this.Location.Y + e.Y - m_DragStart.Y);
            }
            else
            {
                // With no button action, the cursor goes back to default off the edges; over an
                // edge, CursorInEdgeSizingArea has already set the sizing cursor.
                if (CursorInEdgeSizingArea(e.Location) == SizingDirection.None)
                {
                    Cursor = Cursors.Default;
                }
            }

        }

		

        private void buttonNewRestore_Click(object sender, System.EventArgs e)
        {
            DoMaximize();
        }

        #endregion
        #region Savers

        /// <summary>
        /// Does nothing if already full screen. Saving is turned off first, and the flag is set
        /// before Maximize so Sizable already reports false. Maximize then saves the current state
        /// for ExitFullscreen to put back.
        /// </summary>
        protected void EnterFullscreen()
		{
			if (!m_bFullScreenMode)
			{
				if (m_formState != null)
				{
					m_formState.DisableSave = true;
				}
				m_bFullScreenMode = true;
				
				DrawCustomTitleBar = false;
			    Maximize();
				DoEnterFullscreen();
				
                ClientRectangleChanged();
			}
		}

		/// <summary>
		/// Hides the icon and every title button except dock and the mini ones.
		/// </summary>
		protected virtual void DoEnterFullscreen()
		{
			this.buttonMoose.Visible = false;
			this.buttonNewTray.Visible = false;
            this.buttonNewMin.Visible = false;
            this.buttonNewMax.Visible = false;
            this.buttonNewRestore.Visible = false;
            this.buttonNewClose.Visible = false;
		}

		/// <summary>
		/// Reverses EnterFullscreen: Restore(this) puts back the state Maximize saved, then the
		/// buttons are reset and saving is turned on again.
		/// </summary>
		protected void ExitFullscreen()
		{
			if (m_bFullScreenMode)
			{
				m_bFullScreenMode = false;
				
				DrawCustomTitleBar = true;
                Restore(this);
				DoExitFullscreen();
				
				if (m_formState != null)
				{
					m_formState.DisableSave = false;
				}
				Invalidate(true);
                ClientRectangleChanged();
			}
		}

		/// <summary>
		/// Shows the icon again and lets SortMaxButtonOut pick between the maximize and restore
		/// buttons.
		/// </summary>
		protected virtual void DoExitFullscreen()
		{
			this.buttonMoose.Visible = true;
            SortMaxButtonOut();
		}


	    /// <summary>
	    /// Records window state, border style, top-most flag, bounds and maximum size. Restore
	    /// bounds are read only off Mono, and a failure there is logged and leaves the old value.
	    /// </summary>
	    public virtual void Save(System.Windows.Forms.Form targetForm)
	    {
			m_winState = targetForm.WindowState;
			m_brdStyle = targetForm.FormBorderStyle;
			m_topMost = targetForm.TopMost;
			m_bounds = new Rectangle(targetForm.Bounds.X, targetForm.Bounds.Y, targetForm.Bounds.Width, targetForm.Bounds.Height);
			m_oldMaxSize = targetForm.MaximumSize;
			try {
				if (!MooseForm.Mono) {
					m_oldRestoreBounds = targetForm.RestoreBounds;
				}
			} catch {
                MooseOptions.AddToLog("targetForm.RestoreBounds");
			}
		}
		
		/// <summary>
		/// Puts back the border style and clamps the maximum size to the working area of the screen
		/// holding the form. For a saved state other than normal, the form is made normal so the
		/// saved restore bounds apply, then the saved state is set again. TopMost is always cleared
		/// and IsMaximized reset so Maximize can run again.
		/// </summary>
		public virtual void Restore(MooseBaseForm targetForm)
		{
			targetForm.FormBorderStyle = m_brdStyle;
			Rectangle rect = Screen.GetWorkingArea(targetForm);
			targetForm.MaximizedBounds = new Rectangle(0, 0, rect.Width, rect.Height);
			targetForm.MaximumSize = rect.Size;
			targetForm.WindowState = m_winState;
			
			if (m_winState == FormWindowState.Normal)
			{
				targetForm.WindowState = m_winState;
				targetForm.Bounds = m_bounds;
			}
			else
			{
				targetForm.WindowState = FormWindowState.Normal;
				targetForm.Bounds = m_oldRestoreBounds;
				targetForm.WindowState = m_winState;
			}
			
			if (m_winState == FormWindowState.Normal)
			{
				this.buttonNewMax.Visible = true;
				this.buttonNewRestore.Visible = false;
			}
			else
			{
				this.buttonNewMax.Visible = false;
				this.buttonNewRestore.Visible = true;
			}
			
			targetForm.TopMost = false;
			IsMaximized = false;
	    }
		#endregion

	    /// <summary>
	    /// Under Mono the flag is forced false and nothing changes. Otherwise it enters or leaves
	    /// full screen only when the value actually changes, then stores it.
	    /// </summary>
	    public bool FullScreenMode
        {
            set
            {
				if (MooseForm.Mono) {
					m_bFullScreenMode = false;
					return;
				}
					if (!m_bFullScreenMode && value != false)
			        {
			            EnterFullscreen();
			        }
			        else if (m_bFullScreenMode && value == false)
			        {
			            ExitFullscreen();
			        }

                    m_bFullScreenMode = value;
            }
            get
            {
                return m_bFullScreenMode;
            }
        }

		/// <summary>
		/// Saves the state first, then maximizes on top of other windows. It uses the whole screen
		/// bounds rather than the working area, raising the maximum size to allow that.
		/// </summary>
		protected virtual void Maximize()
        {
			if (!IsMaximized)
			{
				IsMaximized = true;
				
				Save(this);
                this.WindowState = FormWindowState.Maximized;
                this.buttonNewMax.Visible = false;
                this.buttonNewRestore.Visible = true;
                
				this.TopMost = true;
				
				Rectangle rectScreenBounds = Screen.GetBounds(this);
				MooseOptions.AddToLog("rectScreenBounds: " + rectScreenBounds);
				try
				{
					this.MaximumSize = rectScreenBounds.Size;
				}
				catch { 
				}
				// Places the window over the full bounds of the screen it is on and shows it.
				Win32.User32.SetWindowPos(Handle, IntPtr.Zero, rectScreenBounds.X, rectScreenBounds.Y, rectScreenBounds.Width, rectScreenBounds.Height, SWP_SHOWWINDOW);
			};
		}
        #endregion


        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			// When disposing, releases the designer components and the cached outline paths before
			// the base cleanup.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
					DisposeFormPaths();
				}
			}
			base.Dispose( disposing );
		}
		#region MooseBaseForm Controls
		/// <summary>
		/// The icon picture box; its X position and width set the left margin of the title text.
		/// </summary>
		protected System.Windows.Forms.PictureBox buttonMoose;
        protected Glass.GlassButton buttonNewClose;
        protected Glass.GlassButton buttonNewMax;
        protected Glass.GlassButton buttonNewMin;

        protected System.Windows.Forms.ToolTip toolTipTitle;
		protected Glass.GlassButton buttonNewRestore;
		protected Glass.GlassButton buttonNewTray;
		protected Glass.GlassButton buttonNewDock;
		protected Glass.GlassButton buttonNewMiniClose;
		protected Glass.GlassButton buttonNewUndock;
		#endregion

		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Creates the title buttons, the icon and the tooltip, and hooks up the paint, mouse,
		/// resize and load handlers that drive this form. The button locations set here are
		/// replaced by PositionTitleButtons on load and on each resize.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MooseBaseForm));
			this.buttonMoose = new System.Windows.Forms.PictureBox();
			this.toolTipTitle = new System.Windows.Forms.ToolTip(this.components);
			this.buttonNewClose = new Glass.GlassButton();
			this.buttonNewTray = new Glass.GlassButton();
			this.buttonNewRestore = new Glass.GlassButton();
			this.buttonNewMin = new Glass.GlassButton();
			this.buttonNewMax = new Glass.GlassButton();
			this.buttonNewDock = new Glass.GlassButton();
			this.buttonNewUndock = new Glass.GlassButton();
			this.buttonNewMiniClose = new Glass.GlassButton();
			((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
			this.SuspendLayout();
			this.buttonMoose.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.buttonMoose.Image = ((System.Drawing.Image)(Moose.Properties.Resources.New_Moose_Icon_16));
			this.buttonMoose.Location = new System.Drawing.Point(8, 6);
			this.buttonMoose.Name = "buttonMoose";
			this.buttonMoose.Size = new System.Drawing.Size(18, 18);
			this.buttonMoose.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.buttonMoose.TabIndex = 55;
			this.buttonMoose.TabStop = false;
			this.buttonMoose.Visible = false;
			this.buttonMoose.DoubleClick += new System.EventHandler(this.buttonMoose_DoubleClick);
			this.buttonNewClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewClose.BackColor = System.Drawing.Color.Sienna;
			this.buttonNewClose.BackOpacityNormal = 255;
			this.buttonNewClose.BackOpacityPressed = 255;
			this.buttonNewClose.ForcePressed = false;
			this.buttonNewClose.GlowColor = System.Drawing.Color.Yellow;
			this.buttonNewClose.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewClose.Image")));
			this.buttonNewClose.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewClose.InnerBorderColor = System.Drawing.Color.IndianRed;
			this.buttonNewClose.Location = new System.Drawing.Point(446, 5);
			this.buttonNewClose.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewClose.Name = "buttonNewClose";
			this.buttonNewClose.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewClose.RoundedFactor = 0;
			this.buttonNewClose.ScaleGraphic = false;
			this.buttonNewClose.ShowSplit = false;
			this.buttonNewClose.Size = new System.Drawing.Size(28, 19);
			this.buttonNewClose.TabIndex = 59;
			this.buttonNewClose.TriStateGraphic = false;
			this.buttonNewClose.Click += new System.EventHandler(this.buttonClose_Click);
			this.buttonNewTray.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewTray.BackColor = System.Drawing.Color.Sienna;
			this.buttonNewTray.BackOpacityNormal = 255;
			this.buttonNewTray.BackOpacityPressed = 255;
			this.buttonNewTray.ForcePressed = false;
			this.buttonNewTray.GlowColor = System.Drawing.Color.Yellow;
			this.buttonNewTray.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewTray.Image")));
			this.buttonNewTray.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewTray.InnerBorderColor = System.Drawing.Color.IndianRed;
			this.buttonNewTray.Location = new System.Drawing.Point(318, 5);
			this.buttonNewTray.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewTray.Name = "buttonNewTray";
			this.buttonNewTray.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewTray.RoundedFactor = 0;
			this.buttonNewTray.ScaleGraphic = false;
			this.buttonNewTray.ShowSplit = false;
			this.buttonNewTray.Size = new System.Drawing.Size(28, 19);
			this.buttonNewTray.TabIndex = 67;
			this.buttonNewTray.TriStateGraphic = false;
			this.buttonNewRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewRestore.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewRestore.BackOpacityNormal = 127;
			this.buttonNewRestore.BackOpacityPressed = 204;
			this.buttonNewRestore.ForcePressed = false;
			this.buttonNewRestore.GlowColor = System.Drawing.Color.White;
			this.buttonNewRestore.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewRestore.Image")));
			this.buttonNewRestore.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewRestore.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewRestore.Location = new System.Drawing.Point(416, 5);
			this.buttonNewRestore.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewRestore.Name = "buttonNewRestore";
			this.buttonNewRestore.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewRestore.RoundedFactor = 0;
			this.buttonNewRestore.ScaleGraphic = false;
			this.buttonNewRestore.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewRestore.ShowSplit = false;
			this.buttonNewRestore.Size = new System.Drawing.Size(28, 19);
			this.buttonNewRestore.TabIndex = 66;
			this.buttonNewRestore.TriStateGraphic = false;
			this.buttonNewRestore.Click += new System.EventHandler(this.buttonNewRestore_Click);
			this.buttonNewMin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewMin.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewMin.BackOpacityNormal = 127;
			this.buttonNewMin.BackOpacityPressed = 204;
			this.buttonNewMin.ForcePressed = false;
			this.buttonNewMin.GlowColor = System.Drawing.Color.White;
			this.buttonNewMin.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewMin.Image")));
			this.buttonNewMin.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewMin.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewMin.Location = new System.Drawing.Point(386, 5);
			this.buttonNewMin.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewMin.Name = "buttonNewMin";
			this.buttonNewMin.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewMin.RoundedFactor = 0;
			this.buttonNewMin.ScaleGraphic = false;
			this.buttonNewMin.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewMin.ShowSplit = false;
			this.buttonNewMin.Size = new System.Drawing.Size(28, 19);
			this.buttonNewMin.TabIndex = 65;
			this.buttonNewMin.TriStateGraphic = false;
			this.buttonNewMin.Click += new System.EventHandler(this.buttonMin_Click);
			this.buttonNewMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewMax.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewMax.BackOpacityNormal = 127;
			this.buttonNewMax.BackOpacityPressed = 204;
			this.buttonNewMax.ForcePressed = false;
			this.buttonNewMax.GlowColor = System.Drawing.Color.White;
			this.buttonNewMax.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewMax.Image")));
			this.buttonNewMax.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewMax.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewMax.Location = new System.Drawing.Point(356, 5);
			this.buttonNewMax.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewMax.Name = "buttonNewMax";
			this.buttonNewMax.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewMax.RoundedFactor = 0;
			this.buttonNewMax.ScaleGraphic = false;
			this.buttonNewMax.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewMax.ShowSplit = false;
			this.buttonNewMax.Size = new System.Drawing.Size(28, 19);
			this.buttonNewMax.TabIndex = 64;
			this.buttonNewMax.TriStateGraphic = false;
			this.buttonNewMax.Click += new System.EventHandler(this.buttonMax_Click);
			this.buttonNewDock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewDock.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewDock.BackOpacityNormal = 127;
			this.buttonNewDock.BackOpacityPressed = 204;
			this.buttonNewDock.ForcePressed = false;
			this.buttonNewDock.GlowColor = System.Drawing.Color.White;
			this.buttonNewDock.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewDock.Image")));
			this.buttonNewDock.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewDock.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewDock.Location = new System.Drawing.Point(279, 5);
			this.buttonNewDock.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewDock.Name = "buttonNewDock";
			this.buttonNewDock.OuterBorderColor = System.Drawing.Color.Black;
			this.buttonNewDock.RoundedFactor = 0;
			this.buttonNewDock.ScaleGraphic = false;
			this.buttonNewDock.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewDock.ShowSplit = false;
			this.buttonNewDock.Size = new System.Drawing.Size(28, 19);
			this.buttonNewDock.TabIndex = 68;
			this.buttonNewDock.TriStateGraphic = false;
			this.buttonNewUndock.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewUndock.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewUndock.BackOpacityNormal = 127;
			this.buttonNewUndock.BackOpacityPressed = 204;
			this.buttonNewUndock.ForcePressed = false;
			this.buttonNewUndock.GlowColor = System.Drawing.Color.White;
			this.buttonNewUndock.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewUndock.Image")));
			this.buttonNewUndock.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewUndock.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewUndock.Location = new System.Drawing.Point(200, 10);
			this.buttonNewUndock.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewUndock.Name = "buttonNewUndock";
			this.buttonNewUndock.RoundedFactor = 0;
			this.buttonNewUndock.ScaleGraphic = false;
			this.buttonNewUndock.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewUndock.ShowSplit = false;
			this.buttonNewUndock.Size = new System.Drawing.Size(15, 15);
			this.buttonNewUndock.TabIndex = 70;
			this.buttonNewUndock.TriStateGraphic = false;
			this.buttonNewMiniClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonNewMiniClose.BackColor = System.Drawing.Color.Transparent;
			this.buttonNewMiniClose.BackOpacityNormal = 127;
			this.buttonNewMiniClose.BackOpacityPressed = 204;
			this.buttonNewMiniClose.ForcePressed = false;
			this.buttonNewMiniClose.GlowColor = System.Drawing.Color.White;
			this.buttonNewMiniClose.Image = ((System.Drawing.Image)(resources.GetObject("buttonNewMiniClose.Image")));
			this.buttonNewMiniClose.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
			this.buttonNewMiniClose.InnerBorderColor = System.Drawing.Color.Transparent;
			this.buttonNewMiniClose.Location = new System.Drawing.Point(235, 9);
			this.buttonNewMiniClose.Margin = new System.Windows.Forms.Padding(0);
			this.buttonNewMiniClose.Name = "buttonNewMiniClose";
			this.buttonNewMiniClose.RoundedFactor = 0;
			this.buttonNewMiniClose.ScaleGraphic = false;
			this.buttonNewMiniClose.ShineColor = System.Drawing.Color.Transparent;
			this.buttonNewMiniClose.ShowSplit = false;
			this.buttonNewMiniClose.Size = new System.Drawing.Size(15, 15);
			this.buttonNewMiniClose.TabIndex = 69;
			this.buttonNewMiniClose.TriStateGraphic = false;
			this.buttonNewMiniClose.Click += new System.EventHandler(this.buttonMiniClose_Click);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Gainsboro;
			this.ClientSize = new System.Drawing.Size(760, 341);
			this.Controls.Add(this.buttonNewUndock);
			this.Controls.Add(this.buttonNewMiniClose);
			this.Controls.Add(this.buttonNewDock);
			this.Controls.Add(this.buttonNewTray);
			this.Controls.Add(this.buttonNewRestore);
			this.Controls.Add(this.buttonNewMin);
			this.Controls.Add(this.buttonNewMax);
			this.Controls.Add(this.buttonNewClose);
			this.Controls.Add(this.buttonMoose);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (System.Byte)(0));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "MooseBaseForm";
			this.Deactivate += new System.EventHandler(this.MooseBaseForm_Deactivate);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.MooseBaseForm_Paint);
			this.Resize += new System.EventHandler(this.MooseBaseForm_Resize);
			this.Shown += new System.EventHandler(this.MooseBaseForm_Shown);
			this.Activated += new System.EventHandler(this.MooseBaseForm_Activated);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MooseBaseForm_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MooseBaseForm_MouseMove);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MooseBaseForm_MouseDown);
			this.Load += new System.EventHandler(this.MooseBaseForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}

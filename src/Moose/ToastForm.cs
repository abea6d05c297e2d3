/*
 * Shows a borderless now-playing notification that moves or fades into the bottom-right corner of
 * the screen's working area, stays for a while, then leaves and closes itself. Callers give it
 * track details, a cover image, a display mode and options through SetDetails, then call
 * ShowYourself. StartDisplay places the window and starts timerShow. When the show animation
 * settles, timerShow hands over to timerHold. timerHold's tick starts timerHide, and timerHide
 * closes the form once the exit animation finishes. All drawing goes into a cached off-screen
 * bitmap that is rebuilt only when the client size changes, and a click stops every timer and
 * closes at once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;

namespace Moose
{
    public class ToastForm : MooseBaseForm
    {
        /// <summary>
        /// Win32 values used by ShowYourself: the topmost z-order handle, the flag that keeps
        /// SetWindowPos from activating the window, and ShowWindow commands.
        /// </summary>
        private const Int32 HWND_TOPMOST = -1;
        private const UInt32 SWP_NOACTIVATE = 0x0010;
        private const Int32 SW_SHOWNOACTIVATE = 4;
        private const Int32 SW_SHOW = 5;
        /// <summary>
        /// When false, each slide step is clamped so the window stops exactly on its resting edge.
        /// When true, a step may pass that edge and the one-pixel correction branches in
        /// timerShow_Tick walk it back.
        /// </summary>
        private bool            m_bAllowOvershoot;
        private System.Windows.Forms.Timer timerShow;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Working-area width and height, recorded by StartDisplay and used as the bottom-right
        /// corner for every position target, so they must be set before any timer ticks.
        /// </summary>
        private int X;
        private int Y;
        /// <summary>
        /// Opacity change per FadeIn tick on the way in; m_dFadeOut is the matching step on the way
        /// out. Both stay at 0.01 until FadeStep is set.
        /// </summary>
        private double m_dFadeIn = 0.01;
        private double m_dFadeOut = 0.01;
        private System.Windows.Forms.Timer timerHide;
        private System.Windows.Forms.Timer timerHold;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Panel panelPicture;
        /// <summary>
        /// Private clone made in SetDetails; this form disposes it in Dispose or when GetTextLines
        /// replaces the text with a warning.
        /// </summary>
        private Image m_imgCover;
        /// <summary>
        /// Pixels moved per tick by the slide modes, upward or leftward when showing and by
        /// m_nPopdownRate when hiding.
        /// </summary>
        private int m_nPopupRate = 8;
        private int m_nPopdownRate = 8;
        /// <summary>
        /// Target opacity for FadeIn, and the starting opacity for the slide modes so they are not
        /// nearly transparent while moving.
        /// </summary>
        private double m_dHoldOpacity = 0.95;
        /// <summary>
        /// Millisecond intervals for timerShow, timerHide and timerHold, copied into the timers by
        /// the constructor and by the property setters.
        /// </summary>
        private int m_nShowRate = 10;
        private int m_nHideRate = 10;
        private int m_nHoldTime = 3000;
        private PlayerInfo m_NowPlayingInfo;
        private MooseOptions.ToastDisplay m_eDisplayMode;
        private MooseOptions m_Options;
        /// <summary>
        /// Rendered toast image reused by Toast_Paint until the client size changes.
        /// </summary>
        private Image m_ToastBitmap;
        /// <summary>
        /// Selects the no-activate topmost path in ShowYourself and separate Top/Left assignment in
        /// SetLocation.
        /// </summary>
        private bool m_bNewDisplayMethod = true;

        public int FadeStep
        {
            get
            {
                return m_nPopupRate;
            }
            set
            {
                // One value drives both slide rates and both fade steps. For example, 8 gives
                // 8/600 ≈ 0.0133 opacity per tick, so fading from 0 up to the default hold opacity
                // of 0.95 takes about 72 ticks.
                m_nPopupRate = m_nPopdownRate = value;
                m_dFadeIn = m_dFadeOut = (double)value/(100*6);
            }
        }

        public double HoldOpacity
        {
            get
            {
                return m_dHoldOpacity;
            }
            set
            {
                m_dHoldOpacity = value;
            }
        }
        public int ShowRate
        {
            get
            {
                return m_nShowRate;
            }
            set
            {
                m_nShowRate = value;
                // The running timer's interval changes immediately, so an animation already under
                // way speeds up or slows down. Windows Forms timers reject intervals below 1.
                timerShow.Interval = value;
            }
        }
        public int HideRate
        {
            get
            {
                return m_nHideRate;
            }
            set
            {
                m_nHideRate = value;
                timerHide.Interval = value;
            }
        }
        public int HoldTime
        {
            get
            {
                return m_nHoldTime;
            }
            set
            {
                m_nHoldTime = value;
                timerHold.Interval = value;
            }
        }
        public Image ImgCover
        {
            get
            {
                return m_imgCover;
            }
        }

        public void ShowYourself()
        {
            // The window is positioned by StartDisplay, shown without taking focus, then raised to
            // topmost without activation. The fallback branch activates and shows normally, and
            // Show raises Load, whose handler calls StartDisplay.
            if (m_bNewDisplayMethod && !MooseForm.Mono)
            {
                StartDisplay();
                Win32.User32.ShowWindow(Handle, SW_SHOWNOACTIVATE);
                Win32.User32.SetWindowPos(Handle, new IntPtr(HWND_TOPMOST), Left, Top, Width, Height, SWP_NOACTIVATE);
            }
            else
            {
                Activate();
                Show();
            }
        }
        public void SetLocation(Point pntNewLocation)
        {
            // The old method sets both coordinates through Location in one assignment; the new
            // method sets Top and then Left.
            if (m_bNewDisplayMethod)
            {
                Top = pntNewLocation.Y;
                Left = pntNewLocation.X;
            }
            else
            {
                Location = pntNewLocation;
            }
        }
        /// <summary>
        /// The designer sets the timer intervals to fixed numbers; they are overwritten with the
        /// field defaults here. The base-form layout values are then adjusted for a frameless
        /// toast.
        /// </summary>
        public ToastForm()
        {
            InitializeComponent();
            timerShow.Interval = m_nShowRate;
            timerHide.Interval = m_nHideRate;
            timerHold.Interval = m_nHoldTime;
            m_nTitleBarHeight = 0;
            m_nSizingMarginX = 3;
            m_nSizingMarginY = 3;
            m_nBorderPathRadius = 6;
        }

        /// <summary>
        /// The components container owns the three timers. The cover clone and the cached bitmap
        /// belong to this form and are released here as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                if (m_imgCover != null)
                {
                    m_imgCover.Dispose();
                    m_imgCover = null;
                }
                if (m_ToastBitmap != null)
                {
                    m_ToastBitmap.Dispose();
                    m_ToastBitmap = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// textBox1 and panelPicture are hidden. They only supply positions and sizes that DrawText
        /// and DrawCover read when painting.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Drawing.Drawing2D.GraphicsPath graphicsPath1 = new System.Drawing.Drawing2D.GraphicsPath();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToastForm));
            this.timerShow = new System.Windows.Forms.Timer(this.components);
            this.timerHide = new System.Windows.Forms.Timer(this.components);
            this.timerHold = new System.Windows.Forms.Timer(this.components);
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.panelPicture = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonNewClose
            // 
            this.buttonNewClose.Location = new System.Drawing.Point(436, 5);
            this.buttonNewClose.Visible = false;
            // 
            // buttonNewMax
            // 
            this.buttonNewMax.Location = new System.Drawing.Point(407, 5);
            this.buttonNewMax.Visible = false;
            // 
            // buttonNewMin
            // 
            this.buttonNewMin.Location = new System.Drawing.Point(378, 5);
            this.buttonNewMin.Visible = false;
            // 
            // buttonNewRestore
            // 
            this.buttonNewRestore.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonNewRestore.Location = new System.Drawing.Point(407, 5);
            this.buttonNewRestore.Visible = false;
            // 
            // buttonNewTray
            // 
            this.buttonNewTray.Location = new System.Drawing.Point(349, 5);
            this.buttonNewTray.Visible = false;
            // 
            // buttonNewDock
            // 
            this.buttonNewDock.Location = new System.Drawing.Point(349, 5);
            this.buttonNewDock.Visible = false;
            // 
            // buttonNewMiniClose
            // 
            this.buttonNewMiniClose.Location = new System.Drawing.Point(451, 3);
            this.buttonNewMiniClose.Visible = false;
            // 
            // buttonNewUndock
            // 
            this.buttonNewUndock.Location = new System.Drawing.Point(431, 3);
            this.buttonNewUndock.Visible = false;
            // 
            // timerShow
            // 
            this.timerShow.Interval = 10;
            this.timerShow.Tick += new System.EventHandler(this.timerShow_Tick);
            // 
            // timerHide
            // 
            this.timerHide.Interval = 10;
            this.timerHide.Tick += new System.EventHandler(this.timerHide_Tick);
            // 
            // timerHold
            // 
            this.timerHold.Interval = 3000;
            this.timerHold.Tick += new System.EventHandler(this.timerHold_Tick);
            // 
            // textBox1
            // 
            this.textBox1.BackColor = System.Drawing.Color.AliceBlue;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Font = new System.Drawing.Font("Verdana", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBox1.Location = new System.Drawing.Point(156, 14);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(295, 115);
            this.textBox1.TabIndex = 8;
            this.textBox1.Text = "this is what happens when you put too much text in";
            this.textBox1.Visible = false;
            // 
            // panelPicture
            // 
            this.panelPicture.Location = new System.Drawing.Point(18, 13);
            this.panelPicture.Name = "panelPicture";
            this.panelPicture.Size = new System.Drawing.Size(115, 115);
            this.panelPicture.TabIndex = 11;
            this.panelPicture.Visible = false;
            // 
            // ToastForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.BackColor = System.Drawing.Color.AliceBlue;
            this.ClientSize = new System.Drawing.Size(465, 142);
            this.Controls.Add(this.panelPicture);
            this.Controls.Add(this.textBox1);
            this.CustomTitleBar = true;
            this.DoubleBuffered = true;
            graphicsPath1.FillMode = System.Drawing.Drawing2D.FillMode.Alternate;
            this.FormOutside = graphicsPath1;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ToastForm";
            this.NoTitleBar = true;
            this.Opacity = 0.95;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Load += new System.EventHandler(this.ToastForm_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Toast_Paint);
            this.Click += new System.EventHandler(this.ToastForm_Click);
            this.Controls.SetChildIndex(this.textBox1, 0);
            this.Controls.SetChildIndex(this.panelPicture, 0);
            this.Controls.SetChildIndex(this.buttonMoose, 0);
            this.Controls.SetChildIndex(this.buttonNewClose, 0);
            this.Controls.SetChildIndex(this.buttonNewMax, 0);
            this.Controls.SetChildIndex(this.buttonNewMin, 0);
            this.Controls.SetChildIndex(this.buttonNewRestore, 0);
            this.Controls.SetChildIndex(this.buttonNewTray, 0);
            this.Controls.SetChildIndex(this.buttonNewDock, 0);
            this.Controls.SetChildIndex(this.buttonNewMiniClose, 0);
            this.Controls.SetChildIndex(this.buttonNewUndock, 0);
            ((System.ComponentModel.ISupportInitialize)(this.buttonMoose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Load runs the same placement and show start as the new display path in ShowYourself.
        /// </summary>
        private void ToastForm_Load(object sender, EventArgs e)
        {
            StartDisplay();
        }
        /// <summary>
        /// Places the window at its starting point for the current mode and starts the show timer;
        /// timerShow_Tick then moves it step by step to the resting point (X - Width, Y - Height).
        /// </summary>
        private void StartDisplay()
        {
            X = Screen.GetWorkingArea(this).Width;
            Y = Screen.GetWorkingArea(this).Height;
            MooseOptions.ToastDisplay eDisplayMode = m_eDisplayMode;
            // UpThenRight appears like TrayPopup; timerHide_Tick later makes it leave like
            // RightSlide.
            if (eDisplayMode == MooseOptions.ToastDisplay.UpThenRight)
            {
                eDisplayMode = MooseOptions.ToastDisplay.TrayPopup;
            }
            switch (eDisplayMode)
            {
                case MooseOptions.ToastDisplay.TrayPopup:
                    // The top edge starts one full window height below the working area's bottom,
                    // out of view. With Y = 1040, Height = 142 and rate 8, it begins at 1182 and
                    // needs 36 ticks to reach 898, the last step clamped.
                    SetLocation(new Point(X - this.Width, Y + this.Height));
                    Opacity = m_dHoldOpacity; /* not starting as nearly transparent */
                    break;
                // Starts in its final corner but fully transparent; timerShow_Tick raises the
                // opacity.
                case MooseOptions.ToastDisplay.FadeIn:
                    SetLocation(new Point(X - this.Width, Y - this.Height));
                    Opacity = 0;
                    break;
                // Starts transparent in place so the first show tick can paint it and then make it
                // visible in one step.
                case MooseOptions.ToastDisplay.Instant:
                    SetLocation(new Point(X - this.Width, Y - this.Height));
                    Opacity = 0;
                    break;
                // The left edge starts on the working area's right boundary, so the window begins
                // just off-screen.
                case MooseOptions.ToastDisplay.RightSlide:
                    SetLocation(new Point(X, Y - this.Height));
                    Opacity = m_dHoldOpacity; /* not starting as nearly transparent */
                    break;
            }
            timerShow.Enabled = true;
            timerShow.Start();
        }
        /// <summary>
        /// Each tick advances the entrance animation by one step. Once the window is in place, or
        /// at full hold opacity, it stops itself and starts the hold timer.
        /// </summary>
        private void timerShow_Tick(object sender, EventArgs e)
        {
            bool bShowing = false;
            MooseOptions.ToastDisplay eDisplayMode = m_eDisplayMode;
            if (eDisplayMode == MooseOptions.ToastDisplay.UpThenRight)
            {
                eDisplayMode = MooseOptions.ToastDisplay.TrayPopup;
            }
            switch (eDisplayMode)
            {
                case MooseOptions.ToastDisplay.TrayPopup:
                    {
                        int nWindowY = this.Location.Y;
                        // Above the target means the window is still rising. Without overshoot the
                        // new top is clamped to Y - Height so it lands exactly.
                        if (nWindowY > Y - this.Height)
                        {
                            int nWindowNewY = nWindowY - m_nPopupRate;
                            if (!m_bAllowOvershoot && nWindowNewY < ( Y - this.Height))
                            {
                                nWindowNewY = Y - this.Height;
                            }
                            SetLocation(new Point(X - this.Width, nWindowNewY));
                        }
                        else if (nWindowY < Y - this.Height)
                        {
                            SetLocation(new Point(X - this.Width, nWindowY + 1));
                        }
                        else
                        {
                            bShowing = true;
                        }
                    }
                    break;
                case MooseOptions.ToastDisplay.RightSlide:
                    {
                        int nWindowX = this.Location.X;
                        // Same scheme as TrayPopup but horizontal: move left by the popup rate,
                        // clamp unless overshoot is allowed, then creep back one pixel.
                        if (nWindowX > X - this.Width)
                        {
                            int nWindowNewX = nWindowX - m_nPopupRate;
                            if (!m_bAllowOvershoot && nWindowNewX < (X - this.Width))
                            {
                                nWindowNewX = X - this.Width;
                            }
                            SetLocation(new Point(nWindowNewX, Y - this.Height));
                        }
                        else if (nWindowX < X - this.Width)
                        {
                            SetLocation(new Point(nWindowX + 1, Y - this.Height));
                        }
                        else
                        {
                            bShowing = true;
                        }
                    }
                    break;
                case MooseOptions.ToastDisplay.FadeIn:
                    {
                        // The position is reapplied on every tick, and opacity grows until it
                        // reaches or passes m_dHoldOpacity. At the default 0.01 step from 0, that
                        // takes 95 ticks.
                        SetLocation(new Point(X - this.Width, Y - this.Height));
                        double dOpacity = this.Opacity;
                        if (dOpacity < m_dHoldOpacity)
                        {
                            this.Opacity += m_dFadeIn;
                        }
                        else
                        {
                            bShowing = true;
                        }
                    }
                    break;
                case MooseOptions.ToastDisplay.Instant:
                    {
                        // Refresh paints the content while the window is still transparent, so it
                        // appears fully drawn in the same tick its opacity jumps to the hold
                        // value.
                        SetLocation(new Point(X - this.Width, Y - this.Height));
                        this.Refresh();
                        Opacity = m_dHoldOpacity;
                        bShowing = true;
                    }
                    break;
                // Any other mode counts as already shown, so it goes straight to the hold phase.
                default:
                    // an unknown animaton type?
                    bShowing = true;
                    break;
            }
            // Only one of the show and hold timers runs at a time; the hold interval sets how long
            // the toast stays before leaving.
            if (bShowing)
            {
                timerShow.Stop();
                timerShow.Enabled = false;
                /* Leaving it off the screen for ever could suck, so remove it after some time */
                timerHold.Start();
                timerHold.Enabled = true;
            }
        }
        /// <summary>
        /// Each tick moves the exit animation one step and closes the form when it ends.
        /// </summary>
        private void timerHide_Tick(object sender, EventArgs e)
        {
            // The hold timer is stopped on every hide tick, so its Tick no longer fires while the
            // toast is leaving.
            timerHold.Stop();
            timerHold.Enabled = false;
            bool bHiding = false;
            MooseOptions.ToastDisplay eDisplayMode = m_eDisplayMode;
            if (eDisplayMode == MooseOptions.ToastDisplay.UpThenRight)
            {
                eDisplayMode = MooseOptions.ToastDisplay.RightSlide;
            }
            switch (eDisplayMode)
            {
                case MooseOptions.ToastDisplay.TrayPopup:
                    {
                        int nWindowY = this.Location.Y;
                        // Drops by the popdown rate until the top edge reaches the working area's
                        // bottom, Y.
                        if (nWindowY < Y)
                        {
                            SetLocation(new Point(X - this.Width, nWindowY + m_nPopdownRate));
                        }
                        else
                        {
                            bHiding = true;
                        }
                    }
                    break;
                case MooseOptions.ToastDisplay.RightSlide:
                    {
                        int nWindowX = this.Location.X;
                        // Slides right until the left edge reaches the working area's right
                        // boundary, X.
                        if (nWindowX < X)
                        {
                            SetLocation(new Point(nWindowX + m_nPopdownRate, Y - this.Height));
                        }
                        else
                        {
                            bHiding = true;
                        }
                    }
                    break;
                case MooseOptions.ToastDisplay.FadeIn:
                    {
                        double dOpacity = this.Opacity;
                        // Fades down by m_dFadeOut until Opacity is no longer above zero.
                        if (dOpacity > 0)
                        {
                            this.Opacity -= m_dFadeOut;
                        }
                        else
                        {
                            bHiding = true;
                        }
                    }
                    break;
                // Instant has no exit animation; it closes on the first hide tick.
                case MooseOptions.ToastDisplay.Instant:
                    bHiding = true;
                    break;
                default:
                    // an unknown animaton type?
                    bHiding = true;
                    break;
            }
            if (bHiding)
            {
                timerHide.Stop();
                timerHide.Enabled = false;
                // Closing ends the toast's life; the timers are already stopped.
                Close();
            }
        }
        /// <summary>
        /// The hold timer itself is stopped by the first timerHide tick, not here.
        /// </summary>
        private void timerHold_Tick(object sender, EventArgs e)
        {
            /* All done with the notification - close things */
            timerHide.Start();
            timerHide.Enabled = true;
        }

        public PlayerInfo NowPlayingInfo
        {
            get { return m_NowPlayingInfo; }
            set { m_NowPlayingInfo = value; }
        }
        /// <summary>
        /// Must run before the toast is shown, since the animation mode and the text come from what
        /// is stored here. The cover is cloned so the caller may dispose its own image.
        /// </summary>
        public void SetDetails(PlayerInfo info, Image img, MooseOptions.ToastDisplay eDisplayMode, MooseOptions frmOptions)
        {
            MooseBaseForm_Load();
            try
            {
                this.NowPlayingInfo = info;
                this.m_imgCover = null;
                if (img != null)
                {
                    this.m_imgCover = (Image)img.Clone();
                }
                this.m_eDisplayMode = eDisplayMode;
                this.m_Options = frmOptions;
            }
            catch
            {
                m_imgCover = null;
                MooseOptions.AddToLog("EXCEPTION: setting Toast details");
            }
            // A cover with an alpha channel counts as no cover here, the same test DrawCover and
            // DrawText use. Showing a cover widens the window by 100 pixels, from 388 to 488.
            // DrawText may change the height later.
            bool bShowCover = (ImgCover != null && !MooseBaseForm.m_GraphicsUtils.ImageHasAlpha(ImgCover));
            if (bShowCover)
            {
                this.ClientSize = new Size(488, 126);
            }
            else
            {
                this.ClientSize = new Size(388, 126);
            }
        }
        /// <summary>
        /// Draws the whole toast into m_ToastBitmap once and then copies that bitmap to the screen
        /// on each paint. Any exception is swallowed, leaving that paint incomplete.
        /// </summary>
        private void Toast_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // A hidden or zero-width window is not drawn, which also avoids creating a
                // zero-sized bitmap.
                if ( (this.Visible == false) || (this.ClientRectangle.Width == 0) )
                {
                    return;
                }

                // update display
                // This adds a bit of load, but eliminates all the artefacts that don't go away otherwise
                // as it is an unavoidable draw of everything, it has to be off-screen.
                Graphics g1 = e.Graphics;
                if ( m_ToastBitmap != null )
                {
                    // A size change makes the cache stale. This covers DrawText resizing the
                    // window: the next paint sees a different height and rebuilds.
                    if (m_ToastBitmap.Height != ClientRectangle.Height || m_ToastBitmap.Width != ClientRectangle.Width)
                    {
                        m_ToastBitmap.Dispose();
                        m_ToastBitmap = null;
                    }
                }

                if (m_ToastBitmap == null )
                {
                    m_ToastBitmap = new Bitmap(ClientRectangle.Width, ClientRectangle.Height);
                    Graphics g2 = Graphics.FromImage(m_ToastBitmap);

                    GraphicsUtils.ApplyRenderQuality(g2, GraphicsUtils.RenderQualityNP);
                    if(GraphicsUtils.RenderQualityNP> 0)
                    {
                        g2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                    }
                    Rectangle rectFormArea = new Rectangle(new Point(0, 0), new Size(ClientRectangle.Width, ClientRectangle.Height));
                    // Complex backgrounds get a white base first; DrawBackground then paints over
                    // it.
                    if(m_GraphicsUtils.BackgroundCycleMode == MooseOptions.BackgroundMode.Complex)
                    {
                        g2.FillRectangle(Brushes.White, rectFormArea);
                    }
                    m_GraphicsUtils.DrawBackground(g2, rectFormArea, null);
                    // The drawing order matters: background, then text panel, then cover, then
                    // border, each painted over the last.
                    DrawText(g2);
                    DrawCover(g2);
                    DrawFormBorder(g2);
                    g2.Dispose();
                }

                GraphicsUtils.ApplyRenderQuality(g1, GraphicsUtils.RenderQualityNP);
                if (GraphicsUtils.RenderQualityNP > 0)
                {
                    g1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                }
                // The same render quality is applied to the screen Graphics before the cached
                // image is copied at the client origin.
                g1.DrawImage(m_ToastBitmap, new Point(ClientRectangle.X, ClientRectangle.Y));
            }
            catch
            {
            }
        }
        /// <summary>
        /// Draws an opaque cover as a square the width of panelPicture, centred vertically. With
        /// the 126-pixel height and a 115-pixel panel, it sits at (18, 5).
        /// </summary>
        private void DrawCover(Graphics g)
        {
            if (ImgCover != null && !MooseBaseForm.m_GraphicsUtils.ImageHasAlpha(ImgCover))
            {
                int nSize = panelPicture.Size.Width;
                int nYScaled = (ClientRectangle.Height - nSize) / 2;
                Rectangle rectPosition = new Rectangle(panelPicture.Location.X, nYScaled, nSize, nSize);
                m_GraphicsUtils.DrawCoverImage(g, rectPosition, ImgCover, GraphicsUtils.CoverImageStyle.RoundedOutline, 5);
            }
        }
        private void GetTextLines(out string sLine1, out string sLine2, out string sLine3, out string sLine4)
        {
            sLine1 = "";
            sLine2 = "";
            sLine3 = "";
            sLine4 = "";
            // If reading the player info throws, the lines keep whatever was set before the
            // failure, and the problem is logged.
            try
            {
                int nTrackNum = NowPlayingInfo.PlayingTrackNum;
                if (nTrackNum > 0)
                {
                    // A track number of 7 gives the prefix "07 - "; numbers of 0 or below get no
                    // prefix.
                    sLine1 = String.Format("{0} - ", nTrackNum.ToString("00"));
                }
                sLine1 += NowPlayingInfo.PlayingTitle;
                sLine2 = NowPlayingInfo.PlayingArtist;
                string sAlbum = NowPlayingInfo.PlayingAlbum;
                if (sAlbum.Length > 0)
                {
                    sLine3 = NowPlayingInfo.PlayingAlbum;
                }
                else if (NowPlayingInfo.CurrentTitle.Length > 0)
                {
                    sLine3 = NowPlayingInfo.CurrentTitle;
                }

                double nSongDuration = NowPlayingInfo.GetDuration();
                if (nSongDuration > 0)
                {
                    // For a duration of 245.7 seconds, the minutes are 4 and the seconds are
                    // (int)5.7 = 5, giving "04:05".
                    int nMinute = (int)((nSongDuration) / 60);
                    int nSecond = (int)((nSongDuration) % 60);

                    sLine4 = String.Format("{0}:{1}", nMinute.ToString("00"), nSecond.ToString("00"));
                }
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: Toast DrawText 1");
            }

            // Nothing playing, and we are connected - so display the reason
            if (String.IsNullOrEmpty(NowPlayingInfo.PlayingTitle))
            {
                string sErrorText = GetServerWarningText();
                if (!String.IsNullOrEmpty(sErrorText))
                {
                    sLine1 = sErrorText;
                    sLine2 = sLine3 = sLine4 = "";
                    if (m_imgCover != null)
                    {
                        m_imgCover.Dispose();
                    }
                    m_imgCover = null;
                }
            }
        }
        /// <summary>
        /// The rectangle is one pixel short in each direction so the right and bottom outline
        /// strokes fall inside the bitmap.
        /// </summary>
        private void DrawFormBorder(Graphics g)
        {
            Rectangle rectBorder = new Rectangle(0, 0, ClientRectangle.Width - 1, ClientRectangle.Height - 1);
            m_GraphicsUtils.DrawBigRoundedRect(g, rectBorder, 0, 2, Color.MidnightBlue, Color.MidnightBlue);
            g.DrawRectangle(Pens.MidnightBlue, rectBorder);
        }
        /// <summary>
        /// Lays out and draws the text panel. Labels go in a narrow left column and values in a
        /// wider column to the right, each row placed below the previous one. The window height can
        /// change to fit the text.
        /// </summary>
        private void DrawText(Graphics g)
        {
            string sLine1, sLine2, sLine3, sLine4;
            GetTextLines(out sLine1, out sLine2, out sLine3, out sLine4);

            int nTextBoxLocationX = this.textBox1.Location.X;
            int nTextBoxWidth = this.textBox1.Size.Width;

            bool bMoveText = true;

            // Without an opaque cover, the panel starts at the picture's x position (18) instead
            // of the text box's (156). bMoveText is cleared so the height is always recalculated
            // below.
            if (ImgCover == null || MooseBaseForm.m_GraphicsUtils.ImageHasAlpha(ImgCover))
            {
                nTextBoxLocationX = this.panelPicture.Location.X;
                nTextBoxWidth = this.textBox1.Size.Width;

                bMoveText = false;
            }

            // draw a background box with an outline
            Rectangle rectBorderText = new Rectangle(nTextBoxLocationX, panelPicture.Location.Y, ClientRectangle.Width - nTextBoxLocationX - 16, ClientRectangle.Height - (panelPicture.Location.Y * 2));
            MooseBaseForm.m_GraphicsUtils.DrawBigRoundedRect(g, rectBorderText);

            // then draw the text over it
            StringFormat drawFormatC = new StringFormat();
            drawFormatC.Trimming = StringTrimming.None;
            SolidBrush brushText = new SolidBrush(Color.FromArgb(255, 0, 0, 0));

            // Text is kept 8 pixels inside the panel outline on every side.
            rectBorderText.Inflate(-8, -8);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

            this.BackColor = MooseBaseForm.m_GraphicsUtils.BackgroundColour;

            Font titleFont2 = GetFont("Verdana", 16, FontStyle.Bold);
            if (!String.IsNullOrEmpty(sLine1) && String.IsNullOrEmpty(sLine2) && String.IsNullOrEmpty(sLine3) && String.IsNullOrEmpty(sLine4))
            {
                MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont2, rectBorderText, drawFormatC, sLine1, true, false, false);
            }
            else
            {
                int nNewLineModX1 = 4;
                int nNewLineModX2 = 0;
                int nNewLineModX3 = 10; /* to provide a space after the catagory of text - Track, Album, Artist, Length*/

                Font titleFont1 = GetFont("Verdana", 10, FontStyle.Regular);

                Rectangle newRect = new Rectangle(rectBorderText.Location, new Size(rectBorderText.Width, rectBorderText.Height));

                SizeF sizeTheText1;
                // The width of this sample label sets the label column; every value rectangle
                // starts that far to the right.
                sizeTheText1 = g.MeasureString("Length:=", titleFont1, rectBorderText.Width, drawFormatC);

                newRect = new Rectangle(newRect.Location, new Size(rectBorderText.Width, (int)sizeTheText1.Height));
                // draw title text
                if (String.IsNullOrEmpty(sLine2) && String.IsNullOrEmpty(sLine4))
                {
                    MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont1, newRect, drawFormatC, "Playing:", false, false, false);
                }
                else
                {
                    MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont1, newRect, drawFormatC, "Track:", false, false, false);
                }
                // Moves the row 5 pixels up before the larger value text is drawn beside the
                // label.
                newRect.Y -= 5;

                // Width left for values after the label column; every MeasureString below wraps at
                // this width.
                int nMaxSongTitleWidth = rectBorderText.Width - (int)sizeTheText1.Width;
                SizeF sizeTheText2 = g.MeasureString(sLine1, titleFont2, nMaxSongTitleWidth, drawFormatC);

                float fMaxTextWidthInCurrentBlock = sizeTheText2.Width + sizeTheText1.Width;

                newRect = new Rectangle(new Point(newRect.Location.X + (int)sizeTheText1.Width, newRect.Location.Y), new Size(nMaxSongTitleWidth, (int)sizeTheText2.Height));

                // draw Song title text
                RectangleF drawRectLine1 =MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont2, newRect, drawFormatC, sLine1, true, false, false);
                if (drawRectLine1 != RectangleF.Empty)
                {
                    sizeTheText2.Height = drawRectLine1.Height + nNewLineModX1;
                }

                titleFont2 = GetFont("Verdana", 16, FontStyle.Regular);
                SizeF sizeTheText3 = g.MeasureString(sLine2, titleFont2, nMaxSongTitleWidth, drawFormatC);

                if (fMaxTextWidthInCurrentBlock < sizeTheText3.Width)
                {
                    fMaxTextWidthInCurrentBlock = sizeTheText3.Width;
                }
                // The artist value sits under the title row, its height plus 4 pixels further
                // down.
                Rectangle rectLine2 = new Rectangle(new Point(rectBorderText.Location.X + (int)sizeTheText1.Width, newRect.Y + newRect.Height + nNewLineModX1 + nNewLineModX2), new Size(nMaxSongTitleWidth, (int)sizeTheText3.Height));
                RectangleF drawRectLine2 = MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont2, rectLine2, drawFormatC, sLine2, true, false, false);
                if (drawRectLine2 != RectangleF.Empty)
                {
                    sizeTheText3.Height = drawRectLine2.Height + nNewLineModX1;
                }

                // The artist label sits 4 pixels below its value row, and the label is drawn only
                // when an artist exists.
                Rectangle rectArtist = new Rectangle(new Point(rectBorderText.Location.X, newRect.Y + newRect.Height + nNewLineModX1 + nNewLineModX2 + 4), new Size(rectBorderText.Width, (int)sizeTheText3.Height));
                if (!String.IsNullOrEmpty(sLine2))
                {
                    MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont1, rectArtist, drawFormatC, "Artist:", false, false, false);
                }
                rectArtist.Y -= 6;

                SizeF sizeTheText1b = g.MeasureString(sLine3, titleFont2, nMaxSongTitleWidth, drawFormatC);

                if (fMaxTextWidthInCurrentBlock < sizeTheText1b.Width)
                {
                    fMaxTextWidthInCurrentBlock = sizeTheText1b.Width;
                }

                // The album row starts 10 pixels below the artist rectangle.
                Rectangle rectLine3 = new Rectangle(new Point(rectBorderText.Location.X + (int)sizeTheText1.Width, rectArtist.Y + rectArtist.Height + nNewLineModX3), new Size(nMaxSongTitleWidth, (int)sizeTheText1b.Height));
                RectangleF drawRectLine3 = MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont2, rectLine3, drawFormatC, sLine3, true, false, false);
                if (drawRectLine3 != RectangleF.Empty)
                {
                    sizeTheText1b.Height = drawRectLine3.Height + nNewLineModX1;
                }

                if (!String.IsNullOrEmpty(sLine3))
                {
                    rectLine3 = new Rectangle(new Point(rectBorderText.Location.X, rectArtist.Y + rectArtist.Height + nNewLineModX3 + 4), new Size(rectBorderText.Width, (int)sizeTheText1b.Height));
                    if (!String.IsNullOrEmpty(sLine3) && !String.IsNullOrEmpty(sLine2))
                    {
                        MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont1, rectLine3, drawFormatC, "Album:", false, false, false);
                    }
                    rectLine3.Y -= 4;
                }

                SizeF sizeTheText4 = g.MeasureString(sLine4, titleFont2, nMaxSongTitleWidth, drawFormatC);

                if (fMaxTextWidthInCurrentBlock < sizeTheText4.Width)
                {
                    fMaxTextWidthInCurrentBlock = sizeTheText4.Width;
                }

                Rectangle rectLine4 = new Rectangle(new Point(rectBorderText.Location.X + (int)sizeTheText1.Width, rectLine3.Y + rectLine3.Height + nNewLineModX3), new Size(nMaxSongTitleWidth, (int)sizeTheText4.Height));
                RectangleF drawRectLine4 = MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont2, rectLine4, drawFormatC, sLine4, true, false, false);
                if (drawRectLine4 != RectangleF.Empty)
                {
                    sizeTheText4.Height = drawRectLine4.Height + nNewLineModX1;
                }
                Rectangle rectLength = new Rectangle(new Point(rectBorderText.Location.X, rectLine3.Y + rectLine3.Height + nNewLineModX3), new Size(rectBorderText.Width, (int)sizeTheText4.Height));
                rectLength.Y += 4;
                // The length label is shown only when both a length and an artist are present.
                if (!String.IsNullOrEmpty(sLine4) && !String.IsNullOrEmpty(sLine2))
                {
                    MooseBaseForm.m_GraphicsUtils.DrawStringToWindow(g, titleFont1, rectLength, drawFormatC, "Length:", false, false, false);
                }

                /* work out the size of the window to accomodate the blocks of text */
                int nRequiredHeight = rectLine4.Y + rectLine4.Height + newRect.Y;
                // The window is resized when there is no cover, when the text is taller than the
                // cover plus 20 (135), or when it does not fit the current height. Toast_Paint
                // notices the size change and redraws on the next paint.
                if ((bMoveText == false) || (nRequiredHeight > panelPicture.Width + 20) || ((nRequiredHeight + m_nSizingMarginY * 2) > this.Height))
                {
                    this.Height = nRequiredHeight + m_nSizingMarginY * 2;
                }

                // Stars are drawn in a 20-pixel strip that starts 15 pixels above the panel's
                // bottom.
                Rectangle rectForRating = new Rectangle(rectBorderText.X, rectBorderText.Bottom - 15, rectBorderText.Width - 8, 20);
                DrawTrackRating(g, rectForRating, m_NowPlayingInfo.PlayingRating);
            }

            drawFormatC.Dispose();
            brushText.Dispose();
        }

        /// <summary>
        /// Explains why nothing is playing. It checks in this order: no server version yet, power
        /// off, no player name, and otherwise idle, with a suffix for stop or pause. Each branch
        /// produces non-empty text.
        /// </summary>
        private string GetServerWarningText()
        {
            string sErrorText = "";
            if(String.IsNullOrEmpty(MooseForm.NowPlaying.ServerInfo.Version))
            {
                sErrorText = "Awaiting server";
            }
            else if (NowPlayingInfo.Power == false)
            {
                if (String.IsNullOrEmpty(NowPlayingInfo.PlayerName))
                {
                    sErrorText = "Connected to SlimServer (version " + MooseForm.NowPlaying.ServerInfo.Version + "), but not connected to a player";
                }
                else
                {
                    sErrorText = "Connected to SlimServer (version " + MooseForm.NowPlaying.ServerInfo.Version + "), player (" + NowPlayingInfo.PlayerName + "), but the power is off";
                }
            }
            else if (String.IsNullOrEmpty(NowPlayingInfo.PlayerName))
            {
                sErrorText = "Connected to SlimServer (version " + MooseForm.NowPlaying.ServerInfo.Version + "), but not connected to a player";
            }
            else
            {
                sErrorText = "Connected to SlimServer (version " + MooseForm.NowPlaying.ServerInfo.Version + "), player (" + NowPlayingInfo.PlayerName + "), but nothing is playing";
                if (NowPlayingInfo.GetMode() == "stop" )
                {
                    sErrorText += " as the player is stopped";
                }
                if (NowPlayingInfo.GetMode() == "pause")
                {
                    sErrorText += " as the player is paused";
                }

            }
            return sErrorText;
        }
        /// <summary>
        /// Draws five stars right to left for ratings above zero; zero and negative ratings draw
        /// nothing. Positions numbered above the rating use the second image. For a rating of 3,
        /// the two rightmost stars use the B image and the three to their left use the A image.
        /// </summary>
        private void DrawTrackRating(Graphics g, Rectangle rectRating, int nRating)
        {
            if (nRating == 0)
            {
                return;
            }
            try
            {
                if (nRating > -1)
                {
                    Assembly assem = Assembly.GetAssembly(this.GetType());
                    Bitmap bitmapStarA = new Bitmap(assem.GetManifestResourceStream("Moose.icons.star3a12.png"));
                    Bitmap bitmapStarB = new Bitmap(assem.GetManifestResourceStream("Moose.icons.star3b12.png"));

                    int nRatingMax = 5;

                    // The first star is drawn flush with the strip's right edge, and each later
                    // star moves one star width to the left.
                    int nStarX = rectRating.Location.X + rectRating.Width - bitmapStarA.Width;
                    for (int z = nRatingMax; z > 0; z--)
                    {
                        int star = 0;
                        if (z > nRating)
                        {
                            star = 1;
                        }

                        if (nRating == 0)
                        {
                            star = 1;
                        }

                        Rectangle imageLocationStar = new Rectangle(nStarX, rectRating.Location.Y, bitmapStarA.Width, bitmapStarA.Height);
                        if (star == 0)
                        {
                            g.DrawImage(bitmapStarA, imageLocationStar);
                        }
                        else
                        {
                            g.DrawImage(bitmapStarB, imageLocationStar);
                        }

                        nStarX -= bitmapStarA.Width;
                    }
                    bitmapStarA.Dispose();
                    bitmapStarB.Dispose();
                }
            }
            catch
            {
                MooseOptions.AddToLog("EXCEPTION: Drawing toast track rating info");
            }
        }

        /// <summary>
        /// Ends the toast at once on a click. Each timer is stopped in its own try so a failure on
        /// one does not keep the others running or prevent Close.
        /// </summary>
        private void ToastForm_Click(object sender, EventArgs e)
        {
            try
            {
                timerShow.Stop();
                timerShow.Enabled = false;
            }
            catch
            {
            }
            try
            {
                timerHide.Stop();
                timerHide.Enabled = false;
            }
            catch
            {
            }
            try
            {
                timerHold.Stop();
                timerHold.Enabled = false;
            }
            catch
            {
            }
            Close();
        }

    }
}

/*
 * Draws its Text as an outlined shape. The string becomes a GraphicsPath that is stroked with a
 * border pen and filled with the foreground colour. The pen, brush and path are fields reused on
 * every paint. Property setters update them and invalidate the control, so OnPaint rebuilds the
 * path with current values. The window gets the WS_EX_TRANSPARENT extended style, and its handle
 * is recreated whenever the control moves.
 */
namespace Moose
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public class OutlineLabel : Control
    {
        private float m_borderSize = 2.5f;
        private Color m_borderColour = Color.White;
        private Point m_drawingPoint;
        /// <summary>
        /// Pen, path and brush are created once here, kept in step by the property setters and
        /// released in Dispose.
        /// </summary>
        private Pen m_drawingPen;
        private SizeF m_drawingSize;
        private GraphicsPath m_drawingPath;
        private SolidBrush m_drawingForeBrush;

        public OutlineLabel()
        {
            this.m_drawingPath = new GraphicsPath();
            this.m_drawingPen = new Pen(new SolidBrush(this.m_borderColour), this.m_borderSize);
            this.m_drawingPen.LineJoin = LineJoin.Bevel;
            this.m_drawingForeBrush = new SolidBrush(this.ForeColor);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.DoubleBuffered = true;

            base.Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            base.Invalidate();
        }

        public ContentAlignment m_textalign = ContentAlignment.TopLeft;
        protected void OnTextAlignChanged(EventArgs e)
        {
            base.Invalidate();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            base.Invalidate();
        }

        protected override void OnForeColorChanged(EventArgs e)
        {
            // The brush is updated before the base handler so any repaint it causes already uses
            // the new colour.
            this.m_drawingForeBrush.Color = base.ForeColor;
            base.OnForeColorChanged(e);
            base.Invalidate();
        }

        [DefaultValue(ContentAlignment.TopLeft), Description("Determins the position of the text within the label"), Category("Appearance"), Browsable(true)]
        private ContentAlignment TextAlign
        {
            get
            {
                return this.m_textalign;
            }
            set
            {
                this.m_textalign = value;
                this.OnTextAlignChanged(new EventArgs());
                base.Invalidate();
            }
        }

        [Category("Appearance"), Description("The border's thickness"), Browsable(true), DefaultValue(2.5f)]
        public float BorderSize
        {
            get
            {
                return this.m_borderSize;
            }
            set
            {
                this.m_borderSize = value;
                // A zero size makes the pen transparent without changing its width, and a non-zero
                // size restores BorderColor and sets the width.
                if (value == 0f)
                {
                    this.m_drawingPen.Color = Color.Transparent;
                }
                else
                {
                    this.m_drawingPen.Color = this.BorderColor;
                    this.m_drawingPen.Width = value;
                }
                // OnTextChanged is used here to invalidate the control.
                this.OnTextChanged(EventArgs.Empty);
            }
        }

        [Description("The border color of this component"), DefaultValue(typeof(Color), "White"), Browsable(true), Category("Appearance")]
        public Color BorderColor
        {
            get
            {
                return this.m_borderColour;
            }
            set
            {
                this.m_borderColour = value;
                // While the size is zero the pen stays transparent, and the new colour takes
                // effect once BorderSize becomes non-zero.
                if (this.BorderSize != 0f)
                {
                    this.m_drawingPen.Color = value;
                }
                base.Invalidate();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.m_drawingForeBrush != null)
                {
                    this.m_drawingForeBrush.Dispose();
                }
                if (this.m_drawingPath != null)
                {
                    this.m_drawingPath.Dispose();
                }
                if (this.m_drawingPen != null)
                {
                    this.m_drawingPen.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns the largest X and Y over all path points, which is the extent measured from the
        /// origin. Example: points reaching X 98.4 and Y 19.7 give 98.4 by 19.7.
        /// </summary>
        private SizeF MeasurePath(GraphicsPath path)
        {
            SizeF sizeMax = new SizeF(0f, 0f);
            foreach (PointF pt in path.PathPoints)
            {
                if (pt.X > sizeMax.Width)
                {
                    sizeMax.Width = pt.X;
                }
                if (pt.Y > sizeMax.Height)
                {
                    sizeMax.Height = pt.Y;
                }
            }
            return sizeMax;
        }

        /// <summary>
        /// Recreating the handle on every move makes the transparent window repaint against what
        /// now lies beneath it.
        /// </summary>
        protected override void OnMove(EventArgs e)
        {
            base.RecreateHandle();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                createParams.ExStyle |= (int)Win32.WindowLong.WindowExStyles.WS_EX_TRANSPARENT;
                return createParams;
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            this.OnDoPaint(e.Graphics, e);
        }

        /// <summary>
        /// Draws nothing when Text is empty. The path is built first at the origin only to measure
        /// the text, then rebuilt at the computed point to be stroked, then rebuilt again to be
        /// filled and stroked once more, so the outline lies over the fill's edges.
        /// </summary>
        public void OnDoPaint(Graphics g, PaintEventArgs e)
        {
            if (this.Text.Length != 0)
            {
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.CompositingQuality = CompositingQuality.HighQuality;
                this.m_drawingPath.Reset();
                // Converts points to pixels at the device's vertical resolution. Example: 12 pt at
                // 96 dpi gives 96 * 12 / 72 = 16.
                float emSize = (g.DpiY * this.Font.SizeInPoints) / 72f;
                this.m_drawingPath.AddString(this.Text, this.Font.FontFamily, (int)this.Font.Style, emSize, new Point(0, 0), StringFormat.GenericTypographic);
                this.m_drawingSize = this.MeasurePath(this.m_drawingPath);
                // Adds the border width plus 5 to both sides. Example: a 100 by 20 extent with a
                // 2.5 border becomes 107.5 by 27.5.
                this.m_drawingSize.Height += this.m_borderSize + 5f;
                this.m_drawingSize.Width += this.m_borderSize + 5f;
                // AutoSize ignores TextAlign and places the text at the top-left padding.
                if (this.AutoSize)
                {
                    this.m_drawingPoint.X = this.Padding.Left;
                    this.m_drawingPoint.Y = this.Padding.Top;
                }
                else
                {
                    if ((this.TextAlign == ContentAlignment.TopLeft) || (this.TextAlign == ContentAlignment.MiddleLeft) || (this.TextAlign == ContentAlignment.BottomLeft))
                    {
                        this.m_drawingPoint.X = this.Padding.Left;
                    }
                    else if ((this.TextAlign == ContentAlignment.TopCenter) || (this.TextAlign == ContentAlignment.MiddleCenter) || (this.TextAlign == ContentAlignment.BottomCenter))
                    {
                        // ToSize truncates, so 107.5 becomes 107, and in a 200-wide label X is
                        // (200 - 107) / 2 = 46. Right alignment gives 200 - (Padding.Right + 107).
                        this.m_drawingPoint.X = (this.Width - this.m_drawingSize.ToSize().Width) / 2;
                    }
                    else
                    {
                        this.m_drawingPoint.X = this.Width - (this.Padding.Right + this.m_drawingSize.ToSize().Width);
                    }
                    if ((this.TextAlign == ContentAlignment.TopLeft) || ((this.TextAlign == ContentAlignment.TopCenter) || (this.TextAlign == ContentAlignment.TopRight)))
                    {
                        this.m_drawingPoint.Y = this.Padding.Top;
                    }
                    else if ((this.TextAlign == ContentAlignment.MiddleLeft) || ((this.TextAlign == ContentAlignment.MiddleCenter) || (this.TextAlign == ContentAlignment.MiddleRight)))
                    {
                        this.m_drawingPoint.Y = (this.Height - this.m_drawingSize.ToSize().Height) / 2;
                    }
                    else
                    {
                        this.m_drawingPoint.Y = this.Height - (this.Padding.Bottom + this.m_drawingSize.ToSize().Height);
                    }
                }
                this.m_drawingPath.Reset();
                this.m_drawingPath.AddString(this.Text, this.Font.FontFamily, (int)this.Font.Style, emSize, this.m_drawingPoint, StringFormat.GenericTypographic);
                g.DrawPath(this.m_drawingPen, this.m_drawingPath);
                this.m_drawingPath.Reset();
                this.m_drawingPath.AddString(this.Text, this.Font.FontFamily, (int)this.Font.Style, emSize, this.m_drawingPoint, StringFormat.GenericTypographic);
                g.FillPath(this.m_drawingForeBrush, this.m_drawingPath);
                g.DrawPath(this.m_drawingPen, this.m_drawingPath);
            }
        }
    }
}

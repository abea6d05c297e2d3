/*
 * A focusable horizontal slider that paints itself: a rounded bar, an elapsed part filled up to
 * the thumb, the thumb, and an optional focus rectangle. Mouse presses and drags, the wheel and
 * keys all become sets of Value. Presses and drags set it straight from XToValue. The wheel and
 * keys go through ChangeBy, which steps from the current value and clamps. Each set repaints and
 * raises ValueChanged. Painting and hit testing both use BarRect, so ValueToX and XToValue map
 * over the same span, and the range stays 0..100 because the minimum and maximum have no setters.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// The volume slider (0..100) of the now-playing window. A negative Value means muted at that volume
    /// (as the server reports it) and is drawn as 0. ValueChanged is raised on every set of Value.
    /// </summary>
    public class VolumeSlider : Control
    {
        /// <summary>
        /// Holds whatever was last set; only values above the maximum are clamped, so negatives
        /// stay as given.
        /// </summary>
        private int m_nValue;
        private int m_nMinimum = 0;
        private int m_nMaximum = 100;
        /// <summary>
        /// True from a left press until the next mouse up, whichever button is released.
        /// </summary>
        private bool m_bDragging;

        private Color m_colBarInner = Color.AliceBlue;
        private Color m_colBarOuter = Color.AliceBlue;
        private Color m_colBarPen = Color.DimGray;
        private Color m_colElapsedInner = Color.LightSteelBlue;
        private Color m_colElapsedOuter = Color.LightSteelBlue;
        private Color m_colThumbInner = Color.SlateGray;
        private Color m_colThumbOuter = Color.LightSlateGray;
        private Color m_colThumbPen = Color.DimGray;
        private Size m_sizeBorderRoundRect = new Size(8, 8);
        private Size m_sizeThumbRoundRect = new Size(4, 4);
        private bool m_bDrawFocusRectangle = true;
        private uint m_nLargeChange = 5;
        private uint m_nSmallChange = 1;
        private int m_nThumbSize = 8;
        private int m_nThumbHeight = 16;

        public event EventHandler ValueChanged;

        public VolumeSlider()
        {
            // UserPaint with AllPaintingInWmPaint and OptimizedDoubleBuffer lets OnPaint draw
            // everything into a buffer, and ResizeRedraw is needed because BarRect depends on the
            // size. Selectable lets the control take focus for keys. SupportsTransparentBackColor
            // must be set before the next line, as WinForms rejects a transparent BackColor
            // otherwise.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            BackColor = Color.Transparent;
        }

        public int Value
        {
            get { return m_nValue; }
            set
            {
                // ValueChanged is raised again even when the value is unchanged; OnMouseMove
                // checks for a change itself to avoid that while dragging.
                if (value > m_nMaximum)
                {
                    value = m_nMaximum;
                }
                m_nValue = value;
                Invalidate();
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool IsDragging()
        {
            return m_bDragging;
        }

        #region appearance
        public Color BarInnerColor { get { return m_colBarInner; } set { m_colBarInner = value; Invalidate(); } }
        public Color BarOuterColor { get { return m_colBarOuter; } set { m_colBarOuter = value; Invalidate(); } }
        public Color BarPenColor { get { return m_colBarPen; } set { m_colBarPen = value; Invalidate(); } }
        public Color ElapsedInnerColor { get { return m_colElapsedInner; } set { m_colElapsedInner = value; Invalidate(); } }
        public Color ElapsedOuterColor { get { return m_colElapsedOuter; } set { m_colElapsedOuter = value; Invalidate(); } }
        public Color ThumbInnerColor { get { return m_colThumbInner; } set { m_colThumbInner = value; Invalidate(); } }
        public Color ThumbOuterColor { get { return m_colThumbOuter; } set { m_colThumbOuter = value; Invalidate(); } }
        public Color ThumbPenColor { get { return m_colThumbPen; } set { m_colThumbPen = value; Invalidate(); } }
        public Size BorderRoundRectSize { get { return m_sizeBorderRoundRect; } set { m_sizeBorderRoundRect = value; Invalidate(); } }
        public Size ThumbRoundRectSize { get { return m_sizeThumbRoundRect; } set { m_sizeThumbRoundRect = value; Invalidate(); } }
        public bool DrawFocusRectangle { get { return m_bDrawFocusRectangle; } set { m_bDrawFocusRectangle = value; Invalidate(); } }
        public uint LargeChange { get { return m_nLargeChange; } set { m_nLargeChange = value; } }
        public uint SmallChange { get { return m_nSmallChange; } set { m_nSmallChange = value; } }
        /// <summary>
        /// Thumb sizes are kept at 1 pixel or more.
        /// </summary>
        public int ThumbSize { get { return m_nThumbSize; } set { m_nThumbSize = Math.Max(value, 1); Invalidate(); } }
        public int ThumbHeight { get { return m_nThumbHeight; } set { m_nThumbHeight = Math.Max(value, 1); Invalidate(); } }
        #endregion

        #region geometry
        private Rectangle BarRect
        {
            get
            {
                // The bar is a quarter of the control's height, at least 3 pixels, centred
                // vertically, and inset by half a thumb at each end so the thumb at 0 or 100 stays
                // inside. With Width 108, Height 20 and ThumbSize 8 it is X 4, Y 7, width 99,
                // height 5. The width is kept at 1 or more so XToValue never divides by zero.
                int nHeight = Math.Max(Height / 4, 3);
                return new Rectangle(m_nThumbSize / 2, (Height - nHeight) / 2, Math.Max(Width - m_nThumbSize - 1, 1), nHeight);
            }
        }

        private int ValueToX(int nValue)
        {
            Rectangle bar = BarRect;
            nValue = Math.Max(nValue, m_nMinimum); // muted (negative) is drawn as 0
            // The long product keeps value times width from overflowing. With the bar above, value
            // 50 gives 4 + 50*99/100 = 4 + 49 = 53.
            return bar.Left + (int)((long)(nValue - m_nMinimum) * bar.Width / Math.Max(m_nMaximum - m_nMinimum, 1));
        }

        private int XToValue(int x)
        {
            Rectangle bar = BarRect;
            // This is the inverse of ValueToX, rounded to the nearest step. x 53 gives
            // (53-4)*100/99 = 49.49, so 49, one less than the 50 that mapped to 53, since both
            // directions lose fractions. Positions left or right of the bar clamp to 0 or 100.
            int nValue = m_nMinimum + (int)Math.Round((double)(x - bar.Left) * (m_nMaximum - m_nMinimum) / bar.Width);
            return Math.Min(Math.Max(nValue, m_nMinimum), m_nMaximum);
        }

        private void ChangeBy(int nChange)
        {
            // A muted (negative) value is first raised to 0, so a step up by 1 from -30 gives 1,
            // not -29 or 31; the result is then clamped to 0..100.
            int nValue = Math.Min(Math.Max(Math.Max(m_nValue, m_nMinimum) + nChange, m_nMinimum), m_nMaximum);
            Value = nValue;
        }
        #endregion

        #region mouse and keys
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                // Taking focus lets the arrow keys work right after a click and brings up the
                // focus rectangle. Capturing the mouse keeps moves coming while the pointer is
                // dragged past either end, where XToValue clamps.
                Focus();
                Capture = true;
                m_bDragging = true;
                // The value jumps to the clicked point at once, not only once the mouse moves.
                Value = XToValue(e.X);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_bDragging)
            {
                int nValue = XToValue(e.X);
                // Only changed values are set, so ValueChanged fires once per step rather than
                // once per pixel moved.
                if (nValue != m_nValue)
                {
                    Value = nValue;
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_bDragging = false;
            Capture = false;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Delta is 120 per wheel notch. Multiplying before dividing gives one SmallChange per
            // notch (240 with SmallChange 1 gives 2), while a partial delta such as 60 with
            // SmallChange 1 gives 0 and changes nothing.
            ChangeBy((int)m_nSmallChange * e.Delta / 120);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys would otherwise move focus to another control; claiming them here sends
            // them to OnKeyDown.
            switch (keyData)
            {
                case Keys.Left: case Keys.Right: case Keys.Up: case Keys.Down:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            switch (e.KeyCode)
            {
                // Left and Down lower the value and Right and Up raise it, by SmallChange. Page
                // keys step by LargeChange, and Home and End go straight to 0 or 100.
                case Keys.Left: case Keys.Down: ChangeBy(-(int)m_nSmallChange); break;
                case Keys.Right: case Keys.Up: ChangeBy((int)m_nSmallChange); break;
                case Keys.PageDown: ChangeBy(-(int)m_nLargeChange); break;
                case Keys.PageUp: ChangeBy((int)m_nLargeChange); break;
                case Keys.Home: Value = m_nMinimum; break;
                case Keys.End: Value = m_nMaximum; break;
            }
        }

        /// <summary>
        /// The focus rectangle depends on Focused, so a focus change needs a repaint.
        /// </summary>
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        #endregion

        static GraphicsPath RoundRect(Rectangle rect, Size size)
        {
            GraphicsPath path = new GraphicsPath();
            // Corner sizes are limited to the rectangle so no arc reaches outside it; a zero or
            // negative size falls back to a plain rectangle.
            int dx = Math.Min(size.Width, rect.Width), dy = Math.Min(size.Height, rect.Height);
            if (dx <= 0 || dy <= 0)
            {
                path.AddRectangle(rect);
                return path;
            }
            // The four quarter arcs run clockwise from the top-left corner. GraphicsPath joins
            // them with straight lines, and CloseFigure adds the last edge.
            path.AddArc(rect.X, rect.Y, dx, dy, 180, 90);
            path.AddArc(rect.Right - dx, rect.Y, dx, dy, 270, 90);
            path.AddArc(rect.Right - dx, rect.Bottom - dy, dx, dy, 0, 90);
            path.AddArc(rect.X, rect.Bottom - dy, dx, dy, 90, 90);
            path.CloseFigure();
            return path;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle bar = BarRect;
            // This is computed once and used both to end the elapsed part and to centre the thumb.
            int nThumbX = ValueToX(m_nValue);

            using (GraphicsPath path = RoundRect(bar, m_sizeBorderRoundRect))
            {
                // The gradient runs top to bottom (90 degrees) over a rectangle one pixel taller
                // than the bar at top and bottom.
                using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(bar.X, bar.Y - 1, bar.Width, bar.Height + 2), m_colBarOuter, m_colBarInner, 90f))
                {
                    g.FillPath(brush, path);
                }
                // The elapsed part is the bar clipped at the thumb centre. Filling the whole
                // rounded path under a clip keeps the rounded left end. At value 0 or when muted
                // the width is 0 and nothing is drawn.
                Rectangle elapsed = new Rectangle(bar.X, bar.Y, nThumbX - bar.X, bar.Height);
                if (elapsed.Width > 0)
                {
                    // The old clip is saved and put back so the outline and thumb below draw
                    // unclipped.
                    Region oldClip = g.Clip;
                    g.SetClip(elapsed, CombineMode.Intersect);
                    using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(bar.X, bar.Y - 1, bar.Width, bar.Height + 2), m_colElapsedOuter, m_colElapsedInner, 90f))
                    {
                        g.FillPath(brush, path);
                    }
                    g.Clip = oldClip;
                }
                using (Pen pen = new Pen(m_colBarPen))
                {
                    // The outline is drawn after both fills so neither covers it.
                    g.DrawPath(pen, path);
                }
            }

            // The thumb is kept at least one pixel shorter than the control so it fits, and is
            // centred both on the value's x position and vertically.
            int nThumbHeight = Math.Min(m_nThumbHeight, Height - 1);
            Rectangle thumb = new Rectangle(nThumbX - m_nThumbSize / 2, (Height - nThumbHeight) / 2, m_nThumbSize, nThumbHeight);
            using (GraphicsPath path = RoundRect(thumb, m_sizeThumbRoundRect))
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(thumb.X - 1, thumb.Y, thumb.Width + 2, thumb.Height), m_colThumbOuter, m_colThumbInner, 0f))
            using (Pen pen = new Pen(m_colThumbPen))
            {
                g.FillPath(brush, path);
                g.DrawPath(pen, path);
            }

            // The focus rectangle is drawn round the whole control, and only while it has focus.
            if (m_bDrawFocusRectangle && Focused)
            {
                ControlPaint.DrawFocusRectangle(g, new Rectangle(0, 0, Width - 1, Height - 1));
            }
        }
    }
}

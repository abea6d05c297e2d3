/*
 * Paints its own strip and button backgrounds but leaves drop-down menus to the professional
 * renderer. Other strips get a vertical gradient and no border. Hovered, pressed or checked items
 * get a translucent rounded fill with an outline, drawn by FillRounded.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Moose
{
    /// <summary>
    /// The menu and tool strip look of Moose (Windows only; under Mono the default renderer is kept):
    /// a soft gradient strip and rounded, translucent highlights.
    /// </summary>
    public class AlphaStripRenderer : ToolStripProfessionalRenderer
    {
        public AlphaStripRenderer()
        {
            RoundedEdges = true;
        }

        protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
        {
            // Drop-down menus keep the base renderer's background.
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBackground(e);
                return;
            }
            Rectangle rect = new Rectangle(Point.Empty, e.ToolStrip.Size);
            // A gradient brush cannot be built on an empty rectangle, so zero-size strips are
            // skipped.
            if (rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            Color col = e.ToolStrip.BackColor;
            // The brush rectangle reaches one pixel past the strip at the top and bottom, so the
            // painted rows fall just inside the gradient. The gradient runs from the back colour
            // lightened by 0.6 at the top to the plain back colour at the bottom.
            using (LinearGradientBrush brush = new LinearGradientBrush(new Rectangle(0, -1, rect.Width, rect.Height + 2),
                ControlPaint.Light(col, 0.6f), col, LinearGradientMode.Vertical))
            {
                e.Graphics.FillRectangle(brush, rect);
            }
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Only drop-downs get a border; every other strip is drawn without one.
            if (e.ToolStrip is ToolStripDropDown)
            {
                base.OnRenderToolStripBorder(e);
            }
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            RenderHighlight(e);
        }

        protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e)
        {
            ToolStripButton button = e.Item as ToolStripButton;
            // Checked buttons always get the stronger blue fill, whether or not they are hovered.
            // The hover highlight is not drawn on top.
            if (button != null && button.Checked)
            {
                FillRounded(e.Graphics, new Rectangle(Point.Empty, e.Item.Size), Color.FromArgb(110, Color.SteelBlue), Color.FromArgb(180, Color.MidnightBlue));
                return;
            }
            RenderHighlight(e);
        }

        private static void RenderHighlight(ToolStripItemRenderEventArgs e)
        {
            if (!e.Item.Selected && !e.Item.Pressed)
            {
                return;
            }
            // The highlight is inset 2 pixels at each side and 1 pixel at the top and bottom.
            Rectangle rect = new Rectangle(2, 1, e.Item.Width - 4, e.Item.Height - 2);
            // A pressed item is more opaque (alpha 150) than a hovered one (90).
            int nAlpha = e.Item.Pressed ? 150 : 90;
            FillRounded(e.Graphics, rect, Color.FromArgb(nAlpha, Color.LightSkyBlue), Color.FromArgb(160, Color.SteelBlue));
        }

        private static void FillRounded(Graphics g, Rectangle rect, Color colFill, Color colPen)
        {
            if (rect.Width <= 1 || rect.Height <= 1)
            {
                return;
            }
            // Shrunk by one pixel so the outline's right and bottom edges land inside the item,
            // since DrawPath draws on the far edge of the rectangle.
            rect.Width -= 1;
            rect.Height -= 1;
            SmoothingMode sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (GraphicsPath path = GraphicsUtils.GetRoundedRect(rect, 3))
            using (SolidBrush brush = new SolidBrush(colFill))
            using (Pen pen = new Pen(colPen))
            {
                g.FillPath(brush, path);
                g.DrawPath(pen, path);
            }
            // Restored so later drawing on the same Graphics keeps its original smoothing mode.
            g.SmoothingMode = sm;
        }
    }
}

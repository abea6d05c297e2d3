// Stand-in for TheBaseClassLibrary.DraggableTabControl (no package serves it).
// Moose uses it through TabControl members only.
using System.Drawing;
using System.Windows.Forms;

namespace TheBaseClassLibrary
{
    /// <summary>
    /// A TabControl whose tabs can be put in another order by dragging them with the mouse.
    /// </summary>
    public class DraggableTabControl : TabControl
    {
        private TabPage m_pageDragged;
        private Point m_ptDown;

        private TabPage TabAt(Point pt)
        {
            for (int i = 0; i < TabCount; i++)
            {
                if (GetTabRect(i).Contains(pt))
                {
                    return TabPages[i];
                }
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            m_pageDragged = e.Button == MouseButtons.Left ? TabAt(e.Location) : null;
            m_ptDown = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_pageDragged == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            Size drag = SystemInformation.DragSize;
            if (System.Math.Abs(e.X - m_ptDown.X) < drag.Width && System.Math.Abs(e.Y - m_ptDown.Y) < drag.Height)
            {
                return;
            }
            TabPage target = TabAt(e.Location);
            if (target != null && target != m_pageDragged)
            {
                int nTarget = TabPages.IndexOf(target);
                SuspendLayout();
                TabPages.Remove(m_pageDragged);
                TabPages.Insert(nTarget, m_pageDragged);
                SelectedTab = m_pageDragged;
                ResumeLayout();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_pageDragged = null;
        }
    }
}

// Stand-in for TheBaseClassLibrary.TextBoxWithPrompt (no package serves it).
// Moose uses it only as its search box, through TextBox members.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TheBaseClassLibrary
{
    /// <summary>
    /// A TextBox that shows a grey prompt while it is empty and unfocused.
    /// </summary>
    public class TextBoxWithPrompt : TextBox
    {
        private string m_sPrompt = "Search";

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            const int WM_PAINT = 0x000F;
            if (m.Msg == WM_PAINT && TextLength == 0 && !Focused )
            {
                using (Graphics g = CreateGraphics())
                {
                    TextRenderer.DrawText(g, m_sPrompt, Font, ClientRectangle, SystemColors.GrayText, BackColor,
                        TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Moose
{
    /// <summary>
    /// Restores a form's placement from the registry when it loads and saves it when it closes
    /// (under HKCU\sRegKey\FormTypeName). DisableSave stops the saving, e.g. while full screen.
    /// </summary>
    public class FormState
    {
        private Form m_form;
        private string m_sKey;
        private Rectangle m_rectNormal;
        private bool m_bDisableSave;

        public FormState(Form form, string sRegKey)
        {
            m_form = form;
            m_sKey = sRegKey + "\\" + form.GetType().Name;
            m_rectNormal = form.Bounds;

            form.Load += new EventHandler(OnLoad);
            form.Move += new EventHandler(OnMoveOrResize);
            form.Resize += new EventHandler(OnMoveOrResize);
            form.FormClosing += new FormClosingEventHandler(OnClosing);
        }

        public bool DisableSave
        {
            get { return m_bDisableSave; }
            set { m_bDisableSave = value; }
        }

        private void OnLoad(object sender, EventArgs e)
        {
            Moose.Util.Positioning.Restore(m_form, RegistryHive.CurrentUser, m_sKey);
            m_rectNormal = m_form.Bounds;
        }

        // The bounds of the normal (not maximised/minimised) window, without relying on RestoreBounds
        private void OnMoveOrResize(object sender, EventArgs e)
        {
            if (m_form.WindowState == FormWindowState.Normal && !m_bDisableSave)
            {
                m_rectNormal = m_form.Bounds;
            }
        }

        private void OnClosing(object sender, FormClosingEventArgs e)
        {
            if (m_bDisableSave || m_form.WindowState == FormWindowState.Minimized)
            {
                return;
            }
            Moose.Util.Positioning.Save(m_rectNormal, m_form.WindowState, RegistryHive.CurrentUser, m_sKey);
        }
    }
}

// Stand-in for CodeProject.SystemHotkey.SystemHotkey, the CodeProject global hotkey component
// (no package serves it). Written from Moose's callers. Global hotkeys exist only on Windows:
// elsewhere the component is inert (nothing is registered and Pressed never fires).
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Win32;

namespace CodeProject.SystemHotkey
{
    /// <summary>
    /// Registers a system-wide hotkey (RegisterHotKey on a hidden window) and raises Pressed when it is hit.
    /// </summary>
    public class SystemHotkey : Component
    {
        private const int WM_HOTKEY = 0x0312;
        private const uint MOD_ALT = 1, MOD_CONTROL = 2, MOD_SHIFT = 4;
        private static int s_nNextID = 1;

        private DummyWindowWithEvent m_window;
        private int m_nID;
        private bool m_bRegistered;
        private Shortcut m_shortcut = Shortcut.None;

        public event EventHandler Pressed;

        public SystemHotkey(IContainer container)
        {
            if (container != null)
            {
                container.Add(this);
            }
            m_nID = s_nNextID++;
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        public Shortcut Shortcut
        {
            get { return m_shortcut; }
            set
            {
                m_shortcut = value;
                Keys keys = (Keys)value;
                uint mods = 0;
                if ((keys & Keys.Alt) != 0) mods |= MOD_ALT;
                if ((keys & Keys.Control) != 0) mods |= MOD_CONTROL;
                if ((keys & Keys.Shift) != 0) mods |= MOD_SHIFT;
                Register(mods, (uint)(keys & Keys.KeyCode));
            }
        }

        /// <summary>
        /// Registers a bare virtual key code (e.g. the media keys) with no modifiers.
        /// </summary>
        public void RegisterRawHotkey(int nVirtualKey)
        {
            Register(0, (uint)nVirtualKey);
        }

        private void Register(uint mods, uint vk)
        {
            Unregister();
            if (!IsWindows || vk == 0)
            {
                return;
            }
            if (m_window == null)
            {
                m_window = new DummyWindowWithEvent();
                m_window.ProcessMessage += new MessageEventHandler(window_ProcessMessage);
            }
            m_bRegistered = User32.RegisterHotKey(m_window.Handle, m_nID, mods, vk);
            if (!m_bRegistered)
            {
                throw new Win32Exception();
            }
        }

        private void Unregister()
        {
            if (m_bRegistered && m_window != null)
            {
                User32.UnregisterHotKey(m_window.Handle, m_nID);
            }
            m_bRegistered = false;
        }

        private void window_ProcessMessage(object sender, ref Message m, ref bool handled)
        {
            if (m.Msg == WM_HOTKEY && (int)m.WParam == m_nID)
            {
                handled = true;
                if (Pressed != null)
                {
                    Pressed(this, EventArgs.Empty);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            Unregister();
            if (disposing && m_window != null)
            {
                m_window.Dispose();
                m_window = null;
            }
            base.Dispose(disposing);
        }
    }
}

// Stand-in for Moose.ShellLink.ShellShortcut, a wrapper over the Windows shell's IShellLink
// (no package serves it). Written from Moose's callers: the constructor and Path only.
// Windows .lnk files are resolved through the shell; elsewhere Path is empty ("not a shortcut").
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text;

namespace Moose.ShellLink
{
    /// <summary>
    /// A Windows shortcut (.lnk) file; Path is the target it points to, or "" if it can't be resolved.
    /// </summary>
    public class ShellShortcut
    {
        [ComImport, Guid("00021401-0000-0000-C000-000000000046")]
        private class CShellLink
        {
        }

        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("000214F9-0000-0000-C000-000000000046")]
        private interface IShellLinkW
        {
            void GetPath([Out, MarshalAs(UnmanagedType.LPWStr)] StringBuilder pszFile, int cchMaxPath, IntPtr pfd, uint fFlags);
            // the rest of the interface is not used, so it is not declared
        }

        private string m_sPath = "";

        public ShellShortcut(string sLinkPath)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }
            try
            {
                object link = new CShellLink();
                ((IPersistFile)link).Load(sLinkPath, 0);
                StringBuilder sb = new StringBuilder(260);
                ((IShellLinkW)link).GetPath(sb, sb.Capacity, IntPtr.Zero, 0);
                m_sPath = sb.ToString();
                Marshal.ReleaseComObject(link);
            }
            catch
            {
                m_sPath = "";
            }
        }

        public string Path
        {
            get { return m_sPath; }
        }
    }
}

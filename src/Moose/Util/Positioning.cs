/*
 * Saves a form's bounds and maximized state as values under a registry key and puts them back
 * later, refusing saved bounds that are empty or lie off every screen. Registry errors are logged
 * through MooseOptions.AddToLog rather than thrown, and Restore then reports false.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Moose.Util
{
    /// <summary>
    /// Keeps a window's placement (bounds and state) under a registry key.
    /// </summary>
    public class Positioning
    {
        public static void Save(Form form, RegistryHive hive, string sKey)
        {
            Rectangle bounds = form.Bounds;
            try
            {
                // A maximized or minimized form's Bounds are not its normal size, so RestoreBounds
                // is saved instead; if reading it fails, the current Bounds are kept.
                if (form.WindowState != FormWindowState.Normal)
                {
                    bounds = form.RestoreBounds;
                }
            }
            catch
            {
            }
            Save(bounds, form.WindowState, hive, sKey);
        }

        public static void Save(Rectangle bounds, FormWindowState state, RegistryHive hive, string sKey)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (RegistryKey key = baseKey.CreateSubKey(sKey))
                {
                    key.SetValue("Left", bounds.Left);
                    key.SetValue("Top", bounds.Top);
                    key.SetValue("Width", bounds.Width);
                    key.SetValue("Height", bounds.Height);
                    // Only Maximized is kept as such; a minimized form is saved as Normal, so it
                    // never comes back minimized.
                    key.SetValue("WindowState", state == FormWindowState.Maximized ? "Maximized" : "Normal");
                }
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: saving window position " + sKey + ": " + e.Message);
            }
        }

        /// <summary>
        /// Puts the form back where it was saved; returns false if nothing usable was saved.
        /// A position that is on no screen any more is not restored.
        /// </summary>
        public static bool Restore(Form form, RegistryHive hive, string sKey)
        {
            try
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
                using (RegistryKey key = baseKey.OpenSubKey(sKey))
                {
                    // Width serves as the sign that a placement was saved; if it exists but Left,
                    // Top or Height is missing, the (int) cast of null throws and the catch
                    // returns false.
                    if (key == null || key.GetValue("Width") == null)
                    {
                        return false;
                    }
                    Rectangle bounds = new Rectangle((int)key.GetValue("Left"), (int)key.GetValue("Top"),
                        (int)key.GetValue("Width"), (int)key.GetValue("Height"));
                    if (bounds.Width <= 0 || bounds.Height <= 0)
                    {
                        return false;
                    }

                    bool bOnScreen = false;
                    foreach (Screen s in Screen.AllScreens)
                    {
                        // One overlapping pixel with any screen's working area is enough: bounds
                        // (-3000, 0, 800, 600) on a single 1920x1080 screen at the origin touch
                        // nothing and are skipped.
                        if (s.WorkingArea.IntersectsWith(bounds))
                        {
                            bOnScreen = true;
                        }
                    }
                    if (!bOnScreen)
                    {
                        return false;
                    }

                    // Manual start position makes the form use the saved location, and bounds are
                    // set before maximizing so they stay the size it restores to.
                    form.StartPosition = FormStartPosition.Manual;
                    form.Bounds = bounds;
                    if ((string)key.GetValue("WindowState", "Normal") == "Maximized")
                    {
                        form.WindowState = FormWindowState.Maximized;
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                MooseOptions.AddToLog("EXCEPTION: restoring window position " + sKey + ": " + e.Message);
                return false;
            }
        }
    }
}

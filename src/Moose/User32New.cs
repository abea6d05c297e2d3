/*
 * Holds small Win32 constant sets as internal enums: button part types, button draw states and one
 * window message.
 */
using System.Windows.Forms;
// ReSharper disable InconsistentNaming

namespace Moose
{
    internal enum ButtonType
    {
        PushButton = 0x00000001,
        RadioButton = 0x00000002,
        CheckBox = 0x00000003,
        GroupBox = 0x00000004,
        UserButton = 0x00000005
    }

    internal enum ButtonState
    {
        Normal = 0x00000001,
        Hot = 0x00000002,
        Pressed = 0x00000003,
        Disabled = 0x00000004,
        Defaulted = 0x00000005
    }

    internal enum WindowsMessage
    {
        /// <summary>
        /// Windows sends this message to windows when the visual theme changes.
        /// </summary>
        WmThemeChanged = 0x31A,
    }
}

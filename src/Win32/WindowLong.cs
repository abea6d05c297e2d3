using System;
using System.ComponentModel;

namespace Win32 {
	public class WindowLong {

		/// <summary>
		/// Indices are negative offsets, unlike the non-negative byte offsets into extra window
		/// memory.
		/// </summary>
		public enum GWLindices {
			GWL_USERDATA = -21,
			GWL_EXSTYLE = -20,
			GWL_STYLE = -16,
			GWL_ID = -12,
			GWL_HWNDPARENT = -8,
			GWL_HINSTANCE = -6,
			GWL_WNDPROC = -4,

			/// <summary>
			/// The camelCase names are aliases with identical values, so Enum.ToString may print
			/// either spelling.
			/// </summary>
			userData = GWL_USERDATA,
			exStyle = GWL_EXSTYLE,
			style = GWL_STYLE,
			id = GWL_ID,
			hwndParent = GWL_HWNDPARENT,
			instance = GWL_HINSTANCE,
			wndProc = GWL_WNDPROC,
		}

		public enum WindowExStyles : uint {
			/// <summary>
			/// These three are all 0, so they cannot be told apart or tested as flags; HasFlag with
			/// any of them is always true.
			/// </summary>
			WS_EX_LEFT = 0x00000000,
			WS_EX_LTRREADING = 0x00000000,
			WS_EX_RIGHTSCROLLBAR = 0x00000000,
			WS_EX_DLGMODALFRAME = 0x00000001,
			WS_EX_NOPARENTNOTIFY = 0x00000004,
			WS_EX_TOPMOST = 0x00000008,
			WS_EX_ACCEPTFILES = 0x00000010,
			WS_EX_TRANSPARENT = 0x00000020,
			WS_EX_MDICHILD = 0x00000040,
			WS_EX_TOOLWINDOW = 0x00000080,
			WS_EX_WINDOWEDGE = 0x00000100,
			WS_EX_CLIENTEDGE = 0x00000200,
			WS_EX_CONTEXTHELP = 0x00000400,
			WS_EX_RIGHT = 0x00001000,
			WS_EX_RTLREADING = 0x00002000,
			WS_EX_LEFTSCROLLBAR = 0x00004000,
			WS_EX_CONTROLPARENT = 0x00010000,
			WS_EX_STATICEDGE = 0x00020000,
			WS_EX_APPWINDOW = 0x00040000,
			/// <summary>
			/// Equals WS_EX_WINDOWEDGE | WS_EX_CLIENTEDGE: 0x100 | 0x200 = 0x300.
			/// </summary>
			WS_EX_OVERLAPPEDWINDOW = 0x00000300,
			/// <summary>
			/// Equals WS_EX_WINDOWEDGE | WS_EX_TOOLWINDOW | WS_EX_TOPMOST: 0x100 | 0x80 | 0x8 =
			/// 0x188.
			/// </summary>
			WS_EX_PALETTEWINDOW = 0x00000188,
			WS_EX_LAYERED = 0x00080000, //Windows 2000/XP: A window with the WS_EX_LAYERED extended style.
			WS_EX_NOINHERITLAYOUT = 0x00100000, //Disable inheritance of mirroring by children
			WS_EX_LAYOUTRTL = 0x00400000, //Right to left mirroring
			WS_EX_COMPOSITED = 0x02000000, //Windows XP: Paints all descendants of a window in bottom-to-top painting order using double-buffering. For more information, see Remarks. This cannot be used if the window has a class style of either CS_OWNDC or CS_CLASSDC.
			WS_EX_NOACTIVATE = 0x08000000, //Windows 2000/XP: A top-level window created with this style does not become the foreground window when the user clicks it. The system does not bring this window to the foreground when the user minimizes or closes the foreground window. To activate the window, use the SetActiveWindow or SetForegroundWindow function.
			//The window does not appear on the taskbar by default. To force the window to appear on the taskbar, use the WS_EX_APPWINDOW style.

			left = WS_EX_LEFT,
			ltrReading = WS_EX_LTRREADING,
			rightScrollBar = WS_EX_RIGHTSCROLLBAR,
			dlgModalFrame = WS_EX_DLGMODALFRAME,
			noParentNotify = WS_EX_NOPARENTNOTIFY,
			topMost = WS_EX_TOPMOST,
			acceptFiles = WS_EX_ACCEPTFILES,
			transparent = WS_EX_TRANSPARENT,
			mdiChild = WS_EX_MDICHILD,
			toolWindow = WS_EX_TOOLWINDOW,
			windowEdge = WS_EX_WINDOWEDGE,
			clientEdge = WS_EX_CLIENTEDGE,
			contextHelp = WS_EX_CONTEXTHELP,
			right = WS_EX_RIGHT,
			rtlReading = WS_EX_RTLREADING,
			leftScrollBar = WS_EX_LEFTSCROLLBAR,
			controlParent = WS_EX_CONTROLPARENT,
			staticEdge = WS_EX_STATICEDGE,
			appWindow = WS_EX_APPWINDOW,
			overlappedWindow = WS_EX_OVERLAPPEDWINDOW,
			paletteWindow = WS_EX_PALETTEWINDOW,
			layered = WS_EX_LAYERED,
			noInheritLayout = WS_EX_NOINHERITLAYOUT, // Disable inheritance of mirroring by children
			layoutRtl = WS_EX_LAYOUTRTL, // Right to left mirroring
			composited = WS_EX_COMPOSITED,
			noActivate = WS_EX_NOACTIVATE,
		}

		public enum WindowStyles : uint {
			WS_OVERLAPPED = 0x00000000,
			/// <summary>
			/// This is the sign bit, hence the uint backing. As an int it is -2147483648.
			/// </summary>
			WS_POPUP = 0x80000000,
			WS_CHILD = 0x40000000,
			WS_MINIMIZE = 0x20000000,
			WS_VISIBLE = 0x10000000,
			WS_DISABLED = 0x08000000,
			WS_CLIPSIBLINGS = 0x04000000,
			WS_CLIPCHILDREN = 0x02000000,
			WS_MAXIMIZE = 0x01000000,
			/// <summary>
			/// Testing for WS_CAPTION needs (style &amp; WS_CAPTION) == WS_CAPTION, since either
			/// bit alone is border or dialog frame only.
			/// </summary>
			WS_CAPTION = 0x00C00000, /* WS_BORDER | WS_DLGFRAME  */
			WS_BORDER = 0x00800000,
			WS_DLGFRAME = 0x00400000,
			WS_VSCROLL = 0x00200000,
			WS_HSCROLL = 0x00100000,
			WS_SYSMENU = 0x00080000,
			WS_THICKFRAME = 0x00040000,
			WS_GROUP = 0x00020000,
			WS_TABSTOP = 0x00010000,

			/// <summary>
			/// These reuse WS_GROUP and WS_TABSTOP bits, so a set bit's meaning depends on the kind
			/// of window.
			/// </summary>
			WS_MINIMIZEBOX = 0x00020000,
			WS_MAXIMIZEBOX = 0x00010000,

			WS_TILED = WS_OVERLAPPED,
			WS_ICONIC = WS_MINIMIZE,
			WS_SIZEBOX = WS_THICKFRAME,
			/// <summary>
			/// Refers to WS_OVERLAPPEDWINDOW before its declaration, which C# allows within an
			/// enum.
			/// </summary>
			WS_TILEDWINDOW = WS_OVERLAPPEDWINDOW,

			/// <summary>
			/// 0 | 0xC00000 | 0x80000 | 0x40000 | 0x20000 | 0x10000 = 0x00CF0000.
			/// </summary>
			WS_OVERLAPPEDWINDOW = (WS_OVERLAPPED | WS_CAPTION | WS_SYSMENU |
				WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX),

			/// <summary>
			/// 0x80000000 | 0x800000 | 0x80000 = 0x80880000.
			/// </summary>
			WS_POPUPWINDOW = (WS_POPUP | WS_BORDER | WS_SYSMENU),

			WS_CHILDWINDOW = WS_CHILD,

			overlapped = WS_OVERLAPPED,
			popup = WS_POPUP,
			child = WS_CHILD,
			minimize = WS_MINIMIZE,
			visible = WS_VISIBLE,
			disabled = WS_DISABLED,
			clipSiblings = WS_CLIPSIBLINGS,
			clipChildren = WS_CLIPCHILDREN,
			maximize = WS_MAXIMIZE,
			caption = WS_CAPTION,
			border = WS_BORDER,
			dlgFrame = WS_DLGFRAME,
			vScroll = WS_VSCROLL,
			hScroll = WS_HSCROLL,
			sysMenu = WS_SYSMENU,
			thickFrame = WS_THICKFRAME,
			group = WS_GROUP,
			tabStop = WS_TABSTOP,

			minimizeBox = WS_MINIMIZEBOX,
			maximizeBox = WS_MAXIMIZEBOX,

			tiled = WS_TILED,
			iconic = WS_ICONIC,
			sizeBox = WS_SIZEBOX,
			tiledWindow = WS_TILEDWINDOW,

			overlappedWindow = WS_OVERLAPPEDWINDOW,
			popupWindow = WS_POPUPWINDOW,
			childWindow = WS_CHILDWINDOW
		}

		/// <summary>
		/// No zero check here, because 0 is a legal extended style (WS_EX_LEFT).
		/// </summary>
		public static WindowExStyles GetWindowsExStyle(IntPtr wnd) {
			return (WindowExStyles)(uint)User32.GetWindowLong(wnd, (int)GWLindices.GWL_EXSTYLE);
		}

		/// <summary>
		/// The uint-backed style is cast to int unchecked at run time, so high bits survive as a
		/// negative number. The result is reinterpreted back through uint.
		/// </summary>
		public static WindowExStyles SetWindowsExStyle(IntPtr wnd, WindowExStyles newStyle) {
			return (WindowExStyles)(uint)User32.SetWindowLong(wnd, GWLindices.GWL_EXSTYLE, (int)newStyle);
		}

		public static WindowStyles GetWindowsStyle(IntPtr wnd) {
			int res = User32.GetWindowLong(wnd, (int)GWLindices.GWL_STYLE);
			// A zero result is treated as failure. Win32Exception() picks up the thread's last
			// Win32 error code.
			if(res == 0) {
				throw new Win32Exception();
			}
			return (WindowStyles)(uint)res;
		}

		public static WindowStyles SetWindowStyle(IntPtr wnd, WindowStyles newStyle) {
			int res = User32.SetWindowLong(wnd, GWLindices.GWL_STYLE, (int)newStyle);
			// Zero is likewise raised as an error, so this only returns non-zero style values.
			if(res == 0) {
				throw new Win32Exception();
			}
			return (WindowStyles)(uint)res;
		}
	}
}

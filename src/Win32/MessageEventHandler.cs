using System.Windows.Forms;

namespace Win32 {
	/// <summary>
	/// Raised by NativeWindowWithEvent for each window message; set handled to stop the default processing.
	/// </summary>
	public delegate void MessageEventHandler(object sender, ref Message m, ref bool handled);
}

/*
 * Routes each window message through an optional event, and a handler that marks the message
 * handled skips default processing. A subclass owns a bare window handle, which it creates on
 * construction and destroys on Dispose.
 */
using System;
using System.Windows.Forms;

namespace Win32 {
	public class NativeWindowWithEvent : System.Windows.Forms.NativeWindow {

		public event MessageEventHandler ProcessMessage;
		
		protected override void WndProc(ref Message m) {
			if(ProcessMessage != null) {
				bool handled = false;
				ProcessMessage(this, ref m, ref handled);
				if(!handled) {
					base.WndProc (ref m);
				}
			} else {
				base.WndProc (ref m);
			}
		}
	}

	public class DummyWindowWithEvent : NativeWindowWithEvent, IDisposable {
		public DummyWindowWithEvent() {
			CreateParams cp = new CreateParams();
			base.CreateHandle (cp);
		}

		public void Dispose() {
			if(this.Handle != (IntPtr)0) {
				this.DestroyHandle ();
			}
		}
	}

}

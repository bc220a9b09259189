// Stand-in: replaces the Windows hot-key service (user32's RegisterHotKey and WM_HOTKEY) on X11.
// It grabs the key on the root window through a connection of its own to the X display (libX11.so.6),
// waits for the key on a background thread and calls the handler on the UI thread of the registering window.
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace CSRegisterHotkey
{
	static class classX11HotKey
	{
		const int KeyPress = 2;
		const int GrabModeAsync = 1;

		delegate int XErrorHandler(IntPtr display, IntPtr errorEvent);
		static bool bolGrabFailed = false;
		static XErrorHandler errorHandler_Ignore = (display, errorEvent) => { bolGrabFailed = true; return 0; };

		[DllImport("libX11.so.6")]
		static extern IntPtr XOpenDisplay(IntPtr name);
		[DllImport("libX11.so.6")]
		static extern IntPtr XDefaultRootWindow(IntPtr display);
		[DllImport("libX11.so.6")]
		static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
		[DllImport("libX11.so.6")]
		static extern int XGrabKey(IntPtr display, int keycode, uint modifiers, IntPtr grab_window, bool owner_events, int pointer_mode, int keyboard_mode);
		[DllImport("libX11.so.6")]
		static extern int XSync(IntPtr display, bool discard);
		[DllImport("libX11.so.6")]
		static extern IntPtr XSetErrorHandler(XErrorHandler handler);
		[DllImport("libX11.so.6", EntryPoint = "XSetErrorHandler")]
		static extern IntPtr XSetErrorHandler_Restore(IntPtr handler);
		[DllImport("libX11.so.6")]
		static extern int XPending(IntPtr display);
		[DllImport("libX11.so.6")]
		static extern int XNextEvent(IntPtr display, IntPtr xevent);


		public static bool Register(IntPtr hWnd, Keys key, KeyModifiers modifiers, EventHandler handler)
		{
			Control ctrl = Control.FromHandle(hWnd);
			IntPtr display = XOpenDisplay(IntPtr.Zero);
			IntPtr root = XDefaultRootWindow(display);
			// Unlike RegisterHotKey, which accepts any virtual key, only Home is translated here.
			// Other keys pass their Keys value as the keysym, which matches only for letters and
			// digits.
			int intKeyCode = XKeysymToKeycode(display, (IntPtr)(key == Keys.Home ? 0xFF50 : (int)key));

			uint uintMask = 0;
			if ((modifiers & KeyModifiers.Shift) != 0) uintMask |= 1;		// ShiftMask
			if ((modifiers & KeyModifiers.Control) != 0) uintMask |= 4;		// ControlMask
			if ((modifiers & KeyModifiers.Alt) != 0) uintMask |= 8;			// Mod1Mask
			if ((modifiers & KeyModifiers.Windows) != 0) uintMask |= 64;	// Mod4Mask

			// a key that is grabbed already is not taken (BadAccess), as RegisterHotKey fails then
			bolGrabFailed = false;
			IntPtr previousHandler = XSetErrorHandler(errorHandler_Ignore);
			// the key also counts with Caps Lock (LockMask) or Num Lock (Mod2Mask) on
			foreach (uint uintLocks in new uint[] { 0, 2, 16, 18 })
				XGrabKey(display, intKeyCode, uintMask | uintLocks, root, false, GrabModeAsync, GrabModeAsync);
			XSync(display, false);
			XSetErrorHandler_Restore(previousHandler);

			Thread thread = new Thread(() =>
			{
				IntPtr xevent = Marshal.AllocHGlobal(24 * IntPtr.Size);		// XEvent: 24 longs
				// polls, as a thread blocked in XNextEvent would keep Mono from ending the program
				while (true)
				{
					while (XPending(display) > 0)
					{
						XNextEvent(display, xevent);
						if (Marshal.ReadInt32(xevent) == KeyPress)
							ctrl.BeginInvoke(handler, ctrl, EventArgs.Empty);
					}
					Thread.Sleep(50);
				}
			});
			thread.IsBackground = true;
			thread.Start();
			return !bolGrabFailed;
		}
	}
}

/*
 * Registers a system-wide hot key for a window and calls an EventHandler on each press. On Windows
 * NT it asks user32 for the key under a fresh ID, then adds a WinForms message filter that picks
 * out WM_HOTKEY for that window and ID. On other platforms it hands the whole job to
 * classX11HotKey, which grabs the key on the X root window.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CSRegisterHotkey
{
	/// <summary>
	/// The values are cast straight to RegisterHotKey's fsModifiers, so they must match its
	/// MOD_ALT, MOD_CONTROL, MOD_SHIFT and MOD_WIN bits (1, 2, 4, 8).
	/// </summary>
	[Flags]
	public enum KeyModifiers
	{
		None = 0,
		Alt = 1,
		Control = 2,
		Shift = 4,
		Windows = 8
	}


	public static class HotKeyRegister
	{
		const int WM_HOTKEY = 0x0312;
		static int intHotKeyID = 0;

		[DllImport("user32.dll")]
		static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);


		// false when the key is not taken, as when another program has registered it already
		public static bool hotKey_Register(IntPtr hWnd, Keys key, KeyModifiers modifiers, EventHandler handler)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
				return classX11HotKey.Register(hWnd, key, modifiers, handler);

			// Pre-increment, so the first registration gets ID 1 and each later one a new ID.
			int intID = ++intHotKeyID;
			if (!RegisterHotKey(hWnd, intID, (uint)modifiers, (uint)key))
				return false;
			// A filter is added only after user32 accepted the key, and nothing here removes it
			// again.
			Application.AddMessageFilter(new classHotKeyFilter(hWnd, intID, handler));
			return true;
		}


		// calls the handler when WM_HOTKEY of its registration arrives
		class classHotKeyFilter : IMessageFilter
		{
			IntPtr hWnd;
			int intID;
			EventHandler handler;

			public classHotKeyFilter(IntPtr hWnd, int intID, EventHandler handler)
			{
				this.hWnd = hWnd;
				this.intID = intID;
				this.handler = handler;
			}

			public bool PreFilterMessage(ref Message m)
			{
				// Returning false passes every other message on unchanged. Returning true after
				// the handler consumes this hot key's message.
				if (m.Msg != WM_HOTKEY || m.HWnd != hWnd || (int)m.WParam != intID)
					return false;

				handler(Control.FromHandle(hWnd), EventArgs.Empty);
				return true;
			}
		}
	}
}

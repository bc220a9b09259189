/*
 * Checks on a live X display that a hot key registered for a shown form calls its handler once for
 * each press. The xdotool command sends the presses. The calls come in through a background thread
 * and BeginInvoke, so the test runs the message loop until the expected count appears. It then
 * keeps pumping a little longer to catch any extra call.
 */
using System.Diagnostics;
using System.Windows.Forms;
using CSRegisterHotkey;
using Xunit;

namespace ElviLix.Tests
{
	public class HotKeyRegisterTests
	{
		static void xdotool(string strArguments)
		{
			// WaitForExit makes sure the key has been sent before the test starts pumping for the
			// handler.
			using (Process process = Process.Start(new ProcessStartInfo("xdotool", strArguments) { UseShellExecute = false }))
				process.WaitForExit();
		}

		[Fact]
		public void HotKey_CallsTheHandlerOncePerPress()
		{
			using (Form form = new Form())
			{
				form.Show();
				int intCalls = 0;
				// not the recorder's own Ctrl+Shift+Home, which a recorder in another test may hold
				HotKeyRegister.hotKey_Register(form.Handle, Keys.Home, KeyModifiers.Control | KeyModifiers.Alt, (sender, e) => intCalls++);

				xdotool("key ctrl+alt+Home");
				Assert.True(Pump.Until(() => intCalls == 1, 5000));
				xdotool("key ctrl+alt+Home");
				Assert.True(Pump.Until(() => intCalls == 2, 5000));
				// The extra 300 ms of pumping would reveal a late duplicate call for either press.
				Pump.For(300);
				Assert.Equal(2, intCalls);
			}
		}
	}
}

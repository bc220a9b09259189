using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// the tests share one X display and WinForms' static state: one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ElviLix.Tests
{
	static class Pump
	{
		// runs the message loop until bolDone() holds or intMilliseconds pass
		public static bool Until(Func<bool> bolDone, int intMilliseconds)
		{
			Stopwatch sw = Stopwatch.StartNew();
			while (!bolDone() && sw.ElapsedMilliseconds < intMilliseconds)
			{
				// Runs the handlers queued by BeginInvoke. The sleep keeps the loop from spinning.
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// Checks again, so a condition met right at the deadline still counts.
			return bolDone();
		}

		public static void For(int intMilliseconds)
		{
			Until(() => false, intMilliseconds);
		}
	}
}

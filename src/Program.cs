/*
 * Runs the application's message loop with formGetIt as its window.
 */
using System;
using System.Windows.Forms;

namespace ElviLix
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new formGetIt());
		}
	}
}

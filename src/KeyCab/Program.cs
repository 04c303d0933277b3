/*
 * Starts the main window only when this process can take the named mutex at once; otherwise it
 * broadcasts a show message to all top-level windows and exits. Empty handlers are attached to two
 * logging events, so their messages are discarded.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Security.Cryptography;
using Quarolix.KeyCab.Driver;
using Quarolix.KeyCab.Tes;

namespace Quarolix.KeyCab
{
	internal static class Program
	{
		private static Mutex mutex = new Mutex(true, "{e0c9ee8c-2aa2-446b-b78c-027a201f1cdd}");

		[STAThread]
		static void Main()
		{
			// A zero timeout makes this a non-blocking check.
			if (mutex.WaitOne(TimeSpan.Zero, true))
			{
				CheckOutProcess.Log += m => { };
				TESConnection.Log += m => { };
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				try { Application.Run(new MainForm()); }
				catch (System.Reflection.TargetInvocationException) { }
				mutex.ReleaseMutex();
			}
			else
				NativeMethods.PostMessage((IntPtr)NativeMethods.HWND_BROADCAST, NativeMethods.WM_SHOWME, IntPtr.Zero, IntPtr.Zero);
		}
	}
}

/*
 * Declares user32 imports to register a named window message and post it. WM_SHOWME is registered
 * once per process, and processes registering the same name receive the same message id.
 */
using System.Runtime.InteropServices;

// ReSharper disable InconsistentNaming

class NativeMethods
{
	public static readonly int WM_SHOWME = RegisterWindowMessage("WM_SHOWME");
	public const int HWND_BROADCAST = 0xffff;

	[DllImport("user32", EntryPoint = "PostMessage")]
	public static extern bool PostMessage(System.IntPtr hwnd, int msg, System.IntPtr wparam, System.IntPtr lparam);

	[DllImport("user32", EntryPoint = "RegisterWindowMessage")]
	public static extern int RegisterWindowMessage(string message);
}

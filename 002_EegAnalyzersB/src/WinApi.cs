// Stand-in: the Windows calls EegAnalyzer makes (module path, current directory, window
// parent and rectangle). They are Windows' own (kernel32/user32) and cannot run here; on other
// systems each call throws.
using System;
using System.Runtime.InteropServices;

namespace EegAnalyzersB
{
	[ComVisible(false)]
	public class WinApi
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		[DllImport("kernel32.dll", EntryPoint = "GetModuleFileNameA")]
		public static extern uint GetModuleFileName(uint hModule, byte[] lpFilename, uint nSize);

		[DllImport("kernel32.dll", EntryPoint = "GetCurrentDirectoryA")]
		public static extern uint GetCurrentDirectory(uint nBufferLength, byte[] lpBuffer);

		[DllImport("user32.dll")]
		public static extern uint SetParent(uint hWndChild, uint hWndNewParent);

		[DllImport("user32.dll")]
		public static extern bool GetWindowRect(uint hWnd, ref RECT lpRect);
	}
}

// SKELETON: replaced by the Windows API issue.
using System;
using System.Runtime.InteropServices;
namespace DeskNotes {
	internal enum Resolutions { LOGPIXELSX = 88 }
	[StructLayout(LayoutKind.Sequential)]
	internal class PARAFORMAT2 {
		public int cbSize;
		public int dwMask;
		public short wNumbering;
		public int dxOffset;
		public short wNumberingStart;
		public short wNumberingStyle;
	}
	internal class WinImports {
		internal enum AdvRichTextBulletType { NoList = 0, Normal = 1 }
		internal const int SM_CXBORDER = 5, SM_CXEDGE = 45, SM_CXFIXEDFRAME = 7, SM_CXFOCUSBORDER = 83, SM_CXSIZEFRAME = 32, SM_CYCAPTION = 4;
		internal const int IconExclamation = 0x30, IconQuestion = 0x20, GWL_STYLE = -16, GWL_EXSTYLE = -20;
		internal const int WS_CAPTION = 0x00C00000, WS_THICKFRAME = 0x00040000, WS_EX_APPWINDOW = 0x00040000;
		internal const int SWP_NOZORDER = 4, SWP_FRAMECHANGED = 0x20, EM_GETPARAFORMAT = 0x43D, EM_SETPARAFORMAT = 0x447;
		internal const int PFM_NUMBERING = 0x20, PFM_OFFSET = 4, PFM_NUMBERINGSTYLE = 0x2000, PFM_NUMBERINGSTART = 0x8000, PFM_NUMBERINGTAB = 0x4000;
		internal const short PFNS_NEWNUMBER = -0x8000;
		internal static int GetSystemMetrics(int i) { return 0; }
		internal static bool SetForegroundWindow(IntPtr h) { return true; }
		internal static int GetDeviceCaps(IntPtr hdc, int i) { return 96; }
		internal static bool MessageBeep(int t) { return true; }
		internal static bool PlaySound(string s, long a, long b) { return true; }
		internal static int GetWindowLong(IntPtr h, int i) { return 0; }
		internal static int SetWindowLong(IntPtr h, int i, int v) { return 0; }
		internal static bool SetWindowPos(IntPtr h, IntPtr a, int x, int y, int cx, int cy, int f) { return true; }
		internal static IntPtr ShellExecute(IntPtr h, string op, string file, string p, string d, int show) { return IntPtr.Zero; }
		internal static IntPtr SendMessage(HandleRef h, int msg, int w, PARAFORMAT2 pf) { return IntPtr.Zero; }
	}
}

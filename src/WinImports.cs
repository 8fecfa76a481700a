/*
 * Declares the Win32 functions and constants the program calls directly, grouped by the DLL that
 * exports them. Window styles are read with GetWindowLong, changed with the WS_ bits and written
 * with SetWindowLong; the new frame appears only after SetWindowPos with SWP_FRAMECHANGED.
 * Paragraph numbering in a RichEdit box goes through SendMessage with a PARAFORMAT2 and the EM_
 * and PFM_ constants, where dwMask names the fields the control reads or fills.
 */
using System;
using System.Runtime.InteropServices;

namespace DeskNotes
{
	/// <summary>
	/// Device capabilities asked through GetDeviceCaps.
	/// </summary>
	internal enum Resolutions
	{
		/// <summary>
		/// Horizontal pixels per logical inch, for example 96 at 100 percent display scaling.
		/// </summary>
		LOGPIXELSX = 88
	}

	/// <summary>
	/// The RichEdit paragraph format (PARAFORMAT2), passed in and out of EM_GETPARAFORMAT and EM_SETPARAFORMAT.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal class PARAFORMAT2
	{
		public int cbSize;
		public int dwMask;
		public short wNumbering;
		public short wEffects;
		public int dxStartIndent;
		public int dxRightIndent;
		public int dxOffset;
		public short wAlignment;
		public short cTabCount;
		/// <summary>
		/// Marshalled inline as exactly 32 ints; the initializer gives the array that length.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public int[] rgxTabs = new int[32];
		public int dySpaceBefore;
		public int dySpaceAfter;
		public int dyLineSpacing;
		public short sStyle;
		public byte bLineSpacingRule;
		public byte bOutlineLevel;
		public short wShadingWeight;
		public short wShadingStyle;
		public short wNumberingStart;
		public ushort wNumberingStyle;
		public short wNumberingTab;
		public short wBorderSpace;
		public short wBorderWidth;
		public short wBorders;

		public PARAFORMAT2()
		{
			// The control checks cbSize to tell which structure it was given, so the value is
			// computed from the marshalled layout of every field above.
			cbSize = Marshal.SizeOf(this);
		}
	}

	/// <summary>
	/// Windows API functions and constants.
	/// </summary>
	internal static class WinImports
	{
		/// <summary>
		/// Values match the wNumbering codes of PARAFORMAT2, so a value can be cast and stored
		/// there.
		/// </summary>
		internal enum AdvRichTextBulletType
		{
			NoList = 0,
			Normal = 1,
			Arabic = 2,
			LowerCaseLetter = 3,
			UpperCaseLetter = 4,
			LowerCaseRoman = 5,
			UpperCaseRoman = 6
		}

		#region Constants
		internal const int SM_CXBORDER = 5;
		internal const int SM_CYCAPTION = 4;
		internal const int SM_CXFIXEDFRAME = 7;
		internal const int SM_CXSIZEFRAME = 32;
		internal const int SM_CXEDGE = 45;
		internal const int SM_CXFOCUSBORDER = 83;

		internal const int IconQuestion = 0x20;		// MB_ICONQUESTION
		internal const int IconExclamation = 0x30;	// MB_ICONEXCLAMATION

		internal const int GWL_STYLE = -16;
		internal const int GWL_EXSTYLE = -20;
		internal const int WS_CAPTION = 0x00C00000;
		internal const int WS_THICKFRAME = 0x00040000;
		/// <summary>
		/// Same bit value as WS_THICKFRAME, but it belongs to the extended style read and written
		/// with GWL_EXSTYLE.
		/// </summary>
		internal const int WS_EX_APPWINDOW = 0x00040000;

		internal const int SWP_NOZORDER = 0x0004;
		internal const int SWP_FRAMECHANGED = 0x0020;

		internal const int EM_GETPARAFORMAT = 0x0400 + 61;
		internal const int EM_SETPARAFORMAT = 0x0400 + 71;
		internal const int PFM_OFFSET = 0x00000004;
		internal const int PFM_NUMBERING = 0x00000020;
		internal const int PFM_NUMBERINGSTYLE = 0x00002000;
		internal const int PFM_NUMBERINGTAB = 0x00004000;
		internal const int PFM_NUMBERINGSTART = 0x00008000;
		/// <summary>
		/// Set in wNumberingStyle to restart numbering at wNumberingStart; 0x8000 fits that field
		/// only because it is a ushort.
		/// </summary>
		internal const ushort PFNS_NEWNUMBER = 0x8000;
		#endregion

		#region user32
		[DllImport("user32.dll")]
		internal static extern int GetSystemMetrics(int nIndex);

		[DllImport("user32.dll")]
		internal static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll")]
		internal static extern bool MessageBeep(int uType);

		[DllImport("user32.dll", SetLastError = true)]
		internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", SetLastError = true)]
		internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll")]
		internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int uFlags);

		/// <summary>
		/// The structure is a class, so it is passed by reference; [In, Out] copies the control's
		/// answer back for EM_GETPARAFORMAT.
		/// </summary>
		[DllImport("user32.dll")]
		internal static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, [In, Out] PARAFORMAT2 lParam);
		#endregion

		#region gdi32
		[DllImport("Gdi32.dll")]
		internal static extern int GetDeviceCaps(IntPtr hdc, int nIndex);
		#endregion

		#region winmm
		[DllImport("winmm.dll")]
		internal static extern bool PlaySound(string pszSound, long hmod, long fdwSound);
		#endregion

		#region shell32
		/// <summary>
		/// Returns a value greater than 32 on success.
		/// </summary>
		[DllImport("shell32.dll")]
		internal static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);
		#endregion
	}
}

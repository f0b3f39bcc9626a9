/*
 * Makes desktop icon labels draw without a background. Set follows the window chain Progman →
 * SHELLDLL_DefView → SysListView32, sends LVM_SETTEXTBKCOLOR with CLR_NONE, and forces a repaint.
 * It returns false at the first lookup or message that fails, otherwise the result of
 * InvalidateRect.
 */
using System;
using System.Runtime.InteropServices;

namespace ComicBrowser {
	/// <summary>
	/// デスクトップのアイコンの文字の背景を透明にします。
	/// </summary>
	public class myTransparentDesktopIcon {
		/// <summary>
		/// LVM_FIRST (0x1000) plus 38 is the list-view message that sets the text background
		/// colour.
		/// </summary>
		private const int LVM_SETTEXTBKCOLOR = 0x1000 + 38;
		private const uint CLR_NONE = 0xFFFFFFFF;

		[DllImport("user32", CharSet=CharSet.Ansi)]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
		[DllImport("user32", CharSet=CharSet.Ansi)]
		private static extern IntPtr FindWindowEx(IntPtr hwndParent, IntPtr hwndChildAfter, string lpszClass, string lpszWindow);
		[DllImport("user32")]
		private static extern IntPtr SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
		[DllImport("user32")]
		private static extern bool InvalidateRect(IntPtr hWnd, IntPtr lpRect, bool bErase);

		public static bool Set() {
			IntPtr progman = FindWindow("Progman", null);
			if (progman == IntPtr.Zero) {
				return false;
			}
			IntPtr defView = FindWindowEx(progman, IntPtr.Zero, "SHELLDLL_DefView", null);
			if (defView == IntPtr.Zero) {
				return false;
			}
			IntPtr listView = FindWindowEx(defView, IntPtr.Zero, "SysListView32", null);
			if (listView == IntPtr.Zero) {
				return false;
			}
			// CLR_NONE has all bits set, so unchecked turns it into -1 for the IntPtr. A zero
			// reply is treated as failure.
			if (SendMessage(listView, LVM_SETTEXTBKCOLOR, IntPtr.Zero, new IntPtr(unchecked((int)CLR_NONE))) == IntPtr.Zero) {
				return false;
			}
			// Erasing the whole list view makes the labels redraw with the new background.
			return InvalidateRect(listView, IntPtr.Zero, true);
		}
	}
}

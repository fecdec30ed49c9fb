/*
 * Brings a window to the front, first restoring it if it is not shown normally. SetFrontWindow
 * reads the window's placement through User32, swaps any other show state for a restore, writes
 * the placement back and then activates the window. A zero handle does nothing, so a failed
 * FindWindow lookup can be passed straight in.
 */
using System;
using System.Runtime.InteropServices;

namespace Telrevex.Util{
	/// <summary>
	/// This class holds all the external calls to win32Api to SetForegroundWindow
	/// </summary>
	public class Win32Api{
		private const int SW_HIDE			= 0;
		private const int SW_SHOWNORMAL		= 1;
		private const int SW_SHOWMINIMIZED	= 2;
		private const int SW_SHOWMAXIMIZED	= 3;
		private const int SW_SHOWNOACTIVATE	= 4;
		private const int SW_RESTORE		= 9;
		private const int SW_SHOWDEFAULT	= 10;

		[DllImport("User32", EntryPoint="FindWindow")]
		public extern static IntPtr FindWindow(string className,string windowName);

		[DllImport("User32",EntryPoint="SendMessage")]
		private static extern IntPtr SendMessage(IntPtr hWnd,uint Msg,IntPtr
			wParam,IntPtr lParam);

		[DllImport("User32",EntryPoint="SetForegroundWindow")]
		private static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("User32",EntryPoint="SetWindowPlacement")]
		private static extern bool SetWindowPlacement (IntPtr hWnd, 
			[In] ref WINDOWPLACEMENT lpwndpl);

		[DllImport("User32",EntryPoint="GetWindowPlacement")]  
		private static extern bool GetWindowPlacement  (IntPtr hWnd, 
			[In] ref WINDOWPLACEMENT lpwndpl);

		private struct POINTAPI {
			public int x;
			public int y;
		}

		private struct RECT {
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Fields stay in the Win32 order, because the struct is marshalled by layout and a
		/// reordering would scramble the placement data.
		/// </summary>
		private struct WINDOWPLACEMENT {
			public int length;
			public int flags;
			public int showCmd;
			public POINTAPI ptMinPosition;
			public POINTAPI ptMaxPosition;
			public RECT rcNormalPosition;
		}

		public static void SetFrontWindow(IntPtr hWnd) {
			if(hWnd != (IntPtr) 0)  {   
				WINDOWPLACEMENT lpwp = new WINDOWPLACEMENT();   

				// The call needs the struct size filled in before it reads the placement.
				lpwp.length = Marshal.SizeOf(lpwp);

				GetWindowPlacement(hWnd, ref lpwp);   

				// A minimized (2) or maximized (3) window gets 9, so a maximized window also comes
				// back at its normal size.
				if (lpwp.showCmd != SW_SHOWNORMAL)     {     
					lpwp.showCmd = SW_RESTORE;
		   
					SetWindowPlacement(hWnd, ref lpwp);     
					SetForegroundWindow(hWnd);   
				}   else  {     
					SetForegroundWindow(hWnd);   
				} 
			}  
		}

	}
}

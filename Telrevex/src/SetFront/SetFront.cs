/*
 * Polls the running msiexec processes every 300 milliseconds until one has a main window title
 * that is not blank and not one of two excluded titles, compared trimmed and lowercased. It then
 * brings that window to the foreground and exits.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;

namespace SetFront{
	public class SetFront{
		[DllImport("User32.DLL")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);
		
		public SetFront(){}

		public static void Main(){
			SetFront T = new SetFront();
			T.GetWindow();
		}
	
		private void GetWindow(){
			Process[] P=new Process[128];
			bool wait = true;
			P=Process.GetProcessesByName("msiexec");
			while(wait){
				P=Process.GetProcessesByName("msiexec");
				for (int i=0;i<P.Length;i++){
					if (P[i].MainWindowTitle.Trim()!="" && P[i].MainWindowTitle.ToLower().Trim()!= "system update" && P[i].MainWindowTitle.ToLower().Trim()!= "zalneria update retriever" ){
						IntPtr hWnd=P[i].MainWindowHandle; 
						SetForegroundWindow(hWnd );
						wait = false;
						break;
					}
				}
				Thread.Sleep(300);
			}
		}
	
	}
}

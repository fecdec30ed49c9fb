using System;
using System.Runtime.InteropServices;

namespace Velnelix.Gui.Dialog
{
	/// <summary>
	/// The Win32 SHELLEXECUTEINFO structure that ShellExecuteEx reads: what to open (File) with
	/// which verb ("open", "openas") and how to show its window.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ShellExecuteInfo
	{
		public int Size;
		public uint Mask;
		public IntPtr Hwnd;
		public string Verb;
		public string File;
		public string Parameters;
		public string Directory;
		public uint Show;
		public IntPtr InstApp;
		public IntPtr IDList;
		public string Class;
		public IntPtr KeyClass;
		public uint HotKey;
		public IntPtr Icon;
		public IntPtr Process;
	}
}

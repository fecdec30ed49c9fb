using System;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

namespace Telrevex.Util
{
	/// <summary>
    /// This class works as a Wrapper of the UNC functions that exists in the
    /// mpr.dll win32 library
	/// </summary>
	public class UNCUtilities
	{
        // defaults for getuniversalname info level
        private const int UNIVERSAL_NAME_INFO_LEVEL = 0x00000001;
        /// <summary>
        /// Info levels for WNetGetUniversalName, choosing which result structure it writes into the
        /// buffer.
        /// </summary>
        private const int REMOTE_NAME_INFO_LEVEL = 0x00000002;
        
        // error codes from winerror.h
        private const int ERROR_MORE_DATA = 234;
        /// <summary>
        /// Zero is the success code returned by the mpr functions.
        /// </summary>
        private const int NOERROR = 0;
 
		// Define the signature ofd the api function
		[DllImport("mpr.dll", CharSet=CharSet.Auto)][return: MarshalAs(UnmanagedType.U4)]
		static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] String localName,
			[MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int dwInfoLevel);

        /// <summary>
        /// The caller owns lpBuffer and must allocate it unmanaged. lpBufferSize is passed by
        /// reference so the function can report the size it needs.
        /// </summary>
        [DllImport("mpr.dll")][return: MarshalAs(UnmanagedType.U4)]
        private static extern int WNetGetUniversalName(
            string lpLocalPath,
            [MarshalAs(UnmanagedType.U4)]int dwInfoLevel,
            IntPtr lpBuffer,
            [MarshalAs(UnmanagedType.U4)]ref int lpBufferSize);
 
        /// <summary>
        /// Takes a path and returns the UNC path.
        /// </summary>
        /// <param name="volumeLetter">Path in the "C:" format.</param>
        /// <returns></returns>
        public static string GetVolumeUNC(string volumeLetter)
        {
            // Max length allowed
            int Length=260;
            // Create the buffer, that will hold the result of the search
            StringBuilder sb = new StringBuilder(Length);
            // based on the info we know, call the function
            int res = WNetGetConnection(volumeLetter, sb, ref Length);
            // check the result, if 0, then everithing is fine
            if(res == NOERROR) {
                // On success the builder holds the remote name of the connection mapped to the
                // given drive.
                return sb.ToString();
            }
            // In this case we did not have enough space in the return buffer
            // we then retrive the needed size in the length buffer, and try again
            else if(res == ERROR_MORE_DATA) {
                Length = res;
                res = WNetGetConnection(volumeLetter, sb, ref Length);
                return sb.ToString();
            }
            // we encountered an error, return empty string
            else if(res != NOERROR) {
                // Every other error collapses to an empty string, so callers cannot tell a missing
                // mapping from a failure.
                return "";
            }
            // if we are here, it means some unespected branch in the code happened,
            // we ignore silent and just returh empty string
            return "";
        }

		/// <summary>
		/// Console check against drive "z:". It prints only on error, then tests whether the share
		/// folder exists.
		/// </summary>
		public static void Main()
		{
			// Max length allowed
			int Length=260;
			// Create the buffer, that will hold the result of the search
			StringBuilder sb = new StringBuilder(Length);
			// based on the info we know, call the function
			int res = WNetGetConnection("z:", sb, ref Length);
			// In this case we did not have enough space in the return buffer
			// we then retrive the needed size in the length buffer, and try again
			if(res == ERROR_MORE_DATA) {
				Length = res;
				res = WNetGetConnection("z:", sb, ref Length);
			}
			// we encountered an error
			if(res != NOERROR) {
				Console.WriteLine("Some error happened!!");
			}
			// Directory.Exists returns false instead of throwing when the path or drive is absent.
			if(Directory.Exists("z:\\share"))
                Console.WriteLine("Exists!!");
		}
	} // end of UNCUtilities

}

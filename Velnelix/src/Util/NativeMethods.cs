/*
 * Declares the kernel32 GetDiskFreeSpaceEx import, which returns a drive's bytes free to the
 * caller, its total bytes and its total free bytes.
 */
using System.Runtime.InteropServices;

namespace Velnelix.Util
{
    public class NativeMethods
    {
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool GetDiskFreeSpaceEx(
               string drive,
               out long freeBytesForUser,
               out long totalBytes,
               out long freeBytes);

    }
}

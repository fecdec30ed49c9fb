using System;
using System.IO;
using System.Security.Cryptography;

namespace Telrevex.XmlPackageProcessor.Util
{
    /// <summary>
    /// FileManager class provides different methods to manage files
    /// like compute Size, Compute sha, SaveFile ... 
    /// </summary>
    internal class FileManager
    {
        /// <summary>
        /// Gets the size of the file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public static long GetSize(string filePath)
        {
            // A missing file or bad path returns 0, the same value as for an empty file.
            try
            {
                FileInfo file = new FileInfo(filePath);
                return file.Length;
            }
            catch (Exception)
            {
            }
            return 0;
        }

        /// <summary>
        /// Gets the SHA1.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns></returns>
        public static string GetSHA1(string filePath)
        {
			FileStream fs;
            string result = null;
            byte[] output;
            SHA1CryptoServiceProvider SHA1 = new SHA1CryptoServiceProvider();
            try
            {
				// FileShare.Read lets other readers keep the file open while it is hashed.
				fs = new FileStream( filePath, FileMode.Open, FileAccess.Read, FileShare.Read );
                output = SHA1.ComputeHash(fs);
                fs.Close();
                // Gives 40 uppercase hex characters once the dashes are removed, so "A9-0F"
                // becomes "A90F". The result stays null on any error.
                result = BitConverter.ToString(output);
                result = result.Replace("-", "");
            }
            catch(Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Determines whether file is exists the specified file path.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns>
        /// 	<c>true</c> if [is file exists] [the specified file path]; otherwise, <c>false</c>.
        /// </returns>
        public static bool FileExists(string filePath)
        {
            // Exists returns false for a missing file instead of throwing, but the constructor
            // throws on a null or malformed path.
            FileInfo file = new FileInfo(filePath);
            return file.Exists;
        }
    }
}

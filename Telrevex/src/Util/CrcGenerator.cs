using System;
using System.IO;
using System.Security.Cryptography;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.Util
{
	/// <summary>
	/// Checksums of downloaded files, in the form the package descriptors hold them: upper-case
	/// hex without dashes. The CRC is the SHA-1 of the file.
	/// </summary>
	public class CrcGenerator
	{
		private CrcGenerator() { }

		public static string GetCrc(string path)
		{
			return FileManager.GetSHA1(path);
		}

		public static string GetSHA256Hash(string path)
		{
			using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
			using (SHA256 sha = SHA256.Create())
			{
				return BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
			}
		}
	}
}

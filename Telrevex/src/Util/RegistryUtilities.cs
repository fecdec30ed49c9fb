/*
 * Reads and writes Windows registry values under one of five root hives, chosen by an enum. Each
 * typed reader calls Read, which walks the backslash-separated path one subkey at a time, and then
 * casts the result. Any failure becomes a fallback value instead of an exception. The writer and
 * the deleter open the whole path in writable mode at once and report success as a bool.
 */
using System;
using Microsoft.Win32;

namespace Telrevex.Util
{
	/// <summary>
	/// Summary description for RegistryUtilities.
	/// </summary>
	public class RegistryUtilities
	{
	
		public enum REGUTIL_KEYS {HKCR, HKCU, HKLM, HKU, HKCC};
		static char[] Delimit = new char[]{'\\'};
		
		public RegistryUtilities()
		{
			
		}
		
		/// <summary>
		/// A value outside the five named members can only come from casting an integer; it falls
		/// back to the current-user hive.
		/// </summary>
		private static RegistryKey SelectKey(REGUTIL_KEYS Key)
		{
			switch (Key)
			{
				case REGUTIL_KEYS.HKCR:
					return Registry.ClassesRoot;
				case REGUTIL_KEYS.HKCU:
					return Registry.CurrentUser;
				case REGUTIL_KEYS.HKLM:
					return Registry.LocalMachine;
				case REGUTIL_KEYS.HKU:
					return Registry.Users;
				case REGUTIL_KEYS.HKCC:
					return Registry.CurrentConfig;
				default:
					return Registry.CurrentUser;
			}
		}
		
		/// <summary>
		/// A missing value yields null, because casting null to string succeeds. The empty string
		/// comes back only when the stored value is not a string.
		/// </summary>
		public static string ReadSZ(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (string)Read(Key, RegPath, KeyName);
			}
			catch(Exception)
			{
				return "";
			}
		}
		
		/// <summary>
		/// Returns null both when the value is missing and when it is not a string array.
		/// </summary>
		public static string[] ReadSZM(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (string[])Read(Key, RegPath, KeyName);
			}
			catch(Exception)
			{
				return null;
			}
		}
		
		public static byte[] ReadBinary(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (byte[])Read(Key, RegPath, KeyName);
			}
			catch(Exception)
			{
				return null;
			}
		}
		
		/// <summary>
		/// Int32.MinValue marks any failure, including a missing value, because unboxing null
		/// throws.
		/// </summary>
		public static int ReadDWORD(REGUTIL_KEYS Key, string RegPath, string KeyName)
		{
			try
			{
				return (int)Read(Key, RegPath, KeyName);
			}
			catch(Exception)
			{
				return Int32.MinValue;
			}
		}

        /// <summary>
        /// Opens each path segment from the root in order. Keys is sized by the path's character
        /// count, which leaves room for every segment of a non-empty path: "A\B" gives two segments
        /// and four slots. If a subkey is missing, OpenSubKey returns null, the next step throws,
        /// and the catch returns null.
        /// </summary>
        private static object Read(REGUTIL_KEYS Key, string RegPath, string KeyName)
        {
            string[] RegStrings;
            RegistryKey[] Keys;
            int i;
            object RegVal=null;
            try
            {
                RegStrings=RegPath.Split(Delimit);
                Keys=new RegistryKey[(RegPath.Length+1)];
                Keys[0]=SelectKey(Key);
                for(i=0; i < RegStrings.Length; i++)
                {
                    Keys[i+1]=Keys[i].OpenSubKey(RegStrings[i]);
                    if (i==(RegStrings.Length-1))
                        RegVal=Keys[i+1].GetValue(KeyName);
                }
                return RegVal;
            }
            catch(Exception)
            {
                return RegVal;
            }
        }

        /// <summary>
        /// The subkey must already exist. Otherwise OpenSubKey returns null, and the resulting
        /// exception makes the method return false.
        /// </summary>
        public static bool WriteRegistryValue(REGUTIL_KEYS rootKey, string regPath, string keyName, object keyValue )
		{
			try
			{
				RegistryKey rKey = SelectKey(rootKey);
				RegistryKey temp = rKey.OpenSubKey(regPath,true);
				temp.SetValue(keyName,keyValue);
				temp.Close();
				return true;
			}
			catch(Exception )
			{
				return false;
			}
		}

        public static bool DeleteRegName(REGUTIL_KEYS rootKey, string regPath, string keyName) 
		{
			try
			{
				RegistryKey rKey = SelectKey(rootKey);
				RegistryKey temp=rKey.OpenSubKey(regPath,true);
				// The false argument makes an absent value a no-op, so the method still returns
				// true.
				temp.DeleteValue(keyName,false);
                temp.Close();
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
	
		/// <summary>
		/// Prints a string value, then each byte of a binary value in decimal, one per line.
		/// </summary>
		public static void Main() 
		{
			Console.WriteLine(ReadSZ(REGUTIL_KEYS.HKLM, @"Software\Evritra\System Update\2.0", "InstallationDir"));
			byte[] tbn=ReadBinary(REGUTIL_KEYS.HKLM, @"Software\Microsoft\Cryptography\RNG", "Seed");
			for (int i=0;i<tbn.Length;i++) 
			{
				Console.WriteLine(tbn[i].ToString());
			}
		}
	}
}

/*
 * Static helpers that read and write string, multi-string, DWORD and binary registry values, with
 * the hive chosen by its full name through getRegistryKey. Each getter opens the subkey, casts the
 * value to the expected type, prints the field and value to the console, and throws an Exception
 * with the message Field doesn't exist when the hive name is unknown or the value is absent. Each
 * setter creates the subkey if it is missing, then reopens it writable and stores the value; it
 * does nothing for an unknown hive. The path field is set by the constructors, while the static
 * methods take root, key and field on every call.
 */
using System;
using Microsoft.Win32;

namespace Velnelix.SettingsManager
{
    public class Settings
    {
        protected string path;

        protected Settings()
        {
            path = "";
        }
        
        public Settings(string filepath)
        {
            path = filepath;
        }

        public static RegistryKey getRegistryKey(string root)
        {
            RegistryKey rkey = null;

            // Names must match exactly, including case; any other string, including a short form
            // such as HKLM, leaves rkey null.
            switch (root)
            {
                case "HKEY_CLASSES_ROOT":
                    rkey = Registry.ClassesRoot;
                    break;
                case "HKEY_CURRENT_USER":
                    rkey = Registry.CurrentUser;
                    break;
                case "HKEY_LOCAL_MACHINE":
                    rkey = Registry.LocalMachine;
                    break;
                case "HKEY_USERS":
                    rkey = Registry.Users;
                    break;
                case "HKEY_CURRENT_CONFIG":
                    rkey = Registry.CurrentConfig;
                    break;
            }

            return rkey;
        }



        public static string getRegistryValueSZ(string root, string key, string field)
        {
            // gets a registry value of type REG_SZ (string)

            RegistryKey rkey = getRegistryKey(root);

            string s;
            if (rkey != null)
            {
                // A missing subkey makes OpenSubKey return null, so the GetValue call throws
                // NullReferenceException instead of the exception below; a non-string value throws
                // InvalidCastException.
                s = (string)rkey.OpenSubKey(key).GetValue(field);
                if (s == null)
                {
                    throw new Exception("Field doesn't exist");
                }
            }
            else
            {
                throw new Exception("Field doesn't exist");
            }

            // Passwords are stored only Base64-encoded, so their values are not printed.
            Console.WriteLine(field + ": " + (field.EndsWith("Password") ? "********" : s));
            rkey.Close();
            return s;
        }

        public static void setRegistryValueSZ(string root, string key, string field, string val)
        {
            // sets a registry value of type REG_SZ (string)

            RegistryKey rkey = getRegistryKey(root);

            if (rkey != null)
            {
                if (rkey.OpenSubKey(key) != null)
                {
                    // A null value is stored as an empty string.
                    if (val == null)
                        val = "";
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }

                else
                {
                    Console.WriteLine("Creating sub Key...");
                    // CreateSubKey builds any missing levels of the path; the key is then opened
                    // again with write access for SetValue.
                    rkey.CreateSubKey(key);
                    if (val == null)
                        val = "";
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }

                rkey.Close();
            }

        }

        public static string[] getRegistryValueSZM(string root, string key, string field)
        {
            // gets a registry value of type REG_SZM (multiple strings)    

            RegistryKey rkey = getRegistryKey(root);

            string[] s = null;
            if (rkey != null)
            {
                // A missing subkey fails the same way as in the string getter, and the cast
                // requires a multi-string value.
                s = (string[])rkey.OpenSubKey(key).GetValue(field);
                if (s == null)
                {
                    throw new Exception("Field doesn't exist");
                }
                // Mono's registry gives an empty string of the list (the one setRegistryValueSZM
                // writes for an empty list) back as null in the next process.
                s = Array.ConvertAll(s, item => item ?? "");
            }
            else
            {
                throw new Exception("Field doesn't exist");
            }

            // Concatenating an array prints its type name, System.String[], not the items.
            Console.WriteLine(field + ": " + s);
            rkey.Close();
            return s;
        }


        public static void setRegistryValueSZM(string root, string key, string field, string[] val)
        {
            // sets a registry value of type REG_SZM (multiple strings)

            RegistryKey rkey = getRegistryKey(root);
            // A null or empty list is written as a single empty string, so reading it back gives
            // one empty item, not an empty array.
            string[] dummyString = new string[] { "" };

            if (rkey != null)
            {
                if (rkey.OpenSubKey(key) != null)
                {
                    if (val == null || val.Length < 1)
                        val = dummyString;
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }

                else
                {
                    Console.WriteLine("Creating sub Key...");
                    rkey.CreateSubKey(key);
                    if (val == null || val.Length < 1)
                        val = dummyString;
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }
                rkey.Close();
            }
        }

        public static int getRegistryValueDWord(string root, string key, string field)
        {
            // gets a registry value of type REG_DWORD (int)

            RegistryKey rkey = getRegistryKey(root);

            int i = 0;

            if (rkey != null)
            {
				try
				{
					// Any failure here, whether a missing subkey, an absent value unboxed from
					// null or a non-integer type, is rethrown with the original as the inner
					// exception.
					i = (int)rkey.OpenSubKey(key).GetValue(field);
				}
				catch (Exception e)
				{
					throw new Exception("Field doesn't exist", e);
				}
            }
            else
            {
                throw new Exception("Field doesn't exist");
            }

            Console.WriteLine(field + ": " + i);
            rkey.Close();
            return i;
        }

        public static void setRegistryValueDWord(string root, string key, string field, int val)
        {
            // sets a registry value of type REG_DWORD (int)

            RegistryKey rkey = getRegistryKey(root);

            if (rkey != null)
            {
                if (rkey.OpenSubKey(key) != null)
                {
                    if (val.Equals(null))
                        val = 0;
                    // An int argument is stored as a DWORD value.
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }

                else
                {
                    Console.WriteLine("Creating sub Key...");
                    rkey.CreateSubKey(key);
                    if (val.Equals(null))
                        val = 0;
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }
                rkey.Close();
            }

        }

        public static byte[] getRegistryValueBinary(string root, string key, string field)
        {
            // gets a registry value of type REG_BINARY (bytes)

            RegistryKey rkey = getRegistryKey(root);

            byte[] i = null;
            if (rkey != null)
            {
                // The cast requires a binary value; an absent value comes back null and is
                // reported below.
                i = (byte[])rkey.OpenSubKey(key).GetValue(field);
                if (i == null)
                {
                    throw new Exception("Field doesn't exist");
                }
            }
            else
            {
                throw new Exception("Field doesn't exist");
            }

            // As in the multi-string getter, this prints the type name System.Byte[] rather than
            // the bytes.
            Console.WriteLine(field + ": " + i);
            rkey.Close();
            return i;
        }

        public static void setRegistryValueBinary(string root, string key, string field, byte[] val)
        {
            // sets a registry value of type REG_BINARY (bytes)

            RegistryKey rkey = getRegistryKey(root);

            if (rkey != null)
            {
                if (rkey.OpenSubKey(key) != null)
                {
                    if (val.Equals(null))
                        val[0] = 0;
                    // A byte array is stored as a binary value.
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }

                else
                {
                    Console.WriteLine("Creating sub Key...");
                    rkey.CreateSubKey(key);
                    if (val.Equals(null))
                        val[0] = 0;
                    rkey.OpenSubKey(key, true).SetValue(field, val);
                }
                rkey.Close();
            }
        }

    }
}

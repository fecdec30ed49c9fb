// Stand-in for the Windows Registry Editor's import (regedit.exe), which Linux lacks.
// It imports a .reg file into the registry that Mono keeps (HKLM under MONO_REGISTRY_PATH).
//   Regedit [/s] <file>        the file name may carry surrounding spaces and Windows separators
// The file is "Windows Registry Editor Version 5.00" text (UTF-16 or UTF-8), holding what the
// project's .reg files and writers (default.reg, start.reg, Presetup's Preferences.reg) hold:
//   [HKEY_LOCAL_MACHINE\key]   creates the key
//   "name"="text"              a string, \\ and \" standing for \ and "; @= is the default value
//   "name"=dword:0000001e      a DWORD
//   "name"=hex(7):61,00,00,00  a multi-string (UTF-16); a line ending in \ goes on
// Lines starting with ; are comments. /s (silent) only keeps the closing message off the console.
// Mono writes a registry change to disk about 3 seconds after it is made, so every key written is
// flushed before the program ends. Exit code 0 when everything was imported, 1 otherwise.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Regedit
{
    class Regedit
    {
        static int Main(string[] args)
        {
            bool silent = false;
            string file = null;
            foreach (string arg in args)
            {
                string option = arg.Trim();
                if (option.Length == 2 && (option[0] == '/' || option[0] == '-'))
                {
                    if (char.ToLowerInvariant(option[1]) != 's')
                    {
                        Console.Error.WriteLine("ERROR: Option " + option + " is not supported.");
                        return 1;
                    }
                    silent = true;
                }
                else if (file == null && option.Length > 0)
                {
                    file = option;
                }
            }
            if (file == null)
            {
                Console.Error.WriteLine("usage: Regedit [/s] <file.reg>");
                return 1;
            }
            if (!File.Exists(file) && Path.DirectorySeparatorChar != '\\')
            {
                file = file.Replace('\\', Path.DirectorySeparatorChar);
            }

            string[] lines;
            try
            {
                lines = ReadLines(file);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ERROR: Cannot import " + file + ": " + ex.Message);
                return 1;
            }
            int first = 0;
            while (first < lines.Length && lines[first].Trim().Length == 0)
            {
                first++;
            }
            if (first == lines.Length || lines[first].Trim() != "Windows Registry Editor Version 5.00")
            {
                Console.Error.WriteLine("ERROR: Cannot import " + file + ": The specified file is not a registry script.");
                return 1;
            }

            int errors = 0;
            RegistryKey key = null;
            for (int i = first + 1; i < lines.Length; i++)
            {
                string line = lines[i].Trim();
                // A value written over several lines ends each of them but the last with a backslash.
                while (line.EndsWith("\\") && i + 1 < lines.Length)
                {
                    line = line.Substring(0, line.Length - 1) + lines[++i].Trim();
                }
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                try
                {
                    if (line.StartsWith("["))
                    {
                        Close(key);
                        key = OpenSection(line);
                    }
                    else if (key != null)
                    {
                        ImportValue(key, line);
                    }
                    else
                    {
                        throw new FormatException("a value outside a key");
                    }
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("ERROR: " + file + " line " + (i + 1) + ": " + ex.Message);
                    errors++;
                }
            }
            Close(key);

            if (errors > 0)
            {
                return 1;
            }
            if (!silent)
            {
                Console.WriteLine("The keys and values contained in " + file + " have been successfully added to the registry.");
            }
            return 0;
        }

        /// <summary>
        /// Reads the file as UTF-16 when it starts with its byte order mark or has the zero bytes of
        /// UTF-16 text without one, else as UTF-8.
        /// </summary>
        static string[] ReadLines(string file)
        {
            byte[] bytes = File.ReadAllBytes(file);
            string text;
            if (bytes.Length >= 2 && bytes[0] == 0xFF && bytes[1] == 0xFE)
            {
                text = Encoding.Unicode.GetString(bytes, 2, bytes.Length - 2);
            }
            else if (bytes.Length >= 3 && bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
            {
                text = Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3);
            }
            else if (bytes.Length >= 2 && bytes[0] != 0 && bytes[1] == 0)
            {
                text = Encoding.Unicode.GetString(bytes);
            }
            else
            {
                text = Encoding.UTF8.GetString(bytes);
            }
            return text.Replace("\r\n", "\n").Split('\n');
        }

        /// <summary>
        /// [HKEY_LOCAL_MACHINE\path] creates the key and returns it, open for writing.
        /// </summary>
        static RegistryKey OpenSection(string line)
        {
            if (!line.EndsWith("]"))
            {
                throw new FormatException("a key without its closing bracket");
            }
            string path = line.Substring(1, line.Length - 2).Trim();
            int separator = path.IndexOf('\\');
            string rootName = separator < 0 ? path : path.Substring(0, separator);
            string subKey = separator < 0 ? "" : path.Substring(separator + 1).Trim('\\');
            if (!string.Equals(rootName, "HKEY_LOCAL_MACHINE", StringComparison.OrdinalIgnoreCase))
            {
                throw new FormatException("unknown root key " + rootName);
            }
            return subKey.Length == 0 ? Registry.LocalMachine : Registry.LocalMachine.CreateSubKey(subKey);
        }

        /// <summary>
        /// Writes the key to disk. The hive itself stays open for the rest of the import.
        /// </summary>
        static void Close(RegistryKey key)
        {
            if (key == null)
            {
                return;
            }
            key.Flush();
            if (key != Registry.LocalMachine)
            {
                key.Close();
            }
        }

        /// <summary>
        /// Imports one "name"=value line (or @=value for the key's default value).
        /// </summary>
        static void ImportValue(RegistryKey key, string line)
        {
            int position = 0;
            string name;
            if (line[0] == '@')
            {
                name = "";
                position = 1;
            }
            else if (line[0] == '"')
            {
                name = ReadQuoted(line, ref position);
            }
            else
            {
                throw new FormatException("a value name must be quoted or @");
            }
            string data = line.Substring(position).TrimStart();
            if (!data.StartsWith("="))
            {
                throw new FormatException("= is missing after the value name");
            }
            data = data.Substring(1).Trim();

            if (data.StartsWith("\""))
            {
                position = 0;
                string text = ReadQuoted(data, ref position);
                if (data.Substring(position).Trim().Length > 0)
                {
                    throw new FormatException("text after the closing quote");
                }
                key.SetValue(name, text, RegistryValueKind.String);
            }
            else if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
            {
                key.SetValue(name, unchecked((int)Convert.ToUInt32(data.Substring(6).Trim(), 16)), RegistryValueKind.DWord);
            }
            else if (data.StartsWith("hex(7):", StringComparison.OrdinalIgnoreCase))
            {
                key.SetValue(name, MultiString(ReadHex(data.Substring(7))), RegistryValueKind.MultiString);
            }
            else
            {
                throw new FormatException("unknown value data " + data);
            }
        }

        /// <summary>
        /// Reads a quoted text starting at position, which is left after the closing quote.
        /// \\ and \" stand for \ and "; any other backslash is kept as it is.
        /// </summary>
        static string ReadQuoted(string line, ref int position)
        {
            StringBuilder text = new StringBuilder();
            for (int i = position + 1; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && i + 1 < line.Length && (line[i + 1] == '\\' || line[i + 1] == '"'))
                {
                    text.Append(line[++i]);
                }
                else if (c == '"')
                {
                    position = i + 1;
                    return text.ToString();
                }
                else
                {
                    text.Append(c);
                }
            }
            throw new FormatException("a quoted text without its closing quote");
        }

        static byte[] ReadHex(string data)
        {
            List<byte> bytes = new List<byte>();
            foreach (string part in data.Split(','))
            {
                if (part.Trim().Length > 0)
                {
                    bytes.Add(Convert.ToByte(part.Trim(), 16));
                }
            }
            return bytes.ToArray();
        }

        /// <summary>
        /// UTF-16 strings each ended by a zero, the list ended by one more: 61,00,00,00,00,00 is
        /// { "a" } and 00,00 the empty list.
        /// </summary>
        static string[] MultiString(byte[] bytes)
        {
            List<string> strings = new List<string>(Encoding.Unicode.GetString(bytes).Split('\0'));
            while (strings.Count > 0 && strings[strings.Count - 1].Length == 0)
            {
                strings.RemoveAt(strings.Count - 1);
            }
            return strings.ToArray();
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using System.IO;
using System.Xml;
using System.Net;
using System.Net.Sockets;
using Velnelix.Log;
using System.Text;
using Velnelix.Beans;
using Velnelix.SettingsManager;
using Telrevex.Nls;

namespace Velnelix.Gui.Util
{
	/// <summary>
	/// Helper methods to do things like measuring text, for example.
	/// </summary>
	public class Tools
	{
        private static StringRepository transTexts = ResourcesManager.TranslatedStrings;
		private static VelnelixLabel tlbLine = null;

        private static Dictionary<string, string> dicDesMTOS = new Dictionary<string, string>();

        /// <summary>
        /// The supported languages.
        /// </summary>
        private static ArrayList arLangList = new ArrayList(new string[] { "EN", "FR", "DE", "IT", "ES", "DA", "NL", "FI", "NO", "SV", "PTB", "RU", "JP", "KO", "CHS", "CHT" });
		
        /// <summary>
        /// Gets the size of a one-line control.
        /// </summary>
        /// <param name="text">The control's text that is going to be displayed.</param>
        /// <param name="font">The control's font.</param>
        /// <returns>The height and the width of the one-line control.</returns>
		public static Size GetLineSize(string text, Font font)
		{
			Size size;
			try
			{
				VelnelixLabel tempLabel = new VelnelixLabel();
				Graphics g = tempLabel.CreateGraphics();
				// The size of the string (one line in the current font)
				SizeF sizef = g.MeasureString(text, font, SystemInformation.WorkingArea.Width-200);
				g.Dispose();
				tempLabel.Dispose();
                //add some space for a better fitting
                size = new Size((int)Math.Ceiling(sizef.Width) + 30, (int)Math.Ceiling(sizef.Height) + 10);
			}
			catch (Exception exc)
			{
				LogManager.Logger.Error("Error getting the line size", exc);
				// On failure the shared label is used, which measures with AutoSize and gives a
				// less exact size.
				size = auxiliarGetLineSize(text, font);
			}
			return size;
		}


        /// <summary>
        /// Gets the size of a one-line control.
        /// </summary>
        /// <param name="c">The control.</param>
        /// <returns>The height and the width of the one-line control.</returns>
        public static Size GetLineSize(Control c)
        {
            Size size;
            try
            {
                Graphics g = c.CreateGraphics();
                SizeF sizef = new SizeF(0,0);
                // For combo boxes the widest item is measured, not the current text; with no items
                // the size stays 0 by 0.
                if (c is VelnelixComboBox)
                {
                    VelnelixComboBox obj = (VelnelixComboBox)c;
                    int maximo = 0;
                    foreach (string item in obj.Items)
                    {
                        SizeF temp = g.MeasureString(item, c.Font, SystemInformation.WorkingArea.Width - 200);
                        if (temp.Width > maximo)
                        {
                            maximo = (int)temp.Width;
                            sizef = temp;
                        } 
                    }
                }
                else
                    sizef = g.MeasureString(c.Text, c.Font, SystemInformation.WorkingArea.Width - 200);
                // The size of the string (one line in the current font)
                g.Dispose();
                int width=(int)Math.Ceiling(sizef.Width);
                int height=(int)Math.Ceiling(sizef.Height);
                if (c is VelnelixButton || c is VelnelixCheckBox) //add some space for a better fitting
                {
                    width+=30;
                    height+=10;
                }
                else if (c is VelnelixComboBox)
                    width +=(Int32)(SystemInformation.VerticalScrollBarWidth+5);
                size = new Size(width, height);
            }
            catch (Exception exc)
            {
                LogManager.Logger.Error("Error getting the line size", exc);
                size = auxiliarGetLineSize(c.Text, c.Font);
            }
            return size;
        }
		
        /// <summary>
        /// A method to use a unique control to do the measurement. It is less precise than the previous one.
        /// </summary>
        private static Size auxiliarGetLineSize(string text, Font font)
        {
            try
            {
                // One label is reused across calls and recreated only when missing or disposed.
                if (tlbLine == null || tlbLine.IsDisposed)
                {
                    tlbLine = new VelnelixLabel();
                    tlbLine.AutoSize = true;
                }
                tlbLine.Font = font;
                tlbLine.Text = text;
                return tlbLine.Size;
            }
            catch (Exception exc)
            {
                LogManager.Logger.Error("Error getting the line size", exc);
                return System.Drawing.Size.Empty;
            }
        }

		/// <summary>
		/// Adjust the height of the control to the lowest possible for its text.
		/// </summary>
		/// <param name="c">The control to be adjusted.</param>
		/// <param name="y">The y coordinate of the beginning of the new item.</param>
		/// <param name="gap">The distance between two items.</param>
		/// <returns>y + control height + gap</returns>
		public static int ArrangeItem(Control c, int y, int gap)
		{
			// The control keeps its width and X position; only height and Y change.
			Size newSize = GetOptimumSize(c);
			c.Size = new Size(c.Size.Width, newSize.Height);
			c.Location = new Point(c.Location.X, y);
			// The return is the height plus gap, not y plus them, so callers add it to their own
			// running y.
			return newSize.Height + gap;
		}

        /// <summary>
        /// Adjust the height of the control to the lowest possible for its text.
        /// </summary>
        /// <param name="c">The control.</param>
        /// <returns>The control's optimum size.</returns>
        public static Size GetOptimumSize(Control c)
        {
            //Get text size
            Graphics g = c.CreateGraphics();
            SizeF sizef = g.MeasureString(c.Text, c.Font, c.Width);
            g.Dispose();
            // Ten pixels are added to the measured height; for example a 15.2 pixel text gives 26.
            return new Size(c.Width, (int)Math.Ceiling(sizef.Height) + 10);
        }

        /// <summary>
        /// Set the dictionary with the MTM OS and description values.
        /// Keys are not duplicated
        /// </summary>
        /// <param name="systems">An String array with the format MTM,OS,description</param>
        public static void SetDescriptionFromMTOS(string[] systems)
        {
            dicDesMTOS.Clear();

            if (systems == null || systems.Length == 0)
            {
                return;
            }
            Hashtable htPair = new Hashtable();
            ArrayList arTemp = new ArrayList();
            string[] split;
            Triplet tpTemp;
            foreach (string s in systems)
            {
                // Entries need 2 or 3 comma parts; others are skipped. A third part that is a
                // language code from arLangList counts as no description.
                split = s.Split(',');
                if (split.Length == 2 || split.Length == 3)
                {
                    tpTemp = new Triplet();
                    tpTemp.MTM = split[0].Trim();
                    tpTemp.OS = split[1].Trim();
                    if (split.Length == 3)
                    {
                        if (arLangList.Contains(split[2].Trim()))
                        {
                            tpTemp.Desc = "";
                        }
                        else
                        {
                            tpTemp.Desc = split[2].Trim();
                        }
                    }
                    else
                    {
                        tpTemp.Desc = "";
                    }
                    // Keys are built with a dash separator; the first entry for each key wins and
                    // later ones are dropped.
                    if (!htPair.ContainsKey(tpTemp.ToString("-")))
                    {
                        htPair.Add(tpTemp.ToString("-"), tpTemp);
                    }
                }
            }
            foreach (DictionaryEntry de in htPair)
            {
                arTemp.Add(de.Value);
            }
            Triplet[] tripArray = (Triplet[])arTemp.ToArray(typeof(Triplet));
            foreach (Triplet tripItem in tripArray)
            {
                if (!dicDesMTOS.ContainsKey(tripItem.ToString("-")))
                    dicDesMTOS.Add(tripItem.ToString("-"), tripItem.Desc);
            }
        }


        /// <summary>
        /// Set the dictionary with the MTM OS and description values.
        /// Keys are not duplicated
        /// </summary>
        /// <param name="tripList">The Triplet array with MTOS-Desc</param>
        public static void SetDescriptionFromMTOS(Triplet[] tripList)
        {
            dicDesMTOS.Clear();

            // A null array throws here, because the dictionary has already been cleared.
            foreach (Triplet tripItem in tripList)
            {
                if (!dicDesMTOS.ContainsKey(tripItem.ToString("-")))
                    dicDesMTOS.Add(tripItem.ToString("-"), tripItem.Desc);
            }
        }

        /// <summary>
        /// Get the description from MTOS
        /// </summary>
        /// <param name="MTOS">The MTOS pair</param>
        /// <returns>The description if one has to be and empty string otherwise</returns>
        public static string GetDescriptionFromMTOS(string MTOS)
        {
            if (dicDesMTOS.ContainsKey(MTOS))
                return dicDesMTOS[MTOS];
            else
                return "";
        }
		
        /// <summary>
        /// Generates a readable string in bytes, Kbytes, Mbytes or Gbytes from a long.
        /// </summary>
        /// <param name="size">The size of the file.</param>
        /// <returns>The friendly-readable size with units.</returns>
		public static string GetBytesSize(long size)
		{
			string formattedString = string.Empty;
			// Sizes use 1024 steps; for example 1536 gives "1.50" with the kilobyte text, and
			// negative sizes fall into bytes.
			if (size < 1024)
				formattedString = transTexts.GetString("BYTES_TEXT", size.ToString());
			else if (size >= 1024 && size < (1024 * 1024))
				formattedString = transTexts.GetString("KILOBYTES_TEXT", string.Format("{0:0.00}", size / 1024f));
			else if (size >= (1024 * 1024) && size < (1024 * 1024 * 1024))
				formattedString = transTexts.GetString("MEGABYTES_TEXT", string.Format("{0:0.00}", size / 1048576f));
			else
				formattedString = transTexts.GetString("GIGABYTES_TEXT", string.Format("{0:0.00}", size / 1073741824f));
			return formattedString;
		}

        /// <summary>
        /// Check if a file name is valid.
        /// </summary>
        /// <param name="fileName">The file name as a string.</param>
        /// <returns>True if it is a valid file in Win32.</returns>
        public static bool IsValidFileName(string fileName)
        {
            if (fileName == null || fileName.Trim().Length == 0 || fileName.Trim().StartsWith("."))
                return false;
            int endNameIndex = -1;
            int startExtentionIndex = -1;

            int index = 0;
            // One flag per character from 32 to 63, indexed by the character minus 32; a false
            // entry rejects that character.
            bool[] predicate = new bool[]{
                    true, true, false, true, true, true, true, true, 
                    true, true, false, true, true, true, true, false, 
                    true, true, true, true, true, true, true, true, 
                    true, true, false, true, false, true, false, false};
            for (index = 0; index < fileName.Length; index++)
            {
                // Dots are skipped when locating the name start, so a name made only of dots
                // leaves endNameIndex at -1 and is rejected below.
                if (fileName[index] == '.')
                {
                    if (startExtentionIndex < 0)
                    {
                        startExtentionIndex = index;
                    }
                    continue;
                }

                if (endNameIndex < 0)
                {
                    endNameIndex = index;
                }

                // From 64 upward only backslash and the pipe are rejected; every other character
                // passes, including non-ASCII.
                if (fileName[index] >= 64)
                {
                    if (fileName[index] == '\\' || fileName[index] == '|')
                    {
                        return false;
                    }
                }
                else if (fileName[index] < 32 || !predicate[fileName[index] - 32])
                {
                    return false;
                }
            }

            // After the loop index equals the length, so names of 256 characters or more fail.
            if ((index >= 256) || (endNameIndex < 0))
            {
                return false;
            }

            // When there is an extension, index becomes the base-name length, so the reserved-name
            // checks below apply to the part before the first dot; for example "con.txt" gives
            // index 3 and is rejected.
            if (startExtentionIndex > 0)
            {
                index = startExtentionIndex;
            }

            // Reserved device names are matched case-insensitively by their base-name length: 3
            // for aux, con, nul and prn, 4 for com1 to com9 and lpt1 to lpt9, 6 for clock$.
            if (index == 3)
            {
                if (((fileName[0] == 'a') || (fileName[0] == 'A')) &&
                    ((fileName[1] == 'u') || (fileName[1] == 'U')) && ((fileName[2] == 'x') || (fileName[2] == 'X')))
                {
                    return false;
                }

                if (((fileName[0] == 'c') || (fileName[0] == 'C')) &&
                    ((fileName[1] == 'o') || (fileName[1] == 'O')) && ((fileName[2] == 'n') || (fileName[2] == 'N')))
                {
                    return false;
                }

                if (((fileName[0] == 'n') || (fileName[0] == 'N')) &&
                    ((fileName[1] == 'u') || (fileName[1] == 'U')) && ((fileName[2] == 'l') || (fileName[2] == 'L')))
                {
                    return false;
                }

                if (((fileName[0] == 'p') || (fileName[0] == 'P')) &&
                    ((fileName[1] == 'r') || (fileName[1] == 'R')) && ((fileName[2] == 'n') || (fileName[2] == 'N')))
                {
                    return false;
                }
            }
            else if (index == 4)
            {
                if (((fileName[0] == 'c') || (fileName[0] == 'C')) &&
                    ((fileName[1] == 'o') || (fileName[1] == 'O')) && ((fileName[2] == 'm') || (fileName[2] == 'M')) &&
                    ((fileName[3] >= '1') && (fileName[3] <= '9')))
                {
                    return false;
                }

                if (((fileName[0] == 'l') || (fileName[0] == 'L')) &&
                    ((fileName[1] == 'p') || (fileName[1] == 'P')) && ((fileName[2] == 't') || (fileName[2] == 'T')) &&
                    ((fileName[3] >= '1') && (fileName[3] <= '9')))
                {
                    return false;
                }
            }
            else if (index == 6)
            {
                if (((fileName[0] == 'c') || (fileName[0] == 'C')) &&
                    (((fileName[1] == 'l') || (fileName[1] == 'L')) &&
                    ((fileName[2] == 'o') || (fileName[2] == 'O')) &&
                    ((fileName[3] == 'c') || (fileName[3] == 'C')) &&
                    ((fileName[4] == 'k') || (fileName[4] == 'K')) &&
                    ((fileName[5] == '$') || (fileName[5] == '$'))))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Check if a given path is a valid one.
        /// </summary>
        /// <param name="directory">The given directory to check.</param>
        /// <returns>True if it is valid.</returns>
        public static bool ValidDirectory(string directory)
        {
            // An empty result from the two-argument overload means invalid.
            if (ValidDirectory(directory, false) == string.Empty)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// It has to be checked in this way because GetFullPath(PATH) does not check if there are wrong chars after the ':'
        /// </summary>
        public static string ValidDirectory(string directory, bool rectify)
        {
            string realPath = string.Empty;

            string directorySaved = directory;
            string DriveString;

            // Check for full qualified path or  \\SERVER path
            if (!directory.StartsWith(@"\\"))
            {
                // A local path must hold a colon; everything before the first colon is taken as
                // the drive.
                if (!directory.Contains(":"))
                    return string.Empty;
                //split the string at the colon
                DriveString = directory.Split(':')[0].Trim() + @":\";
                //Separating the dir from the drive
                directory = directory.Substring(directory.IndexOf(':') + 1);
                //Variable contains everything a directory can have without invalid file characters
                if (!directory.Trim().StartsWith(@"\") && directory != string.Empty)
                    return string.Empty;
                string[] dirArray = directory.Split('\\');

                foreach (string s in dirArray)
                {
                    // Empty segments are dropped, so doubled or trailing backslashes are
                    // tolerated.
                    if (s.Trim() != string.Empty)
                    {
                        realPath += s.Trim() + @"\";
                        if (s.StartsWith("."))
                            return string.Empty;
                        if (!IsValidFileName(s))
                            return string.Empty;
                    }
                }
                try
                {
                    // GetFullPath is called only to reject what it cannot handle; any exception
                    // yields an empty string.
                    realPath = System.IO.Path.GetFullPath(DriveString + realPath);
                    //rectifies the directory if the flag is set.
                    if (rectify)
                        return (realPath.Substring(0, realPath.Length - 1).EndsWith(":")) ? realPath : realPath.Substring(0, realPath.Length - 1);
                    else
                        return directorySaved;
                }
                catch (Exception) { }
                return string.Empty;
            }
            else // Server path
            {
                //split off the server part
                directory = directory.Substring(2);
                //Check if there is another shitty backslash
                if (directory.StartsWith(@"\"))
                    return string.Empty;
                //list the directories
                string[] dirArrayServer = directory.Split('\\');
                //if there are no subdirs the path is wrong
                if (dirArrayServer.Length == 1)
                    return string.Empty;
                //loop all the strings and add them to the result
                foreach (string c in dirArrayServer)
                {
                    if (c.Trim() != string.Empty)
                    {
                        realPath += c.Trim() + @"\";
                        if (c.StartsWith("."))
                            return string.Empty;
                        if (!IsValidFileName(c))
                            return string.Empty;
                    }
                }
                // Server paths are returned rebuilt, with trimmed segments and a trailing
                // backslash, whatever rectify says.
                return (@"\\" + realPath);
            }
        }


        /// <summary>
        /// Check if a host is reachable on the network
        /// </summary>
        /// <param name="path">The path to the host (e.g. "http://192.168.0.1" or "http://www.google.com").</param>
        /// <returns>True whether the host is reachable.</returns>
        public static bool CanHostReachable(string path)
        {
            // The Uri is built outside the try, so a malformed path throws UriFormatException to
            // the caller.
            Uri uri = new Uri(path);
            try
            {
                // Only name or address resolution is checked, not a connection; IPv6 and other
                // host types always return false.
                switch (uri.HostNameType) 
                {
                    case UriHostNameType.IPv4:
                        Dns.GetHostByAddress(IPAddress.Parse(uri.Host));
                        break;
                    case UriHostNameType.Dns:
                        Dns.GetHostByName(uri.Host);
                        break;
                    default:
                        return false;
                }

                // if we don't receive SocketException, host is reachable
            }
            catch (SocketException)
            {
                // error: host not reachable
                return false;
            }

            // success: host reachable
            return true;
        }

        /// <summary>
        /// Check if the given share includes a newer database (in database.xml) than the given string
        /// </summary>
        /// <param name="share">Share where the XML should be located (e.g. "C:\")</param>
        /// <param name="currentversion">Data that should be older (e.g. "1.1")</param>
        /// <returns>True if found database is newer</returns>
        public static bool isNewerDatabase(string share, string currentversion)
        {
            string file = "\\database.xml";
            XmlDocument document = new XmlDocument();
            // No resolver is set, so the document loads without fetching external resources.
            document.XmlResolver = null;
            try
            {
                document.Load(share + file);
                if (document.DocumentElement.GetAttribute("version") == string.Empty)
                    return false;
                // Versions are compared numerically when both can be parsed,
                // so that version 1.10 is newer than version 1.9.
                System.Version newVersion;
                System.Version oldVersion;
                // Numeric comparison is used when both versions parse; for example 1.10 is newer
                // than 1.9.
                if (System.Version.TryParse(document.DocumentElement.GetAttribute("version"), out newVersion)
                    && System.Version.TryParse(currentversion, out oldVersion))
                {
                    return newVersion > oldVersion;
                }
                // Otherwise a case-insensitive string comparison is used, which treats "1.9" as
                // newer than "1.10".
                if (String.Compare(document.DocumentElement.GetAttribute("version"),currentversion,true) == 1) 
                { // Found Newer version
                    return true;
                }
            }
            catch (Exception)
            {
                // database.xml not found or without 'version' attribute
                return false;
            }

            return false;
        }
        /// <summary>
        /// Given a list of strings, it generates a bonny string to put on screen
        /// </summary>
        /// <param name="source">A list of strings</param>
        /// <returns>A more readable string</returns>
        public static string GetReadableStringFromList(List<string> source)
        {
            StringBuilder result = new StringBuilder();
            // The caller's list is sorted in place.
            source.Sort();
            foreach (string str in source)
            {
                result.Append(str).Append(", ");
            }
            if (result.Length == 0)
                return string.Empty;
            // The last separator is cut off; for example "a", "b" gives "a, b".
            return result.ToString(0, result.Length - ", ".Length);
        }

        /// <summary>
        /// Cleanup a session repository folder deleting every subfolder without an update image.
        /// </summary>
        public static void CleanupRepositorySession(string repo)
        {
            if (!Directory.Exists(repo))
                return;
            DirectoryInfo dtRepo = new DirectoryInfo(repo);
            DirectoryInfo[] subDirs = dtRepo.GetDirectories();
            foreach (DirectoryInfo dt in subDirs)
            {
                try
                {
                    // Only subfolders lacking an .exe file at their top level are deleted;
                    // failures are skipped so the rest still get cleaned.
                    if (dt.GetFiles("*.exe").Length == 0)
                        Directory.Delete(dt.FullName, true);
                }
                catch (Exception)
                {
                }
            }
        }
        public static void CleanupTempfolder()
        {
            string tempInstallFolder = SettingsManager.SettingsManager.AppDataFolder + "\\temp\\";
            try
            {
                // A missing folder or locked file is ignored.
                Directory.Delete(tempInstallFolder, true);
            }
            catch { }
        }
	}
}

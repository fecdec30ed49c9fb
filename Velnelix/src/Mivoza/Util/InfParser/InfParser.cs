using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using Telrevex.Util;

namespace Velnelix.Mivoza.Util.InfParser
{
	/// <summary>
	/// Summary description for InfParser.
	/// </summary>
	public class InfParser
	{
		#region Public Fields
		[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint="Wow64DisableWow64FsRedirection", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]
		public static extern bool Wow64DisableWow64FsRedirection(ref IntPtr ptr);
		//ptr is the address of the pointer; 
		//The pointer is used to undo the sytem32 to syswow64 redirection

		[System.Runtime.InteropServices.DllImport("Kernel32.dll", EntryPoint="Wow64RevertWow64FsRedirection", CharSet=System.Runtime.InteropServices.CharSet.Auto, SetLastError=true)]
		public static extern bool Wow64RevertWow64FsRedirection(IntPtr ptr);
		//ptr contains the address of the last pointer used in the previous function.
		//Causes the pointer to restart redirecting to syswow64 redirection.
		
		

		#endregion

		#region Private Fields
		private const int NotFound = -1;

		// delimiter used for spliting string
		private char[] newLineDelimiter = new char[] {'\n'};
		
		// manufacturer collection
		private ManufacturerCollection manufacturerCollection;
		
		// the hashtable contain the strings that have been used to replace special
		// symbols in the manufactorers and device identity lines
		private Hashtable hashTable;
		
		// the inf file content stored line by line
		private string[] fileLines;

		private string[] manufactureEntries;

		private string[] strings;

		//the inf file name
		private string fileName;
		#endregion

		#region Public Constructor
		/// <summary>Construct the inf parser for the specified inf file
		/// 
		/// </summary>
		/// <param name="fileName">inf file name</param>
		public InfParser(string fileName)
		{
			// The parser handles one file; Parse fills the manufacturer collection, which
			// ManufactuerCollection then exposes.
			this.fileName = fileName;
			manufacturerCollection = new ManufacturerCollection();

			hashTable = new Hashtable();
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Parse the inf file
		/// </summary>
		public void Parse()
		{
			// the inf file content stored line by line
			fileLines = ReadFile().Split(newLineDelimiter);
			
			//	Get the [manufacturer] and [strings] section content
			manufactureEntries = this.GetSection("[manufacturer]").Split(this.newLineDelimiter);
			strings	= this.GetSection("[strings]").Split(this.newLineDelimiter);

			// parse the manufacture section and added the collections into
			// manufacture collection
			AddManufacturer();

			// parse the strings section and added the hashtable into
			AddStrings();

			GetDevices();

			fileLines = null;
			manufactureEntries = null;
			strings = null;
		}
		#endregion

		#region Private Methods

		/// <summary>Reads a inf file and combines 
		/// all the lines into one string 
		/// </summary>
		/// <returns></returns>		
		private string ReadFile() 
		{		
			//Detecting the wow64 redirecrion
            IntPtr ptr = (IntPtr) 0;
            bool blnDisableWow = false;
            // Redirection is switched off only on a 64-bit system, so a path under the system
            // folder opens the native copy rather than the 32-bit one.
            if (Wow6432.detect3264()=="64")
            {
                blnDisableWow = Wow64DisableWow64FsRedirection(ref ptr);
            }

            StreamReader streamReader;

            // Redirection stays off only while the file is opened; the finally block restores it
            // whether or not the open succeeds, and reading goes on through the open handle.
            try
            {
                streamReader = new StreamReader(fileName);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (blnDisableWow == true)
                {
                    Wow64RevertWow64FsRedirection(ptr);
                }
            }
            StringBuilder readingResult = new StringBuilder("");
			
			try
			{
				// replace tab with blank and remove comment and 
				// blank line if present
				string sLine = RemoveComments(streamReader.ReadLine());
				
				// Comments are cut before the empty-line test, so a line holding only a comment is
				// dropped too. Any ';' counts, even inside a quoted value.
				while (sLine != null)
				{	
					// password contain ";" may cause a string become a comments string
					// and ignored
					if (!sLine.Equals("")) 
					{	
						// appended the parsed string
						readingResult.Append(sLine + newLineDelimiter[0]);
					}

					sLine = RemoveComments(streamReader.ReadLine());
				}
			}
			catch (Exception e) 
			{
				throw e;
			}

			streamReader.Close();

			return readingResult.ToString();
		}

		/// <summary>Retrieves one section in a inf file based
		/// upon the section name. Return sectioin content
		/// </summary>
		/// <param name="section">the section name</param>
		/// <returns>the section content</returns>		
		private string GetSection(string section) 
		{
			StringBuilder sb  = new StringBuilder("");

			for (int i = 0; i < fileLines.Length; i++)
			{
				// Section names match case-insensitively and only when the whole line equals the
				// header. A repeated section has its lines appended again.
				if ( String.Compare(section, fileLines[i], true) == 0)
				{
					for ( i++; (i < fileLines.Length) && 
						(!fileLines[i].StartsWith("[")); i++)	//StringBuilder not support trim() method(C#1.1)
					{
						sb.Append(fileLines[i] + newLineDelimiter[0]); 
					}			
				}
			}

			return sb.ToString();
		}

		/// <summary>Parses the [Strings] section and adds the 
		/// results to the string hashtable
		/// </summary>
		private void AddStrings()
		{
			char[] charDelimiter = {'='};

			foreach(string strings in this.strings)
			{
				// A line starting with '=' is skipped. Only the text between the first and second
				// '=' becomes the value, and a key that appears twice makes Add throw.
				if (strings.IndexOf("=") > 0)
				{
					string[] tokens = strings.Split(charDelimiter);
					// Keys are stored wrapped in percent signs, so device tokens such as "%DevA%"
					// can be looked up directly.
					hashTable.Add(string.Format("%{0}%", tokens[0].Trim()), tokens[1].Trim());
				}
			}
		}

		private string[] CombineQueryString(string[] entriLines)
		{
			// if no query string, return empty
			if(entriLines == null || entriLines.Length == 0)
			{
				return new string[0];
			}

			// The first entry stays bare and each later entry gets it as a prefix, e.g. {"Intel",
			// "NTamd64"} gives {"Intel", "Intel.NTamd64"}.
			string[] result = new string[entriLines.Length];

			string delimiter = ".";
			StringBuilder sbResult = new StringBuilder(512);
			
			//set the first string result among entriLines
			result[0] = entriLines[0].Trim();

			for(int i = 1; i < entriLines.Length;++i)
			{
				sbResult.Remove(0, sbResult.Length);
				sbResult.Append(entriLines[0].Trim());
				sbResult.Append(delimiter).Append(entriLines[i].Trim());

				result[i] = sbResult.ToString();
			}

			return result;
		}
		/// <summary>Parses the [Manufacturer] section and adds the 
		/// results to the manufacturer collection
		/// </summary>
		private void AddManufacturer()
		{
			char[] commaSeparator = {','};
			
			foreach(string manu in this.manufactureEntries)
			{
				int i = manu.IndexOf("=");
				// Only entries of the form name=section[,decoration...] produce manufacturers; the
				// part before '=' is not used.
				if (manu != "" && (i > 0))
				{
                    //	Get manufacture entries
                    string[] eqSymbolTokens = manu.Substring(manu.IndexOf("=")+1).Split(commaSeparator);

                    //	Get all the entries query string
                    string[] querydTokens = CombineQueryString(eqSymbolTokens);

                    //	Get the real manufacturer name from "Strings" section hashtable
                    foreach(string query in querydTokens)
                    {
                        string newLine = "%" + query + "%";
                        manufacturerCollection.AddManufacturer(query.Trim(), newLine);
                    }
				}
			}
		}

		private void GetDevices()
		{
			ArrayList mc = manufacturerCollection.Collection;

			string[] manufacturers = new string[mc.Count];

			int j = 0;
			foreach(Manufacturer manufacturer in mc)
			{
				manufacturers.SetValue(manufacturer.Name, j++);
			}
			//	Get All the Devices that are in a manufacturer section
			//	Devices in the same Manufacturer section are stored in a hashtable
			//	Assoicate with the key of the manufacturer name
			for(int i = 0; i < this.fileLines.Length; ++i)
			{
                string fLine = fileLines[i];
				// A manufacturer section is found by matching its line against "[name]" for each
				// collected section name.
				int superIndex =  Contains(manufacturers, fLine);
				if (superIndex >= 0)
				{
					fLine = manufacturers[superIndex];

					// if the next line is empty, ignore it,
					// otherwise we get next line
					if (!(fileLines[++i].StartsWith("[")))
					{
						
						string sDeviceName;

						for ( ; i < this.fileLines.Length ; ++i)
						{
							//	Exit the manufacturer section when reach the new Section
							if(fileLines[i].StartsWith("[")) break;
							
							//	Get the device name between the equal symbol and commasi
							sDeviceName = this.GetDeviceName(fileLines[i]);
							
							Device device = new Device(sDeviceName);
							
							//	To find the String section in STRING hashtable
							//	if not find return null
							device.DeviceDescriptor = (string)this.hashTable[sDeviceName];
							
							//	Get the Device Hardware Id list
							device.HardwareIdCollection = 
                                this.GetDeviceDescriptors(fileLines[i].Substring(sDeviceName.IndexOf("=") + 1));
							
							//	Add the device to the Manufacturer object
							manufacturerCollection.AddDeviceToManufacturer(fLine, device);
						}
					}
					//	For new line after last device of the last section,
					//	it go to the new manufacture section
					--i;
				}
			}
		}

		//	Description	:	Get the Device Descriptor from
		//					[FileName].Devices.HW Letters1, HW Letters2 ...]
		private ArrayList GetDeviceDescriptors(string deviceDescriptors)
		{
			ArrayList descriptors = new ArrayList();

			char[] commaSeparator = {','};

			string[] tokens = null;

            deviceDescriptors = deviceDescriptors.Trim();

            // Without a comma no hardware IDs are returned. For "%Dev%=Inst, PCI\\A, PCI\\B" the
            // first token (the install section) is skipped, leaving PCI\\A and PCI\\B.
            if (deviceDescriptors.IndexOf(",") > 0)
            {
                tokens = deviceDescriptors.Split(commaSeparator);
            }

			//	Start at the second or third token
			if(tokens != null)
			{
				for (int i = 1; i < tokens.Length; ++i)
				{
					descriptors.Add(tokens[i].Trim());
				}
			}
			
			return descriptors;
		}

		//	Description	:	Get the device name, which is unique inside
		//					the [manufacturer] section
		private string GetDeviceName(string deviceName)
		{
			// The dotted form is tried first so "%a.b%" matches whole. No match gives an empty
			// name, and the device is still added.
			Regex r = new Regex(@"%[a-zA-Z0-9\\_&]+\.[a-zA-Z0-9\\_&]+%|%[a-zA-Z0-9\\_&]+%");
			Match m = r.Match(deviceName);
			if( m.Success )
			{
				return m.ToString();
			}
			else
			{
				return "";
			}
		}

		/// <summary>Returns the index of the object in the collection whose
		/// section header equals the given line.
		/// This is a CaseInSensitive. 	
		/// </summary>
		private int Contains(String[] deviceCollecion, string device)
		{
			int index = 0;

			foreach(string myValue in deviceCollecion)
			{
                if (String.Compare(String.Format("[{0}]", myValue), device, true) == 0)
                {
                    return index;
                }
                
				++index;
			}
			return InfParser.NotFound;
		}

		private string RemoveComments(string s) 
		{
			if (s != null) 
			{
				int commentStart = s.IndexOf(";");
				if (commentStart != InfParser.NotFound) 
				{
					// The text is trimmed only when a comment is cut; other lines keep their
					// whitespace, which can break exact header matches.
					s = s.Substring(0,commentStart).Trim();
				}
			}

			return s;
		}
		#endregion
		#region Public Properties
		public ArrayList ManufactuerCollection
		{
			get {return manufacturerCollection.Collection;}
		}
		#endregion
		
		/// <summary>Entry Point for testing
		/// 
		/// </summary>
		public static void Main()
		{
			Console.WriteLine("Inf parser");

			string[] test = {"a", "b", "c", "d", "e", "f"};
			InfParser i = new InfParser(@"C:\Documents and Settings\User\Desktop\WorkDocument\e1e6032.INF");
			i.CombineQueryString(test);
			i.Parse();

		}
	}
}

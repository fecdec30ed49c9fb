/*
 * Detects which descriptor version a file declares and records it in five static flags and in the
 * shared PCDDescriptorVersionValue singleton. getVersion(path) first counts processing
 * instructions with versionNumber. If there are none, the version is 229. If there is exactly one,
 * it is re-read, normalized by rearrangeVersion, checked by isValidVersion and passed to the
 * private setVersion with its prefix stripped. More than one, or a parse failure, marks the
 * version invalid. The property setters change the flags, and the public setVersion() then copies
 * the set flag into the singleton. All state is static, so the last call decides for the whole
 * process.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using Telrevex.Log;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.Util
{
	/// <summary>
	/// Summary description for treatVersion.
	/// </summary>
	public class TreatVersion
	{
		
		//variables
		private static bool isVersion230 = false;
		private static bool isVersion229 = false;
		private static bool isVersion230X = false;
		private static bool isVersion200 = false;
		/// <summary>
		/// Set when the file cannot be read as XML, has more than one processing instruction, or
		/// declares an unrecognized version; getVersion clears every version flag in those cases.
		/// </summary>
		private static bool isInvalidVersion = false;
	
		//classes
		private static PCDDescriptorVersionValue pcd = PCDDescriptorVersionValue.Instance;
		private static ILogger logger = Velnelix.Log.LogManager.Logger;


		/// <summary>
		/// Setting this clears all four version flags whatever the value, so assigning false leaves
		/// every flag false.
		/// </summary>
		public static bool IsInvalidVersion   
		{ 
			get{ return isInvalidVersion;} 
			set{
				isVersion230   = false; 
				isVersion230X  = false; 
				isVersion229   = false; 
				isVersion200   = false;
				isInvalidVersion = value;
				} 
		}
	
		/// <summary>
		/// Each version setter clears the other flags and the invalid flag, so at most one is true;
		/// assigning false leaves them all false.
		/// </summary>
		public static bool IsVersion229 
		{
			get{ return isVersion229; }
			set{ 
				isVersion230   = false; 
				isVersion230X  = false; 
				isVersion229   = value; 
				isVersion200   = false;
				isInvalidVersion = false;
				} 
		}
	
		public static bool IsVersion200 
		{ 
			get{ return isVersion200; } 
			set{
				isVersion229   = false; 
				isVersion230X  = false; 
				isVersion230   = false; 
				isVersion200   = value;
				isInvalidVersion = false;
				} 
		}

		public static bool IsVersion230 
		{ 
			get{ return isVersion230; } 
			set{
				isVersion229   = false; 
				isVersion230X  = false; 
				isVersion230   = value; 
				isVersion200   = false;
				isInvalidVersion = false;
				} 
		}
		
		public static bool IsVersion230X 
		{ 
			get{ return isVersion230X; } 
			set{
				isVersion229   = false; 
				isVersion230   = false; 
				isVersion230X  = value; 
				isVersion200   = false;
				isInvalidVersion = false;
				} 
		}

		/// <summary>
		/// this class fixes the possible problem of having the attribute of version like:
		/// <?xml version = "0230" ?> or even <?xml  version  =  "0230"  ?>
		/// and we want <?xml version="0230" ?> 
		/// </summary>
		private static string rearrangeVersion(string version)
		{
			// Splitting on spaces and tabs and joining the pieces removes every space and tab,
			// e.g. 'version = "0230"' becomes 'version="0230"'; Trim also strips other whitespace
			// such as newlines.
			string[] vet;
			char[] car = {' ', '\t'};
			vet = version.Split(car);
			// Concatenating null with a string yields the string, so an empty input comes back as
			// an empty string.
			version = null;
			for(int i = 0; i < vet.Length; i++)
			{ 
				vet[i] = vet[i].Trim(); 
				version  = version + vet[i];
			}			

			return version;
		}
		
		private static string trimFile(string path)
		{
			// Returns the text after the last backslash, e.g. "dir\sub\pkg.xml" gives "pkg.xml";
			// without a backslash the whole path is returned, and a null path gives null.
			string[] vet;
			string file = null;
			if(path != null)
			{
				char[] c = {'\\'};
				vet = path.Split(c);
				file = vet[vet.Length  - 1];
			}
			
			return file;
		}

		private static int versionNumber(string file)
		{
            // This method returns 0 if no version declaration is found.
            // This method returns 1 if a version declaration is found.
            // This method returns >1 if multiple version declarations are found.
			int version=0;
			// Counts ProcessingInstruction nodes over the whole document; clearing XmlResolver
			// stops external resources from being fetched.
			XmlTextReader reader = new XmlTextReader(file);
			reader.XmlResolver = null;
			try
			{
                while (reader.Read())
                {

                    if (reader.NodeType == XmlNodeType.ProcessingInstruction)
                    {
                        version++;
                    }
                }
                reader.Close();
			}
			catch(Exception e)
			{   
				// A read error sets the invalid flag and returns 10, which getVersion handles like
				// several declarations.
				logger.Warning("The file: " + file + "is not a valid xml document. The exception is: " + e.Message);
				isInvalidVersion = true; 
				return 10;
			}

			return version;
		}
			
		private static bool isValidVersion(string version)
		{
			bool valid = false;

			// Lower-casing makes the check case-insensitive, but only these four literals with no
			// spaces match, which is why getVersion normalizes the text first.
			version = version.ToLower();

			if(version == "version=\"0229\"" || version == "version=\"0230\"" || version == "version=\"0230x\"" || version == "version=\"0200\"")
				valid = true;

			return valid;
		}

		private static void setVersion(string version)
		{	
			// Expects the upper-case bare number built in getVersion, such as "230X"; any other
			// string changes neither the flags nor the singleton.
			if(version == "200")
			{
				isVersion229   = false; 
				isVersion230X  = false; 
				isVersion230   = false; 
				isVersion200   = true;
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "200";
				return;
			}
			if(version == "229")
			{	
				isVersion229   = true; 
				isVersion230X  = false; 
				isVersion230   = false; 
				isVersion200   = false;
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "229";
				return;
			}

			if(version == "230")
			{
				isVersion229   = false; 
				isVersion230X  = false; 
				isVersion230   = true; 
				isVersion200   = false;
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "230";
				return;
			}

			if(version == "230X")
			{
				isVersion229   = false; 
				isVersion230   = false; 
				isVersion230X  = true; 
				isVersion200   = false;
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "230X";
				return;
			}
		}

		public static void setVersion()
		{	
			// Checks the flags in the order 200, 229, 230, 230X and copies the first set one; with
			// none set, even after an invalid result, it picks 230 and clears the invalid flag.
			if(isVersion200)
			{
				isVersion229   = false; 
				isVersion230X  = false; 
				isVersion230   = false; 
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "200";
				return;
			}

			if(isVersion229)
			{	
				pcd.PCDDescriptorVersion = "229";
				isVersion200   = false; 
				isVersion230   = false; 
				isVersion230X  = false;
				isInvalidVersion = false;
				return;
			}

			if(isVersion230)
			{		
				pcd.PCDDescriptorVersion = "230";
				isVersion200   = false; 
				isVersion229   = false; 
				isVersion230X  = false; 
				isInvalidVersion = false;
				return;
			}

			if(isVersion230X)
			{		
				pcd.PCDDescriptorVersion = "230X";
				isVersion200   = false; 
				isVersion230   = false; 
				isVersion229   = false; 
				isInvalidVersion = false;
				return;
			}

			// Else make 230 as default
			pcd.PCDDescriptorVersion = "230";
			isVersion200   = false; 
			isVersion229   = false; 
			isVersion230X  = false;
			isInvalidVersion = false;
		}
		
		/// <summary>
		/// This methods gets the Version of the PolicyDescription File,
		/// it might be version 0229, 0230, 0230X or 0200
		/// </summary>
		/// <param name="path"></param>
		public static void getVersion(string path)
		{
            String file = path;
            String version = null;
			int value;


			value = versionNumber(file);

			if(value == 0)
			{
                // The file application/xml do not define a version number
				isVersion230   = false; 
				isVersion230X  = false; 
				isVersion200   = false;
				isVersion229   = true;
				isInvalidVersion = false;
				pcd.PCDDescriptorVersion = "229";
					
				return;
			}

			if(value == 1)
			{
				// Reads the file a second time to get the single instruction; reader.Value holds
				// its content without the target name.
				XmlTextReader reader = new XmlTextReader(file);
				reader.XmlResolver = null;
		   
				while ((reader.Read()))
				{
			
					if(reader.NodeType == XmlNodeType.ProcessingInstruction)
					{
						version = reader.Value;
						
						//readjust the version declaration
						version = rearrangeVersion(version);
							
						if(isValidVersion(version))
						{
							// 'VERSION="0230"' has 14 characters, so Substring(10, 14 - 1 - 10 =
							// 3) gives "230"; 'VERSION="0230X"' gives Substring(10, 4) = "230X",
							// dropping the prefix, leading zero and closing quote.
							version = version.ToUpper();

							//set the version accordingly to the definition
							setVersion(version.Substring(10,version.Length - 1 - 10));
						}
						else
						{
							// An unrecognized value clears the flags and logs the path but leaves
							// the singleton unchanged.
							isInvalidVersion = true;
							isVersion200   = false; 
							isVersion229   = false; 
							isVersion230   = false; 
							isVersion230X  = false; 
							logger.Warning("file: " + path + ". It's version information is not valid");
						}
							
					}
				}
				reader.Close();
				return;
			}

			if(value > 1)
			{
				// Reached for several instructions and also for the 10 that versionNumber returns
				// on a parse failure.
				isInvalidVersion = true;
				isVersion200   = false; 
				isVersion229   = false; 
				isVersion230   = false; 
				isVersion230X  = false; 
				logger.Warning("There is more than one version declaration, the descriptor is corrupted or damaged, please correct it.");
			}
		}
	
		//class exceptions
		private class VersionException: Exception
		{

			/// <summary>
			/// Each instance reassigns this static logger and logs its message as a warning when it
			/// is constructed.
			/// </summary>
			private static ILogger logger; 
			public VersionException(string exception)
			{ 
				logger = Velnelix.Log.LogManager.Logger;
				logger.Warning(exception);
			}   
		}	 
	}
}

/*
 * Builds and parses package ids made of a prefix, a four-character crc and, optionally, an
 * underscore and a title id. One shared, lazily created instance holds the state. The crc is
 * hashed from user name, machine name and time. The title id is a shortened, lowercased form of
 * the title. Setting Title or Id fills the fields, reading Id assembles them, and Generate or
 * Reset renew them.
 */
using System;
using System.Text.RegularExpressions;
using Telrevex.Log;
using Velnelix.Mivoza.Util;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Util
{
	public class IdGenerator
	{	
		private const string Separator = "_";
		private const int MaxTitleLength = 14;

		/// <summary>
		/// Read from settings when the class is first used. Reset reads it again, and both parsing
		/// and assembling an Id depend on it.
		/// </summary>
		private static string prefix = Velnelix.Mivoza.Util.ApplicationSettings.IdPrefix;
		private static IdGenerator instance = null;
		
		private string title;
		private string titleId;
		
		private string crc;		
		
		//the Logger instance
		private ILogger logger = Velnelix.Log.LogManager.Logger;

		private IdGenerator()
		{				
		}
		
		//return the instance of this singleton
		public static IdGenerator Instance
		{
			get
			{
				if ( instance == null )
				{
					instance = new IdGenerator();
				}
				return instance;
			}			
		}		
			
		public string Title
		{
			get
			{
				return this.title;
			}
			set
			{
				if ( value == null )
				{
					throw new NullReferenceException("The title can not be null");
				}
				this.title = value;
				// The title id is recomputed at once, so TitleId and Id reflect the new title
				// without calling Generate.
				setTitleId();
			}
		}
		
		public string TitleId
		{
			get
			{
				return this.titleId;
			}	
		}
		
		public string Id
		{
			get
			{
				return getId();
			}
			set
			{
				if ( value == null )
				{
					throw new NullReferenceException("The id can not be null");
				}
				processId(value);
			}
		}
		
		public static string Prefix
		{
			get
			{
				return prefix;
			}
		}
		
		/*********************************************/
		/* public methods			             */
		/*********************************************/
		public void Generate()
		{
			setCrc();
			setTitleId();
		}
		
		public void Reset()
		{
            prefix = Velnelix.Mivoza.Util.ApplicationSettings.IdPrefix; 
			this.title = null;
			this.titleId = null;
			this.crc = null;
		}
		
		/*********************************************/
		/* private methods		      	     */
		/*********************************************/		
		private string getId()
		{
			if ( crc == null )
			{
				setCrc();
			}
            // With crc "3f9a" and title id "report" this gives Prefix + "3f9a_report". With no
            // title id the separator is dropped, giving Prefix + "3f9a".
            return Prefix + crc + (titleId != null && titleId.Length > 0 ? Separator + titleId : String.Empty);
		}

		private void setCrc()
		{
			logger.Information("Calculating the prefix CRC");
			string userName = Environment.UserName;
			string machineName = Environment.MachineName;
			DateTime dateTime = DateTime.Now;	
		
			string stringToCrc = null;
			byte[] objetctSerialized = null;
			string sha1 = null;
			
			logger.Information("User name: " + userName + ",Computer name: " + machineName);
			
			stringToCrc = userName + machineName  +        
						  dateTime.ToString("yyyy-mm-dd") +    
						  dateTime.ToString("hh:MM:ss") +      
						  dateTime.Millisecond;
						  
			logger.Information("string to get the sha1 code: " + stringToCrc);
						  
			try
			{
				objetctSerialized = Tools.Serialize(stringToCrc);
				sha1 = Tools.GetSha1Code(objetctSerialized);				
                // Only the first four characters of the hash string are kept, lowercased. On
                // failure the catch leaves crc unchanged, so getId tries again while crc is null.
                crc = sha1.Substring(0, 4).ToLower();	
			}
			catch(Exception e)
			{
				logger.Error("The crc portion of the id could not be calculated",e);
			}
		}
		
		private void setTitleId()
		{
			string tempTitle = null;
				
			if ( title == null )
			{
				return;
			}
			tempTitle = Tools.GetASCIIString(this.title);
			tempTitle = Tools.GetValidFileName(tempTitle);			
			
			// A cleaned title of 14 or more characters is cut to its first 14 characters, so a
			// 20-character title keeps characters 0 to 13.
			titleId = tempTitle.Length >= MaxTitleLength ? tempTitle.Substring(0,MaxTitleLength) : tempTitle;
            titleId = titleId.ToLower();
		}

		private void processId(string id)
		{						
			crc = extractCrc(id);
			title = extractTitle(id);
			
			if ( crc == null )
			{
				logger.Warning("The id" + id + "has an invalid posfix");
				throw new ArgumentException("The id posfix is invalid");
			}
			
			if ( title == null )
			{
				logger.Warning("The id" + id + "has an invalid prefix");
				throw new ArgumentException("The id prefix is invalid");
			}
            setTitleId();
		    crc = crc.ToLower();
		}
		
		private string extractCrc(string id)
		{            
			Match m = Regex.Match(id, Prefix + @"\w\w\w\w",RegexOptions.IgnoreCase);
			// A match counts only if it is exactly five characters long, and the crc is taken as
			// everything after its first character.
			if ( m.Value.Length != 5 )
			{
				logger.Information("The id" + id + "has not a valid prefix");
				return null;
			}			
			return m.Value.Substring(1);			
		}
		
		private string extractTitle(string id)
		{
			string tempStr = null;
			
			if ( id.Length <= 5 )
			{
				logger.Information("The id " + id + " has not posfix");
				return String.Empty;
			}

			// Fixed positions assume five characters of prefix and crc. For a prefix character
			// followed by "ab12_report", index 5 is "_" and the title is "report".
			tempStr = id.Substring(5,1);
			
			if ( string.Compare(tempStr,Separator) != 0 )
			{
				logger.Information("The id " + id + " has not a valid posfix");
				return null;
			}
			
			if ( id.Length <= 6 )
			{
				return String.Empty;
			}
			return id.Substring(6);			
		}		
		
		/*main method for this class and example usage */		
		public static void Main()
		{
			IdGenerator idg = IdGenerator.Instance;
			
			try
			{
				// If this sample id fails parsing, the catch prints the message and generates a
				// fresh crc instead.
				idg.Id = "hola mundo!!";
				Console.WriteLine("Title : " + idg.Title);
				Console.WriteLine("Title id: " + idg.TitleId);
				Console.WriteLine("Id: " + idg.Id);												
			}
			catch ( Exception e )
			{
				Console.WriteLine(e.Message);
				idg.Generate();
				Console.WriteLine(idg.Id);
			}
		
			idg.Title = "title of a package must be less or equals than 30 characters";
			Console.WriteLine("Id: " + idg.Id);
			// Keeps the title but computes a new crc from the current time.
			idg.Generate();											
			Console.WriteLine("Id regenerated: " + idg.Id);
		}
	}
}

/*
 * Static helpers for the package project module. They give access to a registered IValuesProvider
 * for vendor, HDDM, MTM and name lists. They build and parse package IDs of the form "p" plus four
 * hex characters with an optional "_" suffix. They also cover SHA-1 hex digests, file-name and
 * ASCII filtering, BinaryFormatter round trips, and language tables built lazily.
 * RegisterValuesProvider must run before any Save method, because those methods call the provider
 * directly; the Get methods return an empty array when no provider is registered. Both language
 * tables are shared static state and are built together on first access to either property.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Telrevex.XmlPackageProcessor;
using Velnelix.Nls;
using Velnelix.Mivoza.ProjectModule;
namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	
	/// <summary>
	/// Tools holds some functions usefull for the mivoza core.
	/// </summary>
	public class Tools 
	{
		public const string DateFormat="yyyy-MM-dd";
		public const string TimeFormat="HH:mm:ss";
		
		/// <summary>
		/// The language tables
		/// </summary>
		private static IDictionary languagesTexts=null;
		private static IDictionary languagesCodes=null;
		private static IValuesProvider valuesProvider = null;
		
		public static UpdateValues UpdateValues;
		public static SaveValues SaveValues;
		
		public static void RegisterValuesProvider(IValuesProvider vp)
		{
			valuesProvider = vp;
		}
		
		
		
		
		public static IValuesProvider ValuesProvider
		{
			get
			{
				return valuesProvider;
			}
			
		}

		public static void SaveVendors(string[] vendors)
		{
			// Unlike GetVendors, this does not check whether a provider is registered. The same
			// holds for the other Save methods.
			valuesProvider.AddValues(ValueName.Vendor, vendors);
		}
		
		public static string[] GetVendors()
		{
			if (valuesProvider != null)
				return valuesProvider.GetValues(ValueName.Vendor);
			else
				return new string[]{};
		}

		public static void SaveHDDMs(string[] hddms)
		{
			valuesProvider.AddValues(ValueName.HDDM, hddms);
		}
		
		public static string[] GetHDDMs()
		{
			if(valuesProvider != null)
				return valuesProvider.GetValues(ValueName.HDDM);
			else
				return new string[]{};
		}

		public static void SaveMTMs(string[] mtms)
		{
			valuesProvider.AddValues(ValueName.MTM, mtms);
		}
		
		public static string[] GetMTMs()
		{
			if(valuesProvider != null)
				return valuesProvider.GetValues(ValueName.MTM);
			else
				return new string[]{};
		}

		public static void SaveNames(string[] names)
		{
			valuesProvider.AddValues(ValueName.Name,	names);
		}
		
		public static string[] GetNames()
		{
			if(valuesProvider != null)
				return valuesProvider.GetValues(ValueName.Name);
			else
				return new string[]{};
		}
		
		public static string GetPackageId(string packageTitle)
		{
			string idStr=null;
		    string userName = Environment.UserName;
		    string machineName = Environment.MachineName;
		    DateTime dt = DateTime.Now;
		    
			// The parts are joined without separators or zero padding, so 9:05:07.042 contributes
			// "9", "5", "7" and "42".
			string orgStr = machineName + userName+dt.Year.ToString()+dt.Month.ToString()+
						   dt.Day.ToString()+dt.Hour.ToString() + dt.Minute.ToString()+
						   dt.Second.ToString()+dt.Millisecond.ToString();
			
			// The string is hashed after binary serialization rather than as raw text. Only the
			// first four hex characters are kept, which is 16 bits of the hash.
			orgStr = GetSha1Code(Serialize(orgStr));
			
			idStr="p";
			idStr+=orgStr.Substring(0 , 4);
			
			if (packageTitle != null && packageTitle.Length > 0)
			{
				// For example, the title "Disk: A" becomes the suffix "Disk A", giving an ID such
				// as p3F0C_Disk A.
				idStr = idStr + "_" + Tools.GetValidIdPosfix(packageTitle);
			}
			
			return idStr;
		}
		
		public static string GetIdPrefix(string id)
		{
			if(id == null)
				return null;
			
			// This takes the first "p" followed by four word characters anywhere in id. When
			// nothing matches, Value is empty, so the length test returns null.
			Match m = Regex.Match(id,@"p\w\w\w\w");
			if(m.Value.Length!=5)
				return null;
			
			return m.Value;
		}
		
		public static string GetIdPosfix(string id)
		{
			if(id == null)
				return null;
			
			String prefix = GetIdPrefix(id);
			string posfix = "";
			if (prefix == null)
				return null;
				
			// A bare five-character ID has an empty suffix. Longer IDs need "_" at index 5 and at
			// least one character after it, so "p3F0C_Disk" gives "Disk" and "p3F0C_" gives null.
			if(id.Length == 5)
				return "";
			
			posfix = id.Substring(5);
			if(posfix[0]!='_' || posfix.Length < 2)
				return null;
			
			return posfix.Substring(1);
		}

		public static string GetSha1Code(Stream stream)
		{
			string sha1Code=null;
			
		    byte[] btHash;
		    SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		    btHash = sha1.ComputeHash(stream);
		    
		    // BitConverter produces uppercase pairs such as "AB-CD-…". Removing the dashes leaves
		    // 40 hex characters for SHA-1.
		    sha1Code =BitConverter.ToString(btHash);
		    sha1Code = sha1Code.Replace("-","");
		    
		    return sha1Code;
		}

		public static string GetSha1Code(byte[] bytes)
		{
			string sha1Code=null;
			
		    byte[] btHash;
		    SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
		    btHash = sha1.ComputeHash(bytes);
		    
		    sha1Code =BitConverter.ToString(btHash);
		    sha1Code = sha1Code.Replace("-","");
		    
		    return sha1Code;
		}

		public static string GetValidIdPosfix(string posfix)
		{
			if(posfix == null)
				return "";
			
			// The order is fixed: non-ASCII characters are dropped first, then characters not
			// allowed in file names, and the result is then cut to at most 30 characters.
			posfix = GetASCIIString(posfix);
			posfix = GetValidFileName(posfix);
			
			if(posfix.Length < 30)
				return posfix;
			else
				return posfix.Substring(0,30);
		}
		
		public static string GetValidFileName(string fileName)
		{
			// Removes each of ? \ / | < > : * " wherever it appears. IsValidFileName tests for the
			// same set.
			return Regex.Replace(fileName, "[\\?\\\\/|<>:*\"]", string.Empty);
		}
		
		public static bool IsValidFileName(string fileName)
		{
			return !Regex.IsMatch(fileName, "[\\?\\\\/|<>:*\"]");
		}
		
		public static string GetASCIIString(string str)
		{			
			int maxASCIICode = 127;
			StringBuilder strBuilder = new StringBuilder();
			
			foreach(char c in str)
			{
				// Keeps only characters with code 127 or lower, so "Café" becomes "Caf".
				if(c<=maxASCIICode)
					strBuilder.Append(c);
			}
			
			return strBuilder.ToString();
		}
		
		public static bool IsASCIIString(string str)
		{
			string nStr = GetASCIIString(str);
			// This is true only when GetASCIIString removed nothing.
			return (String.Compare(str,nStr) == 0);
		}
		
		public static byte[] Serialize(object obj)
		{
			MemoryStream ms = new MemoryStream();
			IFormatter f = new BinaryFormatter();
			
			f.Serialize(ms, obj);
			
			return ms.GetBuffer();
		}
		
		public static object Deserealize(byte[] objBytes)
		{
			// A null input returns null without creating a formatter.
			if(objBytes != null)
			{
				IFormatter f = new BinaryFormatter();
				MemoryStream ms=new MemoryStream(objBytes);
				
				return f.Deserialize(ms);
			}
			
			return null;
		}
		
		/// <summary>
		/// A collection of language texts and codes
		/// </summary>
		public static IDictionary LanguagesTexts
		{
			get
			{
				// Either property builds both tables on first use, so they always come from the
				// same pass.
				if(languagesTexts == null)
					createLanguageTables();
				
				return languagesTexts;
			}
		}
		
		public static IDictionary LanguagesCodes
		{
			get
			{
				if(languagesCodes == null)
					createLanguageTables();
				
				return languagesCodes;
			}
		}
		
		private static void createLanguageTables()
		{
			Language[] supportedLangs = new Language[] {Language.EN, Language.FR,
				Language.IT, Language.DE, Language.ES, Language.NO, Language.SV, Language.FI, 
				Language.DA, Language.NL, Language.PTB, Language.PTG, Language.AR, Language.CS, 
				Language.EL, Language.HE, Language.HU, Language.PL, Language.RU, Language.TR, 
				Language.JP, Language.KO, Language.CHS, Language.CHT};
			
			languagesTexts = new System.Collections.Hashtable(supportedLangs.Length);
			languagesCodes = new System.Collections.Hashtable(supportedLangs.Length);
			
			for(int i=0; i<supportedLangs.Length; i++)
			{
				// NOTICE: Language keys are enum language code strings.
				string tstr = NlsResources.Instance.TranslatedStrings[supportedLangs[i].ToString()];
				languagesTexts.Add(supportedLangs[i],tstr);
				// This is the reverse map from text to language. Hashtable.Add throws if two
				// languages share a translated text or if a text is null.
				languagesCodes.Add(tstr,supportedLangs[i]);
			}
		}
		
		public static bool StartsWith(string str, string subStr) 
		{
			if(str==null || subStr==null)
				return false;

			// Both strings are upper-cased for a case-insensitive prefix test. A null on either
			// side returns false instead of throwing.
			str = str.ToUpper();
			subStr = subStr.ToUpper();

			return str.StartsWith(subStr);
		}
		
	}
}

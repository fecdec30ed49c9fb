using System;
using System.IO;
using System.Collections;
using System.Text.RegularExpressions;

namespace Telrevex.Nls
{
	/// <summary>
	/// Repository of translated strings loaded from a key=value file.
	/// </summary>
	public class StringRepository
	{
		/// <summary>
		/// File from where the messages are loaded
		/// </summary>
		private string file = null;

		/// <summary>
		/// Collection of translated messages
		/// </summary>
		private IDictionary translatedStrings = null;

		/// <summary>
		///  A string repository for generic use.
		/// </summary>
		private StringRepository wcRepository = null;

		#region StringRepository constructor

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="file">The file that stores the language constants</param>
		/// <exception cref="NullReferenceException">If file is null</exception>
		public StringRepository(string file)
		{
			if(file == null)
			{
				// A NullReferenceException is thrown deliberately here, not an
				// ArgumentNullException.
				throw new System.NullReferenceException("The file name is null");
			}
			this.file = file;
			// load the strings from the file
			this.translatedStrings = new Hashtable();
			this.loadStringsFromFile();
		}

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="file">The file that stores the language constants</param>
		/// <exception cref="NullReferenceException">If file is null</exception>
		public StringRepository(string file, StringRepository wcRepository)
		{
			if(file == null)
			{
				throw new System.NullReferenceException("The file name is null");
			}
			this.file = file;
			this.wcRepository = wcRepository;
			// load the strings from the file
			this.translatedStrings = new Hashtable();
			this.loadStringsFromFile();
		}

		#endregion

		#region StringRespository Accessor

		/// <summary>
		/// Gets the message related to a key
		/// </summary>
		public string this[string key]
		{
			get
			{
				// Check the incoming param
				if(key == null)
				{
					// A missing key returns "?????", while a null key throws.
					throw new NullReferenceException("The key is null");
				}

				// Check if the key exists
				if(this.translatedStrings.Contains(key))
				{
					// Associated phrase to some inner wildcards
					if(this.wcRepository == null)
					{
						// Without a wildcard repository, the raw text is returned with its
						// placeholders unexpanded.
						return (string) this.translatedStrings[key];
					}
					else
					{
						// Placeholders are expanded here with no arguments, so any numeric
						// placeholder becomes "?????".
						return this.GetString(key);
					}
				}
				else
				{
					return "?????";
				}

			}
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Loads the message included in the associated file
		/// </summary>
		/// <exception cref="ResourceNotLoadedException"> If an unexpected expection ocurre
		/// </exception>
		private void loadStringsFromFile()
		{
			try
			{
				// Open and read the file
				FileStream fs = new FileStream(file, FileMode.Open, FileAccess.Read);
				StreamReader sr = new StreamReader(fs, System.Text.Encoding.Default);
				string aux = "";
				this.translatedStrings = new Hashtable();

				// While it is not the end of file
				while((aux = sr.ReadLine()) != null) 
				{
					//Setting UCT_NO_VALID_DESC value correctly
					const string UCT_NO_VALID_DESC = "UCT_NO_VALID_DESC";
					// Everything from # onward is a comment, except on lines that contain
					// UCT_NO_VALID_DESC; on those lines the # is kept as part of the value.
					int cIdx = aux.IndexOf("#");
					if(cIdx >= 0 && aux.IndexOf(UCT_NO_VALID_DESC) < 0)
					{
						aux = aux.Substring(0, cIdx);
					}
					// Any line with a second '=' splits into three or more parts and is dropped.
					string[] dat = aux.Split(new char[] {'='});

					// if file has not the '=' character is not a pair key-value
					if(dat != null && dat.Length == 2 && !translatedStrings.Contains(dat[0].Trim()))
						this.translatedStrings.Add(dat[0].Trim(), dat[1]);
				}

				fs.Flush();
				fs.Close();
			}
			catch (Exception e)
			{
				throw new ResourceNotLoadedException("The strings could not be loaded from file " + this.file, e);
			}
		}

		/// <summary>
		/// Numeric placeholders, and every placeholder when there is no wildcard repository, take
		/// wildcards in order of appearance, not by their number. For example, "{1} of {0}" with
		/// ("a","b") gives "a of b". Surplus placeholders become "?????".
		/// </summary>
		public string GetString(string key, params string[] wildcards) 
		{
			if(key == null)
			{
				throw new System.NullReferenceException("The key is null");
			}
			string res = "?????";

			// Check if the key exists
			if(this.translatedStrings.Contains(key))
			{
				string val = (string) this.translatedStrings[key];
				string resR = "";
				Regex r = new Regex("{[a-zA-Z0-9_]*}");
				MatchCollection matches = r.Matches(val);
				int end = 0;
				// Check if there are inner wildcards
				int w = 0;
				foreach(Match m in matches)
				{
					string mString = m.Value;
					// An empty {} match stays as "{}" and is then treated as a non-numeric key.
					if(mString.Length - 2 > 0)
					{
						mString = mString.Substring(1, mString.Length - 2);
					}

					// Append the first portion
					resR = resR + val.Substring(end, m.Index - end);
					end = m.Index + m.Length;

					// Check the type of the wildcard
					if(IsNumeric(mString) || wcRepository == null)
					{
						if(wildcards != null && w < wildcards.Length)
						{
							resR = resR + wildcards[w];
							w++;
						}
						else
						{
							resR = resR + "?????";
						}
					}
					else
					{

						// First it searches in the local repository
						if(this.translatedStrings.Contains(mString))
						{
							// A string whose placeholder refers to itself recurses without end.
							resR = resR + this.GetString(mString);
						}
						else
						{
                            resR = resR + this.wcRepository.GetString(mString);
						}

					}
				}

				// Append the final part of the string
				if(end < val.Length)
				{
					resR = resR + val.Substring(end);
				}
				res = resR;
			}
			return res;
		}

		public bool IsNumeric(string s)
		{
			try
			{
				int.Parse(s);
			}
			catch 
			{
				return false;
			}
			return true;
		}

		#endregion
	}
}

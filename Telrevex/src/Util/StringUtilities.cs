using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Telrevex.Util{
	/// <summary>
	/// This class provides the most frequent string operations
	/// </summary>
	public class StringUtilities{
		public StringUtilities(){

		}

		/// <summary>
		/// This method gets the number of Alphabet in a given string 
		/// </summary>
		/// <param name="src">the string</param>
		/// <returns>an int value</returns>
		public static int GetNumberOfAlphabet(string src)
		{
			// Counts every non-whitespace character, not only letters. Null or "" gives 0.
			int nAlphabet = 0;
			if (src != null && src.Equals("") != true)
			{
				// Runs of whitespace are collapsed to one space, so each gap is matched once
				// below. Example: "  a b\t\tc " becomes "a b c", length 5 minus 2 gaps gives 3.
				src = System.Text.RegularExpressions.Regex.Replace(src.Trim(), @"\s+", " ");
				MatchCollection space = System.Text.RegularExpressions.Regex.Matches(src, @"\s+");                
				nAlphabet = src.Length - space.Count;
			}
            
			return nAlphabet;
		}

		/// <summary>
		/// Does string replacing case insensitive (Regular Replace with RegexOptions.IgnoreCase)
		/// </summary>
		/// <param name="src">string instance</param>
		/// <param name="oldValue">string to be replaced</param>
		/// <param name="newValue">string to replace with</param>
		/// <returns>new string(after replacement)</returns>
		public static string IncaseSensitiveReplace( string src, string oldValue, string newValue)
		{
			// oldValue is used as a regex pattern, so characters such as "." or "(" act as pattern
			// syntax.
			Regex r = new Regex(oldValue, RegexOptions.IgnoreCase);
			return(r.Replace(src, newValue));
		}

		/// <summary>
		/// Compares 2 strings either case insensitive (ignoreCase=true) or not
		/// </summary>
		/// <param name="str1">first string to compare</param>
		/// <param name="str2">second string to compare</param>
		/// <param name="ignoreCase">true - no difference between lowercase and uppercase; false - lowercase and uppercase treated differently</param>
		/// <returns> true - if the 2 strings are the same; false - if the 2 strings are different</returns>
		public static bool Compare(string str1, string str2, bool ignoreCase)
		{
			// A fixed en-US culture keeps the result independent of the thread culture. Two nulls
			// compare equal. Null and "" compare unequal.
			return (String.Compare(str1, str2, ignoreCase, new CultureInfo("en-US", false)) == 0);
		}

		/// <summary>
		/// Extracts return code data from the input string
		/// </summary>
		/// <param name="input">Input data string for the return code</param>
		/// <returns>Array of long values for the return code</returns>
		public static long[] ExtractDataFromRCString(string input)
		{
			// All whitespace is removed, so " 1, 22 ,3" gives [1, 22, 3].
			input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", "");
 
			ArrayList tempList = new ArrayList();

			string[] buffer1 = input.Split(',');

			foreach(string temp in buffer1)
			{
				// An empty entry (e.g. "1,,2") or a non-number throws FormatException. A value
				// beyond the Int64 range throws OverflowException.
				long rc = Int64.Parse(temp);
				tempList.Add(rc);
			}

			return tempList.ToArray(typeof(Int64)) as Int64[];
		}

		
		/// <summary>
		/// Extracts RC Failure return code data from the input string
		/// </summary>
		/// <param name="input">Input data string for the RC Failure return code</param>		
		/// <returns>Array of long values for the RC Failure return code</returns>
		public static long[] ExtractDataFromRCFailureString(string input)
		{
			input = System.Text.RegularExpressions.Regex.Replace(input, @"\s", "");
 
			ArrayList tempList = new ArrayList();

			string[] buffer = input.Split(',');

			foreach(string temp in buffer)
			{
				// Only a lowercase "0x" is removed. Example: "0x1F,0xff" gives [31, 255].
				string rcfailure = temp.Replace("0x", "");

				Int64 l = Convert.ToInt64(rcfailure, 16);

				tempList.Add(l);			
			}

			return tempList.ToArray(typeof(Int64)) as Int64[];
		}

		/// <summary>
		/// Validates the input string for valid RC codes.
		/// </summary>
		/// <param name="input">Input string to be validated</param>
		/// <returns>true, if valid input as per expectation; false, if invalid input</returns>
		public static bool ValidateReturnCode(string input)
		{
			bool b = true;

			string temp = "";

			temp = input;

			// A null input throws NullReferenceException here.
			temp = temp.Replace("\t", " ");

			temp = temp.Trim();

			if (temp == "")
			{
				//Return code can not be a blank string
				b = false;
				return b;
			}

			// Catches a leading or trailing comma before the split. The empty-entry check below
			// catches ",,".
			if (temp.Substring(0, 1) == "," || temp.Substring(temp.Length - 1, 1) == ",")
			{
				//RC string can not start or end with a comma
				b = false;
				return b;
			}
             
			string[] buffer = temp.Split(',');

			foreach (string rc in buffer)
			{
				temp = rc;

				temp = temp.Trim();

				if (temp == "")
				{
					//RC can not be a blank string
					b = false;
					break;
				}

				if (temp.Substring(0, 1) == "-")
				{
					//Return code can not be a negetive number
					b = false;
					break;
				}

				// Ten digits allow at most 9999999999, which fits in Int64. So only
				// FormatException can come from the parse below.
				if (temp.Length > 10)
				{
					//Return code can not be more than ten digits
					b = false;
					break;
				}
				
				// "0" alone is allowed, while "007" is rejected.
				if (temp != "0" && temp.Substring(0, 1) == "0")
				{
					//Return code can not start with a leading zero
				 
					b = false;
					break;
				}

				try
				{
					//Checks if the string contains a valid long data
					Int64 l = Int64.Parse(temp);
				}
				catch (FormatException)
				{
					//Return code has to be numeric values
					b = false;
					break;
				}

			}
			return b;
		}
	
		
		/// <summary>
		/// Validates RC failure input string for valid RC Failure codes.
		/// </summary>
		/// <param name="input">Input string to be validated</param>
		/// <returns>true, if valid input as per expectation; false, if invalid input</returns>
		public static bool ValidateRCfailure(string input)
		{
			bool b = true;

			string temp = "";

			temp = input;

			temp = temp.Replace("\t", " ");

			// Makes "0X1A" acceptable by the lowercase checks below.
			temp = temp.Replace("X", "x");

			temp = temp.Trim();

			if (temp == "")
			{		
				//RC Failure can not be a blank string
				b = false;
				return b;
			}

			if (temp.Substring(0, 1) == "," || temp.Substring(temp.Length - 1, 1) == ",")
			{
				//RC string can not start or end with a comma
				b = false;
				return b;
			}

			string[] buffer = temp.Split(',');
                  
			foreach (string rc in buffer)
			{
				temp = rc;

				temp = temp.Trim();

				if (temp == "")
				{
					//RC can not be a blank string
					b = false;
					break;
				}

				// The limit includes the "0x" prefix. That leaves at most 8 hex digits
				// (0xFFFFFFFF), so the parse cannot overflow.
				if (temp.Length > 10)
				{
					//RC can not contain more than ten characters
					b = false;
					break;
				}

				if (temp.IndexOf("0x") == -1)
				{
					//RC has to contain the "0x" operator
					b = false;
					break;
				}
				
				// Safe because the IndexOf check proves at least two characters.
				if (temp.Substring(0, 2) != "0x")
				{
					//"0x" has to be at the begining
					b = false;
					break;
				}

				// Without this check the parse below would get an empty string.
				if (temp == "0x")
				{
					//It can not just include "0x" operator only
					b = false;
					break;
				}

				temp = temp.Substring(2, temp.Length - 2);

				try
				{
					//Check if the string has valid data
					Int64 l = Convert.ToInt64(temp, 16);
				}
				catch (FormatException)
				{
					//RC failure codes have to be hexadecimal number
					b = false;
					break;
				}
			}

			return b;
		}
	}
}

/*
 * Static helpers that test whether every character of a string is upper case, a letter or a digit,
 * and that compare digit strings by numeric value at any length. The three tests return true for
 * an empty string and throw on null.
 */
namespace Velnelix.Util
{
	using System;
    using System.Collections;

	public class StringUtil
	{
		public static bool IsAllUpperCase( string s )
		{
			foreach( char c in s )
			{
				if( char.IsUpper( c ) == false )
				{
					return false;
				}
			}

			return true;
		}

		public static bool IsAlphabetic( string s )
		{
			for( int i = 0; i < s.Length; i++ )
			{
				if( char.IsLetter( s[i] ) == false )
				{
					return false;
				}
			}

			return true;
		}

        public static bool IsNumeric(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                if (char.IsDigit(s[i]) == false)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Expects digit-only input. Leading zeros are stripped, so "007" and "7" compare equal,
        /// and an all-zero string becomes "0".
        /// </summary>
        public static int CompareAsNumeric( string a, string b )
		{
			a = a.TrimStart( '0' );
			if( a == string.Empty )
				a = @"0";

			b = b.TrimStart( '0' );
			if( b == string.Empty )
				b = @"0";

			// different size -- fast path
			if( a.Length != b.Length )
			{
				// After stripping, the longer string is the larger number: "100" against "99"
				// gives 3 - 2, which returns 1.
				return FormatReturnCode(a.Length - b.Length);
			}

            // small enough to parse -- fast path
            if( a.Length <= 9 )
			{
			    // Nine digits always fit in a long, so the difference carries the sign directly.
			    return FormatReturnCode( long.Parse( a ) - long.Parse( b ) );
			}

			// same size but longer than 9 digits, compare in chunks

            string[] splittedA = SplitString( a,9 );
			string[] splittedB = SplitString( b,9 );

			// Both strings have equal length, so their chunk arrays line up. The first unequal
			// chunk, counted from the most significant end, decides the result.
			for( int i = 0; i < splittedA.Length; i++ )
			{
			    int val = CompareAsNumeric(splittedA[i],splittedB[i]);
			    if( val != 0)
                {
                    return val;
                }
			}

			return 0;
		}

		private static string[] SplitString( string src, int length )
		{
            ArrayList a = new ArrayList();

			int i = 0;
			// Takes whole chunks while more than length characters remain, then adds the rest: 20
			// characters split as 9, 9 and 2, and 18 split as 9 and 9.
			for( ; i + length < src.Length; i += length )
			{
				a.Add(src.Substring(i, length));
			}
			
			a.Add(src.Substring(i, src.Length - i));
            return a.ToArray(typeof(string)) as string[];
		}

		/// <summary>
		/// Reduces a difference to -1, 0 or 1.
		/// </summary>
		private static int FormatReturnCode( long rc )
		{	
			if( rc > 0 )
			{
				return 1;
			}
			else if( rc < 0 )
			{
				return -1;
			}
            else
            {
			    return 0;
            }
		}

    }
}

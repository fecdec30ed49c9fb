using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;

namespace Telrevex.XmlPackageProcessor.Util
{
	/// <summary>
	/// This is a static class that provides some utility/common methods for general use in any Telrevex application
	/// </summary>
	internal class Misc
	{
		private static bool compareArrays(Object[] a1, Object[] a2)
		{
			for (int i=0; i<a1.Length; i++)
			{
				if (!Object.Equals(a1[i],a2[i]))
				{
					return false;
				}
			}
			return true;
		}

		private static bool compareArraysWithoutOrder(Object [] a1, Object[] a2)
		{
			Hashtable t1 = new Hashtable();

			foreach (Object o in a1)
			{
				t1.Add(o,o);
			}

			foreach (Object o in a2)
			{
				if (!t1.ContainsKey(o))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Compares two objects 
		/// </summary>
		/// <param name="a1">First array to compare</param>
		/// <param name="a2">Second array to compare</param>
		/// <param name="inOrder">true allows this method to ignore the order of the objects while comparing</param>
		/// <returns>true if both arrays are equals</returns>
		public static bool CompareArrays(Object[] a1, Object[] a2, bool inOrder)
		{
			bool res = false;
			if (a1 != null
				&& a2 != null
				&& a1.Length == a2.Length)
			{
				res = inOrder ? compareArraysWithoutOrder(a1,a2) : compareArrays(a1,a2);
			}
			else if(a1 == null && a2 == null)
			{
				res = true;
			}
			return res;
		}

		/// <summary>
		/// Compares two arrays element by element, in order
		/// </summary>
		/// <param name="a1">First array to compare</param>
		/// <param name="a2">Second array to compare</param>
		/// <returns>true if both arrays are equals</returns>
		public static bool CompareArrays(Object[] a1, Object[] a2)
		{
			return CompareArrays(a1, a2, false);
		}

		/// <summary>
		/// Copies an array contents to another.  
		/// NOTE: Destination array length must be greater or equal to the source array.
		/// </summary>
		/// <param name="o">Source array</param>
		/// <param name="d">Destination array</param>
		public static void CopyArray(Object[] o, Object[] d)
		{
			for (int i=0; i<d.Length && i<o.Length; i++)
			{
				d[i] = o[i];
			}

		}

		/// <summary>
		/// Clones an object trough the serialization/deserialization process
		/// </summary>
		/// <param name="obj">The object to clone, needs to be serializable</param>
		/// <returns></returns>
		public static Object Clone(Object obj)
		{
			if (obj != null)
			{
				MemoryStream output = new MemoryStream();
				IFormatter fomatter = new BinaryFormatter();
				fomatter.Serialize(output, obj);
				MemoryStream input = new MemoryStream(output.GetBuffer());
				
				return fomatter.Deserialize(input);
			}
			return null;
		}
	}
}

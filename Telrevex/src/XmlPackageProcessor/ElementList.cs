/*
 * Base collection for package elements. It wraps an ArrayList that subclasses fill through
 * addElementAt and read through getElementAt, behind their typed indexers. Equality requires the
 * same runtime type and compares contents through Misc.CompareArrays.
 */
using System;
using System.Collections;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for ElementList.
	/// </summary>
	[Serializable]
	public class ElementList : IEnumerable
	{
		protected ArrayList list;

		public ElementList()
		{
			list = new ArrayList();
		}

		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// An index at or past the end appends rather than failing, so the element lands at
		/// position Count: with two items, i = 5 stores at index 2. Lower indices overwrite the
		/// existing entry.
		/// </summary>
		protected void addElementAt(int i, IElement element)
		{
			if (list.Count <= i)
				list.Add(element);
			else
				list[i] = element;
		}

		protected IElement getElementAt(int i)
		{
			return ((IElement)list[i]);
		}

		public void Remove(IElement element)
		{
			list.Remove(element);
		}

		public void RemoveAt(int i)
		{
			list.RemoveAt(i);
		}

		public int IndexOf(IElement element)
		{
			return list.IndexOf(element);
		}

		public override bool Equals(object obj)
		{
			bool ret = false;
			// The exact-type check keeps a FileList from equaling a RuleList that holds the same
			// items.
			if (obj != null && this.GetType().Equals(obj.GetType()))
			{
				ElementList eList = obj as ElementList;	
				ret = Misc.CompareArrays(list.ToArray(), eList.list.ToArray());
			}
			return ret;
		}

		public override string ToString()
		{
			return base.ToString ();
		} 

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		public void clear()
		{
			list.Clear();
		}

        /// <summary>
        /// Enumerates the backing list directly.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }
	}
}

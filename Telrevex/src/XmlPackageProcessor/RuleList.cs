/*
 * An ElementList of IRule entries, with a typed indexer, a duplicate-skipping Add and a positional
 * Insert.
 */
using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for RuleList.
	/// </summary>
	[Serializable]
	public class RuleList : ElementList
	{
		public RuleList()
		{
			
		}

		public IRule this [int i]
		{		
			set
			{
				addElementAt(i, value);
			}
			get
			{
				return ((IRule)getElementAt(i));
			}
		}

		public RuleList(IRule[] rules)
		{
			this.list = new ArrayList(rules);
		}

		public void Add(IRule rule)
		{
			// Contains uses Equals, so a rule equal to one already listed is silently dropped.
			// Insert and the indexer do no such check.
			if (!list.Contains(rule)) list.Add(rule);
		}

		public void Insert(int index, IRule rule)
		{
			list.Insert(index, rule);
		}
	}
}

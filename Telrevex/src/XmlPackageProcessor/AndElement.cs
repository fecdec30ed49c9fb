using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Logical And enclosure: true when every nested rule holds.
	/// </summary>
	[Serializable]
	public class AndElement : IRule, ILogicalEnclosure
	{
		private RuleList rules = new RuleList();
		private string[] comment;

		public RuleList Rules
		{
			get
			{
				return rules;
			}
			set
			{
				rules = value;
			}
		}

		public string[] Comment
		{
			get
			{
				return comment;
			}
			set
			{
				comment = value;
			}
		}

		public override bool Equals(object obj)
		{
			AndElement element = obj as AndElement;
			bool ret = false;
			if (element != null)
			{
				ret = object.Equals(this.Rules, element.Rules);
			}
			return ret;
		}

		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#region IElement Members

		public string ElementName
		{
			get
			{
				return "And";
			}
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return RuleType.LogicalEnclosure;
			}
		}

		#endregion
	}
}

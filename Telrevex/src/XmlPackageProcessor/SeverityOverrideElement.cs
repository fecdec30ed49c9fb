using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Severity that applies when its rule matches.
	/// </summary>
	[Serializable]
	public class SeverityOverrideElement : IElement
	{
		private SeverityType type;
		private IRule rule;

		public SeverityType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public IRule Rule
		{
			get
			{
				return rule;
			}
			set
			{
				rule = value;
			}
		}

		public override bool Equals(object obj)
		{
			SeverityOverrideElement severityOverride = obj as SeverityOverrideElement;
			bool ret = false;
			if (severityOverride != null)
			{
				ret = this.Type == severityOverride.Type &&
					object.Equals(this.Rule, severityOverride.Rule);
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
				return "SeverityOverride";
			}
		}

		#endregion
	}
}

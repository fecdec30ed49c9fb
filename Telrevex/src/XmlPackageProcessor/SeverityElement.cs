using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Severity of the package and the comments that follow the Severity element (not compared).
	/// </summary>
	[Serializable]
	public class SeverityElement : IElement
	{
		private SeverityType type;
		private string[] severityOverrideComment;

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

		public string[] SeverityOverridecomment
		{
			get
			{
				return severityOverrideComment;
			}
			set
			{
				severityOverrideComment = value;
			}
		}

		public override bool Equals(object obj)
		{
			SeverityElement severity = obj as SeverityElement;
			bool ret = false;
			if (severity != null)
			{
				ret = this.Type == severity.Type;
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
				return "Severity";
			}
		}

		#endregion
	}
}

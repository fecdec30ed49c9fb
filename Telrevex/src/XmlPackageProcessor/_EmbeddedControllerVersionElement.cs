using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the embedded controller levels and versions.
	/// </summary>
	[Serializable]
	public class _EmbeddedControllerVersionElement : IRule
	{
		private string[] level;
		private string[] version;
		private string[] comment;

		public string[] Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		public string[] Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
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
			_EmbeddedControllerVersionElement element = obj as _EmbeddedControllerVersionElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Level, element.Level) &&
					Misc.CompareArrays(this.Version, element.Version);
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
				return "_EmbeddedControllerVersion";
			}
		}

		#endregion

		#region IRule Members

		public RuleType RuleType
		{
			get
			{
				return RuleType.Method;
			}
		}

		#endregion
	}
}

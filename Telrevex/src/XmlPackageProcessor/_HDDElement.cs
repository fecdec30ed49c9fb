using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches a hard disk model and its level or version.
	/// </summary>
	[Serializable]
	public class _HDDElement : IRule
	{
		private string model;
		private string level;
		private string version;
		private string[] comment;

		public string Model
		{
			get
			{
				return model;
			}
			set
			{
				model = value;
			}
		}

		public string Level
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

		public string Version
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
			_HDDElement element = obj as _HDDElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Model == element.Model &&
					this.Level == element.Level &&
					this.Version == element.Version;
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
				return "_HDD";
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

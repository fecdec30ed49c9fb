using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that requires another package, by name, at a level or version.
	/// </summary>
	[Serializable]
	public class _CoreqElement : IRule
	{
		private string name;
		private string level;
		private string version;
		private string[] comment;

		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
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
			_CoreqElement element = obj as _CoreqElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Name == element.Name &&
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
				return "_Coreq";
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

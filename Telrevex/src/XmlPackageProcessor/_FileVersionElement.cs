using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches a file's level or version.
	/// </summary>
	[Serializable]
	public class _FileVersionElement : IRule
	{
		private string file;
		private string level;
		private string version;
		private string[] comment;

		public string File
		{
			get
			{
				return file;
			}
			set
			{
				file = value;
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
			_FileVersionElement element = obj as _FileVersionElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.File == element.File &&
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
				return "_FileVersion";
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

using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that checks that a file exists.
	/// </summary>
	[Serializable]
	public class _FileExistsElement : IRule
	{
		private string file;
		private string[] comment;
		private string[] orComment;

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

		public string[] OrComment
		{
			get
			{
				return orComment;
			}
			set
			{
				orComment = value;
			}
		}

		public override bool Equals(object obj)
		{
			_FileExistsElement element = obj as _FileExistsElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.File == element.File;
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
				return "_FileExists";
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

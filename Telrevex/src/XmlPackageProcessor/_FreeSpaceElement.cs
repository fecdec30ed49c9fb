using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that compares free disk space using an operator.
	/// </summary>
	[Serializable]
	public class _FreeSpaceElement : IRule
	{
		private string diskSpace;
		private string operatorFS;
		private string[] comment;

		public string DiskSpace
		{
			get
			{
				return diskSpace;
			}
			set
			{
				diskSpace = value;
			}
		}

		public string OperatorFS
		{
			get
			{
				return operatorFS;
			}
			set
			{
				operatorFS = value;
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
			_FreeSpaceElement element = obj as _FreeSpaceElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.DiskSpace == element.DiskSpace &&
					this.OperatorFS == element.OperatorFS;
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
				return "_FreeSpace";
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

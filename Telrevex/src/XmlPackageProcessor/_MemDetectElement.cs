using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that compares installed memory using an operator.
	/// </summary>
	[Serializable]
	public class _MemDetectElement : IRule
	{
		private string memory;
		private string operatorMD;
		private string[] comment;

		public string Memory
		{
			get
			{
				return memory;
			}
			set
			{
				memory = value;
			}
		}

		public string OperatorMD
		{
			get
			{
				return operatorMD;
			}
			set
			{
				operatorMD = value;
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
			_MemDetectElement element = obj as _MemDetectElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Memory == element.Memory &&
					this.OperatorMD == element.OperatorMD;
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
				return "_MemDetect";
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

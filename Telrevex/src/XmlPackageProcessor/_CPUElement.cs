using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the CPU address width ("32" or "64").
	/// </summary>
	[Serializable]
	public class _CPUElement : IRule
	{
		private string[] cpuTypes;
		private string[] comment;

		public string[] CPUTypes
		{
			get
			{
				return cpuTypes;
			}
			set
			{
				cpuTypes = value;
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
			_CPUElement element = obj as _CPUElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.CPUTypes, element.CPUTypes);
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
				return "_CPUAddressWidth";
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

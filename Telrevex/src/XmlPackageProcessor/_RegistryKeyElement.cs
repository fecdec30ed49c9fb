using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that checks that registry keys exist.
	/// </summary>
	[Serializable]
	public class _RegistryKeyElement : IRule
	{
		private string[] key;
		private string[] comment;

		public string[] Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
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
			_RegistryKeyElement element = obj as _RegistryKeyElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Key, element.Key);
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
				return "_RegistryKey";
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

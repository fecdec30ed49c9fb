using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches the operating system against the listed names.
	/// </summary>
	[Serializable]
	public class _OSElement : IRule
	{
		private string[] osNames;
		private string[] comment;

		public string[] OsNames
		{
			get
			{
				return osNames;
			}
			set
			{
				osNames = value;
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
			_OSElement element = obj as _OSElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.OsNames, element.OsNames);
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
				return "_OS";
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

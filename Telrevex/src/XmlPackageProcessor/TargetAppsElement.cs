using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Names of the applications the package targets.
	/// </summary>
	[Serializable]
	public class TargetAppsElement : IElement
	{
		private string[] names;

		public string[] Names
		{
			get
			{
				return names;
			}
			set
			{
				names = value;
			}
		}

		public override bool Equals(object obj)
		{
			TargetAppsElement targetApps = obj as TargetAppsElement;
			bool ret = false;
			if (targetApps != null)
			{
				ret = Misc.CompareArrays(this.Names, targetApps.Names);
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
				return "TargetApps";
			}
		}

		#endregion
	}
}

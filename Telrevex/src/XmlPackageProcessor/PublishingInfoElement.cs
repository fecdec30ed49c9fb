using System;
using System.Collections;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// MTMs, operating systems and OS languages the package is published for.
	/// </summary>
	[Serializable]
	public class PublishingInfoElement : IElement
	{
		private string[] mtms;
		private string[] oss;
		private Language[] osLangs;

		public string[] MTMs
		{
			get
			{
				return mtms;
			}
			set
			{
				mtms = value;
			}
		}

		public string[] OSs
		{
			get
			{
				return oss;
			}
			set
			{
				oss = value;
			}
		}

		public Language[] OSLangs
		{
			get
			{
				return osLangs;
			}
			set
			{
				osLangs = value;
			}
		}

		public override bool Equals(object obj)
		{
			PublishingInfoElement info = obj as PublishingInfoElement;
			bool ret = false;
			if (info != null)
			{
				ret = Misc.CompareArrays(this.MTMs, info.MTMs) &&
					Misc.CompareArrays(this.OSs, info.OSs) &&
					Misc.CompareArrays(this.OSLangs == null ? null : new ArrayList(this.OSLangs).ToArray(),
						info.OSLangs == null ? null : new ArrayList(info.OSLangs).ToArray());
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
				return "PublishingInfo";
			}
		}

		#endregion
	}
}

using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Rule that detects whether the package is installed; Comment is not compared.
	/// </summary>
	[Serializable]
	public class DetectInstallElement : IElement
	{
		private IRule rule;
		private string[] comment;

		public IRule Rule
		{
			get
			{
				return rule;
			}
			set
			{
				rule = value;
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
			DetectInstallElement detectInstall = obj as DetectInstallElement;
			bool ret = false;
			if (detectInstall != null)
			{
				ret = object.Equals(this.Rule, detectInstall.Rule);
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
				return "DetectInstall";
			}
		}

		#endregion
	}
}

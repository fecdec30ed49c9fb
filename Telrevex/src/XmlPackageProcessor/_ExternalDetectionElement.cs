using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that runs an external command and checks its return codes.
	/// </summary>
	[Serializable]
	public class _ExternalDetectionElement : IRule
	{
		private string rc;
		private string value;
		private string[] comment;

		public string RC
		{
			get
			{
				return rc;
			}
			set
			{
				rc = value;
			}
		}

		public string Value
		{
			get
			{
				return this.value;
			}
			set
			{
				this.value = value;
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
			_ExternalDetectionElement element = obj as _ExternalDetectionElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.RC == element.RC &&
					this.Value == element.Value;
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
				return "_ExternalDetection";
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

using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that checks that a Plug and Play id is present.
	/// </summary>
	[Serializable]
	public class _PnPIDElement : IRule
	{
		private string pnpId;
		private string[] comment;
		private string[] orComment;

		public string PnPId
		{
			get
			{
				return pnpId;
			}
			set
			{
				pnpId = value;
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
			_PnPIDElement element = obj as _PnPIDElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.PnPId == element.PnPId;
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
				return "_PnPID";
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

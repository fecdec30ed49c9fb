using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches Add/Remove Programs entries by Id.
	/// </summary>
	[Serializable]
	public class _AddRemoveProgramsElement : IRule
	{
		private string[] id;
		private string[] comment;

		public string[] Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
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
			_AddRemoveProgramsElement element = obj as _AddRemoveProgramsElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.Id, element.Id);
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
				return "_AddRemovePrograms";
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

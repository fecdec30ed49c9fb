using System;
using System.Collections;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that compares a file's date using an operator, with optional time zones.
	/// </summary>
	[Serializable]
	public class _FileDateElement : IRule
	{
		private string file;
		private DateTime[] date;
		private short[] timeZone;
		private string operatorDT;
		private string[] comment;

		public string File
		{
			get
			{
				return file;
			}
			set
			{
				file = value;
			}
		}

		public DateTime[] Date
		{
			get
			{
				return date;
			}
			set
			{
				date = value;
			}
		}

		public short[] TimeZone
		{
			get
			{
				return timeZone;
			}
			set
			{
				timeZone = value;
			}
		}

		public string OperatorDT
		{
			get
			{
				return operatorDT;
			}
			set
			{
				operatorDT = value;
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
			_FileDateElement element = obj as _FileDateElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.File == element.File &&
					StructuralComparisons.StructuralEqualityComparer.Equals(this.Date, element.Date) &&
					StructuralComparisons.StructuralEqualityComparer.Equals(this.TimeZone, element.TimeZone) &&
					this.OperatorDT == element.OperatorDT;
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
				return "_FileDate";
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

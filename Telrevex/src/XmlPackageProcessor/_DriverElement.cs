using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches a driver by file or service name, date and level or version.
	/// </summary>
	[Serializable]
	public class _DriverElement : IRule
	{
		private string file;
		private string serviceName;
		private DateTime date;
		private bool hasDate;
		private string level;
		private string version;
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

		public string ServiceName
		{
			get
			{
				return serviceName;
			}
			set
			{
				serviceName = value;
			}
		}

		public DateTime Date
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

		public bool HasDate
		{
			get
			{
				return hasDate;
			}
			set
			{
				hasDate = value;
			}
		}

		public string Level
		{
			get
			{
				return level;
			}
			set
			{
				level = value;
			}
		}

		public string Version
		{
			get
			{
				return version;
			}
			set
			{
				version = value;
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
			_DriverElement element = obj as _DriverElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.File == element.File &&
					this.ServiceName == element.ServiceName &&
					(!this.HasDate || this.Date == element.Date) &&
					this.HasDate == element.HasDate &&
					this.Level == element.Level &&
					this.Version == element.Version;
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
				return "_Driver";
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

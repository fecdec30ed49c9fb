using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches optical drives by type and device name.
	/// </summary>
	[Serializable]
	public class _OpticalDriveDetectionElement : IRule
	{
		private string[] driveType;
		private string[] deviceName;
		private string[] comment;

		public string[] DriveType
		{
			get
			{
				return driveType;
			}
			set
			{
				driveType = value;
			}
		}

		public string[] DeviceName
		{
			get
			{
				return deviceName;
			}
			set
			{
				deviceName = value;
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
			_OpticalDriveDetectionElement element = obj as _OpticalDriveDetectionElement;
			bool ret = false;
			if (element != null)
			{
				ret = Misc.CompareArrays(this.DriveType, element.DriveType) &&
					Misc.CompareArrays(this.DeviceName, element.DeviceName);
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
				return "_OpticalDriveDetection";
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

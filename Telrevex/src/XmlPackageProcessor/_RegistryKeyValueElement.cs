using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Detection rule that matches a registry value against a value, level or version.
	/// </summary>
	[Serializable]
	public class _RegistryKeyValueElement : IRule
	{
		private KeyType type;
		private string key;
		private string keyName;
		private string keyValue;
		private string level;
		private string version;
		private string[] comment;

		public KeyType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public string Key
		{
			get
			{
				return key;
			}
			set
			{
				key = value;
			}
		}

		public string KeyName
		{
			get
			{
				return keyName;
			}
			set
			{
				keyName = value;
			}
		}

		public string KeyValue
		{
			get
			{
				return keyValue;
			}
			set
			{
				keyValue = value;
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
			_RegistryKeyValueElement element = obj as _RegistryKeyValueElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Type == element.Type &&
					this.Key == element.Key &&
					this.KeyName == element.KeyName &&
					this.KeyValue == element.KeyValue &&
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
				return "_RegistryKeyValue";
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

/*
 * Describes how a package's installed version is detected: a DetectVersionType plus three arrays
 * of checks against files, INF PnP IDs and registry values. Each nested check class defines
 * equality over its identifying fields. The element's Equals combines the type with array
 * comparisons through Misc.CompareArrays. ToString serializes through XmlEngine, and ElementName
 * supplies the "DetectVersion" tag.
 */
using System;
using Telrevex.XmlPackageProcessor.Util;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for DetectVersionElement.
	/// </summary>
	[Serializable]
	public class DetectVersionElement : IElement
	{
		/// <summary>
		/// A file path paired with a version. Redirect is carried along but takes no part in
		/// equality.
		/// </summary>
		[Serializable]
		public class FileVersion
		{
			private string filePath;
			private string version;
			private string redirect;

			public string FilePath
			{
				get
				{
					return filePath;
				}
				set
				{
					filePath = value;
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

			public string Redirect
			{
				get
				{
					return redirect;
				}
				set
				{
					redirect = value;
				}
			}

			/// <summary>
			/// Two instances are equal when FilePath and Version match by string value. Anything
			/// that is not a FileVersion, including null, compares unequal.
			/// </summary>
			public override bool Equals(object obj)
			{
				FileVersion fv = obj as FileVersion;
				bool ret = false;
				if (fv != null)
				{
					ret = this.FilePath == fv.FilePath &&
						this.Version == fv.Version;
				}
				return ret;
			}
			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}
		}

		/// <summary>
		/// A PnP ID paired with a version; both fields decide equality.
		/// </summary>
		[Serializable]
		public class InfVersion
		{
			private string pnpid;
			private string version;
			
			public string PnPID
			{
				get
				{
					return pnpid;
				}
				set
				{
					pnpid = value;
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
			public override bool Equals(object obj)
			{
				InfVersion iv = obj as InfVersion;
				bool ret = false;
				if (iv != null)
				{
					ret = this.PnPID == iv.PnPID && 
						this.Version == iv.Version;
				}
				return ret;
			}

			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}
		}

		/// <summary>
		/// A registry key and value name with the expected version. As in FileVersion, Redirect is
		/// left out of equality.
		/// </summary>
		[Serializable]
		public class RegistryVersion
		{
			private string key;
			private string version;
			private string valueName;
			private string redirect;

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

			public string ValueName
			{
				get
				{
					return valueName;
				}
				set
				{
					valueName = value;
				}
			}

			public string Redirect
			{
				get
				{
					return redirect;
				}
				set
				{
					redirect = value;
				}
			}
			/// <summary>
			/// Key, ValueName and Version must all match by string value, so two entries that
			/// differ only in Redirect are equal.
			/// </summary>
			public override bool Equals(object obj)
			{
				RegistryVersion rv = obj as RegistryVersion;
				bool ret = false;
				if (rv != null)
				{
					ret = this.Key == rv.Key &&
						this.ValueName == rv.ValueName &&
						this.Version == rv.Version;
				}
				return ret;
			}
			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}
		}

		private DetectVersionType type;
		/// <summary>
		/// All three arrays start empty rather than null, so the getters return an array before any
		/// setter runs.
		/// </summary>
		private FileVersion[] fileVersion = new FileVersion[0];
		private InfVersion[] infVersion = new InfVersion[0];
		private RegistryVersion[] registryVersion = new RegistryVersion[0];

		public DetectVersionType Type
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

		public FileVersion[] DetectFileVersion
		{
			get
			{
				return fileVersion;
			}
			set
			{
				fileVersion = new FileVersion[value.Length];
				for(int i = 0; i < value.Length; i++)
				{
					fileVersion[i] = new FileVersion();
				}
			}
		}

		public InfVersion[] DetectInfVersion
		{
			get
			{
				return infVersion;
			}
			set
			{
				infVersion = new InfVersion[value.Length];
				for(int i = 0; i < value.Length; i++)
				{
					infVersion[i] = new InfVersion();
				}
			}
		}

		public RegistryVersion[] DetectRegistryVersion
		{
			get
			{
				return registryVersion;
			}
			set
			{
				registryVersion = new RegistryVersion[value.Length];
				for(int i = 0; i < value.Length; i++)
				{
					registryVersion[i] = new RegistryVersion();
				}
			}
		}

		/// <summary>
		/// Type must match, and each of the three array pairs must pass Misc.CompareArrays. A null
		/// argument, or one that is not a DetectVersionElement, gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			DetectVersionElement element = obj as DetectVersionElement;
			bool ret = false;
			if (element != null)
			{
				ret = this.Type == element.Type &&
					Misc.CompareArrays(this.DetectFileVersion, element.DetectFileVersion) &&
					Misc.CompareArrays(this.DetectInfVersion, element.DetectInfVersion) &&
					Misc.CompareArrays(this.DetectRegistryVersion, element.DetectRegistryVersion);
			}
			return ret;
		}


		/// <summary>
		/// Produces the XML form of this element through XmlEngine rather than a field dump.
		/// </summary>
		public override string ToString()
		{
			return XmlEngine.GetXml(this);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode ();
		}

		#region IElement Members

		/// <summary>
		/// Fixed name returned for the IElement contract.
		/// </summary>
		public string ElementName
		{
			get
			{
				return "DetectVersion";
			}
		}
		#endregion
	}
}

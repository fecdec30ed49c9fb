/*
 * Holds one descriptor version string, shared across the process through a lazily created
 * instance.
 */
using System;

namespace Telrevex.XmlPackageProcessor
{
	/// <summary>
	/// Summary description for PCDDescriptorVersionValue.
	/// </summary>
	[Serializable]
	public sealed class  PCDDescriptorVersionValue
	{
		private string pcdVersion;
		private static PCDDescriptorVersionValue instance=null;
		private static readonly object locker= new object();
		
		/// <summary>
		/// Every read takes the lock, so the first caller creates the instance and later callers
		/// get that same one.
		/// </summary>
		public static PCDDescriptorVersionValue Instance 
		{
			get
			{
                //for thread safe
				lock(locker)
				{
					if(instance==null)
					{
						instance = new PCDDescriptorVersionValue();
					}
					return instance;
				}
			}
		}

		public string PCDDescriptorVersion 
		{
			get	
			{
				return pcdVersion; 
			}
			set
			{
				pcdVersion = value;	
			}
		}



	}
}

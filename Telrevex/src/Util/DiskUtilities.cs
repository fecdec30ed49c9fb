using System;
using System.Management;

/// <summary>
/// This class provides utility methods, most likely find and possibily manipulate
/// information about physical, logic or virtual disk drives. 
/// </summary>
namespace Telrevex.Util {
	
	public class DiskUtilities {
		
		// The scope used to access all drives in the system.
		private const string SCOPE = "Win32_LogicalDisk";
		
		// Constants used to access the attributes of Win32_LogicalDisk class
		private const string NAME = "Name";
		private const string FREE_SPACE = "FreeSpace";
		
		/// <summary>
		/// This is a private constructor to avoid the use of instances of this class
		/// </summary>
		private DiskUtilities() { }
		
		/// <summary>
		/// Method to return the amount of free space for a given drive
		/// </summary>
		/// <param name="drive">drive</path> the name of the drive whose free space is 
		/// returned by this method
		/// <returns>the amount of free space for the drive passed as parameter or 0 in
		/// case of error. The value reported by this method is of type long. It should be 
		/// taken into account that fundamental types such as int or double are 32 bites,
		/// while the long data type is 64 bites long.
		/// </returns>
		public static long AvailableDiskSpace(string drive) {
			// Returns 0 both on error and when no drive matches, so 0 does not prove the disk is
			// full.
			long availableDiskSpace = 0;
			try {
				// Enumerates every logical disk through WMI. The drive must be given in the Name
				// form used by Win32_LogicalDisk, a letter and colon such as "C:".
				ManagementClass managementClass = new ManagementClass(SCOPE);
				ManagementObjectCollection managementObjectCollection =
					managementClass.GetInstances();
				
				foreach (ManagementObject strManagementObject in managementObjectCollection)
				{
					string name = strManagementObject.GetPropertyValue(NAME) as string;
					if (StringUtilities.Compare(drive, name, true)) {
						// FreeSpace is a boxed UInt64, so it must be unboxed as ulong first; a
						// direct cast to long throws InvalidCastException. A drive with no media
						// has a null FreeSpace, so the unbox throws and the method returns 0.
						availableDiskSpace = 
							(long) (ulong) strManagementObject.GetPropertyValue(FREE_SPACE);
						break;
					}
				}
			} catch (Exception e) {
				Console.WriteLine("An exception ocurred while getting the available disk space. Error-> "+ e.Message);
			}
			return availableDiskSpace;
		}
		
		// Just for testing
		public static void Main() {
			long val = AvailableDiskSpace("c:");
			Console.WriteLine(val);
		}
	}
}

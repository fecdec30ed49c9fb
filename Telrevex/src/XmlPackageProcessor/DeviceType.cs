/*
 * Three device kinds, SMAPI, SMBIOS and WWAN, with implicit values 0 to 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum DeviceType
  {
    SMAPI,
    SMBIOS,
    WWAN
  }
}

/*
 * Keys for IValuesProvider lists, numbered from 0 for Vendor through 4 for OS.
 */
namespace Velnelix.Mivoza.ProjectModule {
  public enum ValueName {
    Vendor,
    HDDM,
    MTM,
    Name,
    OS
    }
}

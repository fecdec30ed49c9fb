/*
 * Three return code kinds, nulltype = 0, rc = 1 and rcfailure = 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum ReturnCodeType
  {
    nulltype,rc,rcfailure
  }
}

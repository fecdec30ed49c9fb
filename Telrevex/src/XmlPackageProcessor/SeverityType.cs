/*
 * Default is 0, Critical 1, Recommended 2 and Optional 3, while Extra jumps to 9.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum SeverityType
  {
    Default = 0,
    Critical = 1,
    Recommended,
    Optional,
    Extra = 9
  }
}

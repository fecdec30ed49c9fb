/*
 * Five levels from Highest = 1 to Lowest = 5, so a smaller value means a higher priority and no
 * member is 0.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum PackagePriority
  {
    Highest = 1,
    High,
    Middle,
    Low,
    Lowest
  }
}

/*
 * Contract for an object that holds a RuleList that can be read and replaced.
 */
namespace Telrevex.XmlPackageProcessor
{
  public interface ILogicalEnclosure
  {
    RuleList Rules
    {
      get;set;
    }
  }
}

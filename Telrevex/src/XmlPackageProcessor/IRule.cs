/*
 * A rule is an element that also reports its RuleType, either LogicalEnclosure or Method.
 */
namespace Telrevex.XmlPackageProcessor
{
  public interface IRule:IElement
  {
      RuleType RuleType{get;}
  }
}

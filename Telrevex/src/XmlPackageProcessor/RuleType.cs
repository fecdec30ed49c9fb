/*
 * Tells IRule users whether a rule is a LogicalEnclosure, which is 0, or a Method, which is 1.
 */
namespace Telrevex.XmlPackageProcessor
{
    public enum RuleType{LogicalEnclosure, Method};

}

/*
 * Base contract for anything that reports its element name as a read-only string.
 */
namespace Telrevex.XmlPackageProcessor
{
  public interface  IElement
	{
    string ElementName{get;}
	}
}

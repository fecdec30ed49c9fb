/*
 * Three version detection kinds, File, Inf and Registry, with implicit values 0 to 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum DetectVersionType
  {
    File,
    Inf,
    Registry
  }
}

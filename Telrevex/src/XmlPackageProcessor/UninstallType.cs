/*
 * Three uninstall kinds, inf = 0, arp = 1 and cmd = 2.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum UninstallType
  {
    inf,
    arp,
    cmd
  }
}

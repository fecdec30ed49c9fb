/*
 * Three install kinds, inf, shell and cmd, with values 0 to 2 and lower-case names.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum InstallType
  {
    inf,
    shell,
    cmd
  }
}

/*
 * Two manual install kinds; cmd is 0 here but 2 in InstallType.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum ManualInstallType
  {
    cmd,
    shell
  } 
}

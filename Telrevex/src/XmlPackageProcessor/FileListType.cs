/*
 * Five file list kinds, from Installer = 0 to ExtrasImage = 4.
 */
namespace Telrevex.XmlPackageProcessor
{
  public enum FileListType
  {
    Installer,
    License,
    Readme,
    External,
    ExtrasImage
    
  }
}

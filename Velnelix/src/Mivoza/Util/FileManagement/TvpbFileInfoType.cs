/*
 * The file kind for TvpbFileInfo.FileType: XmlDescriptor is 0 and Template is 1.
 */
namespace Velnelix.Mivoza.Util.FileManagement {
  public enum TvpbFileInfoType {
    XmlDescriptor,
    Template
  }
}

/*
 * A read-only file description: a short name, a full name, and a TvpbFileInfoType that tells
 * XmlDescriptor from Template.
 */
namespace Velnelix.Mivoza.Util.FileManagement {
  public interface TvpbFileInfo {
    string FileName                                     { get; }
    string FullName                                     { get; }
    TvpbFileInfoType FileType                           { get; }
    }
}

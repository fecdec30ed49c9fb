/*
 * A two-value choice between Level, which is 0, and Version, which is 1.
 */
namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls {
  public enum LevelVersionType {
    Level,
    Version
    }
}

/*
 * A separate type from Gui.DataListAlign with identical members, so converting between them needs
 * a cast.
 */
namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls {
  public enum DataListAlign {
    Left,
    Right
    }
}

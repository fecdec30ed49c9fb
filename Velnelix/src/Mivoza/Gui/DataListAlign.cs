/*
 * A two-value alignment choice in the Gui namespace: Left is 0 and Right is 1.
 */
namespace Velnelix.Mivoza.Gui {
  public enum DataListAlign {
    Left,
    Right
    }
}

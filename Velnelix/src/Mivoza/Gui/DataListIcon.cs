/*
 * An icon choice whose default value 0 is None, followed by Error as 1 and Warning as 2.
 */
namespace Velnelix.Mivoza.Gui {
  public enum DataListIcon {
    None,
      Error,
      Warning
    }
}

/*
 * Assembly-internal settings groups, numbered 0 for VelnelixRoot up to 4 for UsedValues.
 */
namespace Velnelix.Mivoza.Util {
  enum SettingsCategory {
    VelnelixRoot = 0x00,
    General,
    Log,
    TvpbRoot,
    UsedValues,
    }
}

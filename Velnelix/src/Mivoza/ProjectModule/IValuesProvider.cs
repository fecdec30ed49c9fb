/*
 * Stores and returns string lists keyed by a ValueName category.
 */
namespace Velnelix.Mivoza.ProjectModule {
  public interface IValuesProvider {
    string[] GetValues(ValueName valueName);
    void AddValues(ValueName valueName, string[] values);
    }
}

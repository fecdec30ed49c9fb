/*
 * Checks data of any type and returns a Status, and exposes error and warning text separately.
 */
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.XmlPackageProjectModule {
  public interface IValidator {
    string ErrorMessage                                 { get; }
    string WarningMessage                               { get; }
    Status Validate(object data);
    }
}

/*
 * Exposes the main window as a Form, a read-write help topic and a ShowHelp call.
 */
using System.Windows.Forms;

namespace Velnelix.Mivoza.ProjectModule {
  public interface IMainGUI {
    Form MainGui                                        { get; }
    string CurrentHelpTopic                             { get; set; }
    void ShowHelp();
    }
}

/*
 * Describes a project the GUI works with: Load, its Update overload or LoadFromTemplate fill it,
 * its Sections, Actions and ProjectWorkArea present it, and Save and Close end the work. Change
 * and SectionSelect let listeners follow edits and section switches. Values, Logger,
 * TemporaryFolderPath and MainGUI are settable, so the caller can supply these collaborators.
 */
using System.Windows.Forms;
using Telrevex.Log;
using Velnelix.Beans;

namespace Velnelix.Mivoza.ProjectModule {

  //*****************************************************************************
  //  INTERFACE:  IProjectModule
  //*****************************************************************************
  public interface IProjectModule {
    event System.EventHandler Change;
    event System.EventHandler SectionSelect;

    string ProjectName                                  { get; }
    bool Saved                                          { get; }
    string LocationPath                                 { get; set; }
    string FilePath                                     { get; }
    IProjectSection[] Sections                          { get; }
    IProjectAction[] Actions                            { get; }
    IProjectSection CurrentSection                      { get; set; }

    IValuesProvider Values                              { get; set; }
    ILogger Logger                                      { get; set; }

    UserControl ProjectWorkArea                         { get; }

    string TemporaryFolderPath                          { get; set; }

    IMainGUI MainGUI                                    { get; set; }

    bool GenerateId                                     { get; set; }

    void Load();
    void Load(Update update);
    void LoadFromTemplate(string templatePath);

    void Save();
    /// <summary>
    /// ProcessKeyEvent receives WinForms KeyEventArgs, so an implementation can read the pressed
    /// key and set Handled to stop further processing.
    /// </summary>
    void ProcessKeyEvent(KeyEventArgs e);

    void Close();

    void addUpdateDatabase();
    }
}

/*
 * A named, parameterless command: ActionName supplies its label and Execute runs it without
 * returning a result.
 */
namespace Velnelix.Mivoza.ProjectModule {

  //*****************************************************************************
  //  INTERFACE:  IProjectAction
  //*****************************************************************************
  public interface IProjectAction {
    string ActionName { get; }
    void Execute();
    }
}

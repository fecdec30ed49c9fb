/*
 * Clipboard-style edit commands, with each Cut, Copy and Paste method paired with a boolean Can
 * property.
 */
namespace Velnelix.Mivoza.ProjectModule {
  public interface ISupportsEdit {
    bool CanCut                                         { get; }
    void Cut();

    bool CanCopy                                        { get; }
    void Copy();

    bool CanPaste                                       { get; }
    void Paste();
    }
}

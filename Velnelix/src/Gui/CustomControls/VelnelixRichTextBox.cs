using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// A rich text box in the program's plain font, like VelnelixButton.
	/// </summary>
	public class VelnelixRichTextBox : System.Windows.Forms.RichTextBox
	{
		public VelnelixRichTextBox()
		{
			this.Font = ResourcesManager.PlainFont;
		}
	}
}

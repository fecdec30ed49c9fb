using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// A text box in the program's plain font, like VelnelixButton.
	/// </summary>
	public class VelnelixTextBox : System.Windows.Forms.TextBox
	{
		public VelnelixTextBox()
		{
			this.Font = ResourcesManager.PlainFont;
		}
	}
}

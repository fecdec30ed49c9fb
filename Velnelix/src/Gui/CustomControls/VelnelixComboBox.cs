using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// A combo box in the program's plain font, like VelnelixButton.
	/// </summary>
	public class VelnelixComboBox : System.Windows.Forms.ComboBox
	{
		public VelnelixComboBox()
		{
			this.Font = ResourcesManager.PlainFont;
		}
	}
}

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// A check box in the program's plain font, like VelnelixButton.
	/// </summary>
	public class VelnelixCheckBox : System.Windows.Forms.CheckBox
	{
		public VelnelixCheckBox()
		{
			this.Font = ResourcesManager.PlainFont;
			this.FlatStyle = System.Windows.Forms.FlatStyle.System;
		}
	}
}

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
	/// <summary>
	/// A label in the program's plain font, like VelnelixButton.
	/// </summary>
	public class VelnelixLabel : System.Windows.Forms.Label
	{
		public VelnelixLabel()
		{
			this.Font = ResourcesManager.PlainFont;
		}
	}
}

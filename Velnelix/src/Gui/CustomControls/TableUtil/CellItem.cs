/*
 * Holds the contents of one table cell as three arrays: texts, controls and show-icon flags. Text
 * and CellControl start null. ShowIcon starts as one false entry.
 */
using System;
using System.Windows.Forms;

using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls.TableUtil
{
	/// <summary>
	/// Summary description for CellItem.
	/// </summary>
	public class CellItem
	{
		string[] text;
		Control[] control;
		/// <summary>
		/// The setters store whatever array they are given, including null.
		/// </summary>
		bool[] showIcon = new bool[1];

		
		public CellItem()
		{
		}

		#region Properties
		public string[] Text
		{
			get { return text; }
			set { text = value; }
		}

		public Control[] CellControl
		{
			get { return control; }
			set { control = value; }
		}

		public System.Boolean[] ShowIcon
		{
			get { return showIcon; }
			set { showIcon = value; }
		}



		#endregion
	}
}

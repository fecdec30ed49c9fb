using System.Windows.Forms; 
using System.ComponentModel;
using System.Drawing;

using Velnelix.Mivoza.Gui.Util;

namespace Velnelix.Mivoza.Gui.CommonControls
{
	/// <summary>
	/// Summary description for MivozaTreeView.
	/// </summary>
	public class MivozaTreeView : System.Windows.Forms.TreeView
	{
		#region Form Components
		/// <summary>
		/// Obtains the Clipboard KeyEventHandlers
		/// </summary>
		public event System.Windows.Forms.KeyEventHandler ClipboardKeysDown
		{ add { ClipboardKeysDownHandlers += value;} 
		  remove {ClipboardKeysDownHandlers -= value;}}
		private const Keys CopyKeys = Keys.C | Keys.Control;
		private const Keys CutKeys = Keys.X | Keys.Control;
		private const Keys PasteKeys = Keys.V | Keys.Control;
		private System.ComponentModel.Container components = null;
		// __Event Structures__
		//* Clipboard Event Handler declaration.
		private System.Windows.Forms.KeyEventHandler ClipboardKeysDownHandlers = 
			new System.Windows.Forms.KeyEventHandler(MivozaTreeView_ClipboardKeysDown);
		// end Event Structures
		#endregion Form Components

		#region Constructors/Dispose
		public MivozaTreeView()
		{
			InitializeComponent();
			initialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion Constructors/Disposes

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// custTreeView
			// 
			this.components = new System.ComponentModel.Container();
		}
		#endregion Designer generated code

		#region Initialization
		private void initialize()
		{
			//One place to set the fonts
			this.Font = ResourcesManager.NormalFont;
		}
		#endregion Initialization

		#region Clipboard Methods(This methods allows to manage the keys CTRL-C,CTRL-X,CTRL-V inside
		// the MivozaTreeView object, also it allows to send them to the parent or any object that
		// requires them....). 
		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
		{
			switch(keyData)
			{
				case CopyKeys:
				case CutKeys:
				case PasteKeys:
					// The handler list always contains the empty default, so invoking it is never
					// null.
					ClipboardKeysDownHandlers(this, new System.Windows.Forms.KeyEventArgs(keyData));
					// Returning true consumes the shortcut, so the base TreeView never handles
					// Ctrl+C, Ctrl+X or Ctrl+V; only subscribers to ClipboardKeysDown see them.
					return true;
				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}
		private static void MivozaTreeView_ClipboardKeysDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{}
		#endregion Clipboard Methods
	}
}

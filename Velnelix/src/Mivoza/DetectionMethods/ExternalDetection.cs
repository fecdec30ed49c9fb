/*
 * A WinForms editor for an external-detection rule, made of a file path and a return-code string.
 * The path can be typed in the file chooser or filled from a picked environment variable. Setting
 * Rule loads an _ExternalDetectionElement into the controls, and getting it copies the controls
 * back into that same element. Both directions, and every edit, end in validate, which recomputes
 * the control's status and marks each bad field. Edits first raise ContentChange, and
 * ControlStatusChange fires only when validate finds a different status.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velnelix.Mivoza.DetectionMethods;
using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Telrevex.Util;
using Velnelix.Gui;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.DetectionMethods
{
	[Serializable]
	public class ExternalDetection : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		private StringRepository transTexts = Resources.TranslatedTexts;
		/// <summary>
		/// The error provider comes from Resources, so the markers set here are drawn through that
		/// shared instance.
		/// </summary>
		private ErrorProvider errorOut = Resources.ErrorOut;
		private ErrorProvider warningOut = Resources.WarningOut;
		private Status status;
		private _ExternalDetectionElement ed;
		private VelnelixLabel tlbFileName;
		private VelnelixLabel tlbReturnCode;
		private VelnelixTextBox ttbReturnCode;
		private Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser fileChooser;
		private EnvironmentVariableProvider envVarProvider;
		private Panel pnlTop;
		private Panel pnlMid;
		private Panel pnlBottom;
		private System.ComponentModel.Container components = null;

		public ExternalDetection()
		{
			InitializeComponent();
			initialize();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}


		private void InitializeComponent()
		{
			this.tlbFileName = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tlbReturnCode = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.fileChooser = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.FileChooser();
			this.ttbReturnCode = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.envVarProvider = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.EnvironmentVariableProvider();
			this.pnlTop = new System.Windows.Forms.Panel();
			this.pnlMid = new System.Windows.Forms.Panel();
			this.pnlBottom = new System.Windows.Forms.Panel();
			this.pnlTop.SuspendLayout();
			this.pnlMid.SuspendLayout();
			this.pnlBottom.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbFileName
			// 
			this.tlbFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tlbFileName.Location = new System.Drawing.Point(0, 0);
			this.tlbFileName.Name = "tlbFileName";
			this.tlbFileName.Size = new System.Drawing.Size(50, 35);
			this.tlbFileName.TabIndex = 0;
			this.tlbFileName.Text = "File name";
			this.tlbFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// tlbReturnCode
			// 
			this.tlbReturnCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			this.tlbReturnCode.Location = new System.Drawing.Point(0, 0);
			this.tlbReturnCode.Name = "tlbReturnCode";
			this.tlbReturnCode.Size = new System.Drawing.Size(100, 35);
			this.tlbReturnCode.TabIndex = 1;
			this.tlbReturnCode.Text = "Return code";
			this.tlbReturnCode.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// fileChooser
			// 
			this.fileChooser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.fileChooser.FilePath = "";
			this.fileChooser.Filter = "";
			this.fileChooser.Location = new System.Drawing.Point(50, 0);
			this.fileChooser.Name = "fileChooser";
			this.fileChooser.Size = new System.Drawing.Size(246, 35);
			this.fileChooser.TabIndex = 2;
			this.fileChooser.Validating += new System.ComponentModel.CancelEventHandler(this.fileChooser_Validating);
			this.fileChooser.ContentChange += new System.EventHandler(this.fileChooser_ContentChange);
			// 
			// ttbReturnCode
			// 
			this.ttbReturnCode.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ttbReturnCode.Location = new System.Drawing.Point(100, 8);
			this.ttbReturnCode.Name = "ttbReturnCode";
			this.ttbReturnCode.Size = new System.Drawing.Size(180, 20);
			this.ttbReturnCode.TabIndex = 3;
			this.ttbReturnCode.Text = "";
			this.ttbReturnCode.Validating += new System.ComponentModel.CancelEventHandler(this.ttbReturnCode_Validating);
			this.ttbReturnCode.TextChanged += new System.EventHandler(this.ttbReturnCode_TextChanged);
			// 
			// envVarProvider
			// 
			this.envVarProvider.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.envVarProvider.Location = new System.Drawing.Point(216, 8);
			this.envVarProvider.Name = "envVarProvider";
			this.envVarProvider.Size = new System.Drawing.Size(80, 23);
			this.envVarProvider.TabIndex = 4;
			this.envVarProvider.SelectEnvVar += new System.EventHandler(this.environmentVariableProvider1_SelectEnvVar);
			// 
			// pnlTop
			// 
			this.pnlTop.Controls.Add(this.fileChooser);
			this.pnlTop.Controls.Add(this.tlbFileName);
			this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlTop.Location = new System.Drawing.Point(0, 0);
			this.pnlTop.Name = "pnlTop";
			this.pnlTop.Size = new System.Drawing.Size(300, 35);
			this.pnlTop.TabIndex = 5;
			// 
			// pnlMid
			// 
			this.pnlMid.Controls.Add(this.envVarProvider);
			this.pnlMid.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlMid.Location = new System.Drawing.Point(0, 35);
			this.pnlMid.Name = "pnlMid";
			this.pnlMid.Size = new System.Drawing.Size(300, 40);
			this.pnlMid.TabIndex = 6;
			// 
			// pnlBottom
			// 
			this.pnlBottom.Controls.Add(this.tlbReturnCode);
			this.pnlBottom.Controls.Add(this.ttbReturnCode);
			this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlBottom.Location = new System.Drawing.Point(0, 75);
			this.pnlBottom.Name = "pnlBottom";
			this.pnlBottom.Size = new System.Drawing.Size(300, 35);
			this.pnlBottom.TabIndex = 7;
			// 
			// ExternalDetection
			// 
			this.Controls.Add(this.pnlBottom);
			this.Controls.Add(this.pnlMid);
			this.Controls.Add(this.pnlTop);
			this.Name = "ExternalDetection";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.ExternalDetection_Enter);
			this.pnlTop.ResumeLayout(false);
			this.pnlMid.ResumeLayout(false);
			this.pnlBottom.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The delegate starts with a static empty handler, so contentChangeHandlers can be invoked
		/// without a null check even when no listener subscribed.
		/// </summary>
		private EventHandler contentChangeHandlers = new EventHandler(ExternalDetection_ContentChange);
		public event EventHandler ContentChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.contentChangeHandlers += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.contentChangeHandlers -= value;
			}
		}

		/// <summary>
		/// Seeded with an empty handler for the same reason, because validate invokes it unguarded.
		/// </summary>
		private EventHandler controlStatusChangeHandlers = new EventHandler(ExternalDetection_ControlStatusChange);
		public event EventHandler ControlStatusChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.controlStatusChangeHandlers += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.controlStatusChangeHandlers -= value;
			}
		}

		public Status ControlStatus
		{
			get
			{
				return status;
			}
		}

		private EventHandler changeHandlers;
		public event EventHandler Change
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.changeHandlers += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.changeHandlers -= value;
			}
		}

		private EventHandler errorFoundHandlers;
		public event EventHandler ErrorFound
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				this.errorFoundHandlers += value;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.errorFoundHandlers -= value;
			}
		}

		/// <summary>
		/// The getter writes the current control values into ed before returning it, so Rule must
		/// have been set first for ed to exist.
		/// </summary>
		public IRule Rule 
		{
			get {
				updateEDElement();
				return ed;
			}

			set {
				// Null, or any rule that is not an _ExternalDetectionElement, becomes null here;
				// updateEDGui then swaps in a fresh empty element.
				ed = value as _ExternalDetectionElement;
				updateEDGui();
			}
		}

		public bool Error
		{
			get {return false;}
		}

		private void initialize()
		{
			setComponentsTexts();
		}

		private void setComponentsTexts()
		{
			tlbFileName.Text = transTexts["FILE_TEXT"];
			tlbReturnCode.Text = transTexts["ED_RETURN_CODE_TEXT"];
		}

		private void adjustComponents()
		{
			ResourcesManager.AdjustControls(tlbFileName, fileChooser);
			ResourcesManager.AdjustControls(tlbReturnCode, ttbReturnCode);
		}


		private void updateEDGui()
		{
			if (ed == null)
			{
				ed = new _ExternalDetectionElement();
			}
			fileChooser.FilePath = ed.Value;
			ttbReturnCode.Text = ed.RC;
			validate();
		}
		

		private void updateEDElement()
		{
			ed.Value = fileChooser.FilePath;
			ed.RC = ttbReturnCode.Text;
			validate();
		}

		private void validate()
		{
			// The status starts at Success and is only ever lowered to Error, and both checks
			// always run so each control gets its own marker. For example, a path of "  " with an
			// invalid return code marks both fields and gives Error.
			Status newStatus = Status.Success;

			// Trimming makes a path of only spaces count as empty.
			if (fileChooser.FilePath.Trim().Length == 0)
			{
				newStatus = Status.Error;
				fileChooser.SetError(transTexts["ED_FILE_NAME_EMPTY_ERROR"], newStatus);

			}
			else
			{
				fileChooser.QuitError();
			}

			bool rcValid = true;
			rcValid = StringUtilities.ValidateReturnCode(ttbReturnCode.Text);
			if (rcValid)
			{
				// An empty message clears the error icon beside the return-code box.
				errorOut.SetError(ttbReturnCode, "");
			}
			else
			{
				errorOut.SetError(ttbReturnCode, transTexts["ED_RETURN_CODE_FORMAT_ERROR"]);
				newStatus = Status.Error;
			}

			// Listeners hear only real transitions. An edit that leaves the status at Error, say,
			// raises no event.
			if (newStatus != this.status)
			{
				status = newStatus;
				controlStatusChangeHandlers(this, new EventArgs()); // warn listeners that the status of this control has changed
			}
		}

		private static void ExternalDetection_ContentChange(object sender, EventArgs e) {}

		private static void ExternalDetection_ControlStatusChange(object sender, EventArgs e) {}
	
		#region EventListeners---------------------------------------
		/// <summary>
		/// Neither Validating handler sets e.Cancel, so focus can always leave a field even while
		/// it shows an error.
		/// </summary>
		private void ttbReturnCode_Validating(object sender, CancelEventArgs e)
		{
			validate();
		}

		private void fileChooser_Validating(object sender, CancelEventArgs e)
		{
			validate();
		}

		private void environmentVariableProvider1_SelectEnvVar(object sender, EventArgs e)
		{
			// The chosen variable replaces the whole path instead of being inserted into it.
			fileChooser.FilePath = envVarProvider.SelectedEnvVar;
			validate();
		}
		#endregion

		private void ExternalDetection_Enter(object sender, EventArgs e)
		{
			// Entering the control sets the application-wide help topic to this editor's page.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_ExternDet.htm";
		}

		private void fileChooser_ContentChange(object sender, EventArgs e)
		{
			// Listeners are told before validate runs, so during their handlers ControlStatus
			// still reflects the previous values.
			contentChangeHandlers(this, EventArgs.Empty); // warn listeners of changes
			validate();
		}

		private void ttbReturnCode_TextChanged(object sender, EventArgs e)
		{
			contentChangeHandlers(this, EventArgs.Empty); // warn listeners of changes
			validate();
		}
	}
}

using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// The first step of the import: the folder that holds the packages to import, and whether its
	/// subfolders are searched too. Next looks for the packages there; ImportReview lists them.
	/// </summary>
	public class ImportPackages : UserControl, IScreen
	{
		private const string YES = "YES";
		private const string NO = "NO";

		private VelnelixLabel lbHeading;
		private VelnelixLabel lbAction;
		private FileChooser fileChooser;
		private VelnelixCheckBox cbSubFolder;
		private VelnelixButton btnNext;
		private VelnelixButton btnCancel;
		#region -ctor-
		/// <summary>
		/// Initializes a new instance of the <see cref="ImportPackages"/> class, with the folder
		/// and the subfolder choice of the last import.
		/// </summary>
		public ImportPackages()
		{
			InitializeComponent();
			SetNlsText();
			GuiModel model = GuiController.Instance.Model;
			if (model.PackageDirectoryLocation == null)
			{
				model.PackageDirectoryLocation = SettingsManager.SettingsManager.Instance.PackageDirectoryLocation;
				model.SearchSubFolder = String.Equals(SettingsManager.SettingsManager.Instance.RepositorySearchSubFolder, YES, StringComparison.OrdinalIgnoreCase);
			}
			this.fileChooser.PathText = (model.PackageDirectoryLocation == null) ? "" : model.PackageDirectoryLocation;
			this.cbSubFolder.Checked = model.SearchSubFolder;
			this.btnNext.Enabled = this.fileChooser.PathText.Length > 0;
			ArrangeItems();
		}
		#endregion

		public GuiScreen Screen
		{
			get { return GuiScreen.ImportPackages;	}
		}

		public UserControl Control
		{
			get { return this;	}
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.lbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.lbAction = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.fileChooser = new Velnelix.Gui.CustomControls.FileChooser();
			this.cbSubFolder = new Velnelix.Gui.CustomControls.VelnelixCheckBox();
			this.btnNext = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.btnCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.SuspendLayout();
			// 
			// lbHeading
			// 
			this.lbHeading.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.lbHeading.Location = new System.Drawing.Point(5, 40);
			this.lbHeading.Name = "lbHeading";
			this.lbHeading.Size = new System.Drawing.Size(590, 30);
			this.lbHeading.TabIndex = 0;
			// 
			// lbAction
			// 
			this.lbAction.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.lbAction.Location = new System.Drawing.Point(5, 75);
			this.lbAction.Name = "lbAction";
			this.lbAction.Size = new System.Drawing.Size(590, 20);
			this.lbAction.TabIndex = 1;
			// 
			// fileChooser
			// 
			this.fileChooser.Location = new System.Drawing.Point(5, 100);
			this.fileChooser.Name = "fileChooser";
			this.fileChooser.Size = new System.Drawing.Size(590, 23);
			this.fileChooser.TabIndex = 2;
			this.fileChooser.PathChange += new System.EventHandler(this.fileChooser_PathChange);
			this.fileChooser.KeyDown += new System.Windows.Forms.KeyEventHandler(this.fileChooser_KeyDown);
			// 
			// cbSubFolder
			// 
			this.cbSubFolder.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbSubFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.cbSubFolder.Location = new System.Drawing.Point(5, 130);
			this.cbSubFolder.Name = "cbSubFolder";
			this.cbSubFolder.Size = new System.Drawing.Size(590, 20);
			this.cbSubFolder.TabIndex = 3;
			// 
			// btnNext
			// 
			this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNext.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.btnNext.Location = new System.Drawing.Point(445, 422);
			this.btnNext.Name = "btnNext";
			this.btnNext.Size = new System.Drawing.Size(70, 28);
			this.btnNext.TabIndex = 4;
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.btnCancel.Location = new System.Drawing.Point(525, 422);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(70, 28);
			this.btnCancel.TabIndex = 5;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// ImportPackages
			// 
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.lbHeading);
			this.Controls.Add(this.lbAction);
			this.Controls.Add(this.fileChooser);
			this.Controls.Add(this.cbSubFolder);
			this.Controls.Add(this.btnNext);
			this.Controls.Add(this.btnCancel);
			this.Name = "ImportPackages";
			this.Size = new System.Drawing.Size(600, 450);
			this.SizeChanged += new System.EventHandler(this.ImportPackages_SizeChanged);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Nls
		void	SetNlsText()
		{
			this.lbHeading.Text			= ResourcesManager.GetString( "IMPORT_PACKAGES_HEADING_TEXT" );
			this.lbAction.Text			= ResourcesManager.GetString( "IMPORT_PACKAGES_ACTION_TEXT" );
			this.cbSubFolder.Text		= ResourcesManager.GetString( "IMPORT_PACKAGES_SUBFOLDER_TEXT" );
			this.btnNext.Text			= ResourcesManager.GetString( "NEXT_TEXT" );
			this.btnCancel.Text			= ResourcesManager.GetString( "CANCEL_TEXT" );
		}
		#endregion

		#region Layout
		/// <summary>
		/// The labels and the chooser span the width; Next and Cancel sit at the bottom right.
		/// </summary>
		private void ArrangeItems()
		{
			int y = 10;
			y += Tools.ArrangeItem(lbHeading, y, 10);
			y += Tools.ArrangeItem(lbAction, y, 5);
			this.fileChooser.Location = new Point(5, y);
			this.fileChooser.Width = this.Width - 10;
			y += this.fileChooser.MinHeight + 10;
			this.cbSubFolder.Location = new Point(5, y);
			this.cbSubFolder.Width = this.Width - 10;
			this.btnCancel.Location = new Point(this.Width - this.btnCancel.Width, this.Height - this.btnCancel.Height);
			this.btnNext.Location = new Point(this.btnCancel.Left - this.btnNext.Width - 10, this.btnCancel.Top);
		}

		private void ImportPackages_SizeChanged(object sender, EventArgs e)
		{
			ArrangeItems();
		}
		#endregion

		#region Events
		private void fileChooser_PathChange(object sender, EventArgs e)
		{
			this.btnNext.Enabled = this.fileChooser.PathText.Trim().Length > 0;
		}

		private void fileChooser_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter && this.btnNext.Enabled)
			{
				this.btnNext.PerformClick();
			}
		}

		/// <summary>
		/// Keeps the folder and the subfolder choice, in the model and in the settings, and looks
		/// for the packages; a folder that does not exist is refused.
		/// </summary>
		private void btnNext_Click(object sender, EventArgs e)
		{
			string folder = this.fileChooser.PathText.Trim();
			if (!Directory.Exists(folder))
			{
				VelnelixMessageBox.ShowMessage(ResourcesManager.GetString("MS_INVALID_PATH_TEXT"), ResourcesManager.ProductNameText, ResourcesManager.GetString("IMPORT_PACKAGES_TEXT"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			GuiModel model = GuiController.Instance.Model;
			model.PackageDirectoryLocation = folder;
			model.SearchSubFolder = this.cbSubFolder.Checked;
			SettingsManager.SettingsManager.Instance.PackageDirectoryLocation = folder;
			SettingsManager.SettingsManager.Instance.RepositorySearchSubFolder = this.cbSubFolder.Checked ? YES : NO;
			GuiController.Instance.SearchRepositoryPackages();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			GuiController.Instance.CancelImportPackages();
		}
		#endregion

		#region IScreen Members

		public string Description
		{
			get
			{
				return ResourcesManager.GetString("IMPORT_PACKAGES_TEXT");
			}
		}

		#endregion
	}
}

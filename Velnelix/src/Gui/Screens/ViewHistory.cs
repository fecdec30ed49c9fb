/*
 * Shows two history entry points, one for downloads and one for exports, each a description label
 * above a link. The designer builds the docked layout, SetNlsText then swaps in localized strings,
 * and each link click opens the matching history dialog.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.DBs;
using Velnelix.Gui.Util;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.CustomControls;


namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// Summary description for ViewHistory.
	/// </summary>
	public class ViewHistory : UserControl, IScreen
	{
        private VelnelixLinkLabel llbDownload;
        private VelnelixLabel lbExportDesc;
        private VelnelixLinkLabel llbExport;
        private VelnelixLabel lbDownloadDesc;
		#region -ctor-
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewHistory"/> class.
		/// </summary>
		public ViewHistory()
		{
			InitializeComponent();
			// Runs after InitializeComponent so the localized strings replace the designer's
			// English text.
			SetNlsText();
		}
		#endregion

		public GuiScreen Screen
		{
			get { return GuiScreen.ViewHistory;	}
		}

		public UserControl Control
		{
			get { return this;	}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// All four controls dock to Top, so the last one added, lbDownloadDesc, sits highest and
		/// llbExport lowest. The Location values follow the same order.
		/// </summary>
		private void InitializeComponent()
		{
			this.llbExport = new Velnelix.Gui.CustomControls.VelnelixLinkLabel();
			this.lbExportDesc = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.llbDownload = new Velnelix.Gui.CustomControls.VelnelixLinkLabel();
			this.lbDownloadDesc = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.SuspendLayout();
			// 
			// llbExport
			// 
			this.llbExport.Dock = System.Windows.Forms.DockStyle.Top;
			this.llbExport.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.llbExport.Location = new System.Drawing.Point(0, 160);
			this.llbExport.Name = "llbExport";
			this.llbExport.Padding = new System.Windows.Forms.Padding(20, 5, 5, 5);
			this.llbExport.Size = new System.Drawing.Size(600, 30);
			this.llbExport.TabIndex = 3;
			this.llbExport.TabStop = true;
			this.llbExport.Text = "View export history";
			this.llbExport.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbExport_LinkClicked);
			// 
			// lbExportDesc
			// 
			this.lbExportDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbExportDesc.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.lbExportDesc.Location = new System.Drawing.Point(0, 80);
			this.lbExportDesc.Name = "lbExportDesc";
			this.lbExportDesc.Padding = new System.Windows.Forms.Padding(5, 30, 5, 5);
			this.lbExportDesc.Size = new System.Drawing.Size(600, 80);
			this.lbExportDesc.TabIndex = 2;
			this.lbExportDesc.Text = "The export history provides information about updates that have been exported to the target folder.";
			// 
			// llbDownload
			// 
			this.llbDownload.Dock = System.Windows.Forms.DockStyle.Top;
			this.llbDownload.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.llbDownload.Location = new System.Drawing.Point(0, 50);
			this.llbDownload.Name = "llbDownload";
			this.llbDownload.Padding = new System.Windows.Forms.Padding(20, 5, 5, 5);
			this.llbDownload.Size = new System.Drawing.Size(600, 30);
			this.llbDownload.TabIndex = 1;
			this.llbDownload.TabStop = true;
			this.llbDownload.Text = "View download history";
			this.llbDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llbDownload_LinkClicked);
			// 
			// lbDownloadDesc
			// 
			this.lbDownloadDesc.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbDownloadDesc.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this.lbDownloadDesc.Location = new System.Drawing.Point(0, 0);
			this.lbDownloadDesc.Name = "lbDownloadDesc";
			this.lbDownloadDesc.Padding = new System.Windows.Forms.Padding(5);
			this.lbDownloadDesc.Size = new System.Drawing.Size(600, 50);
			this.lbDownloadDesc.TabIndex = 0;
			this.lbDownloadDesc.Text = "The download history provides information about updates that Update Retriever has downloaded to the  update repository.";
			// 
			// ViewHistory
			// 
			this.Controls.Add(this.llbExport);
			this.Controls.Add(this.lbExportDesc);
			this.Controls.Add(this.llbDownload);
			this.Controls.Add(this.lbDownloadDesc);
			this.Name = "ViewHistory";
			this.Size = new System.Drawing.Size(600, 450);
			this.ResumeLayout(false);
		}
		#endregion
		
		#region Nls
		void	SetNlsText()
		{
			this.lbDownloadDesc.Text	= ResourcesManager.GetString( "VH_DOWNLOAD_DESC_TEXT" );
			this.llbDownload.Text		= ResourcesManager.GetString( "VH_DOWNLOAD_LINK_TEXT" );
			this.lbExportDesc.Text		= ResourcesManager.GetString( "VH_EXPORT_DESC_TEXT" );
			this.llbExport.Text			= ResourcesManager.GetString( "VH_EXPORT_LINK_TEXT" );
		
		}
		#endregion

		#region IScreen Members

		public string Description
		{
			get
			{
				return ResourcesManager.GetString("NP_VIEW_DOWNLOAD_HISTORY_TEXT");
			}
		}

		#endregion

		private void llbDownload_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			string statusText = ResourcesManager.TranslatedStrings.GetString( "SD_SUCCESSFULL" );
			string message = ResourcesManager.TranslatedStrings.GetString( "DIALOG_UPDATES_DOWNLOADED_SUCCESSFULLY" );

			// The controller receives a fixed success status and message to show with the download
			// history.
			GuiController.Instance.ShowDialogDownloadHistory( statusText, message );
		}

		private void llbExport_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Loads every export entry up front and shows it modally, owned by the form that
			// contains this control.
			ExportHistory dialog = new ExportHistory( ExportDB.Instance.GetAllEntries() );
			dialog.ShowDialog( FindForm() );
		}
	}
}

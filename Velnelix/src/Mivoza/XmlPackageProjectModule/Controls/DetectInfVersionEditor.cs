/*
 * Edits the list of Plug and Play IDs held by a DetectVersionElement of type Inf, with one
 * ListView row per ID. Setting Title loads the element's non-empty IDs into the list. Reading
 * Title rebuilds a new element from the current rows. IDs enter the list in two ways: typed into
 * the text box and committed through the list's add and update commands, or picked in
 * InfPnPIdsDialog through the extract button. Each successful addition, edit or removal raises
 * ContentChange.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.Gui.Util;
using Telrevex.Log;
using Velnelix.Log;
using Telrevex.Nls;
using Velnelix.Gui;
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	[ToolboxItem(false)]
	public class DetectInfVersionEditor : UserControl, IXmlPackageProjectControl
	{
		private ColumnHeader infColumn = new ColumnHeader();
		
		private StringRepository transText = Resources.TranslatedTexts;
		
		private DetectVersionElement detectVersion;
		private Panel tpnlTop;
		private DataListTemp infDataList;
		private VelnelixLabel tlbPNPID;
		private VelnelixTextBox ttbPNPID;
		private VelnelixButton tbtExtract;
		private Status status;
		private string versionType;
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		private ILogger logger = LogManager.Logger;

		/// <summary>
		/// Both delegates start out holding an empty static handler, so calls such as
		/// contentChange(this, EventArgs.Empty) never meet a null delegate when nothing has
		/// subscribed.
		/// </summary>
		private EventHandler contentChange = new EventHandler(infVersionEditor_EventHandler);
		private EventHandler controlStatusChange = new EventHandler(infVersionEditor_EventHandler);
		
		public DetectInfVersionEditor()
		{
			InitializeComponent();
			initialize();
			adjustComponents();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components!=null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlbPNPID = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbPNPID = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tpnlTop = new System.Windows.Forms.Panel();
			this.infDataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
			this.tbtExtract = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.tpnlTop.SuspendLayout();
			this.SuspendLayout();
			// 
			// tlbPNPID
			// 
			this.tlbPNPID.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left);
			this.tlbPNPID.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbPNPID.Location = new System.Drawing.Point(12, 0);
			this.tlbPNPID.Name = "tlbPNPID";
			this.tlbPNPID.Size = new System.Drawing.Size(115, 34);
			this.tlbPNPID.TabIndex = 0;
			this.tlbPNPID.Text = "Plug & Play ID";
			this.tlbPNPID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ttbPNPID
			// 
			this.ttbPNPID.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right);
			this.ttbPNPID.Location = new System.Drawing.Point(128, 7);
			this.ttbPNPID.Name = "ttbPNPID";
			this.ttbPNPID.Size = new System.Drawing.Size(368, 26);
			this.ttbPNPID.TabIndex = 1;
			this.ttbPNPID.Text = "";
			// 
			// tpnlTop
			// 
			this.tpnlTop.Controls.Add(this.tlbPNPID);
			this.tpnlTop.Controls.Add(this.ttbPNPID);
			this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpnlTop.Location = new System.Drawing.Point(0, 0);
			this.tpnlTop.Name = "tpnlTop";
			this.tpnlTop.Size = new System.Drawing.Size(552, 35);
			this.tpnlTop.TabIndex = 1;
			// 
			// infDataList
			// 
			this.infDataList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right);
			this.infDataList.Location = new System.Drawing.Point(0, 35);
			this.infDataList.Name = "infDataList";
			this.infDataList.Size = new System.Drawing.Size(552, 163);
			this.infDataList.TabIndex = 3;
			this.infDataList.Updatable = true;
			this.infDataList.UpdateStarts += new System.EventHandler(this.infDataList_UpdateStarts);
			this.infDataList.ClickAdd += new System.EventHandler(this.infDataList_ClickAdd);
			this.infDataList.ClickUpdate += new System.EventHandler(this.infDataList_ClickUpdate);
			this.infDataList.ClickCancel += new System.EventHandler(this.infDataList_ClickCancel);
			this.infDataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.infDataList_ItemRemoved);
			// 
			// tbtExtract
			// 
			this.tbtExtract.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.tbtExtract.Location = new System.Drawing.Point(128, 40);
			this.tbtExtract.Name = "tbtExtract";
			this.tbtExtract.Size = new System.Drawing.Size(135, 30);
			this.tbtExtract.TabIndex = 4;
			this.tbtExtract.Text = "Extract from INF File";
			this.tbtExtract.Click += new System.EventHandler(this.tbtExtract_Click);
			// 
			// DetectInfVersionEditor
			// 
			this.Controls.Add(this.tbtExtract);
			this.Controls.Add(this.infDataList);
			this.Controls.Add(this.tpnlTop);
			this.Name = "DetectInfVersionEditor";
			this.Size = new System.Drawing.Size(552, 368);
			this.tpnlTop.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public event EventHandler ContentChange
		{
			// Synchronized serializes add and remove on this instance, because these accessors
			// combine the delegate field by hand.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				contentChange += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				contentChange -= value;
			}
		}
		
		public event EventHandler ControlStatusChange
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				controlStatusChange += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				controlStatusChange -= value;
			}
		}
		
		public Status ControlStatus
		{
			get
			{
				return status;
			}
		}

		public string VersionType
		{
			get
			{
				return versionType;
			}
			set
			{
				versionType = value;
			}
		}
		
		public DetectVersionElement Title
		{
			get
			{
				// updateElement replaces detectVersion with a new element built only from the list
				// rows, so any other data on an element passed to the setter is not carried over.
				updateElement();
				return detectVersion;
			}
			set
			{
				detectVersion = value;
				// updateGui appends a row for each ID and does not clear rows that are already in
				// the list.
				updateGui();
			}
		}
		
		public int MinimumHeight
		{
			get
			{
				// The minimum is the fixed top panel plus whatever minimum the data list reports
				// for itself, for example 35 plus the list's value.
				return tpnlTop.Height+infDataList.MinimumHeight;
			}
		}

		private void initialize()
		{
			setComponentsTexts();
			
			// Initializing list view
			infDataList.ListView.AddColumnsRange(new ColumnHeader[]{infColumn});
			
			// Sizing has to follow setComponentsTexts, because the button is measured from its
			// translated text.
			adjustComponents();
		}

		private void setComponentsTexts()
		{
			infColumn.Text = transText["DETECTVERSION_PNPID_TEXT"];
			tlbPNPID.Text=transText["DETECTVERSION_PNPID_TEXT"];
			tbtExtract.Text = transText["EXTRACT_FROM_INF_TEXT"];
		}
		
		private void adjustComponents()
		{
			tbtExtract.Size = ResourcesManager.GetLineSize(tbtExtract.Text, tbtExtract.Font);
			// This trims 5 pixels off the measured height, so a measured 120x35 becomes 120x30.
			tbtExtract.Size = new Size(tbtExtract.Size.Width,tbtExtract.Size.Height-5);
		}

		private void updateGui()
		{
			if(detectVersion == null)
			{
				// A null element is replaced by a new element of type Inf, so the loop below and
				// later reads still have an element of the right type.
				detectVersion = new DetectVersionElement();
				detectVersion.Type = DetectVersionType.Inf;
			}
			
			foreach (DetectVersionElement.InfVersion iV in detectVersion.DetectInfVersion)
			{
				// Null entries and null or empty IDs are skipped and produce no row.
				if (iV != null && iV.PnPID!= null && iV.PnPID.Length > 0)
				{
					addDesc(iV.PnPID);
				}
			}
			
			validate();
		}

		
		private void updateElement()
		{
			detectVersion = new DetectVersionElement();
			detectVersion.Type = DetectVersionType.Inf;
			
			// Update infversion from the list
			int i=0;
			// The array is sized to the row count. SubItems[0] is the item's own Text, so each row
			// gives one InfVersion in list order.
			detectVersion.DetectInfVersion = new DetectVersionElement.InfVersion[infDataList.ListView.Items.Count];
			foreach (ListViewItem it in infDataList.ListView.Items)
			{
				detectVersion.DetectInfVersion[i] = new DetectVersionElement.InfVersion();
				detectVersion.DetectInfVersion[i].PnPID = it.SubItems[0].Text;
				i++;
			}
		}

		private void addDesc(string title)
		{
			ListViewItem lvItem = new ListViewItem();lvItem.Text=title;
			// SubItems[0] already mirrors Text, so this adds a second subitem with the same ID.
			// Tag also keeps the ID.
			lvItem.SubItems.Add(title);
			lvItem.Tag=title;
			try
			{
				infDataList.AddItem(lvItem);
				// ContentChange fires only after AddItem returns. An exception from AddItem is
				// logged and not rethrown.
				contentChange(this,EventArgs.Empty);
			}
			catch(Exception ex)
			{
				logger.Error("The inf info could not be inserted :  text = "+title,ex);
			}
		}

		private void validate()
		{
		}

		private static void infVersionEditor_EventHandler(object sender, EventArgs e){}

		private void infDataList_ClickAdd(object sender, EventArgs e)
		{
			// Input is trimmed. Blank input is ignored, and in that case the box keeps its text.
			string title = ttbPNPID.Text.Trim();
			if (title.Length > 0)
			{
				addDesc(title);
				ttbPNPID.Text = string.Empty;
			}
		}

		private void infDataList_ClickCancel(object sender, EventArgs e)
		{
			ttbPNPID.Text = string.Empty;
		}

		private void infDataList_ClickUpdate(object sender, EventArgs e)
		{
			string text = ttbPNPID.Text.Trim();
			// The box is cleared before any check, so even an update that is rejected empties it.
			ttbPNPID.Text = string.Empty;

			if (text.Length > 0)
			{
				ListViewItem lvItem = infDataList.SelectedItem;
				if (lvItem != null)
				{
					// If the text already appears in DItems, the row keeps its old ID and edit
					// mode ends without raising ContentChange.
					if (!infDataList.DItems.Contains(text))
					{
						lvItem.SubItems[0].Text = text;
						infDataList.StopUpdating();
						contentChange(this,EventArgs.Empty);
					}
                    else
                    {
                        infDataList.StopUpdating();
                    }

					validate();
				}
			}
		}
	
		private void infDataList_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
		{
			contentChange(this,EventArgs.Empty);
		}
		

		private void infDataList_UpdateStarts(object sender, EventArgs e)
		{
			ListViewItem lvItem = infDataList.SelectedItem;
			// Copies the selected row's ID into the text box for editing. infDataList_ClickUpdate
			// later writes it back.
			ttbPNPID.Text = lvItem.SubItems[0].Text;
		}

		private void tbtExtract_Click(object sender, EventArgs e)
		{
			InfPnPIdsDialog infDlg = new InfPnPIdsDialog();
			infDlg.ShowDialog();
						
			// IDs are imported only on OK. Each ID is trimmed, and blank ones are skipped.
			if (infDlg.DialogResult == DialogResult.OK)
			{
				string[] pnpIds = infDlg.PnPIds;
				foreach(string pnpId in pnpIds)
				{
					if(pnpId!=null)
					{
						ListViewItem lvItem = new ListViewItem();lvItem.Text = pnpId.Trim(); ;
						if(lvItem.Text.Trim().Length>0)
						{
							try
							{
								// Ids taken from the INF dialog raise ContentChange, like
								// those added by hand.
								infDataList.AddItem(lvItem);
								contentChange(this,EventArgs.Empty);
							}
							catch(Exception)
							{
								// This logs a warning without the exception, unlike the error that
								// addDesc logs.
								logger.Warning("The inf info could not be inserted");
							}
						}
					}
				}
				
				validate();
			}
			
			// A form shown with ShowDialog is not disposed on close, so it is disposed here
			// whatever the result.
			infDlg.Dispose();
		}
	}
}

/*
 * Dialog that lists updates as checkable, underlined blue entries. Clicking an entry opens its
 * license in a PackageLicense dialog, and the entry turns dark red if that dialog returns No. A
 * select-all checkbox and the item checkboxes keep each other in sync, and two flags stop each
 * handler from re-triggering the other. Accept gathers the checked updates into SelectedUpdates
 * and closes with Yes, while Cancel closes with Cancel. Only the constructor that takes updates
 * fills the list and loads the localized texts.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Velnelix.Beans;
using Velnelix.Engine;
using Velnelix.Gui;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Dialog
{
	/// <summary>
	/// Lets the user accept the licenses of the given updates.
	/// </summary>
	public class LicenseAgreement : System.Windows.Forms.Form
	{
		#region Fields
		private System.ComponentModel.Container components;

		private Masthead		masthead;
		private Label			lbDesc;
		private CheckBox		cbSelectAll;
		private RichTextBox		rtbACDesc;
		private Button			btAccept;
		private Button			btCancel;
		private Panel			pnlLeft;
		private Panel			pnlRight;
		private Panel			pnlButtom;
		private ListView		lvLicense;

		/// <summary>
		/// Null until Accept is clicked; after that it holds the Update objects of the checked
		/// items.
		/// </summary>
		private ArrayList		selectedUpdates;

		/// <summary>
		/// True while the select-all handler sets item checks, so the ItemCheck handler does not
		/// recompute the select-all box.
		/// </summary>
		private bool			selectAllFlag = false;
		/// <summary>
		/// True while the ItemCheck handler sets cbSelectAll, so the select-all handler does not
		/// push that value back onto every item.
		/// </summary>
		private bool			itemFlag      = false;
		#endregion

		#region Constructors
		public LicenseAgreement()
		{
			InitializeComponent();
		}
		/// <summary>
		/// The controls must exist before items are added and texts are localized, which is why
		/// InitializeComponent runs first.
		/// </summary>
		public LicenseAgreement(Update[] updates)
		{
			InitializeComponent();
			InitializeLVLicense(updates);
			InitializeNLS();
		}
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Properties
		public ArrayList SelectedUpdates
		{
			get { return selectedUpdates;  }
			set { }
		}
		#endregion

		#region Methods
		#region InitializeComponent
		private void InitializeComponent()
		{
			this.masthead = new Velnelix.Gui.CustomControls.Masthead();
			this.pnlLeft = new Panel();
			this.pnlRight = new Panel();
			this.lbDesc = new Label();
			this.cbSelectAll = new System.Windows.Forms.CheckBox();
			this.pnlButtom = new System.Windows.Forms.Panel();
			this.btCancel = new System.Windows.Forms.Button();
			this.btAccept = new System.Windows.Forms.Button();
			this.rtbACDesc = new System.Windows.Forms.RichTextBox();
			this.lvLicense = new System.Windows.Forms.ListView();

			this.pnlButtom.SuspendLayout();
			this.SuspendLayout();

			// 
			// masthead
			// 
			masthead.BackColor = System.Drawing.Color.Black;
			masthead.Dock = System.Windows.Forms.DockStyle.Top;
			masthead.Location = new System.Drawing.Point(0, 0);
			masthead.Name = "masthead";
			masthead.Size = new System.Drawing.Size(592, 39);
			masthead.TabIndex = 0;
			masthead.TabStop = false;
			masthead.Title = "<Update Retriever>";

			// 
			// pnlLeft
			// 
			pnlLeft.BackColor = System.Drawing.SystemColors.Window;
			pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			pnlLeft.Location = new System.Drawing.Point(0, 39);
			pnlLeft.Name = "pnlLeft";
			pnlLeft.Size = new System.Drawing.Size(8, 431);
			pnlLeft.TabIndex = 1;

			// 
			// pnlRight
			// 
			pnlRight.BackColor = System.Drawing.SystemColors.Window;
			pnlRight.Dock = System.Windows.Forms.DockStyle.Right;
			pnlRight.Location = new System.Drawing.Point(584, 39);
			pnlRight.Name = "pnlRight";
			pnlRight.Size = new System.Drawing.Size(8, 431);
			pnlRight.TabIndex = 2;

			// 
			// lbDesc
			// 
			lbDesc.BackColor = System.Drawing.SystemColors.Window;
			lbDesc.Dock = System.Windows.Forms.DockStyle.Top;
			lbDesc.Location = new System.Drawing.Point(8, 39);
			lbDesc.Name = "lbDesc";
			lbDesc.Size = new System.Drawing.Size(576, 113);
			lbDesc.TabIndex = 3;
			lbDesc.Text = "label1";

			// 
			// cbSelectAll
			// 
			cbSelectAll.BackColor = System.Drawing.SystemColors.Window;
			cbSelectAll.Dock = System.Windows.Forms.DockStyle.Top;
			cbSelectAll.Location = new System.Drawing.Point(8, 152);
			cbSelectAll.Name = "cbSelectAll";
			cbSelectAll.Size = new System.Drawing.Size(576, 24);
			cbSelectAll.TabIndex = 1;
			cbSelectAll.Text = "checkBox1";
			cbSelectAll.CheckedChanged += new System.EventHandler(this.cbSelectAll_CheckedChanged);

			// 
			// pnlButtom
			// 
			this.pnlButtom.BackColor = System.Drawing.SystemColors.Window;
			this.pnlButtom.Controls.Add(this.btCancel);
			this.pnlButtom.Controls.Add(this.btAccept);
			this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.pnlButtom.Location = new System.Drawing.Point(8, 406);
			this.pnlButtom.Name = "pnlButtom";
			this.pnlButtom.Size = new System.Drawing.Size(576, 64);
			this.pnlButtom.TabIndex = 5;

			// 
			// btCancel
			// 
			this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btCancel.BackColor = System.Drawing.SystemColors.Control;
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(480, 24);
			this.btCancel.Name = "btCancel";
			this.btCancel.TabIndex = 4;
			this.btCancel.Text = "button2";
			this.btCancel.Click += new System.EventHandler(this.btCancel_Click);			

			// 
			// btAccept
			// 
			this.btAccept.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btAccept.BackColor = System.Drawing.SystemColors.Control;
			this.btAccept.Location = new System.Drawing.Point(384, 24);
			this.btAccept.Name = "btAccept";
			this.btAccept.TabIndex = 3;
			this.btAccept.Text = "button1";
			this.btAccept.Click += new System.EventHandler(this.btAccept_Click);

			// 
			// rtbACDesc
			// 
			this.rtbACDesc.BackColor = System.Drawing.SystemColors.Window;
			this.rtbACDesc.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.rtbACDesc.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.rtbACDesc.Location = new System.Drawing.Point(8, 358);
			this.rtbACDesc.Name = "rtbACDesc";
			this.rtbACDesc.ReadOnly = true;
			this.rtbACDesc.Size = new System.Drawing.Size(576, 48);
			this.rtbACDesc.TabIndex = 0;
			this.rtbACDesc.TabStop = false;
			this.rtbACDesc.Text = "richTextBox1";

			// 
			// lvLicense
			// 
			this.lvLicense.Activation = System.Windows.Forms.ItemActivation.OneClick; 
			this.lvLicense.CheckBoxes = true;
			this.lvLicense.Dock = System.Windows.Forms.DockStyle.Fill; 
			this.lvLicense.Location = new System.Drawing.Point(8, 176);
			this.lvLicense.Name = "lvLicense";
			this.lvLicense.Size = new System.Drawing.Size(576, 182);
			this.lvLicense.TabIndex = 2;
			this.lvLicense.View = System.Windows.Forms.View.List; 
			this.lvLicense.ItemActivate += new System.EventHandler(this.lvLicense_ItemActivate);
			this.lvLicense.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvLicense_ItemCheck);
			

			// 
			// LicenseAgreement
			// 
			this.AcceptButton = this.btAccept;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.CancelButton = this.btCancel;
			this.ClientSize = new System.Drawing.Size(592, 470);
			this.Controls.Add(this.lvLicense);
			this.Controls.Add(this.rtbACDesc);
			this.Controls.Add(this.pnlButtom);
			this.Controls.Add(this.cbSelectAll);
			this.Controls.Add(this.lbDesc);
			this.Controls.Add(this.pnlRight);
			this.Controls.Add(this.pnlLeft);
			this.Controls.Add(this.masthead);
			this.MinimumSize = new System.Drawing.Size(600, 500);
			this.Name = "LicenseAgreement";
			this.Text = "Velnelix";
			this.pnlButtom.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region InitializeLVLicense
		void InitializeLVLicense(Update[] updates)
		{
			ListViewItem item;
			foreach (Update u in updates)
			{
				item = new ListViewItem();
				// The Tag keeps the Update so GetSelectedUpdates and the activate handler can
				// recover it from the list item.
				item.Tag = u;
				item.Text = u.Description;
				item.Font = new System.Drawing.Font(ResourcesManager.PlainFont, FontStyle.Underline);
				item.ForeColor = Color.Blue;
				lvLicense.Items.Add(item);
			}
			this.CenterToScreen();
		}
		#endregion

		#region InitializeNLS
		void InitializeNLS()
		{
			masthead.Title               = ResourcesManager.GetString("LA_MASTHEAD_TEXT");
			lbDesc.Text                  = ResourcesManager.GetString("LA_DESC") + "\r\n\r\n" + ResourcesManager.GetString("LA_CHECKBOX_TEXT");
			lbDesc.Font                  = ResourcesManager.PlainFont;
			cbSelectAll.Text             = ResourcesManager.GetString("LA_SELECTALL_TEXT");
			cbSelectAll.Font             = ResourcesManager.PlainFont;
			rtbACDesc.Text               = ResourcesManager.GetString("LA_AC_DESC");
			rtbACDesc.Font               = ResourcesManager.PlainFont;
			btAccept.Text                = ResourcesManager.GetString("LA_ACCEPT_TEXT");
			btAccept.Font                = ResourcesManager.PlainFont;
			btCancel.Text                = ResourcesManager.GetString("LA_CANCEL_TEXT");
			btCancel.Font                = ResourcesManager.PlainFont;
			// Bolds the first occurrence of the Accept caption, and then the Cancel caption,
			// within the description text, located by Find.
			rtbACDesc.Select(rtbACDesc.Find(btAccept.Text), btAccept.Text.Length);
			rtbACDesc.SelectionFont      = new Font(rtbACDesc.Font, FontStyle.Bold);
			rtbACDesc.Select(rtbACDesc.Find(btCancel.Text), btCancel.Text.Length);
			rtbACDesc.SelectionFont      = new Font(rtbACDesc.Font, FontStyle.Bold);
			Icon                         = ResourcesManager.AppIcon;
			this.Text                    = ResourcesManager.NoTranslatedStrings.GetString("PRODUCT_NAME_TEXT");
			
		}

		#endregion

		#region GetSelectedUpdates
		ArrayList GetSelectedUpdates()
		{
			ArrayList result = new ArrayList();
			foreach (ListViewItem item in lvLicense.Items)
			{
				if (item.Checked) result.Add(item.Tag);
			}
			return result;
		}
		#endregion
		#endregion

		#region Events
		// lvLicense
		void lvLicense_ItemActivate(object sender, EventArgs e)
		{
			// The license text comes from the engine for each update. A No from the license dialog
			// only recolors the entry and leaves its check state unchanged.
			Update u = lvLicense.SelectedItems[0].Tag as Update;
			PackageLicense license = new PackageLicense(u.Description, Engine.Engine.Instance.GetLicense(u), false);
			if (license.ShowDialog() == DialogResult.No)
			{
				lvLicense.SelectedItems[0].ForeColor = Color.DarkRed;
			}
		}

		void lvLicense_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (!selectAllFlag) 
			{
				itemFlag = true;
				if (lvLicense.Items.Count > 1) 
				{
					// ItemCheck fires before the state changes, so e.CurrentValue is the old state
					// and currValue is the new one.
					bool currValue = e.CurrentValue == CheckState.Checked ? false : true;
					bool sameValue = false;
					for (int i = 0; i < lvLicense.Items.Count; i++) 
					{
						ListViewItem item = lvLicense.Items[i];
						if (i != e.Index) 
						{
							if (currValue != item.Checked)
							{
								sameValue = false;
								break;
							}
							else
							{
								sameValue = true;
							}
						}
					}
					// This is true only if every other item already matches the new value. For
					// example, with 3 items, 2 of them checked, checking the third makes sameValue
					// true and ticks select-all.
					if (sameValue)
					{
						cbSelectAll.Checked = currValue;
					}
					else
					{
						cbSelectAll.Checked = false;
					}

				}
				else
				{
					// With a single item, Items[0].Checked still holds the old state, so its
					// negation is the new state.
					cbSelectAll.Checked = !lvLicense.Items[0].Checked;
				}
				itemFlag = false;
			}
		}

		// cbSelectAll
		void cbSelectAll_CheckedChanged(object sender, EventArgs e)
		{
			if (!itemFlag)
			{
				selectAllFlag = true;
				foreach (ListViewItem item in lvLicense.Items)
				{
					// Comparing first means ItemCheck is raised only for items that actually
					// change.
					if (item.Checked != cbSelectAll.Checked) item.Checked = cbSelectAll.Checked;
				}
				selectAllFlag = false;
			}
		}

		// accept button
		void btAccept_Click(object sender, EventArgs e)
		{
			// The checked updates are captured before closing, so SelectedUpdates is already
			// filled when the caller sees Yes.
			DialogResult = DialogResult.Yes;
			this.selectedUpdates = GetSelectedUpdates();
			this.Close();
		}

		// cancel button
		void btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion
	}
}

/*
 * Edits a system-vendor detection rule, a list of vendor names shown in a DataListTemp, with a
 * combo box as the entry field for adding and renaming names. The Rule setter copies an
 * _SystemVendorElement's names into the list, and the getter writes the list's texts back into
 * that element. Add, update, cancel and remove requests arrive as events from the list control;
 * those that change the list raise ContentChange and re-run validate, which flags an empty list
 * and raises ControlStatusChange only when the status flips. Known vendor names come from Tools
 * and stay in step through Tools update and save events.
 */
namespace Velnelix.Mivoza.DetectionMethods
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	
	using Telrevex.Nls;
	using Telrevex.XmlPackageProcessor;
	using Velnelix.Mivoza.Gui;
	using Velnelix.Gui.CustomControls;
	using Velnelix.Mivoza.Gui.Util;
	using Velnelix.Mivoza.ProjectModule;
	using Velnelix.Mivoza.XmlPackageProjectModule;
	using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

	/// <summary>
	/// Summary description for SystemVendor.
	/// </summary>
	[Serializable]
	public class SystemVendor : UserControl,IDetectionMethodEditor,IXmlPackageProjectControl
	{
		/// <summary>
		/// Both events start with an empty static handler, so the direct Invoke calls below never
		/// run on a null delegate.
		/// </summary>
		public event System.EventHandler ContentChange = new EventHandler( SystemVendor_ContentChange );
		public event System.EventHandler ControlStatusChange = new EventHandler( SystemVendor_ControlStatusChange );
		Status status;

		StringRepository transTexts = Resources.TranslatedTexts;
		ErrorProvider errorOut=Resources.ErrorOut;
		_SystemVendorElement sv;

		/// <summary>
		/// The list's only column. It is created here so setComponentsTexts can set its header text
		/// before initialize adds it to the list.
		/// </summary>
		ColumnHeader column =new ColumnHeader();

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemVendor"/> class.
		/// </summary>
		public SystemVendor()
		{
			InitializeComponent();
			initialize();
		}

		public Velnelix.Mivoza.ProjectModule.Status ControlStatus
		{
			get
			{
				return status;
			}
		}

		public Telrevex.XmlPackageProcessor.IRule Rule
		{
			get
			{
				// The list's current texts are written into sv before it is returned, so the
				// getter reflects every add, rename and removal.
				updateSVElement();
				return  sv;
			}
			set
			{
				// A rule of another type becomes null, which updateSVGui replaces with a new empty
				// element.
				sv = value as _SystemVendorElement;
				updateSVGui();
			}
		}

		private void initialize()
		{
			setComponentsTexts();
			dataList.ListView.AddColumnsRange (new ColumnHeader[]{column});
			tcbVendor.Items.AddRange( Tools.GetVendors() );
		
			// These subscriptions are made per instance and removed in Dispose.
			Tools.UpdateValues+=new UpdateValues(updateVendors);
			Tools.SaveValues+=new SaveValues(saveVendor);
		
			Velnelix.Mivoza.Gui.Util.ResourcesManager.CenterOnParent(tcbVendor);
		}

		private void setComponentsTexts()
		{
			column.Text =transTexts["SV_LIST_TEXT"];
			tlbSystemVendor.Text=transTexts["SV_VENDOR_TEXT"];
		}

		private void updateVendors()
		{
			tcbVendor.Items.Clear ();
			tcbVendor.Items.AddRange( Tools.GetVendors() );
		}

		private void saveVendor()
		{
			// Unlike the entry combo, which holds one name at a time, every name currently in the
			// list is saved.
			Tools.SaveVendors( dataList.Texts );
		}

		/// <summary>
		/// The list is cleared first, so assigning Rule again shows only the new names.
		/// </summary>
		public void updateSVGui()
		{ 
			if( sv ==null)
			{	
				sv = new _SystemVendorElement();
			}
			dataList.ListView.Items.Clear ();
			if (sv.Name!=null)
			{
				foreach(string name in sv.Name)
				{	
					ListViewItem item = new ListViewItem();
					item.Text =name;
					dataList.ListView.AddItem( item );
				}
			}
			validate();
		}

		public void updateSVElement()
		{
			// The list's texts replace the element's names wholesale; nothing is merged with
			// earlier values.
			sv.Name= dataList.Texts;
		}
		void validate()
		{
			Status newStatus = Status.Success;
			// The only rule is a non-empty list; removing the last name turns the status to Error.
			if( dataList.Count  == 0 )
			{
				dataList.SetError(errorOut,transTexts["SV_LIST_EMPTY_ERROR"] );
				newStatus = Status.Error;
			}
			else
			{
				dataList.QuitError();
			}
			if( status  != newStatus)
			{
				status = newStatus;
				ControlStatusChange.Invoke( this,new EventArgs() );
			}
		}

		private static  void SystemVendor_ContentChange(object sender, EventArgs e)
		{
		}

		private static  void SystemVendor_ControlStatusChange(object sender, EventArgs e)
		{
		}

		#region

		#region UI
		private void dataList_ClickAdd(object sender, EventArgs e)
		{
			// The combo is cleared whether or not the trimmed name is used, and a blank entry adds
			// nothing but still re-validates.
			string name = tcbVendor.Text.Trim();
			tcbVendor.Text = String.Empty;
			if( name.Length > 0 )
			{
				ListViewItem item = new ListViewItem ();
				item.Text = name;
				// If AddItem throws, the exception is ignored and ContentChange is not raised;
				// validate still runs afterward.
				try
				{
					dataList.AddItem (item);
					ContentChange.Invoke (this, EventArgs.Empty);
				}
				catch (Exception )
				{}
			}
			validate ();
		}

		private void dataList_UpdateStarts(object sender, EventArgs e)
		{
			// Starting an update copies the selected name into the combo so it can be edited
			// there.
			ListViewItem item = dataList.SelectedItem;

			if ( item != null)
				this.tcbVendor.Text =  item.Text;
		}

		private void dataList_ClickUpdate(object sender, EventArgs e)
		{
			string text = tcbVendor.Text.Trim ();
			tcbVendor.Text = String.Empty;
			if (text.Length > 0 )
			{
				ListViewItem item = this.dataList.SelectedItem;
				if (item != null)
				{
					// The check covers the selected item too. With "A" and "B" listed and "A"
					// selected, typing "B" or "A" leaves the list unchanged and raises no
					// ContentChange, though updating still stops.
					if (!dataList.DItems.Contains( text ) )
					{
						item.Text = text;
						dataList.StopUpdating ();
						ContentChange.Invoke(this,EventArgs.Empty);
					}
					else 
					{
						dataList.StopUpdating ();
					}
				}
			}
			validate ();
		}
		
		private void dataList_ClickCancel(object sender, EventArgs e)
		{
			// Cancel only clears the entry field; the list and status are left as they are.
			tcbVendor.Text="";
		}
		#endregion
		
		#region Interface Methods
		private void SystemVendor_Enter(object sender, EventArgs e)
		{
			XmlPackageProject
						.Instance
						.MainGUI
						.CurrentHelpTopic = "_SysVend.htm";
		}
		#endregion
		private void dataList_ItemRemoved(object sender, Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
		{
			// The list's own sender and removal arguments are forwarded, not this control and
			// empty arguments.
			ContentChange.Invoke(sender,e);
			validate();
		}

		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Removing a new delegate works because delegate equality compares target and
				// method, so this detaches the handlers added in initialize.
				Tools.UpdateValues-=new UpdateValues(updateVendors);
				Tools.SaveValues-=new SaveValues(saveVendor);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
			this.tcbVendor = new Velnelix.Gui.CustomControls.VelnelixComboBox();
			this.tpnlTop = new System.Windows.Forms.Panel();
			this.tlbSystemVendor = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.tpnlList = new System.Windows.Forms.Panel();
			this.tpnlTop.SuspendLayout();
			this.tpnlList.SuspendLayout();
			this.SuspendLayout();

			// 
			// dataList
			// 
			this.dataList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataList.Location = new System.Drawing.Point(0, 0);
			this.dataList.Name = "dataList";
			this.dataList.Size = new System.Drawing.Size(300, 265);
			this.dataList.TabIndex = 0;
			this.dataList.Updatable = true;
			this.dataList.UpdateStarts += new System.EventHandler(this.dataList_UpdateStarts);
			this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
			this.dataList.ClickUpdate += new System.EventHandler(this.dataList_ClickUpdate);
			this.dataList.ClickCancel += new System.EventHandler(this.dataList_ClickCancel);
			this.dataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);

			// 
			// tcbVendor
			// 
			this.tcbVendor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| (System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right));
			this.tcbVendor.Location = new System.Drawing.Point(100, 7);
			this.tcbVendor.Name = "tcbVendor";
			this.tcbVendor.Size = new System.Drawing.Size(196, 21);
			this.tcbVendor.TabIndex = 1;

			// 
			// tpnlTop
			// 
			this.tpnlTop.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.tlbSystemVendor,
																				   this.tcbVendor});
			this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpnlTop.Location = new System.Drawing.Point(0, 0);
			this.tpnlTop.Name = "tpnlTop";
			this.tpnlTop.Size = new System.Drawing.Size(300, 35);
			this.tpnlTop.TabIndex = 2;

			// 
			// tlbSystemVendor
			// 
			this.tlbSystemVendor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left);
			this.tlbSystemVendor.ForeColor = System.Drawing.SystemColors.ControlText;
			this.tlbSystemVendor.Location = new System.Drawing.Point(0, 0);
			this.tlbSystemVendor.Name = "tlbSystemVendor";
			this.tlbSystemVendor.Size = new System.Drawing.Size(100, 34);
			this.tlbSystemVendor.TabIndex = 1;
			this.tlbSystemVendor.Text = "<System Vendor>";
			this.tlbSystemVendor.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;

			// 
			// tpnlList
			// 
			this.tpnlList.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.dataList});
			this.tpnlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpnlList.Location = new System.Drawing.Point(0, 35);
			this.tpnlList.Name = "tpnlList";
			this.tpnlList.Size = new System.Drawing.Size(300, 265);
			this.tpnlList.TabIndex = 3;

			// 
			// SystemVendor
			// 
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.tpnlList,
																		  this.tpnlTop});
			this.Name = "SystemVendor";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.SystemVendor_Enter);
			this.tpnlTop.ResumeLayout(false);
			this.tpnlList.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private Velnelix.Gui.CustomControls.VelnelixComboBox tcbVendor;
		private System.Windows.Forms.Panel tpnlTop;
		private System.Windows.Forms.Panel tpnlList;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlbSystemVendor;
		private DataListTemp dataList;
		#endregion
	}
}

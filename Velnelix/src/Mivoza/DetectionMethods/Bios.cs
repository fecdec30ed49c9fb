/*
 * Edits the list of BIOS level strings held by a BIOS detection rule. Setting Rule loads a
 * _BiosElement into the list, using a fresh element if the value is of another type, and reading
 * Rule writes the list texts back into that element before returning it. The text box feeds the
 * list's Add and Update actions, and the list's UpdateStarts event copies the selected entry back
 * into it. After every load, read, add, update or removal the list is revalidated: an empty list
 * is an error, and ControlStatusChange is raised only when the status actually flips.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.DetectionMethods
{
	/// <summary>
	/// UserControl component to create or edit a BIOS detection
	/// method.
	/// </summary>
	[Serializable]
	public class Bios : System.Windows.Forms.UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		// UpToDateInfo elements
		private _BiosElement bios;
		/// <summary>
		/// Single list column, created in initialize; its caption comes from the translated texts.
		/// </summary>
		private System.Windows.Forms.ColumnHeader column;

		private DataListTemp dataList;
		private VelnelixLabel tlbBiosVersion;
		private VelnelixTextBox ttbBiosVersion;
		private Panel tpnlTop;
		private Panel tpnlList;

		/// <summary>
		/// Shared error provider that validateBios passes to SetError to show or clear the
		/// empty-list message.
		/// </summary>
		private ErrorProvider errorOut = Resources.ErrorOut;
		private StringRepository transTexts = Resources.TranslatedTexts;

		/// <summary>
		/// Last status computed by validateBios; it starts at the default Status value, so the
		/// first validation raises ControlStatusChange only if its result differs from that
		/// default.
		/// </summary>
		private Status status; // Project item properties

		// Required designer variable
		private System.ComponentModel.Container components = null;

		// Public interface
        public Bios()
        {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must run after InitializeComponent, because it uses dataList and tlbBiosVersion,
			// which are created there.
			initialize ();
		}
		
		// Override Dispose method to release allocated resources
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}

			base.Dispose( disposing );
		}


		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support, but should not be
		/// modified by the user. Always use the Windows Forms designer to modify the
		/// contents of this method.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
			this.tlbBiosVersion = new Velnelix.Gui.CustomControls.VelnelixLabel();
			this.ttbBiosVersion = new Velnelix.Gui.CustomControls.VelnelixTextBox();
			this.tpnlTop = new System.Windows.Forms.Panel();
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
			// tlbBiosVersion
			// 
			this.tlbBiosVersion.Dock = System.Windows.Forms.DockStyle.Left;
			this.tlbBiosVersion.Location = new System.Drawing.Point(0, 0);
			this.tlbBiosVersion.Name = "tlbBiosVersion";
			this.tlbBiosVersion.Size = new System.Drawing.Size(150, 35);
			this.tlbBiosVersion.TabIndex = 1;
			this.tlbBiosVersion.Text = "Bios version";
			this.tlbBiosVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ttbBiosVersion
			// 
			this.ttbBiosVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.ttbBiosVersion.Location = new System.Drawing.Point(160, 7);
			this.ttbBiosVersion.Name = "ttbBiosVersion";
			this.ttbBiosVersion.Size = new System.Drawing.Size(136, 20);
			this.ttbBiosVersion.TabIndex = 2;
			this.ttbBiosVersion.Text = "";
			// 
			// tpnlTop
			// 
			this.tpnlTop.Controls.Add(this.tlbBiosVersion);
			this.tpnlTop.Controls.Add(this.ttbBiosVersion);
			this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.tpnlTop.Location = new System.Drawing.Point(0, 0);
			this.tpnlTop.Name = "tpnlTop";
			this.tpnlTop.Size = new System.Drawing.Size(300, 35);
			this.tpnlTop.TabIndex = 3;
			// 
			// tpnlList
			// 
			this.tpnlList.Controls.Add(this.dataList);
			this.tpnlList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tpnlList.Location = new System.Drawing.Point(0, 35);
			this.tpnlList.Name = "tpnlList";
			this.tpnlList.Size = new System.Drawing.Size(300, 265);
			this.tpnlList.TabIndex = 4;
			// 
			// Bios
			// 
			this.Controls.Add(this.tpnlList);
			this.Controls.Add(this.tpnlTop);
			this.Name = "Bios";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.Bios_Enter);
			this.tpnlTop.ResumeLayout(false);
			this.tpnlList.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion


		#region IDetectionMethodEditor Members

		/// <summary>
		/// Starts with a static no-op handler, so raising the event with no outside subscriber does
		/// not throw a NullReferenceException.
		/// </summary>
		public event EventHandler ContentChange = new EventHandler (Bios_ContentChange);

		public event EventHandler ControlStatusChange = new EventHandler (Bios_ControlStatusChange);


		public Status ControlStatus
		{
			get
			{
				return status;
			}
		}


		public IRule Rule
		{
			get
			{
				// Syncs the element from the list first, so every read returns the levels as
				// currently shown and also revalidates.
				updateBiosElement ();
				return bios;
			}
			set
			{
				// The as cast yields null for any other rule type; updateBiosGui then replaces
				// null with a new empty element.
				bios = value as _BiosElement;
				updateBiosGui ();
			}
		}

		#endregion


		private void initialize ()
		{
			column = new System.Windows.Forms.ColumnHeader ();
			setComponentsTexts ();
			dataList.ListView.AddColumnsRange (new ColumnHeader[] {column});
		}


		private void setComponentsTexts ()
		{
			// Declaration Methods string literals
			tlbBiosVersion.Text = transTexts ["BIOS_LEVEL_TEXT"];
			column.Text = transTexts ["BIOS_LIST_TEXT"];
        }


        private void adjustComponents()
        {
			// Center vertically.
			ResourcesManager.CenterOnParent (ttbBiosVersion);
		}


		/// <summary>
		/// Copies the values in the _BiosElement to the GUI
		/// controls.
		/// </summary>
		private void updateBiosGui ()
		{
			if (bios == null)
			{
				bios = new _BiosElement ();
			}

			dataList.ListView.Items.Clear ();

			if (bios.Level != null)
			{
				foreach (string level in bios.Level)
				{
					// Levels are trimmed and blank ones skipped, so " 1.2 " is listed as "1.2" and
					// "   " is not listed.
					string levelTrimmed = level.Trim ();

					if (levelTrimmed.Length > 0)
					{
						ListViewItem item = new ListViewItem ();
						item.Text = levelTrimmed;

						// The list is cleared above, so setting Rule again shows only the new
						// levels.
						dataList.ListView.AddItem (item);
					}
				}
			}

			// An element with no usable levels ends in Error status here.
			validateBios ();
		}


		/// <summary>
		/// Copies the values of the GUI controls to the internal
		/// _BiosElement.
		/// </summary>
		private void updateBiosElement ()
		{
			// Replaces the whole Level value with the current list texts.
			bios.Level = dataList.Texts;
			validateBios ();
		}


		/// <summary>
		/// Checks if the current data in the GUI is a correct set of
		/// values and sets the status accordingly.
		/// </summary>
		private void validateBios ()
		{
			Status tmpStatus;

			if (dataList.Count == 0)
			{
				tmpStatus = Status.Error;
				dataList.SetError (
					errorOut,
					transTexts ["LEVEL_LIST_EMPTY_ERROR"]);
			}
			else
			{
				tmpStatus = Status.Success;
				// An empty message clears any error shown next to the list.
				dataList.SetError (errorOut, "");
			}

			// if the status changed report it
			if (status != tmpStatus)
			{
				// Stored before the event is raised, so handlers that read ControlStatus see the
				// new value.
				status = tmpStatus;
				ControlStatusChange (this, new EventArgs ());
			}
		}


        private static void Bios_ControlStatusChange(object sender, EventArgs e)
        {
            // no-op
        }

        private static void Bios_ContentChange(object sender, EventArgs e)
        {
            // no-op
        }
		private void dataList_ClickAdd(object sender, System.EventArgs e)
		{
			string levelStr = ttbBiosVersion.Text.Trim ();

			// The box is cleared before the check, so even blank input leaves it empty.
			ttbBiosVersion.Text = "";

			if (levelStr.Length > 0)
			{
				ListViewItem item = new ListViewItem ();

				item.Text = levelStr;
				
				try
				{
					// If AddItem throws, ContentChange is not raised, but validation below still
					// runs.
					dataList.AddItem (item);
					ContentChange (this, EventArgs.Empty);
				}
				catch (Exception)
				{
                }
            }

			// Revalidate the level info
			validateBios ();
		}


		private void dataList_ClickCancel(object sender, System.EventArgs e)
		{
			ttbBiosVersion.Text = string.Empty;
		}


		private void dataList_ClickUpdate(object sender, System.EventArgs e)
		{
			string levelStr = ttbBiosVersion.Text.Trim();

			if (levelStr.Length > 0)
			{
				ListViewItem item = dataList.SelectedItem;

				if (item != null)
				{
					// When the text is already in the list, update mode ends without a change and
					// without ContentChange; in both cases the box is then cleared.
					if (!(dataList.DItems.Contains (levelStr)))
					{
						item.Text = levelStr;
						dataList.StopUpdating ();
						ContentChange (this, EventArgs.Empty);
					}
					else
					{
						dataList.StopUpdating ();
					}
					ttbBiosVersion.Text = string.Empty;
				}
			}

			// Revalidate the level info
			validateBios ();
        }

        private void Bios_Enter(object sender, System.EventArgs e)
		{
			// Points the main window's help at this editor's page whenever the control gains
			// focus.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_Bios.htm";
		}


		private void dataList_ItemRemoved(object sender,
			Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
		{
			ContentChange (this, EventArgs.Empty);
			validateBios ();
        }


		/// <summary>
		/// Puts the text of the selected item into the text box.
		/// </summary>
		private void dataList_UpdateStarts(object sender, System.EventArgs e)
		{
			// Loads the selected level into the text box so ClickUpdate can replace it.
			ttbBiosVersion.Text = dataList.SelectedItem.Text;
		}
	}
}

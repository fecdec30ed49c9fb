/*
 * Shows a checkable table of updates that can be restored, and tracks which ones the user ticks.
 * UseUpdates filters the updates into rows and fills a lookup keyed by Id and version. Ticking a
 * row runs lvTable_ItemCheck, which adds or removes that same key in a selection table that
 * SelectedUpdates reads back. The select-all box and the row handler keep each other in step
 * through two flags. Each update's triplet list is saved by position when updates are set, and
 * UseBackUp can put it back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velnelix.Beans;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Dialog;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.Screens
{
	/// <summary>
	/// View listing hidden updates that can be restored.
	/// </summary>
	public class RestoreHiddenView : UserControl, IUpdateView
	{
		private EventHandler boxselectevent;
		
		private string alllangstext = ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_LANG_TEXT");
		private string allostext = ResourcesManager.GetString("SHOW_PACKAGES_FILTER_ALL_OS_TEXT");

		private VelnelixCheckBox cbSelectAll = new VelnelixCheckBox();
		
		private string criticaltext = ResourcesManager.GetString("TABLE_CRITICAL_TEXT");

		/// <summary>
		/// Maps "Id-Version" keys to the ticked Update objects. It is never cleared by UseUpdates,
		/// so ticks survive a table rebuild.
		/// </summary>
		private Hashtable htSelectedUpdates = new Hashtable();

		private ImageList ilIcon = new ImageList();
		
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		private VelnelixListView lvTable;
		
		/// <summary>
		/// Written by lvTable_ItemCheck and read by cbSelectAll_Click before it applies the box to
		/// every row.
		/// </summary>
		private bool listchecked = true;

		private Telrevex.Log.ILogger logger = Velnelix.Log.LogManager.Logger;

		private string mttext = ResourcesManager.GetString("TABLE_MT_TEXT");

		private string nametext = ResourcesManager.GetString("TABLE_NAME_TEXT");

		private int number;

		private string optionaltext = ResourcesManager.GetString("TABLE_OPTIONAL_TEXT");

		private bool populatingboxes = false;

		private string recommendedtext = ResourcesManager.GetString("TABLE_RECOMMENDED_TEXT");

		/// <summary>
		/// True only while cbSelectAll_Click runs, so the ItemCheck events it causes do not reset
		/// the select-all box.
		/// </summary>
		private bool sachecked = false;

		private string severitytext = ResourcesManager.GetString("TABLE_SEVERITY_TEXT");

		private Panel tablepanel;

		private UpdateDetails[] displayedupdates;

		/// <summary>
		/// Holds one entry per element of updatedetails, by position, so UseBackUp depends on the
		/// array keeping the same order and length.
		/// </summary>
		private List<List<Triplet>> tripletsbackup;
		
		private string titletext = ResourcesManager.GetString("TABLE_TITLE_TEXT");
		private UpdateDetails[] updatedetails;

		/// <summary>
		/// Rebuilt by each UseUpdates call; maps "Id-Version" to the Update shown in that row.
		/// </summary>
		private Hashtable updates;

		private string unassigned = ResourcesManager.GetString("UNASSIGNED_TEXT");
		
		private string versiontext = ResourcesManager.GetString("TABLE_VERSION_TEXT");
		
		/// <summary>
		/// Constructor.
		/// </summary>
		public RestoreHiddenView(UpdateDetails[] ud, EventHandler eh)
		{
			updatedetails = ud;
			displayedupdates = ud;
			
			// Takes the backup before the table is built, while updatedetails already holds the
			// new array.
			this.BackUpTriplets();
			
			boxselectevent = eh;
			// Must run before UseUpdates, because lvTable is created here.
			InitializeComponent();
			this.UseUpdates();

			AdjustComponent();
		}

		/// <summary>
		/// Parameterless constructor, for Visual Studio designer
		/// </summary>
		public RestoreHiddenView()
		{
			// No updates are loaded, so updatedetails and displayedupdates stay null until
			// SetUpdates is called.
			InitializeComponent();
			AdjustComponent();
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

		#region Native Windows Code
		/// <summary>
		/// Builds the table, panel and select-all box, and wires their events. Image index 0
		/// (quest.gif) marks quest updates and index 1 holds Plus.gif. Both images are read from
		/// the install directory, so a missing file makes construction throw.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvTable = new VelnelixListView();
			this.tablepanel = new System.Windows.Forms.Panel();
			this.tablepanel.SuspendLayout();
			this.SuspendLayout();
			this.ilIcon.ImageSize = new Size(15, 15);
			this.ilIcon.Images.Add(Image.FromStream(System.IO.File.OpenRead(Velnelix.SettingsManager.SettingsManager.InstallDirectory + @"resources\NoTranslated\media\quest.gif")));
			this.ilIcon.Images.Add(Image.FromStream(System.IO.File.OpenRead(Velnelix.SettingsManager.SettingsManager.InstallDirectory + @"resources\NoTranslated\media\Plus.gif")));
			this.cbSelectAll.Dock = System.Windows.Forms.DockStyle.None;
			this.cbSelectAll.Location = new System.Drawing.Point(0, 55);
			this.cbSelectAll.Name = "cbSelectAll";
			this.cbSelectAll.Size = new System.Drawing.Size(100, 20);
			this.cbSelectAll.TabIndex = 0;
			this.cbSelectAll.Font = ResourcesManager.PlainFont;
			this.cbSelectAll.Text = ResourcesManager.TranslatedStrings.GetString("SSTS_SELECT_ALL");
			this.cbSelectAll.Click += new System.EventHandler(this.cbSelectAll_Click);
			//
			// lvTable
			//
			this.lvTable.Anchor = ((System.Windows.Forms.AnchorStyles)
				(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.lvTable.Location = new System.Drawing.Point(0, 5);
			this.lvTable.Name = "lvTable";
			this.lvTable.Size = new System.Drawing.Size(465, 282);
			this.lvTable.View = System.Windows.Forms.View.Details;
			this.lvTable.CheckBoxes = true;
			this.lvTable.TabIndex = 5;
			this.lvTable.GridLines = true;
			this.lvTable.FullRowSelect = true;
			this.lvTable.HideSelection = false;
			this.lvTable.Sorting = System.Windows.Forms.SortOrder.None;
			this.lvTable.SmallImageList = ilIcon;
			this.lvTable.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lvTable_ItemCheck);
			this.lvTable.DoubleClick		+= new EventHandler(lvTable_DoubleClick);
			//
			// tablepanel
			//
			this.tablepanel.Anchor = ((System.Windows.Forms.AnchorStyles)
				(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right));
			this.tablepanel.Controls.Add(this.lvTable);
			this.tablepanel.Name = "tablepanel";
			this.tablepanel.Size = new System.Drawing.Size(465, 312);
			this.tablepanel.TabIndex = 6;
			//
			// PackageView
			//
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Controls.Add(this.cbSelectAll);
			this.Controls.Add(this.tablepanel);
			this.Name = "PackageViewForShowPackage";
			this.Size = new System.Drawing.Size(505, 404);
			this.tablepanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region IUpdateView Members

		/// <summary>
		/// Returns updates
		/// </summary>
		public UpdateDetails[] AllUpdates
		{
			get
			{
				return updatedetails;
			}
		}

		/// <summary>
		/// Returns selected updates.
		/// </summary>
		public Update[] SelectedUpdates
		{
			get
			{
				// The order follows Hashtable enumeration, not row order. With nothing ticked, the
				// result is an empty array.
				int i = 0;
				Update[] sel = new Update[htSelectedUpdates.Count];
				

				foreach (DictionaryEntry update in htSelectedUpdates)
				{
					sel[i] = (Update)update.Value;
					i++;
				}

				return sel;
			}
		}

		/// <summary>
		/// Not used by this view.
		/// </summary>
		/// <param name="upd"></param>
		/// <param name="eh"></param>
		public void SetUpdates(UpdateDetails[] upd, EventHandler eh)
		{
		}

		/// <summary>
		/// Not used by this view.
		/// </summary>
		public void DeleteSelectedUpdates()
		{
		}
		/// <summary>
		/// Restores a backup 
		/// </summary>
		public void UseBackUp()
		{
			int i = 0;
			// Reassigns each update's Triplets from the backup at the same index.
			foreach (UpdateDetails u in this.updatedetails)
				u.Update.Triplets = tripletsbackup[i++];
		}

		/// <summary>
		/// Makes a baackup
		/// </summary>
		public void BackUp()
		{
			this.BackUpTriplets();
		}

		/// <summary>
		/// Sets the updates to display.
		/// </summary>
		/// <param name="upd"></param>
		/// <param name="eh"></param>
		public void SetUpdates(UpdateDetails[] upd, ItemCheckEventHandler eh)
		{
			updatedetails = upd;
			displayedupdates = upd;
			
			this.BackUpTriplets();
			
			// Each call adds another subscription, so passing the same handler twice makes it run
			// twice per check.
			lvTable.ItemCheck += eh;
			this.UseUpdates();
		}

		#endregion

		/// <summary>
		/// This methods adjust the screen.
		/// </summary>
		private void AdjustComponent()
		{
			logger.Information("Adjusting PackageView screen...");

			// Setup table
			lvTable.Columns.Add(nametext, 150, HorizontalAlignment.Left);
			lvTable.Columns.Add(titletext, 400, HorizontalAlignment.Left);
			lvTable.Columns.Add(versiontext, 120, HorizontalAlignment.Left);
			lvTable.Columns.Add(severitytext, 120, HorizontalAlignment.Left);

			// arrange layout
			this.ArrangeItems();
			this.SizeChanged += new EventHandler(this.AdjustSize);
		}

		/// <summary>
		/// This method adjuste the size of the screen content
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void AdjustSize(object sender, EventArgs args)
		{
			this.ArrangeItems();
		}

		/// <summary>
		/// Arrange Component items
		/// </summary>
		private void ArrangeItems()
		{
			int top = 5;

			// The panel's top is the box's height minus one. For example, with a box 20 high the
			// box sits at y -1 and the panel at y 19, directly beneath it. This uses the box
			// height from before GetLineSize resizes it on the next lines.
			tablepanel.Location = new Point(5, top + cbSelectAll.Height - 6);

			cbSelectAll.Location = new Point(5, top - 6);
			cbSelectAll.Size = Tools.GetLineSize(cbSelectAll);

			// Leaves a 10-pixel horizontal margin and fills the height below the offset.
			tablepanel.Size = new Size(Width - 10, Height - top);
		}
		
		private void BackUpTriplets() {
			tripletsbackup = new List<List<Triplet>>();
			foreach (UpdateDetails u in updatedetails)
				tripletsbackup.Add(u.Update.Triplets);
		}
		
		/// <summary>
		/// Puts the retrieved updates into the table.
		/// </summary>
		private void UseUpdates()
		{
			updates = new Hashtable();
			lvTable.Items.Clear();
			ArrayList validUpdateDetails = new ArrayList();
			ArrayList validlist = new ArrayList();
			int i;
			for (i = 0; i < displayedupdates.Length; i++)
			{
				// Skips null entries and any update whose name or version is empty or only
				// whitespace.
				if ((displayedupdates[i] != null) && (displayedupdates[i].Update.Name != null) && (displayedupdates[i].Update.Name.Trim().Length > 0) && (displayedupdates[i].Update.Version != null) && (displayedupdates[i].Update.Version.Trim().Length > 0))
				{
					validlist.Add(displayedupdates[i]);
				}
			}
			for (int j = 0; j < validlist.Count; j++)
			{
				validUpdateDetails.Add(validlist[j]);
			}

			foreach (UpdateDetails ud in (UpdateDetails[])validUpdateDetails.ToArray(typeof(UpdateDetails)))
			{
				SortedList mt = new SortedList();
				SortedList os = new SortedList();
				SortedList lang = new SortedList();
				String skey = null;
			
				// Adding select updates to all updates.
				skey = ud.Update.Id + "-" + ud.Update.Version;
				
				// Hashtable.Add throws on an existing key, so two displayed updates with the same
				// Id and version cannot both be added.
				updates.Add(skey, ud.Update);

				// name, title, version, severity
				string[] all = new string[7];

				// quest update icon
				ListViewItem item = new ListViewItem();
				all[0] = ud.Update.Id;
				item.Text = ud.Update.Id;

				if (ud.IsQuestUpdate)
					item.ImageIndex = 0;

				all[1] = ud.Update.Description;
				item.SubItems.Add(ud.Update.Description);

				//mt of current item
				if (ud.HasTriplets)
				{
					foreach (Triplet triplet in ud.Update.Triplets)
					{
						try
						{
							// SortedList.Add throws on a duplicate key; the empty catch lets
							// repeated values be passed over.
							mt.Add(triplet.MTM, triplet.MTM);
						}
						catch
						{
						}
					}
				}
				else
				{
					mt.Add("unassigned", "unassigned");
				}

				all[3] = ud.Update.Version;
				item.SubItems.Add(ud.Update.Version);
				//severity
				all[4] = GetSeverityString((int)ud.Update.Package.Severity.Type);
				// The columns are Id, description, version and severity, so the version ends up at
				// SubItems[2]. lvTable_ItemCheck and lvTable_DoubleClick rely on that index.
				item.SubItems.Add(this.GetSeverityString((int)ud.Update.Package.Severity.Type));

				//os of current item
				if (ud.HasTriplets)
				{
					foreach (Triplet triplet in ud.Update.Triplets)
					{
						try
						{
							os.Add(triplet.OS, triplet.OS);
						}
						catch
						{
						}
					}
				}
				else
				{
					os.Add("unassigned", "unassigned");
				}

				// add item
				String key = "";
				// This repeats the updates key so a row stays ticked when the table is rebuilt.
				key = all[0] + "-" + all[3];
				ListViewItem newitem = new ListViewItem();
				if (htSelectedUpdates.ContainsKey(key))
				{
					// Sets the check before the item is added, so a row whose key is already
					// selected shows as ticked again.
					item.Checked = true;
				}
				newitem.Text = all[0];
				newitem.SubItems.Add(all[1]);
				newitem.SubItems.Add(all[3]);
				newitem.SubItems.Add(all[4]);
				lvTable.Items.Add(item);
			}

			// Re-adds the table to the panel and gives the panel focus.
			tablepanel.Controls.Clear();
			tablepanel.Controls.Add(lvTable);
			tablepanel.Focus();
		}

		/// <summary>
		/// Returns the display name of a severity level.
		/// </summary>
		/// <param name="severity"></param>
		/// <returns></returns>
		private String GetSeverityString(int severity)
		{
			String severityName = "Unknown";
			// For example, 2 returns the recommended text. Any value other than 1, 2 or 3 logs a
			// warning and returns "Unknown".
			switch (severity)
			{
				case 1:
					severityName = criticaltext;
					break;
				case 2:
					severityName = recommendedtext;
					break;
				case 3:
					severityName = optionaltext;
					break;
				default:
					logger.Warning("Severity type not expected: " + severity);
					break;
			}

			return severityName;
		}

		/// <summary>
		/// Updates the selected updates hashtable after the checking or unchecking of any updates. 
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvTable_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			// Builds the same "Id-Version" key as UseUpdates, for example "abc" and "1.2" give
			// "abc-1.2".
			String key = lvTable.Items[e.Index].Text + "-" + lvTable.Items[e.Index].SubItems[2].Text;

			if (e.NewValue == CheckState.Checked)
			{
				if (!htSelectedUpdates.ContainsKey(key))
				{
					htSelectedUpdates.Add(key, updates[key]);
				}
			}
			else
			{
				htSelectedUpdates.Remove(key);
			}
			
			listchecked = true;
			
			if (!sachecked) {
				// ItemCheck fires before the state changes, so the pending change is added to the
				// count by hand. For example, with 3 rows and 2 ticked, ticking the third gives
				// 2+1=3, which equals the row count, so the box becomes checked.
				number = lvTable.CheckedItems.Count;
				if (e.NewValue == CheckState.Checked) number++;
				else number--;
				if (number == lvTable.Items.Count) {
					listchecked = true;
					cbSelectAll.CheckState = CheckState.Checked;
				} else {
					listchecked = false;
					cbSelectAll.CheckState = CheckState.Unchecked;
				}
			}
			listchecked = true;
		}

		/// <summary>
		/// Toggles the selected update and shows its details.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void lvTable_DoubleClick(object sender, EventArgs e)
		{
			if (lvTable.SelectedIndices.Count > 0)
			{
				if (lvTable.SelectedItems.Count > 0)
				{
					// Toggling the check fires lvTable_ItemCheck, so the selection is updated
					// before the dialog opens.
					lvTable.SelectedItems[0].Checked = !lvTable.SelectedItems[0].Checked;
				}
				String key = lvTable.SelectedItems[0].Text + "-" + lvTable.SelectedItems[0].SubItems[2].Text;
				// Shows the update that belongs to the first selected row in a modal dialog.
				UpdateMOL updateMol = new UpdateMOL((Update)updates[key]);

				updateMol.ShowDialog();
			}
		}
		/// <summary>
		/// Event on cbSelectAll click
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void cbSelectAll_Click(object sender, EventArgs e)
		{
			// Suppresses the select-all sync in lvTable_ItemCheck while every row is being
			// changed. Each row's ItemCheck still updates htSelectedUpdates.
			sachecked = true;
			if (listchecked)
			{
				if (cbSelectAll.Checked) {
					this.lvTable.CheckAll();
				} else {
					this.lvTable.UncheckAll();
				}	
			}
			sachecked = false;
		}
	}
}

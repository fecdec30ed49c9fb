using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Velnelix.Mivoza.ProjectModule;
using Telrevex.Nls;


namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// This user control is used to describe Level and Quality Version (LevelVersion) applicability to the package module.
	/// Since this user control allows to choose both level and version, it can be used to describe Version Detection Method
	/// as well.
	/// </summary>
	public class LevelVersionList : System.Windows.Forms.UserControl, IXmlPackageProjectControl
	{
		private Status status = Status.Success;
		private Telrevex.Nls.StringRepository transTexts = Velnelix.Mivoza.XmlPackageProjectModule.Resources.TranslatedTexts;
		private System.Windows.Forms.ErrorProvider errorOut = Velnelix.Mivoza.XmlPackageProjectModule.Resources.ErrorOut;
		private LevelVersionType dataType;
		private DataList dataList;
		private System.Windows.Forms.TextBox tbtData;
		private System.Windows.Forms.RadioButton trbLevel;
		private System.Windows.Forms.RadioButton trbVersion;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The event starts with a no-op handler, so it is never null and can be raised without a
		/// null check even when nobody has subscribed.
		/// </summary>
		private event System.EventHandler ContentChangeEvent = new System.EventHandler(LevelVersionList_ContentChange);

		/// <summary>
		/// This event notifies if the content of this control has changed
		/// </summary>
		public event System.EventHandler ContentChange
		{
			add{ContentChangeEvent += value;}
			remove {ContentChangeEvent -= value;}
		}

		/// <summary>
		/// Same no-op handler as ContentChangeEvent, so validate() can raise this event before any
		/// subscriber exists.
		/// </summary>
		private event System.EventHandler ControlStatusChangeEvent = new System.EventHandler(LevelVersionList_ControlStatusChange);

		/// <summary>
		/// This event notifies when the Control Status (IXmlPackageProjectControl.Status) of this object
		/// has changed;
		/// </summary>
		public event System.EventHandler ControlStatusChange
		{
			add{ControlStatusChangeEvent += value;}
			remove {ControlStatusChangeEvent -= value;}
		}

		/// <summary>
		/// Gets the current status of this object according to the content
		/// </summary>
		public Status ControlStatus
		{
			get{return status;}
		}

		/// <summary>
		/// Gets or sets the level or version data the control holds (not both).
		/// Use LevelVersionType property in order to determine what the type the control holds.
		/// </summary>
		public string[] Data
		{
			// Returns only the display texts; Data holds either levels or versions, and DataType
			// says which.
			get {return dataList.Texts;}
			set
			{
				// A null array adds nothing, but the status is still recomputed.
				if (value != null)
				{
					// Values are appended to what the list already holds; setting Data does not
					// clear earlier entries.
					foreach(string str in value)
					{
						dataList.AddValue(str, str);
					}
				}
				validate();
			}
		}


		public LevelVersionType DataType
		{
			get{return dataType;}
			set
			{
				// setDataType already calls validate(); the second call here finds no change and
				// raises no event.
				setDataType(value);
				validate();
			}
		}

		public LevelVersionList()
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
				if (components != null) 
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
			this.dataList = new DataList();
			this.tbtData = new System.Windows.Forms.TextBox();
			this.trbLevel = new System.Windows.Forms.RadioButton();
			this.trbVersion = new System.Windows.Forms.RadioButton();
			this.SuspendLayout();
			// 
			// dataList
			// 
			this.dataList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.dataList.Location = new System.Drawing.Point(0, 60);
			this.dataList.Name = "dataList";
			this.dataList.Size = new System.Drawing.Size(300, 240);
			this.dataList.TabIndex = 0;
			this.dataList.Updatable = true;
			this.dataList.ClickUpdate += new System.EventHandler(this.dataList_ClickUpdate);
			this.dataList.UpdateStarts += new System.EventHandler(this.dataList_UpdateStarts);
			this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
			this.dataList.RemoveValue += new System.EventHandler(this.dataList_RemoveValue);
			this.dataList.ClickCancel += new System.EventHandler(this.dataList_ClickCancel);
			// 
			// tbtData
			// 
			this.tbtData.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.tbtData.Location = new System.Drawing.Point(5, 30);
			this.tbtData.Name = "tbtData";
			this.tbtData.Size = new System.Drawing.Size(290, 20);
			this.tbtData.TabIndex = 1;
			this.tbtData.Text = "";
			// 
			// trbLevel
			// 
			this.trbLevel.Checked = true;
			this.trbLevel.Location = new System.Drawing.Point(5, 0);
			this.trbLevel.Name = "trbLevel";
			this.trbLevel.Size = new System.Drawing.Size(100, 20);
			this.trbLevel.TabIndex = 2;
			this.trbLevel.TabStop = true;
			this.trbLevel.Text = "Level";
			this.trbLevel.CheckedChanged += new System.EventHandler(this.trbLevel_CheckedChanged);
			// 
			// trbVersion
			// 
			this.trbVersion.Location = new System.Drawing.Point(115, 0);
			this.trbVersion.Name = "trbVersion";
			this.trbVersion.Size = new System.Drawing.Size(100, 20);
			this.trbVersion.TabIndex = 3;
			this.trbVersion.Text = "Version";
			this.trbVersion.CheckedChanged += new System.EventHandler(this.trbVersion_CheckedChanged);
			// 
			// LevelVersionList
			// 
			this.Controls.Add(this.trbVersion);
			this.Controls.Add(this.trbLevel);
			this.Controls.Add(this.tbtData);
			this.Controls.Add(this.dataList);
			this.Name = "LevelVersionList";
			this.Size = new System.Drawing.Size(300, 300);
			this.ResumeLayout(false);

		}
		#endregion

		private void initialize()
		{
			setComponentsTexts();

		}

		/// <summary>
		/// Sets all components texts
		/// </summary>
		private void setComponentsTexts()
		{
			trbLevel.Text = transTexts["LEVEL_TEXT"];
			trbVersion.Text = transTexts["VERSION_TEXT"];

		}

		/// <summary>
		/// Sets the type of data the current instance holds
		/// </summary>
		/// <param name="dataType">The data type</param>
		private void setDataType(LevelVersionType dataType)
		{
			// The field is stored before the radio button is checked, because the CheckedChanged
			// handlers also write dataType and call validate().
			this.dataType = dataType;
			if (dataType == LevelVersionType.Level)
			{
				trbLevel.Checked = true;
			}
			else
			{
				trbVersion.Checked = true;
			}
			// Runs after the radio update so the empty-list message names the chosen type.
			validate();
		}

		/// <summary>
		/// Updates the UI widgets to its internal state
		/// </summary>
		private void validate()
		{
			Status currentStatus = Status.Success;
			// An empty list is the only error state; any single entry makes the control valid.
			if (dataList.Count == 0)
			{
				string messageKey = (dataType == LevelVersionType.Level)?"LEVEL_LIST_EMPTY_ERROR":"VERSION_LIST_EMPTY_ERROR";
				dataList.SetError(errorOut, transTexts[messageKey]);
				currentStatus = Status.Error;
			}
			else
			{
				dataList.QuitError();
				currentStatus = Status.Success;
			}
			
			// ControlStatusChange fires only on an actual transition, so repeated calls with the
			// same result raise nothing.
			if (status!=currentStatus)
			{
				status=currentStatus;
				ControlStatusChangeEvent(this, new EventArgs());
			}
		}

		
		#region Events Handlers

		private static void LevelVersionList_ContentChange(object sender, System.EventArgs e){}

		private static void LevelVersionList_ControlStatusChange(object sender, System.EventArgs e){}


		/// <summary>
		/// Catches event that is produces when the user clicks on the add button
		/// </summary>
		private void dataList_ClickAdd(object sender, System.EventArgs e)
		{
			// Whitespace-only input is ignored, but the text is stored untrimmed when it has other
			// characters.
			if(tbtData.Text.Trim().Length>0)
			{
				string str = tbtData.Text;
				// The text box is cleared only when the list accepts the value, so a rejected
				// entry stays for editing.
				if (dataList.AddValue(str, str))
				{
					tbtData.Text="";
					validate();
					ContentChangeEvent(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Catches event that is produced when the user initiates update
		/// </summary>
		private void dataList_UpdateStarts(object sender, System.EventArgs e)
		{
			string str = dataList.SelectedText;
			if (str != null)
			{
				tbtData.Text = str;
			}
		}

		/// <summary>
		/// Catches event that is produced when the user presses on the update button
		/// </summary>
		private void dataList_ClickUpdate(object sender, System.EventArgs e)
		{
			if(tbtData.Text.Trim().Length>0)
			{
				string str = tbtData.Text;
				// As in the add handler, the input stays in the box if the list refuses the
				// update.
				if (dataList.UpdateValue(str, str))
				{
					tbtData.Text="";
					validate();
					ContentChangeEvent(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Catches event that is produced when the user presses on the cancel button
		/// </summary>
		private void dataList_ClickCancel(object sender, System.EventArgs e)
		{
			tbtData.Text="";
		}

		/// <summary>
		/// Catches event that is produced when the user press on the remove button
		/// </summary>
		private void dataList_RemoveValue(object sender, System.EventArgs e)
		{
			validate();
			ContentChangeEvent(this, new EventArgs());
		}
		
		/// <summary>
		/// Catches event that is produced when the state of Level module changes
		/// </summary>
		private void trbLevel_CheckedChanged(object sender, System.EventArgs e)
		{
			if(trbLevel.Checked)
			{
				dataType = LevelVersionType.Level;
				// Clears the other button explicitly so the two behave as a pair whatever their
				// container does.
				trbVersion.Checked =false;
			}
			// Runs on both the checking and unchecking event, so one click validates twice; only
			// the first can change status.
			validate();
		}

		/// <summary>
		/// Catches event that is produced when the state of Version module changes
		/// </summary>
		private void trbVersion_CheckedChanged(object sender, System.EventArgs e)
		{
			if(trbVersion.Checked)
			{
				dataType = LevelVersionType.Version;
				trbLevel.Checked=false;
			}
			validate();
		}

		#endregion // Events handles
	}
}

using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	/// <summary>
	/// Edits one file list of the Files section: a file of the package folder and its language a
	/// row, with its CRC and size refreshed from the folder.
	/// </summary>
	public class FileListEditor : UserControl, IXmlPackageProjectControl
	{
		#region Declarations
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private FileListType type;
		private Status status = Status.Success;
		private Panel tpnlTop;
		private VelnelixComboBox tcbFile;
		private VelnelixButton tbtRefresh;
		private LanguageDataList dataList;
		private ColumnHeader chdLanguage = new ColumnHeader();
		private ColumnHeader chdName = new ColumnHeader();
		private ColumnHeader chdCrc = new ColumnHeader();
		private ColumnHeader chdSize = new ColumnHeader();
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Raised when the list of file names changes.
		/// </summary>
		public event EventHandler Change = new EventHandler(FileListEditor_EventHandler);
		public event EventHandler ContentChange = new EventHandler(FileListEditor_EventHandler);
		public event EventHandler ControlStatusChange = new EventHandler(FileListEditor_EventHandler);
		#endregion

		#region Construction
		public FileListEditor()
		{
			InitializeComponent();
			setComponentsTexts();
			dataList.ListView.AddColumnsRange(new ColumnHeader[] {chdLanguage, chdName, chdCrc, chdSize});
		}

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

		private void InitializeComponent()
		{
			this.tpnlTop = new Panel();
			this.tcbFile = new VelnelixComboBox();
			this.tbtRefresh = new VelnelixButton();
			this.dataList = new LanguageDataList();
			this.SuspendLayout();
			this.tcbFile.Location = new Point(0, 3);
			this.tcbFile.Size = new Size(200, 21);
			this.tcbFile.DropDown += new EventHandler(this.tcbFile_DropDown);
			this.tbtRefresh.Location = new Point(210, 2);
			this.tbtRefresh.Size = new Size(90, 23);
			this.tbtRefresh.Click += new EventHandler(this.tbtRefresh_Click);
			this.tpnlTop.Controls.Add(this.tcbFile);
			this.tpnlTop.Controls.Add(this.tbtRefresh);
			this.tpnlTop.Dock = DockStyle.Top;
			this.tpnlTop.Height = 28;
			this.dataList.Dock = DockStyle.Fill;
			this.dataList.Updatable = false;
			this.dataList.ClickAdd += new EventHandler(this.dataList_ClickAdd);
			this.dataList.ItemRemoved += new DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);
			this.dataList.DefaultLanguageChange += new EventHandler(this.dataList_DefaultLanguageChange);
			this.Controls.Add(this.dataList);
			this.Controls.Add(this.tpnlTop);
			this.Name = "FileListEditor";
			this.Size = new Size(420, 180);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public FileListType Type
		{
			get { return type; }
			set { type = value; }
		}

		/// <summary>
		/// The rows as a FileList of Type; setting replaces the rows.
		/// </summary>
		public FileList FileList
		{
			get
			{
				FileList list = new FileList(type);
				int i = 0;
				foreach (ListViewItem item in dataList.Items)
				{
					list[i++] = (FileElement)item.Tag;
				}
				list.Default = Default;
				return list;
			}
			set
			{
				dataList.ListView.Items.Clear();
				if (value != null)
				{
					foreach (FileElement file in value)
					{
						addFile(file);
					}
				}
				validate();
			}
		}

		public Language Default
		{
			get { return dataList.Default; }
			set { dataList.Default = value; }
		}

		public Status ControlStatus
		{
			get { return status; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Whether a row names the file; the name is given upper-cased.
		/// </summary>
		public bool ContainsFile(string upperCasedName)
		{
			foreach (ListViewItem item in dataList.Items)
			{
				if (((FileElement)item.Tag).Name.ToUpper() == upperCasedName.ToUpper())
				{
					return true;
				}
			}
			return false;
		}

		public void ValidateStatus()
		{
			validate();
		}

		/// <summary>
		/// Sets the CRC and size of every listed file from the package folder and drops the rows of
		/// files the folder no longer holds.
		/// </summary>
		public void RefreshFiles()
		{
			PackageFolderManager folderManager = XmlPackageProject.Instance.FolderManager;
			ArrayList missing = new ArrayList();
			foreach (ListViewItem item in dataList.Items)
			{
				FileElement file = (FileElement)item.Tag;
				string path = Path.Combine(folderManager.PackageFolderPath, file.Name);
				if (File.Exists(path))
				{
					file.Size = folderManager.GetFileSize(path);
					file.CRC = folderManager.GetFileCrc(path);
					file.IsExist = RMLicenseCRCSizeType.Exist;
					setRowTexts(item, file);
				}
				else
				{
					missing.Add(item);
				}
			}
			foreach (ListViewItem item in missing)
			{
				dataList.ListView.RemoveItem(item);
			}
			validate();
			Change(this, EventArgs.Empty);
			ContentChange(this, EventArgs.Empty);
		}

		private bool addFile(FileElement file)
		{
			ListViewItem item = new ListViewItem();
			item.Tag = file;
			setRowTexts(item, file);
			try
			{
				dataList.AddItemWithoutJudge(item);
				return true;
			}
			catch (ArgumentException)
			{
				return false;
			}
		}

		private void setRowTexts(ListViewItem item, FileElement file)
		{
			item.SubItems.Clear();
			object language = Tools.LanguagesTexts[file.Id];
			item.Text = language != null ? language.ToString() : file.Id.ToString();
			item.SubItems.Add(file.Name);
			item.SubItems.Add(file.CRC != null ? file.CRC : "");
			item.SubItems.Add(file.Size >= 0 ? file.Size.ToString() : "");
		}

		/// <summary>
		/// An installer list must name at least one file; a readme list must name its default
		/// language's file.
		/// </summary>
		private void validate()
		{
			Status newStatus = Status.Success;
			if (type == FileListType.Installer && dataList.Count == 0)
			{
				newStatus = Status.Error;
				dataList.SetError(Resources.ErrorOut, transTexts["FILELIST_EMPTY_ERROR"]);
			}
			else
			{
				dataList.QuitError();
			}
			if (status != newStatus)
			{
				status = newStatus;
				ControlStatusChange(this, EventArgs.Empty);
			}
		}

		private void setComponentsTexts()
		{
			tbtRefresh.Text = transTexts["FILELIST_REFRESH_TEXT"];
			chdLanguage.Text = transTexts["FILELIST_LANGUAGE_TEXT"];
			chdName.Text = transTexts["FILELIST_NAME_TEXT"];
			chdCrc.Text = transTexts["FILELIST_CRC_TEXT"];
			chdSize.Text = transTexts["FILELIST_SIZE_TEXT"];
		}
		#endregion

		#region Eventhandlers
		private static void FileListEditor_EventHandler(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Offers the package folder's files.
		/// </summary>
		private void tcbFile_DropDown(object sender, EventArgs e)
		{
			tcbFile.Items.Clear();
			foreach (string path in XmlPackageProject.Instance.FolderManager.GetFilesInFolder())
			{
				tcbFile.Items.Add(Path.GetFileName(path));
			}
		}

		private void dataList_ClickAdd(object sender, EventArgs e)
		{
			string name = tcbFile.Text.Trim();
			if (name.Length == 0)
			{
				return;
			}
			FileElement file = new FileElement();
			file.Name = name;
			file.Id = dataList.SelectedLanguage != Language.NULLTYPE ? dataList.SelectedLanguage : Language.EN;
			file.Size = -1;
			if (addFile(file))
			{
				tcbFile.Text = "";
				RefreshFiles();
			}
		}

		private void tbtRefresh_Click(object sender, EventArgs e)
		{
			RefreshFiles();
		}

		private void dataList_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
		{
			validate();
			Change(this, EventArgs.Empty);
			ContentChange(this, EventArgs.Empty);
		}

		private void dataList_DefaultLanguageChange(object sender, EventArgs e)
		{
			ContentChange(this, EventArgs.Empty);
		}
		#endregion
	}
}

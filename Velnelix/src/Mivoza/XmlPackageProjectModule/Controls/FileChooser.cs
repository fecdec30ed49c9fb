using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// A file path field with a Browse button that opens a file dialog.
	/// </summary>
	public class FileChooser : UserControl
	{
		#region Declarations
		private VelnelixTextBox ttbFilePath;
		private VelnelixButton tbtBrowse;
		private ErrorProvider errorProvider;
		private string filter = "";
		private System.ComponentModel.Container components = null;

		public event EventHandler ContentChange = new EventHandler(FileChooser_ContentChange);
		#endregion

		#region Construction
		public FileChooser()
		{
			InitializeComponent();
			tbtBrowse.Text = Resources.TranslatedTexts["BROWSE_TEXT"];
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
			this.ttbFilePath = new VelnelixTextBox();
			this.tbtBrowse = new VelnelixButton();
			this.SuspendLayout();
			this.ttbFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ttbFilePath.Location = new Point(0, 2);
			this.ttbFilePath.Name = "ttbFilePath";
			this.ttbFilePath.Size = new Size(215, 20);
			this.ttbFilePath.TabIndex = 0;
			this.ttbFilePath.TextChanged += new EventHandler(this.ttbFilePath_TextChanged);
			this.tbtBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.tbtBrowse.Location = new Point(220, 0);
			this.tbtBrowse.Name = "tbtBrowse";
			this.tbtBrowse.Size = new Size(75, 23);
			this.tbtBrowse.TabIndex = 1;
			this.tbtBrowse.Click += new EventHandler(this.tbtBrowse_Click);
			this.Controls.Add(this.ttbFilePath);
			this.Controls.Add(this.tbtBrowse);
			this.Name = "FileChooser";
			this.Size = new Size(295, 25);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public string FilePath
		{
			get { return ttbFilePath.Text; }
			set { ttbFilePath.Text = value != null ? value : ""; }
		}

		/// <summary>
		/// The file name of FilePath, without its folder.
		/// </summary>
		public string FileName
		{
			get
			{
				try
				{
					return Path.GetFileName(FilePath.Replace('\\', Path.DirectorySeparatorChar));
				}
				catch (ArgumentException)
				{
					return FilePath;
				}
			}
		}

		/// <summary>
		/// The file dialog's filter; empty shows all files.
		/// </summary>
		public string Filter
		{
			get { return filter; }
			set { filter = value != null ? value : ""; }
		}
		#endregion

		#region Methods
		public void SetError(string message, Status status)
		{
			if (errorProvider == null)
			{
				errorProvider = status == Status.Warning ? Resources.WarningOut : Resources.ErrorOut;
			}
			errorProvider.SetError(ttbFilePath, message);
		}

		public void QuitError()
		{
			if (errorProvider != null)
			{
				errorProvider.SetError(ttbFilePath, "");
			}
		}
		#endregion

		#region Eventhandlers
		private static void FileChooser_ContentChange(object sender, EventArgs e)
		{
		}

		private void ttbFilePath_TextChanged(object sender, EventArgs e)
		{
			ContentChange(this, e);
		}

		private void tbtBrowse_Click(object sender, EventArgs e)
		{
			OpenFileDialog dialog = new OpenFileDialog();
			dialog.Filter = filter.Length > 0 ? filter : "*.*|*.*";
			dialog.CheckFileExists = false;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				FilePath = dialog.FileName;
			}
			dialog.Dispose();
		}
		#endregion
	}
}

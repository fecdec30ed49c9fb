using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.Util.InfParser;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// Lets the user pick a manufacturer of an INF file and the device descriptions to install.
	/// </summary>
	public class InfDevDescsDialog : Form
	{
		#region Declarations
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private string infFile;
		private Velnelix.Mivoza.Util.InfParser.InfParser parser;
		private VelnelixLabel tlbManufacturer;
		private VelnelixComboBox tcbManufacturer;
		private VelnelixLabel tlbDevDescs;
		private CheckedListBox tclbDevDescs;
		private VelnelixButton tbtOk;
		private VelnelixButton tbtCancel;
		private System.ComponentModel.Container components = null;
		#endregion

		public InfDevDescsDialog()
		{
			InitializeComponent();
			this.Icon = ResourcesManager.AppIcon;
			this.Text = transTexts["DEVDESCS_TEXT"];
			this.tlbManufacturer.Text = transTexts["MANUFACTURER_TEXT"];
			this.tlbDevDescs.Text = transTexts["DEVDESCS_TEXT"];
			this.tbtOk.Text = transTexts["OK_TEXT"];
			this.tbtCancel.Text = transTexts["CANCEL_TEXT"];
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
			this.tlbManufacturer = new VelnelixLabel();
			this.tcbManufacturer = new VelnelixComboBox();
			this.tlbDevDescs = new VelnelixLabel();
			this.tclbDevDescs = new CheckedListBox();
			this.tbtOk = new VelnelixButton();
			this.tbtCancel = new VelnelixButton();
			this.SuspendLayout();
			this.tlbManufacturer.Location = new Point(10, 13);
			this.tlbManufacturer.Size = new Size(120, 20);
			this.tcbManufacturer.DropDownStyle = ComboBoxStyle.DropDownList;
			this.tcbManufacturer.Location = new Point(135, 10);
			this.tcbManufacturer.Size = new Size(290, 21);
			this.tcbManufacturer.SelectedIndexChanged += new EventHandler(this.tcbManufacturer_SelectedIndexChanged);
			this.tlbDevDescs.Location = new Point(10, 43);
			this.tlbDevDescs.Size = new Size(415, 20);
			this.tclbDevDescs.CheckOnClick = true;
			this.tclbDevDescs.Location = new Point(10, 65);
			this.tclbDevDescs.Size = new Size(415, 200);
			this.tbtOk.DialogResult = DialogResult.OK;
			this.tbtOk.Location = new Point(270, 275);
			this.tbtOk.Size = new Size(75, 23);
			this.tbtCancel.DialogResult = DialogResult.Cancel;
			this.tbtCancel.Location = new Point(350, 275);
			this.tbtCancel.Size = new Size(75, 23);
			this.AcceptButton = this.tbtOk;
			this.CancelButton = this.tbtCancel;
			this.ClientSize = new Size(435, 308);
			this.Controls.AddRange(new Control[] {this.tlbManufacturer, this.tcbManufacturer, this.tlbDevDescs,
				this.tclbDevDescs, this.tbtOk, this.tbtCancel});
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InfDevDescsDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		#region Properties
		public string InfFile
		{
			set { infFile = value; }
		}

		/// <summary>
		/// The chosen manufacturer's name.
		/// </summary>
		public string Manufacturer
		{
			get
			{
				Velnelix.Mivoza.Util.InfParser.Manufacturer m = tcbManufacturer.SelectedItem as Velnelix.Mivoza.Util.InfParser.Manufacturer;
				return m != null ? m.Name : "";
			}
		}

		/// <summary>
		/// The checked device descriptions.
		/// </summary>
		public string[] DevDescs
		{
			get
			{
				string[] devDescs = new string[tclbDevDescs.CheckedItems.Count];
				for (int i = 0; i < devDescs.Length; i++)
				{
					devDescs[i] = tclbDevDescs.CheckedItems[i].ToString();
				}
				return devDescs;
			}
		}
		#endregion

		/// <summary>
		/// Reads the INF file into the manufacturer list. A missing or non-INF file throws
		/// ArgumentException.
		/// </summary>
		public void extractInformation()
		{
			if (infFile == null || !File.Exists(infFile))
			{
				throw new ArgumentException(transTexts.GetString("PNPIDDLG_INFFILE_NOT_FOUND_ERROR", infFile));
			}
			if (String.Compare(Path.GetExtension(infFile), ".inf", true) != 0)
			{
				throw new ArgumentException(transTexts.GetString("PNPIDDLG_INFFILE_BAD_TYPE_ERROR", infFile));
			}
			parser = new Velnelix.Mivoza.Util.InfParser.InfParser(infFile);
			parser.Parse();
			tcbManufacturer.Items.Clear();
			if (parser.ManufactuerCollection != null)
			{
				foreach (Velnelix.Mivoza.Util.InfParser.Manufacturer m in parser.ManufactuerCollection)
				{
					if (m != null && m.Name != null)
					{
						tcbManufacturer.Items.Add(m);
					}
				}
			}
			if (tcbManufacturer.Items.Count > 0)
			{
				tcbManufacturer.SelectedIndex = 0;
			}
		}

		private void tcbManufacturer_SelectedIndexChanged(object sender, EventArgs e)
		{
			tclbDevDescs.Items.Clear();
			Velnelix.Mivoza.Util.InfParser.Manufacturer m = tcbManufacturer.SelectedItem as Velnelix.Mivoza.Util.InfParser.Manufacturer;
			if (m != null)
			{
				foreach (Device d in m.DeviceCollection)
				{
					if (d != null && d.Name != null)
					{
						tclbDevDescs.Items.Add(d.Name, false);
					}
				}
			}
		}
	}
}

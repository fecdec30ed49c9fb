using System;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.ProjectModule;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// Edits one value that is compared either as a level or as a version.
	/// </summary>
	public class LevelVersionEditor : UserControl
	{
		#region Declarations
		public const string LevelType = "Level";
		public const string VersionType = "Version";

		private VelnelixLabel tlbValueType;
		private VelnelixComboBox tcbValueType;
		private VelnelixLabel tlbValue;
		private VelnelixTextBox ttbValue;
		private ErrorProvider errorProvider;
		private bool updating;
		private System.ComponentModel.Container components = null;

		public event EventHandler ContentChange = new EventHandler(LevelVersionEditor_ContentChange);
		#endregion

		#region Construction
		public LevelVersionEditor()
		{
			InitializeComponent();
			setComponentsTexts();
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
			this.tlbValueType = new VelnelixLabel();
			this.tcbValueType = new VelnelixComboBox();
			this.tlbValue = new VelnelixLabel();
			this.ttbValue = new VelnelixTextBox();
			this.SuspendLayout();
			this.tlbValueType.Location = new Point(0, 8);
			this.tlbValueType.Name = "tlbValueType";
			this.tlbValueType.Size = new Size(150, 20);
			this.tcbValueType.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.tcbValueType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.tcbValueType.Items.AddRange(new object[] {LevelType, VersionType});
			this.tcbValueType.Location = new Point(160, 5);
			this.tcbValueType.Name = "tcbValueType";
			this.tcbValueType.Size = new Size(136, 21);
			this.tcbValueType.TabIndex = 0;
			this.tcbValueType.SelectedIndexChanged += new EventHandler(this.content_Changed);
			this.tlbValue.Location = new Point(0, 38);
			this.tlbValue.Name = "tlbValue";
			this.tlbValue.Size = new Size(150, 20);
			this.ttbValue.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.ttbValue.Location = new Point(160, 35);
			this.ttbValue.Name = "ttbValue";
			this.ttbValue.Size = new Size(136, 20);
			this.ttbValue.TabIndex = 1;
			this.ttbValue.TextChanged += new EventHandler(this.content_Changed);
			this.Controls.AddRange(new Control[] {this.tlbValueType, this.tcbValueType, this.tlbValue, this.ttbValue});
			this.Name = "LevelVersionEditor";
			this.Size = new Size(300, 65);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		public string Value
		{
			get { return ttbValue.Text; }
			set
			{
				updating = true;
				ttbValue.Text = value != null ? value : "";
				updating = false;
			}
		}

		/// <summary>
		/// LevelType or VersionType; null leaves the choice empty.
		/// </summary>
		public string ValueType
		{
			get { return tcbValueType.SelectedItem as string; }
			set
			{
				updating = true;
				tcbValueType.SelectedItem = value;
				if (value == null)
				{
					tcbValueType.SelectedIndex = -1;
				}
				updating = false;
			}
		}

		public string ValueLabelText
		{
			get { return tlbValue.Text; }
			set { tlbValue.Text = value; }
		}

		public string ValueTypeLabelText
		{
			get { return tlbValueType.Text; }
			set { tlbValueType.Text = value; }
		}

		public int MinimumHeight
		{
			get { return ttbValue.Bottom + 5; }
		}
		#endregion

		#region Methods
		public void SetError(ErrorProvider errorProvider, string message, Status status)
		{
			this.errorProvider = errorProvider;
			errorProvider.SetError(ttbValue, message);
		}

		public void QuitError()
		{
			if (errorProvider != null)
			{
				errorProvider.SetError(ttbValue, "");
			}
		}

		private void setComponentsTexts()
		{
			tlbValueType.Text = Resources.TranslatedTexts["LEVELVERSION_TYPE_TEXT"];
			tlbValue.Text = Resources.TranslatedTexts["LEVELVERSION_VALUE_TEXT"];
		}
		#endregion

		#region Eventhandlers
		private static void LevelVersionEditor_ContentChange(object sender, EventArgs e)
		{
		}

		private void content_Changed(object sender, EventArgs e)
		{
			if (!updating)
			{
				ContentChange(this, e);
			}
		}
		#endregion
	}
}

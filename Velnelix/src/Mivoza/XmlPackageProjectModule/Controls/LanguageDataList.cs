using System;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// DataListTemp whose values are one a language: a chooser gives the language of the next
	/// value, and another one the default language of the list.
	/// </summary>
	public class LanguageDataList : DataListTemp
	{
		#region Declarations
		private Panel tpnlLanguage;
		private VelnelixLabel tlbLanguage;
		private VelnelixLabel tlbDefault;
		private LanguageChooser languageChooser;
		private LanguageChooser defaultChooser;
		private bool settingDefault;

		public event EventHandler DefaultLanguageChange;
		#endregion

		public LanguageDataList()
		{
			this.tpnlLanguage = new Panel();
			this.tlbLanguage = new VelnelixLabel();
			this.tlbDefault = new VelnelixLabel();
			this.languageChooser = new LanguageChooser();
			this.defaultChooser = new LanguageChooser();
			this.tlbLanguage.Location = new Point(0, 6);
			this.tlbLanguage.Size = new Size(70, 20);
			this.languageChooser.Location = new Point(75, 3);
			this.languageChooser.Size = new Size(130, 24);
			this.tlbDefault.Location = new Point(215, 6);
			this.tlbDefault.Size = new Size(70, 20);
			this.defaultChooser.Location = new Point(290, 3);
			this.defaultChooser.Size = new Size(130, 24);
			this.defaultChooser.SelectedLanguageChange += new EventHandler(this.defaultChooser_SelectedLanguageChange);
			this.tpnlLanguage.Controls.AddRange(new Control[] {this.tlbLanguage, this.languageChooser, this.tlbDefault, this.defaultChooser});
			this.tpnlLanguage.Dock = DockStyle.Top;
			this.tpnlLanguage.Height = 30;
			this.Controls.Add(this.tpnlLanguage);
			this.tlbLanguage.Text = Resources.TranslatedTexts["LANGUAGE_TEXT"];
			this.tlbDefault.Text = Resources.TranslatedTexts["DEFAULT_LANGUAGE_TEXT"];
		}

		/// <summary>
		/// The language of the value being added or updated.
		/// </summary>
		public Language SelectedLanguage
		{
			get { return languageChooser.SelectedLanguage; }
			set
			{
				if (value != Language.NULLTYPE)
				{
					languageChooser.SelectLanguage(value);
				}
			}
		}

		/// <summary>
		/// The default language of the list.
		/// </summary>
		public Language Default
		{
			get { return defaultChooser.SelectedLanguage; }
			set
			{
				settingDefault = true;
				if (value != Language.NULLTYPE)
				{
					defaultChooser.SelectLanguage(value);
				}
				settingDefault = false;
			}
		}

		private void defaultChooser_SelectedLanguageChange(object sender, EventArgs e)
		{
			if (!settingDefault && DefaultLanguageChange != null)
			{
				DefaultLanguageChange(this, e);
			}
		}
	}
}

using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// Summary description for LanguageChooser.
	/// </summary>
	public class LanguageChooser : System.Windows.Forms.UserControl
	{
        private Velnelix.Gui.CustomControls.VelnelixComboBox cbLanguage;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public LanguageChooser()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            
            // A no-op handler is attached so that raising SelectedLanguageChange never meets a
            // null delegate, even when nothing has subscribed.
            SelectedLanguageChange = new System.EventHandler(Event_SelectedLanguageChanged);

            initializeItems();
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
            this.cbLanguage = new Velnelix.Gui.CustomControls.VelnelixComboBox();
            this.SuspendLayout();
            // 
            // cbLanguage
            // 
            this.cbLanguage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLanguage.Location = new System.Drawing.Point(0, 0);
            this.cbLanguage.Name = "cbLanguage";
            this.cbLanguage.Size = new System.Drawing.Size(121, 21);
            this.cbLanguage.Sorted = true;
            this.cbLanguage.TabIndex = 0;
            this.cbLanguage.SelectedIndexChanged += new System.EventHandler(this.cbLanguage_SelectedIndexChanged);
            // 
            // LanguageChooser
            // 
            this.Controls.Add(this.cbLanguage);
            this.Name = "LanguageChooser";
            this.Size = new System.Drawing.Size(121, 21);
            this.ResumeLayout(false);
        }
		#endregion

        #region Public properties and methods

        /// <summary>
        /// Event raised when the language is selected.
        /// </summary>
        public event System.EventHandler SelectedLanguageChange;
        
        /// <summary>
        /// Returns if the language chooser box is full.
        /// </summary>
        public bool Full
        {
            get
            {
                // Counts only. Full holds because ShowLanguage never adds a text twice.
                return cbLanguage.Items.Count == Tools.LanguagesTexts.Count;
            }
        }

        /// <summary>
        /// Returns if the language chooser box is empty.
        /// </summary>
        public bool Empty
        {
            get
            {
                return cbLanguage.Items.Count == 0;
            }
        }

        /// <summary>
        /// Returns the selected Language.
        /// </summary>
        public Telrevex.XmlPackageProcessor.Language SelectedLanguage
        {
            get
            {
                if (cbLanguage.SelectedItem != null)
                {
                    // The selected item is a display string, so it is mapped back to its code
                    // through Tools.LanguagesCodes, which is keyed by text.
                    return (Telrevex.XmlPackageProcessor.Language)Tools.LanguagesCodes[cbLanguage.SelectedItem.ToString()];
                }

                return Telrevex.XmlPackageProcessor.Language.NULLTYPE;
            }

            set
            {                
                // Unlike SelectLanguage, this does not check that the text is present in the list.
                cbLanguage.SelectedItem = Tools.LanguagesTexts[value].ToString();
            }
        }
        
        /// <summary>
        /// Returns the selected Language's text.
        /// </summary>
        public string SelectedText
        {
            get
            {
                // Needs a selection; with none, ToString is called on null.
                return cbLanguage.SelectedItem.ToString();
            }
        }

        /// <summary>
        /// Select the language specified by its id.
        /// </summary>
        /// <param name="id">Id of the language.</param>
        public void SelectLanguage(Telrevex.XmlPackageProcessor.Language id)
        {
            string value = Tools.LanguagesTexts[id].ToString();

            if (cbLanguage.Items.Contains(value))
            {
                cbLanguage.SelectedItem = value;
            }
        }

        /// <summary>
        /// Shows the language specified by its id.
        /// </summary>
        /// <param name="id">Id of the language.</param>
        public void ShowLanguage(Telrevex.XmlPackageProcessor.Language id)
        {
            string value = Tools.LanguagesTexts[id].ToString();

            if (!cbLanguage.Items.Contains(value))
            {
                cbLanguage.Items.Add(value);
                // A newly shown language is selected only when nothing is selected yet, so the
                // current choice is kept.
                if (cbLanguage.SelectedItem == null)
                {
                    cbLanguage.SelectedItem = value;
                }
            }
        }

        /// <summary>
        /// Hides the language specified by its id.
        /// </summary>
        /// <param name="id">Id of the language.</param>
        public void HideLanguage(Telrevex.XmlPackageProcessor.Language id)
        {
            string value = Tools.LanguagesTexts[id].ToString();

            if (cbLanguage.Items.Contains(value))
            {
                cbLanguage.Items.Remove(value);
                if (cbLanguage.Items.Count > 0)
                {
                    // The combo is Sorted, so the first remaining item is the alphabetically first
                    // text. If the list is now empty, nothing is selected and SelectedLanguage
                    // returns NA.
                    cbLanguage.SelectedItem = cbLanguage.Items[0];
                }
            }
        }       
 
        /// <summary>
        /// Hides all the loaded languages.
        /// </summary>
        public void HideAllLanguages()
        {
            cbLanguage.Items.Clear();
        }

        /// <summary>
        /// Shows all the languages.
        /// </summary>
        public void ShowAllLanguages()
        {
            if (cbLanguage.Items.Count > 0)
            {
                HideAllLanguages();
            }

            // Refills every language and resets the selection to NA, so the previous choice is
            // lost.
            initializeItems();
        }

        #endregion

        #region Private methods

        private void initializeItems()
        {
            IEnumerator iterador = Tools.LanguagesTexts.Values.GetEnumerator();

            // Redrawing is suspended while the items are added one by one.
            cbLanguage.BeginUpdate();

            while (iterador.MoveNext())
            {
                cbLanguage.Items.Add(iterador.Current.ToString());                
            }

            cbLanguage.EndUpdate();
            // Selects the NA text after filling, which raises SelectedLanguageChange during
            // construction, before outside code can subscribe.
            cbLanguage.SelectedItem = Tools.LanguagesTexts[Telrevex.XmlPackageProcessor.Language.NULLTYPE];            
        }
        #endregion

        #region Private events       

        /// <summary>
        /// Alguien está listo para recibir el evento?
        /// </summary>
        private void Event_SelectedLanguageChanged(
            object sender, System.EventArgs e)
        {
        }

		#endregion

        private void cbLanguage_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Raised for every index change, including the ones caused by ShowLanguage,
            // HideLanguage, HideAllLanguages and initializeItems, not only by the user.
            this.SelectedLanguageChange(this, new System.EventArgs());
        }
	}
}

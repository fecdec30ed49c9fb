using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// User control that shows a list of environment variables.
	/// </summary>
	public class EnvironmentVariableProvider : System.Windows.Forms.UserControl
	{
        private string selectedEnvVar;

		private System.ComponentModel.Container components = null;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtInsert;
        private System.Windows.Forms.MenuItem mniEvritra;
        private System.Windows.Forms.MenuItem mniSystem;
        private System.Windows.Forms.ContextMenu cmnEnvVar;        

		/// <summary>
		/// User control constructor.
		/// </summary>
		public EnvironmentVariableProvider()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Texts must be translated before adjustComponent, which measures the button's text.
			initialize();
		}

        /// <summary>
        /// Populate system and Evritra environment variables.
        /// </summary>
        private void populateEnvironmentVariables()
        {
            MenuItem mnu;
            string mnuText = "";

            // Se agrega al menú las variables de entorno de visualización
            // de XML.
            string[] envvars = new string[] { 
                "%DESKTOP%",
                "%MYDOCUMENTS%",
                "%PROGRAMS%",
                "%PROGRAMFILES%",
                "%STARTUP%",
                "%TEMP%",
                "%WINDOWS%",
                "%SYSTEM%",
                "%ALLUSERS%",
                "%IBMTOOLS%",
                "%PACKAGEPATH%",
                "%SWDISTAPP%"};

            foreach (String variable in envvars)
            {
                mnu = new MenuItem(variable);
                mnu.Click += new System.EventHandler(this.menuItem_Click);
                mniEvritra.MenuItems.Add(mnu);
            }

            // Se agrega al menú las variables de entorno del sistema.
            MenuItem mnuItem;
            // Read once at construction, so variables that change later are not shown. The order
            // follows the dictionary's enumeration and is not sorted.
            foreach(System.Collections.DictionaryEntry item in System.Environment.GetEnvironmentVariables())
            {
                // Wraps the key in the same form as the fixed list, for example PATH becomes
                // "%PATH%".
                mnuText = "%" + item.Key.ToString() + "%";

                mnuItem = new MenuItem(mnuText);
                mnuItem.Click += new System.EventHandler(this.menuItem_Click);
                mniSystem.MenuItems.Add(mnuItem);
            }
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
            this.cmnEnvVar = new System.Windows.Forms.ContextMenu();
            this.mniEvritra = new System.Windows.Forms.MenuItem();
            this.mniSystem = new System.Windows.Forms.MenuItem();
            this.tbtInsert = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.SuspendLayout();
            // 
            // cmnEnvVar
            // 
            this.cmnEnvVar.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.mniEvritra,
            this.mniSystem});
            // 
            // mniEvritra
            // 
            this.mniEvritra.Index = 0;
            this.mniEvritra.Text = "Evritra Environment variables";
            // 
            // mniSystem
            // 
            this.mniSystem.Index = 1;
            this.mniSystem.Text = "System Environment variables";
            // 
            // tbtInsert
            // 
            this.tbtInsert.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbtInsert.Location = new System.Drawing.Point(0, 0);
            this.tbtInsert.Name = "tbtInsert";
            this.tbtInsert.TabIndex = 0;
            this.tbtInsert.Text = "Insert";
            this.tbtInsert.Click += new System.EventHandler(this.tbtInsert_Click);
            // 
            // EnvironmentVariableProvider
            // 
            this.Controls.Add(this.tbtInsert);
            this.Name = "EnvironmentVariableProvider";
            this.Size = new System.Drawing.Size(150, 30);
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// Initializes the component with its texts and adjusts its size.
        /// </summary>
        private void initialize()
        {
            setComponentsTexts();
            populateEnvironmentVariables();
            adjustComponent();
        }
        /// <summary>
        /// Set components texts.
        /// </summary>
        private void setComponentsTexts()
        {
            Telrevex.Nls.StringRepository TranslatedTexts =
                 Velnelix.Mivoza.XmlPackageProjectModule.Resources.TranslatedTexts;

            tbtInsert.Text = TranslatedTexts["INSERT_TEXT"];
            mniEvritra.Text = TranslatedTexts["EVRITRA_ENVIRONMENT_VARIABLES_TEXT"];
            mniSystem.Text = TranslatedTexts["SYSTEM_ENVIRONMENT_VARIABLES_TEXT"];
        }
        /// <summary>
        /// Adjust component size.
        /// </summary>
        private void adjustComponent()
        {
            System.Drawing.Size size =
                Gui.Util.ResourcesManager.GetLineSize(tbtInsert.Text, tbtInsert.Font);

            // Replaces the designer size with the measured size of the translated button text.
            this.Size = size;
        }

		#region Public methods and properties

        /// <summary>
        /// Event that is raised when user select a environment variable.
        /// </summary>
        public event System.EventHandler SelectEnvVar = new System.EventHandler(event_SelectEnvVar);

        /// <summary>
        /// Event processing method, necessary for design.
        /// </summary>
        private static void event_SelectEnvVar(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Returns the text of selected environment variable.
        /// </summary>
        public string SelectedEnvVar
        {
            get
            {
                return selectedEnvVar;
            }
        }
		#endregion

        /// <summary>
        /// Selected item click event handler.
        /// </summary>
        private void menuItem_Click(object sender, System.EventArgs e)
        {
            selectedEnvVar = ((MenuItem)sender).Text;

            // SelectedEnvVar is stored first so handlers can read it. It stays null until the
            // first menu click.
            this.SelectEnvVar(this, new System.EventArgs());
        }

        private void tbtInsert_Click(object sender, System.EventArgs e)
        {
            // Opens the menu just under the button. A button at (0,0) that is 23 high gives
            // (0,23).
            cmnEnvVar.Show(this, new Point(tbtInsert.Location.X, tbtInsert.Location.Y + tbtInsert.Size.Height));
        }

    }
}

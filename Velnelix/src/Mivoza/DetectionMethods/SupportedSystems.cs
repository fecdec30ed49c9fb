using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;

// Alias to the namespace of processor of the Xml Packages.
using telrevexXpp = Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using System.Collections;
using Velnelix.Mivoza.Gui.CommonControls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.Gui.Util;


namespace Velnelix.Mivoza.DetectionMethods
{
	#region SupportedSystems
	/// <summary>
	/// Control que permite definir los sistemas en los que será aplicable
	/// la regla.
	/// </summary>
	[Serializable]
	public class SupportedSystems : System.Windows.Forms.UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
	{
		/// <summary>
		/// Componenestes del control.
		/// </summary>
		private System.ComponentModel.Container components = null;
        private Velnelix.Mivoza.ProjectModule.Status status;
        private telrevexXpp._SupportedSystemsElement ss;
        private ColumnHeader column = new ColumnHeader();
        private DataList dataList;
        private System.Windows.Forms.ErrorProvider errorOut
            = Resources.ErrorOut;
        private Telrevex.Nls.StringRepository transTexts
            = XmlPackageProjectModule.Resources.TranslatedTexts;
        // MTMs
        private ArrayList mtms = new ArrayList();
        private MtmsDialog dialog;

        #region Events

        /// <summary>
        /// Both backing delegates start with a static no-op, so they can be invoked without
        /// subscribers. The custom add and remove combine into them.
        /// </summary>
        private System.EventHandler contentChangeHandler = 
         new System.EventHandler(SupportedSystems_ContentChange);
        /// <summary>
        /// Evento de cambio de estado
        /// </summary>
        /// <remarks>Evento propio de la interfaz de los métodos de detección</remarks>
        public event System.EventHandler ContentChange
        {
            add
            {
                contentChangeHandler += value;
            }
            remove
            {
                contentChangeHandler -= value;
            }
        }
        private System.EventHandler controlStatusChangeHandler = 
         new System.EventHandler(SupportedSystems_ControlStatusChange);
        /// <summary>
        /// Evento cambio de estado del control.
        /// </summary>
        /// <remarks>Evento propio de la interfaz de los métodos de detección</remarks>
        public event System.EventHandler ControlStatusChange
        {
            add
            {
                controlStatusChangeHandler += value;
            }
            remove
            {
                controlStatusChangeHandler -= value;
            }
        }
        #endregion

        #region Propiedades públicas
        /// <summary>
        /// Obtiene la estatus del control.
        /// </summary>
        /// <remarks>Propiedad propia de la interfaz de los métodos de detección</remarks>
        public Velnelix.Mivoza.ProjectModule.Status ControlStatus
        {
            get { return status; }
        }

        /// <summary>
        /// Regla
        /// </summary>
        /// <remarks>Propiedad propia de la interfaz de los métodos de detección</remarks>
        public telrevexXpp.IRule Rule
        {
            get 
            {
                // Copies the list texts into ss first, so the returned rule matches the GUI. This
                // needs ss to exist: set Rule, or run updateSSGui, beforehand.
                updateSSElement();
                return ss; 
            }
            set 
            {
                // A value of another IRule type becomes null here, and updateSSGui then replaces
                // it with a new empty element.
                ss = value as telrevexXpp._SupportedSystemsElement;
                updateSSGui();
            }
        }

        /// <summary>
        /// Lista de MTMs que se han ido añadiendo a la lista
        /// </summary>
        public string[] MTMs
        {
            get
            {
                // Returns a new array, so changing it does not alter mtms.
                string[] x = (string[])this.mtms.ToArray(typeof(string));
                return x;
            }
        }
        #endregion

        #region Acciones
        /// <summary>
        /// Añade un nuevo elemento a la lista
        /// </summary>
        /// <param name="mtm">Elemento a añadir</param>
        private void addToDialog(string mtm)
        {
            ListViewItem tmpItem = new ListViewItem();
            tmpItem.Text = mtm;
            this.dialog.TlsbMtms.Items.Add(tmpItem);
        }
        /// <summary>
        /// Añade los MTMs que se han añadido en una sesión al registro
        /// </summary>
        private void addToMTMs()
        {
            foreach (string itemCatched in this.dialog.MTMs)
            {
                // Remembers the dialog's MTMs across sessions without duplicates. mtms only grows.
                if (!this.mtms.Contains(itemCatched))
                    this.mtms.Add(itemCatched);
            }
        }
        #endregion

        public void updateSSGui()
        {
            if (ss == null)
                ss = new telrevexXpp._SupportedSystemsElement();

            // The list is cleared first, so assigning Rule again shows only the new systems.
            dataList.ListView.Items.Clear();
            if (ss.System != null)
            {
                string s;
                // Entries are trimmed and blank ones dropped, so " 2373 " becomes "2373". Text and
                // value are the same string.
                foreach (string system in ss.System)
                {
                    s = system.Trim();
                    if (s.Length > 0)
                        dataList.AddValue(s, s);
                }
            }
            // A rule with no systems puts the control into Error right after loading.
            validate();
        }

        public void updateSSElement()
        {
            ss.System = dataList.Texts;
        }

        /// <summary>
        /// Inicializa el control y actualiza su estado.
        /// </summary>
		public SupportedSystems()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
            initialize();
		}

		/// <summary> 
		/// Finaliza el control.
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
            this.dataList = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList();
            this.SuspendLayout();
            // 
            // dataList
            // 
            this.dataList.Align = Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListAlign.Right;
            this.dataList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.dataList.Location = new System.Drawing.Point(0, 0);
            this.dataList.Name = "dataList";
            this.dataList.Size = new System.Drawing.Size(300, 304);
            this.dataList.TabIndex = 0;
            this.dataList.Updatable = false;
            this.dataList.ClickAdd += new System.EventHandler(this.dataList_ClickAdd);
            this.dataList.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataList_ItemRemoved);
            // 
            // SupportedSystems
            // 
            this.Controls.Add(this.dataList);
            this.Name = "SupportedSystems";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.SupportedSystems_Enter);
            this.ResumeLayout(false);

        }
		#endregion

        private void initialize()
        {
            setComponentsTexts();

            // setComponentsTexts must run first, because AddColumnsRange sizes the column from its
            // header text.
            dataList.ListView.AddColumnsRange(new ColumnHeader[] { this.column });
        }

        private void setComponentsTexts()
        {
            this.column.Text = transTexts["SS_LIST_TEXT"];
        }

        private static void SupportedSystems_ControlStatusChange(object sender, System.EventArgs e) { }
        private static void SupportedSystems_ContentChange(object sender, System.EventArgs e) { }

        private void validate()
        {
            Velnelix.Mivoza.ProjectModule.Status newStatus = Velnelix.Mivoza.ProjectModule.Status.Success;

            // An empty list is the only error condition.
            if (dataList.Count == 0)
            {
                dataList.SetError(errorOut, transTexts["SS_LIST_EMPTY_ERROR"]);

                newStatus = Velnelix.Mivoza.ProjectModule.Status.Error;
            }
            else
            {
                dataList.QuitError();
            }

            // ControlStatusChange fires only when the status actually changes, not on every
            // validation.
            if (status != newStatus)
            {
                status = newStatus;
                controlStatusChangeHandler(this, new EventArgs());
            }
        }

        private void dataList_ClickAdd(object sender, System.EventArgs e)
        {
            // Creación del diálogo
            this.dialog = new MtmsDialog();

            // Rastreador de cambios
            bool changed = false;

            // Se añaden los elementos registrados al diálogo
            if (this.MTMs != null)
            {
                if (this.dialog.MTMs != null)
                {
                    bool isDuplicated;
                    // Preloads the remembered MTMs, skipping any text the dialog list already
                    // shows. The match is by Text, by linear scan.
                    foreach (string itemCatched in this.MTMs)
                    {
                        isDuplicated = false;
                        for (int i = 0; i < this.dialog.TlsbMtms.Items.Count; i++)
                        {
                            if (this.dialog.TlsbMtms.Items[i].Text == itemCatched)
                            {
                                isDuplicated = true;
                                break;
                            }
                        }
                        if (!isDuplicated)
                            addToDialog(itemCatched);
                    }
                }
                else
                    foreach (string itemCatched in this.MTMs)
                        addToDialog(itemCatched);
            }

            // Diálogo            
            DialogResult result = dialog.ShowDialog(this);

            ListViewItem tmpItem;
            // OK and Cancel both remember the dialog's MTMs, but only OK adds the selected ones.
            // Any other result remembers nothing.
            if (result == DialogResult.OK)
            {
                // Añadir a los MTMs
                addToMTMs();

                foreach (string mtm in dialog.selectedMTMs)
                {
                    tmpItem = new ListViewItem();
                    tmpItem.Text = mtm;
                    // MTMs already in the list are skipped, so changed is true only when something
                    // new was added. Only then do validation and ContentChange run.
                    if (!dataList.ContainsItem(tmpItem))
                    {
                        // Added through ListView.AddItem so the columns are refitted.
                        dataList.ListView.AddItem(tmpItem);
                        changed = true;
                    }
                }
            }
            if (result == DialogResult.Cancel)
            {
                // Añadir a los MTMs
                addToMTMs();
            }
            if (changed)
            {
                validate();
                this.contentChangeHandler(this, System.EventArgs.Empty);
            }
        }

        private void SupportedSystems_Enter(object sender, System.EventArgs e)
        {
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_SupSys.htm";
        }

        private void dataList_ItemRemoved(
            object sender, Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
        {
            // Every removal revalidates, since it may empty the list, and reports a content
            // change.
            validate();
            this.contentChangeHandler(this, System.EventArgs.Empty);
        }
    }
	#endregion
}

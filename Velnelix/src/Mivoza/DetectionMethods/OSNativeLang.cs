/*
 * Edits a detection rule that matches the operating system's native language, shown as a checklist
 * of translated language names. On construction the list is filled from every NativeLanguage enum
 * member, sorted by translated name, and langTable keeps the way back from that name to the member
 * name. Assigning Rule ticks the items whose names the rule holds, and reading Rule writes the
 * ticked items back into the same rule object. Each tick change and each select or deselect all
 * runs validate, which marks an empty selection as an error and raises ControlStatusChange only
 * when the status flips.
 */
namespace Velnelix.Mivoza.DetectionMethods {
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Velnelix.Mivoza.ProjectModule;
	using Velnelix.Mivoza.Gui.Util;
	using Velnelix.Mivoza.XmlPackageProjectModule;
	using Telrevex.XmlPackageProcessor;
	using System.Runtime.InteropServices;

	/// <summary> 
	/// Editor for the operating system native language detection rule.
	/// </summary>
	[Serializable]
	public class OSNativeLang : UserControl , IDetectionMethodEditor , Velnelix.Mivoza.XmlPackageProjectModule.IXmlPackageProjectControl{
		/// <summary>
		/// Message shown beside the list when no language is ticked; setComponentsTexts loads it
		/// from the translated texts.
		/// </summary>
		string emptyErrorMsg = null;

		[DllImport("kernel32.dll",CharSet= CharSet.Unicode) ]
		public static extern int GetLocaleInfo(int Locale,int LCType,[In,MarshalAs(UnmanagedType.LPWStr)] string lpLCData,int cchData);

		private Panel panel1;
		#region Fields.
		/// <summary>
		/// Last result of validate, read through ControlStatus; it holds the enum's default value
		/// until validate first runs.
		/// </summary>
		private Velnelix.Mivoza.ProjectModule.Status status;

		/// <summary>
		/// Rule being edited; the Rule setter replaces it and updateNLangGui puts an empty element
		/// in its place when it is null.
		/// </summary>
		private _OSNLangElement lang;
		private Panel panel2;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtSelectAll;
        private Velnelix.Gui.CustomControls.VelnelixButton tbtDeselectAll;
		private Velnelix.Mivoza.Gui.CommonControls.MivozaListView TvpbListView;
		private System.Windows.Forms.Panel pnlError;
		private System.Windows.Forms.Label errorLabel;
		/// <summary>
		/// Count of ticks made by updateNLangGui; validate treats any nonzero count as valid and
		/// then sets it back to zero.
		/// </summary>
		private int checkedItemNumber;
		private System.ComponentModel.Container components = null;
		#endregion

		private System.Windows.Forms.ColumnHeader column = new ColumnHeader();
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		private ErrorProvider errorOut = Resources.ErrorOut;
		/// <summary>
		/// Indexes of ticked items, kept by TvpbListView_ItemCheck and updateNLangGui; validate
		/// only asks whether it is empty.
		/// </summary>
		private ArrayList hasCheckedItem = new ArrayList();
		/// <summary>
		/// Maps each translated display name to its NativeLanguage member name, so ticked items can
		/// be written back as enum names.
		/// </summary>
		private Hashtable langTable = new Hashtable();





		public OSNativeLang(){
			// InitializeComponent must come first, since initialize sets texts on and fills the
			// controls it creates.
			InitializeComponent();
			this.initialize();
		}

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing && components != null ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent(){
			this.panel1 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
            this.tbtSelectAll = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tbtDeselectAll = new Velnelix.Gui.CustomControls.VelnelixButton();
			this.TvpbListView = new Velnelix.Mivoza.Gui.CommonControls.MivozaListView();
			this.pnlError = new System.Windows.Forms.Panel();
			this.errorLabel = new System.Windows.Forms.Label();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.pnlError.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.tbtDeselectAll);
			this.panel1.Controls.Add(this.tbtSelectAll);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(300, 35);
			this.panel1.TabIndex = 0;
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.TvpbListView);
			this.panel2.Controls.Add(this.pnlError);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 35);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(300, 265);
			this.panel2.TabIndex = 1;
			// 
			// tbtSelectAll
			// 
			this.tbtSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
			this.tbtSelectAll.Location = new System.Drawing.Point(128, 7);
			this.tbtSelectAll.Name = "tbtSelectAll";
			this.tbtSelectAll.TabIndex = 0;
			this.tbtSelectAll.Text = "TvpbButton1";
			this.tbtSelectAll.Click += new System.EventHandler(this.tbtSelectAll_Click);
			// 
			// tbtDeselectAll
			// 
			this.tbtDeselectAll.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Right));
			this.tbtDeselectAll.Location = new System.Drawing.Point(216, 7);
			this.tbtDeselectAll.Name = "tbtDeselectAll";
			this.tbtDeselectAll.TabIndex = 1;
			this.tbtDeselectAll.Text = "TvpbButton2";
			this.tbtDeselectAll.Click += new System.EventHandler(this.tbtDeselectAll_Click);
			// 
			// TvpbListView
			// 
			this.TvpbListView.CheckBoxes = true;
			this.TvpbListView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.TvpbListView.FullRowSelect = true;
			this.TvpbListView.GridLines = true;
			this.TvpbListView.Location = new System.Drawing.Point(0, 0);
			this.TvpbListView.Name = "TvpbListView";
			this.TvpbListView.Size = new System.Drawing.Size(256, 265);
			this.TvpbListView.TabIndex = 0;
			this.TvpbListView.View = System.Windows.Forms.View.Details;
			this.TvpbListView.SelectedIndexChanged += new System.EventHandler(this.TvpbListView_SelectedIndexChanged);
			this.TvpbListView.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.TvpbListView_ItemCheck);
			// 
			// pnlError
			// 
			this.pnlError.Controls.Add(this.errorLabel);
			this.pnlError.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlError.Location = new System.Drawing.Point(256, 0);
			this.pnlError.Name = "pnlError";
			this.pnlError.Size = new System.Drawing.Size(44, 265);
			this.pnlError.TabIndex = 1;
			// 
			// errorLabel
			// 
			this.errorLabel.AutoSize = true;
			this.errorLabel.Dock = System.Windows.Forms.DockStyle.Left;
			this.errorLabel.Location = new System.Drawing.Point(0, 0);
			this.errorLabel.Name = "errorLabel";
			this.errorLabel.Size = new System.Drawing.Size(0, 16);
			this.errorLabel.TabIndex = 0;
			// 
			// NativeLanguage
			// 
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.panel1);
			this.Name = "NativeLanguage";
			this.Size = new System.Drawing.Size(300, 300);
			this.Enter += new System.EventHandler(this.OS_Enter);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.pnlError.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		#region Methods Associated with IXmlPackageProjectControl Members
		/// <summary>
		/// Both events start with a no-op handler, so raising them never meets a null delegate even
		/// when nobody subscribes.
		/// </summary>
		public event System.EventHandler ContentChange = new System.EventHandler(os_EventHandler);
		public event System.EventHandler ControlStatusChange = new System.EventHandler(os_EventHandler);

		public Velnelix.Mivoza.ProjectModule.Status ControlStatus {
			get { return status; }
		}
		#endregion
		#region IDetectionMethodEditor Members
		public IRule Rule {
			get {
				// Copies the current ticks into lang first, so the returned rule matches what the
				// list shows.
				updateNLangElement();
				return lang; 
			}
			set {
				// A value that is not a _OSNLangElement becomes null here, and updateNLangGui then
				// replaces it with an empty element.
				this.lang = value as _OSNLangElement;
				this.updateNLangGui();
			}
		}
		#endregion
		private void initialize() {
			this.setComponentsTexts();
			TvpbListView.AddColumnsRange(new ColumnHeader[]{this.column});
			this.fillListView();
			this.enableButtons();
			this.adjustComponents();
		}

		private void fillListView() {
			foreach (string cultureName in this.getAllCultureName()) {
				ListViewItem item = new ListViewItem(cultureName);
				this.TvpbListView.Items.Add(item);
			}
		}
		private string[] getAllCultureName(){

			ArrayList retValue = new ArrayList();
			Type langType = typeof(NativeLanguage);
			string[] Names  = Enum.GetNames(langType);
			for(int i=0 ; i<Names.Length ; i++){
				// A member's numeric value is found by formatting it with "d" and parsing the
				// decimal text: a member with value 5 gives "5" and then 5, which
				// getEnglishFullName uses to find the translated name.
				string id = Enum.Format(langType,Enum.Parse(langType,Names[i]),"d");
				int Lid = int.Parse(id);
				string cultureName = this.getEnglishFullName(Lid);
				// Hashtable.Add throws on a repeated key, so two members with the same translated
				// name would stop construction.
				this.langTable.Add(cultureName , Names[i]);
				retValue.Add(cultureName);
			}

			string[] list = (string[])retValue.ToArray(typeof(string));
			// The default string comparer orders items alphabetically by translated name, not by
			// enum value.
			Array.Sort(list);
			
			return list;			
		}

		private string getEnglishFullName(int id) {
			// Builds a table of every member's translated text, looked up under "N" plus the
			// member name, then returns the entry for id; id must be a NativeLanguage value.
			Hashtable OIDHashtable = new Hashtable();
			foreach (int prodID in Enum.GetValues(typeof(NativeLanguage))) {
				string Name = "N" + Enum.GetName(typeof(NativeLanguage), prodID);
				string str = transTexts[Name];
                OIDHashtable.Add(prodID, str);
			}
			return OIDHashtable[id].ToString();		
		}

		private void setComponentsTexts() {
			this.column.Text = transTexts["OSNLANG_LIST_TEXT"];
			this.tbtSelectAll.Text = transTexts["SELECT_ALL_TEXT"];
			this.tbtDeselectAll.Text = transTexts["DESELECT_ALL_TEXT"];
			this.emptyErrorMsg = transTexts["OSNLANG_LIST_EMPTY_ERROR"];
		}

		private void adjustComponents() {
			//shift the tbtSelectAll to the left
            System.Drawing.Size newSize = ResourcesManager.GetLineSize(this.tbtDeselectAll.Text, tbtDeselectAll.Font);
            this.tbtSelectAll.Location = new Point(this.tbtSelectAll.Left - 60, this.tbtSelectAll.Location.Y);
			
			//adjust the size of the tbtDeselectAll
			int w;
			// w is the gap between the two buttons, kept when the select button is widened below.
			w = this.tbtDeselectAll.Left - ResourcesManager.GetRightPosition(this.tbtSelectAll);
			// The deselect button grows leftward so its right edge stays put: text needing 100 on
			// a button 80 wide gives x1 = 20, so Left moves 20 left and Width becomes 100.
			if(newSize.Width > this.tbtDeselectAll.Width){
				int x1 = newSize.Width - this.tbtDeselectAll.Width;
				this.tbtDeselectAll.Location = new Point(this.tbtDeselectAll.Left - x1,
					this.tbtDeselectAll.Top);
				this.tbtDeselectAll.Width = newSize.Width;
			}
			
			//adjust the size of the tbtSelectAll in this case
			newSize = ResourcesManager.GetLineSize(this.tbtSelectAll.Text, tbtSelectAll.Font);
			if(newSize.Width > this.tbtSelectAll.Width){
				// Places the select button so its right edge sits w before the deselect button's
				// left edge.
				this.tbtSelectAll.Location = new Point(this.tbtDeselectAll.Left
					- newSize.Width - w,
					this.tbtSelectAll.Top);
				this.tbtSelectAll.Width = newSize.Width;
			}
			// This last shift moves only the deselect button, which narrows the gap to the select
			// button by 20.
			this.tbtDeselectAll.Location = new Point(this.tbtDeselectAll.Location.X - 20, this.tbtDeselectAll.Location.Y);
		}

		#region Methods to manage the corrensponding XmlPackage elements 
		#region Methods to manage the OSNativeLanguage element
		private void updateNLangGui() {
			if (this.lang == null) {
				this.lang = new _OSNLangElement();
			}
			// Unticking every item first leaves only the rule's languages ticked.
			for (int k = 0; k < TvpbListView.Items.Count; k++) {
				if (this.TvpbListView.Items[k].Checked) {
					this.TvpbListView.Items[k].Checked = false;
				}
			}
			this.hasCheckedItem.Clear();
			this.checkedItemNumber = 0;
			if (lang.Langs != null) {
				for (int i = 0; i < lang.Langs.Length; i++) {
					int val = 0;
					try {
						// Language names match enum members ignoring case; an unknown name leaves
						// val at 0.
						val = (int)Enum.Parse(typeof(Telrevex.XmlPackageProcessor.NativeLanguage), lang.Langs[i], true);
					} catch (Exception) {
						val = 0;
					}
					for (int j = 0; j < TvpbListView.Items.Count; j++) {
						// Items are matched by translated text, since the list holds display
						// names, not enum values.
						if (this.TvpbListView.Items[j].Text == this.getEnglishFullName(val)) {
							// Setting Checked may also raise ItemCheck, which adds the index to
							// hasCheckedItem; it is added here only if still missing. So checkedItemNumber and hasCheckedItem both record
							// the same ticks.
							this.TvpbListView.Items[j].Checked = true;
							if (!this.hasCheckedItem.Contains(j)) {
								this.hasCheckedItem.Add(j);
							}
							this.checkedItemNumber++;
						}
					}
				}
			}
			this.validate();
		}

		private void updateNLangElement() {

			ArrayList items = new ArrayList();
			for (int i = 0; i < TvpbListView.Items.Count; i++) {
				if (TvpbListView.Items[i].Checked) {
					string cultureName = TvpbListView.Items[i].Text;
					items.Add((string)this.langTable[cultureName]);
				}
			}
			// Ticked items are stored in list order, that is by translated name, as member names
			// taken from langTable.
			lang.Langs = (string[])items.ToArray(typeof(string));
		}
		#endregion
		#endregion

		private void enableButtons() {
			this.tbtSelectAll.Enabled = true;
			this.tbtDeselectAll.Enabled = true;
		}
		private void validate() {
			bool isValid = false;
			Status newStatus = Status.Success;
			if (this.hasCheckedItem.Count > 0 || this.checkedItemNumber > 0) {//checked item exist.
				isValid = true;
				checkedItemNumber = 0;
			}
			if (!isValid) {
				this.errorOut.SetError(this.errorLabel, emptyErrorMsg);					
				// Sizing the error panel to the error icon shows just the icon beside the list.
				this.pnlError.Width = this.errorOut.Icon.Width;
				this.pnlError.Visible = true;
				newStatus = Status.Error;
			} else {
				this.errorOut.SetError(this.errorLabel, string.Empty);
				this.pnlError.Visible = false;
			}

			if (this.status != newStatus) {
				this.status = newStatus;
				// Notify Status change
				this.ControlStatusChange(this, EventArgs.Empty);
			}
		}

		private static void os_EventHandler(object sender, System.EventArgs e) {
		}

		private void OS_Enter(object sender, System.EventArgs e) {
			// Entering the editor points the main window's help at this rule's topic.
			XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_OSNLang.htm";

		}

		private void tbtSelectAll_Click(object sender, System.EventArgs e) {
			for (int index = 0; index < this.TvpbListView.Items.Count; index++) {
				TvpbListView.Items[index].Checked = true;
			}
			this.validate();
		}

		private void TvpbListView_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e) {
			String chk = e.NewValue.ToString();
			// NewValue is compared by its name, ignoring case; an Indeterminate value neither
			// changes the index set nor raises ContentChange, but validate still runs.
			if(chk.ToUpper() == "checked".ToUpper()){			
				ContentChange(this , System.EventArgs.Empty);
				this.hasCheckedItem.Add(e.Index);
			}else if(chk.ToUpper() == "unchecked".ToUpper()){				
				ContentChange(this , System.EventArgs.Empty);
				this.hasCheckedItem.Remove(e.Index);
			}
			
			this.validate();
		}

		private void tbtDeselectAll_Click(object sender, System.EventArgs e) {
			for (int index = 0; index < TvpbListView.Items.Count; index++) {
				TvpbListView.Items[index].Checked = false;
			}
			this.validate();
		}


		private void TvpbListView_SelectedIndexChanged(object sender, System.EventArgs e) {
			this.enableButtons();
		}
	}
}

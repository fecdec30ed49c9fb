/*
 * Shows a message screen when a package search finds nothing, with a link that opens the
 * query-results dialog. The constructor stores the message, builds the designer controls, then
 * applies localized text and sizing, and finally decides whether the link is shown from the
 * controller's current and previous screens and the number of request results.
 */
#region using directives

using System.Windows.Forms;
using static Velnelix.Gui.GuiModel;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

#endregion


namespace Velnelix.Gui.Screens
{
    /// <summary>
    /// Summary description for NoPackagesFoundForCriteria.
    /// </summary>
    public class NoPackagesFoundForCriteria : UserControl , IScreen
    {
        private VelnelixLabel tlbDescription;
        private string message;
        private System.Windows.Forms.LinkLabel llb_queryresult;
        private System.ComponentModel.Container components = null;

        #region -Construction-
        /// <summary>
        /// Creates a new instance of NoPackagesFoundForCriteria class
        /// </summary>
        public NoPackagesFoundForCriteria( string m )
        {
            // Stored before InitializeComponent and postInitialize because postInitialize copies
            // it into the description label.
            message = m ;
            InitializeComponent();

            // Must follow InitializeComponent: it replaces the designer's font, link text, label
            // size and link position.
            postInitialize();

            // The link is hidden in three cases: the current screen is RestoreHidden, there are no
            // request results, or this screen follows a RestoreHidden screen. In every other case
            // it is shown.
            if(    ( GuiController.Instance.CurrentScreen == GuiScreen.RestoreHidden ) 
                || ( RequestResponseResult.Count == 0 ) 
                || (    GuiController.Instance.CurrentScreen      == GuiScreen.NoPackagesFoundForCriteria 
                     && GuiController.Instance.PreviousScreenType == GuiScreen.RestoreHidden ) )
                llb_queryresult.Visible = false;
            else
                llb_queryresult.Visible = true ;
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.llb_queryresult = new System.Windows.Forms.LinkLabel();
            this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.SuspendLayout();
            // 
            // llb_queryresult
            // 
            this.llb_queryresult.AutoSize = true;
            this.llb_queryresult.Location = new System.Drawing.Point(30, 52);
            this.llb_queryresult.Name = "llb_queryresult";
            this.llb_queryresult.Size = new System.Drawing.Size(107, 12);
            this.llb_queryresult.TabIndex = 1;
            this.llb_queryresult.TabStop = true;
            this.llb_queryresult.Text = "See query results";
            this.llb_queryresult.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.llb_queryresult_LinkClicked);
            // 
            // tlbDescription
            // 
            this.tlbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
                | System.Windows.Forms.AnchorStyles.Right)));
            this.tlbDescription.Font = new System.Drawing.Font("Segoe UI", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((byte)(134)));
            this.tlbDescription.Location = new System.Drawing.Point(8, 8);
            this.tlbDescription.Name = "tlbDescription";
            this.tlbDescription.Size = new System.Drawing.Size(336, 56);
            this.tlbDescription.TabIndex = 0;
            // 
            // NoPackagesFoundForCriteria
            // 
            this.Controls.Add(this.llb_queryresult);
            this.Controls.Add(this.tlbDescription);
            this.Name = "NoPackagesFoundForCriteria";
            this.Size = new System.Drawing.Size(350, 400);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region IScreen Members

        public GuiScreen Screen
        {
            get{ return GuiScreen.NoPackagesFoundForCriteria; }
        }

        public UserControl Control
        {
            get { return this; }
        }

        public string Description
        {
            get { return ResourcesManager.TranslatedStrings.GetString( "NP_GET_NEW_PACKAGES_TEXT" ); }
        }

        #endregion

        /// <summary>
        /// The link's Y is derived from the label, not its resized height. With the label at (8,
        /// 8), the link lands at (8, 68).
        /// </summary>
        private void postInitialize()
        {
            llb_queryresult.Font = ResourcesManager.PlainFont;
            llb_queryresult.Text = ResourcesManager.GetString( "SNP_QUERYRESULT_LABEL_TEXT" );
            this.tlbDescription.Text = message;
            this.tlbDescription.Size = Tools.GetOptimumSize( tlbDescription );
            this.llb_queryresult.Location = new System.Drawing.Point(this.tlbDescription.Location.X, this.tlbDescription.Location.Y + 60);
        }

        private void llb_queryresult_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // Opens the query results modally with no owner window, so this handler returns only
            // after the dialog closes.
            Dialog.QuestResponseQueryResult dialog = new Dialog.QuestResponseQueryResult();
            dialog.ShowDialog();
        }
    }
}

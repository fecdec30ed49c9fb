/*
 * Implements a dialog for editing email account settings: address, SMTP server, account name and
 * password. The constructor stores the four values in properties and builds the controls. It then
 * calls postInitialize, which fills in translated captions and the stored values and calls
 * adjustComponents to place rows by measured text size. adjustComponents runs again on every
 * resize. On OK, ValidateFields checks the address and server text with regular expressions. If
 * both pass, the properties take the text box values, ResultCode becomes "OK" and the form closes;
 * otherwise an error dialog appears and the form stays open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Velnelix.Gui;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Velnelix.Util;
using Telrevex.Log;
using static Velnelix.Gui.Util.ResourcesManager;
using System.Text.RegularExpressions;



namespace Velnelix.Gui.Dialog
{
    public class EmailProperties : VelnelixDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>            
        private VelnelixLabel tlbDescription;
        private VelnelixLabel tlbAction;
        private VelnelixLabel tlbEmail;
        private VelnelixTextBox ttbEmail;
        private VelnelixLabel tlbServer;
        private VelnelixTextBox ttbServer;
        private VelnelixLabel tlbLogOn;
        private VelnelixLabel tlbAccount;
        private VelnelixTextBox ttbAccount;
        private VelnelixLabel tlbPassword;        
        private VelnelixTextBox ttbPassword;
        private VelnelixButton tbOK;
        private VelnelixButton tbCancel;        
        private Container components = null;        
        /// <summary>
        /// Used only for Information messages when the dialog initializes and when either button
        /// closes it.
        /// </summary>
        private ILogger log = LogManager.Logger;
        private Velnelix.SettingsManager.SettingsManager sm = Velnelix.SettingsManager.SettingsManager.Instance;
        /// <summary>
        /// These backing fields start empty, but the constructor overwrites them with its
        /// arguments. After that they change only through the property setters or a validated OK
        /// press.
        /// </summary>
        private string emailAddress = "";
        private string smtpServer = "";
        private string user = "";
        private string password = "";
        /// <summary>
        /// Defaults to "CANCEL", so closing the dialog any way other than a validated OK reports a
        /// cancel.
        /// </summary>
        private string resultCode = "CANCEL";

        /// <summary>
        /// The four arguments prefill the text boxes as given, with no checks. Validation runs only
        /// when OK is pressed.
        /// </summary>
        public EmailProperties(string accountEmail, string accountServer, string accountUser, string accountPassword)
        {
            // The values are stored before InitializeComponent, and postInitialize then copies
            // them into the text boxes after the controls exist.
            this.Email = accountEmail;
            this.SmtpServer = accountServer;
            this.User = accountUser;
            this.Password = accountPassword;
            InitializeComponent();
            this.postInitialize();
        }

        /// <summary>
        /// Releases the components container when disposing is true, then lets the base dialog
        /// dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbAction = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbEmail = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbEmail = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tlbServer = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbServer = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tlbLogOn = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlbAccount = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbAccount = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tlbPassword = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbPassword = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tbOK = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tbCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(352, 39);
            this.masthead.Dock = System.Windows.Forms.DockStyle.Top;
            this.masthead.Title = TranslatedStrings.GetString("DIALOG_EMAIL_PROPERTIES");
            // 
            // tlbDescription
            // 
            this.tlbDescription.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tlbDescription.Location = new System.Drawing.Point(10, 40);
            this.tlbDescription.Name = "tlbDescription";
            this.tlbDescription.Size = new System.Drawing.Size(480, 40);
            this.tlbDescription.TabIndex = 2;
            this.tlbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlbAction
            // 
            this.tlbAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tlbAction.Location = new System.Drawing.Point(10, 88);
            this.tlbAction.Name = "tlbAction";
            this.tlbAction.Size = new System.Drawing.Size(480, 30);
            this.tlbAction.TabIndex = 2;
            this.tlbAction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlbEmail                        
            // 
            this.tlbEmail.Location = new System.Drawing.Point(32, 136);
            this.tlbEmail.Name = "tlbEmail";
            this.tlbEmail.Size = new System.Drawing.Size(104, 23);
            this.tlbEmail.TabIndex = 3;
            // 
            // ttbEmail
            // 
            this.ttbEmail.Location = new System.Drawing.Point(144, 136);
            this.ttbEmail.Name = "ttbEmail";
            this.ttbEmail.Size = new System.Drawing.Size(176, 21);
            this.ttbEmail.TabIndex = 4;
            this.ttbEmail.Text = "";
            // 
            // tlbServer
            // 
            this.tlbServer.Location = new System.Drawing.Point(32, 168);
            this.tlbServer.Name = "tlbServer";
            this.tlbServer.Size = new System.Drawing.Size(104, 23);
            this.tlbServer.TabIndex = 3;
            // 
            // ttbServer
            // 
            this.ttbServer.Location = new System.Drawing.Point(144, 168);
            this.ttbServer.Name = "ttbServer";
            this.ttbServer.Size = new System.Drawing.Size(176, 21);
            this.ttbServer.TabIndex = 4;
            this.ttbServer.Text = "";            
            // 
            // tlbLogOn
            // 
            this.tlbLogOn.Location = new System.Drawing.Point(32, 200);
            this.tlbLogOn.Name = "tlbLogOn";
            this.tlbLogOn.Size = new System.Drawing.Size(112, 23);
            this.tlbLogOn.TabIndex = 3;
            // 
            // tlbAccount
            // 
            this.tlbAccount.Location = new System.Drawing.Point(50, 232);
            this.tlbAccount.Name = "tlbAccount";
            this.tlbAccount.Size = new System.Drawing.Size(88, 23);
            this.tlbAccount.TabIndex = 8;
            // 
            // ttbAccount
            // 
            this.ttbAccount.Location = new System.Drawing.Point(176, 232);
            this.ttbAccount.Name = "ttbAccount";
            this.ttbAccount.Size = new System.Drawing.Size(174, 21);
            this.ttbAccount.TabIndex = 9;
            this.ttbAccount.Text = "";
            // 
            // tlbPassword
            // 
            this.tlbPassword.Location = new System.Drawing.Point(50, 264);
            this.tlbPassword.Name = "tlbPassword";
            this.tlbPassword.Size = new System.Drawing.Size(88, 23);
            this.tlbPassword.TabIndex = 10;
            // 
            // ttbPassword
            // 
            this.ttbPassword.Location = new System.Drawing.Point(176, 264);
            this.ttbPassword.Name = "ttbPassword";
            this.ttbPassword.PasswordChar = '*';
            this.ttbPassword.Size = new System.Drawing.Size(174, 21);
            this.ttbPassword.TabIndex = 11;
            this.ttbPassword.Text = "";

            // 
            // tbOK
            // 
            this.tbOK.Location = new System.Drawing.Point(96, 304);
            this.tbOK.Name = "tbOK";
            this.tbOK.Size = new System.Drawing.Size(71, 23);
            this.tbOK.TabIndex = 2;
            this.tbOK.Text = "OK";
            this.tbOK.Click += new System.EventHandler(this.tbOK_Click);
            // 
            // tbCancel
            // 
            this.tbCancel.Location = new System.Drawing.Point(184, 304);
            this.tbCancel.Name = "tbCancel";
            this.tbCancel.Size = new System.Drawing.Size(71, 23);
            this.tbCancel.TabIndex = 2;
            this.tbCancel.Text = "Cancel";
            this.tbCancel.Click += new System.EventHandler(this.tbCancel_Click);
            // 
            // EmailProperties
            // 
            this.ClientSize = new System.Drawing.Size(500, 375);
            this.Controls.Add(this.tbCancel);            
            this.Controls.Add(this.tbOK);                     
            this.Controls.Add(this.ttbPassword);
            this.Controls.Add(this.tlbPassword);
            this.Controls.Add(this.ttbAccount);
            this.Controls.Add(this.tlbAccount);
            this.Controls.Add(this.tlbLogOn);            
            this.Controls.Add(this.ttbEmail);
            this.Controls.Add(this.tlbEmail);
            this.Controls.Add(this.tlbAction);
            this.Controls.Add(this.tlbDescription);
            this.Controls.Add(this.ttbServer);
            this.Controls.Add(this.tlbServer);            
            this.Name = "EmailProperties";
            this.Controls.SetChildIndex(this.tlbServer, 0);
            this.Controls.SetChildIndex(this.ttbServer, 0);
            this.Controls.SetChildIndex(this.tlbDescription, 0);
            this.Controls.SetChildIndex(this.tlbAction, 0);
            this.Controls.SetChildIndex(this.tlbEmail, 0);
            this.Controls.SetChildIndex(this.ttbEmail, 0);
            this.Controls.SetChildIndex(this.tlbLogOn, 0);
            this.Controls.SetChildIndex(this.tlbAccount, 0);
            this.Controls.SetChildIndex(this.ttbAccount, 0);
            this.Controls.SetChildIndex(this.tlbPassword, 0);
            this.Controls.SetChildIndex(this.ttbPassword, 0);            
            this.Controls.SetChildIndex(this.tbOK, 0);
            this.Controls.SetChildIndex(this.tbCancel, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.SizeChanged += new System.EventHandler(this.EmailProperties_SizeChanged);
            this.CenterToScreen();               
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties
        public string Email
        {
            get { return this.emailAddress; }
            set { this.emailAddress = value; }
        }

        public string SmtpServer
        {
            get { return this.smtpServer; }
            set { this.smtpServer = value; }
        }

        public string User
        {
            get { return this.user; }
            set { this.user = value; }
        }

        public string Password
        {
            get { return this.password; }
            set { this.password = value; }
        }

        /// <summary>
        /// tbOK_Click sets "OK" and tbCancel_Click sets "CANCEL". Callers should read this after
        /// the form closes to tell whether the four properties were updated.
        /// </summary>
        public string ResultCode
        {
            get { return this.resultCode; }
            set { this.resultCode = value; }
        }
        #endregion

        /// <summary>
        /// Runs once, from the constructor, after InitializeComponent has created every control.
        /// Without it the labels would keep no text and the text boxes would stay empty.
        /// </summary>
        private void postInitialize()
        {            
            this.log.Information("Postinitializing Email Properties");
            this.tlbDescription.Text = TranslatedStrings.GetString("EP_DESC");
            this.tlbAction.Text = TranslatedStrings.GetString("EP_ACTION");
            this.tlbEmail.Text = TranslatedStrings.GetString("EP_ADDRESS");               
            // The text boxes are filled from the properties rather than the fields, so they show
            // exactly what the constructor stored.
            this.ttbEmail.Text = this.Email;                        
            this.tlbServer.Text = TranslatedStrings.GetString("EP_SMTP_SERVER");
            this.ttbServer.Text = this.SmtpServer;                        
            this.tlbLogOn.Text = TranslatedStrings.GetString("EP_LOG_ON");
            this.tlbAccount.Text = TranslatedStrings.GetString("EP_ACCOUNT");
            this.ttbAccount.Text = this.User;
            this.tlbPassword.Text = TranslatedStrings.GetString("EP_PASSWORD");          
            this.ttbPassword.Text = this.Password;
            this.tbOK.Text = TranslatedStrings.GetString("OK_TEXT");
            this.tbCancel.Text = TranslatedStrings.GetString("CANCEL_TEXT");
            // The layout has to run after all the translated texts are assigned, because the sizes
            // depend on them.
            this.adjustComponents();
        }        

        /// <summary>
        /// Stacks the rows vertically, starting from the description label's designer Y of 40. Each
        /// label keeps its designer X and only its Y is recomputed. Text boxes are then set in a
        /// column just right of their widest label, and the two buttons are sized to the wider
        /// caption. Because it reads the current texts and form width, it can be rerun at any time.
        /// </summary>
        private void adjustComponents()
        {
            int leftMargin = 8;
            // midMargin is the horizontal gap between a label's right edge and its text box, and
            // also half the gap between the two buttons.
            int midMargin = 6;
            // topMargin holds an X coordinate, the right edge of the wider label in a group, not a
            // vertical margin.
            int topMargin = 0;            
            int nextY = 0;
            int totalHeight = 0;

            int loc1;
            int loc2;
            int loc3;
            int loc4;            
            int max;            

            // Label sizes are measured from the translated text, which is why postInitialize must
            // set the texts before this runs.
            this.tlbDescription.Size = Tools.GetOptimumSize(this.tlbDescription);                        
            // Each row is placed below the previous one: its Y plus its measured height plus an
            // 8-pixel gap; leftMargin serves as that vertical gap here.
            nextY = this.tlbDescription.Size.Height + leftMargin + this.tlbDescription.Location.Y;
            // For example, a description 32 high at Y 40 gives nextY = 32 + 8 + 40 = 80, so the
            // action label is placed at Y 80.
            totalHeight = this.tlbDescription.Location.Y + this.tlbDescription.Size.Height;

            this.tlbAction.Size = Tools.GetOptimumSize(this.tlbAction);
            // Only Y moves here. X stays at the designer value of 10, and the same holds for every
            // label below.
            this.tlbAction.Location = new Point(this.tlbAction.Location.X, nextY);
            nextY = this.tlbAction.Size.Height + leftMargin + this.tlbAction.Location.Y;
            totalHeight = totalHeight + this.tlbAction.Size.Height;

            this.tlbEmail.Size = Tools.GetLineSize(this.tlbEmail.Text, this.tlbEmail.Font);
            this.tlbEmail.Location = new Point(this.tlbEmail.Location.X, nextY);
            nextY = this.tlbEmail.Size.Height + leftMargin + this.tlbEmail.Location.Y;
            totalHeight = totalHeight + this.tlbEmail.Size.Height;            

            this.tlbServer.Size = Tools.GetLineSize(this.tlbServer.Text, this.tlbServer.Font);
            this.tlbServer.Location = new Point(this.tlbServer.Location.X, nextY);
                        
            //Align address combos.
            loc1 = this.tlbEmail.Location.X + this.tlbEmail.Size.Width;
            // Example: the email label at X 32 and 70 wide ends at 102, and the server label at X
            // 32 and 90 wide ends at 122. topMargin becomes 122, so both text boxes start at X
            // 128.
            loc2 = this.tlbServer.Location.X + this.tlbServer.Size.Width;
            // Text boxes start just past the wider of the two labels, so they line up in one
            // column whatever the translated label lengths are.
            topMargin = loc1;
            if (loc2 > loc1)
            {
                topMargin = loc2;
            }

            this.ttbEmail.Location = new Point(topMargin + midMargin, this.tlbEmail.Location.Y);
            this.ttbServer.Location = new Point(topMargin + midMargin, this.tlbServer.Location.Y);                        

            // nextY is advanced only after the text boxes are aligned, because the server row's
            // own Y was needed for ttbServer first.
            nextY = this.tlbServer.Size.Height + leftMargin + this.tlbServer.Location.Y;
            totalHeight = totalHeight + this.tlbServer.Size.Height;            

            this.tlbLogOn.Size = Tools.GetLineSize(this.tlbLogOn.Text, this.tlbLogOn.Font);
            this.tlbLogOn.Location = new Point(this.tlbLogOn.Location.X, nextY);
            nextY = this.tlbLogOn.Size.Height + leftMargin + this.tlbLogOn.Location.Y;

            totalHeight = totalHeight + this.tlbLogOn.Size.Height;

            this.tlbAccount.Size = Tools.GetLineSize(this.tlbAccount.Text, this.tlbAccount.Font);
            this.tlbAccount.Location = new Point(this.tlbAccount.Location.X, nextY);
            nextY = this.tlbAccount.Size.Height + leftMargin + this.tlbAccount.Location.Y;

            this.tlbPassword.Size = Tools.GetLineSize(this.tlbPassword.Text, this.tlbPassword.Font);
            this.tlbPassword.Location = new Point(this.tlbPassword.Location.X, nextY);

            //Align account,password combos.
            loc3 = this.tlbAccount.Location.X + this.tlbAccount.Size.Width;
            // The account and password labels sit at X 50. With widths 80 and 95 they end at 130
            // and 145, so both boxes start at X 151.
            loc4 = this.tlbPassword.Location.X + this.tlbPassword.Size.Width;
            // The same column alignment is done separately for the account and password rows,
            // which are indented further than the address rows.
            topMargin = loc3;
            if (loc4 > loc3)
            {
                topMargin = loc4;
            }

            this.ttbAccount.Location = new Point(topMargin + midMargin, this.tlbAccount.Location.Y);
            totalHeight = totalHeight + this.tlbAccount.Size.Height;
            this.ttbPassword.Location = new Point(topMargin + midMargin, this.tlbPassword.Location.Y);            

            nextY = this.tlbPassword.Size.Height + leftMargin + this.tlbPassword.Location.Y;
            totalHeight = totalHeight + this.tlbPassword.Size.Height;       
            // The caption size is measured for the OK text first and replaced only if Cancel's
            // text is wider.
            Size ok = Tools.GetLineSize(this.tbOK.Text, this.tbOK.Font);            
            // Both buttons get the wider of the two translated captions so they stay the same size
            // in any language.
            if (ok.Width < Tools.GetLineSize(this.tbCancel.Text, this.tbCancel.Font).Width)
            {
                ok = Tools.GetLineSize(this.tbCancel.Text, this.tbCancel.Font);
            }            
            this.tbOK.Size = ok;
            this.tbCancel.Size = ok;
            // Centres the button pair on the form: OK ends midMargin left of the centre and Cancel
            // starts midMargin right of it; with a width of 500 and buttons 60 wide, OK sits at
            // 184 and Cancel at 256.
            max = this.Size.Width / 2 - ok.Width - midMargin;    
            // Both buttons share the Y just below the password row, so they always follow the last
            // field however tall the rows grow.
            this.tbOK.Location = new Point(max, nextY);       
            max = this.Size.Width / 2 + midMargin;
            this.tbCancel.Location = new Point(max, nextY);
            totalHeight = totalHeight + ok.Height + leftMargin * 12;
            

            // Lets the form scroll when the stacked rows run past the visible area.
            this.AutoScroll = true;
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Both fields are always validated; the dialog is accepted only when the address and the
        /// server both pass, and the account and password are never checked.
        /// </summary>
        private bool ValidateFields()
        {
            bool emailResult = this.ValidateEmail(this.ttbEmail.Text);
            bool smtpResult = this.ValidateSMTP(this.ttbServer.Text);

            // A false address result returns false without looking at the server result, which is
            // already computed.
            if (emailResult)
            {
                return smtpResult;
            }
            else
            {
                return false;
            }
        }

        private bool ValidateEmail(string input)
        {
            string pattern = @"^\s*[A-Z0-9._%-]+@(?:[A-Z0-9-]+\.)+[A-Z]{2,}\s*$";
            Regex rx = new Regex(pattern, RegexOptions.IgnoreCase);
            return rx.Match(input).Success;          
        }

        private bool ValidateSMTP(string input)
        {
            // Requires at least two dotted labels before a final character, so "mail.example.com"
            // passes but a bare "localhost" or "example.com" needs two dots and is rejected.
            string pattern = @"([A-Z0-9-]+\.){2,}[A-Z0-9]";
            string pattern2 = @"^([0-9](\.|[0-9]))+\b";
            string pattern3 = @"([0-9]{1,3}\.){3}[0-9]{1,3}$";
            Regex rx = new Regex(pattern2, RegexOptions.IgnoreCase);
            if (rx.Match(input).Success)
            {
                rx = new Regex(pattern3, RegexOptions.IgnoreCase);
                return rx.Match(input).Success;
            }
            else
            {
                // Any input not taken as a numeric address falls back to the host name pattern.
                // That pattern has no anchors, so a match anywhere in the text is enough.
                rx = new Regex(pattern, RegexOptions.IgnoreCase);
                Match match = rx.Match(input);
                return match.Success;
            }                        
        }

        /// <summary>
        /// The properties are updated from the text boxes only after validation passes; on failure
        /// the dialog stays open and keeps the values it was constructed with.
        /// </summary>
        private void tbOK_Click(object sender, System.EventArgs e)
        {
            if (this.ValidateFields())
            {
                // The text is stored as typed. Surrounding spaces accepted by ValidateEmail are
                // kept in Email.
                this.Email = this.ttbEmail.Text;
                this.SmtpServer = this.ttbServer.Text;
                this.User = this.ttbAccount.Text;
                this.Password = this.ttbPassword.Text;


                this.log.Information("Ok button press -> Closing Email Properties Dialog");
                // ResultCode is set before Close so it already reads "OK" when the caller regains
                // control after the form shuts.
                this.ResultCode = "OK";

                this.Close();

            }
            else
            {
                // The message is fetched from the translated strings, and the error dialog does
                // not close this form, so the user can correct the fields.
                string dialogMessage = TranslatedStrings.GetString("UTC_WRONG_EMAIL_PROPERTIES_PARAMETERS");
                GuiController.Instance.ShowDialogUnableToContinue(dialogMessage, UnableToContinueType.ERROR);               
            }
        }

        /// <summary>
        /// Closes the form without reading any text box.
        /// </summary>
        private void tbCancel_Click(object sender, EventArgs e)
        {
            this.log.Information("Cancel button press -> Closing Email Properties Dialog");
            // Cancel leaves Email, SmtpServer, User and Password exactly as they were passed to
            // the constructor, so callers can read them unchanged.
            this.ResultCode = "CANCEL";            
            this.Close();
        }

        /// <summary>
        /// Every resize redoes the whole layout so the buttons stay centred on the new width.
        /// </summary>
        private void EmailProperties_SizeChanged(object sender, EventArgs e)
        {
            this.adjustComponents();            
        }

    }
}

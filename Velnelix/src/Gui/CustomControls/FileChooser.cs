using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Telrevex.Nls;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;

namespace Velnelix.Gui.CustomControls
{
    /// <summary>
    /// A control that enables user to browse to and select a file or folder
    /// via shared text box.    
    /// </summary>
    public class FileChooser : UserControl
    {
        #region Private variables

        /// <summary>
        /// Looked up once per instance; changing the language later does not re-translate the
        /// button.
        /// </summary>
        private StringRepository transTexts = ResourcesManager.TranslatedStrings;

        private OpenFileDialog openFileDialog;

        private VelnelixButton tbtBrowse;
        private VelnelixTextBox ttbFilePath;

        private System.ComponentModel.Container components;

        /// <summary>
        /// Event raised when file path has changed.
        /// </summary>
        private event EventHandler pathChanged = new EventHandler(fileChooser_PathChanged);

        /// <summary>
        /// Event raised when a key has been pressed down.
        /// </summary>
        private event KeyEventHandler keyDown = new KeyEventHandler(fileChooser_KeyDown);
      
        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of FileChooser.
        /// Can be used as a part of instances of other {@link VelnelixForm}s.
        /// </summary>
        public FileChooser()
        {
            // Designer setup must run first: initialize reads the sizes and fonts it assigns.
            InitializeComponent();

            initialize();
        }

        #endregion

        #region Events

        /// <summary>
        /// Event raised when file path has changed.
        /// </summary>
        public event EventHandler PathChange
        {
            add
            {
                this.pathChanged += value;
            }
            remove
            {
                this.pathChanged -= value;
            }
        }

        /// <summary>
        /// Event raised when a key has been pressed down.
        /// Forwards the message sent by a shared textbox.
        /// </summary>
        public event KeyEventHandler KeyDown
        {
            add
            {
                this.keyDown += value;
            }
            remove
            {
                this.keyDown -= value;
            }
        }

        #endregion

        #region Private+Protected methods

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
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
            this.ttbFilePath = new VelnelixTextBox();
            this.tbtBrowse = new VelnelixButton();
            this.openFileDialog = new OpenFileDialog();
            this.SuspendLayout();
            // 
            // ttbFilePath
            // 
            this.ttbFilePath.Anchor = ( (AnchorStyles)( ( ( AnchorStyles.Top |
                AnchorStyles.Bottom ) | AnchorStyles.Left )
                | AnchorStyles.Right ) );
            this.ttbFilePath.Font = ResourcesManager.PlainFont;
            this.ttbFilePath.Location = new Point( 0, 1 );
            this.ttbFilePath.Name = "ttbFilePath";
            this.ttbFilePath.TabIndex = 0;
            this.ttbFilePath.Text = "";
            this.ttbFilePath.TextChanged += new System.EventHandler( this.ttbFilePath_TextChanged );
            this.ttbFilePath.KeyDown += new System.Windows.Forms.KeyEventHandler( this.ttbFilePath_KeyDown );
            // 
            // tbtBrowse
            // 
            this.tbtBrowse.Anchor = ( (AnchorStyles)( ( AnchorStyles.Top |
                AnchorStyles.Bottom ) | AnchorStyles.Right ) );
            this.tbtBrowse.FlatStyle = FlatStyle.System;
            this.tbtBrowse.Font = ResourcesManager.PlainFont;
            this.tbtBrowse.Location = new Point( 105, 0 );
            this.tbtBrowse.Name = "tbtBrowse";
            this.tbtBrowse.TabIndex = 1;
            this.tbtBrowse.Text = "<Browse>";
            this.tbtBrowse.Click += new System.EventHandler( this.tbtBrowse_Click );
            // 
            // openFileDialog
            // 
            this.openFileDialog.AddExtension = false;
            this.openFileDialog.CheckFileExists = false;
            this.openFileDialog.CheckPathExists = false;
            this.openFileDialog.Filter = "Directories|*..";
            this.openFileDialog.ValidateNames = false;
            // 
            // FileChooser
            // 
            this.Controls.Add( this.tbtBrowse );
            this.Controls.Add( this.ttbFilePath );
            this.Name = "FileChooser";
            this.Size = new Size( 180, 23 );
            this.ResumeLayout( false );
        }

        #endregion

        /// <summary>
        /// Gets the text shown in the textbox.
        /// </summary>
        public string PathText
        {
            get
            {
                return this.ttbFilePath.Text;
            }
            set
            {
                this.ttbFilePath.Text = value;
            }
        }

        /// <summary>
        /// Get the text of the browse button.
        /// </summary>
        public string ButtonText
        {
            get
            {
                return this.tbtBrowse.Text;
            }
            set
            {
                this.tbtBrowse.Text = value;
            }
        }

        /// <summary>
        /// Gets the minimal height required to fit the control and show both 
        /// the textbox and button with text correctly.
        /// </summary>
        public int MinHeight
        {
            get
            {
                // These are bottom edges, despite the names; the result is the largest of the
                // control height and both child bottoms.
                int textTop = this.ttbFilePath.Top + this.ttbFilePath.Height;
                int buttonTop = this.tbtBrowse.Top + this.tbtBrowse.Height;
                int minHeight = this.Height;

                minHeight = (textTop > minHeight) ? textTop : minHeight;

                return (buttonTop > minHeight) ? buttonTop : minHeight;
            }
        }

        private void initialize()
        {
            this.setComponentsTexts();

            // Keeps whatever padding the text box has beyond its font height and reapplies it on
            // top of the plain font height; a negative difference counts as zero.
            int extraHeight = this.ttbFilePath.Height - this.ttbFilePath.Font.Height;
            this.ttbFilePath.Height = ResourcesManager.PlainFont.Height + (extraHeight > 0 ? extraHeight : 0);
        }

        private void setComponentsTexts()
        {
            // The button is sized to its translated text, then stretched to the control height;
            // the text box gets the remaining width and the button is moved to sit right after it.
            this.tbtBrowse.Text = this.transTexts["BROWSE_TEXT"];
            this.tbtBrowse.Size = Tools.GetLineSize( this.tbtBrowse.Text, this.tbtBrowse.Font);
            this.tbtBrowse.Size = new Size( this.tbtBrowse.Size.Width, this.Size.Height );
            int newTextWidth = this.Size.Width - this.tbtBrowse.Size.Width;
            int newTextHeight = this.Size.Height;
            this.ttbFilePath.Size = new Size( newTextWidth, newTextHeight );
            this.tbtBrowse.Location = new Point( this.ttbFilePath.Size.Width, this.tbtBrowse.Location.Y );

            // The control's height is reset to the button's, which was itself set to the control's
            // height a few lines earlier.
            this.Size = new Size (this.Size.Width, this.tbtBrowse.Size.Height);
        }


        #endregion

        #region Event handlers

        private static void fileChooser_PathChanged(object sender, EventArgs e)
        {
        }

        private void tbtBrowse_Click(object sender, System.EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            string dialogLabelText = ResourcesManager.TranslatedStrings.GetString("IMPORT_PACKAGES_DIALOG_TEXT");
            fbd.Description = dialogLabelText;

            // Set selected path to application data directory when no input directory is entered
            if (!this.ttbFilePath.Text.Equals(""))
            {
                fbd.SelectedPath = this.ttbFilePath.Text;
            }
            else
            {
                fbd.SelectedPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            }

            // Show dialog
            DialogResult result = fbd.ShowDialog();

            // React to dialog result
            if (result == DialogResult.OK)
            {
                // Let users choose a directory, rather than a filename
                try
                {
                    string directoryPath = fbd.SelectedPath;
                    
                    // Setting the text raises TextChanged, which forwards a PathChange event to
                    // subscribers.
                    this.ttbFilePath.Text = directoryPath;
                }
                catch (NotSupportedException nse)
                {
                    VelnelixMessageBox.ShowMessage(
                        nse.Message,
                        ResourcesManager.ProductNameText,
                        "The format of selected path is not supported. Please select or enter a new one.",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning
                    );
                }
            }
        }

        private void ttbFilePath_TextChanged(object sender, System.EventArgs e)
        {
            // Safe to invoke directly because the static placeholder handler is never removed
            // unless a caller removes it.
            this.pathChanged(this, e);
        }

        private static void fileChooser_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Forwards keyDown event received from shared textbox.
        /// </summary>
        private void ttbFilePath_KeyDown( object sender, KeyEventArgs e )
        {
            // A new args object is created from the key data, so Handled or SuppressKeyPress set
            // by subscribers does not reach the text box.
            this.keyDown( this, new KeyEventArgs( e.KeyData ) );
        }
        #endregion
    }
}

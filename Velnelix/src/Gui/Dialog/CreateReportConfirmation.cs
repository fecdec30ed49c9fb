/*
 * Confirmation dialog that shows a report's path and lets the user open it. The constructor stores
 * the path and builds the designer layout, then postInitialize swaps in translated texts and
 * adjustComponents stacks the controls to fit them. View starts a worker thread that opens the
 * file with its associated program through ShellExecuteEx, falls back to the open-with verb, and
 * shows an error dialog on failure. The dialog closes right after the thread starts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Telrevex.Log;
using Velnelix.Gui.Util;
using Velnelix.Gui.CustomControls;

namespace Velnelix.Gui.Dialog
{
	/// <summary>
	/// Dialog confirming that a report was created, with an option to open it
	/// </summary>
	public class CreateReportConfirmation : VelnelixDialog
	{
        /// <summary>
        /// Passed as the window show state to ShellExecuteEx.
        /// </summary>
        public const uint SW_NORMAL = 1;

		private Velnelix.Gui.CustomControls.VelnelixLabel tlbDescription;
		private Velnelix.Gui.CustomControls.VelnelixButton tblClose;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlFilePath;
		private Velnelix.Gui.CustomControls.VelnelixLabel tlAction;
		private Velnelix.Gui.CustomControls.VelnelixButton tblView;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        [DllImport("shell32.dll", SetLastError = true)]
        public static extern bool ShellExecuteEx(ref ShellExecuteInfo lpExecInfo);

		private ILogger log = Velnelix.Log.LogManager.Logger;
		/// <summary>
		/// Report path set by the constructor; read by the worker thread after the dialog has
		/// closed.
		/// </summary>
		private string file = "";

		public CreateReportConfirmation(string path)
		{
            file = path;
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, since it overwrites the designer's placeholder
			// texts and sizes the created controls.
			postInitialize();
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null ) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.tlbDescription = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlFilePath = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tlAction = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tblClose = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.tblView = new Velnelix.Gui.CustomControls.VelnelixButton();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(352, 39);
            this.masthead.Dock = System.Windows.Forms.DockStyle.Top;
            this.masthead.Title = Util.ResourcesManager.TranslatedStrings.GetString("DIALOG_CREATE_REPORT", new string[] { });
            // 
            // tlbDescription
            // 
            this.tlbDescription.Location = new System.Drawing.Point(10, 40);
            this.tlbDescription.Name = "tlbDescription";
            this.tlbDescription.Size = new System.Drawing.Size(380, 40);
            this.tlbDescription.TabIndex = 2;
            this.tlbDescription.Text = "The following report was created successfully:";
            this.tlbDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlFilePath
            // 
            this.tlFilePath.Location = new System.Drawing.Point(32, 88);
            this.tlFilePath.Name = "tlFilePath";
            this.tlFilePath.Size = new System.Drawing.Size(320, 40);
            this.tlFilePath.TabIndex = 4;
            this.tlFilePath.Text = "C:\\MyDucuments\\Report.csv";
            this.tlFilePath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tlAction
            // 
            this.tlAction.Location = new System.Drawing.Point(16, 136);
            this.tlAction.Name = "tlAction";
            this.tlAction.Size = new System.Drawing.Size(380, 23);
            this.tlAction.TabIndex = 3;
            this.tlAction.Text = "Click View to open the report";
            this.tlAction.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tblClose
            // 
            this.tblClose.Location = new System.Drawing.Point(176, 168);
            this.tblClose.Name = "tblClose";
            this.tblClose.TabIndex = 1;
            this.tblClose.Text = "Close";
            this.tblClose.Click += new System.EventHandler(this.tblClose_Click);
            // 
            // tblView
            // 
            this.tblView.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.tblView.Location = new System.Drawing.Point(88, 168);
            this.tblView.Name = "tblView";
            this.tblView.TabIndex = 0;
            this.tblView.Text = "View";
            this.tblView.Click += new System.EventHandler(this.tblView_Click);
            // 
            // CreateReportConfirmation
            // 
            this.ClientSize = new System.Drawing.Size(400, 250);
            this.Controls.Add(this.tblView);
            this.Controls.Add(this.tblClose);
            this.Controls.Add(this.tlAction);
            this.Controls.Add(this.tlFilePath);
            this.Controls.Add(this.tlbDescription);
            this.Name = "CreateReportConfirmation";
            this.Controls.SetChildIndex(this.tlbDescription, 0);
            this.Controls.SetChildIndex(this.masthead, 0);
            this.Controls.SetChildIndex(this.tlFilePath, 0);
            this.Controls.SetChildIndex(this.tlAction, 0);
            this.Controls.SetChildIndex(this.tblClose, 0);
            this.Controls.SetChildIndex(this.tblView, 0);
            this.CenterToScreen();
            this.ResumeLayout(false);

		}
		#endregion

		private void postInitialize(){
			log.Information ("Postinitializing Creat Report Confirmation");
            // Texts come from translated resources keyed by name; the path label gets the raw
            // path.
            this.tlbDescription.Text = Util.ResourcesManager.TranslatedStrings.GetString("CR_DIALOG_CONFIRMATION", new string[]{});
            this.tlAction.Text = Util.ResourcesManager.TranslatedStrings.GetString("CR_DIALOG_ACTION", new string[] { });
            this.tlFilePath.Text = file;
            this.tblView.Text = Util.ResourcesManager.TranslatedStrings.GetString("CR_DIALOG_VIEW", new string[] { });
            this.tblClose.Text = Util.ResourcesManager.TranslatedStrings.GetString("CR_DIALOG_CLOSE", new string[] { });
			adjustComponents();
		}

		/// <summary>
		/// Stacks the labels top to bottom, each 5 px below the previous one's bottom, then centres
		/// the two buttons with a 6 px gap. Example: tlAction ending at y 150 puts the buttons at
		/// 155; with 23 px buttons the height becomes 155 + 23 + 40 = 218.
		/// </summary>
		private void adjustComponents(){
			int y_offset = 5;

			//label description 
            this.tlbDescription.Size = Tools.GetOptimumSize(this.tlbDescription);
            this.tlbDescription.Location = new Point(this.tlbDescription.Location.X, this.tlbDescription.Location.Y);

			//file path
            this.tlFilePath.Size = Tools.GetOptimumSize(this.tlFilePath);
            this.tlFilePath.Location = new Point(this.tlFilePath.Location.X, this.tlbDescription.Location.Y + this.tlbDescription.Size.Height + y_offset);

			//label action
            this.tlAction.Size = Tools.GetOptimumSize(this.tlAction);
            this.tlAction.Location = new Point(tlAction.Location.X, this.tlFilePath.Location.Y + this.tlFilePath.Size.Height + y_offset);

			//buttons
			int xCenter = Size.Width /2;
            this.tblView.Size = Tools.GetLineSize(this.tblView);
            this.tblView.Location = new Point (xCenter - this.tblView.Size.Width - 3, this.tlAction.Location.Y + this.tlAction.Size.Height + y_offset);
            this.tblClose.Size = Tools.GetLineSize(this.tblClose);
            this.tblClose.Location = new Point( xCenter + 3, this.tblView.Location.Y);

			//dialog height
			int size_y = this.tblView.Size.Height + this.tblView.Location.Y + y_offset*8;
			// The forty extra pixels, eight times the offset, leave room beneath the buttons.
			Size = new Size(Size.Width,size_y);

            this.AutoScroll = true;
			ResumeLayout(false);
		}
        private void OpenAs(string file, string mode)
        {
           ShellExecuteInfo info = new ShellExecuteInfo();
            // ShellExecuteEx requires the structure's size in its size field before the call.
            info.Size = Marshal.SizeOf(info);
            info.Verb = mode;
            info.File = file;
            info.Show = SW_NORMAL;
            // Only the open verb gets the extra mask flag; other verbs pass no mask.
            if (mode.Equals("open"))
            {
                info.Mask = 0x400;
            }
            else
            {
                info.Mask = 0x0;
            }

            // A false return turns into Win32Exception, which picks up the last Win32 error
            // recorded by the call.
            if (!ShellExecuteEx(ref info))
                throw new Win32Exception();

            // Blocks the calling thread, here the worker, for a second after the launch.
            Thread.Sleep(1000);
        }
        /// <summary>
        /// Always returns 0; a failure to open is logged and rethrown so RunCmd can try the
        /// open-with fallback.
        /// </summary>
        int runCmd(string cmd, string sArgs)
        {
            int result = 0;
            // Open the file with its associated application.
            try
            {
                OpenAs(cmd, "open"); 
            }
            catch (Exception e)
            {
                log.Information("Exception: "+e.ToString());
                throw;
            }
            return result;
        }

        /// <summary>
        /// Thread body behind View. A missing file shows the translated error dialog with the path.
        /// If opening fails, it falls back to the "openas" verb; when that fails too, the same
        /// dialog tells the user.
        /// </summary>
        void RunCmd()
        {
            try
            {
                // A missing file is reported through the translated dialog and never reaches the
                // fallback verb.
                if (File.Exists(file))
                {
                    runCmd(file, null);
                }
                else
                {
                    String temp = Velnelix.Gui.Util.ResourcesManager.TranslatedStrings.GetString("UTC_UNABLE_TO_OPEN_FILE", new string[]{ file});
                    GuiController.Instance.ShowDialogUnableToContinue(temp, 1);
                    log.Information("Closing CreateReportConfirmation Dialog because the file doen not exist!!!\n");
                }
            }
            catch (Exception e)
            {
                log.Error("Exception", e);
                if (e is System.ComponentModel.Win32Exception)
                {
                    Console.WriteLine(e.Message);
                    Console.WriteLine(e.StackTrace);
                }
                try
                {
                    OpenAs(file, "openas");
                }
                catch (Exception e2)
                {
                    log.Error(e2.Message, e2);
                    GuiController.Instance.ShowDialogUnableToContinue(Velnelix.Gui.Util.ResourcesManager.TranslatedStrings.GetString("UTC_UNABLE_TO_OPEN_FILE", new string[] { file }), 1);
                }
            }
        }

		private void tblView_Click(object sender, EventArgs e){
			try{
                // The open runs on a separate thread, so the dialog is not held up by the shell
                // call or the one-second pause; the dialog then closes at once while the thread
                // keeps running.
                Thread update = new System.Threading.Thread(new ThreadStart(RunCmd));
                update.Start();

			} catch (Exception ex){
                // This catch only covers creating or starting the thread; failures inside the
                // thread are handled by RunCmd.
                String temp = Velnelix.Gui.Util.ResourcesManager.TranslatedStrings.GetString("UTC_UNABLE_TO_OPEN_FILE", new string[] { file });
				//run a dialog
                GuiController.Instance.ShowDialogUnableToContinue(temp, 1);
				log.Information ("Closing CreateReportConfirmation Dialog\n" + ex.Message);
			}
			//throwing the close event 
			this.tblClose.PerformClick();
		}

		/// <summary>
		/// Also reached from View through PerformClick.
		/// </summary>
		private void tblClose_Click(object sender, System.EventArgs e){
			log.Information ("Closing CreateReportConfirmation Dialog");
			//close dialog
			Close();
		}
    }
}

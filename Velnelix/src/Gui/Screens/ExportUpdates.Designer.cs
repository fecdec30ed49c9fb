namespace Velnelix.Gui.Screens {
  partial class ExportUpdates {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
      this.pbImage = new System.Windows.Forms.PictureBox();
      this.btnNext = new Velnelix.Gui.CustomControls.VelnelixButton();
      this.btnCancel = new Velnelix.Gui.CustomControls.VelnelixButton();
      this.btnBrowse = new Velnelix.Gui.CustomControls.VelnelixButton();
      this.tbFolder = new Velnelix.Gui.CustomControls.VelnelixTextBox();
      this.lbFolder = new Velnelix.Gui.CustomControls.VelnelixLabel();
      this.lbAction = new Velnelix.Gui.CustomControls.VelnelixLabel();
      this.lbHeading = new Velnelix.Gui.CustomControls.VelnelixLabel();
      ((System.ComponentModel.ISupportInitialize)(this.pbImage)).BeginInit();
      this.SuspendLayout();
      // 
      // pbImage
      // 
      this.pbImage.BackColor = System.Drawing.SystemColors.Window;
      this.pbImage.Location = new System.Drawing.Point(0, 0);
      this.pbImage.Name = "pbImage";
      this.pbImage.Size = new System.Drawing.Size(150, 30);
      this.pbImage.TabIndex = 0;
      this.pbImage.TabStop = false;
      // 
      // btnNext
      // 
      this.btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnNext.Enabled = false;
      this.btnNext.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnNext.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.btnNext.Location = new System.Drawing.Point(430, 424);
      this.btnNext.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(75, 23);
      this.btnNext.TabIndex = 6;
      this.btnNext.Text = "Next";
      this.btnNext.UseVisualStyleBackColor = true;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnCancel.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.btnCancel.Location = new System.Drawing.Point(512, 424);
      this.btnCancel.Margin = new System.Windows.Forms.Padding(3, 3, 13, 3);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 6;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.UseVisualStyleBackColor = true;
      this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
      // 
      // btnBrowse
      // 
      this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.btnBrowse.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.btnBrowse.Location = new System.Drawing.Point(520, 148);
      this.btnBrowse.Name = "btnBrowse";
      this.btnBrowse.Size = new System.Drawing.Size(75, 23);
      this.btnBrowse.TabIndex = 5;
      this.btnBrowse.UseVisualStyleBackColor = true;
      this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
      // 
      // tbFolder
      // 
      this.tbFolder.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.tbFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.tbFolder.Location = new System.Drawing.Point(51, 150);
      this.tbFolder.Name = "tbFolder";
      this.tbFolder.Size = new System.Drawing.Size(463, 23);
      this.tbFolder.TabIndex = 4;
      this.tbFolder.TextChanged += new System.EventHandler(this.tbFolder_TextChanged);
      this.tbFolder.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbFolder_KeyPress);
      // 
      // lbFolder
      // 
      this.lbFolder.Anchor = System.Windows.Forms.AnchorStyles.None;
      this.lbFolder.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.lbFolder.Location = new System.Drawing.Point(5, 150);
      this.lbFolder.Name = "lbFolder";
      this.lbFolder.Size = new System.Drawing.Size(40, 20);
      this.lbFolder.TabIndex = 3;
      // 
      // lbAction
      // 
      this.lbAction.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbAction.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.lbAction.Location = new System.Drawing.Point(5, 100);
      this.lbAction.Name = "lbAction";
      this.lbAction.Size = new System.Drawing.Size(590, 40);
      this.lbAction.TabIndex = 2;
      // 
      // lbHeading
      // 
      this.lbHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this.lbHeading.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
      this.lbHeading.Location = new System.Drawing.Point(5, 50);
      this.lbHeading.Name = "lbHeading";
      this.lbHeading.Size = new System.Drawing.Size(590, 40);
      this.lbHeading.TabIndex = 1;
      // 
      // ExportUpdates
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.btnNext);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnBrowse);
      this.Controls.Add(this.tbFolder);
      this.Controls.Add(this.lbFolder);
      this.Controls.Add(this.lbAction);
      this.Controls.Add(this.lbHeading);
      this.Controls.Add(this.pbImage);
      this.Name = "ExportUpdates";
      this.Size = new System.Drawing.Size(600, 450);
      this.SizeChanged += new System.EventHandler(this.ExportUpdates_SizeChanged);
      ((System.ComponentModel.ISupportInitialize)(this.pbImage)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.PictureBox pbImage;
    private Velnelix.Gui.CustomControls.VelnelixLabel lbHeading;
    private Velnelix.Gui.CustomControls.VelnelixLabel lbAction;
    private Velnelix.Gui.CustomControls.VelnelixLabel lbFolder;
    private Velnelix.Gui.CustomControls.VelnelixTextBox tbFolder;
    private Velnelix.Gui.CustomControls.VelnelixButton btnBrowse;
    private Velnelix.Gui.CustomControls.VelnelixButton btnCancel;
    private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
    private Velnelix.Gui.CustomControls.VelnelixButton btnNext;
  }
}

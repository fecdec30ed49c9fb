namespace Velnelix.Mivoza.DetectionMethods
{
    partial class OpticalDriveDetection
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.dataListType = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
            this.dataListName = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
            this.tcbDriveType = new Velnelix.Gui.CustomControls.VelnelixComboBox();
            this.tpnlTop = new System.Windows.Forms.Panel();
            this.tlbDriveType = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.tpnlListType = new System.Windows.Forms.Panel();
            this.tlbDeviceName = new Velnelix.Gui.CustomControls.VelnelixLabel();
            this.ttbDeviceName = new Velnelix.Gui.CustomControls.VelnelixTextBox();
            this.tpnlDeviceName = new System.Windows.Forms.Panel();
            this.tpnlListName = new System.Windows.Forms.Panel();
            this.tpnlTop.SuspendLayout();
            this.tpnlListType.SuspendLayout();
            this.tpnlDeviceName.SuspendLayout();
            this.tpnlListName.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlbDriveType
            // 
            this.tlbDriveType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbDriveType.Location = new System.Drawing.Point(0, 0);
            this.tlbDriveType.Name = "tlbDriveType";
            this.tlbDriveType.Size = new System.Drawing.Size(140, 34);
            this.tlbDriveType.TabIndex = 0;
            this.tlbDriveType.Text = "Optical Drive Type";
            this.tlbDriveType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tcbDriveType
            // 
            this.tcbDriveType.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.tcbDriveType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbDriveType.Items.AddRange(new object[] {
            "",
            "CD-ROM",
            "CD-R",
            "CD-RW",
            "DVD-ROM",
            "DVD-R",
            "DVD-RAM",
            "BD-ROM",
            "BD-RW",
            "HD-DVD"});
            this.tcbDriveType.Location = new System.Drawing.Point(140, 7);
            this.tcbDriveType.Name = "tcbDriveType";
            this.tcbDriveType.Size = new System.Drawing.Size(160, 21);
            this.tcbDriveType.TabIndex = 1;
            // 
            // dataListType
            // 
            this.dataListType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataListType.Location = new System.Drawing.Point(0, 0);
            this.dataListType.Name = "dataListType";
            this.dataListType.Size = new System.Drawing.Size(300, 115);
            this.dataListType.TabIndex = 2;
            this.dataListType.Updatable = true;
            this.dataListType.UpdateStarts += new System.EventHandler(this.dataListType_UpdateStarts);
            this.dataListType.ClickAdd += new System.EventHandler(this.dataListType_ClickAdd);
            this.dataListType.ClickUpdate += new System.EventHandler(this.dataListType_ClickUpdate);
            this.dataListType.ClickCancel += new System.EventHandler(this.dataListType_ClickCancel);
            this.dataListType.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataListType_ItemRemoved);
            // 
            // tlbDeviceName
            // 
            this.tlbDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.tlbDeviceName.Location = new System.Drawing.Point(0, 0);
            this.tlbDeviceName.Name = "tlbDeviceName";
            this.tlbDeviceName.Size = new System.Drawing.Size(140, 34);
            this.tlbDeviceName.TabIndex = 3;
            this.tlbDeviceName.Text = "Drive Name";
            this.tlbDeviceName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ttbDeviceName
            // 
            this.ttbDeviceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ttbDeviceName.Location = new System.Drawing.Point(140, 7);
            this.ttbDeviceName.Name = "ttbSpace";
            this.ttbDeviceName.Size = new System.Drawing.Size(160, 20);
            this.ttbDeviceName.TabIndex = 4;
            this.ttbDeviceName.Text = "";
            // 
            // dataListName
            // 
            this.dataListName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataListName.Location = new System.Drawing.Point(0, 0);
            this.dataListName.Name = "dataListName";
            this.dataListName.Size = new System.Drawing.Size(300, 115);
            this.dataListName.TabIndex = 5;
            this.dataListName.Updatable = true;
            this.dataListName.UpdateStarts += new System.EventHandler(this.dataListName_UpdateStarts);
            this.dataListName.ClickAdd += new System.EventHandler(this.dataListName_ClickAdd);
            this.dataListName.ClickUpdate += new System.EventHandler(this.dataListName_ClickUpdate);
            this.dataListName.ClickCancel += new System.EventHandler(this.dataListName_ClickCancel);
            this.dataListName.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dataListName_ItemRemoved);
            // 
            // tpnlTop
            // 
            this.tpnlTop.Controls.Add(this.tlbDriveType);
            this.tpnlTop.Controls.Add(this.tcbDriveType);
            this.tpnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlTop.Location = new System.Drawing.Point(0, 0);
            this.tpnlTop.Name = "tpnlTop";
            this.tpnlTop.Size = new System.Drawing.Size(300, 35);
            this.tpnlTop.TabIndex = 6;
            // 
            // tpnlListType
            // 
            this.tpnlListType.Controls.Add(this.dataListType);
            this.tpnlListType.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlListType.Location = new System.Drawing.Point(0, 35);
            this.tpnlListType.Name = "tpnlListType";
            this.tpnlListType.Size = new System.Drawing.Size(300, 115);
            this.tpnlListType.TabIndex = 7;
            // 
            // tpnlDeviceName
            // 
            this.tpnlDeviceName.Controls.Add(this.tlbDeviceName);
            this.tpnlDeviceName.Controls.Add(this.ttbDeviceName);
            this.tpnlDeviceName.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlDeviceName.Location = new System.Drawing.Point(0, 150);
            this.tpnlDeviceName.Name = "tpnlDeviceName";
            this.tpnlDeviceName.Size = new System.Drawing.Size(300, 35);
            this.tpnlDeviceName.TabIndex = 8;
            // 
            // tpnlListName
            // 
            this.tpnlListName.Controls.Add(this.dataListName);
            this.tpnlListName.Dock = System.Windows.Forms.DockStyle.Top;
            this.tpnlListName.Location = new System.Drawing.Point(0, 185);
            this.tpnlListName.Name = "tpnlListName";
            this.tpnlListName.Size = new System.Drawing.Size(300, 115);
            this.tpnlListName.TabIndex = 9;
            // 
            // OpticalDriveDetection
            // 
            this.Controls.Add(this.tpnlListName);
            this.Controls.Add(this.tpnlDeviceName);
            this.Controls.Add(this.tpnlListType);
            this.Controls.Add(this.tpnlTop);
            this.Name = "OpticalDriveDetection";
            this.Size = new System.Drawing.Size(300, 300);
            this.Enter += new System.EventHandler(this.OpticalDriveDetection_Enter);
            this.tpnlTop.ResumeLayout(false);
            this.tpnlListType.ResumeLayout(false);
            this.tpnlDeviceName.ResumeLayout(false);
            this.tpnlListName.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp dataListType;
        private Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp dataListName;
        private Velnelix.Gui.CustomControls.VelnelixLabel tlbDriveType;
        private Velnelix.Gui.CustomControls.VelnelixComboBox tcbDriveType;
        private Velnelix.Gui.CustomControls.VelnelixLabel tlbDeviceName;
        private Velnelix.Gui.CustomControls.VelnelixTextBox ttbDeviceName;
        private System.Windows.Forms.Panel tpnlTop;
        private System.Windows.Forms.Panel tpnlListType;
        private System.Windows.Forms.Panel tpnlDeviceName;
        private System.Windows.Forms.Panel tpnlListName;
    }
}

using Velnelix.Gui.CustomControls;

namespace Velnelix.Mivoza.DetectionMethods
{
    partial class Ioctl
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlType;
        private VelnelixComboBox tcbType;
        private VelnelixLabel tlbIoctlType;
        private System.Windows.Forms.Panel pnlParameter;
        private VelnelixTextBox ttbParameter;
        private VelnelixLabel tlbParameter;
        private System.Windows.Forms.Panel pnlIndex;
        private VelnelixTextBox ttbIndex;
        private VelnelixLabel tlbIndex;
        private Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp dlTable;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlType = new System.Windows.Forms.Panel();
            this.tcbType = new VelnelixComboBox();
            this.tlbIoctlType = new VelnelixLabel();
            this.pnlParameter = new System.Windows.Forms.Panel();
            this.ttbParameter = new VelnelixTextBox();
            this.tlbParameter = new VelnelixLabel();
            this.pnlIndex = new System.Windows.Forms.Panel();
            this.ttbIndex = new VelnelixTextBox();
            this.tlbIndex = new VelnelixLabel();
            this.dlTable = new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataListTemp();
            this.pnlType.SuspendLayout();
            this.pnlParameter.SuspendLayout();
            this.pnlIndex.SuspendLayout();
            this.SuspendLayout();
            // pnlType
            this.pnlType.Controls.Add(this.tcbType);
            this.pnlType.Controls.Add(this.tlbIoctlType);
            this.pnlType.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlType.Location = new System.Drawing.Point(0, 0);
            this.pnlType.Name = "pnlType";
            this.pnlType.Size = new System.Drawing.Size(587, 35);
            this.pnlType.TabIndex = 0;
            // tcbType
            this.tcbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.tcbType.FormattingEnabled = true;
            this.tcbType.Location = new System.Drawing.Point(165, 7);
            this.tcbType.Name = "tcbType";
            this.tcbType.Size = new System.Drawing.Size(150, 21);
            this.tcbType.TabIndex = 1;
            this.tcbType.SelectedIndexChanged += new System.EventHandler(this.tcbType_SelectedIndexChanged);

            // tlbIoctlType
            this.tlbIoctlType.Location = new System.Drawing.Point(5, 0);
            this.tlbIoctlType.Name = "tlbIoctlType";
            this.tlbIoctlType.Size = new System.Drawing.Size(150, 34);
            this.tlbIoctlType.TabIndex = 0;
            this.tlbIoctlType.Text = "Ioctl Type";
            this.tlbIoctlType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // pnlParameter
            this.pnlParameter.Controls.Add(this.ttbParameter);
            this.pnlParameter.Controls.Add(this.tlbParameter);
            this.pnlParameter.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlParameter.Location = new System.Drawing.Point(0, 35);
            this.pnlParameter.Name = "pnlParameter";
            this.pnlParameter.Size = new System.Drawing.Size(587, 35);
            this.pnlParameter.TabIndex = 1;
            // ttbParameter
            this.ttbParameter.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ttbParameter.Location = new System.Drawing.Point(165, 7);
            this.ttbParameter.Name = "ttbParameter";
            this.ttbParameter.Size = new System.Drawing.Size(380, 21);
            this.ttbParameter.TabIndex = 1;
            // tlbParameter
            this.tlbParameter.Location = new System.Drawing.Point(5, 0);
            this.tlbParameter.Name = "tlbParameter";
            this.tlbParameter.Size = new System.Drawing.Size(150, 34);
            this.tlbParameter.TabIndex = 0;
            this.tlbParameter.Text = "Device Parameter";
            this.tlbParameter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // pnlIndex
            this.pnlIndex.Controls.Add(this.ttbIndex);
            this.pnlIndex.Controls.Add(this.tlbIndex);
            this.pnlIndex.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlIndex.Location = new System.Drawing.Point(0, 70);
            this.pnlIndex.Name = "pnlIndex";
            this.pnlIndex.Size = new System.Drawing.Size(587, 35);
            this.pnlIndex.TabIndex = 2;
            // ttbIndex
            this.ttbIndex.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.ttbIndex.Location = new System.Drawing.Point(165, 7);
            this.ttbIndex.Name = "ttbIndex";
            this.ttbIndex.Size = new System.Drawing.Size(380, 21);
            this.ttbIndex.TabIndex = 1;
            this.ttbIndex.Validating += new System.ComponentModel.CancelEventHandler(this.ttbIndex_Validating);
            // tlbIndex
            this.tlbIndex.Location = new System.Drawing.Point(5, 0);
            this.tlbIndex.Name = "tlbIndex";
            this.tlbIndex.Size = new System.Drawing.Size(150, 34);
            this.tlbIndex.TabIndex = 0;
            this.tlbIndex.Text = "Index";
            this.tlbIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // dlTable
            this.dlTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dlTable.Location = new System.Drawing.Point(0, 105);
            this.dlTable.Name = "dlTable";
            this.dlTable.Size = new System.Drawing.Size(587, 320);
            this.dlTable.TabIndex = 3;
            this.dlTable.Updatable = true;
            this.dlTable.ItemRemoved += new Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventHandler(this.dlTable_ItemRemoved);
            this.dlTable.ClickAdd += new System.EventHandler(this.dlTable_ClickAdd);
            this.dlTable.UpdateStarts += new System.EventHandler(this.dlTable_UpdateStarts);
            this.dlTable.ClickUpdate += new System.EventHandler(this.dlTable_ClickUpdate);
            this.dlTable.ClickCancel += new System.EventHandler(this.dlTable_ClickCancel);
            
            // Ioctl
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dlTable);
            this.Controls.Add(this.pnlIndex);
            this.Controls.Add(this.pnlParameter);
            this.Controls.Add(this.pnlType);
            this.Name = "Ioctl";
            this.Size = new System.Drawing.Size(587, 425);
            this.Enter += new System.EventHandler(this.Ioctl_Enter);
            this.pnlType.ResumeLayout(false);
            this.pnlParameter.ResumeLayout(false);
            this.pnlParameter.PerformLayout();
            this.pnlIndex.ResumeLayout(false);
            this.pnlIndex.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}

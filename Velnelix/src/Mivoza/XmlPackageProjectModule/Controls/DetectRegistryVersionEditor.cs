using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls 
{
   /// <summary>
   /// Edits the registry values (key and value name) a Registry DetectVersion reads.
   /// </summary>
   public class DetectRegistryVersionEditor : UserControl, IXmlPackageProjectControl 
   {
      private Velnelix.Mivoza.ProjectModule.Status status;
      private DetectVersionElement detectVersion;
      private Telrevex.Nls.StringRepository transText = Resources.TranslatedTexts;
      private string versionType;
      private DetectVersionEditor baseEditor;
      private Panel tpnlTop;
      private VelnelixLabel tlbKey;
      private VelnelixTextBox ttbKey;
      private VelnelixLabel tlbValueName;
      private VelnelixTextBox ttbValueName;
      private DataListTemp registryDataList;
      private ColumnHeader keyColumn = new ColumnHeader();
      private ColumnHeader valueNameColumn = new ColumnHeader();
      private EventHandler contentChange = new EventHandler(registryVersionEditor_EventHandler);
      private EventHandler controlStatusChange = new EventHandler(registryVersionEditor_EventHandler);
      private System.ComponentModel.Container components = null;

      public event EventHandler ContentChange 
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { contentChange += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { contentChange -= value;}
      }
      public event EventHandler ControlStatusChange 
      {
         [MethodImpl(MethodImplOptions.Synchronized)]
         add { controlStatusChange += value; }
         [MethodImpl(MethodImplOptions.Synchronized)]
         remove { controlStatusChange -= value;}
      }
		
      public Velnelix.Mivoza.ProjectModule.Status ControlStatus
      {
         get { return status; }
      }

      public string VersionType
      {
         get { return versionType; }
         set { versionType = value; }
      }

      public DetectVersionEditor BaseEditor
      {
         get { return baseEditor; }
         set { baseEditor = value; }
      }

      /// <summary>
      /// Reading rebuilds the element from the list rows; setting clears the list and fills it
      /// from the element.
      /// </summary>
      public DetectVersionElement Title
      {
         get 
         {
            updateElement();
            return detectVersion;
         }
         set 
         {
            detectVersion = value;
            updateGui();
         }
      }

      public DetectRegistryVersionEditor() 
      {
         InitializeComponent();
         initialize();
      }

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

      #region Private methods

      private void InitializeComponent() 
      {
         this.tpnlTop = new Panel();
         this.tlbKey = new VelnelixLabel();
         this.ttbKey = new VelnelixTextBox();
         this.tlbValueName = new VelnelixLabel();
         this.ttbValueName = new VelnelixTextBox();
         this.registryDataList = new DataListTemp();
         this.tpnlTop.SuspendLayout();
         this.SuspendLayout();
         this.tlbKey.Location = new Point(0, 8);
         this.tlbKey.Size = new Size(120, 20);
         this.ttbKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.ttbKey.Location = new Point(125, 5);
         this.ttbKey.Size = new Size(300, 20);
         this.tlbValueName.Location = new Point(0, 38);
         this.tlbValueName.Size = new Size(120, 20);
         this.ttbValueName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
         this.ttbValueName.Location = new Point(125, 35);
         this.ttbValueName.Size = new Size(300, 20);
         this.tpnlTop.Controls.AddRange(new Control[] {this.tlbKey, this.ttbKey, this.tlbValueName, this.ttbValueName});
         this.tpnlTop.Dock = DockStyle.Top;
         this.tpnlTop.Height = 65;
         this.registryDataList.Dock = DockStyle.Fill;
         this.registryDataList.Updatable = true;
         this.registryDataList.ClickAdd += new EventHandler(this.registryDataList_ClickAdd);
         this.registryDataList.ClickUpdate += new EventHandler(this.registryDataList_ClickUpdate);
         this.registryDataList.ClickCancel += new EventHandler(this.registryDataList_ClickCancel);
         this.registryDataList.UpdateStarts += new EventHandler(this.registryDataList_UpdateStarts);
         this.registryDataList.ItemRemoved += new DataList.ItemRemovedEventHandler(this.registryDataList_ItemRemoved);
         this.Controls.Add(this.registryDataList);
         this.Controls.Add(this.tpnlTop);
         this.Name = "DetectRegistryVersionEditor";
         this.Size = new Size(430, 264);
         this.tpnlTop.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private void initialize()
      {
         tlbKey.Text = transText["RKV_KEY_TEXT"];
         tlbValueName.Text = transText["RKV_NAME_TEXT"];
         keyColumn.Text = transText["RKV_KEY_TEXT"];
         valueNameColumn.Text = transText["RKV_NAME_TEXT"];
         this.registryDataList.ListView.AddColumnsRange(new ColumnHeader[]{keyColumn, valueNameColumn});
      }

      private void updateGui()
      {
         if ( detectVersion == null )
         {
            detectVersion = new DetectVersionElement();
            detectVersion.Type = DetectVersionType.Registry;
         }

         registryDataList.ListView.Items.Clear();
         if (detectVersion.DetectRegistryVersion != null)
         {
            foreach( DetectVersionElement.RegistryVersion version in detectVersion.DetectRegistryVersion) 
            {
               if( version != null && version.Key != null && version.Key.Length > 0 )
               {
                  addRow( version.Key, version.ValueName, version.Redirect );
               }
            }
         }
   
         validate();
      }

      private void updateElement()
      {
         detectVersion = new DetectVersionElement();
         detectVersion.Type = DetectVersionType.Registry;
         // The setter keeps only the length and fills the slots with empty objects, which are
         // then filled in list order.
         detectVersion.DetectRegistryVersion = new DetectVersionElement.RegistryVersion[registryDataList.Count];
         int i = 0;
         foreach(ListViewItem item in registryDataList.Items) 
         {
            detectVersion.DetectRegistryVersion[i].Key = item.SubItems[0].Text;
            detectVersion.DetectRegistryVersion[i].ValueName = item.SubItems[1].Text;
            if( item.Tag != null ) 
            {
               detectVersion.DetectRegistryVersion[i].Redirect = item.Tag.ToString();
            }
            i++;
         }
      }

      private bool addRow(string key, string valueName, string redirect)
      {
         ListViewItem item = new ListViewItem(key);
         item.SubItems.Add(valueName != null ? valueName : "");
         item.Tag = redirect;
         try 
         {
            registryDataList.AddItem(item);
            return true;
         }
         catch(ArgumentException) 
         {
            return false;
         }
      }
      
      private void validate()
      {
         Velnelix.Mivoza.ProjectModule.Status newStatus = Velnelix.Mivoza.ProjectModule.Status.Success;
         if (registryDataList.Count == 0)
         {
            registryDataList.SetError(Resources.ErrorOut, transText["RKV_KEY_EMPTY_ERROR"]);
            newStatus = Velnelix.Mivoza.ProjectModule.Status.Error;
         }
         else
         {
            registryDataList.QuitError();
         }
         if (status != newStatus)
         {
            status = newStatus;
            controlStatusChange(this, EventArgs.Empty);
         }
      }

      #endregion

      #region Event handlers

      private static void registryVersionEditor_EventHandler(object sender, EventArgs e)
      {
      }

      private void registryDataList_ClickAdd(object sender, EventArgs e)
      {
         string key = ttbKey.Text.Trim();
         if (key.Length > 0 && addRow(key, ttbValueName.Text.Trim(), null))
         {
            ttbKey.Text = "";
            ttbValueName.Text = "";
            contentChange(this, EventArgs.Empty);
         }
         validate();
      }

      private void registryDataList_ClickUpdate(object sender, EventArgs e)
      {
         ListViewItem item = registryDataList.SelectedItem;
         string key = ttbKey.Text.Trim();
         if (item != null && key.Length > 0)
         {
            item.SubItems[0].Text = key;
            item.SubItems[1].Text = ttbValueName.Text.Trim();
            contentChange(this, EventArgs.Empty);
         }
         registryDataList.StopUpdating();
         ttbKey.Text = "";
         ttbValueName.Text = "";
         validate();
      }

      private void registryDataList_ClickCancel(object sender, EventArgs e)
      {
         ttbKey.Text = "";
         ttbValueName.Text = "";
      }

      private void registryDataList_UpdateStarts(object sender, EventArgs e)
      {
         ttbKey.Text = registryDataList.SelectedItem.SubItems[0].Text;
         ttbValueName.Text = registryDataList.SelectedItem.SubItems[1].Text;
      }

      private void registryDataList_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
      {
         contentChange(this, EventArgs.Empty);
         validate();
      }

      #endregion
   }
}

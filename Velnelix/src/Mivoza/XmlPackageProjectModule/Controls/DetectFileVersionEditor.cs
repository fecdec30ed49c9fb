/*
 * A user control that edits the file paths of a file-type DetectVersionElement. A FileChooser
 * supplies each path, and a DataListTemp holds one ListViewItem per file, with its redirect flag
 * kept in the item's Tag. Setting Title loads an element's paths into the list and validates them;
 * reading Title builds a fresh element from the current list items. Adding, updating or removing
 * an item raises ContentChange and re-runs validate. Validate marks ControlStatus as Error when
 * any path fails isValidPath and raises ControlStatusChange only when the status actually changes.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Velnelix.Mivoza.Gui.CommonControls;
using Telrevex.XmlPackageProcessor;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls 
{
   public class DetectFileVersionEditor : UserControl, IXmlPackageProjectControl 
   {
      private Telrevex.Log.ILogger logger = Velnelix.Log.LogManager.Logger;
      
      /// <summary>
      /// Written only by validate and exposed through ControlStatus.
      /// </summary>
      private Velnelix.Mivoza.ProjectModule.Status status;
      private DetectVersionElement detectVersion;
      private Telrevex.Nls.StringRepository transText = Resources.TranslatedTexts;
      private string errorPathMsg;
      private string redirectChecked;
      private string versionType;
      private DetectVersionEditor baseEditor;
      private Panel tpnlTop;
      private FileChooser fileChooser;
      private Velnelix.Gui.CustomControls.VelnelixLabel tlbFile;
      private DataListTemp fileDataList;
      /// <summary>
      /// The list's single column, added in initialize, with its header taken from FILE_TEXT.
      /// </summary>
      private ColumnHeader fileColumn = new ColumnHeader();
      /// <summary>
      /// Both delegates start with a no-op handler so contentChange and controlStatusChange are
      /// never null and can be invoked without a check, even with no subscribers.
      /// </summary>
      private EventHandler contentChange = new EventHandler(fileVersionEditor_EventHandler);
      private EventHandler controlStatusChange = new EventHandler(fileVersionEditor_EventHandler);
      private System.ComponentModel.Container components = null;

      public event EventHandler ContentChange 
      {
         // Synchronized accessors lock on the control instance, so concurrent subscribe and
         // unsubscribe calls cannot lose a handler from the delegate field.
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

      public string RedirectChecked
      {
         get { return redirectChecked; }
         set { redirectChecked = value; }
      }
		
      /// <summary>
      /// Each get rebuilds the element from the list, so the returned object is new and editing it
      /// does not change the control. Set stores the element, appends its paths to the list, and
      /// validates them.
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
		
      public int MinimumHeight
      {
         // The top row plus the list's own minimum height.
         get { return tpnlTop.Height + fileDataList.MinimumHeight; }
      }

      public DetectFileVersionEditor() 
      {
         InitializeComponent();
         // Runs after InitializeComponent because it sets texts on, and adds a column to, the
         // controls created there.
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
         fileChooser = new FileChooser();
         tpnlTop = new System.Windows.Forms.Panel();
         tlbFile = new Velnelix.Gui.CustomControls.VelnelixLabel();
         fileDataList = new DataListTemp();
         this.tpnlTop.SuspendLayout();
         this.SuspendLayout();
         // 
         // fileChooser
         // 
         this.fileChooser.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
         this.fileChooser.FilePath = "";
         this.fileChooser.Filter = "";
         this.fileChooser.Location = new System.Drawing.Point(120, 4);
         this.fileChooser.Name = "fileChooser";
         this.fileChooser.Size = new System.Drawing.Size(288, 26);
         this.fileChooser.TabIndex = 1;
         // 
         // tpnlTop
         // 
         this.tpnlTop.Controls.Add(this.tlbFile);
         this.tpnlTop.Controls.Add(this.fileChooser);
         this.tpnlTop.Dock = DockStyle.Top;
         this.tpnlTop.Location = new Point(0, 0);
         this.tpnlTop.Name = "tpnlTop";
         this.tpnlTop.Size = new Size(440, 35);
         this.tpnlTop.TabIndex = 1;
         // 
         // tlbFile
         // 
         this.tlbFile.ForeColor = System.Drawing.SystemColors.ControlText;
         this.tlbFile.Location = new System.Drawing.Point(9, 3);
         this.tlbFile.Name = "tlbFile";
         this.tlbFile.Size = new System.Drawing.Size(96, 24);
         this.tlbFile.TabIndex = 1;
         this.tlbFile.Text = "File";
         this.tlbFile.TextAlign = ContentAlignment.MiddleLeft;
         // 
         // fileDataList
         // 
         this.fileDataList.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
         this.fileDataList.Location = new System.Drawing.Point(0, 35);
         this.fileDataList.Name = "fileDataList";
         this.fileDataList.Size = new System.Drawing.Size(430, 159);
         this.fileDataList.TabIndex = 2;
         this.fileDataList.Updatable = true;
         this.fileDataList.UpdateStarts += new System.EventHandler(this.fileDataList_UpdateStarts);
         this.fileDataList.ClickAdd += new System.EventHandler(this.fileDataList_ClickAdd);
         this.fileDataList.ClickUpdate += new System.EventHandler(this.fileDataList_ClickUpdate);
         this.fileDataList.ClickCancel += new System.EventHandler(this.fileDataList_ClickCancel);
         this.fileDataList.ItemRemoved += new DataList.ItemRemovedEventHandler(this.fileDataList_ItemRemoved);
         // 
         // DetectFileVersionEditor
         // 
         this.Controls.Add(this.fileDataList);
         this.Controls.Add(this.tpnlTop);
         this.Name = "DetectFileVersionEditor";
         this.Size = new Size(440, 264);
         this.tpnlTop.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private void initialize()
      {
         setComponentsTexts();
         this.fileDataList.ListView.AddColumnsRange(new ColumnHeader[]{fileColumn});
         adjustComponents();
      }

      private void setComponentsTexts()
      {
         tlbFile.Text = transText["FILE_TEXT"];
         fileColumn.Text = transText["FILE_TEXT"];
            
         errorPathMsg = transText["DETECTVERSION_FILEPATH_TEXT_ERROR"];
      }

      private void adjustComponents()
      {
      }

      private void updateGui()
      {
         // A null element is replaced by an empty File-type element.
         if ( detectVersion == null )
         {
            detectVersion = new DetectVersionElement();
            detectVersion.Type = DetectVersionType.File;
         }

         foreach( DetectVersionElement.FileVersion version in detectVersion.DetectFileVersion) 
         {
            // Entries that are null, or that have a null or empty path, are not added to the list.
            if( version != null && version.FilePath != null && version.FilePath.Length > 0 )
            {
               addDesc( version.FilePath, version.Redirect );
            }
         }
   
         validate();
      }

      private void updateElement()
      {
         detectVersion = new DetectVersionElement();
         detectVersion.Type = DetectVersionType.File;
         int i = 0;
         // The array has exactly one slot per list item, filled in list order by index i.
         detectVersion.DetectFileVersion = new DetectVersionElement.FileVersion[fileDataList.ListView.Items.Count];
         foreach(ListViewItem item in fileDataList.ListView.Items) 
         {
            // The setter above fills every slot with a new FileVersion, so its fields are set in
            // place.
            detectVersion.DetectFileVersion[i].FilePath = item.SubItems[0].Text;
            if( item.Tag != null ) 
            {
               // Redirect is copied only when the item carries a Tag; items added through the
               // chooser carry a null Tag.
               detectVersion.DetectFileVersion[i].Redirect = item.Tag.ToString();
            }
            i++;
         }
      }

      private void addDesc(string title, string redirectFlag)
      {
         ListViewItem item = new ListViewItem();
         item.Text = title;
         // The redirect flag rides in Tag so that updateElement can write it back.
         item.Tag = redirectFlag;
         try 
         {
            fileDataList.AddItem(item);
            // Raised only after a successful insert; if AddItem throws, the failure is logged and
            // no ContentChange is raised.
            contentChange(this,EventArgs.Empty);
         }
         catch(Exception ex) 
         {
            logger.Error("The file info could not be inserted" + " :  text="+title,ex);
         }
      }

      private bool isValidPath(string path)
      {
         // Any path containing '%' is accepted. Otherwise the path must start with a drive letter
         // and colon: "C:\a.dll" passes, while "a.dll" or "\\host\a.dll" fail.
         if( path.IndexOf('%') > -1 )
         {
            return true;
         }
         string patron = @"^[a-zA-Z]:";
         return System.Text.RegularExpressions.Regex.IsMatch(path, patron, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      }
      
      private void validate()
      {
         Velnelix.Mivoza.ProjectModule.Status newStatus = Velnelix.Mivoza.ProjectModule.Status.Success;
         bool validPath = true;
         
         // Stops at the first bad path; one bad entry puts the whole control in Error.
         for( int i=0 ; i < fileDataList.ListView.Items.Count; i++ )
         {   
            string currentPath = fileDataList.ListView.Items[i].SubItems[0].Text;
            if( !isValidPath(currentPath) )
            {
               validPath = false;
               break;   
            }
         }

         if( !validPath )
         {
            fileDataList.SetError( Resources.ErrorOut,errorPathMsg );             
            newStatus = Velnelix.Mivoza.ProjectModule.Status.Error;
         }
         else
         {
            fileDataList.QuitError();
         }

         // ControlStatusChange fires only on a transition, so repeated validations with the same
         // result stay silent.
         if (status != newStatus) 
         {
            status = newStatus;
            controlStatusChange(this,EventArgs.Empty);     
         }
      }
      
      #endregion
      
      private static void fileVersionEditor_EventHandler(object sender, EventArgs e)
      {
      }
      
      private void fileDataList_ClickAdd(object sender, EventArgs e) 
      {
         string file = fileChooser.FilePath.Trim();
         string redirect = null;
         
         // Empty or whitespace-only input is ignored; new items get a null redirect.
         if( file.Length > 0 )
         {
            addDesc( file,redirect );
            fileChooser.FilePath = String.Empty;
            validate();
         }
      }

      private void fileDataList_ClickCancel(object sender, EventArgs e) 
      {   
         fileChooser.FilePath = String.Empty;
      }

      private void fileDataList_ClickUpdate(object sender, EventArgs e) 
      {
         string file = fileChooser.FilePath.Trim();
         // The chooser is cleared before any checks, so even a rejected update empties it.
         fileChooser.FilePath = String.Empty;
               
         if( file.Length > 0 )
         {
            ListViewItem item = fileDataList.SelectedItem;
            if( item != null ) 
            {
               // If the new path is already in the list, update mode ends without changing the
               // item or raising ContentChange.
               if( !fileDataList.DItems.Contains(file) ) 
               {
                  item.SubItems[0].Text = file;
                  fileDataList.StopUpdating();
                  contentChange(this,EventArgs.Empty);   
               }
               else 
               {
                  fileDataList.StopUpdating();
               }
            }     
         }

         // Runs on every Update click, even when nothing changed.
         validate();
      }

      private void fileDataList_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
      {
         contentChange(this,EventArgs.Empty);
         validate();
      }

      private void fileDataList_UpdateStarts(object sender, EventArgs e)
      {   
         ListViewItem item = fileDataList.SelectedItem;
         // Puts the selected item's path into the chooser so that the next Update click edits that
         // path.
         fileChooser.FilePath = item.SubItems[0].Text;       
      }
   }
}

/*
 * A panel that shows one update's description, manufacturer, version and size, with "details" and
 * "license" links and a remove button, laid out to fit the panel's width. Construction creates the
 * controls, fills their texts from the Update when one is given, then sizes each label to its text
 * and runs ArrangeItems. After that, every SizeChanged runs ArrangeItems again. ArrangeItems reads
 * updatedetails.LicenseAvailable, so layout depends on an Update having been supplied. Callers
 * attach click handlers through the Set*Action methods.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.Util;
using Velnelix.Beans;

namespace Velnelix.Gui.CustomControls
{
   
   public class ImportReviewUpdate : Panel
   {
      private Telrevex.Log.ILogger logger							= Velnelix.Log.LogManager.Logger;
      
      private VelnelixLinkLabel license;
      private VelnelixLinkLabel details;
      private VelnelixLabel manufacturer;
      private VelnelixLabel version;
      private Panel properties;
      private VelnelixLabel size;
      private VelnelixButton reviewbutton;
      private VelnelixLabel packagename;
      private Panel buttonpanel;
      /// <summary>
      /// Source of every displayed value; DiskSize and ArrangeItems read it directly.
      /// </summary>
      private Update updatedetails;
      /// <summary>
      /// Height of the package-name row plus 2; it is the vertical offset of both side panels and
      /// is added to the panel's total height.
      /// </summary>
      private int minheight;

      public ImportReviewUpdate()
      {
         logger.Information("Creating ReviewUpdate");
         InitializeComponent();
         AdjustComponent();
      }
      
      public ImportReviewUpdate(Update ud)
      {
         logger.Information("Creating ReviewUpdate, Update received");
         InitializeComponent();
         updatedetails = ud;
         // UseDetails must run after InitializeComponent, which creates the labels, and before
         // AdjustComponent, so that sizes are measured on the real texts.
         UseDetails();
         AdjustComponent();
      }

      private void InitializeComponent()
      {
         size = new VelnelixLabel();
         properties = new System.Windows.Forms.Panel();
         license = new VelnelixLinkLabel();
         details = new VelnelixLinkLabel();
         version = new VelnelixLabel();
         manufacturer = new VelnelixLabel();
         buttonpanel = new System.Windows.Forms.Panel();
         reviewbutton = new VelnelixButton();
         packagename = new VelnelixLabel();
         properties.SuspendLayout();
         buttonpanel.SuspendLayout();
         this.SuspendLayout();
         // 
         // size
         // 
         size.Location = new System.Drawing.Point(8, 43);
         size.Name = "size";
         size.Size = new System.Drawing.Size(80, 13);
         size.TabIndex = 3;
         size.Text = "Size: 212.5 MB";
         // 
         // properties
         // 
         properties.Controls.Add(license);
         properties.Controls.Add(details);
         properties.Controls.Add(size);
         properties.Controls.Add(version);
         properties.Controls.Add(manufacturer);
         properties.Location = new System.Drawing.Point(16, 24);
         properties.Name = "properties";
         properties.Size = new System.Drawing.Size(280, 120);
         properties.TabIndex = 3;
         // 
         // license
         // 
         license.Location = new System.Drawing.Point(184, 95);
         license.Name = "license";
         license.Size = new System.Drawing.Size(72, 23);
         license.TabIndex = 7;
         license.TabStop = true;
         license.Text = "View License";
         //
         // details
         // 
         details.Location = new System.Drawing.Point(10, 95);
         details.Name = "details";
         details.Size = new System.Drawing.Size(70, 23);
         details.TabIndex = 5;
         details.TabStop = true;
         details.Text = "View Details";
         // 
         // version
         // 
         version.Location = new System.Drawing.Point(176, 23);
         version.Name = "version";
         version.Size = new System.Drawing.Size(104, 17);
         version.TabIndex = 2;
         version.Text = "Version: 5.0-B011.2";
         // 
         // manufacturer
         // 
         manufacturer.Location = new System.Drawing.Point(8, 23);
         manufacturer.Name = "manufacturer";
         manufacturer.Size = new System.Drawing.Size(160, 17);
         manufacturer.TabIndex = 1;
         manufacturer.Text = "Manufacturer: Sample Vendor Ltd.";
         // 
         // buttonpanel
         // 
         buttonpanel.Controls.Add(reviewbutton);
         buttonpanel.Location = new System.Drawing.Point(296, 24);
         buttonpanel.Name = "buttonpanel";
         buttonpanel.Size = new System.Drawing.Size(96, 120);
         buttonpanel.TabIndex = 4;
         // 
         // reviewbutton
         // 
         reviewbutton.Location = new System.Drawing.Point(24, 48);
         reviewbutton.Name = "reviewbutton";
         reviewbutton.Size = new System.Drawing.Size(56, 23);
         reviewbutton.TabIndex = 0;
         reviewbutton.Text = "Remove";
         // 
         // packagename
         // 
         packagename.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
         packagename.Location = new System.Drawing.Point(0, 0);
         packagename.Name = "packagename";
         packagename.TabIndex = 5;
         packagename.Text = "Package Name";
         // 
         // ReviewUpdate
         // 
         this.Controls.Add(packagename);
         this.Controls.Add(buttonpanel);
         this.Controls.Add(properties);
         this.Name = "ReviewUpdate";
         properties.ResumeLayout(false);
         buttonpanel.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      public Update UpdateDetails
      {
         get{ return updatedetails;}
      }

      public long DiskSize
      {
         // Reads through updatedetails.Package, so an Update must have been supplied.
         get{ return updatedetails.Package.DiskSpaceNeeded.Space;}
      }
      
      #region "NLS and size&position of text" 
      private void AdjustComponent()
      {
         logger.Information("Adjusting ReviewUpdate");
         //We need to do it in this way, to wrap packagename
         SetNLSTexts();
         packagename.Width = this.Width;
         this.BackColor = System.Drawing.SystemColors.Window;
         packagename.Size = Tools.GetOptimumSize(packagename);
         //We correct the height a little so packagename fits well
         minheight = packagename.Height + 2; 
         properties.Location = new Point(0,minheight-1);
         // Each label is shrunk to its one-line text so that ArrangeItems can compare real widths
         // when choosing a layout.
         manufacturer.Size = Tools.GetLineSize(manufacturer);
         version.Size = Tools.GetLineSize(version);
         size.Size = Tools.GetLineSize(size);
         details.Size = Tools.GetLineSize(details);
         license.Size = Tools.GetLineSize(license);
         reviewbutton.Size = Tools.GetLineSize(reviewbutton);
         ArrangeItems();
         // The handler is attached only after the first arrangement, so later resizes re-run
         // ArrangeItems.
         this.SizeChanged += new EventHandler(AdjustSize);
      }
      #endregion

      private void SetNLSTexts()
      {
         logger.Information("Loading ReviewUpdate NLS Strings");
         details.Text = ResourcesManager.GetString("PKL_DETAILS_TEXT");
         license.Text = ResourcesManager.GetString("PKL_LICENSE_TEXT");
         // These texts do not overlap those set in UseDetails, so running both in either order
         // keeps both sets of texts.
         reviewbutton.Text = ResourcesManager.GetString("REMOVE_TEXT");
      }

      #region "Location and size of components"
      private void ArrangeItems()
      {
         logger.Information("Arranging ReviewUpdate components");
         packagename.Size = Tools.GetOptimumSize(packagename);
         minheight = packagename.Height + 2; 
         properties.Location = new Point(0,minheight-1);
         reviewbutton.Size = Tools.GetLineSize(reviewbutton);
         
         // The button panel is 15 px wider than the button, and properties takes the rest of the
         // width.
         buttonpanel.Width = reviewbutton.Width + 15;         
         properties.Width = (this.Width - buttonpanel.Width);
         int x=10;
         int y=5;
         bool avlicense = updatedetails.LicenseAvailable;
         // Rows are stacked when manufacturer and version do not fit side by side. For example,
         // with properties width 280, manufacturer width 160 and version width 104:
         // 160+104+20=284>280, so they stack. With width 300 they share a row, and version sits at
         // x=10+160+10=180.
         if ((manufacturer.Width + version.Width + 20 > properties.Width) ||
            (size.Width + 20 > properties.Width))
         {
            manufacturer.Location = new Point(x,y);
            y += manufacturer.Height +5;
            version.Location = new Point(x,y);
            y += version.Height +5;
            size.Location = new Point(x,y);
            y += size.Height +5;
         }
         else
         {
            manufacturer.Location = new Point(x,y);
            version.Location = new Point(x + manufacturer.Width + 10, y);
            y += version.Height +5;
            size.Location = new Point(x,y);
            y += size.Height +5;
         }
         // dl is the right edge of the links row, used to test whether license fits beside
         // details.
         int dl = x + details.Width;
         details.Location = new Point(x,y);
         if (avlicense)
         {
            // License goes 10 px right of details if it ends before the properties edge; otherwise
            // it moves to a new line under details.
            if ((dl+10+license.Width) < properties.Width)
            {
               license.Location = new Point(dl+10,y);
               dl+=(10+license.Width);
               y += license.Height;
            }
            else
            {
               y += details.Height +5;
               dl = x + license.Width;
               license.Location = new Point(x,y);
               y += license.Height;
            }
         }
         else
         {
            y+= details.Height;
         }
         // y is now the content height; the whole panel adds minheight for the package-name row
         // above it.
         properties.Height = y;
         buttonpanel.Height = y;
         this.Height = y + (minheight);
         buttonpanel.Location = new Point(this.Width-buttonpanel.Width,minheight-1); 
         // The button is placed 5 px from the panel's left edge and centred vertically in the
         // button panel.
         reviewbutton.Location = new Point(5,buttonpanel.Height/2-reviewbutton.Height/2);
      }
      #endregion

      #region "Events" 

      private void AdjustSize(Object sender, EventArgs args)
      {
         ArrangeItems();
      }

      private void UseDetails()
      {
         logger.Information("Populating ReviewUpdate with Update details.");
         // Both links stay hidden while texts are filled; details is then shown, and license is
         // shown only if the update reports a license.
         details.Visible = false;
         license.Visible = false;
         packagename.Text = updatedetails.Description;
         manufacturer.Text = ResourcesManager.GetString("PKL_MFR_TEXT", updatedetails.Package.Vendor.VendorValue);
         version.Text = ResourcesManager.GetString("PKL_VERSION_TEXT", updatedetails.Package.Version);
         size.Text = ResourcesManager.GetString("PKL_SIZE_TEXT", Tools.GetBytesSize(updatedetails.Package.DiskSpaceNeeded.Space));
         details.Visible = true;
         if (updatedetails.LicenseAvailable)
         {
            license.Visible = true;
         }
      }
   
      protected override void OnPaint(PaintEventArgs e)
      {
         // Draws a one-pixel separator along the bottom row before the base painting runs.
         e.Graphics.DrawLine(new Pen(SystemColors.ActiveBorder),0,this.Height-1,this.Width-1,this.Height-1);
         base.OnPaint(e);
      }

      public void SetDetailsAction(EventHandler eh)
      {
         details.Click += eh;
      }

      public void SetLicenseAction(EventHandler eh)
      {
         license.Click += eh;
      }

      public void SetReviewAction(EventHandler eh)
      {
         reviewbutton.Click += eh;
      }
      
      /// <summary>
      /// Reads entries 0, 1 and 3 for details, license and remove, so the array needs at least four
      /// elements; entry 2 is not read.
      /// </summary>
      public void SetUpdateActions(EventHandler[] eh)
      {
         details.Click += eh[0];
         license.Click += eh[1];
         reviewbutton.Click += eh[3];    
      }

      #endregion

   }
}

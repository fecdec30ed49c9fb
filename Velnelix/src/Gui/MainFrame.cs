/*
 * Main application window: a masthead and menu across the top, a navigation pane docked on the
 * left, and an action panel on the right where screens are swapped in and out. After the designer
 * layout is built, initialize replaces the placeholder texts and sets the startup size. Assigning
 * a screen adds its control to the action panel the first time, then toggles visibility so only
 * the current screen shows. KeyPreview routes Ctrl shortcuts to navigation items, and closing can
 * ask for confirmation when a navigation pane is present.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Velnelix.Gui.CustomControls;
using Velnelix.Gui.Messages;
using Velnelix.Gui.Util;
using Velnelix.Log;
using Velnelix.Gui.Screens;
using Telrevex.Nls;

namespace Velnelix.Gui
{
    /// <summary>
    /// This is the main frame of the application, where all screens are 
    /// shown
    /// </summary>
    public class MainFrame:Form
    {
        /// <summary>
        /// Gap in pixels kept between a screen and each edge of pnlAction; addScreen uses both
        /// values twice, once per side.
        /// </summary>
        private const int HMargin = 20;
        private const int VMargin = 20;

        /// <summary>
        /// Null until the first screen is assigned; only showCurrentScreen writes it.
        /// </summary>
        IScreen currentScreen = null;
        /// <summary>
        /// OnFormClosing treats null here as the case with no navigation pane and skips the
        /// confirmation.
        /// </summary>
        NavigationPane navigationPane = null;

        /// <summary>
        /// Strings that vary by language come from transTexts; the product and application names
        /// come from noTransTexts.
        /// </summary>
        StringRepository transTexts = ResourcesManager.TranslatedStrings;
        StringRepository noTransTexts = ResourcesManager.NoTranslatedStrings;

        Telrevex.Log.ILogger logger = LogManager.Logger;

        #region Screen components
        private Masthead masthead;
        private MainMenu mainMenu;
        private MenuItem mniHelp;
        private MenuItem mniShowHelp;
        private MenuItem mniAbout;
        private Panel pnlSeparator;
        private Panel pnlNavigation;
        private Splitter splitter;
        private Panel pnlMain;
        private Panel pnlAction;
        private System.ComponentModel.Container components;
        #endregion

        public MainFrame()
        {
            // InitializeComponent must run first, because initialize writes to the menu items and
            // masthead it creates.
            InitializeComponent();
            initialize();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.masthead = new Velnelix.Gui.CustomControls.Masthead();
            this.mainMenu = new MainMenu();
            this.mniHelp = new System.Windows.Forms.MenuItem();
            this.mniShowHelp = new System.Windows.Forms.MenuItem();
            this.mniAbout = new System.Windows.Forms.MenuItem();
            this.pnlSeparator = new System.Windows.Forms.Panel();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.splitter = new System.Windows.Forms.Splitter();
            this.pnlAction = new System.Windows.Forms.Panel();
            this.pnlNavigation = new System.Windows.Forms.Panel();
            this.pnlMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // masthead
            // 
            this.masthead.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.masthead.BackColor = System.Drawing.Color.Black;
            this.masthead.Location = new System.Drawing.Point(0, 0);
            this.masthead.Name = "masthead";
            this.masthead.Size = new System.Drawing.Size(720, 39);
            this.masthead.TabIndex = 0;
            this.masthead.Title = "<Update Retriever>";
            // 
            // mainMenu
            // 
            this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                      this.mniHelp});
            // 
            // mniHelp
            // 
            this.mniHelp.Index = 0;
            this.mniHelp.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                                    this.mniShowHelp,
                                                                                    this.mniAbout});
            this.mniHelp.Text = "<Help>";
            // 
            // mniShowHelp
            // 
            this.mniShowHelp.Index = 0;
            this.mniShowHelp.Shortcut = System.Windows.Forms.Shortcut.F1;
            this.mniShowHelp.Text = "<Help>";
            this.mniShowHelp.Click += new System.EventHandler(this.mniShowHelp_Click);
            // 
            // mniAbout
            // 
            this.mniAbout.Index = 1;
            this.mniAbout.Text = "<About>";
            this.mniAbout.Click += new System.EventHandler(this.mniAbout_Click);
            // 
            // pnlSeparator
            // 
            this.pnlSeparator.Location = new System.Drawing.Point(0, 40);
            this.pnlSeparator.Name = "pnlSeparator";
            this.pnlSeparator.Size = new System.Drawing.Size(720, 1);
            this.pnlSeparator.TabIndex = 1;
            // 
            // pnlMain
            // 
            this.pnlMain.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlMain.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.pnlMain.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                                  this.splitter,
                                                                                  this.pnlAction,
                                                                                  this.pnlNavigation});
            this.pnlMain.Location = new System.Drawing.Point(0, 40);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(720, 426);
            this.pnlMain.TabIndex = 2;
            // 
            // splitter
            // 
            this.splitter.BackColor = System.Drawing.SystemColors.ControlText;
            this.splitter.Enabled = false;
            this.splitter.Location = new System.Drawing.Point(205, 0);
            this.splitter.MinSize = 205;
            this.splitter.Name = "splitter";
            this.splitter.Size = new System.Drawing.Size(3, 426);
            this.splitter.TabIndex = 2;
            this.splitter.TabStop = false;
            // 
            // pnlAction
            // 
            this.pnlAction.BackColor = System.Drawing.SystemColors.Window;
            this.pnlAction.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlAction.Location = new System.Drawing.Point(205, 0);
            this.pnlAction.Name = "pnlAction";
            this.pnlAction.Size = new System.Drawing.Size(515, 426);
            this.pnlAction.TabIndex = 1;
            // 
            // pnlNavigation
            // 
            this.pnlNavigation.BackColor = System.Drawing.SystemColors.Window;
            this.pnlNavigation.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlNavigation.Location = new System.Drawing.Point(0, 0);
            this.pnlNavigation.Name = "pnlNavigation";
            this.pnlNavigation.Size = new System.Drawing.Size(205, 426);
            this.pnlNavigation.TabIndex = 0;
            // 
            // MainFrame
            // 
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = ((System.Drawing.Size)(new System.Drawing.Size(712, 466)));
            this.MinimumSize = new Size(712,466);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                          this.pnlMain,
                                                                          this.pnlSeparator,
                                                                          this.masthead});
            this.Menu = this.mainMenu;
            this.Name = "MainFrame";
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "<ZalneRia Update Retriever>";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainFrame_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MainFrame_KeyPress);
            this.pnlMain.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// The current screen
        /// </summary>
        public IScreen CurrentScreen
        {
            get { return currentScreen; }
            set 
            {
                // The getter can return null before the first assignment, but null can never be
                // assigned, so once a screen is shown one always stays current.
                if (value == null)
                {
                    throw new NullReferenceException(
                        "The current screen can not be null");
                }
                // The field is not set here; showCurrentScreen sets it, and only when the screen
                // differs from the current one.
                showCurrentScreen(value);
            }
        }

        /// <summary>
        /// The navigation pane
        /// </summary>
        public NavigationPane NavPane
        {
            get { return navigationPane; }
            set 
            { 
                navigationPane = value; 
                // Assigning null stores null and adds nothing to the panel.
                setNavigationPane();
            }
        }


        /// <summary>
        /// Masthead of the screen
        /// </summary>
        public Masthead Masthead
        {
            get { return masthead; }
        }

        private void setNavigationPane()
        {
            if (navigationPane != null)
            {
                // Suspending layout lets the docking change and the add cause a single layout
                // pass.
                this.SuspendLayout();
                // Fill makes the pane take all of pnlNavigation, which is docked left at 205
                // pixels wide.
                navigationPane.Dock = DockStyle.Fill;
                pnlNavigation.Controls.Add(navigationPane);
                this.ResumeLayout();
            }
        }
        private void setComponentsTexts()
        {
            // Replaces the bracketed placeholder texts set by the designer.
            this.Text = noTransTexts["PRODUCT_NAME_TEXT"];
            masthead.Title = noTransTexts["APPLICATION_NAME_TEXT"];

            mniHelp.Text = transTexts["HM_HELP_TEXT"];
            mniShowHelp.Text = transTexts["HM_HELP_TEXT"];
            mniAbout.Text = transTexts["HM_ABOUT_TEXT"];
        }
        /// <summary>
        /// Performs all control initializations
        /// </summary>
        private void initialize()
        {
            Icon = ResourcesManager.AppIcon;
            setComponentsTexts();
            // Overrides the designer's 712x466 client size; OnLoad later derives the minimum size
            // from this size.
            Size = new Size(900,548);
            // With KeyPreview on, the form's KeyDown and KeyPress handlers run before the focused
            // child control's, so the shortcuts work from any screen.
            KeyPreview=true;
        }


        /// <summary>
        /// Places the screen in the main area
        /// </summary>
        /// <param name="screen">The screen to show</param>
        private void showCurrentScreen(IScreen screen)
        {
            //do not change the screen if the screen has not changed
            if (currentScreen != screen)
            {
                // The incoming control is hidden before it is added, so it only appears once the
                // old screen is hidden.
                screen.Control.Visible = false;
      
                if (currentScreen != null)
                {
                    currentScreen.Control.Visible = false;
                }

                // Each screen's control is added only once; later switches just toggle Visible, so
                // the control keeps its state between visits.
                if (!pnlAction.Controls.Contains(screen.Control))
                {
                    addScreen(screen);
                }

                currentScreen = screen;
                currentScreen.Control.Visible = true;
            }
        }
        
        /// <summary>
        /// Changes the size of the screen to fit inside the main panel
        /// </summary>
        /// <param name="screen">The screen to resize</param>
        private void addScreen(IScreen screen)
        {
            Control control = screen.Control;

            pnlAction.SuspendLayout();

            // With pnlAction at its designer size of 515x426, the screen lands at (20,20) with
            // size 475x386.
            control.Location = new Point(HMargin, VMargin);

            control.Size = new Size(pnlAction.Width - (HMargin*2), pnlAction.Height -(VMargin*2));

            // Anchoring to all four sides keeps the 20-pixel margins as pnlAction resizes with the
            // window.
            control.Anchor = AnchorStyles.Top | 
                            AnchorStyles.Bottom | 
                            AnchorStyles.Left | 
                            AnchorStyles.Right;

            pnlAction.Controls.Add(control);
            
            pnlAction.ResumeLayout();
        }

        protected override void OnLoad(EventArgs e)
        {
            //Set Main Window Size
            MinimumSize = new Size(Size.Width - 1,Size.Height - 1);
            // The minimum size is set just above, one pixel below the startup size, so 900x548
            // gives 899x547 and the window can't shrink noticeably below its opening size.
            base.OnLoad(e);
        }

        /// <summary>
        /// When the user closes the full program and the settings ask for it, the user confirms
        /// first; No keeps the window open. The pick list and summary of the unattended run,
        /// which have no navigation pane, close without asking.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The conditions short-circuit, so the message box only appears for a user close with
            // a navigation pane present and the setting on; any answer except Yes cancels the
            // close.
            if (e.CloseReason == CloseReason.UserClosing && navigationPane != null &&
                GuiController.Instance.Model.AskBeforeClosing &&
                VelnelixMessageBox.ShowMessage(transTexts["MF_ASK_BEFORE_CLOSING_TEXT"],
                    noTransTexts["PRODUCT_NAME_TEXT"], transTexts["MASTHEAD_WARNING"],
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                e.Cancel = true;
            }
            // The base call raises FormClosing for subscribers, who see Cancel as already decided.
            base.OnFormClosing(e);
        }

        private void mniShowHelp_Click(object sender, EventArgs e)
        {
            logger.Information("Calling Help from menu");
            // Also reached through F1, the shortcut given to this menu item in
            // InitializeComponent.
            GuiController.Instance.ShowHelp();
        }

        private void MainFrame_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar.Equals(Keys.F1))
            {
                logger.Information("Calling Help with F1");
                GuiController.Instance.ShowHelp();
            }
        }

        private void mniAbout_Click(object sender, EventArgs e)
        {
            About about = About.Instance;
            // ShowDialog is modal, so the main frame stays blocked until the About window closes.
            about.ShowDialog();
            about.BringToFront();
        }

        /// <summary>
        /// Key down detection for shortcut usage.
        ///     Ctrl-G: Get new Packages
        ///     Ctrl-U: View Updates
        ///     Ctrl-R: Create Report Screen
        ///     Ctrl-I: Import Packages Screen
        ///     Ctrl-X: Export Updates Screen
        ///     Ctrl-S: Schedule Updates Screen
        ///     Ctrl-H: View Hidden Updates
        ///     Ctrl-E: Create Options Screen
        ///     Ctrl-T: Create View History Screen
        /// </summary>
        private void MainFrame_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Ctrl combinations are handled; other keys fall through to the focused control.
            if (e.Control)
            {
                // Stays null for unmapped keys and for F, V and W, whose cases do nothing, so no
                // item is clicked.
                NavigationItem navigationItem = null;

                switch (e.KeyCode)
                {
                    case Keys.G:
                    {
                        navigationItem = navigationPane.GetNewPackages;
                        break;
                    }
                    case Keys.U:
                    {
                        navigationItem = navigationPane.PackageView;
                        break;
                    }
                    case Keys.R:
                    {
                        navigationItem = navigationPane.CreateReport;
                        break;
                    }
                    case Keys.I:
                    {
                        navigationItem = navigationPane.ImportPackages;
                        break;
                    }
                    case Keys.X:
                    {
                        navigationItem = navigationPane.ExportUpdates;
                        break;
                    }
                    case Keys.S:
                    {
                        navigationItem = navigationPane.ScheduleUpdates;
                        break;
                    }
                    case Keys.H:
                    {
                        navigationItem = navigationPane.HiddenPackageView;
                        break;
                    }
                    case Keys.E:
                    {
                        navigationItem = navigationPane.ModifySettings;
                        break;
                    }
                    case Keys.T:
                    {
                        navigationItem = navigationPane.ViewHistory;
                        break;
                    }
                    case Keys.F:
                    {
                        break;
                    }
                    case Keys.V:
                    {
                        break;
                    }
                    case Keys.W:
                    {
                        break;
                    }
                }
                // A disabled navigation item is skipped, so a shortcut cannot open a screen the
                // pane currently disables.
                if ((navigationItem != null) && (navigationItem.Enabled))
                {
                    try
                    {
                        navigationItem.DoClick();
                    }
                    catch (Exception exp)
                    {
                        // The exception is logged and not rethrown, so a failing screen switch
                        // does not escape the key handler.
                        logger.Error("The screen could not be set", exp);
                    }

                }
            }
        }
    }
}

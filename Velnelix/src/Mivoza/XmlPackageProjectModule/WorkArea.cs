/*
 * Hosts the six sections of a package project as overlapping child controls and shows one at a
 * time. The constructor creates every section, sizes it, and adds it hidden. Setting
 * CurrentSection hides the previous section, then shows, selects and docks the new one. Sections
 * returns the sections in a fixed order built once on first read, so the section fields must exist
 * before it is enumerated.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Velnelix.Mivoza.XmlPackageProjectModule
{
	public class WorkArea : UserControl
	{
		private const int SectionLeft = 10;
		private const int SectionTop = 10;

		/// <summary>
		/// Built lazily by Sections, it keeps whatever the section fields hold at the first read,
		/// so it must not be read before initialize has created them.
		/// </summary>
		private ProjectModule.IProjectSection[] sections;
		/// <summary>
		/// Stays null until the first assignment. The setter tolerates null because
		/// setSectionVisibility ignores anything that is not a UserControl.
		/// </summary>
		private ProjectModule.IProjectSection currentSection;

        private InstallSection installSection;
        private SeveritySection severitySection;
        private IdentificationSection identificationSection;
        private FilesSection filesSection;
        private DetectInstallSection detectInstallSection;
        private DependenciesSection dependenciesSection;

		private System.ComponentModel.Container components = null;

		public WorkArea()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Runs after InitializeComponent, so this.Width and this.Height already hold the
			// designer size that initialize uses to size the sections.
			initialize();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			this.AutoScroll = true;
			this.Name = @"WorkArea";
			this.Size = new System.Drawing.Size(389, 320);
		}
		#endregion

		public IdentificationSection Identification
		{
			get
			{
				return identificationSection;
			}
		}

        public DetectInstallSection DetectInstall
        {
            get
            {
                return detectInstallSection;
            }
        }

        public DependenciesSection Dependencies
        {
            get
            {
                return dependenciesSection;
            }
        }

        public SeveritySection Severity
        {
            get
            {
                return severitySection;
            }
        }

		public InstallSection Install
		{
			get
			{
				return installSection;
			}
		}

		public FilesSection Files
		{
			get
			{
				return filesSection;
			}
		}

		public ProjectModule.IProjectAction[] Actions
		{
			get
			{
				return null;
			}
		}

		public ProjectModule.IProjectSection[] Sections
		{
			get
			{
				if( sections == null )
				{
					// This order is the order initialize adds the controls in and the order
					// callers of Sections see.
					sections = new ProjectModule.IProjectSection[]
						{
							identificationSection,
							detectInstallSection,
							dependenciesSection,
							severitySection,
							installSection,
							filesSection
						};
				}

				return sections;
			}
		}

		public ProjectModule.IProjectSection CurrentSection
		{
			get
			{
				return currentSection;
			}
			set
			{
				// Hiding the old section first keeps only one section visible. On the first
				// assignment currentSection is null and this call does nothing.
				setSectionVisibility( currentSection, false );
				currentSection = value;
				setSectionVisibility( currentSection, true );
			}
		}

		public Telrevex.Log.ILogger Logger
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		private void initialize()
		{
			installSection = new InstallSection();
			severitySection = new SeveritySection();
			identificationSection = new IdentificationSection();
			filesSection = new FilesSection();
            detectInstallSection = new DetectInstallSection();
            dependenciesSection = new DependenciesSection();
		 
			// Every section gets the same top-left point, so they overlap and visibility alone
			// decides which one is seen.
			Point sectionLocation = new Point( SectionLeft, SectionTop );

			this.SuspendLayout();

			foreach( ProjectModule.IProjectSection section in Sections )
			{
				// Each section is expected to be a UserControl. Any other type gives null here and
				// fails on the next line.
				UserControl section_controll = section as UserControl;

				section_controll.Location = sectionLocation;
				// With the designer width of 389 and SectionLeft of 10, each section is 369 wide,
				// leaving a 10-pixel margin on both sides. The right anchor keeps that margin when
				// the control is resized.
				section_controll.Width = this.Width - (SectionLeft * 2);
				section_controll.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
	
				if( hasRuleEditor( section ) )
				{
					// Rule-editor sections also take the full height, 320 - 20 = 300, and the
					// bottom anchor lets them stretch vertically.
					section_controll.Height = this.Height - (SectionTop * 2);
					section_controll.Anchor = section_controll.Anchor | AnchorStyles.Bottom;
				}

				// Sections stay hidden until CurrentSection is set to them.
				section_controll.Visible = false;
				this.Controls.Add( section_controll );
			}
			
			this.ResumeLayout();
		}

		private bool hasRuleEditor( ProjectModule.IProjectSection section )
		{
			// Three section types count as having a rule editor. The other three keep their
			// designed height.
			return section is DependenciesSection ||
				section is DetectInstallSection ||
				(section as SeveritySection) != null;
		}

		private void setSectionVisibility( ProjectModule.IProjectSection section, bool visible )
		{
			UserControl userControlSection = section as UserControl;

			if( userControlSection != null )
			{
				userControlSection.Visible = visible;
                userControlSection.Select();
				userControlSection.AutoScroll = true;
	
				// Fill docking, applied on both show and hide, overrides the location and anchors
				// set in initialize, so the shown section fills the work area.
				userControlSection.Dock = DockStyle.Fill;
			}
		}

	}
}

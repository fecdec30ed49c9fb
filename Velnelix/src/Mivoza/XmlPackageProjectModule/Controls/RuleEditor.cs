using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Telrevex.XmlPackageProcessor;
using Velnelix.Gui.CustomControls;
using Velnelix.Mivoza.DetectionMethods;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Elements;

namespace Velnelix.Mivoza.XmlPackageProjectModule.Controls
{
	/// <summary>
	/// Edits a rule: a tree of And, Or and Not enclosures and detection methods on the left, the
	/// editor of the selected detection method on the right. OR'ed _FileExists rules are edited as
	/// one FileExistsGroup and written back as the Or (or the single rule) they came from.
	/// </summary>
	public class RuleEditor : UserControl, IXmlPackageProjectControl
	{
		#region Declarations
		private TreeView tvRules;
		private Panel tpnlEditor;
		private Panel tpnlButtons;
		private VelnelixButton tbtAdd;
		private VelnelixButton tbtRemove;
		private ContextMenu cmAdd;
		private Splitter splitter;
		private Telrevex.Nls.StringRepository transTexts = Resources.TranslatedTexts;
		/// <summary>
		/// The editor of each method node, created when the node is built.
		/// </summary>
		private Hashtable editors = new Hashtable();
		private bool includeCoreq = true;
		private Status status = Status.Success;
		private System.ComponentModel.Container components = null;

		public event EventHandler ContentChange = new EventHandler(RuleEditor_EventHandler);
		public event EventHandler ControlStatusChange = new EventHandler(RuleEditor_EventHandler);
		#endregion

		#region Construction
		public RuleEditor()
		{
			InitializeComponent();
			setComponentsTexts();
			createAddMenu();
		}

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

		private void InitializeComponent()
		{
			this.tvRules = new TreeView();
			this.tpnlEditor = new Panel();
			this.tpnlButtons = new Panel();
			this.tbtAdd = new VelnelixButton();
			this.tbtRemove = new VelnelixButton();
			this.cmAdd = new ContextMenu();
			this.splitter = new Splitter();
			this.SuspendLayout();
			this.tbtAdd.Location = new Point(0, 3);
			this.tbtAdd.Size = new Size(90, 23);
			this.tbtAdd.Name = "tbtAdd";
			this.tbtAdd.Click += new EventHandler(this.tbtAdd_Click);
			this.tbtRemove.Location = new Point(95, 3);
			this.tbtRemove.Size = new Size(90, 23);
			this.tbtRemove.Name = "tbtRemove";
			this.tbtRemove.Click += new EventHandler(this.tbtRemove_Click);
			this.tpnlButtons.Controls.Add(this.tbtAdd);
			this.tpnlButtons.Controls.Add(this.tbtRemove);
			this.tpnlButtons.Dock = DockStyle.Top;
			this.tpnlButtons.Height = 30;
			this.tvRules.Dock = DockStyle.Left;
			this.tvRules.HideSelection = false;
			this.tvRules.Name = "tvRules";
			this.tvRules.Width = 180;
			this.tvRules.AfterSelect += new TreeViewEventHandler(this.tvRules_AfterSelect);
			this.splitter.Dock = DockStyle.Left;
			this.tpnlEditor.AutoScroll = true;
			this.tpnlEditor.Dock = DockStyle.Fill;
			this.tpnlEditor.Name = "tpnlEditor";
			this.Controls.Add(this.tpnlEditor);
			this.Controls.Add(this.splitter);
			this.Controls.Add(this.tvRules);
			this.Controls.Add(this.tpnlButtons);
			this.Name = "RuleEditor";
			this.Size = new Size(400, 400);
			this.ResumeLayout(false);
		}
		#endregion

		#region Properties
		/// <summary>
		/// The rule; null when the tree is empty. Setting null clears the tree.
		/// </summary>
		public IRule Rule
		{
			get
			{
				if (tvRules.Nodes.Count == 0)
				{
					return null;
				}
				return UngroupFileExists(buildRule(tvRules.Nodes[0]));
			}
			set
			{
				tvRules.Nodes.Clear();
				foreach (Control editor in editors.Values)
				{
					editor.Dispose();
				}
				editors.Clear();
				tpnlEditor.Controls.Clear();
				if (value != null)
				{
					tvRules.Nodes.Add(buildNode(GroupFileExists(value)));
					tvRules.ExpandAll();
				}
				validate();
			}
		}

		/// <summary>
		/// Whether the Coreq method can be added; DetectInstall has no Coreq.
		/// </summary>
		public bool IncludeCoreq
		{
			get { return includeCoreq; }
			set { includeCoreq = value; createAddMenu(); }
		}

		public Status ControlStatus
		{
			get { return status; }
		}
		#endregion

		#region FileExists groups
		/// <summary>
		/// Returns the rule with every Or of _FileExists rules, and every _FileExists rule outside
		/// such an Or, turned into a FileExistsGroup.
		/// </summary>
		public static IRule GroupFileExists(IRule rule)
		{
			if (rule is _FileExistsElement)
			{
				FileExistsGroup group = new FileExistsGroup();
				group.AddDetectionMethod(rule);
				return group;
			}
			ILogicalEnclosure enclosure = rule as ILogicalEnclosure;
			if (enclosure == null)
			{
				return rule;
			}
			if (rule is OrElement && enclosure.Rules.Count > 0 && allFileExists(enclosure.Rules))
			{
				FileExistsGroup group = new FileExistsGroup();
				group.Expression = enclosure;
				return group;
			}
			RuleList rules = new RuleList();
			foreach (IRule r in enclosure.Rules)
			{
				rules.Insert(rules.Count, GroupFileExists(r));
			}
			enclosure.Rules = rules;
			return rule;
		}

		/// <summary>
		/// The reverse of GroupFileExists: each FileExistsGroup becomes its single _FileExists rule
		/// or the Or of its rules.
		/// </summary>
		public static IRule UngroupFileExists(IRule rule)
		{
			FileExistsGroup group = rule as FileExistsGroup;
			if (group != null)
			{
				return group.Expression.Rules.Count == 0 ? null : group.DetectionMethod;
			}
			ILogicalEnclosure enclosure = rule as ILogicalEnclosure;
			if (enclosure != null)
			{
				RuleList rules = new RuleList();
				foreach (IRule r in enclosure.Rules)
				{
					IRule ungrouped = UngroupFileExists(r);
					if (ungrouped != null)
					{
						rules.Insert(rules.Count, ungrouped);
					}
				}
				enclosure.Rules = rules;
			}
			return rule;
		}

		private static bool allFileExists(RuleList rules)
		{
			foreach (IRule r in rules)
			{
				if (!(r is _FileExistsElement))
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The editor of a detection method, or null for a rule no editor handles (kept as read).
		/// </summary>
		public static IDetectionMethodEditor CreateEditor(IRule rule)
		{
			if (rule is _BiosElement) return new Bios();
			if (rule is _BiosDateElement) return new BiosDate();
			if (rule is _CoreqElement) return new Coreq();
			if (rule is _DriverElement) return new Driver();
			if (rule is _EmbeddedControllerVersionElement) return new EmbeddedControllerVersion();
			if (rule is _ExternalDetectionElement) return new ExternalDetection();
			if (rule is FileExistsGroup) return new FileExists();
			if (rule is _FileVersionElement) return new FileVersion();
			if (rule is _FreeSpaceElement) return new FreeSpace();
			if (rule is _HDDElement) return new HDD();
			if (rule is _IoctlElement) return new Ioctl();
			if (rule is _MemDetectElement) return new MemDetect();
			if (rule is _OSNLangElement) return new OSNativeLang();
			if (rule is _OpticalDriveDetectionElement) return new OpticalDriveDetection();
			if (rule is _RegistryKeyValueElement) return new RegistryKeyValue();
			if (rule is _SupportedSystemsElement) return new SupportedSystems();
			if (rule is _SystemVendorElement) return new SystemVendor();
			return null;
		}

		private TreeNode buildNode(IRule rule)
		{
			TreeNode node = new TreeNode(ruleText(rule));
			node.Tag = rule;
			ILogicalEnclosure enclosure = rule as ILogicalEnclosure;
			if (enclosure != null)
			{
				foreach (IRule r in enclosure.Rules)
				{
					node.Nodes.Add(buildNode(r));
				}
			}
			else
			{
				IDetectionMethodEditor editor = CreateEditor(rule);
				if (editor != null)
				{
					editor.Rule = rule;
					editor.ContentChange += new EventHandler(this.editor_ContentChange);
					editor.ControlStatusChange += new EventHandler(this.editor_ControlStatusChange);
					editors[node] = editor;
				}
			}
			return node;
		}

		private IRule buildRule(TreeNode node)
		{
			IRule rule = (IRule)node.Tag;
			ILogicalEnclosure enclosure = rule as ILogicalEnclosure;
			if (enclosure != null)
			{
				RuleList rules = new RuleList();
				foreach (TreeNode child in node.Nodes)
				{
					rules.Insert(rules.Count, buildRule(child));
				}
				enclosure.Rules = rules;
				return rule;
			}
			IDetectionMethodEditor editor = editors[node] as IDetectionMethodEditor;
			return editor != null ? editor.Rule : rule;
		}

		private string ruleText(IRule rule)
		{
			string name = rule is FileExistsGroup ? "FileExists" : rule.ElementName.TrimStart('_');
			return transTexts.GetString("RULE_" + name.ToUpper() + "_TEXT");
		}

		/// <summary>
		/// Adds the rule under the selected enclosure, beside the selected method, or as the root;
		/// a second root wraps both in an And.
		/// </summary>
		public void AddRule(IRule rule)
		{
			TreeNode node = buildNode(rule);
			TreeNode selected = tvRules.SelectedNode;
			if (tvRules.Nodes.Count == 0)
			{
				tvRules.Nodes.Add(node);
			}
			else
			{
				if (selected == null || !(selected.Tag is ILogicalEnclosure))
				{
					selected = selected != null ? selected.Parent : null;
				}
				if (selected == null)
				{
					TreeNode root = tvRules.Nodes[0];
					if (root.Tag is ILogicalEnclosure && !(root.Tag is NotElement))
					{
						selected = root;
					}
					else
					{
						tvRules.Nodes.Remove(root);
						selected = buildNode(new AndElement());
						selected.Nodes.Add(root);
						tvRules.Nodes.Add(selected);
					}
				}
				selected.Nodes.Add(node);
			}
			tvRules.ExpandAll();
			tvRules.SelectedNode = node;
			validate();
			ContentChange(this, EventArgs.Empty);
		}

		/// <summary>
		/// Removes the selected rule with everything under it.
		/// </summary>
		public void RemoveSelectedRule()
		{
			TreeNode selected = tvRules.SelectedNode;
			if (selected == null)
			{
				return;
			}
			removeEditors(selected);
			selected.Remove();
			tpnlEditor.Controls.Clear();
			validate();
			ContentChange(this, EventArgs.Empty);
		}

		private void removeEditors(TreeNode node)
		{
			Control editor = editors[node] as Control;
			if (editor != null)
			{
				editors.Remove(node);
				editor.Dispose();
			}
			foreach (TreeNode child in node.Nodes)
			{
				removeEditors(child);
			}
		}

		private void createAddMenu()
		{
			cmAdd.MenuItems.Clear();
			IRule[] rules = new IRule[] {new AndElement(), new OrElement(), new NotElement(),
				new _BiosElement(), new _BiosDateElement(), new _CoreqElement(), new _DriverElement(),
				new _EmbeddedControllerVersionElement(), new _ExternalDetectionElement(), new FileExistsGroup(),
				new _FileVersionElement(), new _FreeSpaceElement(), new _HDDElement(), new _IoctlElement(),
				new _MemDetectElement(), new _OSNLangElement(), new _OpticalDriveDetectionElement(),
				new _RegistryKeyValueElement(), new _SupportedSystemsElement(), new _SystemVendorElement()};
			foreach (IRule rule in rules)
			{
				if (rule is _CoreqElement && !includeCoreq)
				{
					continue;
				}
				MenuItem item = new MenuItem(ruleText(rule), new EventHandler(this.addMenuItem_Click));
				item.Tag = rule.GetType();
				cmAdd.MenuItems.Add(item);
			}
		}

		private void setComponentsTexts()
		{
			tbtAdd.Text = transTexts["RULE_ADD_TEXT"];
			tbtRemove.Text = transTexts["RULE_REMOVE_TEXT"];
		}

		/// <summary>
		/// The worst status of the method editors; an empty enclosure is an error.
		/// </summary>
		private void validate()
		{
			Status newStatus = Status.Success;
			foreach (IDetectionMethodEditor editor in editors.Values)
			{
				newStatus = editor.ControlStatus > newStatus ? editor.ControlStatus : newStatus;
			}
			if (tvRules.Nodes.Count > 0 && hasEmptyEnclosure(tvRules.Nodes[0]))
			{
				newStatus = Status.Error;
			}
			if (status != newStatus)
			{
				status = newStatus;
				ControlStatusChange(this, EventArgs.Empty);
			}
		}

		private bool hasEmptyEnclosure(TreeNode node)
		{
			if (node.Tag is ILogicalEnclosure && node.Nodes.Count == 0)
			{
				return true;
			}
			foreach (TreeNode child in node.Nodes)
			{
				if (hasEmptyEnclosure(child))
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region Eventhandlers
		private static void RuleEditor_EventHandler(object sender, EventArgs e)
		{
		}

		private void tvRules_AfterSelect(object sender, TreeViewEventArgs e)
		{
			tpnlEditor.Controls.Clear();
			Control editor = editors[e.Node] as Control;
			if (editor != null)
			{
				editor.Dock = DockStyle.Fill;
				tpnlEditor.Controls.Add(editor);
			}
			tbtRemove.Enabled = e.Node != null;
		}

		private void tbtAdd_Click(object sender, EventArgs e)
		{
			cmAdd.Show(tbtAdd, new Point(0, tbtAdd.Height));
		}

		private void addMenuItem_Click(object sender, EventArgs e)
		{
			Type type = (Type)((MenuItem)sender).Tag;
			AddRule((IRule)Activator.CreateInstance(type));
		}

		private void tbtRemove_Click(object sender, EventArgs e)
		{
			RemoveSelectedRule();
		}

		private void editor_ContentChange(object sender, EventArgs e)
		{
			ContentChange(this, e);
		}

		private void editor_ControlStatusChange(object sender, EventArgs e)
		{
			validate();
		}
		#endregion
	}
}

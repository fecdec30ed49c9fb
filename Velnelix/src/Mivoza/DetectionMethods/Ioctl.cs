/*
 * Edits an ioctl detection rule as a table of device rows, each holding a type, an index and a
 * parameter. Setting Rule copies the rule's devices into the list view. Reading Rule rebuilds the
 * rule's Devices array from the rows, so the table is the working copy and the element is
 * refreshed only on get. The add, update and cancel handlers fill or reset the type combo box and
 * the two text boxes, lower-casing parameters. ValidateTable flags an empty table and raises
 * ControlStatusChange only when the status changes.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;
using Velnelix.Mivoza.XmlPackageProjectModule;

namespace Velnelix.Mivoza.DetectionMethods
{
    /// <summary>
    /// This class offers the GUI, which enables BIOS Project Manager to design and modify the operation of ioctl detection method.
    /// </summary>
    public partial class Ioctl : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        /// <summary>
        /// Replaced on every Rule set, created empty in UpdateIoctlGui when null, and its Devices
        /// overwritten on every Rule get.
        /// </summary>
        private _IoctlElement ioctl;
        // Support list of parameters for ioctl rule
        private DeviceElement[] deviceElements;
        private readonly StringRepository transTexts = Resources.TranslatedTexts;
        private readonly StringRepository noTransTexts = Resources.NoTranslatedTexts;
        private readonly ErrorProvider errorOut = Resources.ErrorOut;
        /// <summary>
        /// Kept apart from errorOut, so clearing the index message never clears the table's
        /// empty-list error.
        /// </summary>
        private ErrorProvider indexError;
        /// <summary>
        /// Starts at the default Status value; ValidateTable compares against it to decide whether
        /// to raise ControlStatusChange.
        /// </summary>
        private Status status;

        public Ioctl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it fills labels, columns and combo items
            // created there.
            InitializeCustomizedComponent();
        }

        private void InitializeCustomizedComponent()
        {
            // Textbox
            tlbIoctlType.Text = transTexts["IOCTL_TYPE_TEXT"];
            tlbParameter.Text = transTexts["IOCTL_PARAMETER_TEXT"];
            tlbIndex.Text = transTexts["IOCTL_INDEX_TEXT"];

            // Table
            dlTable.ListView.Columns.Add(transTexts["IOCTL_TYPE_TEXT"], 100, HorizontalAlignment.Left);
            // The column order type, index, parameter is what the SubItems[1] and SubItems[2]
            // reads elsewhere rely on.
            dlTable.ListView.Columns.Add(transTexts["IOCTL_INDEX_TEXT"], 50, HorizontalAlignment.Left);
            dlTable.ListView.Columns.Add(transTexts["IOCTL_PARAMETER_TEXT"], 300, HorizontalAlignment.Left);

            // Type
            tcbType.Items.Clear();
            // These item texts are later parsed as DeviceType names in UpdateIoctlElement, and one
            // of them is matched against "WWAN" in tcbType_SelectedIndexChanged.
            tcbType.Items.AddRange(new string[]{noTransTexts["IOCTL_SMAPI_TEXT"],noTransTexts["IOCTL_SMBIOS_TEXT"],
                noTransTexts["IOCTL_WWAN_TEXT"]});
            // Raises SelectedIndexChanged, which sets whether the index box is enabled for the
            // first type.
            tcbType.SelectedIndex = 0;

            //Error Prompt
            indexError = new ErrorProvider();
            indexError.SetIconAlignment(ttbIndex, ErrorIconAlignment.MiddleRight);
            indexError.SetIconPadding(ttbIndex, 2);
            indexError.BlinkStyle = ErrorBlinkStyle.NeverBlink;
        }

        // CGCQ02 - Update IOCTL element
        private void UpdateIoctlElement()
        {
            // At least one device parameter should be added
            if (dlTable.ListView.Items.Count > 0)
            {
                // Row i becomes element i. A blank index cell becomes -1 and "2" becomes 2, so a
                // WWAN row, whose index is always blank, gets -1.
                deviceElements = new DeviceElement[dlTable.ListView.Items.Count];
                for (int i = 0; i < dlTable.ListView.Items.Count; i++)
                {
                    deviceElements[i] = new DeviceElement();
                    // Parsing ignores case and throws if the cell text is not a DeviceType name.
                    deviceElements[i].Type = (DeviceType)Enum.Parse(typeof(DeviceType),
                        dlTable.ListView.Items[i].Text, true);
                    deviceElements[i].Index =
                        string.IsNullOrEmpty(dlTable.ListView.Items[i].SubItems[1].Text) ?
                        -1 : Convert.ToInt32(dlTable.ListView.Items[i].SubItems[1].Text);
                    deviceElements[i].Parameter = dlTable.ListView.Items[i].SubItems[2].Text;
                }
                ioctl.Devices = deviceElements;
            }
            else
            {
                // An empty table gives an empty array, not null.
                ioctl.Devices = new DeviceElement[] { };
            }

            ValidateTable();
        }

        // CGCQ02 - Update IOCTL GUI
        private void UpdateIoctlGui()
        {
            // Initialize a new ioctl rule if no rule is allocated
            if (ioctl == null)
            {
                // A null value, or one that is not an _IoctlElement (the as cast yields null),
                // gives a fresh element, so the getter never returns null.
                ioctl = new _IoctlElement();
            }

            // The table is cleared first, so assigning Rule again shows only the new devices.
            dlTable.ListView.Items.Clear();

            // Add added ioctl rule's devices
            if (ioctl.Devices != null)
            {
                foreach (DeviceElement device in ioctl.Devices)
                {
                    ListViewItem item = new ListViewItem();
                    item.Text = device.Type.ToString();
                    // Devices without an index show a blank cell, which maps back to -1 when the
                    // rule is read.
                    item.SubItems.Add(device.HasIndex ? device.Index.ToString() : string.Empty);
                    // Lower-cased to match how added parameters are stored and how IsDeviceExist
                    // compares them.
                    item.SubItems.Add(device.Parameter.ToLowerInvariant());
                    dlTable.ListView.Items.Add(item);
                }
            }

            ValidateTable();
        }

        private void ValidateTable()
        {
            Status newStatus = Status.Success;

            // An empty table is an error and puts the list-empty message on the shared errorOut
            // provider.
            if (dlTable.Count == 0)
            {
                dlTable.SetError(errorOut, transTexts["IOCTL_LIST_EMPTY_ERROR"]);
                newStatus = Status.Error;
            }
            else
            {
                dlTable.QuitError();
            }

            // Fires only on a transition. Adding the first row moves Error to Success and fires
            // once; adding a second row fires nothing.
            if (status != newStatus)
            {
                status = newStatus;
                if (ControlStatusChange != null)
                {
                    ControlStatusChange(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Type and index must equal the cells exactly, while only the stored parameter is
        /// lower-cased before comparing.
        /// </summary>
        private bool IsDeviceExist(IEquatable<string> type, IEquatable<string> index, IEquatable<string> parameter)
        {
            foreach (ListViewItem i in dlTable.ListView.Items)
            {
                if (type.Equals(i.Text) &&
                    index.Equals(i.SubItems[1].Text) &&
                    parameter.Equals(i.SubItems[2].Text.ToLowerInvariant()))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns false for text Convert.ToInt32 cannot read or that exceeds the int range, such
        /// as "abc" or "99999999999", matching the conversion in UpdateIoctlElement.
        /// </summary>
        private static bool IsNumeral(string index)
        {
            try
            {
                Convert.ToInt32(index);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            return true;
        }

        #region IDetectionMethodEditor Members

        /// <summary>
        /// Get writes the table into the element before returning it. Set swaps the element and
        /// reloads the table.
        /// </summary>
        public IRule Rule
        {
            get
            {
                UpdateIoctlElement();
                return ioctl;
            }
            set
            {
                ioctl = value as _IoctlElement;
                UpdateIoctlGui();
            }
        }

        #endregion

        #region IXmlPackageProjectControl members

        /// <summary>
        /// The empty static handlers keep these events non-null, so ContentChange can be invoked
        /// with no null check.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public event EventHandler ContentChange = Ioctl_ContentChange;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public event EventHandler ControlStatusChange = Ioctl_ControlStatusChange;

        public Status ControlStatus
        {
            get { return status; }
        }

        #endregion

        #region IXmlPackageProjectControl event handlers

        private static void Ioctl_ContentChange(object sender, EventArgs e)
        {
        }

        private static void Ioctl_ControlStatusChange(object sender, EventArgs e)
        {
        }
        #endregion

        #region dlTable eventhandlers

        private void dlTable_ClickAdd(object sender, EventArgs e)
        {
            // Check if the added device is empty or duplicate
            string type = tcbType.SelectedItem.ToString().Trim();
            // A disabled index box means WWAN, so the index is stored as empty.
            string index = ttbIndex.Enabled ? ttbIndex.Text.Trim() : String.Empty;
            string parameter = ttbParameter.Text.ToLowerInvariant().Trim();
            // A blank parameter or a duplicate row is skipped without a message, but the inputs
            // are still reset below.
            if (!string.IsNullOrEmpty(parameter) && !IsDeviceExist(type, index, parameter))
            {
                dlTable.ListView.Items.Add(new ListViewItem(new[] { type, index, parameter }));
                ContentChange(this, EventArgs.Empty);
            }

            ValidateTable();
            // Going back to the first type also resets the index box's enabled state through
            // SelectedIndexChanged.
            tcbType.SelectedIndex = 0;
            ttbParameter.Clear();
            ttbIndex.Clear();
        }

        private void dlTable_ClickCancel(object sender, EventArgs e)
        {
            tcbType.SelectedIndex = 0;
            ttbIndex.Clear();
            ttbParameter.Clear();
        }

        private void Ioctl_Enter(object sender, EventArgs e)
        {
            // Change the helper content
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = @"_Ioctl.htm";
        }

        private void dlTable_ItemRemoved(object sender, Velnelix.Mivoza.XmlPackageProjectModule.Controls.DataList.ItemRemovedEventArgs e)
        {
            // Passes on the list's own sender and event args.
            ContentChange(sender, e);
            ValidateTable();
        }

        private void dlTable_UpdateStarts(object sender, EventArgs e)
        {
            // No row is selected, so there is nothing to load into the inputs.
            if (dlTable.SelectedItem == null)
            {
                return;
            }

            // Selecting WWAN here fires SelectedIndexChanged, which clears and disables the index
            // box before the next line writes into it.
            tcbType.SelectedItem = dlTable.SelectedItem.Text;
            ttbIndex.Text = dlTable.SelectedItem.SubItems[1].Text;
            ttbParameter.Text = dlTable.SelectedItem.SubItems[2].Text;
        }

        private void dlTable_ClickUpdate(object sender, EventArgs e)
        {
            string type = tcbType.SelectedItem.ToString().Trim();
            string index = ttbIndex.Enabled ? ttbIndex.Text.Trim() : String.Empty;
            string parameter = ttbParameter.Text.ToLowerInvariant().Trim();
            ListViewItem updatedItem = dlTable.SelectedItem;

            // With a blank parameter or no selection, the row and the list's update mode stay
            // unchanged.
            if (string.IsNullOrEmpty(parameter) || updatedItem == null)
            {
                return;
            }

            updatedItem.SubItems[0].Text = type;
            updatedItem.SubItems[1].Text = index;
            updatedItem.SubItems[2].Text = parameter;

            // Ends the list's edit mode; unlike add and cancel, the type combo is not reset here.
            dlTable.StopUpdating();

            ttbParameter.Clear();
            ttbIndex.Clear();

            ContentChange(this, EventArgs.Empty);
        }

        #endregion

        #region ttbIndex eventhandlers

        /// <summary>
        /// A blank index is accepted and later stored as -1. Non-numeric text shows the format
        /// error, and cancelling keeps focus in the box.
        /// </summary>
        private void ttbIndex_Validating(object sender, CancelEventArgs e)
        {
            if (ttbIndex.Text.Trim().Length != 0)
            {
                // If an invalid character is entered
                if (!IsNumeral(ttbIndex.Text))
                {
                    indexError.SetError(ttbIndex, transTexts["IOCTL_INDEX_FORMAT_ERROR_TEXT"]);
                    e.Cancel = true;
                }
                else
                {
                    indexError.SetError(ttbIndex, string.Empty);
                }
            }
            else
            {
                indexError.SetError(ttbIndex, string.Empty);
            }
        }

        #endregion

        #region tcbType event handlers

        private void tcbType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Compares the selected item text with "WWAN", ignoring case.
            if (tcbType.SelectedItem.ToString().Equals(@"WWAN",
                StringComparison.OrdinalIgnoreCase))
            {
                //Disable the index textbox when selecting WWAN as the type
                ttbIndex.Clear();
                ttbIndex.Enabled = false;
            }
            else
            {
                ttbIndex.Enabled = true;
            }
        }

        #endregion
    }
}

/*
 * Edits an optical drive detection rule as two lists: drive types picked from the combo box and
 * free-text device names. Assigning Rule stores the element and fills both lists from it; reading
 * Rule copies the list texts back into that same element before returning it. Every add, edit or
 * removal in either list raises ContentChange and re-runs validate, which flags an error only
 * while both lists are empty and raises ControlStatusChange only when the status actually changes.
 * Focus entering the control sets the help topic in the main window.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Telrevex.Nls;
using Telrevex.XmlPackageProcessor;
using Velnelix.Mivoza.Gui.CommonControls;
using Velnelix.Mivoza.Gui.Util;
using Velnelix.Mivoza.ProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule;
using Velnelix.Mivoza.XmlPackageProjectModule.Controls;

namespace Velnelix.Mivoza.DetectionMethods
{
    [Serializable()]
    public partial class OpticalDriveDetection : UserControl, IDetectionMethodEditor, IXmlPackageProjectControl
    {
        #region Fields
        /// <summary>
        /// Shared translated texts and error provider, fetched from Resources when the control is
        /// constructed.
        /// </summary>
        private StringRepository transTexts = Resources.TranslatedTexts;
        private ErrorProvider errorOut = Resources.ErrorOut;
        /// <summary>
        /// Kept current by validate; ControlStatus only reports it.
        /// </summary>
        private Status status;
        
        /// <summary>
        /// The rule being edited; the Rule getter returns this same instance after overwriting its
        /// lists.
        /// </summary>
        private _OpticalDriveDetectionElement odd;

        /// <summary>
        /// Header objects whose texts are set in setComponentsTexts; initialize gives one to each
        /// list.
        /// </summary>
        private ColumnHeader columnType = new ColumnHeader();
        private ColumnHeader columnName = new ColumnHeader();
        #endregion


        #region Events
        /// <summary>
        /// Starts as a static no-op handler, so raising the event never meets a null delegate even
        /// with no subscribers.
        /// </summary>
        private EventHandler contentChange = new EventHandler(OpticalDriveDetection_ContentChange);
        public event EventHandler ContentChange
        {
            // Synchronized locks on the instance, so concurrent subscribe and unsubscribe calls
            // are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { contentChange += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { contentChange -= value; }
        }

        /// <summary>
        /// Also starts as a no-op, so validate can raise it without a null check.
        /// </summary>
        private EventHandler controlStatusChange = new EventHandler(OpticalDriveDetection_ControlStatusChange);
        public event EventHandler ControlStatusChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { controlStatusChange += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { controlStatusChange -= value; }
        }
        #endregion


        #region Properties
        public Status ControlStatus
        {
            get { return status; }
        }

        /// <summary>
        /// The getter pushes the current list contents into odd before returning it.
        /// </summary>
        public IRule Rule
        {
            get
            {
                updateODDElement();
                return odd;
            }
            set
            {
                // Any value that is not an _OpticalDriveDetectionElement becomes null here, and
                // updateODDGui then replaces it with a new empty element.
                odd = value as _OpticalDriveDetectionElement;
                updateODDGui();
            }
        }
        #endregion


        public OpticalDriveDetection()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it uses the controls created there.
            initialize();
        }

        private void initialize()
        {
            // Index 0 is the empty entry, so the combo starts blank.
            tcbDriveType.SelectedIndex = 0;

            setComponentsTexts();

            // Each list gets a single column.
            dataListType.ListView.AddColumnsRange(new ColumnHeader[]{ columnType });
            dataListName.ListView.AddColumnsRange(new ColumnHeader[]{ columnName });

            adjustComponents();
        }

        #region Components Arrangement
        private void setComponentsTexts()
        {
            tlbDriveType.Text = transTexts["ODD_TYPE_TEXT"];
            columnType.Text = transTexts["ODD_TYPE_LIST_TEXT"];

            tlbDeviceName.Text = transTexts["ODD_DEVICE_TEXT"];
            columnName.Text = transTexts["ODD_NAME_LIST_TEXT"];
        }

        private void adjustComponents()
        {
            tcbDriveType.Font = ResourcesManager.NormalFont;
            ttbDeviceName.Font = ResourcesManager.NormalFont;

            // Pairs each label with its input control through ResourcesManager.
            ResourcesManager.AdjustControls(tlbDriveType, tcbDriveType);
            ResourcesManager.AdjustControls(tlbDeviceName, ttbDeviceName);
        }
        #endregion


        #region odd - Gui Conversions
        private void updateODDGui()
        {
            // A null rule is edited as a new empty element, so later reads of odd always have an
            // object.
            if (odd == null)
                odd = new _OpticalDriveDetectionElement();
            // Both lists are cleared first, so assigning Rule again shows only the new values.
            dataListType.ListView.Items.Clear();
            dataListName.ListView.Items.Clear();

            ListViewItem lvi;

            // A null list just adds nothing, leaving that list empty.
            if (odd.DriveType != null)
            {
                foreach (string ddt in odd.DriveType)
                {
                    lvi = new ListViewItem();

                    // The comparison is case-insensitive, and known values take their spelling
                    // from the combo item with the same text, so the list matches what the combo
                    // offers; for example "dvd-r" becomes Items[5], "DVD-R". Any unknown value is
                    // shown as stored.
                    switch(ddt.ToUpper())
                    {
                        case "CD-ROM":
                            lvi.Text = tcbDriveType.Items[1].ToString();
                            break;
                        
                        case "CD-R":
                            lvi.Text = tcbDriveType.Items[2].ToString();
                            break;
                        
                        case "CD-RW":
                            lvi.Text = tcbDriveType.Items[3].ToString();
                            break;
                        
                        case "DVD-ROM":
                            lvi.Text = tcbDriveType.Items[4].ToString();
                            break;

                        case "DVD-R":
                            lvi.Text = tcbDriveType.Items[5].ToString();
                            break;
                        
                        case "DVD-RAM":
                            lvi.Text = tcbDriveType.Items[6].ToString();
                            break;
                        
                        case "BD-ROM":
                            lvi.Text = tcbDriveType.Items[7].ToString();
                            break;
                        
                        case "BD-RW":
                            lvi.Text = tcbDriveType.Items[8].ToString();
                            break;
                        
                        case "HD-DVD":
                            lvi.Text = tcbDriveType.Items[9].ToString();
                            break;
                        
                        default:
                            lvi.Text = ddt;
                            break;
                    }

                    dataListType.ListView.AddItem(lvi);
                }
            }

            if (odd.DeviceName != null)
            {
                foreach (string ddn in odd.DeviceName)
                {
                    lvi = new ListViewItem();
                    lvi.Text = ddn;

                    dataListName.ListView.AddItem(lvi);
                }
            }

            // Refreshes status and error marks for the loaded contents.
            validate();
        }

        private void updateODDElement()
        {
            // Both lists overwrite the element wholesale with their current texts.
            odd.DriveType = dataListType.Texts;
            odd.DeviceName = dataListName.Texts;

            Validate();
        }
        #endregion


        #region Mivoza Project Module Control Status
        private void validate()
        {
            // Assumes success and downgrades only when neither list has entries; one entry in
            // either list is enough.
            Status tempStatus = Status.Success;

            if (dataListType.Count == 0 && dataListName.Count == 0)
            {
                dataListType.SetError(errorOut, transTexts["ODD_LIST_EMPTY_ERROR"]);
                dataListName.SetError(errorOut, transTexts["ODD_LIST_EMPTY_ERROR"]);

                tempStatus = Status.Error;
            }
            else
            {
                dataListType.QuitError();
                dataListName.QuitError();
            }

            // Subscribers are notified only on a change of status, not on every validation.
            if (status != tempStatus)
            {
                status = tempStatus;

                controlStatusChange(this, new EventArgs());
            }
        }
        #endregion



        #region EventHandlers
        #region OpticalDriveDetection
        private static void OpticalDriveDetection_ContentChange(object sender, EventArgs e)
        {

        }

        private static void OpticalDriveDetection_ControlStatusChange(object sender, EventArgs e)
        {
        }
        #endregion


        #region DataListType
        private void dataListType_ClickAdd(object sender, EventArgs e)
        {
            // Trimmed text, so the blank combo entry or spaces-only input adds nothing.
            string temp = tcbDriveType.Text.Trim();
            if (temp.Length > 0)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Text = temp;

                try
                {
                    // If AddItem throws, the exception is dropped and no content change is raised,
                    // but validation and the combo reset below still run.
                    dataListType.AddItem(lvi);

                    contentChange(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                }

                validate();
                // Returns the combo to its blank entry for the next selection.
                tcbDriveType.SelectedIndex = 0;
            }
        }

        private void dataListType_UpdateStarts(object sender, EventArgs e)
        {
            ListViewItem lvi = dataListType.SelectedItem;
            if (lvi != null)
            {
                // Loads the selected entry into the combo so it can be edited and then confirmed
                // through ClickUpdate.
                tcbDriveType.Text = lvi.Text;
            }
        }

        private void dataListType_ClickUpdate(object sender, EventArgs e)
        {
            string str = tcbDriveType.Text.Trim();

            if (str.Length > 0)
            {
                ListViewItem lvi = dataListType.SelectedItem;
                ListViewItem slvi = new ListViewItem(str);

                if (lvi != null)
                {
                    //если запись совпадаем с текущим выбранным значением, то просто выходим из режима редактирования
                    if (!dataListType.DItems.Contains(str))
                    {
                        lvi.Text = slvi.Text;

                        dataListType.StopUpdating();

                        // Forwards the list's own sender and arguments, unlike ClickAdd, which
                        // passes this.
                        contentChange(sender, e);
                    }
                    else
                        dataListType.StopUpdating();

                    validate();
                }
                // Resets the combo even when no item was selected and nothing changed.
                tcbDriveType.SelectedIndex = 0;
            }
        }

        private void dataListType_ClickCancel(object sender, EventArgs e)
        {
            // Cancelling an edit only clears the input; the list entry is left as it was.
            tcbDriveType.SelectedIndex = 0;
        }

        private void dataListType_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
        {
            // Removing the last remaining entry of both lists turns the status to Error through
            // validate.
            contentChange(sender, e);
            validate();
        }
        #endregion


        #region DataListName
        private void dataListName_ClickAdd(object sender, EventArgs e)
        {
            // Same flow as dataListType_ClickAdd, with the device name text box as the input.
            string temp = ttbDeviceName.Text.Trim();
            if (temp.Length > 0)
            {
                ListViewItem lvi = new ListViewItem();
                lvi.Text = temp;

                try
                {
                    dataListName.AddItem(lvi);

                    contentChange(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                }

                validate();
                // Clears the text box only when something was added or attempted; empty input
                // leaves it as typed.
                ttbDeviceName.Text = "";
            }
        }

        private void dataListName_UpdateStarts(object sender, EventArgs e)
        {
            ListViewItem lvi = dataListName.SelectedItem;
            if (lvi != null)
            {
                // Copies the selected name into the text box for editing.
                ttbDeviceName.Text = lvi.Text;
            }
        }

        private void dataListName_ClickUpdate(object sender, EventArgs e)
        {
            string str = ttbDeviceName.Text.Trim();

            if (str.Length > 0)
            {
                ListViewItem lvi = dataListName.SelectedItem;
                ListViewItem slvi = new ListViewItem(str);

                if (lvi != null)
                {
                    //если запись совпадаем с текущим выбранным значением, то просто выходим из режима редактирования
                    if (!dataListName.DItems.Contains(str))
                    {
                        lvi.Text = slvi.Text;

                        dataListName.StopUpdating();

                        contentChange(sender, e);
                    }
                    else
                        dataListName.StopUpdating();

                    validate();
                }
                // Clears the input whether or not an item was updated.
                ttbDeviceName.Text = "";
            }
        }

        private void dataListName_ClickCancel(object sender, EventArgs e)
        {
            ttbDeviceName.Text = "";
        }

        private void dataListName_ItemRemoved(object sender, DataList.ItemRemovedEventArgs e)
        {
            contentChange(sender, e);
            validate();
        }
        #endregion


        #region OpticalDetectionCommon
        /// <summary>
        /// Runs whenever focus enters this control, so the help shown matches the editor in use.
        /// </summary>
        private void OpticalDriveDetection_Enter(object sender, EventArgs e)
        {
            XmlPackageProject.Instance.MainGUI.CurrentHelpTopic = "_OpticalDriveDetection.htm";
        }
        #endregion
        #endregion
    }
}

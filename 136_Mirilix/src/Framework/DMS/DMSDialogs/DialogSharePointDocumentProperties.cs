using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.SharePoint;
using System.Globalization;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    /// <summary>
    /// The Document Properties dialog for SharePoint documents.
    /// </summary>
    public partial class DialogSharePointDocumentProperties : Dialog
    {
        #region Fields
        private bool m_bUpdateDocName;
        private bool m_bLaunched;
        private bool m_bCheckedOut;
        private string m_sListId;
        private string m_sDocumentPath;
        private string m_sDocumentLibrary;
        private int m_listviewSortCol;
        private DataRow m_pData;
        private DMSSharePoint m_pParent;
        private Dictionary<string, string> m_dictMetaDataFields;
        private DataTable m_pContentTypeInfo;
        private List<string> m_aRequiredFields;
        private List<string> m_aModifiedCustomFields = new List<string>();
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor for the SharePoint Document Properties Dialog.
        /// </summary>
        public DialogSharePointDocumentProperties()
        {
            InitializeComponent();

            m_bUpdateDocName = false;
            m_bLaunched = false;
            m_bCheckedOut = false;
            m_sListId = string.Empty;
            m_sDocumentPath = string.Empty;
            m_sDocumentLibrary = string.Empty;
            m_pData = null;
            m_pParent = null;
            m_listviewSortCol = -1;
        }

        /// <summary>
        /// Constructs the SharePoint Document Properties Dialog with the specified document data.
        /// Does not enable document editing.
        /// </summary>
        /// <param name="pData">The data for the document.</param>
        public DialogSharePointDocumentProperties(DataRow pData)
        {
            InitializeComponent();

            m_pData = pData;

            PopulateForm();
        }

        /// <summary>
        /// Constructs the SharePoint Document Properties Dialog with the specified path.
        /// </summary>
        /// <param name="pParent">The DMSSharePoint object.</param>
        /// <param name="pListId">The list ID for the document.</param>
        /// <param name="pData">The data for the document.</param>
        /// <param name="pDocLib">The document library.</param>
        /// <param name="pDocumentPath">UNC path to the document in Windows shared folder.</param>
        public DialogSharePointDocumentProperties(DMSSharePoint pParent, string pListId, DataRow pData, string pDocLib, string pDocumentPath)
        {
            InitializeComponent();

            m_sListId = pListId;
            m_sDocumentPath = pDocumentPath;
            m_pData = pData;
            m_pParent = pParent;
            m_sDocumentLibrary = pDocLib;

            PopulateForm();
        }

        /// <summary>
        /// Constructs the SharePoint Document Properties Dialog with the specified path.
        /// </summary>
        /// <param name="pParent">The DMSSharePoint object.</param>
        /// <param name="pListId">The list ID for the document.</param>
        /// <param name="pData">The data for the document.</param>
        /// <param name="pDocLib">The document library.</param>
        /// <param name="pDocCheckedOutToMe">If the file is checked out to the current user.</param>
        public DialogSharePointDocumentProperties(DMSSharePoint pParent, string pListId, DataRow pData, string pDocLib, bool pDocCheckedOutToMe)
        {
            InitializeComponent();

            m_sListId = pListId;
            m_bCheckedOut = pDocCheckedOutToMe;
            m_pData = pData;
            m_pParent = pParent;
            m_sDocumentLibrary = pDocLib;

            PopulateForm();
        }
        #endregion

        #region Properties

        internal bool IsDirty
        {
            // Dirty means the title was typed after loading or at least one custom field was
            // edited. Only these values are sent on save.
            get { return (m_bUpdateDocName || m_aModifiedCustomFields.Count > 0); }
        }
        #endregion

        /// <summary>
        /// Populates the controls with generic documentMetaData form.
        /// </summary>
        private void PopulateForm()
        {
            m_aRequiredFields = new List<string>();

            if (m_pData == null)
            {
                return;
            }

            try
            {
                // This suppresses the title TextChanged handler while the title is filled in, so
                // loading does not mark it dirty. The finally block always clears it.
                m_bLaunched = true;

                //Get the file name - path is not included in the document metadata
                textBoxDocumentName.Text = (string)m_pData["documentName"];

                //Get the title - if no title set
                try
                {
                    // A DBNull title leaves the box empty. The surrounding catch also ignores a
                    // missing column.
                    if (!(m_pData["documentTitle"] is DBNull))
                    {
                        textBoxTitle.Text = (string)m_pData["documentTitle"];
                    }
                }
                catch { }

                textBoxContentType.Text = (string)m_pData["contentType"];
                textBoxVersion.Text = (string)m_pData["latestVersion"];

                //Timestamps and users
                DateTime theDateTime;
                string theName;

                //Created
                if (DateTime.TryParse((string)m_pData["created"], out theDateTime))
                {
                    theName = (string)m_pData["author"];
                    textBoxCreated.Text = string.Format(Mirilix.Properties.Resources.StrFormatSharePointPropsDateTime, theDateTime.ToShortDateString(), theDateTime.ToShortTimeString(), theName);
                }

                //Last modified
                if (DateTime.TryParse((string)m_pData["lastModified"], out theDateTime))
                {
                    theName = (string)m_pData["editor"];
                    textBoxLastModified.Text = string.Format(Mirilix.Properties.Resources.StrFormatSharePointPropsDateTime, theDateTime.ToShortDateString(), theDateTime.ToShortTimeString(), theName);
                }

                //Metadata - get the doc's data and fill in the listview
                m_dictMetaDataFields = DMSSharePoint.ParseConnectionString((string)m_pData["metaDataFields"], true);

                //Get the field information
                try { m_pContentTypeInfo = m_pParent.ContentsCache[(string)m_pData["contentTypeId"]]; }
                catch { }

                //Display the data
                if (m_pContentTypeInfo != null)
                {
                    foreach (DataRow dr in m_pContentTypeInfo.Rows)
                    {
                        string theInternalFieldName = (string)dr["Name"];
                        string theDisplayFieldName = "";
                        string theRequired = "";

                        // Hidden fields are left out entirely. A missing Hidden value counts as
                        // visible.
                        if (dr.IsNull("Hidden") || (string)dr["Hidden"] != "TRUE")
                        {
                            if (!dr.IsNull("Required") && (string)dr["Required"] == "TRUE")
                            {
                                m_aRequiredFields.Add(theInternalFieldName);
                                // " *" marks required fields in the list. GetFieldDisplayName
                                // strips it again for editor captions.
                                theRequired = " *";
                            }

                            if (!dr.IsNull("DisplayName") && !string.IsNullOrWhiteSpace((string)dr["DisplayName"]))
                            {
                                theDisplayFieldName = (string)dr["DisplayName"];
                            }
                            else
                            {
                                theDisplayFieldName = theInternalFieldName;
                            }

                            ListViewItem row = new ListViewItem(theDisplayFieldName + theRequired);
                            // The tooltip holds the internal field name. Editing, validation and
                            // saving all key on it, not on the displayed caption.
                            row.ToolTipText = theInternalFieldName;

                            //See if we have a match. If so, add it in and move on
                            if (m_dictMetaDataFields.ContainsKey(theInternalFieldName))
                            {
                                switch ((string)dr["Type"])
                                {
                                    case "Number":
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], false, false, dr, null));
                                        break;
                                    case "Currency":
                                        //Parse the LCID into a CultureInfo - the XML value can have a better format
                                        CultureInfo theCInfoForCurrency = GetCultureInfo(dr);
                                        // The currency culture is kept on the row so later edits
                                        // format with the same culture.
                                        row.Tag = theCInfoForCurrency;
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], true, false, dr, theCInfoForCurrency));
                                        break;
                                    case "Boolean":
                                        // Booleans are stored as "1" for true. Any other value
                                        // shows as No.
                                        row.SubItems.Add(m_dictMetaDataFields[theInternalFieldName] == "1" ? Mirilix.Properties.Resources.StrYes : Mirilix.Properties.Resources.StrNo);
                                        break;
                                    case "DateTime":
                                        // DateOnly fields show the short date. Server values are
                                        // shown without conversion to UTC.
                                        bool theDoUseShortDateFormat = (string)dr["Format"] == "DateOnly";
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], theDoUseShortDateFormat, true));
                                        break;
                                    case "User":
                                        string theUser = PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName]);
                                        row.SubItems.Add(theUser);
                                        break;
                                    case "UserMulti":
                                        List<int> theUserIDs;
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], out theUserIDs));
                                        // The parsed ids go in the Tag so the people editor can
                                        // match names to ids.
                                        row.Tag = theUserIDs;
                                        break;
                                    case "Lookup":
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], false));
                                        break;
                                    case "LookupMulti":
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], true));
                                        break;
                                    case "MultiChoice":
                                        row.SubItems.Add(PrepareMetaDataFieldMultiLine(m_dictMetaDataFields[theInternalFieldName], false));
                                        break;
                                    case "Calculated":
                                        row.SubItems.Add(PrepareMetaDataField(m_dictMetaDataFields[theInternalFieldName], dr));
                                        break;
                                    default:
                                        row.SubItems.Add(m_dictMetaDataFields[theInternalFieldName]);
                                        break;
                                }
                            }
                            else
                            {
                                //This is for our custom created metadata fields for which there is no data present in the document
                                row.SubItems.Add(string.Empty);
                                // Fields with no value get an empty entry. This lets edits and
                                // saves index the dictionary without a missing-key error.
                                m_dictMetaDataFields.Add(theInternalFieldName, string.Empty);
                            }
                            listViewCustomMetadata.Items.Add(row);
                        }
                    }
                }
                else
                {
                    //Failed to get field info - just apply the raw information
                    foreach (string rowData in m_dictMetaDataFields.Keys)
                    {
                        ListViewItem row = new ListViewItem(rowData);
                        row.SubItems.Add(m_dictMetaDataFields[rowData]);
                        listViewCustomMetadata.Items.Add(row);
                    }
                }

                // With no required fields the required-field legend is blanked.
                if (m_aRequiredFields.Count == 0)
                {
                    labelRequired.Text = "";
                }

                // An empty list disables the context menu, since there is nothing to edit.
                if (listViewCustomMetadata.Items.Count == 0)
                {
                    contextMenuStripMetadata.Enabled = false;
                    contextMenuStripMetadata.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                m_bLaunched = false;
            }
        }

        #region Events
        /// <summary>
        /// Fires when the Dialog loads and makes the modal window pop up.
        /// Hides the Cancel button and disables editing if the file is not checked out to the current user.
        /// </summary>
        /// <param name="sender">The object that sends the event.</param>
        /// <param name="e">EventArgs class containing data for this event.</param>
        private void DialogSharePointDocumentProperties_Load(object sender, EventArgs e)
        {
            try
            {
                // When a document path is given, the checkout state is queried from the server and
                // replaces the constructor value. Without a path, the flag passed in is used.
                if (!string.IsNullOrEmpty(m_sDocumentPath))
                {
                    m_bCheckedOut = m_pParent.IsSharePointRemoteFileCheckedOut(m_sDocumentPath, true, false);
                }

                if (!m_bCheckedOut)
                {
                    // When editing is not allowed, OK is moved to the Cancel button's place and
                    // Cancel is hidden, leaving a single close button.
                    int theRightDiff = (buttonCancel.Right - buttonOK.Right);
                    buttonOK.Left = buttonOK.Left + theRightDiff;
                    buttonCancel.Visible = false;
                    buttonCancel.Enabled = false;

                    contextMenuStripMetadata.Enabled = false;
                    contextMenuStripMetadata.Items.Clear();
                }
                else
                {
                    textBoxTitle.ReadOnly = false;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Fires when OK is clicked and closes the modeless window.
        /// </summary>
        /// <param name="sender">The object that sends the event.</param>
        /// <param name="e">EventArgs class containing data for this event.</param>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            //Check required metadata fields
            try
            {
                // Required fields are checked only when the document is checked out, because
                // otherwise nothing can be edited or saved. A required field counts as empty when
                // its display text is empty.
                if (m_aRequiredFields.Count > 0 && m_bCheckedOut)
                {
                    bool bEmptyRequiredFields = false;
                    foreach (ListViewItem row in listViewCustomMetadata.Items)
                    {
                        if (m_aRequiredFields.Contains(row.ToolTipText))
                        {
                            if (string.IsNullOrEmpty(row.SubItems[1].Text))
                            {
                                bEmptyRequiredFields = true;
                                break;
                            }
                        }
                    }

                    if (bEmptyRequiredFields)
                    {
                        PDFUtil.Report.Err(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                        Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointEmptyRequiredMetadata);
                        // DialogResult.None keeps the dialog open so the user can fix the fields,
                        // and nothing is sent to the server.
                        this.DialogResult = DialogResult.None;
                        return;
                    }
                }
            }
            catch { }

            // With no title or field changes, OK just closes the dialog without calling the
            // server.
            if (!IsDirty)
            {
                return;
            }

            try
            {
                //Prepare the XML
                Dictionary<string, string> theMetaFieldsToSet = new Dictionary<string, string>();

                if (m_bUpdateDocName == true)
                {
                    // The title is sent under the field name "Title" only when the user typed in
                    // the title box after loading.
                    theMetaFieldsToSet.Add("Title", textBoxTitle.Text);
                }

                //On save, only update the new fields
                foreach (string aName in m_aModifiedCustomFields)
                {
                    theMetaFieldsToSet.Add(aName, m_dictMetaDataFields[aName]);
                }

                // A false result keeps the dialog open, as a thrown exception below does. The
                // user's edits stay in the form.
                if (!m_pParent.SetMetadata(m_sListId, (string)m_pData["docID"], theMetaFieldsToSet))
                {
                    PDFUtil.Report.Err(Mirilix.Properties.Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                    Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                    this.DialogResult = DialogResult.None;
                    return;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Mirilix.Properties.Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                this.DialogResult = DialogResult.None;
                return;
            }
        }

        /// <summary>
        /// Fires when the Title Textbox changes. If a user changes the title they will need to update it.
        /// </summary>
        /// <param name="sender">The object that sends the event.</param>
        /// <param name="e">EventArgs class containing data for this event.</param>
        private void textBoxTitle_TextChanged(object sender, EventArgs e)
        {
            // Text set while the form is being filled must not count as a user edit. m_bLaunched
            // is true only during PopulateForm.
            if (!m_bLaunched)
            {
                m_bUpdateDocName = true;
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            EditMetaData();
        }

        private void listViewCustomMetadata_DoubleClick(object sender, EventArgs e)
        {
            EditMetaData();
        }

        /// <summary>
        /// Edits the selected field
        /// </summary>
        private void EditMetaData()
        {
            // Editing is possible only when the document is checked out to the current user. This
            // also covers double-click, which the menu state does not block.
            if (!this.m_bCheckedOut)
            {
                return;
            }

            try
            {
                ListViewItem theItemToEdit = null;
                if (listViewCustomMetadata.SelectedItems.Count > 0)
                {
                    theItemToEdit = listViewCustomMetadata.SelectedItems[0];
                }
                else
                {
                    // With no selection the first row is edited. This throws when the list is
                    // empty, and the handler catches it.
                    theItemToEdit = listViewCustomMetadata.Items[0];
                }
                //Get the field information
                DataRow dr = GetFieldInfo(theItemToEdit.ToolTipText);
                // Without field info, e.g. when content-type data could not be loaded, every field
                // falls to the plain input box below.
                if (dr != null)
                {
                    //The read only fields do not save correctly
                    if (!dr.IsNull("ReadOnly") && (string)dr["ReadOnly"] == "TRUE")
                    {
                        //Show an error for "Calculated"
                        //Calculated and Lookup types are different: http://technet.microsoft.com/en-us/library/cc731480
                        if ((string)dr["Type"] != "Calculated" && (string)dr["Type"] != "Lookup" && (string)dr["Type"] != "LookupMulti")
                        {
                            Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrSharePointDataReadOnly);
                        }

                        return;
                    }

                    #region Field Types
                    //Custom dialog with combobox for choice/list choices
                    if ((string)dr["Type"] == "Choice" || (string)dr["Type"] == "WorkflowStatus" || (string)dr["Type"] == "Lookup")
                    {
                        bool theIsLookup = (string)dr["Type"] == "Lookup";

                        DialogSharePointDocPropsComboChoice theComboChoiceDialog = new DialogSharePointDocPropsComboChoice(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), theIsLookup);
                        if (theIsLookup)
                        {
                            if (!dr.IsNull("CHOICES"))
                            {
                                theComboChoiceDialog.SetLookupChoices(m_pParent.LookupDataCache[(string)dr["CHOICES"]]);
                            }
                            else
                            {
                                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointLookupDataUnavailable);
                                return;
                            }
                        }
                        else
                        {
                            // Choice fields index the cache with CHOICES without a null check. A
                            // missing key throws, and the outer handler reports it.
                            theComboChoiceDialog.SetChoices(m_pParent.ChoiceDataCache[(string)dr["CHOICES"]]);
                        }

                        //Select the already set item, if any
                        if (!string.IsNullOrEmpty(theItemToEdit.SubItems[1].Text))
                        {
                            theComboChoiceDialog.SelectedChoice = theItemToEdit.SubItems[1].Text;
                        }

                        if (theComboChoiceDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            //Check for when they change something from the original data
                            if (theComboChoiceDialog.SelectedChoice != theItemToEdit.SubItems[1].Text)
                            {
                                theItemToEdit.SubItems[1].Text = theComboChoiceDialog.SelectedChoice;

                                //Set the ID as the value
                                if (theIsLookup)
                                {
                                    // Lookups save the chosen item's id, while choices save the
                                    // chosen text. The row always shows the text.
                                    m_dictMetaDataFields[theItemToEdit.ToolTipText] = theComboChoiceDialog.SelectedChoiceID;
                                }
                                else
                                {
                                    m_dictMetaDataFields[theItemToEdit.ToolTipText] = theComboChoiceDialog.SelectedChoice;
                                }

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }
                    //Multichoice & LookupMulti Dialog
                    else if ((string)dr["Type"] == "MultiChoice" || (string)dr["Type"] == "LookupMulti")
                    {
                        bool theIsLookup = (string)dr["Type"] == "LookupMulti";

                        DialogSharePointDocPropsMultiChoice theMultichoiceDialog = new DialogSharePointDocPropsMultiChoice(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), theIsLookup);
                        if (theIsLookup)
                        {
                            if (!dr.IsNull("CHOICES"))
                            {
                                theMultichoiceDialog.SetLookupChoices(m_pParent.LookupDataCache[(string)dr["CHOICES"]]);
                            }
                            else
                            {
                                Redline.Core.DoErrorMessage(Mirilix.Properties.Resources.ErrStrSharePointLookupDataUnavailable);
                                return;
                            }
                        }
                        else
                        {
                            theMultichoiceDialog.SetChoices(m_pParent.ChoiceDataCache[(string)dr["CHOICES"]]);
                        }

                        //Select the already set items, if any
                        if (!string.IsNullOrEmpty(theItemToEdit.SubItems[1].Text))
                        {
                            if (theIsLookup)
                            {
                                theMultichoiceDialog.LookupSelections = theItemToEdit.SubItems[1].Text;
                            }
                            else
                            {
                                theMultichoiceDialog.Selections = theItemToEdit.SubItems[1].Text;
                            }
                        }

                        if (theMultichoiceDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            // Nothing changes unless the dialog reports a change and the rebuilt
                            // text differs from what is shown.
                            if (theMultichoiceDialog.Dirty)
                            {
                                string theFieldContent = "";

                                if (theIsLookup)
                                {
                                    theFieldContent = PrepareMetaDataField(theMultichoiceDialog.LookupSelections, true);
                                }
                                else
                                {
                                    theFieldContent = theMultichoiceDialog.Selections;
                                }

                                //Check for when they change something from the original data
                                if (theFieldContent != theItemToEdit.SubItems[1].Text)
                                {
                                    theItemToEdit.SubItems[1].Text = theFieldContent;

                                    //Set the ID as the value
                                    if (theIsLookup)
                                    {
                                        // Multi lookups keep the dialog's raw selection string
                                        // with ids for saving. The row shows the id-stripped form
                                        // built above.
                                        m_dictMetaDataFields[theItemToEdit.ToolTipText] = theMultichoiceDialog.LookupSelections;
                                    }
                                    else
                                    {
                                        // The displayed multi-choice text is turned back into the
                                        // ";#" form before it is saved.
                                        m_dictMetaDataFields[theItemToEdit.ToolTipText] = PrepareMetaDataFieldMultiLine(theFieldContent, true);
                                    }

                                    if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                    {
                                        m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                    }
                                }
                            }
                        }
                        return;
                    }

                    //Dialog with Multi-Line textbox for notes
                    if ((string)dr["Type"] == "Note")
                    {
                        DialogMultilineInputBox theInputBox = new DialogMultilineInputBox(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text));
                        // Line endings are normalised to CRLF so a multi-line textbox shows them.
                        // A lone "\n" would not break the line there.
                        theInputBox.Value = theItemToEdit.SubItems[1].Text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                        if (theInputBox.ShowDialog(this) == DialogResult.OK)
                        {
                            string theValue = theInputBox.Value;
                            theItemToEdit.SubItems[1].Text = theValue;
                            m_dictMetaDataFields[theItemToEdit.ToolTipText] = theValue;

                            if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                            {
                                m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                            }
                        }
                        return;
                    }

                    //Checkbox with Value-Toggle functionality
                    if ((string)dr["Type"] == "Boolean")
                    {
                        DialogSharePointDocPropsCheckbox theCheckBoxDialog = new DialogSharePointDocPropsCheckbox(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text));
                        bool theInitialVal = false;
                        //Set value
                        if (theItemToEdit.SubItems[1].Text == Mirilix.Properties.Resources.StrYes)
                        {
                            // Anything other than the localised "Yes" text, including an empty
                            // field, starts unchecked.
                            theCheckBoxDialog.BooleanValue = theInitialVal = true;
                        }

                        if (theCheckBoxDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            //Check for when they change something from the original data
                            if (String.IsNullOrEmpty(theItemToEdit.SubItems[1].Text) || theCheckBoxDialog.BooleanValue != theInitialVal)
                            {
                                theItemToEdit.SubItems[1].Text = theCheckBoxDialog.BooleanValue ? Mirilix.Properties.Resources.StrYes : Mirilix.Properties.Resources.StrNo;
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = theCheckBoxDialog.BooleanValue ? "1" : "0";

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }

                    //Date picker and time
                    if ((string)dr["Type"] == "DateTime")
                    {
                        bool theDateOnly = (string)dr["Format"] == "DateOnly";

                        DialogSharePointDocPropsDateTime theDatePickerDialog = new DialogSharePointDocPropsDateTime(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text));
                        // The year is shown only on the first edit in this session. Once a field
                        // is in the modified list, later edits open with the year hidden.
                        bool bIsYearVisible = !this.m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText);
                        theDatePickerDialog.SetData(m_dictMetaDataFields[theItemToEdit.ToolTipText], theDateOnly, bIsYearVisible);

                        if (theDatePickerDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            if (theDatePickerDialog.IsDirty)
                            {
                                theItemToEdit.SubItems[1].Text = PrepareMetaDataField(theDatePickerDialog.XmlDateTime, theDateOnly, false);
                                // The dictionary keeps the XML date string for saving, while the
                                // row shows the formatted form.
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = theDatePickerDialog.XmlDateTime;

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }

                    //Person editing dialog
                    if ((string)dr["Type"] == "User" || (string)dr["Type"] == "UserMulti")
                    {
                        bool theIsMultiSelection = (string)dr["Type"] == "UserMulti";

                        DialogSharePointDocPropsPeople thePeopleDialog = new DialogSharePointDocPropsPeople(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), m_pParent, theIsMultiSelection);

                        if (!string.IsNullOrEmpty(theItemToEdit.SubItems[1].Text))
                        {
                            // Existing data is passed only when the row shows something, so the
                            // dialog opens empty for an empty field.
                            thePeopleDialog.SetData(theItemToEdit.SubItems[1].Text, theItemToEdit.Tag);
                        }

                        if (!dr.IsNull("UserSelectionMode"))
                        {
                            //What input mode to use - person list or description string

                            /*
                             * PeopleOnly (people only)
                             * PeopleAndGroups (people and groups)
                             */
                            thePeopleDialog.SetUserMode((string)dr["UserSelectionMode"]);
                        }

                        //Results:
                        if (thePeopleDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            theItemToEdit.SubItems[1].Text = thePeopleDialog.SelectedPerson;

                            //We have to save the network IDs with the ToolTip text. Otherwise we may have issues with duplicate user names.
                            //Each list needs an ID Number
                            //Multiple - save in the Tag
                            if (theIsMultiSelection)
                            {
                                // For multi-person fields the Tag keeps the selected ids. It is
                                // passed back to the people dialog on the next edit, alongside the
                                // names.
                                theItemToEdit.Tag = thePeopleDialog.SelectedIDMulti;
                            }

                            // When more than one person is selected the full multi-value string is
                            // saved. One selection, including one in a multi field, saves only the
                            // single id.
                            if (theIsMultiSelection && thePeopleDialog.SelectedIDMulti.Count > 1)
                            {
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = thePeopleDialog.SelectedMultiData;
                            }
                            else
                            {
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = thePeopleDialog.SelectedID;
                            }

                            if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                            {
                                m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                            }
                        }
                        return;
                    }

                    //Hyperlink Dialog
                    if ((string)dr["Type"] == "URL")
                    {
                        DialogSharePointDocPropsHyperlink theHyperlinkDialog = new DialogSharePointDocPropsHyperlink(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text));
                        theHyperlinkDialog.XmlHyperlink = theItemToEdit.SubItems[1].Text;

                        if (theHyperlinkDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            string theValue = theHyperlinkDialog.XmlHyperlink;
                            // URL and text changes are compared case-insensitively, so an edit
                            // that only changes letter case is discarded.
                            if (String.Compare(theValue, theItemToEdit.SubItems[1].Text, true) != 0)
                            {
                                theItemToEdit.SubItems[1].Text = theValue;
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = theValue;

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }

                    //Textbox
                    if ((string)dr["Type"] == "Text")
                    {
                        int maxLength = 255;
                        if (!dr.IsNull("MaxLength"))
                        {
                            // If MaxLength does not parse, TryParse leaves 0 rather than the 255
                            // default.
                            int.TryParse((string)dr["MaxLength"], out maxLength);
                        }

                        DialogSharePointDocPropsText theTextDialog = new DialogSharePointDocPropsText(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), maxLength, false);
                        theTextDialog.Value = theItemToEdit.SubItems[1].Text;

                        if (theTextDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            if (String.Compare(theTextDialog.Value, theItemToEdit.SubItems[1].Text, true) != 0)
                            {
                                theItemToEdit.SubItems[1].Text = theTextDialog.Value;
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = theTextDialog.Value;

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }

                    //Number and currency
                    if ((string)dr["Type"] == "Number" || (string)dr["Type"] == "Currency")
                    {
                        int maxLength = 255;
                        if (!dr.IsNull("MaxLength"))
                        {
                            int.TryParse((string)dr["MaxLength"], out maxLength);
                        }

                        DialogSharePointDocPropsText theTextDialog = new DialogSharePointDocPropsText(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), maxLength, true);

                        //Percentage
                        bool theIsPercentage = !dr.IsNull("Percentage") && (string)dr["Percentage"] == "TRUE";
                        decimal? theMin = null;
                        decimal? theMax = null;
                        if (!dr.IsNull("Min"))
                        {
                            // decimal.Parse throws on bad input. That exception is caught by the
                            // outer handler, so no edit dialog opens.
                            theMin = decimal.Parse((string)dr["Min"], CultureInfo.InvariantCulture);
                        }

                        if (!dr.IsNull("Max"))
                        {
                            theMax = decimal.Parse((string)dr["Max"], CultureInfo.InvariantCulture);
                        }

                        char[] theCharsToTrim = { '0' };
                        char[] theCharsToTrim_period = { '.' };
                        string theValue = m_dictMetaDataFields[theItemToEdit.ToolTipText];
                        // Server numbers can carry trailing zeros, e.g. "12.500". These are
                        // trimmed before editing so the box shows "12.5". Trim, not TrimEnd, also
                        // strips a leading point, so ".5" becomes "5".
                        if (theValue.Contains("."))
                        {
                            theValue = theValue.TrimEnd(theCharsToTrim).Trim(theCharsToTrim_period);
                        }
                        theTextDialog.Value = theValue;
                        theTextDialog.SetValidationRanges(theIsPercentage, theMin, theMax);

                        if (theTextDialog.ShowDialog(this) == DialogResult.OK)
                        {
                            bool theBIsChargingType = (string)dr["Type"] == "Currency";

                            string theFieldContent = "";
                            // A blank entry leaves the field content empty, and that empty text is
                            // then stored.
                            if (!string.IsNullOrWhiteSpace(theTextDialog.Value))
                            {
                                //Tricky - the charging type has its own formatting rules.
                                //Currency symbols come from the field list, but the user can type with or without a currency symbol.
                                //We need to keep track of the type for proper decimal places, but the number depends on the culture format
                                if (theBIsChargingType && theItemToEdit.Tag == null)
                                {
                                    theItemToEdit.Tag = GetCultureInfo(dr);
                                }

                                theFieldContent = PrepareMetaDataField(theTextDialog.Value, theBIsChargingType, true, dr, theItemToEdit.Tag);
                            }

                            // The change check is case-insensitive against the shown text.
                            // Clearing a value gives "" and counts as a change only if the row
                            // showed something.
                            if (String.Compare(theFieldContent, theItemToEdit.SubItems[1].Text, true) != 0)
                            {
                                theItemToEdit.SubItems[1].Text = theFieldContent;

                                // The raw typed text is stored, not the formatted display string,
                                // so the saved value carries no currency symbol or percent sign
                                // that was added by formatting.
                                m_dictMetaDataFields[theItemToEdit.ToolTipText] = theTextDialog.Value;

                                if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                                {
                                    m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                                }
                            }
                        }
                        return;
                    }
                    #endregion
                }

                //Default to a non-formatted input box
                DialogInputBox theDefaultInputBox = new DialogInputBox(Mirilix.Properties.Resources.StrEdit, GetFieldDisplayName(theItemToEdit.Text), string.Format("{0}: ", Mirilix.Properties.Resources.StrValue), 255);
                theDefaultInputBox.Value = theItemToEdit.SubItems[1].Text;

                if (theDefaultInputBox.ShowDialog(this) == DialogResult.OK)
                {
                    if (String.Compare(theDefaultInputBox.Value, theItemToEdit.SubItems[1].Text, true) != 0)
                    {
                        theItemToEdit.SubItems[1].Text = theDefaultInputBox.Value;
                        m_dictMetaDataFields[theItemToEdit.ToolTipText] = theDefaultInputBox.Value;

                        if (!m_aModifiedCustomFields.Contains(theItemToEdit.ToolTipText))
                        {
                            m_aModifiedCustomFields.Add(theItemToEdit.ToolTipText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Hack to remove the required symbol for the dialogs
        /// </summary>
        /// <param name="pFieldName">The field name to check</param>
        /// <returns>The original string, or the string if required symbol is removed</returns>
        private string GetFieldDisplayName(string pFieldName)
        {
            if (pFieldName.EndsWith(" *"))
            {
                // Replace removes every " *", not only the trailing one.
                return pFieldName.Replace(" *", "");
            }
            return pFieldName;
        }

        /// <summary>
        /// Handles sorting the columns
        /// </summary>
        /// <param name="sender">The object that sends the event.</param>
        /// <param name="e">EventArgs class containing data for this event.</param>
        private void listViewPeople_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Determine if clicked column is already the column that is being sorted.
            if (e.Column == m_listviewSortCol)
            {
                // Reverse the current sort direction for both columns.
                if (listViewCustomMetadata.Sorting == SortOrder.Descending || listViewCustomMetadata.Sorting == SortOrder.None)
                {
                    listViewCustomMetadata.Sorting = SortOrder.Ascending;
                }
                else
                {
                    listViewCustomMetadata.Sorting = SortOrder.Descending;
                }
            }
            else
            {
                //Sort by ascending by default
                listViewCustomMetadata.Sorting = SortOrder.Ascending;
            }

            // Set the column number that is to be sorted; default to ascending.
            m_listviewSortCol = e.Column;

            // Set the ListViewItemSorter property to a new ListViewPeopleComparer object.
            listViewCustomMetadata.ListViewItemSorter = new ListViewPeopleComparer(e.Column, listViewCustomMetadata.Sorting);
            listViewCustomMetadata.Sort();
        }

        /// <summary>
        /// Prepares numeric and currency values for displaying
        /// </summary>
        /// <param name="pSourceString">Raw numeric string</param>
        /// <param name="pIsCurrency">if the value is formatted as currency</param>
        /// <param name="pIsUserInput">if the value was typed by the user (percentages are not scaled)</param>
        /// <param name="pFieldInfo">Field row value from document CT type</param>
        /// <param name="pCultureInfo">CultureInfo for the currency, or null</param>
        /// <returns>formatted string</returns>
        private string PrepareMetaDataField(string pSourceString, bool pIsCurrency, bool pIsUserInput, DataRow pFieldInfo, object pCultureInfo)
        {
            string theResult = pSourceString;

            // Values read from the server store a percentage as a fraction, so 0.25 is shown as
            // 25%. Typed values are already in percent, so the multiplier drops to 1 and 25 stays
            // 25%.
            decimal thePercentMultiplier = 100;
            if (pIsUserInput)
            {
                thePercentMultiplier = 1;
            }

            // -1 means "no fixed decimals" and falls to the trimming default below. A failed parse
            // of Decimals also leaves 0 here, because TryParse writes 0 on failure, so an
            // unparsable value formats with no decimals.
            int theDecimals = -1;
            if (!pFieldInfo.IsNull("Decimals"))
            {
                int.TryParse((string)pFieldInfo["Decimals"], out theDecimals);
            }

            decimal theValue;
            if (decimal.TryParse(pSourceString, NumberStyles.Number, CultureInfo.InvariantCulture, out theValue))
            {
                string thePercentSign = "";
                bool theIsPercentage = !pFieldInfo.IsNull("Percentage") && (string)pFieldInfo["Percentage"] == "TRUE";
                if (theIsPercentage)
                {
                    theValue *= thePercentMultiplier;
                    thePercentSign = "%";
                }

                if (pIsCurrency)
                {
                    CultureInfo theCInfo = pCultureInfo as CultureInfo;
                    string theFormat = "C";
                    if (theCInfo == null)
                    {
                        if (theDecimals > -1)
                        {
                            theFormat = string.Format("C{0}", theDecimals);
                        }
                        theResult = theValue.ToString(theFormat);
                    }
                    else if (theCInfo.LCID == 1041)
                    {
                        //This currency format shows no decimal places - append them
                        decimal theWholeValue = Math.Truncate(theValue);
                        // "F" gives exactly two decimals, so the fraction is always "." plus two
                        // digits, e.g. 1234.5 gives "1234.50" and the fraction ".50". This relies
                        // on the current culture using "." as the decimal separator; with another
                        // separator IndexOf returns -1 and Substring throws.
                        string theFraction = theValue.ToString("F");
                        theFraction = theFraction.Substring(theFraction.IndexOf("."));
                        // A whole amount such as 1500 yields ".00", which is appended to the
                        // formatted full value. Otherwise the truncated whole part is formatted
                        // and the real fraction appended, e.g. 1500.25 becomes the culture's
                        // currency form of 1500 followed by ".25".
                        if (theFraction == ".00")
                        {
                            theResult = theValue.ToString(theFormat, theCInfo) + theFraction;
                        }
                        else
                        {
                            theResult = theWholeValue.ToString(theFormat, theCInfo) + theFraction;
                        }
                    }
                    else
                    {
                        theResult = theValue.ToString(theFormat, theCInfo);
                    }
                }
                else
                {
                    switch (theDecimals)
                    {
                        case 0:
                            theResult = string.Format("{0:0}{1}", theValue, thePercentSign);
                            break;
                        case 1:
                            theResult = string.Format("{0:0.0}{1}", theValue, thePercentSign);
                            break;
                        case 2:
                            theResult = string.Format("{0:0.00}{1}", theValue, thePercentSign);
                            break;
                        case 3:
                            theResult = string.Format("{0:0.000}{1}", theValue, thePercentSign);
                            break;
                        case 4:
                            theResult = string.Format("{0:0.0000}{1}", theValue, thePercentSign);
                            break;
                        case 5:
                            theResult = string.Format("{0:0.00000}{1}", theValue, thePercentSign);
                            break;
                        default:
                            // With no fixed decimals, trailing zeros and a bare point are trimmed,
                            // e.g. 12.500 becomes "12.5" and 12.000 becomes "12". The trim runs
                            // only when a point is present, so 100 keeps its zeros.
                            theResult = theValue.ToString();
                            if (theResult.Contains("."))
                            {
                                theResult = theResult.TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
                            }
                            theResult = string.Format("{0}{1}", theResult, thePercentSign);
                            break;
                    }
                }
            }

            return theResult;
        }

        /// <summary>
        /// Prepares the XML string time values
        /// </summary>
        /// <param name="pXmlTimeStr">Raw Date Time string</param>
        /// <param name="pDateOnly">if only the date needs to be handled</param>
        /// <param name="pApplyLocalTime">if we pull the value from the server we want to set to local time</param>
        /// <returns>Short Date/Time string</returns>
        private string PrepareMetaDataField(string pXmlTimeStr, bool pDateOnly, bool pApplyLocalTime)
        {
            DateTime theTime;
            if (DateTime.TryParse(pXmlTimeStr, out theTime))
            {
                if (pApplyLocalTime == false)
                {
                    // Values built by the date picker are converted to UTC before display; server
                    // values are shown as parsed. The two branches differ only in this step.
                    theTime = theTime.ToUniversalTime();
                }
                if (pDateOnly)
                {
                    return theTime.ToShortDateString();
                }
                // The 12-hour clock is built by hand rather than from the culture pattern. Hour 0
                // shows as 12 AM, 12 as 12 PM and 13 as 1 PM, e.g. 13:05 gives "1:05 PM".
                string theAmPm = "AM";
                if (theTime.Hour >= 12)
                {
                    theAmPm = "PM";
                }
                string theHour;
                if (theTime.Hour == 0)
                {
                    theHour = "12";
                }
                else if (theTime.Hour > 12)
                {
                    theHour = (theTime.Hour - 12).ToString();
                }
                else
                {
                    theHour = theTime.Hour.ToString();
                }

                // Minutes are padded to two digits, so 9:05 does not show as 9:5.
                return String.Format("{0} {1}:{2:00} {3}", theTime.ToShortDateString(), theHour, theTime.Minute, theAmPm);
            }

            return pXmlTimeStr;
        }

        /// <summary>
        /// Prepares the field for displaying (single line)
        /// </summary>
        /// <param name="pSourceString">Source metadata string</param>
        /// <returns>formatted string without the ids</returns>
        private string PrepareMetaDataField(string pSourceString)
        {
            //Get rid of the SharePoint ID and move on
            if (!string.IsNullOrEmpty(pSourceString) && pSourceString.Contains(";#"))
            {
                // Only the first ";#" is stripped, e.g. "5;#Ann" gives "Ann". Anything after a
                // second separator stays in the text.
                return pSourceString.Substring(pSourceString.IndexOf(";#") + 2);
            }
            return pSourceString;
        }

        /// <summary>
        /// Special PrepareMetaDataField overload that is for Person Multi.
        /// Need to strip off those ID values because they crash.
        /// </summary>
        /// <param name="pSourceString">Source metadata string</param>
        /// <param name="pUserIDs">User ID list</param>
        /// <param name="pApplyShortTime">optional param for turning datetime to short string</param>
        /// <returns>formatted string without the user ids</returns>
        private string PrepareMetaDataField(string pSourceString, out List<int> pUserIDs, bool pApplyShortTime = false)
        {
            /* User Format Info:
             * We are using only one separator - ';#' (semicolon hash tag).
             * 
             * Multi Person
             * <id>;#<name>;#<id>;#<name>
             * 
             * Single Person
             * <id>;#<name>
             */

            pUserIDs = new List<int>();

            // The format is <id>;#<name>;#<id>;#<name>. After splitting on ";#", even indexes hold
            // ids and odd indexes hold names, e.g. "3;#Ann;#7;#Bob" gives ids [3, 7] and the text
            // "Ann;Bob".
            if (!string.IsNullOrEmpty(pSourceString) && pSourceString.Contains(";#"))
            {
                string[] loginSeparator = { ";#" };
                string[] strArr = pSourceString.Split(loginSeparator, StringSplitOptions.None);

                System.Text.StringBuilder builder = new System.Text.StringBuilder();

                //Remove any IDs that are in there
                for (int i = 0; i < strArr.Length; i++)
                {
                    string sTemp = strArr[i];

                    //The IDs are in the even numbers - ignore those
                    int idRealNumber;

                    // An even slot that does not parse as an int is kept as text instead of being
                    // dropped, so a malformed value still shows up in the output.
                    if (IsEven(i) && int.TryParse(sTemp, out idRealNumber))
                    {
                        pUserIDs.Add(idRealNumber);
                    }
                    else
                    {
                        //Edge case - the person name might be empty if they were deleted from the domain
                        if (pApplyShortTime)
                        {
                            // With pApplyShortTime set, each kept part goes through the date
                            // formatter. A part that does not parse as a date comes back
                            // unchanged, so plain names pass through.
                            builder.Append(PrepareMetaDataField(sTemp, false, true));
                        }
                        else
                        {
                            builder.Append(sTemp);
                        }
                        // A separator is added after every name but the last slot. Because the
                        // last slot is normally a name, the output has no trailing ";".
                        if (i < strArr.Length - 1)
                        {
                            builder.Append(";");
                        }
                    }
                }

                return builder.ToString();
            }

            //Returns the same string as the original PrepareMetaDataField function, so that we can add the result somewhere
            return pSourceString;
        }

        /// <summary>
        /// Determines the even/odd status
        /// </summary>
        /// <param name="number">The number to check</param>
        /// <returns>Bool. True if even. False if odd.</returns>
        private bool IsEven(int number)
        {
            return ((number % 2) == 0) ? true : false;
        }

        /// <summary>
        /// Prepares a lookup field for displaying
        /// </summary>
        /// <param name="pSourceString">Source metadata string</param>
        /// <param name="pApplyShortTime">if multiple values with ids are present</param>
        /// <returns>formatted string without the ids</returns>
        private string PrepareMetaDataField(string pSourceString, bool pApplyShortTime)
        {
            string theWorkingString = pSourceString;

            if (pApplyShortTime)
            {
                List<int> theUserIDs;
                theWorkingString = PrepareMetaDataField(theWorkingString, out theUserIDs, true);
            }
            else
            {
                theWorkingString = PrepareMetaDataField(theWorkingString);
            }

            return theWorkingString;
        }

        /// <summary>
        /// Prepares the field for displaying in multi-line mode if needed (ex: multichoice)
        /// </summary>
        /// <param name="pSourceString">Source metadata string</param>
        /// <param name="pToSharePointFormat">if the displayed string is turned back into the SharePoint format</param>
        /// <returns>formatted string</returns>
        private string PrepareMetaDataFieldMultiLine(string pSourceString, bool pToSharePointFormat = false)
        {
            string theSharePointSeparator = ";#";
            string theDisplaySeparator = "\",\"";
            char[] theQuotes = { '"' };
            char[] theCommas = { ',' };

            if (pToSharePointFormat)
            {
                // This reverses the display form. "\",\"" between items becomes ";#", and any
                // remaining quote becomes ";#" too. So "A\",\"B" gives "A;#B", and a value wrapped
                // in quotes gains leading and trailing ";#".
                return pSourceString.Replace(theDisplaySeparator, theSharePointSeparator).Replace("\"", theSharePointSeparator);
            }

            // A stored value ";#A;#B;#" becomes "\",\"A\",\"B\",\"". Trimming quotes and commas in
            // turn then leaves "A\",\"B", which shows as A","B.
            string theResult = pSourceString.Replace(theSharePointSeparator, theDisplaySeparator).Trim(theQuotes).Trim(theCommas);
            // When there is a single choice, quotes left over after the comma trim are removed, so
            // ";#A;#" ends as A.
            if (!theResult.Contains(theDisplaySeparator))
            {
                theResult = theResult.Trim(theQuotes);
            }

            return theResult;
        }

        /// <summary>
        /// Prepares a calculated field for displaying according to its result type
        /// </summary>
        /// <param name="pSourceString">Source metadata string</param>
        /// <param name="dr">Field row value from document CT type</param>
        /// <returns>formatted string</returns>
        private string PrepareMetaDataField(string pSourceString, DataRow dr)
        {
            //Check the Result Type (not the Type) to see what field we are using
            string theResultType = "";
            if (!dr.IsNull("ResultType"))
            {
                theResultType = (string)dr["ResultType"];
            }

            // "{1};#St. Patricks Parade (March)"
            string theDataString = pSourceString.Substring(pSourceString.IndexOf(";#") + 2);

            // The formatting is chosen by the calculated field's ResultType, not its Type. An
            // unknown or missing ResultType falls through and returns the stripped text.
            switch (theResultType)
            {
                //Text
                case "Text":
                    return theDataString;
                case "Number":
                    return PrepareMetaDataField(theDataString, false, false, dr, null);
                case "Currency":
                    CultureInfo theCInfoForCurrency = GetCultureInfo(dr);
                    return PrepareMetaDataField(theDataString, true, false, dr, theCInfoForCurrency);
                case "DateTime":
                    bool theDoUseShortDateFormat = (string)dr["Format"] == "DateOnly";
                    return PrepareMetaDataField(theDataString, theDoUseShortDateFormat, true);
                case "Boolean":
                    if (theDataString == "1")
                    {
                        return Mirilix.Properties.Resources.StrYes;
                    }
                    return Mirilix.Properties.Resources.StrNo;
            }

            return theDataString;
        }

        /// <summary>
        /// Gets the CultureInfo as an integer
        /// </summary>
        /// <param name="pFieldInfo">Field row value from document CT type</param>
        /// <returns>CultureInfo or null</returns>
        private CultureInfo GetCultureInfo(DataRow pFieldInfo)
        {
            CultureInfo theCInfo = null;
            try
            {
                if (!pFieldInfo.IsNull("LCID"))
                {
                    // LCID is read as a decimal integer string. A missing, unparsable or unknown
                    // culture id gives null, and callers then format with the current culture.
                    theCInfo = new CultureInfo(int.Parse((string)pFieldInfo["LCID"]));
                }
            }
            catch { }

            return theCInfo;
        }

        /// <summary>
        /// Returns the information stored in the field's CT type
        /// </summary>
        /// <param name="pFieldName">The field name to look for</param>
        /// <returns>The matching DataRow from the tpe info, or null</returns>
        private DataRow GetFieldInfo(string pFieldName)
        {
            if (m_pContentTypeInfo != null)
            {
                foreach (DataRow dr in m_pContentTypeInfo.Rows)
                {
                    if ((string)dr["Name"] == pFieldName)
                    {
                        return dr;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Fires when the context menu opens. Disables the Edit button if there is no item selected
        /// </summary>
        /// <param name="sender">The object that sends the event.</param>
        /// <param name="e">EventArgs class containing data for this event.</param>
        private void contextMenuStripMetadata_Opening(object sender, CancelEventArgs e)
        {
            ListViewItem LVI = null;
            if (listViewCustomMetadata.SelectedItems.Count > 0)
            {
                LVI = listViewCustomMetadata.SelectedItems[0];
            }
            else
            {
                // The menu does not open with no selection or on a read-only field.
                e.Cancel = true;
                return;
            }

            //Disable read only
            DataRow dr = GetFieldInfo(LVI.ToolTipText);
            if (dr != null && !dr.IsNull("ReadOnly") && (string)dr["ReadOnly"] == "TRUE")
            {
                e.Cancel = true;
            }
        }
        #endregion
    }
}

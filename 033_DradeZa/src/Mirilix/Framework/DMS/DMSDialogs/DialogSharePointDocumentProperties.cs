/*
 * Shows a SharePoint document's standard properties and its custom metadata fields from a DataRow.
 * A user who has the document checked out can edit the title and the metadata, and only the edited
 * values are sent back through DMSSharePoint when OK is clicked. LoadDoc fills the controls during
 * construction, and the Load handler then decides whether editing is allowed. Each edit opens a
 * sub-dialog chosen by the field's type string, updates both the list view and
 * whitelistedMetadataValues, and records the field name in fChangedFields. The OK click handler
 * checks required fields, builds the update from fChangedTitle and fChangedFields, and keeps the
 * dialog open on failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;

using Mirilix.Framework.Dialogs;
using Mirilix.Framework.DMS.SharePoint;
using DradeZa.Util;
using Mirilix.Properties;

namespace Mirilix.Framework.DMS.DMSDialogs
{
    public class DialogSharePointDocumentProperties : Mirilix.Framework.Dialogs.Dialog
    {
        #region Form Fields

        //Updateable fields
        List<string> fChangedFields = new List<string>();
        /// <summary>
        /// Set by the title box's TextChanged handler outside loading. Together with fChangedFields
        /// it decides whether OK sends an update.
        /// </summary>
        bool fChangedTitle;

        //Needed for any changes to work
        bool fLoading;
        /// <summary>
        /// Passed with the row's docID to UpdateDocumentProperties to identify where the item
        /// lives.
        /// </summary>
        string fListId;
        /// <summary>
        /// When this is non-empty, the Load handler asks the server for the checkout state and
        /// replaces fDocCheckedOutToMe.
        /// </summary>
        string fDocumentPath;
        bool fDocCheckedOutToMe;
        /// <summary>
        /// Key into GetWhitelistedMetadataForAllTypes that selects the type map for this document
        /// library.
        /// </summary>
        string docType;

        //Document properties displayed
        DataRow fDocumentProperties;
        DMSSharePoint fSharepoint;
        /// <summary>
        /// Maps each field name to its raw stored value. Edits write raw values here ("1"/"0" for
        /// Boolean, "0.5" for 50%), while the list view shows formatted text.
        /// </summary>
        Dictionary<string, string> whitelistedMetadataValues;
        /// <summary>
        /// Maps each field name to its type string: a type name, optionally followed by
        /// "||"-separated extras such as choices or MIN/MAX limits. It stays null when the lookup
        /// in LoadDoc fails.
        /// </summary>
        Dictionary<string, string> whitelistedMetadataTypes;

        /// <summary>
        /// Bare names of the fields whose type counts as required; these are checked when OK is
        /// clicked.
        /// </summary>
        List<string> requiredCustomFields;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelDocumentName;
        private System.Windows.Forms.GroupBox groupBoxProperties;
        private System.Windows.Forms.TextBox textBoxTitle;
        private System.Windows.Forms.TextBox textBoxLastModified;
        private System.Windows.Forms.TextBox textBoxCreated;
        private System.Windows.Forms.TextBox textBoxContentType;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.TextBox textBoxDocumentName;
        private System.Windows.Forms.Label labelTitle;
        private System.Windows.Forms.Label labelContentType;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.Label labelCreated;
        private System.Windows.Forms.Label labelLastModified;
        private System.Windows.Forms.GroupBox groupBoxCustomProperties;
        private System.Windows.Forms.ListView listViewCustomMetadata;
        private System.Windows.Forms.ColumnHeader columnHeaderFieldName;
        private System.Windows.Forms.ColumnHeader columnHeaderFieldValue;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripMetadata;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.Label labelRequired;
        #endregion
        #region Public Properties
        #endregion

        #region Constructors
        public DialogSharePointDocumentProperties()
        {
            InitializeComponent();
            fChangedTitle = false;
            fLoading = false;
            fDocCheckedOutToMe = false;
            fListId = string.Empty;
            fDocumentPath = string.Empty;
            docType = string.Empty;
            fDocumentProperties = null;
            fSharepoint = null;
        }

        /// <summary>
        /// No DMSSharePoint is given here, so the type lookup in LoadDoc fails and all values are
        /// listed untyped. Editing stays off because fDocCheckedOutToMe is left false.
        /// </summary>
        public DialogSharePointDocumentProperties(DataRow pData)
        {
            InitializeComponent();
            fDocumentProperties = pData;
            this.LoadDoc();
        }

        /// <summary>
        /// The checkout state is fetched later by the Load handler, using pDocumentPath.
        /// </summary>
        public DialogSharePointDocumentProperties(DMSSharePoint pParent, string pListId, DataRow pData, string pDocLib, string pDocumentPath)
        {
            InitializeComponent();
            fListId = pListId;
            fDocumentPath = pDocumentPath;
            fDocumentProperties = pData;
            fSharepoint = pParent;
            docType = pDocLib;

            this.LoadDoc();
        }

        /// <summary>
        /// Uses the caller's checkout state as given, because no document path is stored.
        /// </summary>
        public DialogSharePointDocumentProperties(DMSSharePoint pParent, string pListId, DataRow pData, string pDocLib, bool pDocCheckedOutToMe)
        {
            InitializeComponent();
            fListId = pListId;
            fDocCheckedOutToMe = pDocCheckedOutToMe;
            fDocumentProperties = pData;
            fSharepoint = pParent;
            docType = pDocLib;

            this.LoadDoc();
        }
        #endregion

        #region Private Methods
        #endregion

        /// <summary>
        /// True after any title edit or any recorded metadata edit; neither flag is cleared after a
        /// save.
        /// </summary>
        internal bool PropertiesChanged
        {
            get { return fChangedTitle || fChangedFields.Count > 0; }
        }

        private void LoadDoc()
        {
            // Created before the null-row return so that the OK handler's Count check has a list
            // to read.
            requiredCustomFields = new List<string>();

            if (fDocumentProperties == null)
            {
                return;
            }

            try
            {
                // Suppresses the title TextChanged handler, so filling textBoxTitle is not counted
                // as an edit. It is reset in finally even when loading fails.
                fLoading = true;

                //In "move to a document library" mode, all the fields of all the document libraries are displayed,
                //so for default sites, and some document libraries, certain values in our datatable may be null.

                textBoxDocumentName.Text = (string)fDocumentProperties["documentName"];//existing value

                try
                {
                    if (!(fDocumentProperties["documentTitle"] is DBNull))
                    {
                        textBoxTitle.Text = (string)fDocumentProperties["documentTitle"];
                    }
                }
                catch//if not supported/null
                {
                    //default to empty textbox.
                }

                // These columns are cast straight to string, so a null here ends the load early;
                // the outer catch reports it and the controls stay partly filled.
                textBoxContentType.Text = (string)fDocumentProperties["contentType"];
                textBoxVersion.Text = (string)fDocumentProperties["latestVersion"];
                DateTime dateCreated;
                // An unparsable date leaves the Created or Last modified box empty instead of
                // failing the load.
                if (DateTime.TryParse((string)fDocumentProperties["created"], out dateCreated))
                {
                    string author = (string)fDocumentProperties["author"];
                    textBoxCreated.Text = string.Format("{0} {1} by {2}", dateCreated.ToShortDateString(), dateCreated.ToShortTimeString(), author);
                }
                DateTime dateModified;
                if (DateTime.TryParse((string)fDocumentProperties["lastModified"], out dateModified))
                {
                    string editor = (string)fDocumentProperties["editor"];
                    textBoxLastModified.Text = string.Format("{0} {1} by {2}", dateModified.ToShortDateString(), dateModified.ToShortTimeString(), editor);
                }

                //Content metadata
                whitelistedMetadataValues = DMSSharePoint.ParsePropsFromString((string)fDocumentProperties["metaDataFields"], true);

                //Retrieve metadata types
                try
                {
                    // Throws when there is no DMSSharePoint or docType has no entry. The catch
                    // then leaves the types null, which sends the code below to the untyped
                    // branch.
                    whitelistedMetadataTypes = fSharepoint.GetWhitelistedMetadataForAllTypes()[docType];
                }
                catch
                {
                }

                //Write out metadata
                if (whitelistedMetadataTypes != null && whitelistedMetadataTypes.Count > 0)
                {
                    foreach (string key in whitelistedMetadataTypes.Keys)
                    {
                        string suffix = "";
                        string currentPropertyType = whitelistedMetadataTypes[key];
                        // Required fields get " *" added to the visible name only. ToolTipText
                        // keeps the bare key, and every later lookup uses ToolTipText.
                        if (DMSSharePoint.IsMetadataRequired(currentPropertyType))
                        {
                            requiredCustomFields.Add(key);
                            suffix = " *";
                        }

                        ListViewItem item = new ListViewItem(key + suffix);
                        item.ToolTipText = key;
                        if (whitelistedMetadataValues.ContainsKey(key))
                        {
                            // Only the leading type name picks the format, so "Choice||A||B" is
                            // treated as "Choice".
                            if (currentPropertyType.Contains("||")) //strip off any additional info
                            {
                                currentPropertyType = currentPropertyType.Substring(0, currentPropertyType.IndexOf("||"));
                            }

                            // formatting for different types
                            switch (currentPropertyType)
                            {
                                // Number% values are stored as fractions, so "0.5" shows as "50%";
                                // a Currency value of "1234.5" shows as "$1,234.50".
                                case "Number":
                                    item.SubItems.Add(FormatAsNumber(whitelistedMetadataValues[key], false, false, false));
                                    break;
                                case "Number%":
                                    item.SubItems.Add(FormatAsNumber(whitelistedMetadataValues[key], true, false, false));
                                    break;
                                case "Currency":
                                    item.SubItems.Add(FormatAsNumber(whitelistedMetadataValues[key], false, true, false));
                                    break;
                                case "Boolean":
                                    // Only "1" reads as Yes; any other stored text, including
                                    // empty, shows No.
                                    item.SubItems.Add(whitelistedMetadataValues[key] == "1" ? "Yes" : "No");
                                    break;
                                default:
                                    item.SubItems.Add(whitelistedMetadataValues[key]);
                                    break;
                            }
                        }
                        else
                        {
                            item.SubItems.Add(string.Empty);
                            // Keeps every listed field in the values dictionary, with an empty
                            // value when none was stored.
                            whitelistedMetadataValues.Add(key, string.Empty);
                        }
                        listViewCustomMetadata.Items.Add(item);
                    }
                }
                else //if no types are passed in, add all the values we find anyway.
                {
                    // Untyped fields are never marked required and are shown with their raw
                    // values.
                    foreach (string key in whitelistedMetadataValues.Keys)
                    {
                        ListViewItem item = new ListViewItem(key);
                        item.SubItems.Add(whitelistedMetadataValues[key]);
                        listViewCustomMetadata.Items.Add(item);
                    }
                }

                //Meta information
                if (requiredCustomFields.Count == 0)
                {
                    // Hides the required-field legend when no field is required.
                    labelRequired.Text = "";
                }

                //Read-only mode?
                if (listViewCustomMetadata.Items.Count == 0)
                {
                    // An empty metadata list gets no edit menu.
                    contextMenuStripMetadata.Enabled = false;
                    contextMenuStripMetadata.Items.Clear();
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                fLoading = false;
            }
        }

        #region Event Handlers
        private void DialogSharePointDocumentProperties_Load(object sender, EventArgs e)
        {
            try
            {
                // A stored document path means the checkout state is read from the server,
                // overriding the value given to the constructor.
                if (!string.IsNullOrEmpty(fDocumentPath))
                {
                    fDocCheckedOutToMe = fSharepoint.IsCheckedOutToLocalUser(fDocumentPath, true, false);
                }

                if (fDocCheckedOutToMe)
                {
                    // doc checked out to me, they can make edits
                    textBoxTitle.ReadOnly = false;
                }
                else
                {
                    // doc not checked out to me, no edits
                    int buttonMove = buttonCancel.Right - buttonOK.Right;
                    // Moves OK to where Cancel sat, by the gap between their right edges, and then
                    // hides Cancel so the read-only view shows one button. The menu is emptied,
                    // and double-click edits also do nothing because MetadataItemEdit checks
                    // fDocCheckedOutToMe.
                    buttonOK.Left += buttonMove;
                    buttonCancel.Visible = false;
                    buttonCancel.Enabled = false;
                    contextMenuStripMetadata.Enabled = false;
                    contextMenuStripMetadata.Items.Clear();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Wired to buttonOK.Click in InitializeComponent. Setting DialogResult to None keeps the
        /// modal dialog open so the user can correct the problem.
        /// </summary>
        private void ssDialogSharePointDocumentProperties_Closing(object sender, EventArgs e)
        {
            try
            {
                // Blocks OK, for a document checked out to this user, while any required field's
                // value column is empty. Errors during this check are ignored, and the save goes ahead.
                if (requiredCustomFields.Count > 0 && fDocCheckedOutToMe)
                {
                    bool missingRequiredField = false;
                    foreach (ListViewItem item in listViewCustomMetadata.Items)
                    {
                        if (requiredCustomFields.Contains(item.ToolTipText) && string.IsNullOrEmpty(item.SubItems[1].Text))
                        {
                            missingRequiredField = true;
                            break;
                        }
                    }
                    if (missingRequiredField)
                    {
                        PDFUtil.Report.Err(Resources.ErrStrSharePointEmptyRequiredMetadata);
                        Redline.Core.DoErrorMessage(Resources.ErrStrSharePointEmptyRequiredMetadata);
                        this.DialogResult = DialogResult.None;
                        return;
                    }

                }
            }
            catch
            {
            }

            // When nothing was edited, the dialog closes without a server call.
            if (!fChangedTitle && fChangedFields.Count == 0)
            {
                return;//Nothing changed, ok to close.
            }

            //Do the changes
            Dictionary<string, string> fields;
            try
            {
                fields = new Dictionary<string, string>();
                // The title is sent under the "Title" key, and each edited metadata field is sent
                // under its bare name with its raw stored value.
                if (fChangedTitle)
                {
                    fields.Add("Title", textBoxTitle.Text);
                }

                //change the properties.
                foreach (string key in fChangedFields)
                {
                    fields.Add(key, whitelistedMetadataValues[key]);
                }

                // The row's docID identifies the item within fListId. A false result and a thrown
                // exception both keep the dialog open and show the same message.
                if (!fSharepoint.UpdateDocumentProperties(fListId, (string)fDocumentProperties["docID"], fields))
                {
                    PDFUtil.Report.Err(Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                    Redline.Core.DoErrorMessage(Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                    this.DialogResult = DialogResult.None;
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex, Resources.ErrStrSharePointDocPropertiesUpdateFailed);

                Redline.Core.DoErrorMessage(Resources.ErrStrSharePointDocPropertiesUpdateFailed);
                this.DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Wired to textBoxTitle.TextChanged. The box stays read-only until the Load handler finds
        /// that the document is checked out.
        /// </summary>
        private void ssDialogSharePointDocumentProperties_TextChanged(object sender, EventArgs e)
        {
            if (!fLoading)
            {
                fChangedTitle = true;
            }
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            MetadataItemEdit();
        }

        private void listViewCustomMetadata_DoubleClick(object sender, EventArgs e)
        {
            MetadataItemEdit();
        }

        /// <summary>
        /// When displayingAsPercentage is true, the input is already in percent units (multiplier
        /// 1); when false, it is a stored fraction (multiplied by 100). For example, ("0.5",
        /// percent, stored) gives 50 and then "50%", dollars "1234.5" gives "$1,234.50", and a
        /// plain "12.500" gives "12.5". Input that does not parse is returned unchanged.
        /// </summary>
        private string FormatAsNumber(string rawNumberString, bool isPercentage, bool isDollars, bool displayingAsPercentage)
        {
            string formattedString = rawNumberString;
            float percentageMultiplier = 100;
            if (displayingAsPercentage)
            {
                percentageMultiplier = 1;
            }
            float rawValue;
            if (float.TryParse(rawNumberString, out rawValue))
            {
                if (isPercentage) // "99.99%" format
                {
                    rawValue *= percentageMultiplier;
                    formattedString = rawValue.ToString();
                    // Trimming only when a '.' is present stops "100" from losing its zeros;
                    // "12.50" becomes "12.5" and "10.0" becomes "10".
                    if (formattedString.Contains(".")) // cut off trailing 0's
                    {
                        formattedString = formattedString.TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
                    }
                    formattedString += "%";
                }
                else if (isDollars) // "$99,999.99" format
                {
                    formattedString = string.Format("${0:#,0.00}", rawValue);
                }
                else if (rawNumberString.Contains(".")) // cut off trailing 0's
                {
                    formattedString = rawNumberString.TrimEnd(new char[] { '0' }).TrimEnd(new char[] { '.' });
                }
            }
            return formattedString;
        }

        //choose appropriate dialogue type and call for the appropriate type of edit to be done
        private void MetadataItemEdit()
        {
            // Edits are only possible while the document is checked out to this user; otherwise
            // the call does nothing.
            if (fDocCheckedOutToMe)
            {
                try
                {
                    ListViewItem itemToEdit = null;
                    // With no selection, the first row is edited. An empty list throws here, and
                    // the catch reports it.
                    if (listViewCustomMetadata.SelectedItems.Count > 0)
                    {
                        itemToEdit = listViewCustomMetadata.SelectedItems[0];
                    }
                    else
                    {
                        itemToEdit = listViewCustomMetadata.Items[0];
                    }

                    if (whitelistedMetadataTypes != null)
                    {
                        //The value must be in a combo. Show all the possible choices.
                        if (whitelistedMetadataTypes[itemToEdit.ToolTipText].StartsWith("Choice||") || whitelistedMetadataTypes[itemToEdit.ToolTipText].StartsWith("WorkflowStatus||"))
                        {
                            // Splitting "Choice||A||B" gives {"Choice","A","B"}, and SetChoices
                            // skips the first entry.
                            string[] separator = { "||" };
                            string[] choices = whitelistedMetadataTypes[itemToEdit.ToolTipText].Split(separator, StringSplitOptions.None);

                            DialogSharePointDocPropsComboChoice dlgChoice = new DialogSharePointDocPropsComboChoice(Resources.StrEdit, string.Format("{0}: {1}", Resources.StrName, itemToEdit.ToolTipText));
                            dlgChoice.SetChoices(choices);
                            if (!string.IsNullOrEmpty(itemToEdit.SubItems[1].Text))
                            {
                                dlgChoice.SelectedChoice = itemToEdit.SubItems[1].Text;
                            }
                            // Only a selection that differs from the current cell counts as an
                            // edit.
                            if (dlgChoice.ShowDialog(this) == DialogResult.OK && dlgChoice.SelectedChoice != itemToEdit.SubItems[1].Text)
                            {
                                itemToEdit.SubItems[1].Text = dlgChoice.SelectedChoice;
                                whitelistedMetadataValues[itemToEdit.ToolTipText] = dlgChoice.SelectedChoice;
                                if (!fChangedFields.Contains(itemToEdit.ToolTipText))
                                {
                                    fChangedFields.Add(itemToEdit.ToolTipText);
                                }
                            }

                            // Returns so that a choice field does not also reach the branches
                            // below.
                            return;
                        }
                    }

                    if (whitelistedMetadataTypes != null && whitelistedMetadataTypes[itemToEdit.ToolTipText].StartsWith("Note"))
                    {
                        //This is a multi-line note dialog
                        DialogMultilineInputBox dlgNote = new DialogMultilineInputBox(Resources.StrEdit, string.Format("{0}: {1}", Resources.StrName, itemToEdit.ToolTipText));
                        // Normalises line breaks to CRLF for the text box. CRLF is first collapsed
                        // to LF so that existing pairs do not become CR CR LF.
                        dlgNote.Value = itemToEdit.SubItems[1].Text.Replace("\r\n", "\n").Replace("\n", "\r\n");
                        if (dlgNote.ShowDialog(this) == DialogResult.OK)
                        {
                            string val = dlgNote.Value;
                            itemToEdit.SubItems[1].Text = val;
                            whitelistedMetadataValues[itemToEdit.ToolTipText] = val;
                            if (!fChangedFields.Contains(itemToEdit.ToolTipText))
                            {
                                fChangedFields.Add(itemToEdit.ToolTipText);
                            }
                        }
                    }
                    else if (whitelistedMetadataTypes != null && whitelistedMetadataTypes[itemToEdit.ToolTipText].StartsWith("Boolean"))
                    {
                        //This is a checkbox dialog
                        DialogSharePointDocPropsCheckbox dlgCheckbox = new DialogSharePointDocPropsCheckbox(Resources.StrEdit, string.Format("{0}: {1}", Resources.StrName, itemToEdit.ToolTipText));
                        bool origValue = false;
                        // An empty cell means no value was stored. In that case OK always records
                        // the result, even when the box is unchecked, so "No" is saved as "0".
                        if (itemToEdit.SubItems[1].Text == "Yes")
                        {
                            // Checks the box and records the original state in a single
                            // assignment.
                            origValue = dlgCheckbox.BooleanValue = true;
                        }
                        if (dlgCheckbox.ShowDialog(this) == DialogResult.OK && (string.IsNullOrEmpty(itemToEdit.SubItems[1].Text) || dlgCheckbox.BooleanValue != origValue))
                        {
                            itemToEdit.SubItems[1].Text = (dlgCheckbox.BooleanValue) ? "Yes" : "No";
                            whitelistedMetadataValues[itemToEdit.ToolTipText] = (dlgCheckbox.BooleanValue) ? "1" : "0";
                            if (!fChangedFields.Contains(itemToEdit.ToolTipText))
                            {
                                fChangedFields.Add(itemToEdit.ToolTipText);
                            }
                        }
                    }
                    else
                    {
                        //all other types
                        DialogInputBox dlgInput = new DialogInputBox(Resources.StrEdit, string.Format("{0}: {1}", Resources.StrName, itemToEdit.ToolTipText), string.Format("{0}: ", Resources.StrValue), 255);
                        dlgInput.Value = itemToEdit.SubItems[1].Text;
                        if (dlgInput.ShowDialog(this) == DialogResult.OK)
                        {
                            string val = dlgInput.Value;//return this
                            string displayVal = dlgInput.Value;//display this
                            // Validation runs only for non-empty input when types are known, so an
                            // empty value is stored as empty. ValidateData may rewrite both the
                            // stored text and the displayed text.
                            if (!string.IsNullOrEmpty(val) && whitelistedMetadataTypes != null)
                            {
                                if (!ValidateData(whitelistedMetadataTypes[itemToEdit.ToolTipText], ref val, ref displayVal))
                                {
                                    return;//error handled inside ValidateData
                                }
                            }

                            itemToEdit.SubItems[1].Text = displayVal;
                            whitelistedMetadataValues[itemToEdit.ToolTipText] = val;
                            if (!fChangedFields.Contains(itemToEdit.ToolTipText))
                            {
                                fChangedFields.Add(itemToEdit.ToolTipText);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }


        /// <summary>
        /// Only Number, Number% and Currency values are checked; other types pass unchanged.
        /// returnData becomes the value to store and displayData the list text. For Currency,
        /// "$1,234.5" gives returnData "1234.5" and displayData "$1,234.50". For Number%, "50%"
        /// gives displayData "50%" and returnData "0.5".
        /// </summary>
        private bool ValidateData(string metadataType, ref string returnData, ref string displayData)
        {
            bool isNumeric = false;
            string percentage = "";
            string dollars = "";

            string[] separator = { "||" };
            string[] separatedMetadataType = metadataType.Split(separator, StringSplitOptions.None);

            switch (separatedMetadataType[0])
            {
                case "Number":
                    isNumeric = true;
                    displayData = FormatAsNumber(returnData, false, false, true);
                    break;

                case "Number%":
                    isNumeric = true;
                    returnData = returnData.Replace("%", "");
                    displayData = FormatAsNumber(returnData, true, false, true);
                    percentage = "%";
                    break;

                case "Currency":
                    isNumeric = true;
                    returnData = returnData.Replace("$", "").Replace(",", "");
                    displayData = FormatAsNumber(returnData, false, true, true);
                    dollars = "$";
                    break;

                default:
                    break;
            }

            if (isNumeric)
            {
                float rawValue;

                if (float.TryParse(returnData, out rawValue))
                {
                    if (separatedMetadataType[0] == "Number%")//"50" is now 0.5
                    {
                        returnData = (rawValue / 100.0f).ToString();
                    }

                    // Limits come from the later "||" segments that start with MIN or MAX, and the
                    // text from the fifth character on is parsed as the number. For Number%, each
                    // limit is multiplied by 100 to match rawValue, which is still in percent
                    // units, so a limit of 1 is compared as 100.
                    float? min = null;
                    float? max = null;
                    for (int i = 1; i < separatedMetadataType.Length; i++)
                    {
                        bool isMin = separatedMetadataType[i].Substring(0, 3) == "MIN";
                        bool isMax = separatedMetadataType[i].Substring(0, 3) == "MAX";
                        if (isMin || isMax)
                        {
                            float limit;
                            if (float.TryParse(separatedMetadataType[i].Substring(4), out limit))
                            {
                                if (separatedMetadataType[0] == "Number%")
                                {
                                    limit *= 100;
                                }
                                if (isMin)
                                {
                                    min = limit;
                                }
                                if (isMax)
                                {
                                    max = limit;
                                }
                            }
                        }
                    }

                    // When both limits are set, a range message is shown; with one limit, a
                    // too-low or too-high message. The dollar and percent marks surround the
                    // numbers in each message.
                    if (min.HasValue && max.HasValue)
                    {
                        if (rawValue < min || rawValue > max)
                        {
                            Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointDocPropertiesNumOutOfRange, dollars, min.ToString(), percentage, dollars, max.ToString(), percentage));
                            return false;
                        }
                    }
                    else if (min.HasValue)
                    {
                        if (rawValue < min)
                        {
                            Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointDocPropertiesNumTooLow, dollars, min.ToString(), percentage));
                            return false;
                        }
                    }
                    else if (max.HasValue)
                    {
                        if (rawValue > max)
                        {
                            Redline.Core.DoErrorMessage(string.Format(Resources.ErrStrSharePointDocPropertiesNumTooHigh, dollars, max.ToString(), percentage));
                            return false;
                        }
                    }
                }
                else
                {
                    // Text that does not parse as a number is rejected for a numeric type.
                    Redline.Core.DoErrorMessage(Resources.ErrStrSharePointDocPropertiesNumInvalid);
                    return false;
                }
            }
            return true;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Besides layout, this wires buttonOK.Click to the OK handler and textBoxTitle.TextChanged
        /// to the change tracker. It also wires list double-click and the Edit menu item to
        /// MetadataItemEdit, and Load to the checkout check; textBoxTitle starts read-only.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogSharePointDocumentProperties));
            this.labelDocumentName = new System.Windows.Forms.Label();
            this.groupBoxProperties = new System.Windows.Forms.GroupBox();
            this.groupBoxCustomProperties = new System.Windows.Forms.GroupBox();
            this.listViewCustomMetadata = new System.Windows.Forms.ListView();
            this.columnHeaderFieldName = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderFieldValue = new System.Windows.Forms.ColumnHeader();
            this.contextMenuStripMetadata = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBoxTitle = new System.Windows.Forms.TextBox();
            this.textBoxLastModified = new System.Windows.Forms.TextBox();
            this.textBoxCreated = new System.Windows.Forms.TextBox();
            this.textBoxContentType = new System.Windows.Forms.TextBox();
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.textBoxDocumentName = new System.Windows.Forms.TextBox();
            this.labelTitle = new System.Windows.Forms.Label();
            this.labelContentType = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this.labelCreated = new System.Windows.Forms.Label();
            this.labelLastModified = new System.Windows.Forms.Label();
            this.labelRequired = new System.Windows.Forms.Label();
            this.groupBoxProperties.SuspendLayout();
            this.groupBoxCustomProperties.SuspendLayout();
            this.contextMenuStripMetadata.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Click += new System.EventHandler(this.ssDialogSharePointDocumentProperties_Closing);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.TabStop = false;
            // 
            // labelDocumentName
            // 
            resources.ApplyResources(this.labelDocumentName, "labelDocumentName");
            this.labelDocumentName.Name = "labelDocumentName";
            // 
            // groupBoxProperties
            // 
            resources.ApplyResources(this.groupBoxProperties, "groupBoxProperties");
            this.groupBoxProperties.Controls.Add(this.groupBoxCustomProperties);
            this.groupBoxProperties.Controls.Add(this.textBoxTitle);
            this.groupBoxProperties.Controls.Add(this.textBoxLastModified);
            this.groupBoxProperties.Controls.Add(this.textBoxCreated);
            this.groupBoxProperties.Controls.Add(this.textBoxContentType);
            this.groupBoxProperties.Controls.Add(this.textBoxVersion);
            this.groupBoxProperties.Controls.Add(this.textBoxDocumentName);
            this.groupBoxProperties.Controls.Add(this.labelTitle);
            this.groupBoxProperties.Controls.Add(this.labelContentType);
            this.groupBoxProperties.Controls.Add(this.labelVersion);
            this.groupBoxProperties.Controls.Add(this.labelCreated);
            this.groupBoxProperties.Controls.Add(this.labelLastModified);
            this.groupBoxProperties.Controls.Add(this.labelDocumentName);
            this.groupBoxProperties.Name = "groupBoxProperties";
            this.groupBoxProperties.TabStop = false;
            // 
            // groupBoxCustomProperties
            // 
            resources.ApplyResources(this.groupBoxCustomProperties, "groupBoxCustomProperties");
            this.groupBoxCustomProperties.Controls.Add(this.listViewCustomMetadata);
            this.groupBoxCustomProperties.Name = "groupBoxCustomProperties";
            this.groupBoxCustomProperties.TabStop = false;
            // 
            // listViewCustomMetadata
            // 
            resources.ApplyResources(this.listViewCustomMetadata, "listViewCustomMetadata");
            this.listViewCustomMetadata.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderFieldName,
            this.columnHeaderFieldValue});
            this.listViewCustomMetadata.ContextMenuStrip = this.contextMenuStripMetadata;
            this.listViewCustomMetadata.FullRowSelect = true;
            this.listViewCustomMetadata.GridLines = true;
            this.listViewCustomMetadata.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.listViewCustomMetadata.MultiSelect = false;
            this.listViewCustomMetadata.Name = "listViewCustomMetadata";
            this.listViewCustomMetadata.UseCompatibleStateImageBehavior = false;
            this.listViewCustomMetadata.View = System.Windows.Forms.View.Details;
            this.listViewCustomMetadata.DoubleClick += new System.EventHandler(this.listViewCustomMetadata_DoubleClick);
            // 
            // columnHeaderFieldName
            // 
            resources.ApplyResources(this.columnHeaderFieldName, "columnHeaderFieldName");
            // 
            // columnHeaderFieldValue
            // 
            resources.ApplyResources(this.columnHeaderFieldValue, "columnHeaderFieldValue");
            // 
            // contextMenuStripMetadata
            // 
            this.contextMenuStripMetadata.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem});
            this.contextMenuStripMetadata.Name = "contextMenuStripMetadata";
            resources.ApplyResources(this.contextMenuStripMetadata, "contextMenuStripMetadata");
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // textBoxTitle
            // 
            resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
            this.textBoxTitle.Name = "textBoxTitle";
            this.textBoxTitle.ReadOnly = true;
            this.textBoxTitle.TextChanged += new System.EventHandler(this.ssDialogSharePointDocumentProperties_TextChanged);
            // 
            // textBoxLastModified
            // 
            resources.ApplyResources(this.textBoxLastModified, "textBoxLastModified");
            this.textBoxLastModified.Name = "textBoxLastModified";
            this.textBoxLastModified.ReadOnly = true;
            // 
            // textBoxCreated
            // 
            resources.ApplyResources(this.textBoxCreated, "textBoxCreated");
            this.textBoxCreated.Name = "textBoxCreated";
            this.textBoxCreated.ReadOnly = true;
            // 
            // textBoxContentType
            // 
            resources.ApplyResources(this.textBoxContentType, "textBoxContentType");
            this.textBoxContentType.Name = "textBoxContentType";
            this.textBoxContentType.ReadOnly = true;
            // 
            // textBoxVersion
            // 
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            // 
            // textBoxDocumentName
            // 
            resources.ApplyResources(this.textBoxDocumentName, "textBoxDocumentName");
            this.textBoxDocumentName.Name = "textBoxDocumentName";
            this.textBoxDocumentName.ReadOnly = true;
            // 
            // labelTitle
            // 
            resources.ApplyResources(this.labelTitle, "labelTitle");
            this.labelTitle.Name = "labelTitle";
            // 
            // labelContentType
            // 
            resources.ApplyResources(this.labelContentType, "labelContentType");
            this.labelContentType.Name = "labelContentType";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // labelCreated
            // 
            resources.ApplyResources(this.labelCreated, "labelCreated");
            this.labelCreated.Name = "labelCreated";
            // 
            // labelLastModified
            // 
            resources.ApplyResources(this.labelLastModified, "labelLastModified");
            this.labelLastModified.Name = "labelLastModified";
            // 
            // labelRequired
            // 
            resources.ApplyResources(this.labelRequired, "labelRequired");
            this.labelRequired.Name = "labelRequired";
            // 
            // DialogSharePointDocumentProperties
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.labelRequired);
            this.Controls.Add(this.groupBoxProperties);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            this.Name = "DialogSharePointDocumentProperties";
            this.Load += new System.EventHandler(this.DialogSharePointDocumentProperties_Load);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.groupBoxProperties, 0);
            this.Controls.SetChildIndex(this.labelRequired, 0);
            this.groupBoxProperties.ResumeLayout(false);
            this.groupBoxProperties.PerformLayout();
            this.groupBoxCustomProperties.ResumeLayout(false);
            this.contextMenuStripMetadata.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}

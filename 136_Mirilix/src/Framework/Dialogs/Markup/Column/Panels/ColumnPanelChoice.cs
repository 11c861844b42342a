using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Framework.Dialogs.Markup.Column.Panels
{
    /// <summary>
    /// The <see cref="AColumnPanel"/> associated with the
    /// choice column layout types.
    /// </summary>
    public class ColumnPanelChoice : AColumnPanel
    {

        /// <summary>
        /// Private storage for AllowCustom boolean property.
        /// </summary>
        private bool _AllowCustom;

        /// <summary>
        /// Private storage for Format string property.
        /// </summary>
        private string _Format;

        /// <summary>
        /// Private storage for Precision string property.
        /// </summary>
        private string _Precision;

        /// <summary>
        /// Private storage for Currency string property
        /// </summary>
        private string _Currency;

        #region constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public ColumnPanelChoice()
        {
            InitializeComponent();
        }

        #endregion

        #region overriden base methods

        /// <summary>
        /// Override lays out the list buttons and resizes the visible <see cref="ListView"/> column widths so they fill all
        /// available space.
        /// </summary>
        /// <param name="e">Event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //fill the list columns
            FormsUtil.LayoutVerticalButtons(mListView, new Button[] {
                    buttonSort,
                    buttonUp,
                    buttonDown,
                    buttonDelete
            });
            FormsUtil.LayoutListViewColumns(mListView);
        }

        /// <summary>
        /// Override loads data from the passed dictionary into the panel.
        /// </summary>
        /// <param name="pData">Data for the column to initialize with.</param>
        public override void LoadData(Dictionary<string, string> pData)
        {
            //clear the items
            mListView.Items.Clear();

            //default value
            string lDefaultValue;
            // A missing DefaultValue becomes an empty string, so only an item whose text is empty
            // could match it below.
            if (!pData.TryGetValue("DefaultValue", out lDefaultValue))
            {
                lDefaultValue = string.Empty;
            }

            //item count
            string lItemCount;
            // Without ItemCount no items load at all, even if Item#i keys are present; a
            // non-numeric count throws from int.Parse.
            if (pData.TryGetValue("ItemCount", out lItemCount))
            {
                //foreach item
                int lItemCountInt = int.Parse(lItemCount);
                for (int i = 0; i < lItemCountInt; i++)
                {
                    //item
                    string lItem;
                    // A missing Item#i is skipped rather than added as blank, so the list can hold
                    // fewer rows than ItemCount.
                    if (pData.TryGetValue("Item#" + i.ToString(), out lItem))
                    {
                        //subject
                        string lItemSubject;
                        if (!pData.TryGetValue("Subject#" + i.ToString(), out lItemSubject))
                        {
                            lItemSubject = string.Empty;
                        }

                        //number (it's a string here because the default if not specified can be "")
                        string lNumber;
                        if (!pData.TryGetValue("Number#" + i.ToString(), out lNumber))
                        {
                            lNumber = string.Empty;
                        }

                        //default
                        bool lDefault = false;
                        // Items with no subject take their default from the shared DefaultValue
                        // key, while grouped items use their own Default#i key; SaveData writes
                        // them the same way.
                        if (string.IsNullOrEmpty(lItemSubject))
                        {
                            lDefault = lItem == lDefaultValue;
                        }
                        else
                        {
                            string lDefaultString;
                            if (pData.TryGetValue("Default#" + i.ToString(), out lDefaultString))
                            {
                                // The flag is set only when the stored default text equals this
                                // item's text, so a stale Default#i left from a renamed item reads
                                // as false.
                                lDefault = lDefaultString == lItem;
                            }
                        }

                        //add the item
                        mListView.Items.Add(new ChoiceItem(
                            lItem,
                            lItemSubject,
                            lNumber,
                            lDefault));
                    }
                }
            }

            //determine initial control enable states
            UpdateControlAvailability();

            //allow custom
            string lAllowCustom;
            if (pData.TryGetValue("AllowCustom", out lAllowCustom))
            {
                // If AllowCustom is absent the field keeps whatever value it had, which is false
                // on a new panel.
                _AllowCustom = bool.Parse(lAllowCustom);
            }

            //format
            if (!pData.TryGetValue("Format", out _Format))
            {
                _Format = DradeZa.Columns.BSIColumnItemNumeric.BSIColumnItemNumberFormat.Normal.ToString();
            }

            //precision
            if (!pData.TryGetValue("Precision", out _Precision))
            {
                // Precision is stored as text; "2" is the fallback when none was saved.
                _Precision = "2";
            }

            //currency
            if (!pData.TryGetValue("Currency", out _Currency))
            {
                _Currency = DradeZa.Columns.BSIColumnItemNumeric.BSIColumnItemNumberCurrency.Dollar.ToString();
            }
        }

        /// <summary>
        /// Override saves data to the passed dictionary from the panel.
        /// </summary>
        /// <param name="pData">Data for the column to save.</param>
        /// <returns>True if the data was successfully saved.</returns>
        public override bool SaveData(Dictionary<string, string> pData)
        {
            //number of items
            int lItemCount = mListView.Items.Count;
            // Keys for indexes at or beyond the new count are not removed, so readers must stop at
            // ItemCount.
            pData["ItemCount"] = lItemCount.ToString();

            //clear existing default
            pData.Remove("DefaultValue");

            //store items
            for (int i = 0; i < lItemCount; i++)
            {
                ChoiceItem lChoiceItem = mListView.Items[i] as ChoiceItem;

                //item
                pData["Item#" + i.ToString()] = lChoiceItem.Item;

                //subject
                string lItemSubject = lChoiceItem.Subject;
                if (!string.IsNullOrEmpty(lItemSubject))
                {
                    pData["Subject#" + i.ToString()] = lItemSubject;
                }
                else
                {
                    // Blank fields are removed rather than stored empty, so LoadData falls back to
                    // an empty string for them.
                    pData.Remove("Subject#" + i.ToString());
                }

                //value
                string lNumericValue = lChoiceItem.NumericValue;
                if (!string.IsNullOrEmpty(lNumericValue))
                {
                    pData["Number#" + i.ToString()] = lNumericValue;
                }
                else
                {
                    pData.Remove("Number#" + i.ToString());
                }

                if (lChoiceItem.Default)
                {
                    // Only an individual item can have <none>.
                    if (string.IsNullOrEmpty(lItemSubject))
                    {
                        // Ungrouped defaults go to the shared DefaultValue key, and any Default#i
                        // for this index is dropped so a group default is not kept alongside it.
                        pData["DefaultValue"] = lChoiceItem.Item;  //for backwards compatibilty
                        pData.Remove("Default#" + i.ToString());
                    }
                    else
                    {
                        // The value stored is the item text, which LoadData compares back against
                        // Item#i.
                        pData["Default#" + i.ToString()] = lChoiceItem.Item;
                    }
                }
                else
                {
                    pData.Remove("Default#" + i.ToString());
                }
            }

            //AllowCustom
            pData["AllowCustom"] = _AllowCustom.ToString();

            //Format
            pData["Format"] = _Format;

            //Precision
            pData["Precision"] = _Precision;

            //Currency
            pData["Currency"] = _Currency;

            return true;
        }

        public override bool IncludeMargin
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region private helpers

        /// <summary>
        /// Updates the availaibility of the list <see cref="Button"/> controls.
        /// </summary>
        private void UpdateControlAvailability()
        {
            //capture
            ListViewItem lSelectedItem = null;
            // MultiSelect is off in the designer, so at most one item is ever selected.
            if (mListView.SelectedItems.Count > 0)
            {
                lSelectedItem = mListView.SelectedItems[0];
            }

            //enable
            buttonUp.Enabled = ((lSelectedItem != null) && (lSelectedItem.Index > 0));
            buttonDown.Enabled = ((lSelectedItem != null) && (lSelectedItem.Index < (mListView.Items.Count - 1)));
            buttonDelete.Enabled = (lSelectedItem != null);
            buttonModify.Enabled = (lSelectedItem != null);
        }

        /// <summary>
        /// Clears the <see cref="ChoiceItem.Default"/> setting on all items with the specified subject.
        /// </summary>
        private void ClearExistingDefaultForSubject(string pSubject)
        {
            // Only one item per subject may be the default; an empty subject counts as its own
            // group.
            foreach (ChoiceItem lChoiceItem in mListView.Items)
            {
                if ((lChoiceItem.Subject == pSubject) && lChoiceItem.Default)
                {
                    lChoiceItem.Default = false;
                }
            }
        }

        #endregion

        #region button action methods

        /// <summary>
        /// Method called when the add row <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void AddRow(object pSender, EventArgs pEventArgs)
        {
            Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogManageChoice lDMC =
                new Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogManageChoice(CalculateAllItemsSet(null));
            // Passing the current item set lets the dialog reject a duplicate item text.
            if (lDMC.ShowDialog(this) == DialogResult.OK)
            {
                if (lDMC.Default)
                {
                    // Clearing runs before the new item is added, so the new default is the only
                    // one left in its group.
                    ClearExistingDefaultForSubject(lDMC.Subject);
                }
                mListView.Items.Add(new ChoiceItem(lDMC.Item, lDMC.Subject, lDMC.NumericValue, lDMC.Default));
                UpdateControlAvailability();
            }
        }

        /// <summary>
        /// Method called when the modify row <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void ModifyRow(object pSender, EventArgs pEventArgs)
        {
            if (mListView.SelectedItems.Count > 0)
            {
                ChoiceItem lChoiceItem = mListView.SelectedItems[0] as ChoiceItem;

                Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogManageChoice lDMC =
                    new Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogManageChoice(CalculateAllItemsSet(lChoiceItem.Item));
                lDMC.Item = lChoiceItem.Item;
                lDMC.Subject = lChoiceItem.Subject;
                lDMC.NumericValue = lChoiceItem.NumericValue;
                lDMC.Default = lChoiceItem.Default;
                if (lDMC.ShowDialog(this) == DialogResult.OK)
                {
                    if (lDMC.Default)
                    {
                        // This also clears the edited item's own flag, which the next lines set
                        // again from the dialog.
                        ClearExistingDefaultForSubject(lDMC.Subject);
                    }
                    lChoiceItem.Item = lDMC.Item;
                    lChoiceItem.Subject = lDMC.Subject;
                    lChoiceItem.NumericValue = lDMC.NumericValue;
                    lChoiceItem.Default = lDMC.Default;
                    UpdateControlAvailability();
                }
            }
        }

        /// <summary>
        /// Method called when the sort <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
		/// <param name="pEventArgs">Event data.</param>
		private void SortList(object pSender, EventArgs pEventArgs)
        {
            // Sorting is switched back to None after one sort so later inserts and moves keep the
            // order the user gives.
            mListView.Sorting = System.Windows.Forms.SortOrder.Ascending;
            mListView.Sort();
            mListView.Sorting = System.Windows.Forms.SortOrder.None;
            UpdateControlAvailability();
        }

        /// <summary>
        /// Method called when the move up <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void MoveRowUp(object pSender, EventArgs pEventArgs)
        {
            if (mListView.SelectedItems.Count > 0)
            {
                ListViewItem lListViewItem = mListView.SelectedItems[0];

                int lIndex = lListViewItem.Index;
                if (lIndex > 0)
                {
                    ListViewItem lItem = mListView.Items[lIndex];
                    mListView.Items.Remove(lItem);
                    // Pre-decrement puts the item one row higher; removal first keeps the index
                    // valid.
                    mListView.Items.Insert(--lIndex, lItem);

                    //reselect
                    lItem.Selected = true;
                    mListView.Focus();

                    UpdateControlAvailability();
                }
            }
        }

        /// <summary>
        /// Method called when the move down <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void MoveRowDown(object pSender, EventArgs pEventArgs)
        {
            if (mListView.SelectedItems.Count > 0)
            {
                ListViewItem lListViewItem = mListView.SelectedItems[0];

                int lIndex = lListViewItem.Index;
                if (lIndex < (mListView.Items.Count - 1))
                {
                    ListViewItem lItem = mListView.Items[lIndex];
                    mListView.Items.Remove(lItem);
                    // After removal the list is one shorter, so inserting at the old index + 1
                    // places the item one row lower.
                    mListView.Items.Insert(++lIndex, lItem);

                    //reselect
                    lItem.Selected = true;
                    mListView.Focus();

                    UpdateControlAvailability();
                }
            }
        }

        /// <summary>
        /// Method called when the delete row <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void DeleteRow(object pSender, EventArgs pEventArgs)
        {
            if (mListView.SelectedItems.Count > 0)
            {
                ListViewItem lListViewItem = mListView.SelectedItems[0];

                int lNewSelectedIndex = -1;
                int lCurrentIndex = lListViewItem.Index;
                // Selection moves to the row that slides into the deleted slot, or to the previous
                // row when the last row is deleted; with one row left nothing is reselected.
                if (lCurrentIndex < mListView.Items.Count - 1)
                {
                    lNewSelectedIndex = lCurrentIndex;
                }
                else if (mListView.Items.Count > 1)
                {
                    lNewSelectedIndex = lCurrentIndex - 1;
                }

                mListView.Items.Remove(lListViewItem);

                //if there's a new index, reselect
                if (lNewSelectedIndex >= 0)
                {
                    mListView.Items[lNewSelectedIndex].Selected = true;
                    mListView.Focus();
                    // When nothing is reselected button states are refreshed by the
                    // selection-changed event instead.
                    UpdateControlAvailability();
                }
            }
        }

        /// <summary>
        /// Method called when the list's double click
        /// method is used.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void ListViewDoubleClick(object pSender, EventArgs pEventArgs)
        {
            // Null arguments are fine because ModifyRow reads only the list's selection.
            ModifyRow(null, null);
        }

        /// <summary>
        /// Method called when the user pushes a key in the <see cref="mListView"/> <see cref="Control"/>.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Control"/>.</param>
        /// <param name="pEvent">Event data.</param>
        private void KeyDownHandler(object pSender, System.Windows.Forms.KeyEventArgs pEvent)
        {
            if (pEvent.KeyCode == System.Windows.Forms.Keys.Delete)
            {
                DeleteRow(null, null);
            }
        }

        /// <summary>
        /// Method called when the list's selection changes.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void ListViewSelectedIndexChanged(object pSender, EventArgs pEventArgs)
        {
            UpdateControlAvailability();
        }

        /// <summary>
        /// Method called when the import <see cref="Button"/> is pressed.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void ImportData(object pSender, EventArgs pEventArgs)
        {
            OpenFileDialog lOpenFileDialog = new OpenFileDialog();
            lOpenFileDialog.Filter = Mirilix.Properties.Resources.StrFilterCSV;
            if (lOpenFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    // FileShare.ReadWrite lets the CSV be read while another program still has it
                    // open for writing.
                    FileStream lFileStream = new FileStream(lOpenFileDialog.FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                    StreamReader lStreamReader = new StreamReader(lFileStream);

                    // Rows are gathered in a separate list so the current items are replaced only
                    // when the whole file parses.
                    List<ListViewItem> lImport = new List<ListViewItem>();

                    try
                    {
                        HashSet<string> lAddedItems = new HashSet<string>();
                        while (!lStreamReader.EndOfStream)
                        {
                            string line = lStreamReader.ReadLine();
                            // Each line is cut to 512 characters before splitting, so fields past
                            // that point are lost.
                            if (line.Length > 512)
                            {
								line = line.Substring(0, 512);
							}

                            List<string> lFields = SplitCSVLine(line);
							
							// SplitCSVLine always returns at least one field, so index 0 exists
							// even for a blank line.
							string lFirstField = lFields[0];
							string lItemName = (lFields.Count > 1) ? lFields[1] : string.Empty;
							string lItemValue = (lFields.Count > 2) ? lFields[2] : string.Empty;
	                        decimal lNumber;
	                        // One bad number aborts the whole import and leaves the existing list
	                        // unchanged.
	                        if (!string.IsNullOrEmpty(lItemValue) && !decimal.TryParse(lItemValue, out lNumber))
	                        {
	                            Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.ErrStrInvalidNumber, lItemValue));
	                            return;
	                        }

							// Only the first field is checked for duplicates, and the first
							// occurrence wins.
							if (lAddedItems.Contains(lFirstField))
							{
								Redline.Core.DoWarningMessage(string.Format(Mirilix.Properties.Resources.WarnStrChoiceItemDuplicateImport, lFirstField));
							}
							else
							{
								lAddedItems.Add(lFirstField);
								// Imported items are never marked as default.
								lImport.Add(new ChoiceItem(lFirstField, lItemName, lItemValue, false));
							}
                        }
                    }
                    finally
                    {
                        // Closing the FileStream in finally also covers the early return on an
                        // invalid number.
                        lFileStream.Close();
                    }

                    // The import replaces every existing item rather than appending.
                    mListView.Items.Clear();
                    mListView.Items.AddRange(lImport.ToArray());

                    UpdateControlAvailability();
                }
                catch (Exception lException)
                {
                    // Any exception while reading, including an unopenable file, is reported and
                    // leaves the list unchanged.
                    DradeZa.Util.PDFUtil.Report.Err(lException);
                    Redline.Core.DoErrorMessage(string.Format(Mirilix.Properties.Resources.ErrStrImportError, System.IO.Path.GetFileName(lOpenFileDialog.FileName)));
                }
            }
        }

        /// <summary>
        /// Splits a CSV document line into its fields.
        /// </summary>
        private List<string> SplitCSVLine(string pLine)
        {
            List<string> lFields = new List<string>();
            StringBuilder lFieldBuilder = new StringBuilder();

            bool lInsideQuotes = false;
            for (int i = 0; i < pLine.Length; i++)
            {
                char lChar = pLine[i];
                switch (lChar)
                {
                    case '"':
                        if (lInsideQuotes)
                        {
                            // Two quotes in a row inside a quoted field represent a literal quote
                            if (i < pLine.Length - 2 && pLine[i + 1] == lChar)
                            {
                                lFieldBuilder.Append(lChar);
                                i++;
                                break;
                            }

                            // Quote characters are dropped from the field text; quotes only switch
                            // whether commas split.
                            lInsideQuotes = false;
                        }
                        else
                        {
                            lInsideQuotes = true;
                        }
                        break;
                    case ',':
                        if (lInsideQuotes)
                        {
                            lFieldBuilder.Append(lChar);
                        }
                        else
                        {
                            // Fields are trimmed, so spaces around a comma are dropped, even
                            // inside quotes at the field edge.
                            lFields.Add(lFieldBuilder.ToString().Trim());
                            lFieldBuilder.Length = 0;
                        }
                        break;
                    default:
                        lFieldBuilder.Append(lChar);
                        break;
                }
            }
            // The last field is added even when empty, so "a," yields two fields and an empty line
            // yields one empty field.
            lFields.Add(lFieldBuilder.ToString().Trim());

            return lFields;
        }

        /// <summary>
        /// Formatting button pressed handler.
        /// </summary>
        /// <param name="pSender">The object representing the <see cref="Button"/>.</param>
        /// <param name="pEventArgs">Event data.</param>
        private void ModifyFormatting(object pSender, EventArgs pEventArgs)
        {
            var lDialog = new Mirilix.Framework.Dialogs.Markup.Column.Panels.Choice.DialogChoiceFormat();
            lDialog.AllowCustomText = _AllowCustom;
            lDialog.Format = _Format;
            lDialog.Precision = _Precision;
            lDialog.Currency = _Currency;
            // Settings change only on OK; Cancel keeps the previous values.
            if (lDialog.ShowDialog(this) == DialogResult.OK)
            {
                _AllowCustom = lDialog.AllowCustomText;
                _Format = lDialog.Format;
                _Precision = lDialog.Precision;
                _Currency = lDialog.Currency;
            }
        }

        /// <summary>
        /// A <see cref="HashSet{T}"/> of strings for checking against when adding or editing items.
        /// </summary>
        /// <param name="pItemToSkip">An item to skip. Used when editing items to exclude the item being editted.</param>
        /// <returns>A <see cref="HashSet{T}"/> of strings to check items against for dupliction.</returns>
        private HashSet<string> CalculateAllItemsSet(string pItemToSkip)
        {
            HashSet<string> lAllItems = new HashSet<string>();
            foreach (ChoiceItem lChoiceItem in mListView.Items)
            {
                // For duplication checking, skip item being editted.
                if (lChoiceItem.Item != pItemToSkip)
                {
                    // Matching uses Item while the set holds Text; the Item setter keeps them
                    // equal.
                    lAllItems.Add(lChoiceItem.Text);
                }
            }

            return lAllItems;
        }

        #endregion

        #region clean up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if disposing.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region component designer code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ListView mListView;
        private System.Windows.Forms.Button buttonUp;
        private System.Windows.Forms.Button buttonDown;
        private System.Windows.Forms.Button buttonDelete;
        private System.Windows.Forms.Button buttonImport;
        private System.Windows.Forms.ColumnHeader columnHeaderItem;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonSort;
        private System.Windows.Forms.Button buttonModify;
        private System.Windows.Forms.ColumnHeader columnHeaderSubject;
        private System.Windows.Forms.ColumnHeader columnHeaderNumber;
        private System.Windows.Forms.Button buttonFormat;
        private System.Windows.Forms.ColumnHeader columnHeaderDefault;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Private used <see cref="ListViewItem"/> class.
        /// </summary>
        private class ChoiceItem : System.Windows.Forms.ListViewItem
        {
            #region constructors

            /// <summary>
            /// Default Constructor.
            /// </summary>
            /// <param name="pItem"><see cref="String"/> for the item</param>
            /// <param name="pSubject"><see cref="String"/> for the item's subject</param>
            /// <param name="pNumericValue"><see cref="String"/> for the item's value</param>
            /// <param name="pDefault">Whether the item is the default</param>
            public ChoiceItem(string pItem, string pSubject, string pNumericValue, bool pDefault)
            {
                // SubItems are added in column order Subject, Number, Default, which the setters
                // below reach as indexes 1 to 3.
                _Item = pItem;
                _Subject = pSubject;
                _NumericValue = pNumericValue;
                _Default = pDefault;

                Text = _Item;
                SubItems.Add(_Subject);
                SubItems.Add(_NumericValue);
                SubItems.Add(_Default ? Mirilix.Properties.Resources.StrYes : "");
            }

            #endregion

            #region properties

            /// <summary>
            /// Instance <see cref="String"/> for the item.
            /// </summary>
            public string Item
            {
                get
                {
                    return _Item;
                }
                set
                {
                    _Item = value;
                    Text = _Item;
                }
            }

            /// <summary>
            /// Instance <see cref="String"/> for the subject.
            /// </summary>
            public string Subject
            {
                get
                {
                    return _Subject;
                }
                set
                {
                    _Subject = value;
                    SubItems[1].Text = _Subject;
                }
            }

            /// <summary>
            /// Instance <see cref="String"/> for the number.
            /// </summary>
            public string NumericValue
            {
                get
                {
                    return _NumericValue;
                }
                set
                {
                    _NumericValue = value;
                    SubItems[2].Text = _NumericValue;
                }
            }

            public bool Default
            {
                get
                {
                    return _Default;
                }
                set
                {
                    _Default = value;
                    // The Default column shows a localized "yes" text or stays blank.
                    SubItems[3].Text = _Default ? Mirilix.Properties.Resources.StrYes : string.Empty;
                }
            }

            #endregion

            #region privates

            private string _Item;
            private string _Subject;
            private string _NumericValue;
            private bool _Default;

            #endregion
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ColumnPanelChoice));
            this.mListView = new System.Windows.Forms.ListView();
            this.columnHeaderItem = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderSubject = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderNumber = new System.Windows.Forms.ColumnHeader();
            this.columnHeaderDefault = new System.Windows.Forms.ColumnHeader();
            this.buttonUp = new System.Windows.Forms.Button();
            this.buttonDown = new System.Windows.Forms.Button();
            this.buttonDelete = new System.Windows.Forms.Button();
            this.buttonImport = new System.Windows.Forms.Button();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonModify = new System.Windows.Forms.Button();
            this.buttonSort = new System.Windows.Forms.Button();
            this.buttonFormat = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // mListView
            // 
            resources.ApplyResources(this.mListView, "listView");
            this.mListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeaderItem,
            this.columnHeaderSubject,
            this.columnHeaderNumber,
            this.columnHeaderDefault});
            this.mListView.FullRowSelect = true;
            this.mListView.HideSelection = false;
            this.mListView.MultiSelect = false;
            this.mListView.Name = "listView";
            this.mListView.UseCompatibleStateImageBehavior = false;
            this.mListView.View = System.Windows.Forms.View.Details;
            this.mListView.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
            this.mListView.DoubleClick += new System.EventHandler(this.ListViewDoubleClick);
            this.mListView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.KeyDownHandler);
            // 
            // columnHeaderItem
            // 
            resources.ApplyResources(this.columnHeaderItem, "columnHeaderItem");
            // 
            // columnHeaderSubject
            // 
            resources.ApplyResources(this.columnHeaderSubject, "columnHeaderSubject");
            // 
            // columnHeaderNumber
            // 
            resources.ApplyResources(this.columnHeaderNumber, "columnHeaderNumber");
            // 
            // columnHeaderDefault
            // 
            resources.ApplyResources(this.columnHeaderDefault, "columnHeaderDefault");
            // 
            // buttonUp
            // 
            resources.ApplyResources(this.buttonUp, "buttonUp");
            this.buttonUp.Image = global::Mirilix.Properties.Resources.up;
            this.buttonUp.Name = "buttonUp";
            this.toolTip.SetToolTip(this.buttonUp, resources.GetString("buttonUp.ToolTip"));
            this.buttonUp.UseVisualStyleBackColor = true;
            this.buttonUp.Click += new System.EventHandler(this.MoveRowUp);
            // 
            // buttonDown
            // 
            resources.ApplyResources(this.buttonDown, "buttonDown");
            this.buttonDown.Image = global::Mirilix.Properties.Resources.down;
            this.buttonDown.Name = "buttonDown";
            this.toolTip.SetToolTip(this.buttonDown, resources.GetString("buttonDown.ToolTip"));
            this.buttonDown.UseVisualStyleBackColor = true;
            this.buttonDown.Click += new System.EventHandler(this.MoveRowDown);
            // 
            // buttonDelete
            // 
            resources.ApplyResources(this.buttonDelete, "buttonDelete");
            this.buttonDelete.Image = global::Mirilix.Properties.Resources.delete;
            this.buttonDelete.Name = "buttonDelete";
            this.toolTip.SetToolTip(this.buttonDelete, resources.GetString("buttonDelete.ToolTip"));
            this.buttonDelete.UseVisualStyleBackColor = true;
            this.buttonDelete.Click += new System.EventHandler(this.DeleteRow);
            // 
            // buttonImport
            // 
            resources.ApplyResources(this.buttonImport, "buttonImport");
            this.buttonImport.Name = "buttonImport";
            this.buttonImport.UseVisualStyleBackColor = true;
            this.buttonImport.Click += new System.EventHandler(this.ImportData);
            // 
            // buttonAdd
            // 
            resources.ApplyResources(this.buttonAdd, "buttonAdd");
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.AddRow);
            // 
            // buttonModify
            // 
            resources.ApplyResources(this.buttonModify, "buttonModify");
            this.buttonModify.Name = "buttonModify";
            this.buttonModify.UseVisualStyleBackColor = true;
            this.buttonModify.Click += new System.EventHandler(this.ModifyRow);
            // 
            // buttonSort
            // 
            resources.ApplyResources(this.buttonSort, "buttonSort");
            this.buttonSort.Image = global::Mirilix.Properties.Resources.arrow_sort;
            this.buttonSort.Name = "buttonSort";
            this.toolTip.SetToolTip(this.buttonSort, resources.GetString("buttonSort.ToolTip"));
            this.buttonSort.UseVisualStyleBackColor = true;
            this.buttonSort.Click += new System.EventHandler(this.SortList);
            // 
            // buttonFormat
            // 
            resources.ApplyResources(this.buttonFormat, "buttonFormat");
            this.buttonFormat.Name = "buttonFormat";
            this.buttonFormat.UseVisualStyleBackColor = true;
            this.buttonFormat.Click += new System.EventHandler(this.ModifyFormatting);
            // 
            // ColumnPanelChoice
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.buttonFormat);
            this.Controls.Add(this.buttonSort);
            this.Controls.Add(this.buttonModify);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.buttonImport);
            this.Controls.Add(this.buttonDelete);
            this.Controls.Add(this.buttonDown);
            this.Controls.Add(this.buttonUp);
            this.Controls.Add(this.mListView);
            this.Name = "ColumnPanelChoice";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}

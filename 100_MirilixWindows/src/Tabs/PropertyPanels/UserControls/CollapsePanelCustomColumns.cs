/*
 * Builds a collapsible panel with one editor row for each custom column in a document's catalog,
 * and writes edits back to a selection of markup annotations. Load picks a control for each column
 * by the column item's type and fills four maps that link column index, control, name label and
 * column item. RefreshDisplay then takes a selection, merges each column's values across it and
 * pushes them into the controls through RefreshField. Control event handlers turn edits into
 * strings and pass them to Commit, which writes the value into each markup of the stored
 * selection. The m_bLoading flag stops value-change handlers from committing values the panel
 * writes itself, and Load must run before RefreshDisplay, which returns early without a document.
 */
namespace Mirilix.Windows.Tabs.PropertyPanels.UserControls
{
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.UI.Support;
    using DradeZa;
    using DradeZa.Columns;
    using DradeZa.Annotations;
    using Mirilix.Windows.Support.AutoComplete;
    using Mirilix.Windows.UI.WinForms.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using Redline = Mirilix.Framework.Redline;
    using AutoCompleteManager = Mirilix.Framework.Support.AutoComplete.AutoCompleteManager;
    using DockTabMarkup = Mirilix.Framework.Tabs.DockTabMarkup;
    using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

    /// <summary>
    /// A collapse panel to display and edit custom columns for a document.
    /// </summary>
    public class CollapsePanelCustomColumns : Mirilix.Windows.UI.WinForms.Controls.CollapsePanel
    {
        /// <summary>
        /// Document whose catalog columns the controls were built from. Load sets it, Clear nulls
        /// it, and Commit and RefreshDisplay read it.
        /// </summary>
        private DradeZa.Document m_oDoc;
        /// <summary>
        /// Selection last passed to RefreshDisplay. Commit writes to the markups in it and does
        /// nothing while it is null or empty; Clear leaves it as it is.
        /// </summary>
        private List<DradeZa.Annotations.Annotation> m_oAnnots;
        /// <summary>
        /// Maps the catalog index of a column to the control built for it, and RefreshField looks
        /// controls up here. A column item that matches none of Load's type tests gets no entry, so
        /// the keys can have gaps.
        /// </summary>
        private Dictionary<int, Control> m_oIndexControlMap;
        /// <summary>
        /// Inverse of m_oIndexControlMap. Event handlers use it to turn the sending control back
        /// into the column index that Commit needs.
        /// </summary>
        private Dictionary<Control, int> m_oControlIndexMap;
        /// <summary>
        /// Name label placed beside each control. Check boxes have no entry because they show the
        /// column name as their own text.
        /// </summary>
        private Dictionary<Control, BBLabel> m_oControlLabelMap;
        /// <summary>
        /// Column item behind each control. Load compares these values with the catalog to decide
        /// whether to rebuild, and NumericUpDownFormatted reads its own entry to format its text.
        /// </summary>
        private Dictionary<Control, BSIColumnItem> m_oControlColumnMap;
        /// <summary>
        /// Created by Load and disposed by Clear. Holds tooltips for labels whose text is too wide
        /// to show in full.
        /// </summary>
        private ToolTip m_oToolTip;
        private BBTableLayout m_oTableLayout;
        /// <summary>
        /// True while RefreshDisplay writes values into controls. The value-change handlers return
        /// at once while it is set, so a refresh never becomes an edit.
        /// </summary>
        private bool m_bLoading;
        /// <summary>
        /// Text of the field that last got focus or last committed a value. All text boxes and
        /// drop-downs share this one field, and a commit is skipped when the new value equals it.
        /// </summary>
        private string m_sCachedValue;
        /// <summary>
        /// Set to false by Load when the catalog has no column list, and to true when Load builds
        /// controls for a non-empty one.
        /// </summary>
        private bool m_bHasFields;

        /// <summary>
        /// Label column width before scaling. Load scales it with FormsUtil.ScaleUIHiRes and then
        /// adds the regional offset.
        /// </summary>
        private const int BASE_LABEL_WD = 99;

        /// <summary>
        /// Initializes a new instance of the <see cref="CollapsePanelCustomColumns"/> class.
        /// </summary>
        public CollapsePanelCustomColumns()
            : base()
        {
            this.Text = CoreLoc.Translated.StrCustom;

            // One table holds labels in column 0 and editors in column 1. It starts with one
            // auto-size row; Load fills row RowCount - 1 and then adds a row, so one empty row
            // always trails the filled ones.
            m_oTableLayout = new BBTableLayout();
            m_oTableLayout.Dock = DockStyle.Top;
            // AddRows lets the table grow when Load adds rows beyond the current count.
            m_oTableLayout.GrowStyle = TableLayoutPanelGrowStyle.AddRows;
            m_oTableLayout.RowCount = 1;
            m_oTableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            this.Controls.Add(m_oTableLayout);

            BackColor = System.Drawing.SystemColors.Control;
            m_oIndexControlMap = new Dictionary<int, Control>();
            m_oControlIndexMap = new Dictionary<Control, int>();
            m_oControlLabelMap = new Dictionary<Control, BBLabel>();
            m_oControlColumnMap = new Dictionary<Control, BSIColumnItem>();
            m_oToolTip = null;
            m_bLoading = false;
            m_sCachedValue = null;
            m_bHasFields = false;
        }

        /// <summary>
        /// Clears data held by the panel.
        /// </summary>
        public void Clear()
        {
            // Clear is also Load's first step when it rebuilds, so everything Load creates is
            // released here.
            m_oDoc = null;
            // Each text box is unregistered from autocomplete before it is disposed, to match the
            // registration Load makes for single-line text boxes.
            foreach (BBTextBox oTextBox in m_oTableLayout.Controls.OfType<BBTextBox>())
            {
                Redline.Core.AutoCompleteManager.UnregisterTextBox(oTextBox.TextBox);
            }

            // The children are copied into an array first, so they can still be disposed after the
            // table's own collection is emptied.
            Control[] oOldControls = m_oTableLayout.Controls.Cast<Control>().ToArray();
            m_oTableLayout.Controls.Clear();
            foreach (Control oOldControl in oOldControls)
            {
                oOldControl.Dispose();
            }
            // Back to one row, as in the constructor, so the next Load fills row 0 first.
            m_oTableLayout.RowCount = 1;
            m_oTableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            // New maps are created in place of the old ones, so no entry still points to a
            // disposed control. A NumericUpDownFormatted that looks itself up afterwards finds
            // nothing.
            m_oIndexControlMap = new Dictionary<int, Control>();
            m_oControlIndexMap = new Dictionary<Control, int>();
            m_oControlLabelMap = new Dictionary<Control, BBLabel>();
            m_oControlColumnMap = new Dictionary<Control, BSIColumnItem>();
            // The tooltip is null until the first Load runs, which is why it is checked here.
            if (m_oToolTip != null)
            {
                m_oToolTip.Dispose();
                m_oToolTip = null;
            }
        }

        /// <summary>
        /// Gets the document the fields belong to.
        /// </summary>
        public Document Document
        {
            get { return m_oDoc; }
        }

        /// <summary>
        /// Gets a value indicating whether the fields have custom fields.
        /// </summary>
        public bool HasFields
        {
            // Reflects only the last Load call; see m_bHasFields for when it changes.
            get { return m_bHasFields; }
        }

        /// <summary>
        /// Loads fields based on the passed document.
        /// </summary>
        /// <param name="pDoc">The document to load custom columns from.</param>
        public void Load(Document pDoc)
        {
            // pDoc and its DocCatalog are used without a null check. A missing column list sets
            // HasFields to false and leaves the existing controls and m_oDoc untouched.
            BSIColumns oColumns = pDoc.DocCatalog.BSIColumns;

            if (oColumns == null)
            {
                m_bHasFields = false;
                return;
            }

            // Don't reload if the custom columns haven't changed.
            if ((m_oControlColumnMap.Count == pDoc.DocCatalog.BSIColumns.Count) &&
                m_oControlColumnMap.Values.All(x => pDoc.DocCatalog.BSIColumns.Contains(x)))
            {
                // Example: if the controls were built for columns A and B and the catalog still
                // holds exactly A and B, the counts match and each item is found, so nothing is
                // rebuilt. m_oDoc is not reassigned on this path. An empty map with an empty
                // catalog also returns here.
                return;
            }

            try
            {
                // Layout is suspended while the rows are added. The finally block resumes it with
                // false, so no layout pass is forced at once, and it resumes even if a control
                // fails to build.
                SuspendLayout();
                // Clear nulls m_oDoc and disposes the old tooltip, so both are assigned only after
                // it.
                Clear();
                m_oDoc = pDoc;
                m_oToolTip = new ToolTip();

                if ((oColumns != null) && (oColumns.Count > 0))
                {
                    m_bHasFields = true;
                    int iPropertyPanelOffset;
                    // The regional offset is a localized string, and any text that does not parse
                    // as an int counts as 0.
                    if (!int.TryParse(CoreLoc.Regional.PropertyPanelOffset, out iPropertyPanelOffset))
                    {
                        iPropertyPanelOffset = 0;
                    }

                    // The running height starts at the top padding plus one unit per column. Each
                    // control then adds its top margin when it is created, and its full
                    // margin-plus-height once it is placed.
                    int iHeight = this.PaddingTop + oColumns.Count;
                    // Example: if the scaled width came to 124 and the offset parsed as 10, labels
                    // get 134, and a panel 300 wide leaves 300 - 134 - 11 = 155 for each field.
                    int iAdjustedLabelWidth = FormsUtil.ScaleUIHiRes(BASE_LABEL_WD) + iPropertyPanelOffset;
                    // The field width comes from the panel's Width when Load runs. The Left|Right
                    // anchors set on most editors then follow later resizes.
                    int iAdjustedFieldWidth = Width - iAdjustedLabelWidth - 11;

                    for (int i = 0; i < oColumns.Count; ++i)
                    {
                        // Only the numeric branch sets this. It scales that control's share of the
                        // height sum below by ScaleFactorHiRes.
                        bool bCallUsesWidthHack = false;
                        Control oControl = null;

                        BSIColumnItem oColumnItem = oColumns[i];
                        // Check boxes carry the column name as their own text, so only they skip
                        // the separate name label.
                        bool bInsertNameLabel = true;

                        // The type tests run in order and the first match wins. An item that
                        // matches none leaves oControl null, so that column gets no row, no label
                        // and no map entries.
                        if (oColumnItem is BSIColumnItemText)
                        {
                            BSIColumnItemText oColumnItemText = oColumnItem as BSIColumnItemText;
                            BBTextBox oTextBox = new BBTextBox();
                            iHeight += oTextBox.Margin.Top;

                            oTextBox.Width = iAdjustedFieldWidth;
                            oTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            // Multiline boxes accept Return as a newline, have a vertical scroll
                            // bar and are three times the default height. Single-line boxes are
                            // registered for autocomplete under a key derived from the column
                            // item.
                            if (oColumnItemText.Multiline)
                            {
                                oTextBox.MultiLine = true;
                                oTextBox.AcceptsReturn = true;
                                oTextBox.ScrollBars = ScrollBars.Vertical;
                                oTextBox.Height *= 3;
                            }
                            else
                            {
                                string sAutoCompleteKey = AutoCompleteManager.GetColumnKey(oColumnItem);
                                Redline.Core.AutoCompleteManager.RegisterTextBox(oTextBox.TextBox, sAutoCompleteKey);
                            }

                            // Enter caches the text. Leave and a Return key press commit it only
                            // when it differs from that cache.
                            oTextBox.Enter += textBox_Enter;
                            oTextBox.Leave += textBox_Leave;
                            oTextBox.KeyDown += textBox_KeyDown;

                            oControl = oTextBox;
                        }
                        else if (oColumnItem is BSIColumnItemCheckmark)
                        {
                            // The check box shows the column name itself and auto-sizes to it, so
                            // no label column entry is needed.
                            bInsertNameLabel = false;
                            BSIColumnItemCheckmark pColumnItemCheckmark = oColumnItem as BSIColumnItemCheckmark;
                            BBCheckBox oCheckBox = new BBCheckBox();
                            iHeight += oCheckBox.Margin.Top;

                            oCheckBox.Width = iAdjustedFieldWidth;
                            oCheckBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                            oCheckBox.Dock = DockStyle.Left;
                            oCheckBox.Text = pColumnItemCheckmark.Name;
                            oCheckBox.AutoSize = true;
                            // CheckedChanged also fires for the state changes RefreshField makes.
                            // m_bLoading screens those out.
                            oCheckBox.CheckedChanged += checkBox_CheckedChanged;
                            oControl = oCheckBox;
                        }
                        else if (oColumnItem is BSIColumnItemChoice)
                        {
                            BSIColumnItemChoice oBsiColumnItemChoice = oColumnItem as BSIColumnItemChoice;
                            // Columns that accept typed text get the editable drop-down, whose
                            // commit falls back to the typed Text when nothing is selected. Fixed
                            // choices get BBDropDown, which commits only a selected item.
                            if (oBsiColumnItemChoice.AllowCustomText)
                            {
                                BBDropDownEditable oDropDownEditable = new BBDropDownEditable();
                                iHeight += oDropDownEditable.Margin.Top;

                                oDropDownEditable.Width = iAdjustedFieldWidth;
                                oDropDownEditable.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                                oDropDownEditable.SelectionChangeCommitted += dropDownEditable_SelectionChangeCommitted;
                                oDropDownEditable.Enter += dropDownEditable_Enter;
                                oDropDownEditable.Leave += dropDownEditable_Leave;
                                oDropDownEditable.KeyDown += dropDownEditable_KeyDown;
                                oControl = oDropDownEditable;
                            }
                            else
                            {
                                BBDropDown oDropDown = new BBDropDown();
                                iHeight += oDropDown.Margin.Top;

                                oDropDown.Width = iAdjustedFieldWidth;
                                oDropDown.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                                oDropDown.SelectionChangeCommitted += dropDown_SelectionChangeCommitted;
                                oDropDown.Enter += dropDown_Enter;
                                oDropDown.Leave += dropDown_Leave;
                                oDropDown.KeyDown += dropDown_KeyDown;
                                oControl = oDropDown;
                            }
                        }
                        else if (oColumnItem is BSIColumnItemDate)
                        {
                            BSIColumnItemDate oDateItem = oColumnItem as BSIColumnItemDate;
                            // A DateTimePicker has no empty state. RefreshField shows a blank by
                            // swapping its CustomFormat for a single space.
                            DateTimePicker oPicker = new DateTimePicker();
                            iHeight += oPicker.Margin.Top;

                            oPicker.Width = iAdjustedFieldWidth;
                            oPicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

                            string displayFormat = oDateItem.Format;
                            // The test is case-sensitive, so in .NET custom format terms "HH:mm"
                            // (minutes) turns on up-down spinning, while "MM/dd/yy" (months) keeps
                            // the calendar drop-down.
                            bool showUpDown = displayFormat.Contains("mm");

                            oPicker.Format = DateTimePickerFormat.Custom;
                            oPicker.CustomFormat = displayFormat;
                            oPicker.ShowUpDown = showUpDown;

                            oPicker.ValueChanged += dateTimePicker_ValueChanged;
                            oControl = oPicker;
                        }
                        else if (oColumnItem is BSIColumnItemFormula)
                        {
                            // Formula columns are for display only: a read-only, right-aligned box
                            // with no event handlers, so they never reach Commit.
                            BBTextBox oTextBox = new BBTextBox();
                            iHeight += oTextBox.Margin.Top;

                            oTextBox.Width = 112;
                            oTextBox.ReadOnly = true;
                            oTextBox.TextAlign = HorizontalAlignment.Right;

                            oControl = oTextBox;
                        }
                        else if (oColumnItem is BSIColumnItemNumber)
                        {
                            bCallUsesWidthHack = true;
                            BSIColumnItemNumber oNumberItem = oColumnItem as BSIColumnItemNumber;
                            NumericUpDownFormatted oNumericUpDown = new NumericUpDownFormatted(this);
                            iHeight += oNumericUpDown.Margin.Top;

                            oNumericUpDown.Width = 112;
                            int iDecimalPlaces = oNumberItem.Precision;
                            // Example: a percentage column with precision 1 gets 3 decimal places
                            // in the spinner.
                            if (oNumberItem.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
                            {
                                // Special case for percentages since they need 2 additional decimal places.
                                iDecimalPlaces = iDecimalPlaces + 2;
                            }

                            oNumericUpDown.DecimalPlaces = iDecimalPlaces;
                            // Without a configured bound the spinner is opened to the full decimal
                            // range, so RefreshField's clamping only changes values for columns
                            // that have HasMin or HasMax.
                            if (oNumberItem.HasMin)
                            {
                                oNumericUpDown.Minimum = oNumberItem.Min;
                            }
                            else
                            {
                                oNumericUpDown.Minimum = decimal.MinValue;
                            }
                            if (oNumberItem.HasMax)
                            {
                                oNumericUpDown.Maximum = oNumberItem.Max;
                            }
                            else
                            {
                                oNumericUpDown.Maximum = decimal.MaxValue;
                            }

                            oNumericUpDown.ValueChanged += numericUpDown_ValueChanged;
                            oControl = oNumericUpDown;
                        }

                        if (oControl != null)
                        {
                            // The row to fill is the last existing one, and the new row stays
                            // empty until the next column claims it. Example: the first column
                            // fills row 0 and RowCount becomes 2; the second fills row 1 and
                            // RowCount becomes 3.
                            int iRow = m_oTableLayout.RowCount - 1;
                            m_oTableLayout.RowCount = m_oTableLayout.RowCount + 1;
                            m_oTableLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                            if (bInsertNameLabel)
                            {
                                BBLabel oLabel = new BBLabel();
                                // The label text is the column name followed by the localized
                                // colon.
                                oLabel.Text = oColumnItem.Name + CoreLoc.Regional.StrColon;
                                oLabel.Dock = DockStyle.Right;
                                oLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
                                oLabel.AutoSize = true;
                                oLabel.AutoEllipsis = true;
                                m_oTableLayout.Controls.Add(oLabel, 0, iRow);
                                m_oControlLabelMap.Add(oControl, oLabel);
                                // A preferred width larger than the current width means the text
                                // does not fit, and AutoEllipsis cuts it, so the full column name
                                // goes into a tooltip.
                                if (oLabel.PreferredWidth > oLabel.Width)
                                {
                                    m_oToolTip.SetToolTip(oLabel, oColumnItem.Name);
                                }
                            }

                            // All three maps are keyed on the same control and use the loop index
                            // i. That index is later the pIndex passed to Commit and RefreshField.
                            m_oControlColumnMap.Add(oControl, oColumnItem);
                            m_oIndexControlMap.Add(i, oControl);
                            m_oControlIndexMap.Add(oControl, i);
                            m_oTableLayout.Controls.Add(oControl, 1, iRow);

                            // Margin-plus-height is added, scaled only for numeric spinners and
                            // truncated to an int. Example: margins of 3 and 3 with a height of 20
                            // and a factor of 1.5 add 26 * 1.5 = 39.
                            iHeight += (int)((oControl.Margin.Top + oControl.Height + oControl.Margin.Bottom) * (bCallUsesWidthHack ? FormsUtil.ScaleFactorHiRes : 1.0f));
                        }
                    }

                    // The table gets the sum less the padding counted at the start, and the panel
                    // gets the full sum.
                    m_oTableLayout.Height = iHeight - this.PaddingTop;
                    this.Height = iHeight;
                }
            }
            finally
            {
                this.ResumeLayout(false);
            }

        }

        private void textBox_Enter(object sender, EventArgs e)
        {
            // Cached on focus so that Leave can tell whether the user changed anything.
            m_sCachedValue = (sender as BBTextBox).Text;
        }

        private void textBox_Leave(object sender, EventArgs e)
        {
            BBTextBox oTextBox = sender as BBTextBox;

            // Unchanged text writes nothing, so tabbing through fields creates no edits.
            if (oTextBox.Text == m_sCachedValue)
            {
                return;
            }

            int iIndex;
            // The index is the catalog position Load recorded. Line breaks from the box are turned
            // into bare carriage returns before the text is stored.
            if (m_oControlIndexMap.TryGetValue(oTextBox, out iIndex))
            {
                // Replace \r\n (TextBox multiline) with \r (Form Fields multiline)
                Commit(iIndex, oTextBox.Text.Replace("\r\n", "\r"));
            }
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            BBTextBox oTextBox = sender as BBTextBox;

            // In a single-line box Return commits at once and the key press is swallowed.
            // Multiline boxes keep Return as a newline and commit only on Leave.
            if (!oTextBox.MultiLine && e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;

                if (oTextBox.Text == m_sCachedValue)
                {
                    return;
                }

                // The cache is updated before committing, so the Leave that follows sees the same
                // text and does not commit it a second time.
                m_sCachedValue = oTextBox.Text;

                int iIndex;
                if (m_oControlIndexMap.TryGetValue(oTextBox, out iIndex))
                {
                    // Replace \r\n (TextBox multiline) with \r (Form Fields multiline)
                    Commit(iIndex, oTextBox.Text.Replace("\r\n", "\r"));
                }
            }
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // Skips state changes made by RefreshDisplay. The value is stored as bool.ToString
            // ("True" or "False"), which RefreshField reads back with bool.TryParse.
            if (m_bLoading)
            {
                return;
            }

            BBCheckBox oCheckBox = sender as BBCheckBox;

            int iIndex;
            if (m_oControlIndexMap.TryGetValue(oCheckBox, out iIndex))
            {
                Commit(iIndex, oCheckBox.Checked.ToString());
            }
        }

        private void numericUpDown_ValueChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            NumericUpDownFormatted oNumericUpDown = sender as NumericUpDownFormatted;

            int iIndex;
            if (m_oControlIndexMap.TryGetValue(oNumericUpDown, out iIndex))
            {
                // The column item encodes the number itself, so precision and format handling stay
                // with the column definition.
                string sData = (m_oControlColumnMap[oNumericUpDown] as BSIColumnItemNumber).EncodeNumberForPDF(oNumericUpDown.Value);
                Commit(iIndex, sData);
            }
        }

        /// <summary>
        /// Only this handler checks m_bLoading. Leave and Return go straight to
        /// CommitDropDownEditable and rely on the cached value to skip text that has not changed.
        /// </summary>
        private void dropDownEditable_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            CommitDropDownEditable(sender as BBDropDownEditable);
        }

        private void dropDownEditable_Enter(object sender, EventArgs e)
        {
            BBDropDownEditable oComboBox = sender as BBDropDownEditable;
            m_sCachedValue = oComboBox.Text;
        }

        private void dropDownEditable_Leave(object sender, EventArgs e)
        {
            CommitDropDownEditable(sender as BBDropDownEditable);
        }

        private void dropDownEditable_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                CommitDropDownEditable(sender as BBDropDownEditable);
            }
        }

        /// <summary>
        /// Commits the selected item or, failing that, the typed text, unless it equals the cached
        /// value.
        /// </summary>
        private void CommitDropDownEditable(BBDropDownEditable pComboBox)
        {
            // A selected list item wins. With none selected the typed text is used, so free text
            // entered in the box is committed.
            string sData = string.Empty;
            if (pComboBox.SelectedItem != null)
            {
                sData = pComboBox.SelectedItem.ToString();
            }
            else
            {
                sData = pComboBox.Text;
            }

            // Comparing with the cache stops one edit from committing twice. Picking an item fires
            // SelectionChangeCommitted, and the Leave that follows finds the same value and
            // returns.
            if (m_sCachedValue == sData)
            {
                return;
            }

            m_sCachedValue = sData;

            int iIndex;
            if (m_oControlIndexMap.TryGetValue(pComboBox, out iIndex))
            {
                Commit(iIndex, sData);
            }
        }

        private void dropDown_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            CommitDropDown(sender as BBDropDown);
        }

        private void dropDown_Enter(object sender, EventArgs e)
        {
            BBDropDown oComboBox = sender as BBDropDown;
            m_sCachedValue = oComboBox.Text;
        }

        private void dropDown_Leave(object sender, EventArgs e)
        {
            CommitDropDown(sender as BBDropDown);
        }

        private void dropDown_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                CommitDropDown(sender as BBDropDown);
            }
        }

        private void CommitDropDown(BBDropDown pComboBox)
        {
            // A fixed list commits only a selected item. With no selection it commits an empty
            // string, which RefreshField treats as a cleared value.
            string sData = string.Empty;
            if (pComboBox.SelectedItem != null)
            {
                sData = pComboBox.SelectedItem.ToString();
            }

            if (m_sCachedValue == sData)
            {
                return;
            }

            m_sCachedValue = sData;

            int iIndex;
            if (m_oControlIndexMap.TryGetValue(pComboBox, out iIndex))
            {
                Commit(iIndex, sData);
            }
        }

        private void dateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            DateTimePicker oDateTimePicker = sender as DateTimePicker;

            int iIndex;
            if (m_oControlIndexMap.TryGetValue(oDateTimePicker, out iIndex))
            {
                // The date is stored through BSIColumnItemDate.EncodeDate, and RefreshField reads
                // it back with DecodeDate.
                string sData = BSIColumnItemDate.EncodeDate(oDateTimePicker.Value);
                Commit(iIndex, sData);

                // Restore this control's custom format (since sometimes it gets cleared for an empty value).
                BSIColumnItemDate dateItem = m_oControlColumnMap[oDateTimePicker] as BSIColumnItemDate;
                // Writing the column's format back undoes the single-space format RefreshField
                // sets for an empty value, so the date just picked becomes visible. "MM/dd/yy" is
                // used only if the mapped item is not a date column.
                oDateTimePicker.CustomFormat = dateItem != null ? dateItem.Format : "MM/dd/yy";
            }
        }

        /// <summary>
        /// Writes one encoded value (pData) for catalog column pIndex into each markup of the
        /// current selection.
        /// </summary>
        private void Commit(int pIndex, string pData)
        {
            // Nothing is written until RefreshDisplay has supplied a non-empty selection.
            if (m_oAnnots == null || m_oAnnots.Count == 0)
            {
                return;
            }

            // Temp status comes from the first selected annotation's document. For a temp document
            // there is no default-column step, no batch and no view refresh.
            bool bIsTempDoc = m_oAnnots[0].Document.IsTemp;
            bool bStrobeRedraw = false;
            try
            {
                // For other documents, the markups tab first applies default columns to m_oDoc,
                // then the writes are grouped into one batch under the localized edit caption. The
                // finally block ends that batch even if a write throws.
                if (!bIsTempDoc)
                {
                    (Redline.Core.DockTabs["Markups"] as DockTabMarkup).ApplyDefaultColumns(m_oDoc);
                    Redline.Core.BatchAnnotationManager.Begin(m_oDoc, CoreLoc.Translated.StrEditCustomColumn);
                }

                // This first pass collects grouped children whose parent and all of whose siblings
                // are selected. Example: parent P with children C1 and C2; selecting {P, C1, C2}
                // adds C1 and C2, while selecting {P, C1} adds neither because C2 is missing.
                List<AnnotationMarkup> oGroupedChildren = new List<AnnotationMarkup>();
                foreach (DradeZa.Annotations.Annotation pAnno in m_oAnnots)
                {
                    AnnotationMarkup pMarkup = pAnno as AnnotationMarkup;
                    if (pMarkup != null)
                    {
                        if (pMarkup.IsGroupedChild && m_oAnnots.Contains(pMarkup.GroupParent))
                        {
                            AnnotationMarkup pParent = pMarkup.GroupParent as AnnotationMarkup;
                            if (pParent != null)
                            {
                                if (!pParent.GetGroupChildren().Except(m_oAnnots).Any())
                                {
                                    oGroupedChildren.Add(pMarkup);
                                }
                            }
                        }
                    }
                }
                foreach (DradeZa.Annotations.Annotation pAnno in m_oAnnots)
                {
                    AnnotationMarkup pMarkup = pAnno as AnnotationMarkup;
                    if (pMarkup != null)
                    {
                        // Columns come from m_oDoc. When the markup lives in a temp document and
                        // m_oDoc has no columns, the temp document's catalog is used instead, just
                        // as in RefreshDisplay.
                        var columns = m_oDoc.DocCatalog.BSIColumns;
                        if (pMarkup.Document.IsTemp && columns == null)
                        {
                            columns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                        }

                        // For an AutoSum column, children of fully selected groups get "0" and
                        // everything else gets pData. Example: entering 30 on {P, C1, C2} stores
                        // 30 on P and 0 on C1 and C2, so the parent-plus-children sum in
                        // RefreshDisplay comes to 30.
                        if (columns[pIndex].Type == BSIColumnItem.BSIColumnItemType.AutoSum && oGroupedChildren.Contains(pMarkup))
                        {
                            // The flag tells whether the markup's label shows this column. Any
                            // true result makes the view refresh once after the batch ends.
                            bool reference = pMarkup.LabelReferencesCustomColumnType(BSIColumnItem.BSIColumnItemType.AutoSum);
                            pMarkup.SetBSIColumnData(columns, pIndex, "0", reference);
                            if (reference)
                            {
                                bStrobeRedraw = true;
                            }
                        }
                        else
                        {
                            bool reference = pMarkup.LabelReferencesColumn(columns[pIndex].SerializationKey);
                            pMarkup.SetBSIColumnData(columns, pIndex, pData, reference);
                            if (reference)
                            {
                                bStrobeRedraw = true;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (!bIsTempDoc)
                {
                    // Matches the Begin above; both are skipped for temp documents.
                    Redline.Core.BatchAnnotationManager.End(m_oDoc);
                    if (bStrobeRedraw)
                    {
                        Redline.Core.DoViewRefresh(m_oDoc, RefreshFlags.Update);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the display for the passed document and annotation.
        /// </summary>
        /// <param name="pAnnots">The annotation to refresh the custom column display for.</param>
        public void RefreshDisplay(List<DradeZa.Annotations.Annotation> pAnnots)
        {
            // Don't refresh if we don't have a valid docs or annotations
            if (m_oDoc == null || m_oDoc.DocCatalog == null)
            {
                // The panel has not been loaded, or was cleared, so there are no controls to fill.
                return;
            }

            try
            {
                // The flag is set before anything else, and the finally block clears it on each
                // return path, including the early returns below.
                m_bLoading = true;
                // The selection is stored even when empty, and Commit then does nothing.
                m_oAnnots = pAnnots;
                if (m_oAnnots == null || m_oAnnots.Count == 0)
                {
                    return;
                }

                // Takes the first group parent in the selection. Example: P with children C1 and
                // C2; {P, C1, C2} keeps P since 3 == 2 + 1. {P, C1} drops it because the counts
                // differ and C2 is missing. {P, C1, C2, X} keeps P, since no child is missing.
                var oneAnnot = m_oAnnots.FirstOrDefault(i => i.IsGroupedParent) as AnnotationMarkup;
                var group = oneAnnot?.GetGroupChildren();
                if (oneAnnot != null && m_oAnnots.Count != group.Count + 1 && group.Except(m_oAnnots).Any())
                {
                    // The group only partly belongs to us, so they custom column panel must treat every item individually.
                    oneAnnot = null;
                }

                // pAnnots is non-empty here, so the first annotation's document decides temp
                // status and commenting rights.
                DradeZa.Document pSourceDoc = pAnnots[0].Document;

                DradeZa.Columns.BSIColumns oBsiColumns = m_oDoc.DocCatalog.BSIColumns;
                if (pSourceDoc.IsTemp && oBsiColumns == null)
                {
                    oBsiColumns = Redline.Core.TempDocument.DocCatalog.BSIColumns;
                }

                if (oBsiColumns == null)
                {
                    return;
                }

                // Check for commenting permission (if document is protected).
                bool bEnabled = pSourceDoc.DocSecurityFlags.CanComment;

                // Column data is read once for each markup that is not a child of a selected
                // parent, and reused in the per-column loop below. A whole selected group
                // therefore counts through its parent only.
                Dictionary<AnnotationMarkup, List<string>> oColumnDataMap = new Dictionary<AnnotationMarkup, List<string>>();
                foreach (DradeZa.Annotations.Annotation pAnno in pAnnots)
                {
                    // A single locked, read-only or non-editable annotation disables every field
                    // for the whole selection.
                    if (pAnno.Locked || pAnno.ReadOnly || !pAnno.Editable)
                    {
                        bEnabled = false;
                    }

                    AnnotationMarkup pMarkup = pAnno as AnnotationMarkup;
                    if (pMarkup != null)
                    {
                        if (!pMarkup.IsGroupedChild || !pAnnots.Contains(pMarkup.GroupParent))
                        {
                            var columnData = pMarkup.GetBSIColumnData(oBsiColumns);
                            if (oColumnDataMap.ContainsKey(pMarkup))
                            {
                                oColumnDataMap[pMarkup] = columnData;
                            }
                            else
                            {
                                oColumnDataMap.Add(pMarkup, columnData);
                            }
                        }
                    }
                }

                // For each column, the values of the counted markups are merged. The first value
                // is kept and any later different one turns the result into null. Example: "5" and
                // "5" give "5", while "5" and "7" give null, which shows as empty.
                for (int i = 0; i < oBsiColumns.Count; ++i)
                {
                    string sConsolidatedData = null;
                    bool bConsolidatedDataMismatch = false;

                    string sConsolidatedSubject = null;
                    bool bConsolidatedSubjectMismatch = false;
                    bool bConsolidatedSubjectIsSet = false;

                    foreach (DradeZa.Annotations.Annotation pAnno in pAnnots)
                    {
                        AnnotationMarkup pMarkup = pAnno as AnnotationMarkup;
                        if (pMarkup != null)
                        {
                            if (!pMarkup.IsGroupedChild || !pAnnots.Contains(pMarkup.GroupParent))
                            {
                                var columnData = oColumnDataMap[pMarkup];
                                string sData = null;
                                if (columnData != null && i < columnData.Count)
                                {
                                    sData = columnData[i];
                                }

                                // Despite its name, this flag turns true once the first value is
                                // taken. Later markups can only null the merged value; they never
                                // replace it.
                                if (bConsolidatedDataMismatch)
                                {
                                    if (sData != sConsolidatedData)
                                    {
                                        sConsolidatedData = null;
                                    }
                                }
                                else
                                {
                                    // Summing happens only for the first counted markup, and only
                                    // when a fully selected group parent with TreatAsGroup exists.
                                    // Example: first value "10" with TreatAsGroup children holding
                                    // "5" and "x" gives 15, since "x" fails TryParse and is
                                    // skipped.
                                    if (oneAnnot != null && oneAnnot.TreatAsGroup)
                                    {
                                        if (oBsiColumns[i].Type == BSIColumnItem.BSIColumnItemType.AutoSum || oBsiColumns[i].Type == BSIColumnItem.BSIColumnItemType.Number)
                                        {
                                            decimal consolidated = 0;
                                            BSIColumnItemNumeric.TryParse(sData, out consolidated);
                                            foreach (var child in oneAnnot.GetGroupChildren())
                                            {
                                                if (child.TreatAsGroup)
                                                {
                                                    var childData = child.GetBSIColumnData(oBsiColumns);
                                                    decimal value = 0;
                                                    if (childData != null && childData.Count > i && BSIColumnItemNumeric.TryParse(childData[i], out value))
                                                    {
                                                        consolidated += value;
                                                    }
                                                }
                                            }
                                            // decimal.ToString formats with the current culture.
                                            sData = consolidated.ToString();
                                        }
                                    }
                                    sConsolidatedData = sData;
                                    bConsolidatedDataMismatch = true;
                                }

                                // Subjects are merged the same way: the first is kept, and any
                                // difference sets the mismatch flag and nulls the subject.
                                // GetItems later uses both to build the choice list.
                                string sSubject = pMarkup.Subject;
                                if (bConsolidatedSubjectIsSet)
                                {
                                    if (sSubject != sConsolidatedSubject)
                                    {
                                        bConsolidatedSubjectMismatch = true;
                                        sConsolidatedSubject = null;
                                    }
                                }
                                else
                                {
                                    sConsolidatedSubject = sSubject;
                                    bConsolidatedSubjectIsSet = true;
                                }
                            }
                        }
                    }

                    // Called for each catalog index, including indexes with no control, which
                    // RefreshField ignores.
                    RefreshField(pSourceDoc, i, sConsolidatedSubject, bConsolidatedSubjectMismatch, sConsolidatedData, bEnabled);
                }
            }
            finally
            {
                m_bLoading = false;
            }
        }

        /// <summary>
        /// Pushes one merged value into the control for pIndex and sets its enabled state and its
        /// label's.
        /// </summary>
        private void RefreshField(Document pSourceDoc, int pIndex, string pSubject, bool pSubjectMismatch, string pData, bool pEnabled)
        {
            Control oControl;
            // Indexes that have no control, from column types Load did not build, are skipped.
            if (m_oIndexControlMap.TryGetValue(pIndex, out oControl))
            {
                // Enabled state is set before the focus check, so even the focused control follows
                // the permission result.
                oControl.Enabled = pEnabled;
                BBLabel oLabel;
                if (m_oControlLabelMap.TryGetValue(oControl, out oLabel))
                {
                    oLabel.Enabled = pEnabled;
                }

                // Don't update the currently typing control.
                if (oControl.Focused)
                {
                    return;
                }

                BSIColumnItem oColumnItem = m_oControlColumnMap[oControl];
                if (oColumnItem is BSIColumnItemText)
                {
                    BBTextBox oTextBox = oControl as BBTextBox;
                    // Null or empty data clears the box. Stored bare carriage returns become
                    // TextBox line breaks, which is the reverse of what the text box handlers do.
                    if (string.IsNullOrEmpty(pData))
                    {
                        oTextBox.Text = string.Empty;
                    }
                    else
                    {
                        // Replace \r (Form Fields multiline) with \r\n (TextBox multiline)
                        oTextBox.Text = pData.Replace("\r", "\r\n");
                    }
                }
                else if (oColumnItem is BSIColumnItemCheckmark)
                {
                    BBCheckBox oCheckBox = oControl as BBCheckBox;
                    // Empty data, which includes a mixed selection whose values differ, shows the
                    // indeterminate state. Text that does not parse as a bool leaves the current
                    // state unchanged.
                    if (string.IsNullOrEmpty(pData))
                    {
                        oCheckBox.CheckState = CheckState.Indeterminate;
                    }
                    else
                    {
                        bool bValue;
                        if (bool.TryParse(pData, out bValue))
                        {
                            if (bValue)
                            {
                                oCheckBox.CheckState = CheckState.Checked;
                            }
                            else
                            {
                                oCheckBox.CheckState = CheckState.Unchecked;
                            }
                        }
                    }
                }
                else if (oColumnItem is BSIColumnItemChoice)
                {
                    BSIColumnItemChoice oBsiColumnItemChoice = oColumnItem as BSIColumnItemChoice;
                    if (oControl is BBDropDownEditable)
                    {
                        BBDropDownEditable oDropDown = oControl as BBDropDownEditable;

                        List<string> oItems;
                        List<string> oRawItems;
                        // The list is rebuilt on each refresh from the merged subject and mismatch
                        // flag, so the choices can change with the selection.
                        oBsiColumnItemChoice.GetItems(pSubject, pSubjectMismatch, out oItems, out oRawItems);

                        oDropDown.Items.Clear();
                        oDropDown.Items.AddRange(oItems.ToArray());

                        if (string.IsNullOrEmpty(pData))
                        {
                            oDropDown.Text = string.Empty;
                            oDropDown.SelectedItem = null;
                        }
                        else
                        {
                            if (oBsiColumnItemChoice.AllowCustomText)
                            {
                                // Typed text is set directly, so values that are not in the list
                                // still show.
                                oDropDown.Text = pData;
                            }
                            else
                            {
                                oDropDown.SelectedItem = pData;
                            }
                        }
                    }
                    else
                    {
                        BBDropDown oDropDown = oControl as BBDropDown;

                        List<string> oItems;
                        List<string> oRawItems;
                        oBsiColumnItemChoice.GetItems(pSubject, pSubjectMismatch, out oItems, out oRawItems);

                        oDropDown.Items.Clear();
                        oDropDown.Items.AddRange(oItems.ToArray());

                        if (string.IsNullOrEmpty(pData))
                        {
                            oDropDown.Text = string.Empty;
                            oDropDown.SelectedItem = null;
                        }
                        else
                        {
                            if (oBsiColumnItemChoice.AllowCustomText)
                            {
                                oDropDown.Text = pData;
                            }
                            else
                            {
                                // IndexOf returns -1 when pData is not in the list, and a
                                // SelectedIndex of -1 leaves nothing selected.
                                oDropDown.SelectedIndex = oItems.IndexOf(pData);
                            }
                        }
                    }
                }
                else if (oColumnItem is BSIColumnItemDate)
                {
                    BSIColumnItemDate oDatePicker = oColumnItem as BSIColumnItemDate;

                    // The single-space format makes the picker look blank, but Value still needs a
                    // real date, so the current time is used. m_bLoading keeps that assignment
                    // from being committed.
                    if (string.IsNullOrEmpty(pData))
                    {
                        // Can't pass empty string
                        (oControl as DateTimePicker).CustomFormat = " ";
                        (oControl as DateTimePicker).Value = DateTime.Now;
                    }
                    else
                    {
                        (oControl as DateTimePicker).CustomFormat = oDatePicker.Format;
                        (oControl as DateTimePicker).Value = BSIColumnItemDate.DecodeDate(pData);
                    }
                }
                else if (oColumnItem is BSIColumnItemFormula)
                {
                    BSIColumnItemFormula oFormulaControl = oColumnItem as BSIColumnItemFormula;
                    BBTextBox oTextBox = oControl as BBTextBox;

                    // Empty text if doc is temp.
                    if (pSourceDoc.IsTemp || string.IsNullOrEmpty(pData))
                    {
                        // Temp documents and empty data show an empty box. Data that fails
                        // TryParse below leaves the previous text in place.
                        oTextBox.Text = string.Empty;
                        return;
                    }

                    decimal dValue;
                    if (BSIColumnItemNumeric.TryParse(pData, out dValue))
                    {
                        oTextBox.Text = oFormulaControl.EncodeNumberForDisplay(dValue);
                    }
                }
                else if (oColumnItem is BSIColumnItemNumber)
                {
                    NumericUpDownFormatted oNumericUpDown = oControl as NumericUpDownFormatted;
                    bool bClearTextAfterwards = false;

                    // There's no way to get a null value back in the NumericUpDown control.
                    // To simulate clearing it, we remove its text.
                    if (string.IsNullOrEmpty(pData))
                    {
                        // Empty data loads 0, clamped to the range if needed, and then erases the
                        // text so the spinner looks empty.
                        pData = "0";
                        bClearTextAfterwards = true;
                    }

                    decimal dValue;
                    if (BSIColumnItemNumeric.TryParse(pData, out dValue))
                    {
                        // Clamp value
                        if ((dValue <= oNumericUpDown.Maximum) && (dValue >= oNumericUpDown.Minimum))
                        {
                            oNumericUpDown.Value = dValue;
                        }
                        else
                        {
                            oNumericUpDown.Value = (dValue < oNumericUpDown.Minimum) ? oNumericUpDown.Minimum : oNumericUpDown.Maximum;
                        }

                        if (bClearTextAfterwards)
                        {
                            oNumericUpDown.EraseText();
                        }
                        else
                        {
                            // Reformats through the column's display encoding, because assigning
                            // an unchanged Value does not guarantee the text is redrawn.
                            oNumericUpDown.ForceUpdateText();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A NumericUpDown control that displays its value using a suitable number format.
        /// </summary>
        private class NumericUpDownFormatted : BBNumericUpDown
        {
            /// <summary>
            /// Guard that is true while this class writes Text, so the UpdateText override does
            /// nothing during its own writes.
            /// </summary>
            private bool m_bUpdatingText;
            /// <summary>
            /// Owning panel, used to find this control's column item in the panel's
            /// m_oControlColumnMap.
            /// </summary>
            private CollapsePanelCustomColumns m_oCollapsePanel;

            public NumericUpDownFormatted(CollapsePanelCustomColumns pCollapsePanel)
            {
                m_bUpdatingText = false;
                m_oCollapsePanel = pCollapsePanel;
                // The spinner starts blank until RefreshField gives it a value.
                EraseText();
                this.Enter += NumericUpDownFormatted_Enter;
                this.Leave += NumericUpDownFormatted_Leave;
            }

            /// <summary>
            /// Forces updating of the displayed text, in case it's not updated.
            /// </summary>
            public void ForceUpdateText()
            {
                DoUpdateText();
            }

            private void NumericUpDownFormatted_Enter(object sender, EventArgs e)
            {
                // Calls the base implementation directly, skipping this class's override, so the
                // column's display format is not applied while the user edits.
                base.UpdateText();
            }

            private void NumericUpDownFormatted_Leave(object sender, EventArgs e)
            {
                // On leaving, the typed text is validated into Value, then the override reformats
                // it through the column's display encoding (skipped when the text is empty).
                ValidateTextInBox();
                UpdateText();
            }

            protected override void OnKeyDown(KeyEventArgs e)
            {
                base.OnKeyDown(e);
                // Return validates the text and moves focus to the active document view, which
                // raises Leave on this control.
                if (e.KeyCode == Keys.Return)
                {
                    e.SuppressKeyPress = true;
                    ValidateTextInBox();
                    Redline.Core.ActiveDocumentView.Focus();
                }
            }

            public override void DownButton()
            {
                // Only downbutton if we have a value to prevent a value from being forced when empty
                if (string.IsNullOrEmpty(this.Text))
                {
                    return;
                }
                // Spinning only happens with text present, so an empty spinner is never forced to
                // a value. A changed Value raises ValueChanged, which commits unless the panel is
                // loading.
                base.DownButton();
                base.UpdateText();
            }

            public override void UpButton()
            {
                // Only upbutton if we have a value to prevent a value from being forced when empty
                if (string.IsNullOrEmpty(this.Text))
                {
                    return;
                }
                base.UpButton();
                base.UpdateText();
            }

            public void EraseText()
            {
                // The guard stops the UpdateText override from refilling the text while it is
                // being emptied.
                m_bUpdatingText = true;
                this.Text = string.Empty;
                m_bUpdatingText = false;
            }

            /// <summary>
            /// Skipped while this class is writing Text. Otherwise the base formats the value, and
            /// non-empty text is replaced by the column's display encoding; empty text stays empty,
            /// so an erased spinner stays blank.
            /// </summary>
            protected override void UpdateText()
            {
                if (m_bUpdatingText)
                {
                    return;
                }

                try
                {
                    m_bUpdatingText = true;
                    base.UpdateText();
                    if (!string.IsNullOrEmpty(Text))
                    {
                        DoUpdateText();
                    }
                }
                finally
                {
                    m_bUpdatingText = false;
                }
            }

            /// <summary>
            /// Sets Text to the column item's display encoding of Value, or leaves it as it is when
            /// no number column is mapped to this control.
            /// </summary>
            private void DoUpdateText()
            {
                try
                {
                    m_bUpdatingText = true;

                    BSIColumnItem item;
                    // After Clear swaps in new maps, a disposed spinner is no longer found and its
                    // text is left as it is.
                    if (m_oCollapsePanel != null && m_oCollapsePanel.m_oControlColumnMap != null && m_oCollapsePanel.m_oControlColumnMap.TryGetValue(this, out item))
                    {
                        var columnItem = item as BSIColumnItemNumber;
                        if (columnItem != null)
                        {
                            Text = columnItem.EncodeNumberForDisplay(Value);
                        }
                    }
                }
                finally
                {
                    m_bUpdatingText = false;
                }
            }
        }
    }
}

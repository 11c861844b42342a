/*
 * Builds and looks up the rows of the markup tab's tree-list view and starts the markup summary
 * exports. AddGroupSubItems fills a group node column by column in tlView.TLColumns order: markup
 * rows get values read from the markup, while other rows get blank placeholders or totals gathered
 * from the group's child markups. The Find methods search tlView.AutoNodes by reference, either by
 * GroupTag for group rows or by Tag in a depth-first walk for markup rows. The CSV, XML, PDF and
 * Print entry points all pass through Summarize, which resets input interaction before showing the
 * summary dialog. Print then prints and closes the document the summarizer produced. The menu
 * handlers act on values stored in menu item Tags, and the timer helpers start and stop the
 * spinner.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.Dialogs.Markup.Summary;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs.Layers;
using Mirilix.Framework.Tabs.Markup;
using Mirilix.Framework.Tabs.Markup.Summary;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Sequences;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa.Properties;

#endregion

namespace Mirilix.Framework.Tabs {
    public partial class DockTabMarkup : DockTab {
        #region Private Methods

        /// <summary>
        /// Walks the view's columns in order and, for each column it recognises, appends one
        /// sub-item to pGroupNode, so the sub-items line up with the column order. When pIsMarkup
        /// is true, values come from pMarkup. Otherwise most columns get a blank placeholder
        /// textbox. The measure columns and the Number and Formula user columns are filled either
        /// way, because their values come from pGroupNestingNode.
        /// </summary>
        private void AddGroupSubItems(TLNode pGroupNode, GroupNestingNode pGroupNestingNode, AnnotationMarkup pMarkup, Boolean pIsMarkup)
        {
            // These four strings are filled once, before the column loop. Each row reads the
            // layout text a single time, however many columns show it.
            String _strDistance = null;
            String _strUnit = null;
            string _strMarkupUnit = null;
            string _strMarkupDistance = null;

            // The location pair feeds the m_oDisplayDateX and m_oDisplayDateY columns, in that
            // order. The size pair feeds m_oWidth and m_oHeight.
            GetLayoutLocationText(pMarkup, out _strDistance, out _strUnit);
            GetLayoutSizeText(pMarkup, out _strMarkupDistance, out _strMarkupUnit);

            // These are shared output slots for every measure column. Each MarkupData call assigns
            // all three through out parameters, so one column's totals are always overwritten
            // before the next column uses them.
            String _strMeasureText = null;
            float _flOverallLength = 0;
            Int32 _intOverallChildCount = 0;

            foreach (TLColumn _tlColumn in tlView.TLColumns)
            {
                // Columns are matched by reference against the tab's column fields. A column only
                // takes a branch if it is the exact instance held in that field.
                if (_tlColumn == m_oSubject)
                {
                    if (pIsMarkup)
                    {
                        string _strSubject = string.Empty;

                        // The group's subject is worked out only the first time, while
                        // GroupSubject is still the empty string. It is then cached on both
                        // pGroupNode and pGroupNestingNode, so later refreshes reuse it without
                        // touching the markup again.
                        if (pGroupNode.GroupSubject == string.Empty)
                        {
                            // Saves the markup's current subject, lets SetSubject write the
                            // default subject, reads that default, and then puts the saved subject
                            // back. If the markup still carries its default subject, the group is
                            // labelled with the generic MsgSubjectGroup text. A subject the user
                            // has changed is kept as the group label.
                            string subject = pMarkup.Subject;
                            pMarkup.SetSubject();
                            string _strDefaultSubject = pMarkup.Subject;
                            // SetSubject overwrites pMarkup.Subject, so this restore must come
                            // before anything else reads the subject. Without it the markup would
                            // lose its own subject just because a row was built.
                            pMarkup.Subject = subject;

                            if (subject == (_strDefaultSubject))
                                _strSubject = Mirilix.Properties.Resources.MsgSubjectGroup;
                            else
                                _strSubject = subject;

                            pGroupNode.GroupSubject = _strSubject;
                            pGroupNestingNode.NodeSubject = _strSubject;
                        }
                        else
                            _strSubject = pGroupNode.GroupSubject;


                        pGroupNode.AddSubItem(new TLSubItemTextbox(_strSubject, false));
                    }
                    else
                        if (pGroupNode.GroupSubject != "")
                            pGroupNode.AddSubItem(new TLSubItemTextbox(pGroupNode.GroupSubject, false));
                        else
                            pGroupNode.AddSubItem(new TLSubItemTextbox(pMarkup.Subject, false));
                }
                else if (_tlColumn == m_oPage)
                {
                    if (pIsMarkup)
                    {
                        // The page box shows the page label as text but keeps the zero-based page
                        // index alongside it.
                        pGroupNode.AddSubItem(new TLSubItemPageBox(Mirilix.Properties.Resources.StrPage + " " + pMarkup.Page.PageLabel(true), pMarkup.Page.Index));
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oPageIndex)
                {
                    if (pIsMarkup)
                    {
                        // Shows a one-based page number while storing the zero-based index. For
                        // example, Index 0 is displayed as "1" and stored as 0.
                        pGroupNode.AddSubItem(new TLSubItemPageBox((pMarkup.Page.Index + 1).ToString(), pMarkup.Page.Index));
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oLock)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemLockBox(pMarkup.Locked || pMarkup.ReadOnly, pMarkup.ReadOnly));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oStatus)
                {
                    if (pIsMarkup)
                    {
                        TLStatusHistoryCombobox _tlCbx = new TLStatusHistoryCombobox(pMarkup);
                        pGroupNode.AddSubItem(_tlCbx);
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oCheckmark)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemCheckbox(pMarkup.Checked));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oAuthor)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemTextbox(pMarkup.Title, false));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oDate)
                {
                    if (pIsMarkup)
                    {
                        // Both date columns add a read-only date sub-item. This one uses ModDate
                        // and the next uses CreationDate.
                        TLSubItemDate _dteCreation = new TLSubItemDate(pMarkup.ModDate);
                        _dteCreation.SetReadonly();

                        pGroupNode.AddSubItem(_dteCreation);
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oCreationDate)
                {
                    if (pIsMarkup)
                    {
                        TLSubItemDate _dteCreation = new TLSubItemDate(pMarkup.CreationDate);
                        _dteCreation.SetReadonly();

                        pGroupNode.AddSubItem(_dteCreation);
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oColor)
                {
                    if (pIsMarkup)
                    {
                        // The swatch always uses the markup's FilterColor. Only count markups
                        // change its shape: each listed CountStyle maps to the matching shape, and
                        // any other style, like any non-count markup, keeps the swatch's default
                        // shape.
                        TLSubItemColor _clrSwatch = new TLSubItemColor(pMarkup.FilterColor.ToGDIColor());
                        if (pMarkup is AnnotationMeasureCount)
                        {
                            AnnotationMeasureCount _amcItem = pMarkup as AnnotationMeasureCount;

                            switch (_amcItem.CountStyle)
                            {
                                case MeasureCountStyleEnum.Circle:
                                    _clrSwatch.Shape = TLSubItemColor.ColorShapeEnum.Circle;
                                    break;
                                case MeasureCountStyleEnum.Diamond:
                                    _clrSwatch.Shape = TLSubItemColor.ColorShapeEnum.Diamond;
                                    break;
                                case MeasureCountStyleEnum.Square:
                                    _clrSwatch.Shape = TLSubItemColor.ColorShapeEnum.Square;
                                    break;
                                case MeasureCountStyleEnum.Checkmark:
                                    _clrSwatch.Shape = TLSubItemColor.ColorShapeEnum.Checkmark;
                                    break;
                                case MeasureCountStyleEnum.Triangle:
                                    _clrSwatch.Shape = TLSubItemColor.ColorShapeEnum.Triangle;
                                    break;


                            }
                        }

                        pGroupNode.AddSubItem(_clrSwatch);
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oDisplayDateX)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemTextbox(_strDistance, false));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oDisplayDateY)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemTextbox(_strUnit, false));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oWidth)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemTextbox(_strMarkupDistance, false));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oHeight)
                {
                    if (pIsMarkup)
                        pGroupNode.AddSubItem(new TLSubItemTextbox(_strMarkupUnit, false));
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oComments)
                {
                    if (pIsMarkup)
                    {
                        // A user preference chooses between the rich-text editor bound to RichText
                        // and a multiline plain textbox showing Contents.
                        if (APreferences.Keg.MarkupTabUseRichText)
                            pGroupNode.AddSubItem(new TLSubItemRichTextbox(pMarkup.RichText));
                        else
                            pGroupNode.AddSubItem(new TLSubItemTextbox(pMarkup.Contents, true));
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oLength)
                {
                    //TL_MEASURE_L
                    MarkupData.GetGroupMeasureLength(pMarkup, pGroupNestingNode, out _strMeasureText, out _flOverallLength, 
                        out _intOverallChildCount);
                    // Unlike most columns, the four measure columns and the count column are
                    // filled for non-markup rows too. MarkupData works out the text, the overall
                    // total and the child count from pGroupNestingNode.
                    pGroupNode.AddSubItem(new TLSubItemMeasure(_strMeasureText, _flOverallLength, _intOverallChildCount));
                }
                else if (_tlColumn == m_oArea)
                {
                    //TL_AREA
                    MarkupData.GetGroupMeasureArea(pMarkup, pGroupNestingNode, out _strMeasureText, out _flOverallLength,
                        out _intOverallChildCount);
                    pGroupNode.AddSubItem(new TLSubItemMeasure(_strMeasureText, _flOverallLength, _intOverallChildCount));
                }
                else if (_tlColumn == m_oWallArea)
                {
                    //TL_WALL_AREA
                    MarkupData.GetGroupMeasureWallArea(pMarkup, pGroupNestingNode, out _strMeasureText, out _flOverallLength,
                        out _intOverallChildCount);
                    pGroupNode.AddSubItem(new TLSubItemMeasure(_strMeasureText, _flOverallLength, _intOverallChildCount));
                }
                else if (_tlColumn == m_oVolume)
                {
                    //TL_VOLUME
                    MarkupData.GetGroupMeasureVolume(pMarkup, pGroupNestingNode, out _strMeasureText, out _flOverallLength,
                        out _intOverallChildCount);
                    pGroupNode.AddSubItem(new TLSubItemMeasure(_strMeasureText, _flOverallLength, _intOverallChildCount));
                }
                else if (_tlColumn == m_oDepth)
                {
                    // The depth column always gets an empty textbox, built without the extra flag
                    // the placeholders pass.
                    pGroupNode.AddSubItem(new TLSubItemTextbox(string.Empty, false));
                }
                else if (_tlColumn == m_oCount)
                {
                    //TL_MEASURE_COUNT
                    MarkupData.GetGroupMeasure(pMarkup, pGroupNestingNode, out _strMeasureText, out _flOverallLength,
                        out _intOverallChildCount);
                    pGroupNode.AddSubItem(new TLSubItemMeasure(_strMeasureText, _flOverallLength, _intOverallChildCount));
                }
                else if (_tlColumn == m_oMeasurement)
                {
                    // The measurement column always gets the blank placeholder, for markup and
                    // non-markup rows alike.
                    pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oLabel)
                {
                    if (pIsMarkup)
                    {
                        // Only measure markups show their Label. Other markups get an empty label
                        // box that is switched to read-only after it is added.
                        Boolean isMeasure = pMarkup.IsMeasure;
                        TLSubItemTextbox _txbLabel = new TLSubItemTextbox((isMeasure ? pMarkup.Label : String.Empty), false);
                        pGroupNode.AddSubItem(_txbLabel);

                        if (!isMeasure)
                            _txbLabel.SetReadonly();
                    }
                    else
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                }
                else if (_tlColumn == m_oSequence)
                {
                    if (pIsMarkup)
                    {
                        // _sequence stays at -1 unless the markup has a sequence item, its
                        // SequenceIndex is zero or more, and Format sets a non-negative number. In
                        // that case the number box carries both the number and its formatted text.
                        // In every other case the box is empty.
                        BSISequenceItem _bsiSeqItem = pMarkup.Sequence;
                        string _sequenceString = string.Empty;
                        int _sequence = -1;
                        int _seqIndex = -1;
                        if (_bsiSeqItem != null)
                        {
                            _seqIndex = pMarkup.SequenceIndex;

                            if (_seqIndex >= 0)
                                _sequenceString = _bsiSeqItem.Format(_seqIndex, out _sequence);
                        }

                        TLSubItemNumber _nmrSeqNumber = _sequence > -1 ? new TLSubItemNumber((Decimal)_sequence, _sequenceString) : new TLSubItemNumber(String.Empty);
                        pGroupNode.AddSubItem(_nmrSeqNumber);

                        // The sequence box is read-only and hidden in the tree.
                        _nmrSeqNumber.SetReadonly();
                        _nmrSeqNumber.HideInTree();
                    }
                    else
                    {
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                    }
                }
                else if (_tlColumn == m_o3D)
                {
                    if (pIsMarkup)
                    {
                        TLSubItemTextbox _3dName = new TLSubItemTextbox(pMarkup.View3DName, false);
                        pGroupNode.AddSubItem(_3dName);
                        _3dName.SetReadonly();
                    }
                    else
                    {
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                    }
                }
                else if (_tlColumn == m_oLayer)
                {
                    if (pIsMarkup)
                    {
                        pGroupNode.AddSubItem(new TLSubItemLayer(pMarkup, false, false, -1));
                    }
                    else
                    {
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                    }
                }
                else if (_tlColumn == m_oSpace)
                {
                    if (pIsMarkup)
                    {
                        // The space text comes from GetSpace() and is shown read-only, like the 3D
                        // view name above.
                        string _strSpace = pMarkup.GetSpace();
                        TLSubItemTextbox _3dText = new TLSubItemTextbox(_strSpace, false);
                        pGroupNode.AddSubItem(_3dText);
                        _3dText.SetReadonly();
                    }
                    else
                    {
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                    }
                }
                else if (_tlColumn == m_oCapture)
                {
                    if (pIsMarkup)
                    {
                        //Check the attachments; the capture box shows whether there are any
                        Boolean _hasExternalLinks = pMarkup.Attachments.Count > 0;
                        // The capture box only reflects whether the markup has at least one
                        // attachment. The attachments themselves are not listed.
                        TLSubItemCaptureBox _video = new TLSubItemCaptureBox(_hasExternalLinks);
                        pGroupNode.AddSubItem(_video);
                    }
                    else
                    {
                        pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                    }
                }
                else if (_tlColumn is TLColumnUserDefined)
                {
                    // A user-defined column's stored value is the entry in the markup's
                    // BSIColumnData at the column's DisplayOrder. If the list is null or too
                    // short, the value is "". For example, DisplayOrder 3 with only two stored
                    // entries gives "".
                    List<String> _bsiExtraFields = pMarkup.BSIColumnData;
                    TLColumnUserDefined _colUserDefined = _tlColumn as TLColumnUserDefined;

                    if (_colUserDefined != null)
                    {
                        String _strExtraInfo = "";
                        if (_bsiExtraFields != null && _colUserDefined.DisplayOrder < _bsiExtraFields.Count)
                            _strExtraInfo = _bsiExtraFields[_colUserDefined.DisplayOrder];

                        switch (_colUserDefined.ColumnItem.Type)
                        {
                            case BSIColumnItem.BSIColumnItemType.Checkmark:
                                if (pIsMarkup)
                                {
                                    Boolean _blnChecked = false;

                                    Boolean _blnTest;
                                    // The box is checked only when the stored text parses as a
                                    // Boolean with value true. Boolean.TryParse ignores case, so
                                    // "True" and "true" both work. Empty or unparseable text
                                    // leaves it unchecked.
                                    if (!String.IsNullOrEmpty(_strExtraInfo) && Boolean.TryParse(_strExtraInfo, out _blnTest))
                                        _blnChecked = _blnTest;

                                    pGroupNode.AddSubItem(new TLSubItemCheckbox(_blnChecked));
                                }
                                else
                                    pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                                break;

                            case BSIColumnItem.BSIColumnItemType.Choice:
                                if (pIsMarkup)
                                {
                                    BSIColumnItemChoice _choice = _colUserDefined.ColumnItem as BSIColumnItemChoice;
                                    List<String> _options;
                                    List<String> _disabledItems;
                                    // The options depend on the markup's subject, and the disabled
                                    // items are attached separately as SupplementalItems.
                                    // Array.IndexOf returns -1 when the stored value is not one of
                                    // the options.
                                    _choice.GetItems(pMarkup.Subject, out _options, out _disabledItems);
                                    String[] _arrItems = _options.ToArray();

                                    //Get the index for the current value
                                    Int32 _index = Array.IndexOf(_arrItems, _strExtraInfo);

                                    TLSubItemCombobox _tlChoice = new TLSubItemCombobox(_arrItems, _index, _choice.AllowCustomText);

                                    // When custom text is allowed, the stored value is also placed
                                    // in Text, so it still shows even if IndexOf found no matching
                                    // option.
                                    if (_tlChoice.AllowCustomText)
                                        _tlChoice.Text = _strExtraInfo;

                                    _tlChoice.SupplementalItems = _disabledItems;

                                    pGroupNode.AddSubItem(_tlChoice);
                                }
                                else
                                    pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                                break;

                            case BSIColumnItem.BSIColumnItemType.Date:
                                if (pIsMarkup)
                                {
                                    BSIColumnItemDate _dateItem = _colUserDefined.ColumnItem as BSIColumnItemDate;
                                    // The stored text is turned into a date by
                                    // BSIColumnItemDate.DecodeDate and displayed in the format set
                                    // on the column.
                                    TLSubItemDate _tlDate = new TLSubItemDate(BSIColumnItemDate.DecodeDate(_strExtraInfo));
                                    _tlDate.Format = _dateItem.Format;

                                    pGroupNode.AddSubItem(_tlDate);
                                }
                                else
                                    pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));
                                break;
                            case BSIColumnItem.BSIColumnItemType.Text:
                                if (pIsMarkup)
                                {
                                    BSIColumnItemText _textItem = _colUserDefined.ColumnItem as BSIColumnItemText;
                                    // The text column is multiline or single-line according to the
                                    // column definition.
                                    pGroupNode.AddSubItem(new TLSubItemTextbox(_strExtraInfo, _textItem.Multiline));
                                }
                                else
                                    pGroupNode.AddSubItem(new TLSubItemTextbox(String.Empty, false, true));

                                break;
                            case BSIColumnItem.BSIColumnItemType.Number:
                            case BSIColumnItem.BSIColumnItemType.Formula:
                                {
                                    // Number and Formula columns run for markup and non-markup
                                    // rows alike. They sum, over every child markup that
                                    // GetChildMarkupsDeep returns, the value stored at this
                                    // column's DisplayOrder. Missing or unparseable values are
                                    // skipped. For example, children holding "2.5", "abc" and "4"
                                    // give 6.5, shown read-only.
                                    List<AnnotationMarkup> _childMarkups = new List<AnnotationMarkup>();
                                    _childMarkups.AddRange(pGroupNestingNode.GetChildMarkupsDeep());
                                    Decimal _dNumberSum = 0;
                                    foreach (AnnotationMarkup annoMarkup in _childMarkups)
                                    {
                                        List<String> bsiExtraFields = annoMarkup.BSIColumnData;
                                        string strExtraInfo = string.Empty;
                                        if (bsiExtraFields != null && _colUserDefined.DisplayOrder < bsiExtraFields.Count)
                                            strExtraInfo = bsiExtraFields[_colUserDefined.DisplayOrder];

                                        Decimal dTest;
                                        // Decimal.TryParse uses the current culture here, so the
                                        // decimal separator follows the user's locale settings.
                                        if (Decimal.TryParse(strExtraInfo, out dTest))
                                            _dNumberSum += dTest;
                                    }

                                    TLSubItemNumber _nItem = new TLSubItemNumber(_dNumberSum.ToString());
                                    _nItem.ReadOnly = true;

                                    pGroupNode.AddSubItem(_nItem);
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps each annotation to its tree node through FindNode and leaves out annotations with
        /// no node. The result keeps the input order and can be shorter than the input.
        /// </summary>
        private List<TLNode> FindNodes(List<Annotation> pMarkupList) 
        {
            List<TLNode> _returnList = new List<TLNode>();
            foreach (Annotation _annotation in pMarkupList)
            {
                TLNode _newNode = FindNode(_annotation);
                if (_newNode != null)
                    _returnList.Add(_newNode);
            }
            return _returnList;
        }

        /// <summary>
        /// Checks only the top-level AutoNodes, comparing GroupTag by reference. Children are not
        /// searched, and null is returned when nothing matches.
        /// </summary>
        private TLNode FindGroupNode(Annotation pMarkup) 
        {
            foreach (TLNode _node in tlView.AutoNodes)
            {
                if (_node.GroupTag == pMarkup)
                    return _node;
            }
            return null;
        }

        /// <summary>
        /// Returns the position of the first top-level node whose GroupTag is pAnnotation, or -1 if
        /// none matches. Like FindGroupNode, it does not look below the top level.
        /// </summary>
        public int FindGroupNodeIndex(Annotation pAnnotation)
        {
            foreach (TLNode pNode in tlView.AutoNodes)
            {
                if (pNode.GroupTag == pAnnotation)
                {
                    return tlView.AutoNodes.IndexOf(pNode);
                }
            }
            return -1;
        }

        /// <summary>
        /// Holds whatever index callers store through CachedNodeLocationIndex. The property adds no
        /// checks of its own.
        /// </summary>
        private int cachedNodeLocationIndex;

        public int CachedNodeLocationIndex
        {
            get
            {
                return cachedNodeLocationIndex;
            }
            set
            {
                cachedNodeLocationIndex = value;
            }
        }

        /// <summary>
        /// Searches each top-level node depth-first, in AutoNodes order, and returns the first
        /// markup row whose Tag is pAnnotation. It returns null when no row matches.
        /// </summary>
        public TLNode FindNode(Annotation pAnnotation)
        {
            foreach (TLNode pNode in tlView.AutoNodes)
            {
                // Return the node if we found it
                TLNode node = FindNodeRecursive(pAnnotation, pNode);
                if (node != null)
                    return node;
            }

            return null;
        }

        private TLNode FindNodeRecursive(Annotation pAnnotation, TLNode pNode)
        {
            // A node only matches if its GroupTag is null, so a group row is never returned even
            // when its Tag equals the annotation. Its children are still searched below.
            if (pNode.Tag == pAnnotation && pNode.GroupTag == null)
                return pNode;

            foreach (TLNode pChild in pNode.Children)
            {
                // Return the node if we found it
                TLNode node = FindNodeRecursive(pAnnotation, pChild);
                if (node != null)
                    return node;
            }
            return null;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// CSV and XML exports go ahead only when Redline.Core.ShowRegistration() returns true. The
        /// summarizer and the dialog result are not used afterwards.
        /// </summary>
        public void CSVSummary(List<Int32> pSelectedPages)
        {
            if (Redline.Core.ShowRegistration())
            {
                ASummarizer _asumSummary;
                Summarize(DialogMarkupSummary.SummaryTypeEnum.CSV, pSelectedPages, out _asumSummary);
            }
        }

        public void XMLSummary(List<Int32> pSelectedPages)
        {
            if (Redline.Core.ShowRegistration())
            {
                ASummarizer _asumSummary;
                Summarize(DialogMarkupSummary.SummaryTypeEnum.XML, pSelectedPages, out _asumSummary);
            }
        }

        /// <summary>
        /// The PDF export has no registration check. Everything after the dialog is left to
        /// Summarize and the summarizer.
        /// </summary>
        public void PDFSummary(List<Int32> pSelectedPages)
        {
            ASummarizer _asumSummary;
            Summarize(DialogMarkupSummary.SummaryTypeEnum.PDF, pSelectedPages, out _asumSummary);
        }

        /// <summary>
        /// On OK the summarizer is expected to be either a PrintSummarizer or a
        /// PrintTableSummarizer. In both cases its PrintDocument is printed from page 0 when
        /// CanPrint is true and closed afterwards. Any other summarizer, or a null one, does
        /// nothing here.
        /// </summary>
        public void PrintSummary(List<Int32> pSelectedPages)
        {
            ASummarizer _asumSummarizer;
            DialogResult _drSummaryResult = Summarize(DialogMarkupSummary.SummaryTypeEnum.Print, pSelectedPages, out _asumSummarizer);

            if (_drSummaryResult == DialogResult.OK)
            {
                PrintSummarizer _sumSummary = _asumSummarizer as PrintSummarizer;

                //If _sumSummary == null then we have a table summary
                if (_sumSummary != null)
                {
                    if (_sumSummary.CanPrint)
                        Redline.Core.DocumentPrintPages(_sumSummary.PrintDocument, 0, null);

                    // The generated document is closed whether or not it could be printed, so it
                    // does not stay open in Redline.Core.Documents.
                    Redline.Core.Documents.Close(_sumSummary.PrintDocument, false);
                }
                else
                {
                    PrintTableSummarizer _tsumSummary = _asumSummarizer as PrintTableSummarizer;

                    if (_tsumSummary != null)
                    {
                        if (_tsumSummary.CanPrint)
                            Redline.Core.DocumentPrintPages(_tsumSummary.PrintDocument, 0, null);
                        Redline.Core.Documents.Close(_tsumSummary.PrintDocument, false);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the default interaction and clears input flags first. If that fails, no dialog is
        /// shown, pSummarizer is null and Cancel is returned. Otherwise the dialog's result and
        /// summarizer are passed through, so callers should check for OK before using pSummarizer.
        /// </summary>
        public DialogResult Summarize(DialogMarkupSummary.SummaryTypeEnum pSummaryType, List<Int32> pSelectedPages, out ASummarizer pSummarizer)
        {
            if (!Redline.Core.InputManager.SetDefaultInteractionAndClearInputFlags())
            {
                pSummarizer = null;
                return DialogResult.Cancel;
            }

            DialogResult _drResult = DialogMarkupSummary.ShowSummaryDialog(pSummaryType, this, pSelectedPages, out pSummarizer);

            return _drResult;
        }

        #endregion

        #region Menu Handlers

        /// <summary>
        /// The text to copy is the string stored in copyMenuItem.Tag. A Tag that is not a string,
        /// or an empty string, leaves the clipboard unchanged, because Clipboard.SetText rejects
        /// null or empty text.
        /// </summary>
        private void OnCopyToClipboardClick(object pObject, EventArgs pEventArgs)
        {
            string _clipBoardContents = copyMenuItem.Tag as string;

            if (!String.IsNullOrEmpty(_clipBoardContents))
                Clipboard.SetText(_clipBoardContents);
        }

        /// <summary>
        /// Flips the Collapsed state of the row that owns the sub-item stored in
        /// expandMenuItem.Tag.
        /// </summary>
        private void OnToggleCollapseClick(object pObject, EventArgs pEventArgs)
        {
            ATLSubItem _subItem = expandMenuItem.Tag as ATLSubItem;
            _subItem.Parent.Collapsed = !_subItem.Parent.Collapsed;
        }

        #endregion
        private void StartRefreshTimer()
        {
            // Start clock
            spinnerTimer.Start();
        }

        /// <summary>
        /// Only stops the timer when it is running. It then refreshes tlView so the view repaints,
        /// and a second stop call does neither.
        /// </summary>
        private void StopRefreshTimer()
        {
            // Stop clock
            if (spinnerTimer.Enabled)
            {
                spinnerTimer.Stop();
                tlView.Refresh();
            }
        }
    }
}

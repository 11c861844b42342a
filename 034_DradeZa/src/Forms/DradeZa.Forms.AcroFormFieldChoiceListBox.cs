using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using System;
using System.Collections.Generic;

namespace DradeZa.Forms
{
    public class AcroFormFieldChoiceListBox : AcroFormFieldChoice
    {
        #region Constants


        /// <summary>
        /// Dictionary key for the top index; it travels with the other entries in GetData/SetData,
        /// and Parse/Rebuild read and write it.
        /// </summary>
        internal const string KEY_TI = "TI";

        #endregion

        #region Fields

        /// <summary>
        /// Mirrors the MultiSelect bit of m_eFlags; the setter keeps both in step and Parse reloads
        /// it from the flags.
        /// </summary>
        private bool m_bMultiSelect;

        /// <summary>
        /// Mirrors the Sort bit of m_eFlags in the same way as m_bMultiSelect.
        /// </summary>
        private bool m_bSort;

        /// <summary>
        /// Index of the first option shown in the box; Rebuild writes it to TI only when it is
        /// greater than zero.
        /// </summary>
        private int m_iTopIndex;

        
        /// <summary>
        /// If ≥ 0, setting TopIndex during SelectedIndices will be ignored (be ignored) and m_iTopIndex will be set to this value when m_iTopIndex is recalculated.  Otherwise, the TopIndex will take precedence and set the TopIndex, or recalculate it as needed if the TopIndex has not been set.
        /// </summary>
        private int m_iOptimalTopIndex;
        private List<Int32> m_oSelectedIndices;

        #endregion Fields
        #region Constructors

        internal AcroFormFieldChoiceListBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // -1 means no one-shot top index is pending, so CalculateNewTopIndex falls back to
            // fitting the first selected row.
            m_iOptimalTopIndex = -1;
            m_oOptions = new List<ChoiceOptionItem>();
            m_oSelectedItems = new List<ChoiceOptionItem>();
            m_oSelectedIndices = new List<int>();
        }

        #endregion Constructors

        #region Methods

        internal override void GetData(PDFDictionary pDict)
        {
            base.GetData(pDict);
            // Besides the base entries, the TI top index entry is included.
            GetDataItem(pDict, KEY_TI);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            base.SetData(pDict);
            // Mirrors GetData: TI is handled along with the base entries.
            SetDataItem(pDict, KEY_TI);
        }

        internal override bool RequireAppearanceStream
        {
            // List boxes always ask for an appearance stream, so BuildApperanceStream below runs
            // for every list box widget.
            get { return true; }
        }

        /// <summary>
        /// Copies options, selection, sort, multi-select and commit-on-change from this field to
        /// each direct kid; the loop returns at the first kid that is not a list box, so kids after
        /// it are left as they were.
        /// </summary>
        public void SynchronizeKids()
        {
            if (Kids == null)
            {
                return;
            }

            foreach (AcroFormField child in Kids)
            {
                AcroFormFieldChoiceListBox oChild = child as AcroFormFieldChoiceListBox;
                if (oChild == null)
                {
                    return;
                }

                oChild.Options = Options;
                oChild.SelectedItems = SelectedItems;

                oChild.Sort = Sort;
                oChild.MultiSelect = MultiSelect;
                oChild.CommitOnSelChange = CommitOnSelChange;
            }
        }

        public void NewJavaScriptAction()
        {
            // The trigger must exist before an action is assigned to it; the new empty script
            // replaces any earlier keystroke action.
            CreateTrigger();

            ActionJavaScript oAction = new ActionJavaScript(m_oDoc);
            oAction.EditJavaScriptCode(String.Empty);

            ActionFieldKeyStroke = oAction;
        }

        #endregion Methods


        #region Progerties

        public bool Sort
        {
            get
            {
                return m_bSort;
            }
            set
            {
                // Flags change only on a real change, so setting the same value twice leaves
                // m_eFlags untouched; the options list is not re-sorted here.
                if (m_bSort != value)
                {
                    m_bSort = value;

                    if (m_bSort)
                    {
                        m_eFlags |= FormFieldFlagsEnum.Sort;
                    }
                    else
                    {
                        m_eFlags &= ~FormFieldFlagsEnum.Sort;
                    }
                }
            }
        }

        public bool MultiSelect
        {
            get
            {
                return m_bMultiSelect;
            }
            set
            {
                if (m_bMultiSelect != value)
                {
                    m_bMultiSelect = value;

                    if (m_bMultiSelect)
                    {
                        m_eFlags |= FormFieldFlagsEnum.MultiSelect;
                    }
                    else
                    {
                        m_eFlags &= ~FormFieldFlagsEnum.MultiSelect;
                    }

                
                    // Turning multi-select off forces a single selection. The last selected
                    // item's display text is kept. With nothing selected the current value stays
                    // as it is.
                    if (!m_bMultiSelect)
                    {
                        // we want to select one item, the last selection
                        int count = m_oSelectedItems.Count;
                        if (count > 0)
                        {
                            string lastValue = m_oSelectedItems[count - 1].Option;
                            List<string> values = new List<string>();
                            values.Add(lastValue);

                            // The option text of the last item goes through SetValueRaw with index
                            // processing on, so the indices are rebuilt from it. For example, with
                            // A and C selected only C stays selected, and the top index is
                            // recomputed.
                            this.SetValueRaw(values, true, true);
                        }
                    
                    }
                }
            }
        }


        /// <summary>
        /// Read-only; it changes only in Parse and CalculateNewTopIndex.
        /// </summary>
        public int TopIndex
        {
            get
            {
                return m_iTopIndex;
            }
        }

        /// <summary>
        /// If pTopIndex ≥ 0, setting TopIndex during SelectedIndices will be ignored and m_iTopIndex will be set to the optimal TopIndex value presented to get selected items in view.  Otherwise the TopIndex will take precedence and set the TopIndex, or recalculate it as needed if the TopIndex has not been set.
        /// </summary>
        public void SetOptimalTopIndex(int pTopIndex)
        {
            // The value is used once: CalculateNewTopIndex resets it to -1 in its finally block,
            // whatever branch it took.
            m_iOptimalTopIndex = pTopIndex;
        }

        
        public List<Int32> SelectedIndices
        {
            get 
            {
                // Returns the live list, not a copy, so edits by the caller skip
                // SetSelectedIndices; Parse swaps in a new list instance, which leaves a reference
                // held from before out of date.
                return m_oSelectedIndices;
            }
        }

        internal override bool SetValue(CommitKeyEnu pCommitKey, List<String> pValue, Boolean pProcessIndicies, Boolean pCascaded, Boolean pCalculated)
        {
            String sNewValue = "";
            // Only a single value is handed to validation; an empty or multi-item value is checked
            // as an empty string.
            if (pValue.Count == 1)
            {
                sNewValue = pValue[0];
            }

            CreateTrigger();
            // Validation runs with the committed-mouse key; if the script rejects the value, false
            // is returned and nothing is stored.
            if (!m_oTrigger.ProcessValidate(JavaScript.CommitKeyEnu.CommittedMouse, sNewValue))
            {
                return false;
            }

            return base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, pCalculated);
        }

        /// <summary>
        /// Replaces the selection by option indices and turns them into option values for SetValue.
        /// </summary>
        public void SetSelectedIndices(List<Int32> pSelected)
        {
            //Check if the passed list is the same as the one we already have. If so, we should not waste resources fully doing the same thing
            if (pSelected.Count == m_oSelectedIndices.Count)
            {
                // The comparison ignores order: with the current selection [0,2], passing [2,0]
                // returns here without any change.
                bool bSame = true;
                foreach (Int32 iCur in pSelected)
                {
                    if (!m_oSelectedIndices.Contains(iCur))
                    {
                        bSame = false;
                        break;
                    }
                }

                if (bSame)
                {
                    //Nothing to do
                    return;
                }
            }

            m_oSelectedIndices.Clear();
            m_oSelectedIndices.AddRange(pSelected);
            // Sorting keeps index order stable, so CalculateNewTopIndex can take element 0 as the
            // lowest selected row.
            m_oSelectedIndices.Sort();

            List<String> oValue = new List<string>();
            foreach (Int32 iCur in m_oSelectedIndices)
            {
                // Out-of-range indices stay in m_oSelectedIndices but add no value, so the stored
                // value can hold fewer entries than the index list.
                if (iCur >= 0 && iCur < m_oOptions.Count)
                {
                    oValue.Add(m_oOptions[iCur].Value);
                }
            }

            SetValue(CommitKeyEnu.CommittedMouse, oValue, false, false);
        }

        /// <summary>
        /// The flag picks which form is authoritative. When true, the value strings rule: base
        /// stores them and the indices are rebuilt from matching options. When false, the indices
        /// rule: selected items are rebuilt straight from them and any custom text is cleared.
        /// Either way the method returns true.
        /// </summary>
        protected override bool SetValueRaw(List<string> pValue, bool pProcessIndicies, bool pValidate)
        {
            if (pProcessIndicies)
            {
                base.SetValueRaw(pValue, pProcessIndicies, pValidate);

                m_oSelectedIndices.Clear();
                foreach (string sCur in pValue)
                {
                    
                    // Strings with no matching option add no index, so the index list can be
                    // shorter than the value list.
                    ChoiceOptionItem oSelectedItem = FindOption(sCur);
                    
                    if (oSelectedItem != null)
                    {
                        // IndexOf gives the first position of the matched item in the options
                        // list.
                        m_oSelectedIndices.Add(m_oOptions.IndexOf(oSelectedItem));
                    }
                }
                m_oSelectedIndices.Sort();
            }
            else
            {
                m_oSelectedItems.Clear();
                m_sCustomText = null;
                // Each index is used directly as a list position, so every index here must lie
                // inside the option range.
                foreach (int iCur in m_oSelectedIndices)
                {
                    m_oSelectedItems.Add(m_oOptions[iCur]);
                }
            }

            // The top index calculation reads widget geometry and font size, so it is skipped when
            // no widget is attached.
            if (m_oWidget != null)
            {
                CalculateNewTopIndex();
            }

            return true;
        }


        /// <summary>
        /// Removes a field from its parent's kids by reference. If that leaves the parent with no
        /// kids, the parent goes too: out of the AcroForm when it is top level, otherwise
        /// recursively out of its own parent. Returns false at once when the field has no parent.
        /// </summary>
        protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
        {
            bool found = false;
            bool shouldBreak = false;

            if (field.Parent == null)
                return false;

            // The loop ends after the first match, so only one reference is deleted.
            for (int i = field.Parent.Kids.Count, j = 0; (j < i) && !shouldBreak; j++)
            {
                if ((object)field.Parent.Kids[j] == (object)field)
                {
                    found = true;
                    field.Parent.DeleteChild(field);
                    shouldBreak = true;
                }
            }

            // This check runs even when the field was not found among the kids.
            if ((field.Parent.Kids == null) || (field.Parent.Kids.Count == 0))
            {
                if (field.Parent.Parent == null)
                {
                    acroform.DeleteField(field.Parent);
                }
                else
                {
                    this.RemoveFromParent(field.Parent, acroform);
                }
            }

            if (found)
            {
                // Parent is cleared only at the end because the cleanup above still reads
                // field.Parent.
                field.Parent = null;
            }

            return found;
        }


        /// <summary>
        /// Moves this field into the group named groupName. With no such group it renames the
        /// field, renames a single-kid parent, or builds a new group around the field. With a group
        /// it attaches the field as a kid. When the group is itself a widget-bearing field, it is
        /// first wrapped in a new parent. widgetRebuildCount is raised only in the branch that
        /// builds a new group around this field.
        /// </summary>
        public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
        {
            widgetRebuildCount = 0;

            if (acroform == null)
                return false;

            AcroFormField groupField = null;
       
            groupField = GetGroupField(acroform.Fields, groupName);

            // groupField is the new parent field.

            if ((groupField != null) && (this.GetType() != groupField.GetType()))
            {
                // Can't move into a group of a different field type.
                return false;
            }

            if ((object)this == (object)groupField)
                return false;

            bool finished = false;
            try
            {
                if (groupField == null)
                {
                    // A parent of another class is not a list box group, so the field leaves it
                    // and becomes a top-level field under the new name.
                    if ((Parent != null) && (this.GetType() != Parent.GetType()))
                    {
                        RemoveFromParent(this, acroform);

                        acroform.AddField((AcroFormField)this);

                        // Change the name 
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if (Parent == null)
                    {
                        // Change the name 
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else
                    {
                        // Children of a different parent, create group.
                        if (Parent.Kids.Count == 1)
                        {
                            // With this field as the only kid, the parent just takes the new name,
                            // and the field drops its own partial name so it is named only through
                            // the parent.
                            Parent.NameFull = groupName;
                            Parent.NamePartial = groupName;
                            NamePartial = null;
                            Parent.Rebuild();
                            return true;
                        }
                        else
                        {
                            RemoveFromParent(this, acroform);

                            groupField = acroform.AddListGroupField(
                                Widget.Page, groupName, (int)Flags);

                            groupField.AddChild(this);

                            m_oDoc.Edit(m_oDict.PDFXRefPtr);
                            m_oDict[KEY_PARENT] = groupField.Dict.PDFXRefPtr;
                            // Ff and FT are removed from the kid, so field type and flags come
                            // from the new group through inheritance.
                            m_oDict.Remove("Ff");
                            m_oDict.Remove("FT");

                            Parent = groupField;

                            // Setup parent.
                            ((AcroFormFieldChoiceListBox)groupField).Options = Options;
                            groupField.Rebuild();
                            NameFull = groupName;
                            Rebuild();
                            Widget.Edit();
                            Widget.Rebuild();
                            widgetRebuildCount++;
                            return true;
                        }
                    }
                }

                RemoveFromParent(this, acroform);

                // A group that has its own widget is a terminal field; it is wrapped in a new
                // parent so both fields can become kids of a shared group.
                if (groupField.Widget != null)
                {
                    RemoveFromParent(groupField, acroform);
                    acroform.DeleteField(groupField);

                    // Create new group and make groupField a child.
                    AcroFormField newParent = acroform.AddListGroupField(
                        Widget.Page, groupName, (int)groupField.Flags);

                    newParent.AddChild(groupField);
                    newParent.NameAlternate = groupField.NameAlternate;

                    // Setup parent.
                    ((AcroFormFieldChoiceListBox)newParent).Options = ((AcroFormFieldChoiceListBox)groupField).Options;
                    ((AcroFormFieldChoiceListBox)newParent).SelectedIndex = ((AcroFormFieldChoiceListBox)groupField).SelectedIndex;
                    ((AcroFormFieldChoiceListBox)newParent).DefaultValue = ((AcroFormFieldChoiceListBox)groupField).DefaultValue;
                    newParent.Rebuild();

                    m_oDoc.Edit(groupField.Dict.PDFXRefPtr);
                    groupField.Dict[KEY_PARENT] = newParent.Dict.PDFXRefPtr;
                    groupField.Dict.Remove("Ff");
                    // The old field takes the new parent's flags in memory after its Ff entry is
                    // removed.
                    groupField.Flags = newParent.Flags;
                    groupField.Dict.Remove("FT");
                    groupField.Dict.Remove("T");
                    groupField.NamePartial = null;

                    ((AcroFormFieldChoiceListBox)newParent).SetSelectedIndices(((AcroFormFieldChoiceListBox)groupField).SelectedIndices);

                    newParent.Rebuild();

                    groupField.Parent = newParent;
                    ((AcroFormFieldChoiceListBox)groupField).Parse();
                    groupField = newParent;
                }

                groupField.AddChild(this);
                acroform.DeleteField(this);

                m_oDoc.Edit(m_oDict.PDFXRefPtr);
                m_oDict[KEY_PARENT] = groupField.Dict.PDFXRefPtr;
                // Selection, default, value, options, name and flags are taken off the kid, so all
                // of them come from the group.
                m_oDict.Remove("I");
                m_oDict.Remove(KEY_DV);
                m_oDict.Remove("V");
                m_oDict.Remove("Opt");
                m_oDict.Remove("T");
                m_oDict.Remove("Ff");

                this.Flags = groupField.Flags;

                // Local options are dropped so the kid uses the group's list.
                Options = null;
                Parent = groupField;

                NamePartial = null;
                NameAlternate = groupField.NameAlternate;
                Parse();
                // The partial name is cleared again after Parse, so the field ends with no partial
                // name of its own.
                NamePartial = null;
                Rebuild();
                groupField.Rebuild();

                // Every kid is rebuilt so each widget reflects the shared group data.
                foreach (AcroFormField child in groupField.Kids)
                {
                    child.Rebuild();
                }
            }
            finally { finished = true; }

            // finished is set in finally, so every path that gets this far returns true;
            // exceptions still pass through to the caller.
            return finished;
        }

        /// <summary>
        /// Sets the scroll position: 0 with no selection, the pending one-shot value if there is
        /// one, otherwise a position that brings the lowest selected row into view.
        /// </summary>
        private void CalculateNewTopIndex()
        {
            try
            {
                if (m_oSelectedIndices.Count == 0)
                {
                    m_iTopIndex = 0;
                }
                else if (m_iOptimalTopIndex >= 0)
                {
                    m_iTopIndex = m_iOptimalTopIndex;
                }
                else
                {
                    int selectedIndex = m_oSelectedIndices[0];
                    int topRow;

                    float fontSize = m_oWidget.FontSize;

                    // Count how many lines can fit in the widget.
                    int lineCount = 0;
                    // Rows are 1.15 times the font size, matching the text leading set in
                    // BuildApperanceStream. Example: height 100, font size 10 and border width 1
                    // give border 2. The start is 100 - 1.5 = 98.5, and rows are counted while the
                    // remaining height minus 11.5 stays at least 4: 87, 75.5, 64, 52.5, 41, 29.5,
                    // 18, 6.5, so lineCount is 8.
                    float bbox = m_oWidget.RotateRectangle(m_oWidget.Rect).Height - fontSize * (1.15f - 1.0f);
                    float border = Math.Max(2, m_oWidget.BorderWidth * 2);
                    while ((bbox - fontSize * 1.15f) >= border * 2)
                    {
                        lineCount++;
                        bbox -= fontSize * 1.15f;
                    }

                    // A selected row already inside the first page of rows keeps the list at the
                    // top.
                    if (selectedIndex < lineCount)
                    {
                        topRow = 0;
                    }
                    else
                    {
                        // Center the selected row.
                        int half = lineCount / 2;
                        // With 8 visible rows and selected index 12 out of 20 options, top is 12 -
                        // 4 = 8.
                        topRow = selectedIndex - half;

                        // on bottom edge, bump up.
                        if (topRow + lineCount > m_oOptions.Count)
                        {
                            // With 10 options and selected index 9, the centred top 5 would run
                            // past the end (5 + 8 > 10), so top becomes 10 - 8 = 2.
                            topRow = m_oOptions.Count - lineCount;
                        }
                    }

                    m_iTopIndex = topRow;
                }
            }
            finally
            {
                // Runs on every path, so a SetOptimalTopIndex value is used by one calculation at
                // most.
                m_iOptimalTopIndex = -1;
            }
        }

        protected override void Parse()
        {
            base.Parse();

            // The two booleans are set from m_eFlags directly, skipping the property setters and
            // their side effects.
            m_bMultiSelect = (m_eFlags & FormFieldFlagsEnum.MultiSelect) == FormFieldFlagsEnum.MultiSelect;
            m_bSort = (m_eFlags & FormFieldFlagsEnum.Sort) == FormFieldFlagsEnum.Sort;

            PDFNumber tientry = m_oDoc.GetXRefItem(m_oDict[KEY_TI]) as PDFNumber;
            // With no TI entry the list starts at option 0.
            m_iTopIndex = tientry != null ? tientry.ValueInt : 0;

            m_oSelectedIndices = new List<int>();
            
            PDFArray items = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "I")) as PDFArray;
            if (items != null)
            {
                m_oSelectedItems.Clear();

                foreach (PDFObject itemOp in items)
                {
                    PDFNumber itemNumber = itemOp as PDFNumber;
                    if (itemNumber != null)
                    {
                        int index = itemNumber.ValueInt;
                        m_oSelectedIndices.Add(index);
                        if (index >= 0 && index < m_oOptions.Count)
                        {
                            m_oSelectedItems.Add(m_oOptions[index]);
                        }
                    }
                }
            }
            else
            {
                // Without I, indices come from the selected items; an item missing from the
                // options gives -1.
                foreach (ChoiceOptionItem item in m_oSelectedItems)
                {
                    m_oSelectedIndices.Add(m_oOptions.IndexOf(item));

                }

            }
        }

        public override void Rebuild()
        {
            // TI is written only for a top index above zero, since zero is the default Parse uses
            // when TI is missing.
            if (m_iTopIndex > 0)
            {
                m_oDict[KEY_TI] = new PDFNumberInt(m_iTopIndex);
            }
            else
            {
                m_oDict.Remove(KEY_TI);
            }

            int selectedCount = 0;

            if (m_oSelectedIndices != null)
            {
                selectedCount = m_oSelectedIndices.Count;
            }

            if (selectedCount == 0)
            {
                m_oDict.Remove("I");
            }
            else
            {
                PDFArray items = new PDFArray();
                foreach (int index in m_oSelectedIndices)
                {
                    items.Add(index);
                }

                SetItemInheritance(m_oDoc, m_oDict, "I", items);
            }
            
            base.Rebuild();
        }

        /// <summary>
        /// Paints the list on screen over the base drawing, but only when the AcroForm asks viewers
        /// to build appearances or the field is highlighted; otherwise it returns the base result
        /// unchanged.
        /// </summary>
        internal override Boolean Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
        {
            bool result = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
            if (result == true)
            {
                if (m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g))
                {

                    int count = m_oOptions == null ? 0 : m_oOptions.Count;

                    BBRectangleF rect = m_oWidget.Rect;
                    g.PushGS(GSCloneEnum.Matrix);
                    g.IntersectClip(rect);

                    BBPointF center = Util.GraphicUtil.FindCenter(m_oWidget.Rect);
                    float width = rect.Width;
                    float height = rect.Height;

                    // For pages turned 90 or 270 degrees, width and height are swapped so the
                    // layout rectangle matches the rotated widget.
                    int rotate = (m_oWidget.Page.Rotate % 360);
                    if ((rotate == 90) || (rotate == 270))
                    {
                        float temp = width;
                        width = height;
                        height = temp;
                    }

                    BBRectangleF rect2 = new BBRectangleF(center.X - width / 2.0f, center.Y - height / 2.0f, width, height);
                    BBMatrix m = BBMatrix.Identity;
                    m.RotateAt(m_oWidget.Page.Rotate, center);
                    // The matrix turns the drawing around the widget centre by the page rotation,
                    // then flips Y about that centre so rows are measured downward from the top.
                    m.MultiplyPrepend(new BBMatrix(1.0f, 0.0f, 0.0f, -1.0f, 0.0f, center.Y * 2));

                    g.MultiplyTransform(m);

                    float border = Math.Max(m_oWidget.BorderWidth * 2.0f, 2.0f);

                    Fonts.Cache.FontItem.AFontItem oItem = m_oWidget.FontItem;
                    if (oItem == null)
                    {
                        // Without a font item on the widget, a standard 14 font is taken from the
                        // widget's font resource name.
                        oItem = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName(m_oWidget.FontResource);
                    }
                    float fontsize = m_oWidget.FontSize;

                    IPDFBrush brush = g.CreateBrush(BBColor.FromArgb(180, 180, 180));
                    foreach (ChoiceOptionItem item in m_oSelectedItems)
                    {
                        // Row positions count from the top index; selected items above it give a
                        // negative value and are not painted, while rows below the box are cut off
                        // by the clip.
                        int index = m_oOptions.IndexOf(item) - m_iTopIndex;
                        if (index >= 0)
                        {
                            float descentfactor = 1.15f - 1.0f;
                            // For font size 10 and relative row 0: topPoint = 11.5 + 1.5 = 13 and
                            // height2 = 10 × 1.225 = 12.25, the same row geometry
                            // BuildApperanceStream uses.
                            float topPoint = (index + 1) * fontsize * 1.15f + descentfactor * fontsize;
                            float height2 = fontsize * (descentfactor * 1.5f + 1.0f);
                            BBRectangleF itemRect = new BBRectangleF(rect2.X + m_oWidget.BorderWidth, rect2.Y + topPoint + border - height2,
                                rect2.Width - m_oWidget.BorderWidth * 2, height2);
                            g.FillRectangle(brush, itemRect);
                        }
                    }
                    brush.Dispose();

                    g.TranslateTransform(rect2.X + border, rect2.Y + fontsize + border);
                    // After scaling by the font size, one unit equals one font size, so each 1.15
                    // step below moves down one row.
                    g.ScaleTransform(fontsize, fontsize);

                    IPDFBrush brush2 = g.CreateBrush(m_oWidget.TextColor);

                    // All options from the top index to the end are drawn; those past the widget's
                    // bottom edge are hidden by the clip.
                    for (int i = m_iTopIndex; i < count; i++)
                    {
                        var item = m_oOptions[i];
                        FontRenderer.DrawString(g, oItem.Font, brush2, item.Option, (int)fontsize);

                        g.TranslateTransform(0, 1.15f);
                    }

                    brush2.Dispose();

                    g.PopGS();
                }
            }

            return result;
        }
        /// <summary>
        /// Writes the list into the widget's appearance stream with the same row geometry as Draw,
        /// but in PDF coordinates, where Y grows upward, so rows are placed down from the top of
        /// bbox.
        /// </summary>
        internal override BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, Boolean pOff, FormObject pFormObject, PDFContentBuilder pPCB)
        {
            BBRectangleF bbox = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);

            int count = 0;

            if (m_oOptions != null)
            {
                count = m_oOptions.Count;
            }

            if (count > 0)
            {
                // When the base gives no box, one is built from the widget size, turned by its
                // orientation plus the extra rotation.
                if (bbox.IsEmpty)
                {
                    bbox = m_oWidget.RotateRectangle(
                        new BBRectangleF(0.0f, 0.0f, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height),
                        m_oWidget.Orientation + SupplementatRotation);
                }

                pPCB.BeginMarkedContent(FIELD_TX);
                pFormObject.AddProcsetItem("Text");

                float fontSize = m_oWidget.FontSize;

                BBRectangleF inner = bbox;
                inner.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
                pPCB.Rectangle(inner);
                pPCB.Clip();
                // In PDF content the W clip takes effect only when the path ends with a painting
                // or no-op operator, so the no-op is needed here.
                pPCB.Noop();

                float border = Math.Max(2, m_oWidget.BorderWidth * 2);

                BBRectangleF inner2 = bbox;

                // First fill in the selected item with gray.
                foreach (ChoiceOptionItem item in m_oSelectedItems)
                {
                    int index = m_oOptions.IndexOf(item) - m_iTopIndex;
                    if (index >= 0)
                    {
                        float descentfactor = 1.15f - 1.0f;
                        float topPoint = (index + 1) * fontSize * 1.15f + descentfactor * fontSize;
                        float height = fontSize * (descentfactor * 1.5f + 1.0f);
                        // The row rectangle is flipped against the top edge: a box of height 100
                        // with border 2, font size 10 and row 0 puts its bottom at Y + 100 - 13 -
                        // 2 = Y + 85.
                        BBRectangleF itemRect = new BBRectangleF(inner2.X + m_oWidget.BorderWidth, inner2.Y + inner2.Height - topPoint - border,
                            inner2.Width - m_oWidget.BorderWidth * 2, height);
                        pPCB.SetFillGray(0.7f);
                        pPCB.Rectangle(itemRect);
                        pPCB.Fill();
                    }
                }

                // Gathers every character of the options from the top index onward, so the font
                // item obtained below can encode all the visible text.
                HashSet<char> charSet = new HashSet<char>();
                for (int i = m_iTopIndex; i < count; i++)
                {
                    string option = m_oOptions[i].Option;
                    for (int j = 0; j < option.Length; ++j)
                    {
                        char c = option[j];
                        if (!charSet.Contains(c))
                        {
                            charSet.Add(c);
                        }
                    }
                }

                var pdfFontItem = m_oWidget.GetPDFFontItem(
                    pFormObject, Standard14.Standard14Enu.Helvetica, charSet);

                string fontresource = m_oWidget.FontResource;

                pPCB.BeginText();
                pPCB.SetFillRGB(m_oWidget.TextColor);
                pPCB.SetTextFont(fontresource, fontSize);
                pPCB.SetTextLeading(fontSize * 1.15f);

                // The first baseline sits one font size plus the border below the top; each
                // TextNextLine then moves down by the 1.15 leading set above.
                pPCB.TextStartLine(border, inner2.Y + inner2.Height - fontSize - border);

                for (int i = m_iTopIndex; i < count; i++)
                {
                    var item = m_oOptions[i];
                    // Each option text is encoded through the font item so its bytes match the
                    // font selected by the resource name.
                    pPCB.TextShow(pdfFontItem.EncodeStringForContentStream(item.Option));
                    pPCB.TextNextLine();
                }

                pPCB.EndText();

                pPCB.EndMarkedContent();
            }
            else
            {
                // Ensure the font exists.
                m_oWidget.GetPDFFontItem(
                    pFormObject, Standard14.Standard14Enu.Helvetica,
                    null);
            }

            return bbox;
        }
        #endregion
    }
}

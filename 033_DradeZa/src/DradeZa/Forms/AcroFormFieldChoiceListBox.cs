/*
 * Implements a list-box choice form field whose selection is kept in three linked forms: the
 * selected option items, the sorted list of selected option indices written as the "I" entry, and
 * the field value. Parse reads the Sort and MultiSelect flags, the "TI" top index and the "I"
 * array, and Rebuild writes "TI" and "I" back before the base class writes the rest. Whenever the
 * value or indices change, SetValueRaw brings the other forms into line and recomputes the top
 * index so the lowest selected row is in view. Draw paints the list on screen only when the form
 * needs appearances or the field is highlighted, and BuildApperanceStream writes the same layout
 * into the appearance stream: gray bars for selected rows, then one line of option text per row,
 * each row 1.15 times the font size tall. MoveFieldToGroup reparents the field under a group field
 * of the same type, stripping the keys the group should supply so they are inherited.
 */
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Forms
{
    #region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.PDFTypes.PDFStreams;
using DradeZa.Annotations;
using DradeZa.Annotations.AnnotationActions;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.Type0.IdentityH;
using DradeZa.Fonts.Type1;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Actions;
using DradeZa.Annotations.MarkupAnnotations;
using Mirilix.Fonts;

    #endregion

    /// <summary>
    /// A choice field shown as a scrolling list in which zero, one or several options can be
    /// selected.
    /// </summary>
    public class AcroFormFieldChoiceListBox : AcroFormFieldChoice
    {
        /// <summary>
        /// The optimal top index starts at -1, meaning no requested scroll position, and the
        /// option, selection and index lists start empty until Parse fills them.
        /// </summary>
        internal AcroFormFieldChoiceListBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_nOptimalTopIndex = -1;
            m_oOptions = new List<ChoiceOptionItem>();
            m_oSelectedItems = new List<ChoiceOptionItem>();
            m_oSelectedItemsIndicies = new List<int>();
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to copy the forms data from the file to the varibles,
        // This function should be overridden
        /////////////////////////////////////////////////////////////////////////

        internal override void GetData(PDFDictionary pDict)
        {
            base.GetData(pDict);
            // The "TI" top-index entry is copied along with the entries the base class handles.
            GetPDFObject(pDict, "TI");
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to copy the variables data to the PDF dictionary,
        // This function should be overridden
        /////////////////////////////////////////////////////////////////////////

        internal override void SetData(PDFDictionary pDict)
        {
            base.SetData(pDict);
            // Writes the "TI" entry back alongside the base entries, mirroring GetData.
            SetPDFObject(pDict, "TI");
        }

        #region Properties

        internal override Boolean RequireAppearanceStream
        {
            get
            {
                // Always true, so a list box is always given an appearance stream.
                return true;
            }
        }

        /// <summary>
        /// Pushes this field's options, selection, sort, multi-select and commit-on-change settings
        /// to its kids, each assigned from this field's property getters.
        /// </summary>
        public void SynchronizeKids()
        {
            if (Kids == null)
            {
                // A field with no kids has nothing to synchronize.
                return;
            }
            foreach (AcroFormField oKid in Kids)
            {
                AcroFormFieldChoiceListBox kid = oKid as AcroFormFieldChoiceListBox;
                if (kid == null)
                {
                    // Returns rather than skipping, so once a kid that is not a list box is
                    // reached, the kids after it are left unchanged.
                    return;
                }
                kid.Options = Options;
                kid.SelectedItems = SelectedItems;
                kid.Sort = Sort;
                kid.MultiSelect = MultiSelect;
                kid.CommitOnSelChange = CommitOnSelChange;
            }
        }

        /// <summary>
        /// Creates an FFKeyStroke trigger if one does not exist.
        /// Then sets the trigger to a JavaScript action.
        /// </summary>
        public void NewJavaScriptAction()
        {
            // The trigger is created first so that assigning the keystroke action has somewhere to
            // attach.
            CreateTrigger();
            ActionJavaScript oFCAN = new ActionJavaScript(m_oDoc);
            // The new action starts with empty script text, to be filled in by the caller.
            oFCAN.EditJavaScriptCode(String.Empty);
            ActionFieldKeyStroke = oFCAN;
        }

        /// <summary>
        /// Get and Set the Sort flag of this field.
        /// </summary>
        /// <see cref="AcroFormField.Flags"/>
        /// <see cref="AcroFormField.IsSort"/>
        public Boolean Sort
        {
            get
            { return m_bSort; }
            set
            {
                // The flag bits are touched only on a real change, keeping m_bSort and the Sort
                // bit of m_eFlags in agreement; Parse rebuilds m_bSort from that bit.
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

        /// <summary>
        /// Get and Set the MultiSelect flag of this field.
        /// When set True the user can select more then one item from the list box.
        /// When set False the first selected item is unselected when a second item is selected. @see SelectedItems).
        /// Processors (a.k.a. Readers) may not support MultiSelect mode.
        /// </summary>
        /// <see cref="AcroFormField.Flags"/>
        /// <see cref="AcroFormField.IsMultiselect"/>
        public Boolean MultiSelect
        {
            get
            {
                return m_bMultiSelect;
            }
            set
            {
                // As with Sort, only a change of value touches the flags, so m_bMultiSelect always
                // matches the MultiSelect bit.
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

                    // Turning multi-select off narrows the value to a single entry: the Option
                    // text of the last selected item. With nothing selected the value is left as
                    // it is.
                    if (!m_bMultiSelect)
                    {
                        // if value goes false we need to keep the last selection
                        int iCount = m_oSelectedItems.Count;
                        if (iCount > 0)
                        {
                            String sLast = m_oSelectedItems[iCount - 1].Option;
                            List<String> oNewVal = new List<String>();
                            oNewVal.Add(sLast);
                            // Passing true for processing indices makes SetValueRaw rebuild the
                            // index list from this single value, so after the call the indices
                            // hold at most one entry.
                            SetValueRaw(oNewVal, true, true);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Gets the top render index, when scrolling the viewable items in the list box, this index will 
        /// be the top most item visible.
        /// </summary>
        public Int32 TopIndex
        {
            // Read-only here; it is set by Parse from "TI" or by CalculateTopIndex when the value
            // changes, and Rebuild writes it only when it is above zero.
            get { return m_nTopIndex; }
        }

        /// <summary>
        /// Requests a scroll position for the next CalculateTopIndex, which uses it only when
        /// something is selected and then resets it to -1, so each request applies once.
        /// </summary>
        public void SetOptimalTopIndex(Int32 pTopIndex)
        {
            m_nOptimalTopIndex = pTopIndex;
        }

        /// <summary>
        /// Get a list of indices into the Options array. The value of the i-th
        /// element is an integer j that shall be in the range 0 to n-1, representing
        /// the index in Opt of the i-th selected option. The order of the elements in
        /// this array is unspecified and does not necessarily indicate the order in
        /// which the options were selected by the user.
        /// This collection is sorted by default.
        /// </summary>
        /// <see cref="SelectedItems"/>
        /// <see cref="Options"/>
        public List<Int32> SelectedIndices
        {
            // Returns the live list rather than a copy, so changes made through it alter the field
            // directly; Parse replaces the list with a new instance, so a reference taken before a
            // Parse no longer reflects the field.
            get { return m_oSelectedItemsIndicies; }
        }

        #endregion

        #region Functions

        internal override bool SetValue(Mirilix.JavaScript.CommitKeyEnu pCommitKey, List<String> pValue, Boolean pProcessIndicies, Boolean pCascaded, Boolean pCalculated)
        {
            // Only a single-valued selection gives the event filter any text; no selection or
            // several selections are checked with an empty string.
            String sNewValue = "";
            if (pValue.Count == 1)
                sNewValue = pValue[0];

            CreateTrigger();
            // The filter is always run as a committed mouse change, whatever commit key the caller
            // passed, and a rejected change returns false without touching the value.
            if (!this.PassesEventFilter(Mirilix.JavaScript.CommitKeyEnu.CommittedMouse, sNewValue))
            {
                return false;
            }
            // Only after the filter accepts does the base class store the value.
            return base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, pCalculated);
        }

        /// <summary>
        /// Sets the selected indices.
        /// </summary>
        /// <param name="pSelected">The p selected.</param>
        public void SetSelectedIndices(List<Int32> pSelected)
        {
            // Same count and every new index already present means the selection is unchanged, for
            // example [3, 1] against the current [1, 3], and the method returns without setting
            // the value again.
            if (pSelected.Count == m_oSelectedItemsIndicies.Count)
            {
                // check to see if they are different
                bool different = false;
                foreach (Int32 ind in pSelected)
                {
                    if (!m_oSelectedItemsIndicies.Contains(ind))
                    {
                        different = true;
                        break;
                    }
                }
                if (!different)
                    return;
            }

            // The existing list is refilled rather than replaced, so references obtained from
            // SelectedIndices stay current, and sorting gives a fixed ascending order whatever
            // order the caller used.
            m_oSelectedItemsIndicies.Clear();
            m_oSelectedItemsIndicies.AddRange(pSelected);
            // we normalize the order of items in selected
            m_oSelectedItemsIndicies.Sort();

            List<String> oValues = new List<String>();
            foreach (Int32 index in m_oSelectedItemsIndicies)
            {
                // An index outside the options is kept in the index list but contributes no value.
                if (index >= 0 && index < m_oOptions.Count)
                    oValues.Add(m_oOptions[index].Value);
            }
            // The value becomes the option Value strings in ascending index order, sent through
            // the same committed-mouse path as an interactive selection.
            SetValue(Mirilix.JavaScript.CommitKeyEnu.CommittedMouse, oValues, false, false);
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to set the raw (without processing) value of 
        // the PDF object.  This should not normally be used.
        /////////////////////////////////////////////////////////////////////////

        protected override Boolean SetValueRaw(List<String> pValue, Boolean pProcessIndicies, Boolean pValidate)
        {
            // With processing on, the value strings are the source: the base stores them, and the
            // indices are rebuilt by looking each string up among the options.
            if (pProcessIndicies)
            {
                base.SetValueRaw(pValue, pProcessIndicies, pValidate);
                this.m_oSelectedItemsIndicies.Clear();
                foreach (String sValue in pValue)
                {
                    ChoiceOptionItem oSelectedItem = FindOption(sValue);
                    // A string that matches no option is dropped from the indices, though it stays
                    // in the value the base stored.
                    if (oSelectedItem != null)
                    {
                        m_oSelectedItemsIndicies.Add(m_oOptions.IndexOf(oSelectedItem));
                    }
                }
                // Sorted so the first entry is the lowest selected row, which CalculateTopIndex
                // relies on.
                m_oSelectedItemsIndicies.Sort();
            }
            else
            {
                // With processing off, the indices are the source: the selected items are rebuilt
                // from them, and any custom text is cleared because a list selection replaces it.
                m_oSelectedItems.Clear();
                m_sCustomText = null;
                foreach (Int32 iSelectedIdx in m_oSelectedItemsIndicies)
                {
                    // An out-of-range index is skipped here, so the item list can be shorter than
                    // the index list.
                    if (iSelectedIdx >= 0 && iSelectedIdx < m_oOptions.Count)
                    {
                        m_oSelectedItems.Add(m_oOptions[iSelectedIdx]);
                    }
                }
            }
            // The top index depends on the widget's rectangle, font size and border, so it is only
            // recalculated once a widget exists.
            if (m_oWidget != null)
            {
                CalculateTopIndex();
            }
            // Always reports success; no branch here fails.
            return true;
        }
        /////////////////////////////////////////////////////////////////////////
        /////////////////////////////////////////////////////////////////////////

        protected Boolean RemoveFromParent(AcroFormField field, AcroForm acroform)
        {
            Boolean iRetVal = false;
            if (field.Parent == null)
            {
                // A root field has no parent to leave, so false is returned and nothing changes.
                return false;
            }
            Int32 m_oMaxKid = field.Parent.Kids.Count;
            for (Int32 i = 0; i < m_oMaxKid; ++i)
            {
                // Matching is by reference, so only this exact field object is removed.
                if (field.Parent.Kids[i] == field)
                {
                    iRetVal = true;
                    field.Parent.RemoveKid(field);
                    break;
                }
            }
            // field.Parent is still set at this point, which is why Parent is cleared only after
            // this cleanup; clearing it first would lose the parent that must be checked and
            // possibly removed.
            if (field.Parent.Kids == null || field.Parent.Kids.Count == 0)
            {
                if (field.Parent.Parent == null)
                {
                    // An emptied top-level parent is deleted from the form itself; a nested one is
                    // removed from its own parent by the recursive call.
                    acroform.DeleteField(field.Parent);
                }
                else
                {
                    this.RemoveFromParent(field.Parent, acroform);
                }
            }
            if (iRetVal)
                field.Parent = null;
            return iRetVal;
        }


        /// <summary>
        /// Moves a field to a different group.
        /// </summary>
        /// <param name="acroform">The form that holds the field.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="widgetRebuildCount">How many widgets had to be rebuilt.</param>
        /// <returns>True if the field was moved.</returns>
        public override bool MoveFieldToGroup(AcroForm acroform, String groupName, out int widgetRebuildCount)
        {
            // The count is reported only for the branch that creates a new group and rebuilds this
            // widget; every other path leaves it at zero.
            widgetRebuildCount = 0;
            if (acroform == null)
                return false;

            AcroFormField oGroupField = null;
            oGroupField = GetGroupField(acroform.Fields, groupName);
            // A group with that name must be exactly the same runtime type as this field,
            // otherwise the move is refused.
            if (oGroupField != null && this.GetType() != oGroupField.GetType())
            {
                return false;
            }
            // Moving a field into itself is refused.
            if (this == oGroupField)
            {
                return false;
            }

            Boolean bSuccess = false;
            try
            {
                #region No group field found on page.

                if (oGroupField == null)
                {
                    // Under a parent of another type, the field leaves it, becomes a root field
                    // and takes the group name as its own.
                    if (Parent != null && this.GetType() != Parent.GetType())
                    {
                        this.RemoveFromParent(this, acroform);
                        acroform.AddField(this);
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else
                    {
                        // A root field with no existing group only needs renaming.
                        if (Parent == null)
                        {
                            NameFull = groupName;
                            NamePartial = groupName;
                            Rebuild();
                            return true;
                        }

                        // When this is the parent's only kid, the parent is renamed to become the
                        // group, and this field's own partial name is dropped so it inherits the
                        // parent's name.
                        if (Parent.Kids.Count == 1)
                        {
                            Parent.NameFull = groupName;
                            Parent.NamePartial = groupName;
                            NamePartial = null;
                            Parent.Rebuild();
                            return true;
                        }

                        // move our field to the document root
                        this.RemoveFromParent(this, acroform);

                        // create a group field with the new name
                        oGroupField = acroform.AddListGroupField(this.Widget.Page, groupName, (Int32)(Flags));
                        oGroupField.AddChild(this);
                        // The field's dictionary becomes an indirect object so the group's kids
                        // can refer to it, and its "Parent" entry points back at the group.
                        m_oDoc.AddNewObject(Dictionary);
                        Dictionary["Parent"] = oGroupField.GetDict().GetIndRef();
                        // Removing "Ff" and "FT" lets the field inherit its flags and field type
                        // from the group.
                        Dictionary.Remove("Ff");
                        Dictionary.Remove("FT");
                        this.Parent = oGroupField;
                        ((AcroFormFieldChoiceListBox)oGroupField).Options = this.Options;

                        // The group is rebuilt before the field so the field's rebuild sees the
                        // group's entries.
                        oGroupField.Rebuild();
                        NameFull = groupName;
                        Rebuild();


                        (this.Widget as AnnotationWidget).Edit();
                        (this.Widget as AnnotationWidget).Rebuild();
                        ++widgetRebuildCount;
                        return true;
                    }
                }

                #endregion No group field found on page.

                #region Group field found on page

                // remove from the old parent
                this.RemoveFromParent(this, acroform);

                AcroFormField newGroup;
                // A found field with its own widget is a terminal field rather than a pure group,
                // so it is wrapped: a new group is created, the found field becomes its first kid,
                // and its options, selection, default value and alternate name move up to the new
                // group.
                if (oGroupField.Widget != null)
                {
                    // Detaching before deleting keeps the found field's object alive while it is
                    // removed from the root.
                    this.RemoveFromParent(oGroupField, acroform); // remove found field from parent, so it's not lost when removed from root
                    acroform.DeleteField(oGroupField);

                    // create new group
                    newGroup = acroform.AddListGroupField(this.Widget.Page, groupName, (Int32)(oGroupField.Flags));
                    newGroup.AddChild(oGroupField);
                    newGroup.NameAlternate = oGroupField.NameAlternate;
                    ((AcroFormFieldChoiceListBox)newGroup).Options = ((AcroFormFieldChoiceListBox)oGroupField).Options;
                    ((AcroFormFieldChoiceListBox)newGroup).SelectedIndex = ((AcroFormFieldChoiceListBox)oGroupField).SelectedIndex;
                    ((AcroFormFieldChoiceListBox)newGroup).DefaultValue = ((AcroFormFieldChoiceListBox)oGroupField).DefaultValue;
                    // allow the widget to inherit from the parent

                    newGroup.Rebuild();
                    m_oDoc.AddNewObject(oGroupField.Dictionary);
                    oGroupField.Dictionary["Parent"] = newGroup.GetDict().GetIndRef();
                    // Stripping "Ff", "FT" and "T" and clearing the partial name makes the wrapped
                    // field inherit flags, type and name from the new group.
                    oGroupField.Dictionary.Remove("Ff");
                    oGroupField.Flags = newGroup.Flags;
                    oGroupField.Dictionary.Remove("FT");
                    oGroupField.Dictionary.Remove("T");
                    oGroupField.NamePartial = null;
                    
                    ((AcroFormFieldChoiceListBox)newGroup).SetSelectedIndices(((AcroFormFieldChoiceListBox)oGroupField).SelectedIndices);


                    newGroup.Rebuild();
                    oGroupField.Parent = newGroup;

                    ((AcroFormFieldChoiceListBox)oGroupField).Parse();
                    // From here on the new group is the target for this field.
                    oGroupField = newGroup;
                }
                #endregion Group field found on page

                // add to the new parent
                oGroupField.AddChild(this);

                if (this.Widget != null)
                {
                    // A field with a widget is deleted from the form's field list, since it now
                    // sits under the group.
                    acroform.DeleteField(this);
                }

                // set the inheritable dictionary members on the field
                m_oDoc.AddNewObject(Dictionary);
                Dictionary["Parent"] = oGroupField.GetDict().GetIndRef();

                // Removing "I", the default value, "V" and "Opt" leaves selection, value and
                // options to be inherited from the group.
                Dictionary.Remove("I"); ;
                Dictionary.Remove(KEY_DV);
                Dictionary.Remove("V"); ;
                Dictionary.Remove("Opt");

                Dictionary.Remove("T");
                Dictionary.Remove("Ff");
                this.Flags = oGroupField.Flags;
                // Options are cleared so this field keeps no list of its own and takes the
                // group's.
                Options = null;

                Parent = oGroupField;
                NamePartial = null;
                NameAlternate = oGroupField.NameAlternate;
                // Parse reloads the field from its stripped dictionary; the partial name is
                // cleared again afterwards because Parse may set it.
                Parse(); //Update

                NamePartial = null;
                Rebuild(); // added to clear Ff and Parse()/Rebuild() 
                oGroupField.Rebuild();
                // Every kid of the group is rebuilt so all members share the group's inherited
                // entries.
                foreach (AcroFormField oKid in oGroupField.Kids)
                {
                    oKid.Rebuild();
                }
            }
            finally
            {
                // bSuccess is set even when an exception is thrown, but the exception still
                // propagates, so any call that returns through this point returns true.
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Chooses the first visible row so that the lowest selected option is in view, roughly
        /// centred when it would be off the first screen.
        /// </summary>
        private void CalculateTopIndex()
        {
            try
            {
                // With nothing selected the list starts at the top, and any requested scroll
                // position is discarded by the finally block.
                if (m_oSelectedItemsIndicies.Count == 0)
                {
                    m_nTopIndex = 0;
                    return;
                }
                if (m_nOptimalTopIndex >= 0)
                {
                    m_nTopIndex = m_nOptimalTopIndex;
                    return;
                }

                // The index list is sorted, so entry 0 is the lowest selected row.
                int iFirstSelected = m_oSelectedItemsIndicies[0];
                float fHeight = m_oWidget.FontSize;

                Int32 iMaxRender = 0;
                // Counts whole rows that fit: the rectangle height less 0.15 font sizes, minus
                // 1.15 font sizes per row, while twice the descent margin is still left; for font
                // size 10, height 60 and border 1 the margin is 2, and 58.5 shrinks through 47,
                // 35.5, 24 and 12.5, giving 4 rows.
                float fRemainingSpace = m_oWidget.RotateRectangle(m_oWidget.Rect).Height - (fHeight * .15f);
                float fUnderDescent = Math.Max(2f, m_oWidget.BorderWidth * 2f);
                while ((fRemainingSpace - (fHeight * 1.15f)) >= (fUnderDescent * 2))
                {
                    fRemainingSpace -= fHeight * 1.15f;
                    ++iMaxRender;
                }

                // A selection already on the first screen needs no scrolling.
                if (iFirstSelected < iMaxRender)
                {
                    m_nTopIndex = 0;
                }
                else
                {
                    // Otherwise the selected row is put near the middle; with 4 rows and the first
                    // selection at 9, the top is 7.
                    int iMiddleItem = iMaxRender / 2;
                    m_nTopIndex = iFirstSelected - iMiddleItem;
                    // The top is pulled back so the last screen is full; with 20 options, 4 rows
                    // and the first selection at 19, 17 becomes 16.
                    if (m_nTopIndex + iMaxRender > m_oOptions.Count)
                    {
                        m_nTopIndex = m_oOptions.Count - iMaxRender;
                    }
                }

            }
            finally
            {
                // Runs on every exit, early returns included, so a requested top index is used at
                // most once.
                m_nOptimalTopIndex = -1;
            }
        }

        protected override void Parse()
        {
            base.Parse();

            // The flag fields are rebuilt from the field flags, which the base parse has already
            // loaded.
            m_bMultiSelect = (m_eFlags & FormFieldFlagsEnum.MultiSelect) == FormFieldFlagsEnum.MultiSelect;

            m_bSort = (m_eFlags & FormFieldFlagsEnum.Sort) == FormFieldFlagsEnum.Sort;

            // The top index defaults to 0 when the dictionary has no numeric "TI" entry.
            m_nTopIndex = 0;

            PDFNumber oTopIndex = m_oDoc.ResolveIndirect(Dictionary["TI"]) as PDFNumber;
            if (oTopIndex != null)
            {
                m_nTopIndex = oTopIndex.ValueInt;
            }

            // A new list is created here, so references taken earlier from SelectedIndices no
            // longer track the field.
            m_oSelectedItemsIndicies = new List<Int32>();

            PDFArray oVals = m_oDoc.ResolveIndirect(AcroFormField.GetKey(m_oDoc, Dictionary, "I")) as PDFArray;

            // When an "I" array exists it wins: the selected items are rebuilt from it, entries
            // that are not numbers are skipped, and out-of-range indices are kept as indices but
            // give no item.
            if (oVals != null)
            {
                m_oSelectedItems.Clear();
                foreach (PDFObject oPDFObject in oVals)
                {
                    PDFNumber oSelectedIndex = oPDFObject as PDFNumber;
                    if (oSelectedIndex != null)
                    {
                        Int32 iSelIdx = oSelectedIndex.ValueInt;
                        m_oSelectedItemsIndicies.Add(iSelIdx);
                        if (iSelIdx >= 0 && iSelIdx < m_oOptions.Count) // there could be new selected indicies that are out of bounds based on 
                        {
                            m_oSelectedItems.Add(m_oOptions[iSelIdx]);
                        }
                    }
                }
            }
            else
            {
                // Without "I", the indices come from the selected items already held; an item
                // missing from the options gives -1.
                foreach (ChoiceOptionItem oSelectedItem in m_oSelectedItems)
                {
                    m_oSelectedItemsIndicies.Add(m_oOptions.IndexOf(oSelectedItem));
                }
            }
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to write the object back to the PDF file.
        // This function is used by functions besides CreateObj, do not
        // override it unless you know what you are doing.
        /////////////////////////////////////////////////////////////////////////

        public override void Rebuild()
        {
            // 0 is the default, so "TI" is written only for a scrolled list and removed otherwise.
            if (m_nTopIndex > 0)
            {
                Dictionary["TI"] = new PDFNumber(m_nTopIndex);
            }
            else
            {
                Dictionary.Remove("TI");
            }
            Int32 cnt = 0;
            if (m_oSelectedItemsIndicies != null)
            {
                cnt = m_oSelectedItemsIndicies.Count;
            }

            // An empty selection removes "I" rather than writing an empty array.
            if (cnt == 0)
            {
                Dictionary.Remove("I");
            }
            else
            {
                PDFArray oSelectedIndicies = new PDFArray();
                foreach (int selIndex in m_oSelectedItemsIndicies)
                {
                    oSelectedIndicies.Add(selIndex);
                }
                AcroFormField.SetKey(m_oDoc, Dictionary, "I", oSelectedIndicies);
            }

            // The subclass entries are in place before the base class writes the rest of the
            // dictionary.
            base.Rebuild();
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to draw the form field.  
        // If overridden ensure you call the base first to ensure the border is drawn correctly.
        /////////////////////////////////////////////////////////////////////////

        internal override Boolean Draw(APDFGraphics g, RectangleF pRectangle, Int32 pRotation, Single pScale, Single pBaseScale, Boolean pPaintActiveBorder, Boolean pDim)
        {
            // When the base drawing fails, nothing more is painted and false is passed on.
            if (!base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pPaintActiveBorder, pDim))
            {
                return false;
            }
            // The list is painted here only when the form needs appearances or the field is
            // highlighted; otherwise the base drawing is all that is shown.
            if (m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g))
            {
                Int32 iWordCount = m_oOptions == null ? 0 : m_oOptions.Count;

                Matrix oOldMatrix = g.Transform;
                RectangleF r = m_oWidget.Rect;


                g.ClipPath = g.CreateClipPath(r);
                PointF oPointCenter = GraphicUtil.FindCenter(m_oWidget.Rect);
                Single w = r.Width;
                Single h = r.Height;
                // At page rotations of 90 or 270 the width and height are swapped so rows run
                // along the rotated field.
                Int32 iPageRot = m_oWidget.Page.Rotate % 360;
                if (iPageRot == 90 || iPageRot == 270)
                {
                    Single temp = w;
                    w = h;
                    h = temp;
                }
                RectangleF oRotated = new RectangleF(oPointCenter.X - w / 2, oPointCenter.Y - h / 2, w, h);
                Matrix oRotation = new Matrix();
                // Rotating about the centre and then mirroring in y around the centre line makes y
                // grow downward from the top of the field, so row offsets are added to Y.
                oRotation.RotateAt(m_oWidget.Page.Rotate, oPointCenter);
                oRotation.Multiply(new Matrix(1, 0, 0, -1, 0, 2 * oPointCenter.Y));
                g.MultiplyTransform(oRotation);
                oRotation.Dispose();

                Single fUnderDescent = Math.Max(m_oWidget.BorderWidth * 2, 2);
                AFontItem oAFIEditPTAS = m_oWidget.FontItem;
                if (oAFIEditPTAS == null)
                {
                    // With no font on the widget, the font is looked up from the default
                    // appearance string.
                    oAFIEditPTAS = m_oDoc.Documents.FontCache.GetFont(m_oWidget.DA);
                }

                Single fAcrobatFix = m_oWidget.FontSize;
                IPDFBrush oSelectionBrush = g.CreateBrush(Color.FromArgb(180, 180, 180));
                foreach (ChoiceOptionItem item in m_oSelectedItems)
                {
                    Int32 iTrueIndex = m_oOptions.IndexOf(item);
                    // Selected rows above the top index are skipped, while rows below the visible
                    // area are left to the clip.
                    Int32 iRenderIndex = iTrueIndex - m_nTopIndex;
                    if (iRenderIndex >= 0)
                    {
                        Single ftmpAdjustment = 0.15f;
                        // Row n's bar ends (n + 1) times 1.15 font sizes plus 0.15 font sizes down
                        // and is 1.225 font sizes tall; for font size 10 and row 0 that is an
                        // offset of 13 and a height of 12.25, so the bar starts 0.75 plus the
                        // descent margin below Y.
                        Single fOffset = (1 + iRenderIndex) * fAcrobatFix * 1.15f + ftmpAdjustment * fAcrobatFix;
                        Single fSelectionHeight = fAcrobatFix * ((ftmpAdjustment * 1.5f) + 1);
                        RectangleF selection = new RectangleF(oRotated.X + m_oWidget.BorderWidth, oRotated.Y + fOffset + fUnderDescent - fSelectionHeight, oRotated.Width - m_oWidget.BorderWidth * 2, fSelectionHeight);
                        g.FillRectangle(oSelectionBrush, selection);
                    }
                }
                oSelectionBrush.Dispose();
                // The origin moves to the first baseline, one font size plus the margin down, and
                // scaling by the font size lets each line advance by 1.15 units, which is 1.15
                // font sizes on the page.
                g.TranslateTransform(oRotated.X + fUnderDescent, oRotated.Y + fAcrobatFix + fUnderDescent);
                g.ScaleTransform(fAcrobatFix, fAcrobatFix);

                IPDFBrush oTextBrush = g.CreateBrush(m_oWidget.TextColor);

                // Every option from the top index to the end is drawn; the clip hides those past
                // the bottom.
                for (Int32 i = m_nTopIndex; i < iWordCount; i++)
                {
                    ChoiceOptionItem item = m_oOptions[i];
                    FontRenderer.DrawString(g, oAFIEditPTAS.Font, oTextBrush, item.Option, (Int32)fAcrobatFix);
                    g.TranslateTransform(0, 1.15f);
                }

                oTextBrush.Dispose();
                g.ResetClip();
                // The saved transform and the clip are restored so later drawing is unaffected.
                g.Transform = oOldMatrix;
            }
            return true;
        }

        /////////////////////////////////////////////////////////////////////////
        // This function is used to build the forms appereance stream. 
        //
        // The helper class FormObject and AppearanceStreamEnu should be used to 
        // ensure the appereance stream is built to spec.
        // 
        // This function should be overridden
        /////////////////////////////////////////////////////////////////////////

        internal override RectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, Boolean pOff, FormObject pFormObject, PDFContentBuilder pPCB)
        {
            // The base supplies the rectangle, and an empty one is replaced by the widget's size
            // rotated by its orientation plus the supplemental rotation.
            RectangleF oRect = base.BuildApperanceStream(pAppearance, pOff, pFormObject, pPCB);
            Int32 iWordCount = m_oOptions == null ? 0 : m_oOptions.Count;
            if (iWordCount > 0)
            {
                if (oRect.IsEmpty)
                {
                    oRect = m_oWidget.RotateRectangle(new RectangleF(0, 0, m_oWidget.RectangleF.Width, m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
                }
                pPCB.BeginMarkedContent(FIELD_TX);
                pFormObject.SetMKType("Text");

                Single fHeight = m_oWidget.FontSize;
                RectangleF rInner = oRect;
                // Drawing is clipped to the rectangle inset by the border width, so neither the
                // bars nor the text cover the border.
                rInner.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
                pPCB.Rectangle(rInner);
                pPCB.Clip();
                pPCB.Noop();
                Single fUnderDescent = Math.Max(2, m_oWidget.BorderWidth * 2);

                foreach (ChoiceOptionItem item in m_oSelectedItems)
                {
                    Int32 iTrueIndex = m_oOptions.IndexOf(item);
                    Int32 iRenderIndex = iTrueIndex - m_nTopIndex;
                    if (iRenderIndex >= 0)
                    {
                        Single ftmpAdjustment = 0.15f;
                        // Uses the same row geometry as Draw but in y-up page space, so the bar is
                        // measured down from the top edge; for font size 10, height 60 at Y 0 and
                        // margin 2, row 0's bar spans from 45 to 57.25.
                        Single fOffset = (1 + iRenderIndex) * fHeight * 1.15f + ftmpAdjustment * fHeight;
                        Single fSelectionHeight = fHeight * ((ftmpAdjustment * 1.5f) + 1);
                        RectangleF r = new RectangleF(oRect.X + m_oWidget.BorderWidth, oRect.Y + oRect.Height - fOffset - fUnderDescent, oRect.Width - m_oWidget.BorderWidth * 2, fSelectionHeight);
                        pPCB.SetFillGray(.7f);
                        pPCB.Rectangle(r);
                        pPCB.Fill();
                    }
                }

                PDFFontItem oEditPTAS = null;

                {

                    // Collects every character in the options that will be written, so the chosen
                    // font can encode all of them, with Standard 14 Helvetica passed to the
                    // lookup.
                    HashSet<char> oCharSet = new HashSet<char>();

                    // first loop: Get all the characters
                    for (Int32 i = m_nTopIndex; i < iWordCount; i++)
                    {
                        ChoiceOptionItem item = m_oOptions[i];
                        String itemTOption = item.Option;

                        foreach (char tChar in itemTOption)
                        {
                            if (!oCharSet.Contains(tChar))
                            {
                                oCharSet.Add(tChar);
                            }
                        }
                    }

                    oEditPTAS = m_oWidget.FindFormFieldFont(pFormObject, Standard14.Standard14Enu.Helvetica, oCharSet);
                }

                {
                    string sDAFont = m_oWidget.FontName;

                    // begin writing to content stream
                    pPCB.BeginText();
                    pPCB.SetFillRGB(m_oWidget.TextColor);

                    // The font resource name comes from the widget's default appearance, and the
                    // 1.15 leading makes each TextNextLine step down one row.
                    pPCB.SetTextFont(sDAFont, fHeight);
                    pPCB.SetTextLeading(fHeight * 1.15f);
                    // The first baseline sits one font size plus the margin below the top edge,
                    // matching the layout used for the bars.
                    pPCB.TextStartLine(fUnderDescent, oRect.Y + oRect.Height - (fHeight) - fUnderDescent);

                    for (Int32 i = m_nTopIndex; i < iWordCount; i++)
                    {
                        ChoiceOptionItem item = m_oOptions[i];
                        String sCurrent = item.Option;

                        // Each option is encoded with the font found for its characters before
                        // being shown.
                        pPCB.TextShow(oEditPTAS.EncodeStringForContentStream(sCurrent));
                        pPCB.TextNextLine();
                    }

                    pPCB.EndText();
                    pPCB.EndMarkedContent();
                }

            }
            else
            {
                // With no options no text is written, but the form font is still resolved, with no
                // character set.
                m_oWidget.FindFormFieldFont(pFormObject, Standard14.Standard14Enu.Helvetica, null);
            }
            return oRect;
        }

        #endregion

        #region Variables

        /// <summary>
        /// First visible row, read from "TI" and written back only when above zero.
        /// </summary>
        private Int32 m_nTopIndex;
        /// <summary>
        /// Requested top index for the next recalculation; -1 means none.
        /// </summary>
        private Int32 m_nOptimalTopIndex;
        /// <summary>
        /// Selected option indices, sorted by SetSelectedIndices and SetValueRaw but kept in file
        /// order by Parse, and possibly holding indices outside the options.
        /// </summary>
        private List<Int32> m_oSelectedItemsIndicies;
        /// <summary>
        /// Mirrors the Sort bit of the field flags.
        /// </summary>
        private Boolean m_bSort;
        /// <summary>
        /// Mirrors the MultiSelect bit of the field flags.
        /// </summary>
        private Boolean m_bMultiSelect;


        #endregion


    }
}

/*
 * Holds the state of a choice form field and keeps it in step with the field's PDF dictionary. The
 * state is an option list read from Opt, the items selected from it, optional free text for values
 * that match no option, and the default values from DV. Parse fills this state from the
 * dictionary, and Rebuild writes Opt, V and DV back before handing over to the base Rebuild.
 * SetValue is the main entry point: it sends before- and after-update notifications around
 * SetValueRaw, brackets the change with Edit and Rebuild, runs form calculation and repeats the
 * value on unnamed choice kids. The FDF methods and ResetData reuse SetValueRaw, and FindOption
 * matches incoming text to options by export value or display text.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Properties;

namespace DradeZa.Forms
{
    public abstract class AcroFormFieldChoice : AcroFormField
    {
        private const string KEY_OPT = "Opt";
        /// <summary>
        /// Key for the entry that GetData and SetData handle alongside Opt on top of the base key
        /// set.
        /// </summary>
        internal const string KEY_I = "I";

        /// <summary>
        /// Entries keep the order of the Opt array, and FindOption searches in that order, so the
        /// first matching entry wins.
        /// </summary>
        protected List<ChoiceOptionItem> m_oOptions; //m_oOptions is the of the Opt (aka "Options") array in the PDF object

        /// <summary>
        /// Holds references to entries of m_oOptions, and SelectedIndex and DeleteOption find them
        /// by IndexOf and Contains. The class defines no Equals of its own, so this is reference
        /// identity; an equal-looking new item would not count as selected.
        /// </summary>
        protected List<ChoiceOptionItem> m_oSelectedItems; //The item selected from the Options array (by its Value)
        /// <summary>
        /// Mirrors the CommitOnSelChange bit of m_eFlags. Parse reads it from the flags, and the
        /// property setter writes it back.
        /// </summary>
        protected bool m_bCommitOnSelChange;
        /// <summary>
        /// SetValueRaw and Parse set it only when the Edit flag is present, or while a calculated
        /// value is being set. Rebuild writes it to V in preference to any selected items.
        /// </summary>
        protected string m_sCustomText; //Filled with value of V field if V is not one of Options found in pdf/fdf

        /// <summary>
        /// Set to an empty list by Parse and filled from a string or an array of strings. Rebuild
        /// writes one entry as a string and several as an array.
        /// </summary>
        private List<string> m_oDefaultValues; //DV

        /// <summary>
        /// Sets the field type to choice and starts with no kids. m_oOptions and m_oSelectedItems
        /// are only created in Parse, so members that read them depend on Parse having run.
        /// </summary>
        internal AcroFormFieldChoice(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_sFT = FIELD_CH;
            m_sCustomText = null;
            m_oKids = new List<AcroFormField>();
        }

        /// <summary>
        /// The setter swaps the list without touching the selection or the dictionary. Selected
        /// items that are not in the new list make SelectedIndex return -1, and Opt changes only on
        /// the next Rebuild.
        /// </summary>
        public List<ChoiceOptionItem> Options
        {
            get
            {
                return m_oOptions;
            }
            set
            {
                m_oOptions = value;
            }
        }

        /// <summary>
        /// Assigning here bypasses SetValue, so there are no notifications, no calculation and no
        /// cascade to kids. V changes only when Rebuild next runs.
        /// </summary>
        public List<ChoiceOptionItem> SelectedItems
        {
            get
            {
                return m_oSelectedItems;
            }
            set
            {
                m_oSelectedItems = value;
            }
        }

        /// <summary>
        /// Read-only. It changes through SetCustomText, the SelectedIndex setter, or any path
        /// through SetValueRaw, which clears it first.
        /// </summary>
        public string CustomText
        {
            get
            {
                return m_sCustomText;
            }
        }

        /// <summary>
        /// The setter keeps the flag bit in step. Setting false applies AND with the inverted bit,
        /// so all other flags stay as they were.
        /// </summary>
        public bool CommitOnSelChange
        {
            get
            {
                return m_bCommitOnSelChange;
            }
            set
            {
                m_bCommitOnSelChange = value;

                if (m_bCommitOnSelChange)
                {
                    m_eFlags = m_eFlags | FormFieldFlagsEnum.CommitOnSelChange;
                }
                else
                {
                    m_eFlags = m_eFlags & ~FormFieldFlagsEnum.CommitOnSelChange;
                }
            }
        }
        
        /// <summary>
        /// Null or empty input returns false and leaves the current list in place. Otherwise the
        /// list is replaced and index 0 is selected through the SelectedIndex setter, which runs
        /// the full SetValue path with the first option's display text.
        /// </summary>
        internal bool SetOptions(List<ChoiceOptionItem> pOptions)
        {
            if (pOptions == null || pOptions.Count == 0)
                return false;

            m_oOptions = pOptions;
            SelectedIndex = 0;

            return true;
        }

        /// <summary>
        /// Rejects a duplicate in two cases: the same display text when no export is given, or the
        /// same display text and export together. With an existing ("a", no export), adding "a"
        /// with export "x" is allowed. Opt in the dictionary is rewritten only on the next Rebuild.
        /// </summary>
        public bool AddOption(string pOption, string pExport, int pIndex)
        {
            foreach (ChoiceOptionItem item in m_oOptions)
            {
                if (item.Option == pOption && pExport == null)
                    return false;

                if (item.Option == pOption && item.Export == pExport)
                    return false;
            }

            ChoiceOptionItem oItem = new ChoiceOptionItem(pExport, pOption);

            // The negative check comes after the item is built, so a rejected call leaves the list
            // unchanged.
            if (pIndex < 0)
                return false;

            // An index past the end appends. With three options, an index of 7 places the item at
            // position 3.
            if (pIndex >= m_oOptions.Count)
                m_oOptions.Add(oItem);
            else
                m_oOptions.Insert(pIndex, oItem);

            return true;
        }

        /// <summary>
        /// Returns false for an index outside the list and changes nothing.
        /// </summary>
        public bool DeleteOption(int pIndex)
        {
            if (pIndex < 0)
                return false;

            if (pIndex >= m_oOptions.Count)
                return false;

            // The removed entry is kept so the selection can be checked by reference after it
            // leaves the list.
            ChoiceOptionItem item = m_oOptions[pIndex];

            m_oOptions.RemoveAt(pIndex);

            // Removing a selected option clears the selection, and that path rebuilds through
            // SetValue. Otherwise the widget, or the field itself when it has none, is only rebuilt
            // so that Opt is rewritten without the removed entry.
            if (m_oSelectedItems.Contains(item))
                SelectedIndex = -1;
            else if (m_oWidget != null)
            {
                m_oWidget.Edit();
                m_oWidget.Rebuild();
            }
            else
            {
                this.Edit();
                this.Rebuild();
            }

            return true;
        }

        internal override void GetData(PDFDictionary pDict)
        {
            base.GetData(pDict);

            GetDataItem(pDict, KEY_OPT);
            GetDataItem(pDict, KEY_I);
        }

        internal override void SetData(PDFDictionary pDict)
        {
            base.SetData(pDict);

            SetDataItem(pDict, KEY_OPT);
            SetDataItem(pDict, KEY_I);
        }

        /// <summary>
        /// Clearing through SelectedIndex = -1 sends a single null value through SetValue, so the
        /// selection empties and Opt is dropped on rebuild because the list is empty.
        /// </summary>
        public void ClearOptions()
        {
            m_oOptions.Clear();

            SelectedIndex = -1;
        }

        /// <summary>
        /// The text is not kept as custom text if it matches an option. SetValueRaw clears
        /// m_sCustomText and then selects the matching option instead. Otherwise the text is kept
        /// only when the Edit flag is set or a calculated value is being set. Null passes an empty
        /// list, which clears both the selection and the text.
        /// </summary>
        public bool SetCustomText(CommitKeyEnu pCommitKey, string pText)
        {
            m_sCustomText = pText;
            List<string> oValues = new List<string>();
            if (pText != null)
                oValues.Add(pText);
            return SetValue(pCommitKey, oValues, true, false);
        }

        /// <summary>
        /// Reports only the first selected item. It returns -1 when nothing is selected or that
        /// item is no longer in m_oOptions.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (m_oSelectedItems.Count > 0)
                    return m_oOptions.IndexOf(m_oSelectedItems[0]);
                else
                    return -1;
            }
            // Any out-of-range value, including -1, sends a list holding one null. That normally
            // matches no option, so the selection and the custom text both end empty. The commit
            // key is always CommittedMouse.
            set
            {
                m_oSelectedItems.Clear();
                m_sCustomText = null;
                string sNewValue = null;
                if (value >= 0 && value < m_oOptions.Count)
                {
                    // The display text is passed on, and FindOption then tests exports before
                    // display texts in list order. The selected entry is the first whose export or
                    // display text equals this text.
                    sNewValue = m_oOptions[value].Option;
                }

                List<string> oValues = new List<string>();
                oValues.Add(sNewValue);
                SetValue(CommitKeyEnu.CommittedMouse, oValues, true, false);
            }
        }

        /// <summary>
        /// The setter keeps at most one default, and null clears them all. The getter returns only
        /// the first default, so a DV array read by Parse shows here as its first entry.
        /// </summary>
        public override string DefaultValue
        {
            set
            {
                if (m_oDefaultValues == null)
                    m_oDefaultValues = new List<string>();

                m_oDefaultValues.Clear();
                if (value != null)
                    m_oDefaultValues.Add(value);
            }
            get
            {
                if (m_oDefaultValues == null)
                    return null;

                if (m_oDefaultValues.Count > 0)
                    return m_oDefaultValues[0];

                return null;
            }
        }

        /// <summary>
        /// CreateTrigger runs before the null check, so a null value still creates the trigger and
        /// then returns false. Otherwise the result comes from the trigger's validate processing.
        /// </summary>
        public bool ValidateValue(CommitKeyEnu pCommitKey, string pValue)
        {
            CreateTrigger();

            if (pValue == null)
                return false;

            return m_oTrigger.ProcessValidate(pCommitKey, pValue);
        }

        /// <summary>
        /// Overload for values that are not the result of a calculation, so ProcessCalculate still
        /// runs.
        /// </summary>
        internal virtual bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
        {
            return SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded, false);
        }

        /// <summary>
        /// A non-cascaded call on an unnamed field with a parent goes to the parent when the parent
        /// is a choice field. The parent then cascades the value back down to this field. It
        /// returns false if the parent is some other field type. An unnamed field with no parent is
        /// handled here.
        /// </summary>
        internal virtual bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded, bool pCalculated)
        {
            if (!pCascaded)
            {
                if (string.IsNullOrEmpty(m_sNamePartial))
                {
                    if (m_oParent != null)
                    {
                        AcroFormFieldChoice oChoice = m_oParent as AcroFormFieldChoice;

                        if (oChoice != null)
                        {
                            return oChoice.SetValue(pCommitKey, pValue, true, pCascaded, pCalculated);
                        }

                        return false;
                    }
                }
            }

            try
            {
                // Builds the transaction text for the before-update notification. A single value
                // is used as is, and other counts are bracketed: ["a","b"] gives "[a, b]", and an
                // empty list gives "[]".
                if (!pCascaded)
                {
                    StringBuilder oValue = new StringBuilder();

                    if (pValue.Count == 1)
                    {
                        oValue.Append(pValue[0]);
                    }
                    else
                    {
                        oValue.Append('[');

                        for (int i = 0; i < pValue.Count; ++i)
                        {
                            oValue.Append(pValue[i]);

                            if (i < pValue.Count - 1)
                                oValue.Append(", ");
                        }

                        oValue.Append(']');
                    }

                    m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, String.Format(Resources.StrFieldTransaction, NameFull, oValue.ToString()), false);
                }

                // Edit is called on the widget, or on the field when it has none, before the state
                // changes, and Rebuild after. This writes the new Opt, V and DV.
                if (m_oWidget != null)
                {
                    m_oWidget.Edit();
                }
                else
                {
                    this.Edit();
                }

                SetValueRaw(pValue, pProcessIndicies, false);

                if (m_oWidget != null)
                {
                    m_oWidget.Rebuild();
                }
                else
                {
                    this.Rebuild();
                }

                // Calculated values skip ProcessCalculate, so a calculation that sets a field does
                // not set off another round of calculation.
                if (!pCalculated)
                    m_oAcroForm.ProcessCalculate(this);

                //Set values on the fields in the kids array
                foreach (AcroFormField oKid in m_oKids)
                {
                    // Kids get pCascaded set to true, so they skip the parent redirect and the
                    // notifications and only update their own state and dictionary.
                    AcroFormFieldChoice oChoiceKid = oKid as AcroFormFieldChoice;
                    if (oChoiceKid != null)
                    {
                        if (string.IsNullOrEmpty(oKid.NamePartial))
                        {
                            oChoiceKid.SetValue(pCommitKey, pValue, true, true, pCalculated);
                        }
                    }
                }
            }
            finally
            {
                // Runs even if an exception is thrown, so each outer call that raised the
                // before-update notification also raises the update. Cascaded calls raise neither.
                if (!pCascaded)
                {
                    m_oDoc.Documents.DoFormFieldUpdate(m_oDoc);
                }
            }

            // Returns true whenever the body completes; only the redirect path can return false.
            return true;
        }

        /// <summary>
        /// Replaces the selection with the options matched by each value. Values that match no
        /// option set the custom text only when the Edit flag is set or a calculated value is being
        /// set. With several unmatched values, the last one wins. Returns true here; SetFDFData
        /// stops early if an override returns false.
        /// </summary>
        protected virtual bool SetValueRaw(List<string> pValue, bool pProcessIndicies, bool pValidate)
        {
            ///Process selected items
            m_oSelectedItems.Clear();

            m_sCustomText = null;

            if (pValue != null)
            {
                foreach (string sVal in pValue)
                {
                    ChoiceOptionItem item = FindOption(sVal);
                    if (item != null)
                    {
                        m_oSelectedItems.Add(item);
                    }
                    else
                    {
                        if ((m_eFlags & FormFieldFlagsEnum.Edit) == FormFieldFlagsEnum.Edit || m_bSettingCalculatedValue)
                            m_sCustomText = sVal;
                        continue;
                    }
                }
            }
            return true;
        }

        protected override void Parse()
        {
            base.Parse();

            // Takes the commit flag from the parsed flags so that the CommitOnSelChange property
            // starts out matching the dictionary.
            m_bCommitOnSelChange = (m_eFlags & FormFieldFlagsEnum.CommitOnSelChange) == FormFieldFlagsEnum.CommitOnSelChange;

            m_oOptions = new List<ChoiceOptionItem>();
            // Opt is looked up with inheritance and resolved through the cross-reference table.
            // Anything that is not an array leaves the option list empty.
            PDFArray oOptions = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, KEY_OPT)) as PDFArray;

            if (oOptions != null)
            {
                for (int i = 0; i < oOptions.Length; ++i)
                {
                    string sExport = null;
                    string sOption = null;
                    PDFObject oItem = oOptions[i];

                    // A plain string entry gives display text with no export value.
                    if (oItem is PDFString)
                    {
                        sOption = new PDFTextString(oItem as PDFString).Value;
                    }
                    else if (oItem is PDFArray)
                    {
                        PDFArray oArr = oItem as PDFArray;
                        // In this case the first field contains the export names,
                        // so the second field should contain the name of the choice
                        sExport = new PDFTextString(oArr[0] as PDFString).Value;
                        // An array entry is read as [export, display]. Entries of any other type
                        // leave sOption null and are dropped by the check below.
                        sOption = new PDFTextString(oArr[1] as PDFString).Value;
                    }

                    if (sOption != null)
                    {
                        ChoiceOptionItem item = new ChoiceOptionItem(sExport, sOption);
                        m_oOptions.Add(item);
                    }
                }
            }

            m_oSelectedItems = new List<ChoiceOptionItem>();
            m_sCustomText = null;

            // V is read with inheritance like Opt. Any type other than a string or an array leaves
            // the selection empty.
            PDFObject oValue = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "V"));

            if (oValue is PDFString)
            {
                string sText = new PDFTextString(oValue as PDFString).Value;
                ChoiceOptionItem item = FindOption(sText);
                if (item != null)
                    m_oSelectedItems.Add(item);
                else
                {
                    // An unmatched single value is kept as custom text only for fields with the
                    // Edit flag. Otherwise the value is dropped.
                    if ((m_eFlags & FormFieldFlagsEnum.Edit) == FormFieldFlagsEnum.Edit)
                        m_sCustomText = sText;
                }
            }
            else if(oValue is PDFArray)
            {
                PDFArray oArray = oValue as PDFArray;
                // In an array value, only string entries that match an option are selected.
                // Unmatched entries never become custom text.
                foreach(PDFObject oEntry in oArray)
                {
                    PDFString oText = oEntry as PDFString;
                    if (oText != null)
                    {
                        string sText = new PDFTextString(oText).Value;
                        ChoiceOptionItem item = FindOption(sText);
                        if (item != null)
                            m_oSelectedItems.Add(item);
                    }
                }
            }

            //DV
            m_oDefaultValues = new List<string>();
            // DV is read with inheritance into a fresh list, so defaults from an earlier parse are
            // discarded.
            PDFObject oDefaultValue = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, KEY_DV));

            if (oDefaultValue is PDFString)
            {
                PDFTextString oTextString = new PDFTextString(oDefaultValue as PDFString);
                m_oDefaultValues.Add(oTextString.Value);
            }
            else if(oDefaultValue is PDFArray)
            {
                foreach (PDFObject oEntry in oDefaultValue as PDFArray)
                {
                    PDFTextString oTextString = new PDFTextString(oEntry as PDFString);
                    m_oDefaultValues.Add(oTextString.Value);
                }
            }
        }

        /// <summary>
        /// Writes the in-memory state to the dictionary, then runs the base Rebuild last. An option
        /// with an export is written as the pair [export, display], and V uses the export. Without
        /// an export, both use the display text.
        /// </summary>
        public override void Rebuild()
        {
            int iOptions = 0;
            if (m_oOptions != null)
            {
                iOptions = m_oOptions.Count;
            }

            if (iOptions > 0)
            {
                PDFArray oOptions = new PDFArray();
                foreach (ChoiceOptionItem item in m_oOptions)
                {
                    if (item.Export == null)
                    {
                        oOptions.Add(new PDFTextString(item.Option).Encode());
                    }
                    else
                    {
                        PDFArray oChildOptions = new PDFArray();

                        oChildOptions.Add(new PDFTextString(item.Export).Encode());
                        oChildOptions.Add(new PDFTextString(item.Option).Encode());

                        oOptions.Add(oChildOptions);
                    }
                }

                SetItemInheritance(m_oDoc, m_oDict, KEY_OPT, oOptions);
            }
            else
            {
                // With no options, Opt is removed from this field's own dictionary only.
                m_oDict.Remove(KEY_OPT);
            }

            // Custom text takes precedence here. When both custom text and a selection exist, V
            // holds only the custom text.
            if (m_sCustomText != null)
            {
                PDFTextString oValue = new PDFTextString(m_sCustomText);
                SetItemInheritance(m_oDoc, m_oDict, "V", oValue.Encode());
            }
            else
            {
                // One selected item is written as a string and several as an array, each using
                // Value. V is removed when nothing is selected.
                int iSelectedItems = m_oSelectedItems == null ? 0 : m_oSelectedItems.Count;
                if (iSelectedItems > 0)
                {
                    if (iSelectedItems == 1)
                    {
                        PDFTextString oValue = new PDFTextString(m_oSelectedItems[0].Value);
                        SetItemInheritance(m_oDoc, m_oDict, "V", oValue.Encode());
                    }
                    else
                    {
                        PDFArray oArray = new PDFArray();

                        foreach(ChoiceOptionItem oItem in m_oSelectedItems)
                        {
                            PDFTextString oTextItem = new PDFTextString(oItem.Value);
                            oArray.Add(oTextItem.Encode());
                        }

                        SetItemInheritance(m_oDoc, m_oDict, "V", oArray);
                    }
                }
                else
                {
                    m_oDict.Remove("V");
                }
            }

            //Rebuild DV
            if (m_oDefaultValues != null && m_oDefaultValues.Count > 0)
            {
                PDFObject oDefaultValueItem = null;

                if (m_oDefaultValues.Count == 1)
                {
                    oDefaultValueItem = new PDFTextString(m_oDefaultValues[0]).Encode();
                }
                else
                {
                    PDFArray oArray = new PDFArray();

                    foreach (string sVal in m_oDefaultValues)
                    {
                        oArray.Add(new PDFTextString(sVal).Encode());
                    }

                    oDefaultValueItem = oArray;
                }

                SetItemInheritance(m_oDoc, m_oDict, KEY_DV, oDefaultValueItem);
            }
            else
            {
                m_oDict.Remove(KEY_DV);
            }

            base.Rebuild();
        }

        //FDF
        internal override void SetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pEdit, bool pRebuildWidget)
        {
            // Edit comes first so the widget or field is prepared before its value changes from
            // the FDF data.
            if (m_oWidget != null)
            {
                m_oWidget.Edit();
            }
            else
            {
                this.Edit();
            }

            List<string> oValues = new List<string>();

            // Without a V entry, the selection is left as it was, but oValues stays empty. Unnamed
            // kids are then given an empty list, which clears their selection.
            if (pField.ContainsKey("V"))
            {
                PDFObject oValue = pField["V"];

                if (oValue is PDFString)
                {
                    PDFTextString oTextString = new PDFTextString(oValue as PDFString);
                    oValues.Add(oTextString.Value);
                }
                else if(oValue is PDFArray)
                {
                    PDFArray oArray = oValue as PDFArray;

                    foreach (PDFObject oItem in oArray)
                    {
                        PDFTextString oTextString = new PDFTextString(oItem as PDFString);
                        oValues.Add(oTextString.Value);
                    }
                }

                // Imports without SetValue, so there are no notifications, no calculation and no
                // parent redirect. The base call below receives false for pEdit, since Edit was
                // already called.
                if (!SetValueRaw(oValues, true, true))
                    return;
            }

            // The rebuild flag passed to the base is true only when a widget exists.
            base.SetFDFData(pFDFDocument, pField, false, m_oWidget != null);

            if (m_oKids != null)
            {
                if (m_oKids.Count > 0)
                {
                    foreach (AcroFormField oKid in m_oKids)
                    {
                        AcroFormFieldChoice oKidChoice = oKid as AcroFormFieldChoice;
                        if (oKidChoice != null)
                        {
                            if (string.IsNullOrEmpty(oKid.NamePartial))
                            {
                                // Kids receive the same list that was applied here, with
                                // CommittedMouse and the cascaded flag set.
                                oKidChoice.SetValue(CommitKeyEnu.CommittedMouse, oValues, true, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false, adding nothing, when the field is not exported. It also returns false for
        /// an unnamed kid, whose value the parent exports, and when the field has neither a
        /// selection nor custom text.
        /// </summary>
        internal override bool GetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
        {
            if ((m_eFlags & FormFieldFlagsEnum.NoExport) > 0)
                return false;

            if (m_oParent != null)
            {
                if (string.IsNullOrEmpty(m_sNamePartial))
                    return false;
            }

            int iSelectedItems = m_oSelectedItems.Count;

            if (iSelectedItems == 0 && m_sCustomText == null)
                return false;

            // The selection takes precedence here, unlike Rebuild. If both exist, the FDF V gets
            // the selected values while the PDF V holds the custom text.
            if (iSelectedItems > 0)
            {
                if (iSelectedItems == 1)
                {
                    pField["V"] = new PDFTextString(m_oSelectedItems[0].Value).Encode();
                }
                else
                {
                    PDFArray oArray = new PDFArray();

                    foreach (ChoiceOptionItem oItem in m_oSelectedItems)
                    {
                        oArray.Add(new PDFTextString(oItem.Value).Encode());
                    }

                    pField["V"] = oArray;
                }
            }
            else
            {
                pField["V"] = new PDFTextString(m_sCustomText).Encode();
            }

            return base.GetFDFData(pFDFDocument, pField, pAddKids);
        }

        /// <summary>
        /// Returns a single string only: the first selected item's Value, otherwise the custom
        /// text, otherwise null. It follows the same export and naming rules as GetFDFData.
        /// </summary>
        internal override string GetFDFValue()
        {
            if ((m_eFlags & FormFieldFlagsEnum.NoExport) > 0)
                return null;

            if (m_oParent != null)
            {
                if (string.IsNullOrEmpty(m_sNamePartial))
                    return null;
            }

            if (m_oSelectedItems.Count > 0)
                return m_oSelectedItems[0].Value;
            else if (m_sCustomText != null)
                return m_sCustomText;

            return null;
        }

        /// <summary>
        /// Applies the defaults without notifications or calculation, between Edit and Rebuild on
        /// the widget or on the field.
        /// </summary>
        internal override void ResetData()
        {
            if (m_oWidget != null)
                m_oWidget.Edit();
            else
                Edit();

            // With no defaults the current selection is cleared. Unnamed kids receive
            // m_oDefaultValues as it stands.
            if (m_oDefaultValues != null && m_oDefaultValues.Count > 0)
            {
                SetValueRaw(m_oDefaultValues, true, true);
            }
            else
            {
                SetValueRaw(new List<string>(), true, true);
            }

            if (m_oKids != null)
            {
                if (m_oKids.Count > 0)
                {
                    foreach (AcroFormField oKid in m_oKids)
                    {
                        AcroFormFieldChoice oKidChoice = oKid as AcroFormFieldChoice;
                        if (oKidChoice != null)
                        {
                            if (string.IsNullOrEmpty(oKid.NamePartial))
                            {
                                oKidChoice.SetValue(CommitKeyEnu.CommittedMouse, m_oDefaultValues, true, true);
                            }
                        }
                    }
                }
            }

            if (m_oWidget != null)
                m_oWidget.Rebuild();
            else
                Rebuild();
            
        }

        /// <summary>
        /// Searches in list order and compares the export first, then the display text, of each
        /// entry. An item ("1", "One") matches both "1" and "One". It returns null when nothing
        /// matches or the list is empty.
        /// </summary>
        protected ChoiceOptionItem FindOption(string pOption)
        {
            foreach (ChoiceOptionItem item in m_oOptions)
            {
                if (item.Export != null)
                {
                    if (item.Export == pOption)
                        return item;
                }

                if (item.Option == pOption)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// One Opt entry: display text plus an optional export value. When present, the export
        /// value is what V and FDF output carry.
        /// </summary>
        public class ChoiceOptionItem
        {
            private string m_sExport; //export
            private string m_sOption; //choice
            
            public ChoiceOptionItem(string pExport, string pOption)
            {
                m_sExport = pExport;
                m_sOption = pOption;
            }

            public string Export
            {
                set
                {
                    m_sExport = value;
                }
                get
                {
                    return m_sExport;
                }
            }

            public string Option
            {
                set
                {
                    m_sOption = value;
                }
                get
                {
                    return m_sOption;
                }
            }

            /// <summary>
            /// Uses the export value when one is set, otherwise the display text. This is the text
            /// Rebuild and the FDF export write for a selected item.
            /// </summary>
            public string Value
            {
                get
                {
                    if (m_sExport != null)
                        return m_sExport;
                    else
                        return m_sOption;
                }
            }

            /// <summary>
            /// Builds the same shapes that Parse reads and Rebuild writes: a two-element [export,
            /// display] array, or a single string when there is no export.
            /// </summary>
            internal PDFObject BuildPDFObject()
            {
                if (m_sExport != null)
                {
                    return new PDFArray()
                               {
                                   new PDFTextString(m_sExport).Encode(),
                                   new PDFTextString(m_sOption).Encode(),
                               };
                }
                else
                {
                    return new PDFTextString(m_sOption).Encode();
                }
            }
        }
    }
}

/*
 * Keeps a PDF interactive form dictionary and an in-memory list of its top-level fields in step
 * with each other. Parse fills the field list, the NeedAppearances and SigFlags values and the
 * calculation order from the Fields, NeedAppearances, SigFlags and CO entries. The add, delete,
 * reorder and signature methods change those in-memory values and then call Rebuild, which writes
 * the same entries back into the dictionary. Lookups by position, reference or name walk each
 * top-level field's own subtree. A cached field count is reset to -1 whenever the field list
 * changes. A flag stops a calculation run from starting another one while it is still running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using DradeZa.Annotations;
using DradeZa.Forms.Signature;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.JavaScript;
using DradeZa.IO;
using Mirilix.XFA;

namespace DradeZa.Forms
{
    /// <summary>
    /// Enumeration yields, in order, whatever each top-level field yields when it is enumerated, so
    /// kids are reached through their parents rather than through m_vFields itself.
    /// </summary>
    public class AcroForm : System.Collections.IEnumerable
    {
        #region Data Objects & Fields

        protected const string KEY_XFA_PDFSECURITY = "PDFSecurity";

        /// <summary>
        /// Owning document, used to resolve indirect objects with GetObject and to mark objects
        /// dirty before they are changed so the changes are written out.
        /// </summary>
        protected Document m_oDoc = null;
        /// <summary>
        /// The form dictionary itself. Rebuild overwrites its Fields, NeedAppearances, SigFlags and
        /// CO entries from the fields below, so direct edits to those keys are lost on the next
        /// Rebuild.
        /// </summary>
        internal PDFDictionary m_oPDFAcroForm = null;

        /// <summary>
        /// Top-level fields only; the add methods append a field here only when its Parent is null.
        /// Null until Parse, EnsureFields or one of the add methods creates it, so a form made by
        /// the second constructor starts without a list.
        /// </summary>
        private List<AcroFormField> m_vFields = null;
        /// <summary>
        /// Cached result of Count; -1 marks it stale. Every method that changes the field tree sets
        /// it back to -1 so that the next Count recomputes.
        /// </summary>
        private int m_iCount = -1;

        /// <summary>
        /// Re-entrance guard shared by both CalculateFormFields overloads, so a calculation that
        /// triggers another calculation returns at once instead of recursing.
        /// </summary>
        private bool m_bIsCalculating = false;
        /// <summary>
        /// In-memory copy of the NeedAppearances entry; Rebuild writes it back, adding the key when
        /// true and removing it when false.
        /// </summary>
        private bool m_bNeedAppearances = false;
        /// <summary>
        /// In-memory copy of the SigFlags entry. The SigFlags setter changes only this value; the
        /// dictionary sees the change on the next Rebuild.
        /// </summary>
        private SigFlagsEnum m_eSigFlags = (SigFlagsEnum)0;
        /// <summary>
        /// Calculation order as stored in the CO entry. CalculateFormFields walks it front to back,
        /// and ReorderCalcField keeps it index-for-index in step with the CO array.
        /// </summary>
        private List<AcroFormField> m_vCalcFields = null;
        /// <summary>
        /// The DR entry resolved by Parse; GetXFAModuleDefault reads its sub-dictionaries. Null
        /// when the form has no DR dictionary.
        /// </summary>
        private PDFDictionary m_oDefaultResources = null;
        /// <summary>
        /// Returns the live list. Adding or removing through it skips both the reset of the cached
        /// count and Rebuild.
        /// </summary>
        public List<AcroFormField> Fields
        {
            get { return m_vFields; }
        }
        /// <summary>
        /// Live calculation list; null on a form made by the second constructor until
        /// AddCalculationField creates it.
        /// </summary>
        public IEnumerable<AcroFormField> CalculationFields
        {
            get { return m_vCalcFields; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Parse runs at once, so the field list, flags and calculation order reflect pDict as soon
        /// as the object exists.
        /// </summary>
        internal AcroForm(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oPDFAcroForm = pDict;
            m_iCount = -1;
            this.m_bIsCalculating = false;
            Parse();
        }

        /// <summary>
        /// Builds an empty form dictionary and registers it with the document. Parse is not run, so
        /// the field and calculation lists stay null until something adds to them.
        /// </summary>
        internal AcroForm(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oPDFAcroForm = new PDFDictionary();
            m_iCount = -1;
            this.m_bIsCalculating = false;
            m_oDoc.WriteObject(m_oPDFAcroForm);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Appends a field to the calculation order unless that exact field is already in it; a
        /// duplicate returns without rebuilding. Passing pRebuild as false lets a caller add
        /// several fields and then rebuild once. For example, adding A, B and then A again leaves
        /// the order A, B.
        /// </summary>
        public void AddCalculationField(AcroFormField formField, bool pRebuild = true)
        {
            if (m_vCalcFields == null)
                m_vCalcFields = new List<AcroFormField>();

            foreach (AcroFormField tAFF in m_vCalcFields)
                if (tAFF == formField)
                    return;

            m_vCalcFields.Add(formField);

            if (pRebuild)
                Rebuild();
        }

        /// <summary>
        /// Removing inside the foreach is only valid because break follows at once; continuing to
        /// enumerate a List after Remove makes the enumerator throw. A field that is not in the
        /// list leaves the form untouched and skips Rebuild.
        /// </summary>
        public void RemoveCalculationField(AcroFormField formField)
        {
            if (m_vCalcFields == null)
                return;

            foreach (AcroFormField tAFF in m_vCalcFields)
            {
                if (tAFF == formField)
                {
                    m_vCalcFields.Remove(tAFF);
                    Rebuild();
                    break;
                }
            }
        }

        /// <summary>
        /// Replaces the whole calculation order with formFields: fields left out are dropped and
        /// new fields are added. When no calculation list exists yet, the call does nothing at all,
        /// not even Rebuild.
        /// </summary>
        public void ReorderCalculationFields(IEnumerable<AcroFormField> formFields)
        {
            if (formFields == null)
                throw new ArgumentNullException();

            if (m_vCalcFields == null)
                return;

            m_vCalcFields.Clear();
            m_vCalcFields.AddRange(formFields);
            Rebuild();
        }

        internal PDFDictionary PDFAcroForm { get { return m_oPDFAcroForm; } }

        /// <summary>
        /// Unlike SigFlags, the setter writes the dictionary at once. It adds NeedAppearances true
        /// or removes the key, after marking the dictionary dirty so the change is saved.
        /// </summary>
        public bool NeedAppearances
        {
            get
            {
                return m_bNeedAppearances;
            }
            set
            {
                // In case the acro form doesn't exist, we want to make it write dirty.
                m_oDoc.WriteObjectDirty(m_oPDFAcroForm);
                m_bNeedAppearances = value;
                if (m_bNeedAppearances)
                {
                    m_oPDFAcroForm["NeedAppearances"] = new PDFBool(true);
                }
                else
                {
                    m_oPDFAcroForm.Remove("NeedAppearances");
                }
            }
        }

        public SigFlagsEnum SigFlags
        {
            get
            {
                return m_eSigFlags;
            }
            set
            {
                m_eSigFlags = value;
            }
        }

        /// <summary>
        /// True only when the AppendOnly bit is set. A form whose SigFlags hold only
        /// SignaturesExist, for example just after AddField creates a signature field, reports
        /// false.
        /// </summary>
        public bool IsSigned
        {
            get
            {
                return (m_eSigFlags & SigFlagsEnum.AppendOnly) > 0;
            }
        }

        /// <summary>
        /// Returns false without doing anything when the flag is already off. Otherwise it
        /// regenerates the widget appearance of each field except signature fields, then clears the
        /// flag. Rebuild is not called here, so the dictionary keeps its NeedAppearances entry
        /// until the next Rebuild or a write through the NeedAppearances setter.
        /// </summary>
        public bool SetNeedAppearancesOff()
        {
            if (!m_bNeedAppearances)
                return false;

            // Annotations on every page are loaded first so that each field's Widget can be found
            // in the loop below.
            foreach (Page tPage in m_oDoc.DocCatalog.Pages)
                tPage.LoadAnnotations(false);
            foreach (AcroFormField tField in this)
            {
                if (tField is AcroFormFieldSignature)
                    continue;

                AnnotationWidget tWidget = tField.Widget;
                if (tWidget != null)
                {
                    // Edit comes before Rebuild so the widget is marked as changed before its
                    // appearance is regenerated.
                    tWidget.Edit();
                    tWidget.Rebuild();
                }
            }

            m_bNeedAppearances = false;
            return true;
        }

        /// <summary>
        /// Picks a default name for a new field. The counter starts at 1 and rises once for each
        /// top-level field of the same runtime type; check boxes count only when their Radio
        /// setting matches. The name is then bumped until the name indexer finds no field with it.
        /// Example: prefix "Text" with two text fields present gives "Text3", or "Text4" if "Text3"
        /// is already taken. Both the partial and full names are set to the result.
        /// </summary>
        private void FixFieldName(AcroFormField field, string prefix)
        {
            int iCounter = 1;
            Type tFieldType = field.GetType();
            string tName = null;

            if (m_vFields != null)
            {
                foreach (AcroFormField tFieldIter in m_vFields)
                {
                    if (tFieldIter.GetType() == tFieldType)
                    {
                        if (!(field is AcroFormFieldButtonCheckBox))
                        {
                            iCounter++;
                        }
                        else if (((AcroFormFieldButtonCheckBox)field).Radio == ((AcroFormFieldButtonCheckBox)tFieldIter).Radio)
                        {
                            iCounter++;
                        }
                    }
                }

                tName = prefix + iCounter.ToString();

                while (this[tName] != null)
                {
                    iCounter++;
                    tName = prefix + iCounter.ToString();
                }
            }
            else
            {
                tName = prefix + iCounter.ToString();
            }

            field.NamePartial = tName;
            field.NameFull = tName;
        }

        /// <summary>
        /// Collects check box fields at any depth below field. It also descends into kids that are
        /// not check boxes, so check boxes nested under other fields are found too.
        /// </summary>
        private void GetRadioButtonFields(List<AcroFormField> list, AcroFormField field)
        {
            if (field.Kids == null)
                return;

            foreach (AcroFormField tKid in field.Kids)
            {
                if (tKid is AcroFormFieldButtonCheckBox)
                    list.Add(tKid);

                GetRadioButtonFields(list, tKid);
            }
        }

        /// <summary>
        /// Returns the prefix followed by the smallest number from 1 up that no radio button among
        /// fields, or among their descendants, already uses as a choice. With prefix "Choice" and
        /// existing values "Choice1" and "Choice2" the result is "Choice3". A null list returns
        /// prefix + "1" without any check.
        /// </summary>
        public string GenerateChoice(List<AcroFormField> fields, string pPrefix)
        {
            if (fields == null)
                return pPrefix + "1";
           
            List<AcroFormField> CheckBoxFields = new List<AcroFormField>();

            foreach (AcroFormField tField in fields)
            {
                if (tField is AcroFormFieldButtonCheckBox)
                    CheckBoxFields.Add(tField);

                GetRadioButtonFields(CheckBoxFields, tField);
            }
            string BaseChoice = String.Empty;
            List<string> CompareList = new List<string>();

            foreach (AcroFormField tField in CheckBoxFields)
            {
                if (!(tField is AcroFormFieldButtonCheckBox))
                    continue;

                AcroFormFieldButtonCheckBox tAFTB = tField as AcroFormFieldButtonCheckBox;

                if (!tAFTB.Radio)
                    continue;

                // A radio button with an Options list contributes all of its options, and its
                // widget values are then not consulted.
                if (tAFTB.Options != null && tAFTB.Options.Count > 0)
                {
                    foreach(string s in tAFTB.Options )
                        CompareList.Add(s);
                    continue;
                }

                 
                if (tAFTB.Widget != null)
                {
                    // The widget's on-state value is preferred, with the export value as the
                    // fallback. If both are null, a null is added, and it never equals a generated
                    // name.
                    string  tCopy = tAFTB.Widget.GetASONValue();
                    if (tCopy == null)
                        tCopy = tAFTB.Widget.ExportValue;
                    CompareList.Add(tCopy);
                }
            }
            bool Condition = false;
            // The loop always ends: CompareList is finite, so at most Count + 1 candidates are
            // tried before one is free.
            for (int i = 1; ; i++)
            {
                Condition = false;
                BaseChoice = pPrefix + i;

                foreach (string s in CompareList)
                {
                    if (s == BaseChoice)
                    {
                        Condition = true;
                        break;
                    }
                }
                // if we got a match for our generated field name, attemp to generate another name 
                if (Condition)
                    continue;

                return BaseChoice;
            };
        }

        /// <summary>
        /// Same naming rule as FixFieldName, but it returns the name instead of assigning it.
        /// </summary>
        public string GenerateName(AcroFormField pField, string pPrefix)
        {
            return GenerateName(pField, pPrefix, 0);
        }

        /// <summary>
        /// substract lowers the starting counter before the clash check. With three same-type
        /// fields and substract 1, the search starts at 3 instead of 4 and still moves upward past
        /// any name in use. A large substract can start the search at zero or below. When there is
        /// no field list, substract is ignored and the result is prefix + "1".
        /// </summary>
        public string GenerateName(AcroFormField pField, string pPrefix, int substract)
        {
            int iCounter = 1;
            Type tFieldType = pField.GetType();
            string tName = null;

            if (m_vFields != null)
            {
                foreach (AcroFormField tFieldIter in m_vFields)
                {
                    if (tFieldIter.GetType() == tFieldType)
                    {
                        if (!(pField is AcroFormFieldButtonCheckBox))
                        {
                            iCounter++;
                        }
                        else if (((AcroFormFieldButtonCheckBox)pField).Radio == ((AcroFormFieldButtonCheckBox)tFieldIter).Radio)
                        {
                            iCounter++;
                        }
                    }
                }

                iCounter -= substract;

                tName = pPrefix + iCounter.ToString();

                while (this[tName] != null)
                {
                    iCounter++;
                    tName = pPrefix + iCounter.ToString();
                }
            }
            else
            {
                tName = pPrefix + iCounter.ToString();
            }
            return tName;

        }

        /// <summary>
        /// Creates a parent check box field with no widget, so widgets or kids can be grouped under
        /// groupName. flags goes both to the constructor and into the Ff entry, and the name is
        /// stored in T as UTF-16 with a byte order mark. The field is added as a top-level field,
        /// and Rebuild writes it into the Fields array.
        /// </summary>
        public AcroFormField AddGroupField(Page activePage, string groupName, int flags)
        {
            m_iCount = -1;
            EditDict();
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
            AcroFormField field = null;

            PDFDictionary tDict = new PDFDictionary();
            field = CreateAcroFormFieldButtonCheckBox(m_oDoc, tDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            field.PDFDictionary["FT"] = new PDFName("Btn", false);
            field.PDFDictionary["Ff"] = new PDFNumber(flags);
            field.PDFDictionary["T"] = new PDFString(groupName, PDFStringEncodeEnum.UTF16_WITH_BOM);
            field.NameFull = groupName;
            field.NamePartial = groupName;

            // The dictionary is registered with the document before Rebuild collects each field's
            // reference into the Fields array.
            m_oDoc.WriteObject(field.PDFDictionary);

            // A null parent was passed to the factory, so the field is expected to be top-level
            // here; the check matches the other add paths.
            if (field.Parent == null)
                m_vFields.Add(field);

            Rebuild();
            return field;
        }

        /// <summary>
        /// Same pattern as AddGroupField for a text field parent, with FT set to Tx.
        /// </summary>
        public AcroFormField AddTextGroupField(Page activePage, string groupName, int flags)
        {
            m_iCount = -1;
            EditDict();
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
            AcroFormField field = null;

            PDFDictionary tDict = new PDFDictionary();
            field = CreateAcroFormFieldText(m_oDoc, tDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            field.PDFDictionary["FT"] = new PDFName("Tx", false);
            field.PDFDictionary["Ff"] = new PDFNumber(flags);
            field.PDFDictionary["T"] = new PDFString(groupName, PDFStringEncodeEnum.UTF16_WITH_BOM);
            field.NameFull = groupName;
            field.NamePartial = groupName;

            m_oDoc.WriteObject(field.PDFDictionary);

            if (field.Parent == null)
                m_vFields.Add(field);

            Rebuild();
            return field;
        }

        /// <summary>
        /// Same pattern as AddGroupField for a push button parent; FT is Btn, as for check boxes,
        /// and only the flags and the factory differ.
        /// </summary>
        public AcroFormField AddPushButtonGroupField(Page activePage, string groupName, int flags)
        {
            m_iCount = -1;
            EditDict();
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
            AcroFormField field = null;

            PDFDictionary tDict = new PDFDictionary();
            field = CreateAcroFormFieldButtonPushbutton(m_oDoc, tDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            field.PDFDictionary["FT"] = new PDFName("Btn", false);
            field.PDFDictionary["Ff"] = new PDFNumber(flags);
            field.PDFDictionary["T"] = new PDFString(groupName, PDFStringEncodeEnum.UTF16_WITH_BOM);
            field.NameFull = groupName;
            field.NamePartial = groupName;

            m_oDoc.WriteObject(field.PDFDictionary);

            if (field.Parent == null)
                m_vFields.Add(field);

            Rebuild();
            return field;
        }

        /// <summary>
        /// Same pattern as AddGroupField for a combo box parent, with FT set to Ch.
        /// </summary>
        public AcroFormField AddComboBoxGroupField(Page activePage, string groupName, int flags)
        {
            m_iCount = -1;
            EditDict();
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
            AcroFormField field = null;

            PDFDictionary tDict = new PDFDictionary();
            field = CreateAcroFormFieldChoiceComboBox(m_oDoc, tDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            field.PDFDictionary["FT"] = new PDFName("Ch", false);
            field.PDFDictionary["Ff"] = new PDFNumber(flags);
            field.PDFDictionary["T"] = new PDFString(groupName, PDFStringEncodeEnum.UTF16_WITH_BOM);
            field.NameFull = groupName;
            field.NamePartial = groupName;

            m_oDoc.WriteObject(field.PDFDictionary);

            if (field.Parent == null)
                m_vFields.Add(field);

            Rebuild();
            return field;
        }

        /// <summary>
        /// Call this before enumerating, indexing or counting a form made by the second
        /// constructor, because those members iterate m_vFields directly.
        /// </summary>
        public void EnsureFields()
        {
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
        }

        /// <summary>
        /// Same pattern as AddGroupField for a list box parent, with FT set to Ch.
        /// </summary>
        public AcroFormField AddListGroupField(Page activePage, string groupName, int flags)
        {
            m_iCount = -1;
            EditDict();
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();
            AcroFormField field = null;

            PDFDictionary tDict = new PDFDictionary();
            field = CreateAcroFormFieldChoiceListBox(m_oDoc, tDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            field.PDFDictionary["FT"] = new PDFName("Ch", false);
            field.PDFDictionary["Ff"] = new PDFNumber(flags);
            field.PDFDictionary["T"] = new PDFString(groupName, PDFStringEncodeEnum.UTF16_WITH_BOM);
            field.NameFull = groupName;
            field.NamePartial = groupName;

            m_oDoc.WriteObject(field.PDFDictionary);

            if (field.Parent == null)
                m_vFields.Add(field);

            Rebuild();
            return field;
        }



        /// <summary>
        /// Every supported case creates the field through a factory method, names it with
        /// FixFieldName, registers its dictionary, adds it as a top-level field, and places a
        /// widget on pPage with FT set on the widget dictionary where the case does so. Rebuild
        /// then writes the new Fields array. Any other type value throws before anything is
        /// rebuilt.
        /// </summary>
        public AcroFormField AddField(FormFieldTypeEnu pType, Page pPage)
        {
            m_iCount = -1;
            EditDict();

            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();

            AcroFormField field = null;

            switch (pType)
            {
                #region Signature
                case FormFieldTypeEnu.Signature:
                    field = CreateAcroFormFieldSignature(m_oDoc, null);

                    // Setting SignaturesExist here makes the next Rebuild write SigFlags 1 when no
                    // other bit is set.
                    m_eSigFlags |= SigFlagsEnum.SignaturesExist;
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformSignatureName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidget = pPage.AddWidget(field);
                    // FT is also written onto the widget dictionary.
                    tAnnotWidget.PDFDictionary["FT"] = new PDFName("Sig", false);
                    break;
                #endregion signature
                #region Text
                case FormFieldTypeEnu.Text:
                    PDFDictionary tDict = new PDFDictionary();
                    field = CreateAcroFormFieldText(m_oDoc, tDict, null, AcroFormField.FormFieldFlagsEnum.None);
                    FixFieldName(field, "Text");

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidgetText = pPage.AddWidget(field);
                    tAnnotWidgetText.PDFDictionary["FT"] = new PDFName("Tx", false);
                    break;
                #endregion text
                #region Pushbutton

                case FormFieldTypeEnu.Pushbutton:
                    PDFDictionary tDict1 = new PDFDictionary();
                    // The Pushbutton flag is passed at creation; the widget below gets a default
                    // look and caption.
                    field = CreateAcroFormFieldButtonPushbutton(m_oDoc, tDict1, null, AcroFormField.FormFieldFlagsEnum.Pushbutton);
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformButtonName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidget1 = pPage.AddWidget(field);
                    tAnnotWidget1.PDFDictionary["FT"] = new PDFName("Btn", false);
                    tAnnotWidget1.BackgroundColor = Color.LightGray;
                    tAnnotWidget1.CaptionNormal = Mirilix.Properties.Resources.StrButton;
                    tAnnotWidget1.BorderStyle = Annotation.BorderStyleEnu.Beveled;
                    tAnnotWidget1.BorderColor = Color.Black;
                    tAnnotWidget1.BorderWidth = 1.0f;
                    break;
                #endregion pushbutton

                #region ListBox
                case FormFieldTypeEnu.Listbox:
                    PDFDictionary tDict2 = new PDFDictionary();
                    field = CreateAcroFormFieldChoiceListBox(m_oDoc, tDict2, null, AcroFormField.FormFieldFlagsEnum.None);
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformListBoxName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidgetListBox = pPage.AddWidget(field);
                    tAnnotWidgetListBox.PDFDictionary["FT"] = new PDFName("Ch", false);
                    break;
                #endregion listbox

                #region Combobox
                case FormFieldTypeEnu.Combobox:
                    PDFDictionary tDict3 = new PDFDictionary();
                    field = CreateAcroFormFieldChoiceComboBox(m_oDoc, tDict3, null, AcroFormField.FormFieldFlagsEnum.None);
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformComboBoxName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidgetComboBox = pPage.AddWidget(field);
                    tAnnotWidgetComboBox.PDFDictionary["FT"] = new PDFName("Ch", false);
                    break;
                #endregion combobox

                #region Checkbox
                case FormFieldTypeEnu.Checkbox:
                    PDFDictionary tDict4 = new PDFDictionary();
                    field = CreateAcroFormFieldButtonCheckBox(m_oDoc, tDict4, null, AcroFormField.FormFieldFlagsEnum.None);
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformCheckBoxName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidgetCheckBox = pPage.AddWidget(field);
                    tAnnotWidgetCheckBox.PDFDictionary["FT"] = new PDFName("Btn", false);
                    // AS is set to Off, so a new check box starts unchecked.
                    tAnnotWidgetCheckBox.PDFDictionary["AS"] = new PDFName("Off", false);
                    tAnnotWidgetCheckBox.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    tAnnotWidgetCheckBox.BorderColor = Color.Black;
                    tAnnotWidgetCheckBox.BorderWidth = 1;
                    break;
                #endregion checkbox

                #region Radiobutton
                case FormFieldTypeEnu.Radiobutton:
                    PDFDictionary tDict5 = new PDFDictionary();
                    // The three flags together make this a radio group whose button cannot be
                    // toggled off once chosen and whose buttons with the same value turn on
                    // together.
                    field = CreateAcroFormFieldButtonCheckBox(m_oDoc, tDict5, null, AcroFormField.FormFieldFlagsEnum.NoToggleToOff | AcroFormField.FormFieldFlagsEnum.Radio | AcroFormField.FormFieldFlagsEnum.RadiosInUnison);
                    FixFieldName(field, Mirilix.Properties.Resources.StrAcroformRadioButtonGroupName);

                    m_oDoc.WriteObject(field.PDFDictionary);

                    if (field.Parent == null)
                        m_vFields.Add(field);

                    // object
                    AnnotationWidget tAnnotWidgetRadioButton = pPage.AddWidget(field);
                    tAnnotWidgetRadioButton.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    tAnnotWidgetRadioButton.BorderColor = Color.Black;
                    tAnnotWidgetRadioButton.BorderWidth = 1;

                    string tName;
                    tAnnotWidgetRadioButton.AddRadio(false, "", out tName);
                    break;
                #endregion radiobutton
                default:
                    // Reached only for type values that have no case above; the field list has
                    // already been created and the dictionary marked dirty by then.
                    throw new Exception("Feature Not Implemented");
            }

            Rebuild();
            return field;
        }

        /// <summary>
        /// Builds a field from an existing object reference. With uniqueName, a clash on the full
        /// name is solved by appending "#n" for the smallest free n from 1 up. If "Name" and
        /// "Name#1" exist, the field becomes "Name#2". Only the partial name is edited; the full
        /// name is expected to follow from it through SetDict and the field's own Rebuild.
        /// </summary>
        internal AcroFormField AddFormField(PDFXRefPtr xRef, bool pRebuild, bool uniqueName = false)
        {
            m_iCount = -1;
            EditDict();

            AcroFormField field = AcroFormField.CreateFormField(m_oDoc, this, xRef);
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();

            bool dirty = false;
            if (uniqueName)
            {
                string name = field.NameFull;
                int count = 0;
                // The new field is not in m_vFields yet, so this loop can only find other fields
                // with the name.
                while (this[name] != null)
                    name = field.NameFull + "#" + (++count).ToString();

                if (name != field.NameFull)
                {
                    dirty = true;
                    // Edit, then the name change, then SetDict and Rebuild: the field is marked
                    // changed before its dictionary is rewritten with the new partial name.
                    field.Edit();
                    field.NamePartial = field.NamePartial + "#" + count.ToString();
                    field.SetDict();
                    field.Rebuild();
                }
            }
            if (field.Parent == null)
                m_vFields.Add(field);
         
            // A renamed field has its own dictionary rebuilt above; the form rebuild still runs
            // when a rebuild was asked for.
            if (pRebuild)
                Rebuild();

            return field;
        }

        /// <summary>
        /// Adds a field object that has already been built. Unlike the other add paths it does not
        /// call Rebuild; it appends the field's reference straight to the Fields array, creating
        /// the array when it is missing. The reference is appended even for a field that has a
        /// parent, which is not added to m_vFields.
        /// </summary>
        internal AcroFormField AddAcroFormField(AcroFormField af)
        {
            m_iCount = -1;
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();

            if (af.Parent == null)
                m_vFields.Add(af);

            PDFArray fields = m_oDoc.GetObject(m_oPDFAcroForm["Fields"]) as PDFArray;
            if (fields == null)
            {
                fields = new PDFArray();
                m_oPDFAcroForm["Fields"] = fields;
            }
            
            // The array is marked dirty before Add so the appended reference is written out.
            m_oDoc.WriteObjectDirty(fields.PDFXRefPtrRoot);
            fields.Add(af.PDFDictionary.PDFXRefPtrRoot);

            return af;
        }

        /// <summary>
        /// Reverses AddAcroFormField. The field is removed from the top-level list and its
        /// reference from the Fields array; kids and the CO entry are not touched.
        /// </summary>
        internal void RemoveFormField(AcroFormField field)
        {
            m_iCount = -1;
            if (m_vFields == null)
                m_vFields = new List<AcroFormField>();

            m_vFields.Remove(field);

            PDFArray fields = m_oDoc.GetObject(m_oPDFAcroForm["Fields"]) as PDFArray;
            if (fields == null)
            {
                fields = new PDFArray();
                m_oPDFAcroForm["Fields"] = fields;
            }

            m_oDoc.WriteObjectDirty(fields.PDFXRefPtrRoot);
            fields.RemoveByXRef(field.PDFDictionary.PDFXRefPtrRoot);
        }

        /// <summary>
        /// Always uses the first page. The empty rectangle gives the widget zero size, so the
        /// signature field has no visible area on that page.
        /// </summary>
        public AcroFormFieldSignature AddDocumentSignatureField()
            // add a new signature field to the acroform
        {
            Page page = m_oDoc.DocCatalog.Pages[0];
            AcroFormFieldSignature tSigField = AddField(FormFieldTypeEnu.Signature, page) as AcroFormFieldSignature;
            AnnotationWidget tAnnotWidget = tSigField.Widget;
            tAnnotWidget.RectangleF = System.Drawing.RectangleF.Empty;
            tAnnotWidget.Rebuild();
            return tSigField;
        }

        /// <summary>
        /// Clears all signatures
        /// </summary>
        /// <description>
        /// Removes all DigitalSignature objects from all AcroFormFields, clears all signature 
        /// appearance streams, and deletes all document MDP signatures.
        /// </description>
        public void ClearAllSignatures()
        {
            foreach (AcroFormField af in m_vFields)
            {
                if (af is AcroFormFieldSignature)
                {
                    AcroFormFieldSignature sig = af as AcroFormFieldSignature;
                    sig.ClearSignature();
                }
            }
            // The bit is toggled off only after checking that it is set, so the XOR can never turn
            // AppendOnly on.
            if ((m_eSigFlags & SigFlagsEnum.AppendOnly) == SigFlagsEnum.AppendOnly)
                m_eSigFlags ^= SigFlagsEnum.AppendOnly;
            // The document MDP entry is deleted whether or not any signature was certifying.
            m_oDoc.DocCatalog.DeleteDocMDP();
            Rebuild();
            // The event is fired after Rebuild so listeners see the updated form dictionary.
            m_oDoc.Documents.FireSignatureChanged(m_oDoc);
        }

        /// <summary>
        /// Does nothing for a null field; a field without a signature passes null on and also does
        /// nothing.
        /// </summary>
        public void ClearSignature(AcroFormFieldSignature pSignatureField)
        {
            if (pSignatureField == null)
                return;

            ClearSignature(pSignatureField.Signature);
        }

        /// <summary>
        /// Clears a single passed signature
        /// </summary>
        /// <param name="pSignature"></param>
        public void ClearSignature(DigitalSignature pSignature)
        {
            // tIsCert is computed before the field loop, so the certification check uses the
            // signature as it was before clearing.
            if (pSignature == null)
                return;

            // Check if this is a causing a certification signature to be removed
            bool tIsCert = pSignature == m_oDoc.DocCatalog.PermsDocMDP && pSignature.IsCertification;

            // Counts the other signature fields that still hold a signature. Only top-level fields
            // are scanned, not kids.
            int tFieldsWithSigLeft = 0;
            // Look up the signature and clear it
            foreach (AcroFormField tField in m_vFields)
            {
                if (tField is AcroFormFieldSignature)
                {
                    AcroFormFieldSignature tSigField = tField as AcroFormFieldSignature;
                    if (pSignature == tSigField.Signature)
                    {
                        tSigField.ClearSignature();
                    }
                    else if (tSigField.Signature != null)
                    {
                        tFieldsWithSigLeft++;
                    }
                }
            }

            // Verify whether the document still has signatures, and set the append only flag if not
            if (tFieldsWithSigLeft == 0 && (m_eSigFlags & SigFlagsEnum.AppendOnly) == SigFlagsEnum.AppendOnly)
            {
                // The XOR runs only after the bit has been checked, so it can only clear
                // AppendOnly, and only when no other top-level signature field is still signed.
                m_eSigFlags ^= SigFlagsEnum.AppendOnly;
            }

            // Remove the Perms entry for the signature
            if (tIsCert)
                m_oDoc.DocCatalog.DeleteDocMDP();

            // Rebuild writes the possibly changed SigFlags back into the dictionary before
            // listeners are told.
            Rebuild();

            m_oDoc.Documents.FireSignatureChanged(m_oDoc);
        }

        /// <summary>
        /// Turns a field list object into full names. Each reference is looked up as a field and
        /// each string is decoded as PDF text. References that match no field are skipped. Returns
        /// null when the object does not resolve to an array, and an empty list for an empty array.
        /// </summary>
        internal List<string> GetFields(DradeZa.PDFTypes.PDFObject pObject)
        {
            List<string> list = new List<string>();

            PDFArray fieldArray = m_oDoc.GetObject(pObject) as PDFArray;
            if (fieldArray != null)
            {
                AcroFormField pField = null;
                foreach (PDFObject fieldObj in fieldArray)
                {
                    if (fieldObj is PDFXRefPtr)
                    {
                        pField = GetAcroFormFieldByXRef(fieldObj as PDFXRefPtr);
                        if (pField != null)
                            list.Add(pField.NameFull);
                    }
                    else if (fieldObj is PDFString)
                    {
                        list.Add(new PDFTextString(fieldObj as PDFString).Value);
                    }
                }
                return list;
            }
            return null;
        }

        /// <summary>
        /// Does nothing in this class; it is virtual so a derived form type can add saving work.
        /// </summary>
        internal virtual void Save()
        {
        }

        /// <summary>
        /// The JavaScript context, when present, is told first that the form is loading. Each
        /// Fields entry is then kept as a field or removed from the array. The DR, NeedAppearances,
        /// SigFlags and CO entries are then read into the in-memory state.
        /// </summary>
        internal virtual void Parse()
        {
            JavaScriptContext tJSContext = null;
            if (m_oDoc.HasJavaScriptContext)
            {
                tJSContext = m_oDoc.JavaScriptContext;
                if (tJSContext != null)
                    tJSContext.JSDoc.AcroFormLoaded();
            }

            m_oDefaultResources = (m_oDoc.GetObject(m_oPDFAcroForm["DR"]) as PDFDictionary);

            m_vFields = new List<AcroFormField>();

            PDFArray vFieldArray = (m_oDoc.GetObject(m_oPDFAcroForm["Fields"]) as PDFArray);
            bool tTransAutoSt = false;
            if (vFieldArray != null)
            {
                for (int i = 0; i < vFieldArray.Length; i++)
                {
                    // Check if the field if the dictionary value
                    if ((m_oDoc.GetObject(vFieldArray[i]) as PDFDictionary)?.ContainsKey("Parent") != false)
                    {
                        try
                        {
                            // Each removal runs in its own document transaction. On an error the
                            // error is reported and the transaction is cancelled, and the loop
                            // carries on with the next entry.
                            m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc);
                            tTransAutoSt = true;
                            // The object marked dirty is the one that holds the array: the array's
                            // own indirect object, or the form dictionary when the array is stored
                            // directly in it.
                            PDFObject pFieldArray = m_oPDFAcroForm["Fields"];
                            if (pFieldArray is PDFXRefPtr)
                            {
                                m_oDoc.WriteObjectDirty(pFieldArray as PDFXRefPtr);
                            }
                            else if (pFieldArray is PDFArray)
                            {
                                m_oDoc.WriteObjectDirty(this.m_oPDFAcroForm.PDFXRefPtrRoot);
                            }
                            vFieldArray.RemoveAt(i);
                            // Stepping i back keeps the next entry, which has shifted into slot i,
                            // from being skipped.
                            i--;
                            m_oDoc.TransactionEnd();
                            tTransAutoSt = false;
                        }
                        catch (Exception oError)
                        {
                            PDFUtil.Report.Err(oError);
                            if (tTransAutoSt)
                                m_oDoc.TransactionCancel(true);
                        }
                    }
                    else
                    {
                        // Entries for which CreateFormField returns null are left out of m_vFields
                        // but stay in the Fields array.
                        AcroFormField tField = AcroFormField.CreateFormField(m_oDoc, this, m_oDoc.GetObject(vFieldArray[i]) as PDFDictionary);
                        if (tField != null)
                            m_vFields.Add(tField);
                    }
                }
            }

            // A missing NeedAppearances entry, or one that is not a boolean, counts as false.
            PDFBool needAppearances = m_oDoc.GetObject(m_oPDFAcroForm["NeedAppearances"]) as PDFBool;
            m_bNeedAppearances = (needAppearances != null) ? needAppearances.Value : false;

            PDFNumber sigFlags = m_oDoc.GetObject(m_oPDFAcroForm["SigFlags"]) as PDFNumber;
            // A missing SigFlags entry, or one that is not a number, gives no flags.
            m_eSigFlags = (SigFlagsEnum)((sigFlags != null) ? sigFlags.ValueInt : 0);

            // The calculation order is rebuilt from CO. Only indirect references that match a
            // field somewhere in the parsed tree are kept, in CO order; any other entry is dropped
            // from the list without changing the CO array itself.
            m_vCalcFields = new List<AcroFormField>();
            PDFArray vCFieldArray = (m_oDoc.GetObject(m_oPDFAcroForm["CO"]) as PDFArray);
            if (vCFieldArray != null)
            {
                for (int i = 0; i < vCFieldArray.Length; i++)
                {
                    PDFXRefPtr xrp = vCFieldArray[i] as PDFXRefPtr;
                    if (xrp != null)
                    {
                        AcroFormField tField = GetAcroFormFieldByXRef(xrp);
                        if (tField != null)
                            m_vCalcFields.Add(tField);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// True when the form dictionary has an XFA entry; the entry's value is not examined.
        /// </summary>
        public virtual bool IsXFAFFrom { get { if (m_oPDFAcroForm == null) throw new ArgumentNullException(); return m_oPDFAcroForm.ContainsKey("XFA"); } }

        /// <summary>
        /// Must run before any write to the form dictionary so the document saves it; it also marks
        /// the cached count stale.
        /// </summary>
        private void EditDict()
        {
            m_iCount = -1;
            if (m_oPDFAcroForm != null)
            {
                m_oDoc.WriteObjectDirty(m_oPDFAcroForm.PDFXRefPtrRoot);
            }
        }

        internal void Rebuild()
        {
            Rebuild(null);
        }

        /// <summary>
        /// Rewrites Fields as a new direct array holding the reference of each top-level field, in
        /// list order. It also writes NeedAppearances, SigFlags and CO from the in-memory state.
        /// With a second dictionary, its values are merged on top: NeedAppearances is ORed, and
        /// SigFlags gains only SignaturesExist. DR, DA and Q are copied only when this form lacks
        /// them.
        /// </summary>
        internal void Rebuild(PDFDictionary tempAcroForm)
        {
            EditDict();

            PDFArray vField = new PDFArray();
            foreach (AcroFormField af in m_vFields)
            {
                vField.Add(af.AFDict.PDFXRefPtrRoot);
            }
            m_oPDFAcroForm["Fields"] = vField;

            // NeedAppearances
            if (m_bNeedAppearances)
            {
                m_oPDFAcroForm["NeedAppearances"] = new PDFBool(true);
            }
            else
            {
                m_oPDFAcroForm.Remove("NeedAppearances");
            }

            // Sig Flags
            int sigFlags = (int)m_eSigFlags;
            // Zero flags remove the SigFlags key instead of writing 0.
            if (sigFlags > 0)
                m_oPDFAcroForm["SigFlags"] = new PDFNumber(sigFlags);
            else
                m_oPDFAcroForm.Remove("SigFlags");

            // An empty or null calculation list removes CO altogether.
            if (m_vCalcFields != null && m_vCalcFields.Count > 0)
            {
                PDFArray vCField = new PDFArray();
                foreach (AcroFormField af in m_vCalcFields)
                {
                    vCField.Add(af.AFDict.PDFXRefPtrRoot);
                }
                m_oPDFAcroForm["CO"] = vCField;
            }
            else
            {
                m_oPDFAcroForm.Remove("CO");
            }

            if (tempAcroForm != null)
            {
                if (tempAcroForm.ContainsKey("NeedAppearances"))
                {
                    PDFBool tempNeedAppearances = m_oDoc.GetObject(tempAcroForm["NeedAppearances"]) as PDFBool;
                    PDFBool currentNeedAppearances = m_oDoc.GetObject(m_oPDFAcroForm["NeedAppearances"]) as PDFBool;
                    // The result is true if either dictionary says true. Unlike the in-memory
                    // rebuild above, this can write an explicit false entry.
                    bool needAppearances = (tempNeedAppearances != null ? tempNeedAppearances.Value : false) || (currentNeedAppearances != null ? currentNeedAppearances.Value : false);
                    m_oPDFAcroForm["NeedAppearances"] = new PDFBool(needAppearances);
                }

                if (tempAcroForm.ContainsKey("SigFlags"))
                {
                    PDFNumber tempSigFlags = m_oDoc.GetObject(tempAcroForm["SigFlags"]) as PDFNumber;
                    PDFNumber currentSigFlags = m_oDoc.GetObject(m_oPDFAcroForm["SigFlags"]) as PDFNumber;
                    // Only the SignaturesExist bit is taken from the second dictionary. With
                    // current SigFlags removed and the second holding 3, the result is 1.
                    int sigflags = currentSigFlags != null ? currentSigFlags.ValueInt : 0;
                    if ((tempSigFlags.ValueInt & (int)SigFlagsEnum.SignaturesExist) == (int)SigFlagsEnum.SignaturesExist)
                        sigflags |= (int)SigFlagsEnum.SignaturesExist;
                    m_oPDFAcroForm["SigFlags"] = new PDFNumber(sigflags);
                }

                // The form's own DR, DA and Q values win; the other dictionary only fills gaps.
                if (tempAcroForm.ContainsKey("DR") && !m_oPDFAcroForm.ContainsKey("DR"))
                {
                    m_oPDFAcroForm["DR"] = tempAcroForm["DR"];
                }
               

                if (tempAcroForm.ContainsKey("DA") && !m_oPDFAcroForm.ContainsKey("DA"))
                {
                    m_oPDFAcroForm["DA"] = tempAcroForm["DA"];
                }

                if (tempAcroForm.ContainsKey("Q") && !m_oPDFAcroForm.ContainsKey("Q"))
                {
                    m_oPDFAcroForm["Q"] = tempAcroForm["Q"];
                }
            }
        }

        /// <summary>
        /// Same lookup, and a found field also has the widget attached to it.
        /// </summary>
        internal AcroFormField GetAcroFormFieldByXRef(AnnotationWidget widget, PDFXRefPtr aformField)
        {
            AcroFormField af = GetAcroFormFieldByXRef(aformField);
            if (af != null)
                af.AttachWidget(widget);
            return af;
        }
        /// <summary>
        /// Each top-level field searches its own subtree, and the first match in list order is
        /// returned; null when none matches.
        /// </summary>
        internal AcroFormField GetAcroFormFieldByXRef(PDFXRefPtr key)
        {
            foreach (AcroFormField af in m_vFields)
            {
                AcroFormField afTemp = af.GetAcroFormFieldByXRef(key);
                if (afTemp != null)
                    return afTemp;
            }
            return null;
        }

        /// <summary>
        /// Only top-level signature fields are checked. A signature matches when its dictionary's
        /// reference equals key.
        /// </summary>
        internal DigitalSignature GetDigitalSignatureByXRef(PDFXRefPtr key)
        {
            foreach (AcroFormField af in m_vFields)
            {
                AcroFormFieldSignature asaf = af as AcroFormFieldSignature;
                if (asaf != null)
                {
                    DigitalSignature siginfo = asaf.Signature;
                    if (siginfo != null && siginfo.PDFDictionary.PDFXRefPtrRoot != null && siginfo.PDFDictionary.PDFXRefPtrRoot.Equals(key))
                        return siginfo;
                }
            }
            return null;
        }

        /// <summary>
        /// The document MDP signature is validated before the fields so its result is available
        /// when each field validates against it. The cleanup and page-changed event follow the
        /// field loop.
        /// </summary>
        public virtual void Validate()
        {
            // Validate the document mdp signature first if it exists
            DigitalSignature tDocMDPSig = m_oDoc.DocCatalog.PermsDocMDP;

            if (tDocMDPSig != null)
                tDocMDPSig.CompleteValidation(tDocMDPSig);

            foreach (AcroFormField tFormField in m_vFields)
            {
                tFormField.Validate(tDocMDPSig);
            }

            m_oDoc.CleanContext();
            m_oDoc.Documents.FirePageChanged(m_oDoc);
        }

        /// <summary>
        /// The factory methods are virtual so a derived form can supply its own field classes. The
        /// add methods in this class create every new field through them.
        /// </summary>
        internal virtual AcroFormField CreateAcroFormField(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormField(pDoc, this, pDict, pParent, flags);
        }

        internal virtual AcroFormFieldButtonCheckBox CreateAcroFormFieldButtonCheckBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldButtonCheckBox(pDoc, this, pDict, pParent, flags);
        }

        internal virtual AcroFormFieldButtonPushbutton CreateAcroFormFieldButtonPushbutton(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldButtonPushbutton(pDoc, this, pDict, pParent, flags);
        }

        internal virtual AcroFormFieldChoiceComboBox CreateAcroFormFieldChoiceComboBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldChoiceComboBox(pDoc, this, pDict, pParent, flags);
        }

        internal virtual AcroFormFieldChoiceListBox CreateAcroFormFieldChoiceListBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldChoiceListBox(pDoc, this, pDict, pParent, flags);
        }

        internal virtual AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldSignature(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Overload without a dictionary or flags; AddField uses it for new signature fields.
        /// </summary>
        internal virtual AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, AcroFormField pParent)
        {
            return new AcroFormFieldSignature(pDoc, this, pParent);
        }

        internal virtual AcroFormFieldText CreateAcroFormFieldText(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldText(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Forwards the call to each top-level field, which is expected to pass it to its own kids.
        /// </summary>
        internal void OnInvalidate()
        {
            foreach (AcroFormField tField in m_vFields)
            {
                tField.OnInvalidate();
            }
        }

        /// <summary>
        /// Adds the field tree of a widget found on a page to the form. It walks Parent links up to
        /// the root dictionary and builds a field from that root. The root reference is appended to
        /// the Fields array and the root field to m_vFields. The field for the widget's own
        /// reference, which may be a kid, is then found and gets the widget attached. Returns null
        /// when there is no root, when no field can be built, or when the reference cannot be found
        /// again.
        /// </summary>
        internal AcroFormField ResolveWidget(AnnotationWidget pWidget, PDFXRefPtr pPDFXRef)
        {
            PDFDictionary pFormDict = m_oDoc.GetObject(pPDFXRef) as PDFDictionary;
            // The walk stops at a dictionary with no Parent key or with an explicit null Parent.
            while (pFormDict != null && pFormDict.ContainsKey("Parent") && (pFormDict["Parent"] != PDFNull.PDF_NULL))
            {
                pFormDict = m_oDoc.GetObject(pFormDict["Parent"]) as PDFDictionary;
            }

            if (pFormDict == null)
                return null;

            m_iCount = -1;
            AcroFormField tField = AcroFormField.CreateFormField(m_oDoc, this, pFormDict.PDFXRefPtrRoot);
            if (tField == null)
                return null;

            // A signature field that already holds a signature is not registered here.
            if (tField is AcroFormFieldSignature && (tField as AcroFormFieldSignature).Signature != null)
            {
                return null;
            }

            // A missing P entry is filled with the widget's page after marking the dictionary
            // dirty.
            if (!pFormDict.ContainsKey("P"))
            {
                m_oDoc.WriteObjectDirty(pFormDict);
                pFormDict["P"] = pWidget.Page.PDFDictionary;
            }

            // The object holding the Fields array is marked dirty. That is the array's own
            // indirect object, or the form dictionary when the array is direct, or the catalog
            // when the form dictionary has no reference of its own. A missing array is created as
            // a new indirect object.
            PDFObject tFormFields = m_oPDFAcroForm["Fields"];
            PDFArray vFieldArray = null;
            if (tFormFields is PDFXRefPtr)
            {
                m_oDoc.WriteObjectDirty(tFormFields as PDFXRefPtr);
                vFieldArray = m_oDoc.GetObject(tFormFields) as PDFArray;
            }
            else if (tFormFields is PDFArray)
            {
                if (m_oPDFAcroForm.PDFXRefPtrRoot != null)
                    m_oDoc.WriteObjectDirty(m_oPDFAcroForm.PDFXRefPtrRoot);
                else
                    m_oDoc.WriteObjectDirty(m_oDoc.DocCatalog.PDFDictionary);
                vFieldArray = tFormFields as PDFArray;
            }
            else
            {
                vFieldArray = new PDFArray();
                m_oPDFAcroForm["Fields"] = m_oDoc.WriteObject(vFieldArray).PDFXRefPtrRoot;
            }

            vFieldArray.Add(pFormDict.PDFXRefPtrRoot);
            m_vFields.Add(tField);
            AcroFormField tAFField = GetAcroFormFieldByXRef(pPDFXRef);
            if (tAFField != null)
            {
                tAFField.AttachWidget(pWidget);
                return tAFField;
            }
            return null;
        }

        /// <summary>
        /// Returns DR[parentKey][key] when it is an indirect reference. Null when DR is missing,
        /// parentKey is absent, or the entry is not a reference.
        /// </summary>
        internal PDFXRefPtr GetXFAModuleDefault(string parentKey, string key)
        {
            if (m_oDefaultResources != null)
            {
                if (m_oDefaultResources.ContainsKey(parentKey))
                {
                    PDFDictionary module = m_oDoc.GetObject(m_oDefaultResources[parentKey]) as PDFDictionary;
                    if (module.ContainsKey(key))
                        return module[key] as PDFXRefPtr;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns false at the first field whose IsValueRequired is false, and true only when
        /// every enumerated field reports true; an empty form gives true.
        /// </summary>
        public bool CheckRequiredValue()
        {
            foreach (AcroFormField tFormField in this)
                if (tFormField.IsValueRequired == false)
                    return false;
            return true;
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sums each top-level field's terminal count on every call; unlike Count, it is not
        /// cached.
        /// </summary>
        public int CountTerminal
        {
            get
            {
                int count = 0;
                foreach (AcroFormField tField in m_vFields)
                {
                    count += tField.CountTerminal;
                }
                return count;
            }
        }

        /// <summary>
        /// The same index variable is passed by reference to each top-level field in turn, so
        /// whatever one field does to it carries over to the search in the next field.
        /// </summary>
        public AcroFormField GetNthTerminalField(int pIndex)
        {
            foreach (AcroFormField tField in m_vFields)
            {
                AcroFormField terminalField = tField.GetNthTerminalField(ref pIndex);
                if (terminalField != null)
                    return terminalField;
            }
            return null;
        }

        #endregion Methods

        #region IEnumerable Members
        /// <summary>
        /// Sums each top-level field's Count and caches the total until a change sets m_iCount back
        /// to -1. For example, top-level fields counting 2 and 3 give 5, and later calls return 5
        /// without walking the tree.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_iCount != -1)
                    return m_iCount;
                int iCount = 0;
                foreach (AcroFormField tField in m_vFields)
                    iCount += tField.Count;
                m_iCount = iCount;
                return iCount;

            }
        }

        /// <summary>
        /// Iterates m_vFields directly, so the list must not be changed while the enumeration is in
        /// progress.
        /// </summary>
        public IEnumerator<AcroFormField> GetEnumerator()
        {
            foreach (AcroFormField af in m_vFields)
            {
                foreach (AcroFormField afe in af)
                    yield return afe;
            }
            yield break;
        }

        /// <summary>
        /// The non-generic enumerator repeats the same walk and must be kept in step with the
        /// generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (AcroFormField af in m_vFields)
            {
                foreach (AcroFormField afe in af)
                    yield return afe;
            }
            yield break;
        }

        /// <summary>
        /// Finds the top-level field whose range holds index by subtracting each field's Count.
        /// With counts 2 and 3, index 3 skips the first field and asks the second for its index 1.
        /// An index past the total returns null.
        /// </summary>
        public AcroFormField this[int index]
        {
            get
            {
                foreach (AcroFormField tField in m_vFields)
                {
                    int iFieldCount = tField.Count;
                    if (iFieldCount > index)
                        return tField[index];

                    index -= iFieldCount;
                }
                return null;
            }
        }

        /// <summary>
        /// The first top-level subtree that recognises the reference wins; null when none does.
        /// ReorderCalcField resolves CO references through this.
        /// </summary>
        internal AcroFormField this[PDFXRefPtr pPDFXRef]
        {
            get
            {
                foreach (AcroFormField tField in m_vFields)
                {
                    AcroFormField tAFField = tField[pPDFXRef];
                    if (tAFField != null)
                        return tAFField;
                }
                return null;
            }
        }

        /// <summary>
        /// The name lookup behind the clash checks in FixFieldName, GenerateName and AddFormField;
        /// the first match in list order is returned.
        /// </summary>
        internal AcroFormField this[string name]
        {
            get
            {
                foreach (AcroFormField tField in m_vFields)
                {
                    AcroFormField tAFField = tField[name];
                    if (tAFField != null)
                        return tAFField;
                }
                return null;
            }
        }

        #endregion

        #region Calculation Methods

        /// <summary>
        /// The guard is set before the empty check, so the finally block clears it even when the
        /// method returns early. A calculation triggered from inside ProcessCalculate finds the
        /// guard set and returns at once. Fields are processed in calculation order.
        /// </summary>
        internal void CalculateFormFields(AcroFormField formField)
        {
            if (m_bIsCalculating)
                return;

            try
            {
                m_bIsCalculating = true;

                if (m_vCalcFields == null || m_vCalcFields.Count == 0)
                    return;

                foreach (AcroFormField afCalc in m_vCalcFields)
                    afCalc.ProcessCalculate(formField);
            }
            finally
            {
                m_bIsCalculating = false;
            }
        }

        /// <summary>
        /// Same guard and order as the other overload, but each field runs its stamp calculation
        /// with the given signature name and source document.
        /// </summary>
        internal void CalculateFormFields(bool skipNonSignature, string signatureName, Document stampSource)
        {
            if (m_bIsCalculating)
                return;

            try
            {
                m_bIsCalculating = true;

                if (m_vCalcFields == null || m_vCalcFields.Count == 0)
                    return;

                foreach (AcroFormField afCalc in m_vCalcFields)
                    afCalc.ProcessCalculateStamp(skipNonSignature, signatureName, stampSource);
            }
            finally
            {
                m_bIsCalculating = false;
            }
        }

        /// <summary>
        /// Removes the field from its parent. When the parent's Count is 1 or less afterwards, the
        /// parent is removed from its own parent in turn, and so on up the tree. Climbing stops at
        /// a parent that still has more, or at a top-level field. A top-level field is removed from
        /// m_vFields and from the Fields array. Neither Rebuild nor the CO entry is touched.
        /// </summary>
        public void DeleteField(AcroFormField pField)
        {
            m_iCount = -1;
            while (pField != null && pField.Parent != null)
            {
                AcroFormField tParent = pField.Parent;
                tParent.RemoveKid(pField);

                if (tParent.Count <= 1)
                {
                    pField = tParent;
                }
                else
                {
                    pField = null;
                }
            }

            if (pField != null)
            {
                m_vFields.Remove(pField);
                PDFArray tFieldArray = m_oDoc.GetObject(m_oPDFAcroForm["Fields"]) as PDFArray;
                if (tFieldArray != null)
                {
                    // The array's own reference is marked dirty, or the form dictionary's when the
                    // array is direct.
                    PDFXRefPtr tRef = tFieldArray.PDFXRefPtrRoot;
                    if (tRef == null)
                        tRef = m_oPDFAcroForm.PDFXRefPtrRoot;
                    m_oDoc.WriteObjectDirty(tRef);
                    tFieldArray.RemoveByXRef(pField.PDFDictionary.PDFXRefPtrRoot);
                }
            }
        }

        internal int GetIndexOfCalcField(AcroFormField key)
        {
            // Position in the calculation order, or -1 when key is not in it.
            return m_vCalcFields.IndexOf(key);
        }

        internal int CalcFieldCount()
        {
            return m_vCalcFields.Count;
        }

        /// <summary>
        /// Moves a CO reference to index, or inserts it there when it is not yet in CO; a negative
        /// index appends. Returns false, changing nothing, when the reference is already present
        /// and index is negative, or already sits at index. index counts after removal: moving A to
        /// 2 in [A, B, C] gives [B, C] and then [B, C, A]. If the reference resolves to no field,
        /// it is removed but not reinserted, and true is still returned.
        /// </summary>
        internal bool ReorderCalcField(PDFXRefPtr reoField, int index)
        {
            if (reoField == null)
                return false;

            PDFArray CO = m_oDoc.GetObject(m_oPDFAcroForm["CO"]) as PDFArray;

            if (CO != null)
            {
                int tIndex = CO.IndexOf(reoField);

                if (tIndex > -1 && index <= -1)
                    return false;
                if (index > -1 && tIndex == index)
                    return false;

                m_oDoc.WriteObjectDirty(CO.PDFXRefPtrRoot);
                if (tIndex > -1)
                {
                    CO.RemoveAt(tIndex);
                    // Removing at the same index relies on m_vCalcFields being in the same order
                    // as the CO array.
                    m_vCalcFields.RemoveAt(tIndex);
                }
            }
            else
            {
                m_oDoc.WriteObjectDirty(m_oPDFAcroForm.PDFXRefPtrRoot);
                // A missing CO array is created directly in the form dictionary after marking it
                // dirty.
                CO = new PDFArray();
                m_oPDFAcroForm["CO"] = CO;
            }
            if (index < 0)
                index = CO.Length;

            AcroFormField tField = this[reoField];
            if (tField != null)
            {
                CO.Insert(index, reoField);
                m_vCalcFields.Insert(index, tField);
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Bit values of the SigFlags entry: 1 marks that the document holds signature fields and 2
        /// that the file should only be changed by appending.
        /// </summary>
        [Flags]
        public enum SigFlagsEnum : int
        {
            SignaturesExist = 1 << 0,
            AppendOnly      = 1 << 1
        }
  
        #region Helpers
        /// <summary>
        /// Fields that share a full name are reset only once, at the first one met in enumeration
        /// order.
        /// </summary>
        public void ResetAll()
        {
            List<String> Fields = new List<String>();
            foreach (AcroFormField tField in this)
            {
                string name = tField.NameFull;
                if (!Fields.Contains(name))
                {
                    tField.ResetData();
                    Fields.Add(name);
                }
            }
        }

        /// <summary>
        /// True at the first enumerated field that is not a signature field; false for an empty
        /// form or one made only of signature fields.
        /// </summary>
        public bool HasNonSignature
        {
            get
            {
                foreach (AcroFormField field in this)
                {
                    if (!(field is AcroFormFieldSignature))
                        return true;
                }
                return false;
            }
        }
        #endregion
    }
}

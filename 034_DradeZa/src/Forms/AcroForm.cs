namespace DradeZa.Forms
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;
    using DradeZa.Annotations;
    using DradeZa.Forms.Signature;
    using DradeZa.JavaScript;
    using DradeZa.PDFTypes;
    using DradeZa.PDFTypes.Extended;
    using DradeZa.Properties;
    using DradeZa.Util;

    /// <summary>
    /// Represents a PDF Acroform
    /// </summary>
    /// <remarks>
    /// Directly represents &lt; 0-Document - PDFCatalog - AcroForm &gt; when loaded.
    /// </remarks>
    public partial class AcroForm : IEnumerable
    {
        #region KEYS
        internal const String KEY_FIELDS = "Fields";
        private const String KEY_NEEDAPPEARANCES = "NeedAppearances";
        private const String KEY_SIGFLAGS = "SigFlags";
        internal const String KEY_CO = "CO";
        internal const String KEY_DR = "DR";
        internal const String KEY_DA = "DA";
        private const String KEY_Q = "Q";
        internal const String KEY_XFA = "XFA";
        protected const string KEY_XFA_PDFSECURITY = "PDFSecurity";
        #endregion

        #region Fields
        /// <summary>
        /// The parent document
        /// </summary>
        protected Document m_oDoc;
        /// <summary>
        /// The AcroForm dictionary
        /// </summary>
        internal PDFDictionary m_oDict;
        /// <summary>
        /// The fields
        /// </summary>
        protected List<AcroFormField> m_oFields;
        /// <summary>
        /// The total count
        /// </summary>
        protected int m_iTotalCount;

        private bool m_bProcessingCalculations;

        private bool m_bNeedAppearances;
        /// <summary>
        /// <see cref="SigFlagsEnum"/>
        /// </summary>
        protected SigFlagsEnum m_eSigFlags;

        private List<AcroFormField> m_oCalculationFields;
        /// <summary>
        /// The default resources dictionary
        /// </summary>
        protected PDFDictionary m_oDefaultResources;

        private CancellationTokenSource _cts;
        #endregion
        /// <summary>
        /// The root fields of this form
        /// </summary>
        public List<AcroFormField> Fields { get { return m_oFields; } }

        /// <summary>
        /// All calculation fields
        /// </summary>
        public IEnumerable<AcroFormField> CalculationFields { get { return m_oCalculationFields; } }

        /// <summary>
        /// SigFlagsEnum
        /// </summary>
        [Flags]
        public enum SigFlagsEnum
        {
            /// <summary>
            /// SignaturesExist
            /// </summary>
            SignaturesExist = 1,
            /// <summary>
            /// AppendOnly (A pdf has to be saved and will be manipulated to be appended only if this flag is set to true. This is for sending PDF files while keeping the signatures' validity.)
            /// </summary>
            AppendOnly = 2
        }

        #region Constructor/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDoc">Document reference</param>
        /// <param name="pDict">PDFDictionary reference</param>
        internal AcroForm(Document pDoc, PDFDictionary pDict)
        {
            m_oDoc = pDoc;
            m_oDict = pDict;
            // -1 marks the field count as not yet computed.
            m_iTotalCount = -1;

            m_bProcessingCalculations = false;

            Parse();
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pDoc">Document reference</param>
        internal AcroForm(Document pDoc)
        {
            m_oDoc = pDoc;
            m_oDict = new PDFDictionary();
            m_iTotalCount = -1;

            m_bProcessingCalculations = false;

            // The new empty form dictionary is registered with the document so it gets an object
            // reference.
            m_oDoc.Add(m_oDict);
        }
        #endregion

        #region Calculations & Actions
        /// <summary>
        /// Add a FormField to this Form's Calculation Order
        /// </summary>
        /// <param name="formField">The AcroFormField</param>
        /// <param name="pRebuild">Do Rebuild</param>
        public void AddCalculationField(AcroFormField formField, Boolean pRebuild = true)
        {
            if (m_oCalculationFields == null)
            {
                m_oCalculationFields = new List<AcroFormField>();
            }

            // Membership is by reference, so adding the same field twice does nothing and skips
            // the rebuild.
            foreach (AcroFormField aff in m_oCalculationFields)
            {
                if (aff == formField)
                {
                    return;
                }
            }

            m_oCalculationFields.Add(formField);

            if (pRebuild)
            {
                this.Rebuild();
            }
        }

        /// <summary>
        /// Remove a FormField from this Form's Calculation Order
        /// </summary>
        /// <param name="formField">The AcroFormField</param>
        public void RemoveCalculationField(AcroFormField formField)
        {
            if (m_oCalculationFields == null)
            {
                return;
            }

            foreach (AcroFormField aff in m_oCalculationFields)
            {
                if (aff == formField)
                {
                    // Leaving right after Remove keeps the modified list from being enumerated
                    // further.
                    m_oCalculationFields.Remove(aff);
                    this.Rebuild();
                    return;
                }
            }
        }

        /// <summary>
        /// Reorder the calculation fields
        /// </summary>
        /// <param name="formFields">This new enumeration of fields</param>
        public void ReorderCalculationFields(IEnumerable<AcroFormField> formFields)
        {
            if (null == formFields)
            {
                throw new ArgumentNullException();
            }

            // Without an existing calculation list, reordering does nothing, even for a non-empty
            // input.
            if (m_oCalculationFields == null)
            {
                return;
            }

            m_oCalculationFields.Clear();
            m_oCalculationFields.AddRange(formFields);

            this.Rebuild();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Get PDF Dictionary
        /// </summary>
        internal PDFDictionary Dict
        {
            get
            {
                return m_oDict;
            }
        }

        /// <summary>
        /// Need Appearance Generation
        /// </summary>
        public virtual bool NeedAppearances
        {
            get
            {
                return m_bNeedAppearances;
            }
            set
            {
                // The form dictionary is marked as edited before it is changed, so the change is
                // saved.
                m_oDoc.Edit(m_oDict);

                m_bNeedAppearances = value;
                if (m_bNeedAppearances)
                {
                    m_oDict[KEY_NEEDAPPEARANCES] = new PDFBool(true);
                }
                else
                {
                    m_oDict.Remove(KEY_NEEDAPPEARANCES);
                }
            }
        }

        /// <summary>
        /// Signature Flags for Signature Fields
        /// </summary>
        public SigFlagsEnum SigFlags
        {
            get { return m_eSigFlags; }
            set { m_eSigFlags = value; }
        }

        /// <summary>
        /// Specifies whether Signature violates its MDP setting
        /// </summary>
        public bool IsSignedAppendOnly
        {
            // This is a bit test against the flags read from or written to SigFlags.
            get { return (SigFlagsEnum.AppendOnly & m_eSigFlags) > 0; }
        }

        /// <summary>
        /// Specifies whether the document is signed
        /// </summary>
        public bool IsSignedForm
        {
            get { return (SigFlagsEnum.SignaturesExist & m_eSigFlags) > 0; }
        }
        #endregion

        #region Need Appearances
        /// <summary>
        /// Set off need appearances
        /// </summary>
        /// <returns>true if need appearances was switched off</returns>
        public bool SetNeedAppearancesOff()
        {
            if (!m_bNeedAppearances)
            {
                return false;
            }

            foreach (Page page in m_oDoc.DocCatalog.Pages)
            {
                // Annotations on every page are loaded first, so each field's widget is available
                // when appearances are regenerated.
                page.Annotations.Load(false, true);
            }

            foreach (var field in this)
            {
                // Signature appearances are not regenerated.
                if (field is AcroFormFieldSignature)
                {
                    continue;
                }

                AnnotationWidget widget = field.Widget;
                if (widget != null)
                {
                    widget.Edit();
                    widget.Rebuild();
                }
            }

            // Only the in-memory flag is cleared here. The dictionary key is removed on the next
            // Rebuild or NeedAppearances assignment.
            m_bNeedAppearances = false;
            return true;
        }
        #endregion

        #region Fields
        /// <summary>
        /// Generate a title for pField and make sure it doesn't overlap with any other field name.
        /// Note that it doesn't fix the input.
        /// If you don't want to autogenerate the title please use pField.NamePartial and not this function.
        /// </summary>
        /// <param name="pField">The new form field</param>
        /// <param name="pPrefix">A field name should consist of its prefix + a unique number</param>
        protected void GenerateTitle(AcroFormField pField, String pPrefix)
        {
            int number = 1;
            Type fieldType = pField.GetType();

            string name = null;        // note that will be overwritten!
            if (m_oFields != null)
            {
                foreach (AcroFormField obj in m_oFields)
                {
                    // Only root fields of exactly the same runtime type are counted. Check boxes
                    // count only roots with the same Radio setting, so radio groups and plain
                    // check boxes are numbered separately.
                    if (obj.GetType() == fieldType)
                    {
                        if (!(pField is AcroFormFieldButtonCheckBox))
                        {
                            ++number;
                        }
                        else if (((AcroFormFieldButtonCheckBox)pField).Radio == ((AcroFormFieldButtonCheckBox)obj).Radio)
                        {
                            ++number;
                        }
                    }
                }
                // The start number is one past the count, then steps up while the full name is
                // taken. Example: two text roots -> prefix+"3", or prefix+"4" if "3" is already
                // used.
                name = pPrefix + number;
                // search for free title
                while (this[name] != null)
                {
                    ++number;
                    name = pPrefix + number;
                }
            }
            else
            {
                name = pPrefix + number;
            }

            // Partial and full name are set to the same value, which matches a root field with no
            // parent.
            pField.NamePartial = name;
            pField.NameFull = name;
        }

        private void AddKids(List<AcroFormField> fields, AcroFormField field)
        {
            if (field.Kids == null)
            {
                return;
            }

            // Kids are collected at every depth, but only check-box kids are added. The recursion
            // still descends through kids of other types.
            foreach (var kid in field.Kids)
            {
                if (kid is AcroFormFieldButtonCheckBox)
                {
                    fields.Add(kid);
                }

                AddKids(fields, kid);
            }
        }

        /// <summary>
        /// Generate a choice value for the radio buttons,
        /// doesnt't care whether a field is a radio button or a checkbox since this is called with all check box rooted fields
        /// </summary>
        /// <param name="fields">The fields</param>
        /// <param name="pPrefix">a prefix</param>
        /// <returns>a choice value not used by any radio button</returns>
        public string GenerateChoice(List<AcroFormField> fields, String pPrefix)
        {
            if (fields == null)
            {
                // With no fields the first candidate is returned without any search.
                return pPrefix + "1";
            }

            // add all children if checkbox
            List<AcroFormField> rootedFields = new List<AcroFormField>();
            foreach (AcroFormField field in fields)
            {
                if (field is AcroFormFieldButtonCheckBox)
                {
                    rootedFields.Add(field);
                }

                AddKids(rootedFields, field);
            }

            string name = String.Empty;

            List<String> options = new List<String>();

            foreach (AcroFormField obj in rootedFields)
            {
                if (obj is AcroFormFieldButtonCheckBox)
                {
                    AcroFormFieldButtonCheckBox checkbox = obj as AcroFormFieldButtonCheckBox;
                    if (checkbox.Radio)
                    {
                        // Opt entries take precedence. The widget's on-state or export value is
                        // used only when there are none.
                        if (checkbox.Options != null && checkbox.Options.Count > 0)
                        {
                            // the field has /Opt entries with the radio button choices, add these entries
                            foreach (string value in checkbox.Options)
                            {
                                options.Add(value);
                            }
                        }
                        else if (checkbox.Widget != null)
                        {
                            // no /Opt entry, take the ASON as radio button choice
                            string choice = checkbox.Widget.GetASONValue(); // ASON
                            if (choice == null)
                            {
                                choice = checkbox.Widget.ExportValue;
                            }

                            options.Add(choice);
                        }
                    }
                }
            }

            bool repeat = false;
            int number = 1;
            // The first prefix+n, counting from 1, that matches no collected radio option is
            // returned.
            do
            {
                repeat = false;
                name = pPrefix + (number++);
                foreach (string value in options)
                {
                    if (value == name)
                    {
                        repeat = true;
                        break;
                    }
                }
            }
            while (repeat);

            return name;
        }

        /// <summary>
        /// Generate a title for pField and make sure it doesn't overlap with any other field name.
        /// </summary>
        /// <param name="pField">the field</param>
        /// <param name="pPrefix">a prefix for the name</param>
        /// <returns>a generated name</returns>
        /// <remarks>do not change the /T of the field since we're only generating a name which later is added to the /Opt array</remarks>
        public String GenerateName(AcroFormField pField, String pPrefix)
        {
            return this.GenerateName(pField, pPrefix, 0);
        }

        /// <summary>
        /// Generate a title for pField and make sure it doesn't overlap with any other field name.
        /// </summary>
        /// <param name="pField">The new form field</param>
        /// <param name="pPrefix">A field name should consist of its prefix + a unique number</param>
        /// <param name="substract">Subtract from the counted numbers</param>
        /// <returns>a generated name</returns>
        /// <remarks>do not change the /T of the field since we're only generating a name which later is added to the /Opt array</remarks>
        public String GenerateName(AcroFormField pField, String pPrefix, int substract)
        {
            int number = 1;
            Type fieldType = pField.GetType();

            string name = null;        // note that will be overwritten!
            if (m_oFields != null)
            {
                foreach (AcroFormField obj in m_oFields)
                {
                    if (obj.GetType() == fieldType)
                    {
                        if (!(pField is AcroFormFieldButtonCheckBox))
                        {
                            ++number;
                        }
                        else if (((AcroFormFieldButtonCheckBox)pField).Radio == ((AcroFormFieldButtonCheckBox)obj).Radio)
                        {
                            ++number;
                        }
                    }
                }

                // The offset is applied before the free-name search, so the start number can drop
                // below 1. Example: count 1, offset 2 -> start at prefix+"0".
                number -= substract;

                name = pPrefix + number;
                // search for free title
                while (this[name] != null)
                {
                    ++number;
                    name = pPrefix + number;
                }
            }
            else
            {
                name = pPrefix + number;
            }

            return name;
        }

        /// <summary>
        /// Add a Field Action
        /// </summary>
        /// <param name="activePage">Active Page</param>
        /// <param name="groupName">Field Name</param>
        /// <param name="flags">Field Flags</param>
        /// <returns>The Added Field</returns>
        public AcroFormField AddGroupField(Page activePage, string groupName, int flags)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;

            PDFDictionary pDict = new PDFDictionary();
            // The field is built with no parent, so the Parent check below always adds it as a new
            // root.
            pField = this.CreateAcroFormFieldButtonCheckBox(this.m_oDoc, pDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            pField.Dict["FT"] = new PDFName("Btn", false);
            pField.Dict["Ff"] = new PDFNumberInt(flags);
            pField.Dict["T"] = new PDFTextString(groupName).Encode();
            pField.NameFull = groupName;
            pField.NamePartial = groupName;

            // The field dictionary is added to the document before Rebuild writes its reference
            // into Fields.
            m_oDoc.Add(pField.Dict);

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            Rebuild();

            return pField;
        }

        /// <summary>
        /// Add a Text Field Action
        /// </summary>
        /// <param name="activePage">Active Page</param>
        /// <param name="groupName">Field Name</param>
        /// <param name="flags">Field Flags</param>
        /// <returns>The Added Field</returns>
        public AcroFormField AddTextGroupField(Page activePage, string groupName, int flags)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;

            PDFDictionary pDict = new PDFDictionary();
            pField = this.CreateAcroFormFieldText(this.m_oDoc, pDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            pField.Dict["FT"] = new PDFName("Tx", false);
            pField.Dict["Ff"] = new PDFNumberInt(flags);
            pField.Dict["T"] = new PDFTextString(groupName).Encode();
            pField.NameFull = groupName;
            pField.NamePartial = groupName;

            m_oDoc.Add(pField.Dict);

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            Rebuild();

            return pField;
        }

        /// <summary>
        /// Add a Push Button Field
        /// </summary>
        /// <param name="activePage">Page</param>
        /// <param name="groupName">Field Name</param>
        /// <param name="flags">Flags</param>
        /// <returns>Field</returns>
        public AcroFormField AddPushButtonGroupField(Page activePage, string groupName, int flags)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;

            PDFDictionary pDict = new PDFDictionary();
            pField = this.CreateAcroFormFieldButtonPushbutton(this.m_oDoc, pDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            pField.Dict["FT"] = new PDFName("Btn", false);
            pField.Dict["Ff"] = new PDFNumberInt(flags);
            pField.Dict["T"] = new PDFTextString(groupName).Encode();
            pField.NameFull = groupName;
            pField.NamePartial = groupName;

            m_oDoc.Add(pField.Dict);

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            Rebuild();

            return pField;
        }

        /// <summary>
        /// Add a Combo Field
        /// </summary>
        /// <param name="activePage">Page</param>
        /// <param name="groupName">Field Name</param>
        /// <param name="flags">Flags</param>
        /// <returns>Field</returns>
        public AcroFormField AddComboBoxGroupField(Page activePage, string groupName, int flags)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;

            PDFDictionary pDict = new PDFDictionary();
            pField = this.CreateAcroFormFieldChoiceComboBox(this.m_oDoc, pDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            pField.Dict["FT"] = new PDFName("Ch", false);
            pField.Dict["Ff"] = new PDFNumberInt(flags);
            pField.Dict["T"] = new PDFTextString(groupName).Encode();
            pField.NameFull = groupName;
            pField.NamePartial = groupName;

            m_oDoc.Add(pField.Dict);

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            Rebuild();

            return pField;
        }

        /// <summary>
        /// Ensure that fields are created
        /// </summary>
        public void EnsureFields()
        {
            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }
        }

        /// <summary>
        /// Add a List Field
        /// </summary>
        /// <param name="activePage">Page</param>
        /// <param name="groupName">Field Name</param>
        /// <param name="flags">Flags</param>
        /// <returns>Field</returns>
        public AcroFormField AddListGroupField(Page activePage, string groupName, int flags)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;

            PDFDictionary pDict = new PDFDictionary();
            pField = this.CreateAcroFormFieldChoiceListBox(this.m_oDoc, pDict, null, (AcroFormField.FormFieldFlagsEnum)flags);
            pField.Dict["FT"] = new PDFName("Ch", false);
            pField.Dict["Ff"] = new PDFNumberInt(flags);
            pField.Dict["T"] = new PDFTextString(groupName).Encode();
            pField.NameFull = groupName;
            pField.NamePartial = groupName;

            m_oDoc.Add(pField.Dict);

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            Rebuild();

            return pField;
        }

        /// <summary>
        /// Add Field
        /// </summary>
        /// <param name="pType">Type</param>
        /// <param name="pPage">Page</param>
        /// <returns>Field</returns>
        public virtual AcroFormField AddField(FormFieldTypeEnu pType, Page pPage)
        {
            m_iTotalCount = -1;
            Edit();

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            AcroFormField pField = null;
            switch (pType)
            {
                case FormFieldTypeEnu.Signature:
                    pField = this.CreateAcroFormFieldSignature(this.m_oDoc, null);
                    // Adding a signature field sets SignaturesExist in memory. It is written out
                    // by the Rebuild at the end.
                    m_eSigFlags |= SigFlagsEnum.SignaturesExist;
                    // Set title (name) of field to Signature1, Signature2,...
                    GenerateTitle(pField, Resources.StrAcroformSignatureName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget signatureWidget = pPage.Annotations.AddWidget(pField);

                    signatureWidget.Dict["FT"] = new PDFName("Sig", false);
                    break;
                case FormFieldTypeEnu.Text:
                    PDFDictionary pDictText = new PDFDictionary();
                    pField = this.CreateAcroFormFieldText(this.m_oDoc, pDictText, null, AcroFormField.FormFieldFlagsEnum.None);
                    GenerateTitle(pField, Resources.StrLineCompText);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget textWidget = pPage.Annotations.AddWidget(pField);

                    textWidget.Dict["FT"] = new PDFName("Tx", false);
                    break;
                case FormFieldTypeEnu.Pushbutton:
                    PDFDictionary pDictPB = new PDFDictionary();
                    pField = this.CreateAcroFormFieldButtonPushbutton(this.m_oDoc, pDictPB, null, AcroFormField.FormFieldFlagsEnum.Pushbutton);
                    GenerateTitle(pField, Resources.StrAcroformButtonName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget buttonWidget = pPage.Annotations.AddWidget(pField);

                    buttonWidget.Dict["FT"] = new PDFName("Btn", false);
                    buttonWidget.BackgroundColor = BBColor.LightGray;
                    buttonWidget.CaptionNormal = Resources.StrButton;
                    buttonWidget.BorderStyle = Annotation.BorderStyleEnu.Beveled;
                    buttonWidget.BorderColor = BBColor.Black;
                    buttonWidget.BorderWidth = 1.0f;
                    break;
                case FormFieldTypeEnu.Listbox:
                    PDFDictionary pDictLB = new PDFDictionary();
                    pField = this.CreateAcroFormFieldChoiceListBox(this.m_oDoc, pDictLB, null, AcroFormField.FormFieldFlagsEnum.None);
                    GenerateTitle(pField, Resources.StrAcroformListBoxName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget listWidget = pPage.Annotations.AddWidget(pField);

                    listWidget.Dict["FT"] = new PDFName("Ch", false);
                    break;
                case FormFieldTypeEnu.Combobox:
                    PDFDictionary pDictCB = new PDFDictionary();
                    pField = this.CreateAcroFormFieldChoiceComboBox(this.m_oDoc, pDictCB, null, AcroFormField.FormFieldFlagsEnum.None);
                    GenerateTitle(pField, Resources.StrAcroformComboBoxName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget comboWidget = pPage.Annotations.AddWidget(pField);

                    comboWidget.Dict["FT"] = new PDFName("Ch", false);
                    break;
                case FormFieldTypeEnu.Checkbox:
                    PDFDictionary pDictCheckbox = new PDFDictionary();
                    pField = this.CreateAcroFormFieldButtonCheckBox(this.m_oDoc, pDictCheckbox, null, AcroFormField.FormFieldFlagsEnum.None);

                    GenerateTitle(pField, Resources.StrAcroformCheckBoxName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget checkboxWidget = pPage.Annotations.AddWidget(pField);

                    checkboxWidget.Dict["FT"] = new PDFName("Btn", false);
                    // The check box starts in the Off appearance state, which means unchecked.
                    checkboxWidget.Dict["AS"] = new PDFName("Off", false);
                    checkboxWidget.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    checkboxWidget.BorderColor = BBColor.Black;
                    checkboxWidget.BorderWidth = 1.0f;
                    break;
                case FormFieldTypeEnu.Radiobutton:
                    PDFDictionary pDictRadiobutton = new PDFDictionary();
                    // Note NoToggleToOff flag is required for proper functionality in Acrobat
                    pField = this.CreateAcroFormFieldButtonCheckBox(this.m_oDoc, pDictRadiobutton, null, AcroFormField.FormFieldFlagsEnum.NoToggleToOff | AcroFormField.FormFieldFlagsEnum.Radio | AcroFormField.FormFieldFlagsEnum.RadiosInUnison);
                    GenerateTitle(pField, Resources.StrAcroformRadioButtonGroupName);

                    m_oDoc.Add(pField.Dict);

                    if (pField.Parent == null)
                    {
                        m_oFields.Add(pField);
                    }

                    // create widget annotation for field
                    AnnotationWidget radioWidget = pPage.Annotations.AddWidget(pField);

                    radioWidget.BorderStyle = Annotation.BorderStyleEnu.Solid;
                    radioWidget.BorderColor = BBColor.Black;
                    radioWidget.BorderWidth = 1.0f;

                    string tempOption;
                    // The widget is put in its Off state, so no radio option is selected at first.
                    radioWidget.TrySetAS(false, "", out tempOption); //set Off state
                    break;
                default:
                    // Any other field type throws, and nothing is registered for it.
                    throw new Exception("Feature Not Implemented");
            }

            Rebuild();

            return pField;
        }

        internal AcroFormField AddField(PDFXRefPtr pObjPtr, Boolean pRebuild, Boolean pFixCollisions = false)
        {
            m_iTotalCount = -1;
            Edit();

            AcroFormField pField = AcroFormField.FromPDFObject(m_oDoc, this, pObjPtr);

            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            var fixCollision = false;

            if (pFixCollisions)
            {
                String name = pField.NameFull;
                var i = 0;
                
                while (this[name] != null)
                {
                    // Suffixes count up until the full name is free. Example: "Name" taken,
                    // "Name#1" taken -> "Name#2".
                    name = pField.NameFull + "#" + (++i);
                }

                if (name != pField.NameFull)
                {
                    fixCollision = true;
                    pField.Edit();
                    // The suffix goes on the partial name and the full name is then derived again,
                    // so a field with a parent keeps its parent prefix.
                    pField.NamePartial = pField.NamePartial + "#" + i;
                    pField.RefreshNameFull();
                    pField.Rebuild();
                }
            }

            if (pField.Parent == null)
            {
                m_oFields.Add(pField);
            }

            // A renamed field already rebuilt itself, so the form rebuild is skipped in that case.
            if (pRebuild && !fixCollision)
            {
                Rebuild();
            }

            return pField;
        }

        
        internal AcroFormField AddField(AcroFormField pFormField)
        {
            m_iTotalCount = -1;
            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            if (pFormField.Parent == null)
            {
                m_oFields.Add(pFormField);
            }

            // This overload appends the reference directly to the existing Fields array instead of
            // calling Rebuild. The array is created when it is missing.
            PDFArray pFields = m_oDoc.GetXRefItem(m_oDict[KEY_FIELDS]) as PDFArray;
            if (pFields == null)
            {
                pFields = new PDFArray();
                m_oDict[KEY_FIELDS] = pFields;
            }

            // The array's owning root object must be marked as edited before it is mutated.
            m_oDoc.Edit(pFields.PDFXRefPtrRoot);
            pFields.Add(pFormField.Dict.PDFXRefPtr);

            return pFormField;
        }

        internal void RemoveField(AcroFormField pFormField)
        {
            m_iTotalCount = -1;
            if (m_oFields == null)
            {
                m_oFields = new List<AcroFormField>();
            }

            m_oFields.Remove(pFormField);

            PDFArray pFields = m_oDoc.GetXRefItem(m_oDict[KEY_FIELDS]) as PDFArray;
            if (pFields == null)
            {
                pFields = new PDFArray();
                m_oDict[KEY_FIELDS] = pFields;
            }

            m_oDoc.Edit(pFields.PDFXRefPtrRoot);
            pFields.Remove(pFormField.Dict.PDFXRefPtr);

            ClearSigFlagIfNoDigSigFieldLeft();
        }

        /// <summary>
        /// adds a signature field to the document
        /// </summary>
        /// <returns>The created new AcroFormFieldSignature signature field</returns>
        public AcroFormFieldSignature AddDocumentSignatureField()
        {
            // The hidden document signature widget always goes on the first page.
            Page pageForWidget = m_oDoc.DocCatalog.Pages[0];

            AcroFormFieldSignature signatureField = this.AddField(FormFieldTypeEnu.Signature, pageForWidget) as AcroFormFieldSignature;

            AnnotationWidget annotation = signatureField.Widget;
            // The empty rectangle gives the widget no visible area.
            annotation.RectangleF = BBRectangleF.Empty;
            annotation.Rebuild();

            return signatureField;
        }

        /// <summary>
        /// Remove signature from all signature fields.
        /// </summary>
        public void ClearAllSignatures()
        {
            // Only root fields are checked here.
            foreach (AcroFormField field in this.m_oFields)
            {
                if (field is AcroFormFieldSignature)
                {
                    (field as AcroFormFieldSignature).Clear();
                }
            }

            // clear append only flag
            m_eSigFlags &= ~SigFlagsEnum.AppendOnly;

            // Every signature was cleared above, so no remaining signature has to be skipped.
            m_oDoc.DocCatalog.ClearPermsDocMDP(0); // all ds are cleared here, hence set 0 as counterForSkip param

            Rebuild();
            m_oDoc.Documents.DoAcroFormInvalidate(m_oDoc);
        }

        /// <summary>
        /// Remove Signature on AcroFormFieldSignature
        /// </summary>
        /// <param name="pSignatureField">The signature field to clear</param>
        public void ClearSignature(AcroFormFieldSignature pSignatureField)
        {
            if (pSignatureField == null)
            {
                return;
            }

            ClearSignature(pSignatureField.Signature);
        }

        /// <summary>
        /// Remove signature data.
        /// </summary>
        /// <param name="pSignature">DigitalSignature</param>
        public void ClearSignature(DigitalSignature pSignature)
        {
            if (pSignature == null)
            {
                return;
            }

            //obtain information before signature is removed
            // is certification signature
            bool isCertificationSignature = (pSignature == m_oDoc.DocCatalog.PermsDocMDP && pSignature.IsCertification);

            int counterForSkip = 0;

            foreach (var field in this.m_oFields)
            {
                if (field is AcroFormFieldSignature)
                {
                    AcroFormFieldSignature sigField = field as AcroFormFieldSignature;
                    if (pSignature == sigField.Signature)
                    {
                        sigField.Clear();
                    }
                    else if (sigField.Signature != null)
                    {
                        // Counts the other signature fields that still hold a signature. This
                        // count is passed on when the certification is cleared.
                        counterForSkip++;
                    }
                }
            }

            // When no other signature remains, AppendOnly is cleared and the document signature
            // type is reset.
            if (counterForSkip == 0)
            {
                m_eSigFlags &= ~SigFlagsEnum.AppendOnly;

                // At least the signature we remove is included in manifest, so ResetDigitalSignatureType() has to be called
                m_oDoc.DocSecurityFlags.ResetDigitalSignatureType(0); // no digital signature in document, hence set 0 as counter for SetDigitalSignatureType() '
            }

            if (isCertificationSignature)
            {
                m_oDoc.DocCatalog.ClearPermsDocMDP(counterForSkip);
            }

            Rebuild();
            m_oDoc.Documents.DoAcroFormInvalidate(m_oDoc);
        }

        /// <summary>
        /// Generate a field list from a PDFArray
        /// </summary>
        /// <param name="pPDFObject">arbitrary PDFObject should be array</param>
        /// <returns>a list of full qualified field names contained in the array</returns>
        internal List<String> GenerateFieldList(PDFObject pPDFObject)
        {
            List<String> fieldList = new List<String>();

            PDFArray calcOrder = m_oDoc.GetXRefItem(pPDFObject) as PDFArray;
            if (calcOrder != null)
            {
                // Entries may be field references, which become the resolved full name, or
                // strings, which are taken as names. Unresolved references and other items are
                // skipped.
                foreach (var item in calcOrder)
                {
                    if (item is PDFXRefPtr)
                    {
                        AcroFormField formField = this.Lookup(item as PDFXRefPtr);
                        if (formField != null)
                        {
                            fieldList.Add(formField.NameFull);
                        }
                    }
                    else if (item is PDFString)
                    {
                        fieldList.Add(new PDFTextString(item as PDFString).Value);
                    }
                }

                return fieldList;
            }

            // A missing or non-array object gives null, not an empty list.
            return null;
        }

        internal virtual void Save()
        {
            // do nothing
        }

        internal virtual void Parse()
        {
            m_oDefaultResources = m_oDoc.GetXRefItem(m_oDict[KEY_DR]) as PDFDictionary;
            m_oFields = new List<AcroFormField>();
            PDFArray pFields = m_oDoc.GetXRefItem(m_oDict[KEY_FIELDS]) as PDFArray;

            bool inTransaction = false;

            if (pFields != null)
            {
                for (int i = 0; i < pFields.Length; i++)
                {
                    PDFDictionary pFieldDict = m_oDoc.GetXRefItem(pFields[i]) as PDFDictionary;
                    // A Fields entry that is not a dictionary, or that has a Parent, is not a root
                    // field. It is dropped from the Fields array inside its own transaction and
                    // never becomes an AcroFormField.
                    if (pFieldDict == null || pFieldDict.ContainsKey("Parent"))
                    {
                        // fix broken document: either not a dict or not a root field
                        try
                        {
                            // no readlock here since we're parsing
                            m_oDoc.TransactionStart("*", DocTransRebuildEnum.doc, null);
                            inTransaction = true;

                            PDFObject pPDFObj = m_oDict[KEY_FIELDS];
                            if (pPDFObj is PDFXRefPtr)
                            {
                                m_oDoc.Edit(pPDFObj as PDFXRefPtr);
                            }
                            else if (pPDFObj is PDFArray)
                            {
                                m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
                            }

                            // Removing the entry shifts every later element down by one, so the
                            // index steps back to read the element that now sits at this position.
                            pFields.RemoveAt(i--);
                            m_oDoc.TransactionEnd();
                            inTransaction = false;
                        }
                        catch (Exception ex)
                        {
                            PDFUtil.Report.Err(ex);
                            if (inTransaction)
                            {
                                // Only a transaction that was actually started is cancelled. The
                                // failing entry stays in the array and parsing goes on with the
                                // next one.
                                m_oDoc.TransactionCancel(true);
                            }
                        }

                        continue;
                    }

                    AcroFormField pField = AcroFormField.FromPDFObject(m_oDoc, this, pFieldDict);
                    if (pField != null)
                    {
                        m_oFields.Add(pField);
                    }
                }
            }

            PDFBool pNeedAppearance = m_oDoc.GetXRefItem(m_oDict[KEY_NEEDAPPEARANCES]) as PDFBool;
            m_bNeedAppearances = (pNeedAppearance != null) ? pNeedAppearance.Value : false;

            // Get SigFlags
            PDFNumber sigFlags = m_oDoc.GetXRefItem(m_oDict[KEY_SIGFLAGS]) as PDFNumber;
            // The raw number is cast as is. Bits beyond the two defined flags are kept and written
            // back unchanged by Rebuild.
            m_eSigFlags = (sigFlags != null) ? (SigFlagsEnum)sigFlags.ValueInt : default(SigFlagsEnum);

            // load CO array with root fields
            m_oCalculationFields = new List<AcroFormField>();
            PDFArray pCalculateOrder = m_oDoc.GetXRefItem(m_oDict[KEY_CO]) as PDFArray;
            if (pCalculateOrder != null)
            {
                // Only indirect references that resolve to a known field enter the calculation
                // order. Other entries are ignored.
                for (int i = 0; i < pCalculateOrder.Length; i++)
                {
                    PDFXRefPtr pPtr = pCalculateOrder[i] as PDFXRefPtr;
                    if (pPtr != null)
                    {
                        AcroFormField pField = Lookup(pPtr);
                        if (pField != null)
                        {
                            m_oCalculationFields.Add(pField);
                        }
                    }
                }
            }

            // Scripts see the newly parsed fields because they are reloaded after parsing.
            if (m_oDoc.HasJavaScriptContext)
            {
                var jsContext = m_oDoc.JavaScriptContext;
                if (jsContext != null)
                {
                    jsContext.JSDoc.ReloadFields(this);
                }
            }
        }

        /// <summary>
        /// Gets if this form is XFA.  If the form is XFA, then the following methods should be considered read-only: AddGroupField(), AddListGroupField(), AddComboBoxGroupField(), AddTextGroupField(), AddPushButtonGroupField().
        /// </summary>
        public virtual Boolean IsXFAForm { get { return false; } }

        /// <summary>
        /// Gets if the form is XFA Dynamic.
        /// </summary>
        public virtual Boolean IsDynamicXFA { get { return false; } }
        #endregion

        #region Functions
        /// <summary>
        /// Edit the PDF Catalog
        /// </summary>
        protected void Edit()
        {
            m_iTotalCount = -1;

            if (m_oDict != null)
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);
            }
        }

        /// <summary>
        /// Rebuild the Acro Form object
        /// </summary>
        internal void Rebuild()
        {
            Rebuild(null);
        }

        /// <summary>
        /// Rebuild the entire Acro Form object and merge the values of the flags
        /// </summary>
        /// <param name="pMergeAcroFormDict">The AcroFormDict to merge into this one</param>
        internal void Rebuild(PDFDictionary pMergeAcroFormDict)
        {
            Edit();

            // The Fields array is rebuilt from m_oFields in list order, so m_oFields is the source
            // of truth for root order and replaces whatever the array held before.
            PDFArray pFields = new PDFArray();
            foreach (AcroFormField pField in m_oFields)
            {
                pFields.Add(pField.m_oDict.PDFXRefPtr);
            }

            m_oDict[KEY_FIELDS] = pFields;

            if (m_bNeedAppearances)
            {
                m_oDict[KEY_NEEDAPPEARANCES] = new PDFBool(true);
            }
            else
            {
                m_oDict.Remove(KEY_NEEDAPPEARANCES);
            }

            Int32 sigFlags = (Int32)m_eSigFlags;
            // SigFlags is written only when at least one bit is set. Zero removes the key.
            if (sigFlags > 0)
            {
                m_oDict[KEY_SIGFLAGS] = new PDFNumberInt(sigFlags);
            }
            else
            {
                m_oDict.Remove(KEY_SIGFLAGS);
            }

            // CO is written in the order of m_oCalculationFields. An empty or null list removes
            // the key rather than writing an empty array.
            if (m_oCalculationFields != null && m_oCalculationFields.Count > 0)
            {
                PDFArray pCoArr = new PDFArray();
                foreach (AcroFormField field in m_oCalculationFields)
                {
                    pCoArr.Add(field.m_oDict.PDFXRefPtr);
                }

                m_oDict[KEY_CO] = pCoArr;
            }
            else
            {
                m_oDict.Remove(KEY_CO);
            }

            // handle duplicate
            if (pMergeAcroFormDict != null)
            {
                if (pMergeAcroFormDict.ContainsKey(KEY_NEEDAPPEARANCES))
                {
                    PDFBool pBoolDups = m_oDoc.GetXRefItem(pMergeAcroFormDict[KEY_NEEDAPPEARANCES]) as PDFBool;
                    PDFBool pBorBase = m_oDoc.GetXRefItem(m_oDict[KEY_NEEDAPPEARANCES]) as PDFBool;
                    // NeedAppearances after a merge is true when either dictionary has it true.
                    bool value = ((pBoolDups != null) ? pBoolDups.Value : false) || ((pBorBase != null) ? pBorBase.Value : false);

                    m_oDict[KEY_NEEDAPPEARANCES] = new PDFBool(value);
                }

                if (pMergeAcroFormDict.ContainsKey(KEY_SIGFLAGS))
                {
                    PDFNumber pNumDups = m_oDoc.GetXRefItem(pMergeAcroFormDict[KEY_SIGFLAGS]) as PDFNumber;
                    PDFNumber pNumBase = m_oDoc.GetXRefItem(m_oDict[KEY_SIGFLAGS]) as PDFNumber;
                    int value = (pNumBase != null) ? pNumBase.ValueInt : 0;

                    // Only the SignaturesExist bit (1) is taken from the merged dictionary. Its
                    // AppendOnly bit is not carried over. Example: base 0, merged 3 -> result 1.
                    if ((pNumDups.ValueInt & 1) == 1)
                    {
                        value |= 1;
                    }

                    m_oDict[KEY_SIGFLAGS] = new PDFNumberInt(value);
                }

                // Default resources, default appearance and Q are copied from the merged
                // dictionary only when this dictionary has none. Existing values always win.
                if (pMergeAcroFormDict.ContainsKey(KEY_DR) && !m_oDict.ContainsKey(KEY_DR))
                {
                    m_oDict[KEY_DR] = pMergeAcroFormDict[KEY_DR];
                }

                if (pMergeAcroFormDict.ContainsKey(KEY_DA) && !m_oDict.ContainsKey(KEY_DA))
                {
                    m_oDict[KEY_DA] = pMergeAcroFormDict[KEY_DA];
                }

                if (pMergeAcroFormDict.ContainsKey(KEY_Q) && !m_oDict.ContainsKey(KEY_Q))
                {
                    m_oDict[KEY_Q] = pMergeAcroFormDict[KEY_Q];
                }
            }
        }

        /// <summary>
        /// Look up a field based on its reference and widget
        /// </summary>
        /// <param name="pWidget">AnnotationWidget which interacts with this field</param>
        /// <param name="pPtr">The field reference</param>
        /// <returns>The AcroFormField found based on the objPtr.</returns>
        internal AcroFormField Lookup(AnnotationWidget pWidget, PDFXRefPtr pPtr)
        {
            AcroFormField field = Lookup(pPtr);
            if (field != null)
            {
                field.AttachWidget(pWidget);
            }

            return field;
        }

        /// <summary>
        /// Look up a field based on its reference
        /// </summary>
        /// <param name="pPtr">The field reference</param>
        /// <returns>The AcroFormField found based on the objPtr.</returns>
        internal AcroFormField Lookup(PDFXRefPtr pPtr)
        {
            foreach (AcroFormField pField in m_oFields)
            {
                AcroFormField pFoundField = pField.Lookup(pPtr);
                if (pFoundField != null)
                {
                    return pFoundField;
                }
            }

            return null;
        }

        internal DigitalSignature LookupDigitalSignature(PDFXRefPtr pDigitalSignaturePDFXrefPtr)
        {
            // signature field of a document signature
            foreach (AcroFormField field in this.m_oFields)
            {
                AcroFormFieldSignature sigField = field as AcroFormFieldSignature;
                if (sigField != null
                    && sigField.Signature != null)
                {
                    DigitalSignature digSig = sigField.Signature;
                    // Only signatures whose dictionary has an indirect reference can match. Only
                    // root fields are searched.
                    if (digSig.Dict.PDFXRefPtr != null
                        && digSig.Dict.PDFXRefPtr.Equals(pDigitalSignaturePDFXrefPtr))
                    {
                        return digSig;
                    }
                }
            }
            return null;
        }

        internal virtual void Initialize()
        {
            return;
        }



        /// <summary>
        /// Validate the document's signature fields.
        /// </summary>
        public virtual bool Validate()
        {
            // The synchronous path runs the validation delegate inline, with no Task.Run and no
            // real await. The task is complete when it returns, so Result does not wait on a
            // captured context.
            return Validate(CancellationToken.None, pRunSynchronously: true).Result;
        }

        /// <summary>
        /// Validate the document's signature fields.
        /// </summary>
        public async Task<bool> ValidateAsync(CancellationToken pCancellationToken = default(CancellationToken))
        {
            // Any earlier run is cancelled before the new token source replaces it. At most one
            // ValidateAsync run therefore holds a live token, and CancelValidation always targets
            // the newest one.
            lock (_cancelSync)
            {
                _cts?.Cancel();
                _cts?.Dispose();

                // The linked source cancels when either the caller's token or CancelValidation
                // fires.
                _cts = CancellationTokenSource.CreateLinkedTokenSource(pCancellationToken);
            }

            return await Validate(_cts.Token);
        }

        private readonly object _cancelSync = new object();

        /// <summary>
        /// Cancel validation
        /// </summary>
        public void CancelValidation()
        {
            lock (_cancelSync)
            {
                _cts?.Cancel();
            }
        }

        /// <summary>
        /// Gets whether the document's signatures are currently undergoing validation.
        /// </summary>
        public Boolean ValidationInProgress { get; private set; }

        /// <summary>
        /// Gets the progress of the document's signature validation process, between 0-100.
        /// </summary>
        public Single ValidationProgress { get; private set; }

        /// <summary>
        /// Validate the document elements
        /// </summary>
        async Task<bool> Validate(CancellationToken pCancellationToken, bool pRunSynchronously = false)
        {
            // When the document skips signature validation, this returns false at once and neither
            // the progress nor the in-progress flag is touched.
            if (m_oDoc.SkipSignatureValidation)
            {
                return false;
            }

            this.ValidationInProgress = true;
            try
            {
                this.ValidationProgress = 0f;

                m_oDoc.Documents.DoProgressDoc(m_oDoc, 0, UniqueID.Get());

                // The root list is copied under the read lock, so the background delegate iterates
                // a snapshot that later field additions or deletions cannot change.
                m_oDoc.EnterReadLock();
                var localFields = m_oFields.ToList();
                m_oDoc.ExitReadLock();

                //Validate all form signatures sorted by their eof-position
                var localSignaturesList = localFields
                    .SelectMany(field => field.EnumerateThisAndKids)
                    .OfType<AcroFormFieldSignature>()
                    .Select(field => field.Signature)
                    .Where(signature => signature != null)
                    .OrderBy(s => s.EOFPosition)
                    .ToList();

                //Get the count of signatures in order to track validation progress
                float toValidate = localSignaturesList.Count;
                var validatedCount = 0;

                foreach (DigitalSignature signature in localSignaturesList)
                {
                    // Signature types are registered for every signature before any of them is
                    // validated.
                    m_oDoc.DocSecurityFlags.SetDigitalSignatureType(signature);
                }

                var validateTask = new Func<bool>(() =>
                {
                    //First, validate MDP document signature
                    var permMdp = m_oDoc.DocCatalog?.PermsDocMDP;
                    // The document MDP signature is validated first and counted once here.
                    if (permMdp != null)
                    {
                        permMdp.Validate(pCancellationToken);
                        validatedCount++;

                        // Progress is the share of counted signatures out of all signatures found,
                        // scaled to 0-100.
                        ValidationProgress = 100f * validatedCount / toValidate;
                        m_oDoc.Documents.DoProgressDoc(m_oDoc, ValidationProgress, UniqueID.Get());
                    }

                    foreach (var localAcroFormField in localFields)
                    {
                        // Cancellation is checked before and after each root field, so a cancelled
                        // run stops between fields and skips marking the form valid.
                        if (pCancellationToken.IsCancellationRequested)
                        {
                            return false;
                        }

                        if (m_oDoc.DocCatalog == null)
                        {
                            return false;
                        }


                        m_oDoc.Documents.DoProgressDoc(m_oDoc, ValidationProgress, UniqueID.Get());

                        localAcroFormField.Validate(localSignaturesList, pCancellationToken);

                        if (pCancellationToken.IsCancellationRequested)
                        {
                            return false;
                        }

                        // The MDP signature is left out because it was already counted above.
                        // Example: 3 signatures, one of them MDP: after the MDP step progress is
                        // 33.3; a field holding the other two brings it to 100.
                        var localValidatedCount = localAcroFormField.EnumerateThisAndKids.OfType<AcroFormFieldSignature>().Count(field => field.Signature != null && field.Signature != permMdp);
                        validatedCount += localValidatedCount;

                        ValidationProgress = 100f * validatedCount / toValidate;
                        m_oDoc.Documents.DoProgressDoc(m_oDoc, ValidationProgress, UniqueID.Get());
                    }

                    return true;
                });

                bool result;
                if (pRunSynchronously)
                {
                    result = validateTask();
                }
                else
                {
                    // The continuation does not need the caller's context. Everything after this
                    // point only raises document events and sets flags.
                    result =  await Task.Run(validateTask).ConfigureAwait(continueOnCapturedContext: false);
                }

                if (!result)
                {
                    return false;
                }

                m_oDoc.Documents.DoProgressDoc(m_oDoc, ValidationProgress, UniqueID.Get());
                // The form is marked valid and the validate event is raised only when every root
                // field was processed without cancellation.
                m_oDoc.SetAcroFormValid();
                m_oDoc.Documents.DoAcroFormValidate(m_oDoc);
            }
            finally
            {
                // After cancellation the in-progress flag is left unchanged, so a run started by a
                // later ValidateAsync call decides when it goes back to false.
                if (!pCancellationToken.IsCancellationRequested)
                {
                    this.ValidationInProgress = false;
                }
            }

            return true;
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormField CreateAcroFormField(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormField(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldButtonCheckBox CreateAcroFormFieldButtonCheckBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldButtonCheckBox(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldButtonPushbutton CreateAcroFormFieldButtonPushbutton(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldButtonPushbutton(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldChoiceComboBox CreateAcroFormFieldChoiceComboBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldChoiceComboBox(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldChoiceListBox CreateAcroFormFieldChoiceListBox(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldChoiceListBox(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">PDFDictionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldSignature(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Static creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pParent">Field Parent</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldSignature CreateAcroFormFieldSignature(Document pDoc, AcroFormField pParent)
        {
            return new AcroFormFieldSignature(pDoc, this, pParent);
        }

        /// <summary>
        /// Static Creator
        /// </summary>
        /// <param name="pDoc">Document</param>
        /// <param name="pDict">DIctionary</param>
        /// <param name="pParent">Field Parent</param>
        /// <param name="flags">Field flags</param>
        /// <returns>Created Field</returns>
        internal virtual AcroFormFieldText CreateAcroFormFieldText(Document pDoc, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum flags)
        {
            return new AcroFormFieldText(pDoc, this, pDict, pParent, flags);
        }

        /// <summary>
        /// Gets a dictionary of the fields and their data
        /// </summary>
        public IDictionary<string, IList<string>> GetFieldsData()
        {
            Dictionary<string, IList<string>> dict = new Dictionary<string, IList<string>>();

            foreach (AcroFormField f in this.Fields)
            {
                if (f is AcroFormFieldSignature)
                {
                    continue;
                }

                // Password text fields are left out along with signature fields.
                if (f is AcroFormFieldText && (f as AcroFormFieldText).Password)
                {
                    continue;
                }

                string name = f.NamePartial;
                IList<string> value = f.GetFieldValue();
                // Only root fields are collected, keyed by their partial name. Dictionary.Add
                // throws when two roots share a name.
                if (!String.IsNullOrEmpty(name) && value.Count > 0)
                {
                    dict.Add(name, value);
                }
            }

            return dict;
        }

        internal void OnInvalidate()
        {
            foreach (AcroFormField field in m_oFields)
            {
                field.OnInvalidate();
            }
        }

        #region repair broken acrofom
        internal AcroFormField MigrateBrokenField(AnnotationWidget pWidget, PDFXRefPtr pPDFXRefPtr)
        {
            PDFDictionary pFieldDict = m_oDoc.GetXRefItem(pPDFXRefPtr) as PDFDictionary;
            // Parent links are followed up to the root dictionary. A null Parent value also ends
            // the walk.
            while (pFieldDict != null && pFieldDict.ContainsKey("Parent") && pFieldDict["Parent"] != PDFNull.PDF_NULL) // we are at the second level of the tree
            {
                pFieldDict = m_oDoc.GetXRefItem(pFieldDict["Parent"]) as PDFDictionary;
            }

            if (pFieldDict == null)
            {
                // dictionary does not match expectations
                return null;
            }

            this.m_iTotalCount = -1;

            AcroFormField pField = AcroFormField.FromPDFObject(m_oDoc, this, pFieldDict.PDFXRefPtr);

            if (pField == null)
            {
                return null;
            }

            // do not mess with signatures
            if (pField is AcroFormFieldSignature
                && (pField as AcroFormFieldSignature).Signature != null)
            {
                return null;
            }

            // add back missing page entry
            if (!pFieldDict.ContainsKey("P"))
            {
                // A missing P entry is filled with the widget's page. The dictionary is marked as
                // edited first.
                m_oDoc.Edit(pFieldDict);
                pFieldDict["P"] = pWidget.Page.PDFXRefPtr;
            }

            // find Fields entry
            PDFObject pFields = m_oDict[KEY_FIELDS];
            PDFArray pArrFields = null;
            if (pFields is PDFXRefPtr)
            {
                // update array entry - just in case of an indirect object
                m_oDoc.Edit(pFields as PDFXRefPtr);
                pArrFields = m_oDoc.GetXRefItem(pFields) as PDFArray;
            }
            else if (pFields is PDFArray)
            {
                // edit the dictionary, or the whole document if it is an inline dictionary without any reference
                if (m_oDict.PDFXRefPtr != null)
                {
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                }
                else
                {
                    m_oDoc.Edit(this.m_oDoc.DocCatalog.PDFXRefPtr);
                }
                pArrFields = pFields as PDFArray;
            }
            else
            {
                pArrFields = new PDFArray();
                // With no usable Fields entry, a new array is added to the document and referenced
                // indirectly.
                m_oDict[KEY_FIELDS] = this.m_oDoc.Add(pArrFields).PDFXRefPtr;
            }

            pArrFields.Add(pFieldDict.PDFXRefPtr);
            m_oFields.Add(pField);

            // The original reference is looked up again among all roots, now including the
            // migrated one, so the returned field is the one the widget pointed to, not
            // necessarily the root.
            AcroFormField pLostField = Lookup(pPDFXRefPtr);
            if (pLostField != null)
            {
                // attach the widget to the recovered field
                pLostField.AttachWidget(pWidget);

                return pLostField;
            }

            return null;
        }

        internal AcroFormField MigrateBrokenName(AnnotationWidget pWidget, PDFXRefPtr pPDFXRefPtr)
        {
            // The result of the migration is used without a null check.
            AcroFormField pField = MigrateBrokenField(pWidget, pPDFXRefPtr);
            // The GUID in "N" form has no separators, so the name is "RepairedName_" plus 32 hex
            // digits and contains no dots that would split the full name.
            string name = "RepairedName_" + Guid.NewGuid().ToString("N"); // dont use string $var syntax because we want to know the exact name
            pField.NamePartial = name;
            pField.Dict["T"] = new PDFTextString(name).Encode();
            pField.RefreshNameFull();

            return pField;
        }
        #endregion

        internal PDFXRefPtr FindDefaultResource(string pCategory, string pKey)
        {
            if (m_oDefaultResources != null && m_oDefaultResources.ContainsKey(pCategory))
            {
                PDFDictionary pFontDict = m_oDoc.GetXRefItem(m_oDefaultResources[pCategory]) as PDFDictionary;
                // The category entry is expected to resolve to a dictionary. The value is returned
                // only when it is an indirect reference, otherwise null.
                if (pFontDict.ContainsKey(pKey))
                {
                    return pFontDict[pKey] as PDFXRefPtr;
                }
            }

            return null;
        }
        #endregion

        #region Required Functions
        /// <summary>
        /// Checks to see if all Required field have values
        /// </summary>
        /// <returns>if all Required field have values</returns>
        public bool CheckRequiredValue()
        {
            // Stops at the first field, in enumeration order, that lacks a required value.
            foreach (AcroFormField field in this)
            {
                if (!field.CheckRequiredValue())
                {
                    return false;
                }
            }

            return true;
        }
        #endregion

        #region Indexing Functions

        /// <summary>
        /// Number of terminal fields i.e. doesn't scan kids
        /// </summary>
        public int CountTerminal
        {
            get
            {
                int count = 0;
                foreach (AcroFormField @field in this.m_oFields)
                {
                    count += @field.CountTerminal;
                }

                return count;
            }
        }

        /// <summary>
        /// Get Nth Terminal Field
        /// </summary>
        /// <param name="pIndex">The nth field, 0 based index</param>
        /// <returns>Field</returns>
        public AcroFormField GetNthTerminalField(int pIndex)
        {
            foreach (AcroFormField field in this.m_oFields)
            {
                // The index is passed by reference and reduced as each root's terminals are
                // skipped, so it ends up relative to the root that holds the target.
                AcroFormField ret = field.GetNthTerminalField(ref pIndex);
                if (ret != null)
                {
                    return ret;
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the number of fields
        /// </summary>
        public int Count
        {
            get
            {
                // A value of -1 means the cached count is invalid. Every method that changes the
                // field set resets it so the count is computed again.
                if (m_iTotalCount != -1) { return m_iTotalCount; }

                int count = 0;
                foreach (AcroFormField @field in this.m_oFields)
                {
                    count += @field.Count;
                }

                m_iTotalCount = count; // cached value
                return count;
            }
        }

        /// <summary>
        /// Gets an enumerator
        /// </summary>
        /// <returns>An Enumerator over all the fields</returns>
        public IEnumerator<AcroFormField> GetEnumerator()
        {
            // Each root's own enumerator supplies the root and its kids.
            foreach (AcroFormField field in this.m_oFields)
            {
                foreach (AcroFormField kid in field)
                {
                    yield return kid;
                }
            }
        }

        /// <summary>
        /// Gets an enumerator
        /// </summary>
        /// <returns>An Enumerator over all the fields</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (AcroFormField field in this.m_oFields)
            {
                foreach (AcroFormField kid in field)
                {
                    yield return kid;
                }
            }
        }

        /// <summary>
        /// Accesses a field by index
        /// </summary>
        /// <param name="index">index to access</param>
        /// <returns>Field</returns>
        public AcroFormField this[int index]
        {
            get
            {
                foreach (AcroFormField field in this.m_oFields)
                {
                    int subCount = field.Count;
                    // The global index is reduced by each root's count until one root covers it.
                    // Example: root counts 3 and 2, index 4 -> second root, local index 1.
                    if (subCount > index)
                    {
                        return field[index];
                    }

                    index -= subCount;
                }

                // An index past the total count, or a negative one that never fits, yields null.
                return null;
            }
        }

        /// <summary>
        /// Access field by ref
        /// </summary>
        /// <param name="pPtr">Field reference</param>
        /// <returns>Field</returns>
        internal AcroFormField this[PDFXRefPtr pPtr]
        {
            get
            {
                foreach (AcroFormField field in this.m_oFields)
                {
                    AcroFormField val = field[pPtr];
                    if (val != null)
                    {
                        return val;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Access field by name
        /// </summary>
        /// <param name="pName">Fully Qualified Field Name</param>
        /// <returns>Field</returns>
        internal AcroFormField this[String pName]
        {
            get
            {
                foreach (AcroFormField field in this.m_oFields)
                {
                    AcroFormField val = field[pName];
                    if (val != null)
                    {
                        return val;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Actions
        internal void ProcessCalculate(AcroFormField pSource)
        {
            // A calculation that triggers another calculation while one is running returns at
            // once. This stops recursive recalculation, and the finally block always clears the
            // guard, even on an early return or exception.
            if (m_bProcessingCalculations)
            {
                return;
            }

            try
            {
                m_bProcessingCalculations = true;

                if (m_oCalculationFields == null || m_oCalculationFields.Count == 0)
                {
                    return;
                }

                foreach (AcroFormField field in m_oCalculationFields)
                {
                    field.ProcessCalculate(pSource);
                }
            }
            finally
            {
                m_bProcessingCalculations = false;
            }
        }

        internal void ProcessCalculateStamp(bool pForReal, String pStampName, Document pTarget)
        {
            // This uses the same reentrancy guard as ProcessCalculate, so the two never run nested
            // inside each other.
            if (m_bProcessingCalculations)
            {
                return;
            }

            try
            {
                m_bProcessingCalculations = true;

                if (m_oCalculationFields == null || m_oCalculationFields.Count == 0)
                {
                    return;
                }

                foreach (AcroFormField field in m_oCalculationFields)
                {
                    field.ProcessCalculateStamp(pForReal, pStampName, pTarget);
                }
            }
            finally
            {
                m_bProcessingCalculations = false;
            }
        }

        /// <summary>
        /// Delete a form field
        /// </summary>
        /// <param name="pField">Field To Delete</param>
        public void DeleteField(AcroFormField pField)
        {
            m_iTotalCount = -1;
            while (pField != null && pField.Parent != null)
            {
                AcroFormField parent = pField.Parent;
                parent.DeleteChild(pField);

                // After the child is removed, a parent left with at most one entry is deleted as
                // well. The walk climbs until a parent keeps more entries or a root is reached.
                if (parent.Count <= 1)
                {
                    // delete the parent
                    pField = parent;
                }
                else
                {
                    pField = null;
                }
            }

            // Only a root reached this way is taken out of m_oFields and the Fields array. A
            // deletion that stops at a non-root parent leaves both unchanged.
            if (pField != null)
            {
                this.m_oFields.Remove(pField);
                PDFArray pFields = m_oDoc.GetXRefItem(m_oDict[KEY_FIELDS]) as PDFArray;
                if (pFields != null)
                {
                    var targetPtr = pFields.PDFXRefPtr;
                    // An inline Fields array has no reference of its own, so the form dictionary
                    // that contains it is marked as edited instead.
                    if (targetPtr == null)
                    {
                        targetPtr = m_oDict.PDFXRefPtr;
                    }
                    m_oDoc.Edit(targetPtr);
                    pFields.Remove(pField.Dict.PDFXRefPtr);
                }
            }

            ClearSigFlagIfNoDigSigFieldLeft();
        }

        private void ClearSigFlagIfNoDigSigFieldLeft()
        {
            // clear sigflag if there are no digital signature fields left in this document
            if (!this.m_oFields.Any(fld => fld is AcroFormFieldSignature))
            {
                // AND with the zero value clears every bit, not just SignaturesExist.
                this.m_eSigFlags &= default(SigFlagsEnum);

                // no digital signature in document, hence set 0 as counter for SetDigitalSignatureType() '
                this.m_oDoc.DocSecurityFlags.ResetDigitalSignatureType(0);

                // Remove sig flag
                this.m_oDict.Remove(KEY_SIGFLAGS);
            }
        }

        /// <summary>
        /// Get the calculation order index for a field
        /// </summary>
        /// <param name="pField">The field to test</param>
        /// <returns>Calculation order index</returns>
        internal int GetCalculationIndex(AcroFormField pField)
        {

            return m_oCalculationFields.IndexOf(pField);
        }

        /// <summary>
        /// Get the number of calculation fields
        /// </summary>
        /// <returns>count</returns>
        internal int GetCalculationCount()
        {
            return m_oCalculationFields.Count;
        }

        /// <summary>
        /// Move a field to a new spot in the calculation order
        /// </summary>
        /// <param name="pFormFieldPtr">field reference</param>
        /// <param name="pIndex">new index in calculation order</param>
        /// <returns>did change</returns>
        internal bool UpdateCalculateOrder(PDFXRefPtr pFormFieldPtr, int pIndex)
        {
            if (pFormFieldPtr == null)
            {
                return false;
            }

            PDFArray pCo = m_oDoc.GetXRefItem(m_oDict[KEY_CO]) as PDFArray;

            if (pCo != null)
            {
                // if want to remain but already before the element
                int existingIndex = pCo.IndexOf(pFormFieldPtr);
                // A negative index means "keep or append". A field already in CO then stays where
                // it is and nothing changes.
                if (existingIndex > -1 && pIndex <= -1)
                {
                    return false;
                }

                if (pIndex > -1 && existingIndex == pIndex)
                {
                    return false;
                }

                m_oDoc.Edit(pCo.PDFXRefPtrRoot);

                if (existingIndex > -1)
                {
                    pCo.RemoveAt(existingIndex);
                    // The same position is removed from both lists. This relies on
                    // m_oCalculationFields mirroring the CO array entry for entry.
                    m_oCalculationFields.RemoveAt(existingIndex);
                }
            }
            else
            {
                m_oDoc.Edit(m_oDict.PDFXRefPtrRoot);

                pCo = new PDFArray();
                m_oDict[KEY_CO] = pCo;
            }

            if (pIndex < 0)
            {
                // A negative index appends. It is taken after any removal, so it uses the
                // shortened length.
                pIndex = pCo.Length;
            }

            AcroFormField pFormField = this[pFormFieldPtr];

            if (pFormField != null)
            {
                // Nothing is inserted when the reference does not resolve to a field, yet the
                // method still returns true.
                pCo.Insert(pIndex, pFormFieldPtr);
                m_oCalculationFields.Insert(pIndex, pFormField);
            }

            return true;
        }
        #endregion

        #region Public Action
        /// <summary>
        /// Reset all the form fields.  All widgets will be considered NeedsRebuild if not true
        /// </summary>
        public void ResetAll()
        {
            List<string> lField = new List<string>();
            foreach (AcroFormField field in this)
            {
                string name = field.NameFull;
                // Fields sharing one full name are reset only once. The first one in enumeration
                // order handles the shared value.
                if (!lField.Contains(name))
                {
                    //reset values one time by field
                    field.ResetData();
                    lField.Add(name);
                }
            }
        }

        public bool HasNonSignature
        {
            get
            {
                // True as soon as any field, at any depth, is not a signature field.
                foreach (AcroFormField @field in this)
                {
                    if (!(@field is AcroFormFieldSignature))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        #endregion
    }
}

/*
 * Models a text form field: it keeps a flat value (V), an optional rich-text XML value (RV), a
 * default style (DS) and a PDFRichText model that mirrors them for editing and drawing. Parse
 * loads the dictionary state, AttachWidget builds the rich-text model from it, and the SetValue
 * overloads validate a new value, store it, rebuild the dictionary and pass it to nameless child
 * widgets. Draw paints an on-screen overlay through a cached DeviceRTRenderer, and
 * BuildApperanceStream writes the same text into a content stream. Any change that alters what is
 * shown clears m_oGDIRenderer and m_oDynamicRichText, so the next Draw rebuilds them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Mirilix.Core.Graphics;
using DradeZa.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Elements;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.FDF;
using DradeZa.JavaScript;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Rendering;

using DradeZa.Properties;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

using DradeZa.Actions;
using DradeZa.Fonts;

namespace DradeZa.Forms
{
    /// <summary>
    /// Represents a AcroForm Field Text Entry
    /// </summary>
    public class AcroFormFieldText : AcroFormField
    {
        #region Constants and Fields

        /// <summary>
        /// Dictionary keys this class reads and writes beyond the base field keys: quadding (Q),
        /// default style (DS), rich value (RV) and maximum length.
        /// </summary>
        private const string KEY_Q = "Q";
        private const string KEY_DS = "DS";
        internal const string KEY_RV = "RV";
        private const string KEY_MAXLEN = "MaxLen";

        /// <summary>
        /// Fallback style when the dictionary has no DS entry. AttachWidget also compares against
        /// it to tell whether DS came from the file or should be derived from the widget's default
        /// appearance.
        /// </summary>
        internal const string DEFAULT_STYLE = "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#000000";

        /// <summary>
        /// Maximum Length of the Value
        /// </summary>
        private int m_iMaxLen;

        /// <summary>
        /// Field can contain multiple lines of text.
        /// </summary>
        private bool m_bMultiline;

        /// <summary>
        /// Field to be presented in rendered Field and not filled out
        /// </summary>
        protected bool m_bPassword;

        /// <summary>
        /// Text field is a FileSelect field.  If this flag is set then the text represents
        /// the filesystem path of a file whose contents shall be submitted as the values of
        /// the field
        /// </summary>
        private bool m_bFileSelect;

        /// <summary>
        /// Mirrors of the matching FormFieldFlagsEnum bits. Parse decodes them from m_eFlags, and
        /// each property setter writes the bit back and copies the value into m_oRichText when that
        /// model exists.
        /// </summary>
        private bool m_bDoNotSpellCheck;
        private bool m_bDoNotScroll;
        private bool m_bComb;

        /// <summary>
        /// Support Rich Text editing
        /// </summary>
        protected bool m_bSupportRichText;

        /// <summary>
        /// RV value as rich-text XML, or null. It is written to the dictionary only when rich text
        /// is supported and the field is not a password.
        /// </summary>
        protected internal string m_sRichText;
        /// <summary>
        /// Flat text value (V). Null means no value was read or set, which GetFDFData and
        /// GetFDFValue treat differently from an empty string.
        /// </summary>
        protected internal string m_sValue;

        /// <summary>
        /// Justification of the text in the text box.
        /// </summary>
        private HorizontalAlignmentEnum m_eJustification;
        /// <summary>
        /// CSS-like default style string passed to PDFRichText constructors. BuildDefaultStyle on
        /// the rich text replaces it after every font, size or color update.
        /// </summary>
        protected string m_sDefaultStyle;

        /// <summary>
        /// DM Rich Text that contains color, font, size, and text
        /// </summary>
        protected PDFRichText m_oRichText;
        /// <summary>
        /// Cached screen renderer built lazily in Draw; null forces a rebuild. ResetGDIRenderer and
        /// most setters clear it.
        /// </summary>
        private DeviceRTRenderer m_oGDIRenderer;
        /// <summary>
        /// Text actually drawn on screen: either m_oRichText itself or a clone loaded with the
        /// output of the format action. Cleared together with m_oGDIRenderer.
        /// </summary>
        private PDFRichText m_oDynamicRichText;

        /// <summary>
        /// Cached Commit Key
        /// </summary>
        private CommitKeyEnu m_eCachedCommitKey;

        #endregion Constants and Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the AcroFormFieldText class.
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pAcroForm"></param>
        /// <param name="pDict"></param>
        /// <param name="pParent"></param>
        /// <param name="pFlags"></param>
        internal AcroFormFieldText(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            // Fixes the field type to text regardless of what the dictionary says, and starts with
            // an empty kid list so the kid loops never see null.
            m_sFT = FIELD_TX;
            m_oGDIRenderer = null;
            m_oKids = new List<AcroFormField>();
        }

        #endregion Constructors and Destructors

        #region Properties

        /// <summary>
        /// Gets or sets the maximum length of the field value.
        /// </summary>
        public int MaxLen
        {
            get
            {
                return m_iMaxLen;
            }

            set
            {
                // A value of 0 or less means no limit: Rebuild drops the MaxLen key and
                // SetFDFValues skips truncation in that case.
                m_iMaxLen = value;
                if (m_oRichText != null)
                {
                    m_oRichText.MaxLength = m_iMaxLen;
                }
                // The length limit can change the drawn text (comb cells, truncation), so the
                // cached renderer and formatted text are dropped.
                m_oGDIRenderer = null;
                m_oDynamicRichText = null;
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field has multiple lines of text 
        /// </summary>
        public bool Multiline
        {
            get
            {
                return m_bMultiline;
            }
            set
            {
                // Keeps the boolean, the flag bit and the rich-text model in step. The vertical
                // justification is refreshed too, because it depends only on this flag.
                m_bMultiline = value;
                if (m_bMultiline)
                {
                    m_eFlags |= FormFieldFlagsEnum.Multiline;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.Multiline;
                }

                if (m_oRichText != null)
                {
                    m_oRichText.Multiline = m_bMultiline;
                    // VJustification reads m_bMultiline, so it must run after the field is updated
                    // above; here it yields Top for multiline and Middle otherwise.
                    m_oRichText.Body.VJustification = VJustification;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field is Password Field which 
        /// should not be filled out
        /// </summary>
        public bool Password
        {
            get
            {
                return m_bPassword;
            }
            set
            {
                // Password fields are drawn masked and are never written to V or RV in Rebuild, so
                // the cached display must be rebuilt.
                m_bPassword = value;
                if (m_bPassword)
                {
                    m_eFlags |= FormFieldFlagsEnum.Password;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.Password;
                }

                if (m_oRichText != null)
                {
                    m_oRichText.Password = m_bPassword;
                }
                m_oGDIRenderer = null;
                m_oDynamicRichText = null;
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field is File Select
        /// </summary>
        public bool FileSelect
        {
            get
            {
                return m_bFileSelect;
            }
            set
            {
                // Only the flag bit and the boolean change; the rich-text model has no file-select
                // setting, so no cache is cleared.
                m_bFileSelect = value;
                if (m_bFileSelect)
                {
                    m_eFlags |= FormFieldFlagsEnum.FileSelect;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.FileSelect;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field is unable to be spell checked
        /// </summary>
        public bool DoNotSpellCheck
        {
            get
            {
                return m_bDoNotSpellCheck;
            }
            set
            {
                m_bDoNotSpellCheck = value;
                if (m_bDoNotSpellCheck)
                {
                    m_eFlags |= FormFieldFlagsEnum.DoNotSpellCheck;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.DoNotSpellCheck;
                }
                if (m_oRichText != null)
                {
                    m_oRichText.DoNotSpellCheck = m_bDoNotSpellCheck;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field is able to be scrolled out.
        /// </summary>
        public bool DoNotScroll
        {
            get
            {
                return m_bDoNotScroll;
            }
            set
            {
                m_bDoNotScroll = value;
                if (m_bDoNotScroll)
                {
                    m_eFlags |= FormFieldFlagsEnum.DoNotScroll;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.DoNotScroll;
                }
                if (m_oRichText != null)
                {
                    m_oRichText.DoNotScroll = m_bDoNotScroll;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Text Field is split by maximum length characters
        /// </summary>
        public bool Comb
        {
            get
            {
                return m_bComb;
            }
            set
            {
                m_bComb = value;
                if (m_bComb)
                {
                    m_eFlags |= FormFieldFlagsEnum.Comb;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.Comb;
                }
                if (m_oRichText != null)
                {
                    m_oRichText.Comb = m_bComb;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether horizontal alignment of the Text Field.
        /// </summary>
        public HorizontalAlignmentEnum Justification
        {
            get
            {
                return m_eJustification;
            }
            set
            {
                // Assigning the current value is a no-op, so the rich-text style is not reset for
                // unchanged justification.
                if (value != m_eJustification)
                {
                    m_eJustification = value;
                    if (m_oRichText != null)
                    {
                        m_oRichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, m_eJustification);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether vertical alignment of the Text Field is Aligned Top, otherwise Aligned Center.
        /// </summary>
        public virtual VerticalAlignmentEnum VJustification
        {
            get
            {
                // Derived, not stored: multiline fields align to the top, single-line fields to
                // the vertical middle.
                return m_bMultiline ? VerticalAlignmentEnum.Top : VerticalAlignmentEnum.Middle;
            }
        }

        /// <summary>
        /// Gets or sets whether rich text formatting is used.
        /// </summary>
        public bool SupportRichText
        {
            get
            {
                return m_bSupportRichText;
            }
            set
            {
                // Stores the rich-text setting in the flag named RadiosInUnison. Parse reads the
                // same bit back into m_bSupportRichText, so both places must use the same flag.
                m_bSupportRichText = value;
                if (m_bSupportRichText)
                {
                    m_eFlags |= FormFieldFlagsEnum.RadiosInUnison;
                }
                else
                {
                    m_eFlags &= ~FormFieldFlagsEnum.RadiosInUnison;
                }

                if (m_oRichText != null)
                {
                    m_oRichText.SupportRichText = m_bSupportRichText;
                    // If someone wrote any text using the non Rich Text methods
                    // without turning rich text off, there is very little we can do
                    if (!m_bSupportRichText && !string.IsNullOrEmpty(m_sValue))
                    {
                        // Turning rich text off discards the RV XML and reloads the model from the
                        // flat value; the widget's default appearance font, color and size are
                        // then pushed back on.
                        m_sRichText = null;
                        m_oRichText.LoadFlatText(m_sValue);
                        PushDAOntoRichText();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the display mode when rendering as a field.
        /// </summary>
        protected virtual ARTRenderer.DisplayModeEnu DisplayMode
        {
            get
            {
                // Subclasses can override this to draw the rich text in another mode; both Draw
                // and BuildApperanceStream pass it to their renderers.
                return ARTRenderer.DisplayModeEnu.FormField;
            }
        }

        /// <summary>
        /// Gets the value of the Text Field.
        /// </summary>
        public virtual string Value
        {
            get
            {
                return m_sValue;
            }
        }

        /// <summary>
        /// Gets the Rich Text of the Text Field.
        /// </summary>
        public PDFRichText RichText
        {
            get
            {
                return m_oRichText;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Sets the calculated value.
        /// </summary>
        /// <param name="pValue"></param>
        internal override void SetCalculatedValue(object pValue)
        {
            // Non-string calculation results are ignored, so a calculation that yields a number or
            // null leaves the field unchanged.
            string sValue = pValue as string;
            if (sValue != null)
            {
                // pCalculated true stops this assignment from calling ProcessCalculate again;
                // DEFAULT_STYLE is passed as the style, and a non-empty style always replaces
                // m_sDefaultStyle.
                this.SetValue(CommitKeyEnu.CommittedMouse, sValue, null, DEFAULT_STYLE, false, true);

                if (m_oKids != null && m_oKids.Count > 0)
                {
                    foreach (AcroFormField oChild in m_oKids)
                    {
                        AcroFormFieldText oChildField = oChild as AcroFormFieldText;
                        // Only kids with an empty partial name are widgets of this same field;
                        // named kids are separate fields and keep their own values.
                        if (oChildField != null && string.IsNullOrEmpty(oChild.NamePartial))
                        {
                            oChildField.SetValue(CommitKeyEnu.CommittedMouse, sValue, null, DEFAULT_STYLE, true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Performs the event when the Text Field loses focus (no longer selected).
        /// </summary>
        internal override void OnFocusLost()
        {
            // Applies the keystroke action's special formatting only when a keystroke action
            // exists. If ProcessSpecialKeystrokeFormat reports a rewrite, the new text is stored
            // as not yet committed before the base focus handling runs.
            if (m_oTrigger != null && m_oTrigger.GetActionFieldKeyStroke() != null)
            {
                string newValue = string.Empty;
                if (m_oTrigger.ProcessSpecialKeystrokeFormat(m_sValue, out newValue))
                {
                    this.SetValue(CommitKeyEnu.NotCommitted, newValue, null, m_sDefaultStyle);
                }
            }
            base.OnFocusLost();
        }

        /// <summary>
        /// Gets the calculation value.
        /// </summary>
        internal override string GetCalculationValue()
        {
            return m_sValue;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <param name="pDict"></param>
        internal override void GetData(PDFDictionary pDict)
        {
            // Adds the text-specific keys Q, RV and DS to the items copied by the base field.
            base.GetData(pDict);

            this.GetDataItem(pDict, KEY_Q);
            this.GetDataItem(pDict, KEY_RV);
            this.GetDataItem(pDict, KEY_DS);
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="pDict"></param>
        internal override void SetData(PDFDictionary pDict)
        {
            base.SetData(pDict);

            this.SetDataItem(pDict, KEY_Q);
            this.SetDataItem(pDict, KEY_RV);
            this.SetDataItem(pDict, KEY_DS);
        }

        /// <summary>
        /// Gets or sets the Default Value.
        /// </summary>
        public override string DefaultValue
        {
            get
            {
                return m_sDefaultValue;
            }

            set
            {
                // The value follows the default only while it is empty or still equals the old
                // default. Example: value "", new default "N/A" gives value "N/A"; value "abc"
                // stays "abc".
                if (String.IsNullOrEmpty(m_sValue) || m_sValue == m_sDefaultValue)
                    this.m_sValue = value;

                this.m_sDefaultValue = value;
                // A field with kids and no rich text of its own is a container whose widgets hold
                // the rich text, so there is nothing to rebuild here.
                if (m_oRichText == null && Kids != null && Kids.Count > 0)
                {
                    return;
                }
                // The model is rebuilt only when missing or out of step with the flat value, and
                // only if a widget exists to host it.
                if (m_oRichText == null || !m_oRichText.CompareToFlatText(m_sValue))
                {
                    if (m_oWidget != null)
                    {
                        this.m_oRichText = new PDFRichText(m_oWidget, m_sDefaultStyle, true, true);
                        if (m_sValue != null)
                        {
                            m_oRichText.Add(m_sValue);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="newValue"></param>
        public override void SetValue(string newValue)
        {
            // Plain assignment with no validation, notification, calculation or dictionary
            // rebuild; MoveFieldToGroup uses it to copy values between group members.
            m_sValue = newValue;
            if (m_oRichText != null)
            {
                m_oRichText.LoadFlatText(m_sValue);
            }
        }

        /// <summary>
        /// Sets the value from the rich text.
        /// </summary>
        /// <param name="pCommitKey"></param>
        /// <returns>true if successful, false otherwise.</returns>
        public virtual bool SetValue(CommitKeyEnu pCommitKey)
        {
            // Reads back what the user edited in m_oRichText, so that model must exist (a widget
            // attached) before this is called. Without rich-text support RV stays null and the
            // style falls back to DEFAULT_STYLE.
            string sValue = m_oRichText.GetFlatText();
            string sRichText = null;
            string sDefaultStyle = DEFAULT_STYLE;
            if (m_bSupportRichText)
            {
                sRichText = m_oRichText.SaveXML();
                sDefaultStyle = m_oRichText.BuildDefaultStyle();
            }
            return this.SetValue(pCommitKey, sValue, sRichText, sDefaultStyle);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="pCommitKey"></param>
        /// <param name="pValue"></param>
        /// <returns>true if successful, false otherwise.</returns>
        internal bool SetValue(CommitKeyEnu pCommitKey, string pValue, string pRichText, string pDefaultStyle)
        {
            // Public-facing entry: not cascaded, not calculated, so it may forward to the parent,
            // raise document notifications and trigger calculation.
            return this.SetValue(pCommitKey, pValue, pRichText, pDefaultStyle, false, false);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="pCommitKey"></param>
        /// <param name="pValue"></param>
        /// <param name="pCascaded"></param>
        /// <returns>true if successful, false otherwise.</returns>
        private bool SetValue(CommitKeyEnu pCommitKey, string pValue, string pRichText, string pDefaultStyle, bool pCascaded)
        {
            return this.SetValue(pCommitKey, pValue, pRichText, pDefaultStyle, pCascaded, false);
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="pCommitKey"></param>
        /// <param name="pValue"></param>
        /// <param name="pCascaded"></param>
        /// <returns>true if successful, false otherwise.</returns>
        private bool SetValue(CommitKeyEnu pCommitKey, string pValue, string pRichText, string pDefaultStyle, bool pCascaded, bool pCalculated)
        {
            try
            {
                // The cached display is dropped before anything else, so even a rejected or
                // forwarded value forces Draw to rebuild.
                m_oDynamicRichText = null;
                m_oGDIRenderer = null;

                // A nameless field here is a widget of its parent field, so the value is set on
                // the parent, which then cascades back down. If the parent is not a text field the
                // call fails.
                if (!pCascaded && String.IsNullOrEmpty(this.m_sNamePartial) && m_oParent != null)
                {
                    AcroFormFieldText oParent = m_oParent as AcroFormFieldText;
                    if (oParent != null)
                        return oParent.SetValue(pCommitKey, pValue, pRichText, pDefaultStyle);
                    else
                        return false;
                }

                try
                {
                    // Kept for the duration of the call so format actions run from Draw or
                    // BuildApperanceStream during the rebuild see the key that caused the change;
                    // the outer finally restores CommittedMouse.
                    m_eCachedCommitKey = pCommitKey;
                    this.CreateTrigger();
                    // On validation failure the stored value is untouched, and the rich-text
                    // models of this field and its widget kids are reloaded from it to discard the
                    // rejected edit.
                    if (!m_oTrigger.ProcessValidate(pCommitKey, pValue))
                    {
                        if (m_oRichText != null)
                        {
                            m_oRichText.LoadFlatText(m_sValue);
                        }
                        if (m_oKids != null && m_oKids.Count > 0)
                        {
                            foreach (AcroFormField oChild in m_oKids)
                            {
                                AcroFormFieldText oChildField = oChild as AcroFormFieldText;
                                if (oChildField != null && String.IsNullOrEmpty(oChild.NamePartial))
                                {
                                    oChildField.RichText.LoadFlatText(m_sValue);
                                }
                            }
                        }
                        return false;
                    }
                    // Only the top-level call opens a document transaction; cascaded calls from a
                    // parent are covered by the parent's transaction and update notice.
                    if (!pCascaded)
                    {
                        string displayStr = pValue;
                        // Caps the label at 48 characters: a 60-character value becomes its first
                        // 45 characters plus "...".
                        if (displayStr.Length > 48)
                        {
                            displayStr = displayStr.Substring(0, 45);
                            displayStr += "...";
                        }
                        m_oDoc.Documents.DoFormFieldBeforeUpdate(m_oDoc, String.Format(Resources.StrFieldTransaction, NameFull, @"%%" + displayStr + "%%"), false);
                    }
                    // Nothing is edited, rebuilt or recalculated when both the flat value and the
                    // rich text are unchanged, but kids are still visited below.
                    if (m_sValue != pValue || m_sRichText != pRichText)
                    {
                        // Edit is called before the stored values change and Rebuild after, on the
                        // widget when there is one, otherwise on this field. Password fields skip
                        // both, so their dictionary is not rewritten here.
                        bool widgetHandled = m_oWidget != null;
                        if (!m_bPassword)
                        {
                            if (widgetHandled)
                            { m_oWidget.Edit(); }
                            else
                            { this.Edit(); }
                        }
                        m_sValue = pValue;
                        m_sRichText = pRichText;
                        if (!String.IsNullOrEmpty(pDefaultStyle))
                            m_sDefaultStyle = pDefaultStyle;
                        if (m_oRichText != null)
                        {
                            if (m_bSupportRichText && pRichText != null)
                            {
                                // With rich text, the XML is the source and the flat value is
                                // derived from it, so m_sValue can differ from pValue after this
                                // line.
                                m_oRichText.LoadXML(m_sRichText);
                                m_sValue = m_oRichText.GetFlatText();
                            }
                            else
                            {
                                // Otherwise we go down the flatpath
                                m_oRichText.LoadFlatText(m_sValue);
                            }
                        }
                        if (!m_bPassword)
                        {
                            if (widgetHandled)
                            { m_oWidget.Rebuild(); }
                            else
                            { this.Rebuild(); }
                        }
                        // Calculated values skip ProcessCalculate so a value set by a calculation
                        // doesn't start another calculation pass from this field.
                        if (!pCalculated)
                        {
                            m_oAcroForm.ProcessCalculate(this);
                        }
                    }

                    // Cascades with pCascaded true so kids neither forward back to this parent nor
                    // raise their own transaction or update notices.
                    foreach (AcroFormField oChild in m_oKids)
                    {
                        AcroFormFieldText oChildField = oChild as AcroFormFieldText;
                        if (oChildField != null && String.IsNullOrEmpty(oChild.NamePartial))
                        {
                            oChildField.SetValue(pCommitKey, pValue, pRichText, pDefaultStyle, true, pCalculated);
                        }
                    }
                    return true;
                }
                finally
                {
                    // Closes the transaction opened above even when validation fails or an
                    // exception is thrown, but only for the top-level call.
                    if (!pCascaded)
                    {
                        m_oDoc.Documents.DoFormFieldUpdate(m_oDoc);
                    }
                }
            }
            finally
            {
                // Restores the default commit key on every exit path, including the early return
                // that forwards to the parent.
                m_eCachedCommitKey = CommitKeyEnu.CommittedMouse;
            }
        }

        /// <summary>
        /// Sets the fdf values.
        /// </summary>
        /// <param name="pRV"></param>
        /// <param name="pV"></param>
        /// <returns>true if successful, false otherwise.</returns>
        public bool SetFDFValues(string pRV, string pV)
        {
            m_oDynamicRichText = null;
            m_oGDIRenderer = null;
            // Validation runs against the flat value pV; a rejected value leaves both V and RV as
            // they were.
            this.CreateTrigger();
            if (!m_oTrigger.ProcessValidate(CommitKeyEnu.CommittedMouse, pV))
            {
                return false;
            }
            // Values longer than MaxLen are cut, and the rich text is dropped because it would no
            // longer match. Example: MaxLen 5, "ABCDEFG" becomes "ABCDE" and RV null.
            if (pV != null && m_iMaxLen > 0 && pV.Length > m_iMaxLen)
            {
                pV = pV.Substring(0, m_iMaxLen);
                pRV = null;
            }
            // RV is stored even when null. When both pRV and pV are null, m_sValue is left as it
            // was while the rich text is cleared.
            m_sRichText = pRV;
            if (pRV != null && m_oRichText != null)
            {
                m_oRichText.LoadXML(m_sRichText);
                m_sValue = m_oRichText.GetFlatText();
            }
            else if (pV != null)
            {
                if (m_oRichText != null)
                {
                    m_oRichText.LoadFlatText(pV);
                }
                m_sValue = pV;
            }
            return true;
        }

        /// <summary>
        /// Performs the initial processing to extract data from the dictionaies.  Used
        /// to allow for different field types (ex VRI)
        /// </summary>
        protected override void Parse()
        {
            // MaxLen int
            PDFNumber oMaxLen = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "MaxLen")) as PDFNumber;
            // No MaxLen entry gives 0, meaning no length limit.
            m_iMaxLen = (oMaxLen != null) ? oMaxLen.ValueInt : 0;

            // Decodes each flag bit into its boolean; the property setters later keep bits and
            // booleans in step.
            m_bMultiline = (this.m_eFlags & FormFieldFlagsEnum.Multiline) == FormFieldFlagsEnum.Multiline;
            m_bPassword = (this.m_eFlags & FormFieldFlagsEnum.Password) == FormFieldFlagsEnum.Password;
            m_bFileSelect = (this.m_eFlags & FormFieldFlagsEnum.FileSelect) == FormFieldFlagsEnum.FileSelect;
            m_bDoNotSpellCheck = (this.m_eFlags & FormFieldFlagsEnum.DoNotSpellCheck) == FormFieldFlagsEnum.DoNotSpellCheck;
            m_bDoNotScroll = (this.m_eFlags & FormFieldFlagsEnum.DoNotScroll) == FormFieldFlagsEnum.DoNotScroll;
            m_bComb = (this.m_eFlags & FormFieldFlagsEnum.Comb) == FormFieldFlagsEnum.Comb;
            m_bSupportRichText = (this.m_eFlags & FormFieldFlagsEnum.RadiosInUnison) == FormFieldFlagsEnum.RadiosInUnison;

            // V string
            PDFString oV = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "V", false, true)) as PDFString;
            m_sValue = (oV != null) ? new PDFTextString(oV).Value : null;

            // Q (QHAlignment) int [default 0] (0 left, 1 center, 2 right)
            PDFNumber oQ = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "Q", true)) as PDFNumber;
            // Q 0, 1 and 2 map to left, center and right; any other Q value leaves
            // m_eJustification as it was.
            int iJustification = (oQ != null) ? oQ.ValueInt : 0;
            switch (iJustification)
            {
                case 0:
                    {
                        m_eJustification = HorizontalAlignmentEnum.Left;
                        break;
                    }
                case 1:
                    {
                        m_eJustification = HorizontalAlignmentEnum.Center;
                        break;
                    }
                case 2:
                    {
                        m_eJustification = HorizontalAlignmentEnum.Right;
                        break;
                    }
            }

            // DS string
            PDFString oDS = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "DS")) as PDFString;
            // No DS entry gives DEFAULT_STYLE, which AttachWidget later treats as a signal to
            // build the style from the widget's appearance.
            m_sDefaultStyle = (oDS != null) ? new PDFTextString(oDS).Value : DEFAULT_STYLE;

            // RV string
            PDFString oRV = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "RV", false, true)) as PDFString;
            m_sRichText = (oRV != null) ? new PDFTextString(oRV).Value : null;

            PDFString oDefaultValue = m_oDoc.GetXRefItem(GetItemInheritance(m_oDoc, m_oDict, "DV")) as PDFString;
            m_sDefaultValue = (oDefaultValue != null) ? new PDFTextString(oDefaultValue).Value : null;

            // The base parse runs after the text-specific state is loaded.
            base.Parse();
        }

        /// <summary>
        /// Remvoes the field from the passed in parent (Does not handle search).
        /// </summary>
        /// <param name="field"></param>
        /// <param name="acroform"></param>
        /// <returns></returns>
        protected bool RemoveFromParent(AcroFormField field, AcroForm acroform)
        {
            // Returns whether the field was found among its parent's kids; a field without a
            // parent returns false with nothing changed.
            bool containsChild = false;
            if (field.Parent == null)
            {
                return false;
            }
            // The count is taken once, and the loop breaks right after DeleteChild, so the list is
            // never read after it shrinks.
            for (int index = field.Parent.Kids.Count, i = 0; i < index; ++i)
            {
                if (field.Parent.Kids[i] == field)
                {
                    containsChild = true;
                    field.Parent.DeleteChild(field);
                    break;
                }
            }
            // A parent left with no kids is removed as well: deleted from the form when it is top
            // level, otherwise detached from its own parent recursively. It is also dropped from
            // the calculation order.
            if (field.Parent.Kids == null || field.Parent.Kids.Count == 0)
            {
                if (field.Parent.Parent == null)
                {
                    acroform.DeleteField(field.Parent);
                }
                else
                {
                    RemoveFromParent(field.Parent, acroform);
                }
                acroform.RemoveCalculationField(field.Parent);
            }
            // The back link is cleared only when the field was actually a child, so a stale Parent
            // is kept when the search fails.
            if (containsChild)
            { field.Parent = null; }

            return containsChild;
        }

        /// <summary>
        /// Moves the Text Field to another group (if there are 2 or more widgets of the
        /// same field they share the same field as a parent).
        /// </summary>
        /// <param name="acroform"></param>
        /// <param name="groupName"></param>
        /// <param name="widgetRebuildCount"></param>
        /// <returns>true if successful, false otherwise.</returns>
        public override bool MoveFieldToGroup(AcroForm acroform, string groupName, out int widgetRebuildCount)
        {
            // Counts widget rebuilds done here for the caller; only the branch that builds a new
            // group increments it.
            widgetRebuildCount = 0;
            if (acroform == null)
            {
                return false;
            }

            bool bPerformNotify = false;
            AcroFormField groupField = null;

            // Grouping only works within one field class, and moving a field onto itself does
            // nothing; both cases return false before anything changes.
            groupField = GetGroupField(acroform.Fields, groupName);
            if (groupField != null && this.GetType() != groupField.GetType())
            {
                return false;  // Can't move to a group of a different type, so just return
            }

            if (this == groupField)
            {
                return false;  // Already parented with the same name, so just return
            }

            try
            {
                ResetGDIRenderer();

                // No field has the target name yet: the field is renamed in place or wrapped in a
                // new group field, depending on its current parent.
                if (groupField == null)
                {
                    // Parent is not a text field, so the field is detached and made a top-level
                    // field under the new name.
                    if (Parent != null && GetType() != Parent.GetType())
                    {
                        RemoveFromParent(this, acroform);
                        acroform.AddField(this);

                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if (Parent == null)
                    {
                        NameFull = groupName;
                        NamePartial = groupName;
                        Rebuild();
                        return true;
                    }
                    else if (Parent.Kids.Count == 1)
                    {
                        Parent.NameFull = groupName;
                        Parent.NamePartial = groupName;
                        NamePartial = null;
                        Parent.Rebuild();
                        return true;
                    }


                    // Several kids share the old parent: this field is detached, and a new text
                    // group field is created on the widget's page and becomes its parent.
                    RemoveFromParent(this, acroform);
                    acroform.RemoveCalculationField(this);
                    groupField = acroform.AddTextGroupField(Widget.Page, groupName, 0);

                    groupField.AddChild(this);

                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict[KEY_PARENT] = groupField.Dict.PDFXRefPtr;
                    // Ff and FT are removed from the kid's dictionary so it inherits type and
                    // flags from the new group dictionary linked through Parent.
                    m_oDict.Remove("Ff");
                    m_oDict.Remove("FT");
                    Parent = groupField;
                    (groupField as AcroFormFieldText).SetValue(this.m_sValue);
                    (groupField as AcroFormFieldText).Justification = this.m_eJustification;
                    groupField.Rebuild();

                    this.ActionFieldFormat = null;
                    NameFull = groupName;
                    Rebuild();
                    this.Widget.Edit();
                    this.Widget.Rebuild();
                    widgetRebuildCount++;
                    return true;
                }
                else
                {
                    // A field with the target name exists: this field is first detached from its
                    // current parent.
                    RemoveFromParent(this, acroform);
                    // The existing field is itself a widget-bearing terminal field, so it is
                    // wrapped in a new parent that carries its flags, alternate name and actions
                    // before this field can join it.
                    if (groupField.Widget != null)
                    {
                        RemoveFromParent(groupField, acroform);
                        acroform.DeleteField(groupField);
                        AcroFormField newparent = acroform.AddTextGroupField(Widget.Page, groupName, (int)(groupField.Flags));
                        newparent.AddChild(groupField);

                        newparent.NameAlternate = groupField.NameAlternate;

                        newparent.ActionFieldCalculate = groupField.ActionFieldCalculate;
                        newparent.ActionFieldFormat = groupField.ActionFieldFormat;
                        newparent.ActionFieldKeyStroke = groupField.ActionFieldKeyStroke;
                        newparent.ActionFieldValidate = groupField.ActionFieldValidate;
                        // Actions are deleted from the old field once copied, so each action is
                        // held only by the new parent, which also takes over the calculation
                        // registration.
                        groupField.DeleteActionFieldCalculate(true);
                        groupField.DeleteActionFieldFormat(true);
                        groupField.DeleteActionFieldKeyStroke(true);
                        groupField.DeleteActionFieldValidate(true);
                        acroform.RemoveCalculationField(groupField);
                        if (newparent.ActionFieldCalculate != null)
                        {
                            acroform.AddCalculationField(newparent, true);
                        }
                        (newparent as AcroFormFieldText).SetValue((groupField as AcroFormFieldText).Value);
                        (newparent as AcroFormFieldText).ResetGDIRenderer();
                        m_oDoc.Edit(groupField.Dict.PDFXRefPtr);
                        groupField.Dict[KEY_PARENT] = newparent.Dict.PDFXRefPtr;
                        groupField.Dict.Remove("Ff");
                        // The kid's flags are copied from the parent after Ff is removed, so the
                        // in-memory flags match the inherited ones.
                        groupField.Flags = newparent.Flags;
                        groupField.Dict.Remove("FT");

                        m_oDoc.Edit(newparent.Dict.PDFXRefPtr);
                        groupField.NamePartial = null;
                        groupField.Parent = newparent;
                        groupField.Rebuild();
                        groupField = newparent;
                    }
                    // This field leaves the top-level list and joins the group, dropping its own
                    // actions and calculation entry so the group's actions apply.
                    acroform.DeleteField(this);

                    groupField.AddChild(this);
                    DeleteActionFieldCalculate(true);
                    DeleteActionFieldFormat(true);
                    DeleteActionFieldKeyStroke(true);
                    DeleteActionFieldValidate(true);
                    acroform.RemoveCalculationField(this);
                    // The joining widget takes the group's existing value, not its own.
                    this.SetValue((groupField as AcroFormFieldText).Value);
                    m_oDoc.Edit(m_oDict.PDFXRefPtr);
                    m_oDict[KEY_PARENT] = groupField.Dict.PDFXRefPtr;
                    m_oDict.Remove("Ff");
                    this.Flags = groupField.Flags;
                    m_oDict.Remove("FT");
                    this.NamePartial = null;
                    this.NameFull = groupField.NameFull;
                    this.NameAlternate = groupField.NameAlternate;
                    this.Parent = groupField;
                    ResetGDIRenderer();
                    groupField.Rebuild();

                    // Every widget of the group is rebuilt so all appearances show the shared
                    // value.
                    foreach (var kid in groupField.Kids)
                    {
                        kid.Rebuild();
                    }
                }
            }
            finally
            {
                // The method returns true whenever the try block completes; an exception
                // propagates instead of returning.
                bPerformNotify = true;
            }

            this.ResetGDIRenderer();
            return bPerformNotify;
        }

        /// <summary>
        /// Called when the Form Field is being rebuilt
        /// </summary>
        public override void Rebuild()
        {
            // MaxLen
            if (m_iMaxLen > 0)
            {
                // MaxLen is written only for a positive limit; 0 removes the key.
                SetItemInheritance(m_oDoc, m_oDict, KEY_MAXLEN, new PDFNumberInt(m_iMaxLen));
            }
            else
            {
                m_oDict.Remove(KEY_MAXLEN);
            }

            // V
            if (!String.IsNullOrEmpty(m_sValue) && !m_bPassword)
            {
                // V is removed for empty values and password fields, so a password's text never
                // reaches the dictionary.
                SetItemInheritance(m_oDoc, m_oDict, "V", new PDFTextString(m_sValue).Encode());
            }
            else
            {
                m_oDict.Remove("V");
            }

            // Q
            int iQ = 0;
            switch (m_eJustification)
            {
                case HorizontalAlignmentEnum.Center:
                    {
                        iQ = 1;
                        break;
                    }
                case HorizontalAlignmentEnum.Right:
                    {
                        iQ = 2;
                        break;
                    }
            }
            // Left justification (0) is written only when a Q key already exists. Otherwise it is
            // left out, since 0 is the default.
            if (m_oDict.ContainsKey("Q") || iQ != 0)
            {
                SetItemInheritance(m_oDoc, m_oDict, "Q", new PDFNumberInt(iQ));
            }

            // DS
            if (!String.IsNullOrEmpty(m_sDefaultStyle) && m_bSupportRichText)
            {
                // DS and RV are kept only for rich-text fields; turning rich text off removes them
                // on the next rebuild.
                SetItemInheritance(m_oDoc, m_oDict, KEY_DS, new PDFTextString(m_sDefaultStyle).Encode());
            }
            else
            {
                m_oDict.Remove(KEY_DS);
            }

            // RV
            if (!String.IsNullOrEmpty(m_sRichText) && !m_bPassword && m_bSupportRichText)
            {
                SetItemInheritance(m_oDoc, m_oDict, KEY_RV, new PDFTextString(m_sRichText).Encode());
            }
            else
            {
                m_oDict.Remove(KEY_RV);
            }

            // A null default value removes DV; an empty string is still written.
            if (m_sDefaultValue != null)
            {
                SetItemInheritance(m_oDoc, m_oDict, KEY_DV, new PDFTextString(m_sDefaultValue).Encode());
            }
            else
            {
                m_oDict.Remove(KEY_DV);
            }

            base.Rebuild();
        }

        /// <summary>
        /// Builds a style string from the widget's default appearance, e.g. an italic 10pt font
        /// centered gives "font: italic 'Family' 10pt; text-align:center; color:" followed by the
        /// widget's hex text color. Returns an empty string when the widget has no font item.
        /// </summary>
        private string BuildDefaultStyle(AnnotationWidget annWid)
        {
            StringBuilder sb = new StringBuilder();
            if (annWid != null && annWid.FontItem != null)
            {
                sb.Append("font: ");
                if (annWid.FontItem.Italic)
                    sb.Append("italic ");
                if (annWid.FontItem.Bold)
                    sb.Append("bold ");
                sb.Append("'" + annWid.FontItem.FamilyName + "' " + annWid.FontSize.ToString() + "pt; text-align:"
                    + m_eJustification.ToString().ToLower() + "; color:" + annWid.HexTextColor);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Prefers the RV XML when it exists and differs from the flat value. Parse errors are
        /// caught and fall back to a model built from the flat value, as does any RV whose flat
        /// text does not match V.
        /// </summary>
        protected virtual void SetUpRichText()
        {
            if (m_sRichText != null && m_sRichText != m_sValue)
            {
                try
                {
                    m_oRichText = new PDFRichText(m_oWidget, m_sRichText, m_sDefaultStyle, true);
                }
                catch
                {
                    m_oRichText = null;
                }
            }
            else
            {
                m_oRichText = null;
            }

            if (m_oRichText == null || !m_oRichText.CompareToFlatText(m_sValue))
            {
                // The fallback model takes the default style, the rich-text setting and the flat
                // value, so V always wins when V and RV disagree.
                m_oRichText = new PDFRichText(m_oWidget, m_sDefaultStyle, true, m_bSupportRichText);
                if (m_sValue != null)
                {
                    m_oRichText.Add(m_sValue);
                }
            }
        }

        /// <summary>
        /// Attaches the Widget.
        /// </summary>
        /// <param name="pWidget">The p widget.</param>
        /// <returns></returns>
        internal override void AttachWidget(AnnotationWidget pWidget)
        {
            // Caches are cleared because the widget supplies the rectangle, fonts and colors used
            // for drawing.
            base.AttachWidget(pWidget);

            m_oGDIRenderer = null;
            m_oDynamicRichText = null;

            // Only a style still equal to DEFAULT_STYLE is replaced, so a DS read from the file is
            // kept.
            if (DEFAULT_STYLE.Equals(m_sDefaultStyle) && pWidget.DefaultAppearance != null)
            {
                m_sDefaultStyle = BuildDefaultStyle(pWidget);
            }
            // SetUpRichText must run before the lines below, which all configure the model it
            // creates.
            SetUpRichText();
            // A raw DA font size of zero means auto-size.
            if (Mirilix.Core.Graphics.BBMath.IsZero(pWidget.FontSizeRaw))
            {
                m_oRichText.AutoFontSize = true;
            }
            // Without rich text, the widget's DA font, color and size are the source for the
            // model's formatting.
            if (!m_bSupportRichText)
            {
                PushDAOntoRichText();
            }
            m_oRichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, m_eJustification);
            m_oRichText.Body.VJustification = VJustification;
            m_oRichText.Multiline = m_bMultiline;
            m_oRichText.SupportRichText = m_bSupportRichText;
            m_oRichText.MaxLength = m_iMaxLen;
            m_oRichText.DoNotScroll = m_bDoNotScroll;
            m_oRichText.Comb = m_bComb;
            m_oRichText.Password = m_bPassword;
            m_oRichText.DoNotSpellCheck = m_bDoNotSpellCheck;
        }

        /// <summary>
        /// Pushes the DA onto RichText.
        /// </summary>
        private void PushDAOntoRichText()
        {
            // The font is looked up first in the normal appearance stream's resources, then in the
            // form's default resources; with neither, only color, size and justification are
            // applied.
            string fontName = m_oWidget.FontResource;
            if (!m_bSupportRichText && fontName != null)
            {
                AppearanceStream normalStream = m_oWidget.AppearanceStreamManager.Normal;
                PDFXRefPtr fontPtr = normalStream != null ? normalStream.FormObject.GetResourcePtr("Font", fontName) : null;
                if (fontPtr == null)
                {
                    fontPtr = m_oAcroForm.FindDefaultResource("Font", fontName);
                }
                if (fontPtr != null)
                {
                    DocObject oFormObject = normalStream != null ? normalStream.FormObject : null;
                    PDFFontItem fontItem = new PDFFontItem(m_oDoc.FontCatalog.Load(m_oWidget, oFormObject, fontPtr, fontName, false, false));
                    Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.None;
                    // The standard style flags are derived from the loaded font so the body style
                    // agrees with the font item.
                    if (fontItem.Bold)
                    {
                        fontStyle |= Standard14.FontStyleEnu.Bold;
                    }
                    if (fontItem.Italic)
                    {
                        fontStyle |= Standard14.FontStyleEnu.Italic;
                    }
                    m_oRichText.Body.FontStyle = fontStyle;
                    m_oRichText.Body.SetFontItem(fontItem);
                }
                m_oRichText.Body.Color = m_oWidget.TextColor;
                float fontSize = m_oWidget.FontSizeRaw;
                // Also refreshes m_sDefaultStyle and, with rich text, m_sRichText.
                this.UpdateFontSize(fontSize);

                // These are not true DA, but part of rendering for form fields
                m_oRichText.Body.Justification = m_eJustification;
            }
        }

        internal override void UpdateFontSize(float pFontSize)
        {
            // A zero size switches to auto-size and uses 12 as the base size; any other size turns
            // auto-size off.
            if (BBMath.IsZero(pFontSize))
            {
                m_oRichText.AutoFontSize = true;
                m_oRichText.Body.FontSize = 12;
            }
            else
            {
                m_oRichText.AutoFontSize = false;
                m_oRichText.Body.FontSize = pFontSize;
            }

            // Walks the whole element tree with a stack instead of recursion and gives every
            // element the body size, so no explicit per-run size remains.
            Stack<AElement> stkElement = new Stack<AElement>(m_oRichText.Body.Children);
            while (stkElement.Count > 0)
            {
                AElement oElement = stkElement.Pop();
                foreach (AElement oChild in oElement.Children)
                {
                    stkElement.Push(oChild);
                }
                oElement.FontSize = m_oRichText.Body.FontSize;
            }
            // The stored style and RV are regenerated so Rebuild writes the new size.
            m_sDefaultStyle = m_oRichText.BuildDefaultStyle();

            if (SupportRichText)
            {
                m_sRichText = m_oRichText.SaveXML();
            }
        }

        /// <summary>
        /// Sets the body font, then replaces the font only on elements that already had their own
        /// font item; elements without one inherit from the body.
        /// </summary>
        internal override void UpdateFont(AFontItem pFontItem)
        {
            Standard14.FontStyleEnu fontStyle = Standard14.FontStyleEnu.None;
            if (pFontItem.Bold)
            {
                fontStyle |= Standard14.FontStyleEnu.Bold;
            }
            if (pFontItem.Italic)
            {
                fontStyle |= Standard14.FontStyleEnu.Italic;
            }
            m_oRichText.Body.FontStyle = fontStyle;
            m_oRichText.Body.SetFontItem(pFontItem);
            Stack<AElement> stkElement = new Stack<AElement>(m_oRichText.Body.Children);
            while (stkElement.Count > 0)
            {
                AElement oElement = stkElement.Pop();
                foreach (AElement oChild in oElement.Children)
                {
                    stkElement.Push(oChild);
                }
                if (oElement.FontItem != null)
                {
                    oElement.SetFontItem(pFontItem);
                }
            }
            m_sDefaultStyle = m_oRichText.BuildDefaultStyle();

            if (SupportRichText)
            {
                m_sRichText = m_oRichText.SaveXML();
            }
        }

        internal override void UpdateFontColor(BBColor pColor)
        {
            // The color goes through the rich-text style setter, and the default style is rebuilt;
            // m_sRichText is not regenerated here.
            m_oRichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, pColor);
            m_sDefaultStyle = m_oRichText.BuildDefaultStyle();
        }

        /// <summary>
        /// Returns true when this widget has no appearance stream of the given key, or shares the
        /// same stream object with a sibling widget. Editing a shared stream would change the
        /// sibling's look too; fields without a parent or kids list return false.
        /// </summary>
        internal override bool ForceNewAppearanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, string pKey, string pASKey)
        {
            //check if this is part of a field group
            if (m_oParent != null)
            {
                //check if other kids share an appearance stream
                if (m_oParent.Kids != null)
                {
                    bool bCreate = false;

                    FormObject oExistingFormObject;
                    FormObject appearance = m_oWidget.GetAppearanceStream(out bCreate, pKey, pASKey, true)?.FormObject;
                    if (appearance != null)
                    {
                        PDFXRefPtr appearancePtr = appearance.PDFXRefPtr;
                        foreach (AcroFormField oKid in m_oParent.Kids)
                        {
                            if (this != oKid && oKid.Widget != null)
                            {
                                oExistingFormObject = oKid.Widget.GetAppearanceStream(out bCreate, pKey, pASKey, true)?.FormObject;
                                if (oExistingFormObject != null && appearancePtr == oExistingFormObject.PDFXRefPtr)
                                { return true; }
                            }
                        }
                    }
                    else { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Text fields always ask for an appearance stream.
        /// </summary>
        internal override bool RequireAppearanceStream { get { return true; } }

        /// <summary>
        /// Clears the Text Field's cached GDI rich text.
        /// </summary>
        public void ResetGDIRenderer()
        {
            // Only the renderer is cleared; m_oDynamicRichText is rebuilt with it on the next
            // Draw.
            m_oGDIRenderer = null;
        }

        internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
        {
            // Comb fields pass MaxLen so the base drawing can split the field into that many
            // cells; other fields pass 0.
            int iRichWidgetOffset = this.m_bComb ? m_iMaxLen : 0;
            bool bSupportRichWidget = this.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim, iRichWidgetOffset);
            if (bSupportRichWidget && m_sValue != null)
            {
                // The overlay is drawn for password fields, or when the form needs appearances or
                // the field is highlighted and the rich text has content.
                if (m_bPassword || ((m_oDoc.DocCatalog.AcroForm.NeedAppearances || IsHighlight(g)) && this.m_oRichText != null && this.m_oRichText.Count > 0))
                {
                    // Why we sort of circumvent any key stroke javascript, to insure we do not throw another window at the user 
                    // on load.

                    if (this.m_oGDIRenderer == null)
                    {
                        TriggerFormField actionTrigger;
                        actionTrigger = this.m_oTrigger;
                        // A parent's format action takes precedence over this widget's trigger
                        // when the parent has one.
                        if (this.Parent != null && this.Parent.m_oTrigger != null && this.Parent.m_oTrigger.GetActionFieldFormat() != null)
                        {
                            actionTrigger = this.Parent.m_oTrigger;
                        }

                        string newValue;
                        // A formatted result is drawn from a clone, so the stored rich text keeps
                        // the unformatted value; otherwise the model itself is drawn.
                        if (actionTrigger != null && actionTrigger.ProcessFormat(m_eCachedCommitKey, m_sValue, out newValue, true))
                        {
                            this.m_oDynamicRichText = this.m_oRichText.Clone();
                            this.m_oDynamicRichText.LoadFlatText(newValue);
                        }
                        else
                        {
                            this.m_oDynamicRichText = this.m_oRichText;
                        }
                        this.m_oGDIRenderer = new DeviceRTRenderer(this.m_oDynamicRichText, this.DisplayMode);
                    }

                    BBRectangleF fieldRect = m_oWidget.Rect;
                    BBPointF center = GraphicUtil.FindCenter(m_oWidget.Rect);
                    float fieldWidth = fieldRect.Width;
                    float fieldHeight = fieldRect.Height;

                    g.PushGS(GSCloneEnum.Matrix);

                    g.IntersectClip(fieldRect);

                    // For 90 or 270 degree orientation the layout box swaps width and height.
                    // Example: a 200x20 field rotated 90 degrees lays out text in a 20x200 box.
                    int iWidgetProp = m_oWidget.Orientation % 360;
                    if (iWidgetProp == 90 || iWidgetProp == 270)
                    {
                        float tmp = fieldWidth;
                        fieldWidth = fieldHeight;
                        fieldHeight = tmp;
                    }
                    BBRectangleF newRect = new BBRectangleF(
                                    center.X - fieldWidth / 2f, center.Y - fieldHeight / 2f, fieldWidth, fieldHeight);

                    BBMatrix matrix = BBMatrix.Identity;
                    matrix.RotateAt(m_oWidget.Orientation % 360, center);
                    // The flip maps y to 2·center.Y − y, mirroring about the field's horizontal
                    // center line; e.g. with center.Y 100, y 130 maps to 70. The translate then
                    // moves the origin to the layout box corner.
                    matrix.MultiplyPrepend(new BBMatrix(1f, 0, 0, -1f, 0, 2 * center.Y));
                    matrix.Translate(center.X - newRect.Width / 2f, center.Y - newRect.Height / 2f);
                    g.MultiplyTransform(matrix);

                    // The renderer draws in local coordinates starting at 0,0, with the swapped
                    // size computed above.
                    m_oGDIRenderer.RectangleF = new BBRectangleF(0, 0, newRect.Width, newRect.Height);
                    m_oGDIRenderer.Render(g, ARTRenderer.RenderModeEnu.Normal);

                    // Restores the matrix pushed before the clip and transform.
                    g.PopGS();
                }

                // Show Commb UI if words are outside annotation appearance
                if (this.m_oWidget.TextData != null && !this.m_bComb)
                {
                    // Checks whether the widget's laid-out text reaches outside its appearance
                    // box; comb fields are skipped.
                    BBRectangleF annotAppearanceBBox = this.m_oWidget.APBBox;

                    //Account for floating point error
                    annotAppearanceBBox.Inflate(0.003f, 0.003f);

                    bool bOutOfAnnotationRectBounds = false;
                    for (APDFTextCommand txtCmd = this.m_oWidget.TextData.FirstCommand; txtCmd != null && !bOutOfAnnotationRectBounds; txtCmd = txtCmd.Next)
                    {
                        BBPointF[] aQuadPoints = txtCmd.QuadPoints;
                        if (aQuadPoints != null)
                        {
                            foreach (BBPointF point in aQuadPoints)
                            {
                                bool isMultilineWordWrapLinesGreaterThanOneLine = this.m_bMultiline;
                                // A multiline field counts as wrapping only when the cached
                                // renderer wrapped it into more than one line; without a renderer
                                // the multiline flag alone decides.
                                if (isMultilineWordWrapLinesGreaterThanOneLine && this.m_oGDIRenderer != null)
                                {
                                    isMultilineWordWrapLinesGreaterThanOneLine = (m_oGDIRenderer.WordWrappedLines != null && m_oGDIRenderer.WordWrappedLines.Count > 1);
                                }

                                // Wrapped multiline text is flagged when any quad point falls
                                // outside the box; single-line text is flagged only when a point
                                // is past the right edge.
                                if (this.m_bMultiline && isMultilineWordWrapLinesGreaterThanOneLine)
                                {
                                    // We have to allow bottom across the line as this goes with vertical justification center, and the 
                                    // line specing could cause positive offsets from the bottom
                                    if (!annotAppearanceBBox.Contains(point))
                                    {
                                        bOutOfAnnotationRectBounds = true;
                                        break;
                                    }
                                    continue;
                                }
                                else if (point.X > annotAppearanceBBox.Right)
                                {
                                    bOutOfAnnotationRectBounds = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (bOutOfAnnotationRectBounds)
                    {
                        BBRectangleF wr = m_oWidget.Rect;
                        // Draws a 9-unit square marker in a corner chosen by page rotation:
                        // top-right at 0, bottom-right at 90, bottom-left at 180, top-left at 270.
                        float offset = 9;
                        int iX = m_oWidget.Page.Rotate % 360;
                        BBRectangleF notchRect;
                        switch (iX)
                        {
                            case 90:
                                {
                                    notchRect = new BBRectangleF(wr.Right - offset, wr.Bottom - offset, offset, offset);
                                    break;
                                }
                            case 180:
                                {
                                    notchRect = new BBRectangleF(wr.Left, wr.Bottom - offset, offset, offset);
                                    break;
                                }
                            case 270:
                                {
                                    notchRect = new BBRectangleF(wr.Left, wr.Top, offset, offset);
                                    break;
                                }
                            case 0:
                            default:
                                {
                                    notchRect = new BBRectangleF(wr.Right - offset, wr.Top, offset, offset);
                                    break;
                                }
                        }
                        BBPointF notchCenter = GraphicUtil.FindCenter(notchRect);

                        BBColor notchColor = m_oWidget.BorderColor;
                        // If too close to White, too transparent, or if No Border Color exists; use Default
                        if (AColorSpace.CloseTo(notchColor, BBColor.White, 32) || Annotation.IsColorTransparent(notchColor))
                        {
                            notchColor = BBColor.Gray;
                        }

                        PDFGraphicsTypes.IPDFBrush notchBrush = g.CreateBrush(notchColor);
                        PDFGraphicsTypes.IPDFPen notchPen = g.CreatePen(PDFColors.White);
                        g.FillRectangle(notchBrush, notchRect);

                        // The plus sign arms reach 0.33·9 = 2.97 units each way from the marker
                        // center, so each stroke is about 5.94 units long.
                        float size = 0.33f * offset;
                        g.DrawLine(notchPen, notchCenter.X - size, notchCenter.Y, notchCenter.X + size, notchCenter.Y);
                        g.DrawLine(notchPen, notchCenter.X, notchCenter.Y - size, notchCenter.X, notchCenter.Y + size);

                        // Brush and pen are created per draw and disposed right after use.
                        notchBrush.Dispose();
                        notchPen.Dispose();
                    }
                }
            }
            return bSupportRichWidget;
        }

        /// <summary>
        /// Creates the appearance stream based on the supplied settings.
        /// </summary>
        /// <param name="pAppearance"></param>
        /// <param name="pOff"></param>
        /// <param name="pFormObject"></param>
        /// <param name="pPCB"></param>
        /// <returns></returns>
        internal override BBRectangleF BuildApperanceStream(AnnotationWidget.AppearanceStreamEnu pAppearance, bool pOff, FormObject pFormObject, PDFContentBuilder pPCB)
        {
            // The stored rich text is used unless a format action yields new text, in which case a
            // clone carries the formatted value so m_oRichText keeps the raw value.
            PDFRichText oRichText = m_oRichText;
            string newValue;
            TriggerFormField actionTrigger;

            actionTrigger = this.m_oTrigger;
            if (this.Parent != null && this.Parent.m_oTrigger != null && this.Parent.m_oTrigger.GetActionFieldFormat() != null)
            {
                actionTrigger = this.Parent.m_oTrigger;
            }
            if (actionTrigger != null && actionTrigger.ProcessFormat(m_eCachedCommitKey, m_sValue, out newValue, false))
            {
                if (m_oRichText != null)
                {
                    oRichText = m_oRichText.Clone();
                    oRichText.LoadFlatText(newValue);
                }
            }

            // Comb fields pass MaxLen as the cell count to the base builder, matching Draw.
            int iCombWidth = m_bComb ? m_iMaxLen : 0;
            BBRectangleF ourRect = BuildApperanceStream(pAppearance, pFormObject, pPCB, iCombWidth);
            // Password fields get only the base appearance; no text is written to the stream.
            if (!m_bPassword)
            {
                if (ourRect.IsEmpty)
                {
                    // An empty rectangle from the base builder falls back to the widget's size
                    // rotated by its orientation plus the extra rotation.
                    ourRect = this.m_oWidget.RotateRectangle(new BBRectangleF(0f, 0f, this.m_oWidget.RectangleF.Width, this.m_oWidget.RectangleF.Height), m_oWidget.Orientation + SupplementatRotation);
                }
                BBRectangleF clipRect = ourRect;
                // With a visible border the clip is inset by the border width so text does not
                // paint over it.
                if (!Annotation.IsColorTransparent(m_oWidget.BorderColor))
                {
                    clipRect.Inflate(-m_oWidget.BorderWidth, -m_oWidget.BorderWidth);
                }
                pPCB.Rectangle(clipRect);
                pPCB.Clip();
                pPCB.Noop();
                // The text is wrapped in Tx marked content, and the Text procset is declared on
                // the form object.
                pPCB.BeginMarkedContent(FIELD_TX);
                pFormObject.AddProcsetItem("Text");
                PCBRTRenderer oRenderer = new PCBRTRenderer(oRichText, ourRect, pPCB, this.DisplayMode);
                oRichText.Render(oRenderer, pFormObject, ourRect, true);
                pPCB.EndMarkedContent();
            }

            // Can't just use m_oWidget.FontItem since RichText may override it.
            PDFFontItem oFontItem = oRichText.GetDefaultFontItem(true) as PDFFontItem;
            if (oFontItem != null)
            {
                m_oWidget.FontResource = oFontItem.ResourceName;
            }

            return ourRect;
        }

        /// <summary>
        /// Sets the fdf data.
        /// </summary>
        /// <param name="pFDFDocument"></param>
        /// <param name="pField"></param>
        internal override void SetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pEdit, bool pRebuildWidget)
        {
            // The widget (or the field) is marked edited before values change, which is why the
            // base call below passes false for editing.
            if (m_oWidget != null) { m_oWidget.Edit(); }
            else { Edit(); }
            if (pField.ContainsKey("V") || pField.ContainsKey(KEY_RV))
            {
                // Missing V or RV entries come back as null, and SetFDFValues then keeps or clears
                // the matching state.
                PDFString oV = pFDFDocument.GetXRefItem(pField["V"]) as PDFString;
                PDFString oRV = pFDFDocument.GetXRefItem(pField[KEY_RV]) as PDFString;
                if (!SetFDFValues(
                        oRV != null ? new PDFTextString(oRV).Value : null,
                        oV != null ? new PDFTextString(oV).Value : null))
                {
                    // validation error
                    return;
                }
            }

            // The base handles the remaining FDF entries and rebuilds the widget only when one
            // exists.
            base.SetFDFData(pFDFDocument, pField, false, m_oWidget != null);

            if (m_oKids != null && m_oKids.Count > 0)
            {
                foreach (AcroFormField oChild in m_oKids)
                {
                    AcroFormFieldText oChildField = oChild as AcroFormFieldText;
                    // Nameless widget kids get the new value in cascaded mode, keeping their own
                    // default style and raising no separate notices.
                    if (oChildField != null && String.IsNullOrEmpty(oChild.NamePartial))
                    {
                        oChildField.SetValue(CommitKeyEnu.CommittedMouse, m_sValue, m_sRichText, oChildField.m_sDefaultStyle, true);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the fdf data.
        /// </summary>
        /// <param name="pFDFDocument"></param>
        /// <param name="pField"></param>
        /// <param name="pAddKids"></param>
        /// <returns></returns>
        internal override bool GetFDFData(FDFDocument pFDFDocument, PDFDictionary pField, bool pAddKids)
        {
            // Nothing is exported for NoExport fields, nameless widget kids (the parent exports)
            // or fields with neither value nor rich text.
            if ((m_eFlags & FormFieldFlagsEnum.NoExport) > 0)
            {
                return false;
            }
            if (m_oParent != null && String.IsNullOrEmpty(m_sNamePartial))
            {
                return false;
            }
            if (m_sValue == null && m_sRichText == null)
            {
                return false;
            }
            // Empty strings are not written, so an empty value with no rich text exports only what
            // the base adds.
            if (!String.IsNullOrEmpty(m_sValue))
            {
                pField["V"] = new PDFTextString(m_sValue).Encode();
            }
            if (!String.IsNullOrEmpty(m_sRichText) && m_bSupportRichText)
            {
                pField[KEY_RV] = new PDFTextString(m_sRichText).Encode();
            }
            return base.GetFDFData(pFDFDocument, pField, pAddKids);
        }

        internal override string GetFDFValue()
        {
            if ((m_eFlags & FormFieldFlagsEnum.NoExport) > 0)
            {
                return null;
            }
            if (m_oParent != null && String.IsNullOrEmpty(m_sNamePartial))
            {
                return null;
            }
            if (m_sValue == null && m_sRichText == null)
            {
                return null;
            }
            // The flat value wins; the RV XML is returned only when the flat value is empty and
            // rich text is supported.
            if (!String.IsNullOrEmpty(m_sValue))
            {
                return m_sValue;
            }
            if (!String.IsNullOrEmpty(m_sRichText) && m_bSupportRichText)
            {
                return m_sRichText;
            }
            return null;
        }

        /// <summary>
        /// Resets its data.
        /// </summary>
        internal override void ResetData()
        {
            // A null default is treated as an empty string, so resetting clears the field; nothing
            // happens when the value already equals the default.
            string sDefault = m_sDefaultValue != null ? m_sDefaultValue : "";
            if (sDefault != m_sValue)
            {
                if (m_oWidget != null) { m_oWidget.Edit(); }
                else { Edit(); }
                // Setting values through SetFDFValues runs validation and clears RV; a rejected
                // default leaves the field unchanged and skips the rebuild.
                if (!SetFDFValues(null, sDefault))
                {
                    // validation error
                    return;
                }

                if (m_oKids != null && m_oKids.Count > 0)
                {
                    foreach (AcroFormField oChild in m_oKids)
                    {
                        AcroFormFieldText oChildField = oChild as AcroFormFieldText;
                        if (oChildField != null && String.IsNullOrEmpty(oChild.NamePartial))
                        {
                            oChildField.SetValue(CommitKeyEnu.CommittedMouse, m_sValue, m_sRichText, oChildField.m_sDefaultStyle, true);
                        }
                    }
                }
                // Rebuilds the widget when there is one, otherwise the field itself, so the
                // dictionary and appearance show the reset value.
                if (m_oWidget != null) { m_oWidget.Rebuild(); }
                else { Rebuild(); }
            }
        }
        #endregion Methods
    }
}

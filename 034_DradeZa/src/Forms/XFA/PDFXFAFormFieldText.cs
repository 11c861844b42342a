/*
 * Binds a PDF AcroForm text field to an XFA text-edit layout object and keeps the two in step.
 * IPDFXFAFormField.Initialize finds the XFA field by full name, copies its access and
 * font/paragraph style, applies any layout split and loads its display value, then subscribes to
 * its ValueChanged event. Edits go the other way. Keystrokes are checked against MaxChars and the
 * XFA key-press rules before the base class sees them. Commits are offered to the XFA field
 * through PassValueToXFA and stored locally only if it accepts them. Mouse and focus handlers
 * forward matching XFA events, and focus changes swap a plain field between its raw input value
 * and its formatted display value.
 */
using Mirilix.Core.XFA;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.DOMRoots.Interfaces;
using Mirilix.Core.XFA.Interfaces;
using Mirilix.Core.XFA.SOM;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.JavaScript;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Xml.Linq;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// Many members do nothing, return false or return a default until _xfaTextField is set, either
    /// through the XFATextField setter or by IPDFXFAFormField.Initialize.
    /// </summary>
    public class PDFXFAFormFieldText : AcroFormFieldText, IPDFXFAFormField
    {
        #region Member Variables

        /// <summary>
        /// Caption and border primitives start null and are only set through PrimitiveCaption and
        /// PrimitiveBorder; HasCaption and HasBorder just test these for null.
        /// </summary>
        private PDFXFAPrimitiveText _caption;
        private PDFXFAPrimitiveRectangle _border;

        /// <summary>
        /// The Mirilix.Core.XFA layout object.
        /// </summary>
        private IXFATextEditField _xfaTextField;

        public IXFATextEditField XFATextField
        {
            get => _xfaTextField;
            set => _xfaTextField = value;
        }

        /// <summary>
        /// Max characters to be typed into field.
        /// Enforced at the PDF Form level - this is distinct from any max char constraints
        /// applied to the field in the XFA.
        /// </summary>
        public int MaxChars { get => _maxChars; set => _maxChars = value; }
        /// <summary>
        /// With the default of int.MaxValue, the length check in ProcessKeystroke never rejects
        /// input unless MaxChars is assigned a smaller limit.
        /// </summary>
        private int _maxChars = int.MaxValue;

        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Instantiates the XFA text field and populates
        /// based on the associated XFA template prototype or instance
        /// </summary>
        internal PDFXFAFormFieldText(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict,
                                       AcroFormField pParent, FormFieldFlagsEnum pFlags)
                                      : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            _caption = null;
            _border = null;
            // The password mode comes only from the Password bit of the PDF field flags passed to
            // the base constructor.
            m_bPassword = (m_eFlags & AcroFormField.FormFieldFlagsEnum.Password) == AcroFormField.FormFieldFlagsEnum.Password;
        }

        #endregion Constructors

        #region Properties

        public bool HasCaption => _caption != null;

        public bool HasBorder => _border != null;

        public PDFXFAPrimitiveText PrimitiveCaption
        {
            set => _caption = value;
            get => _caption;
        }

        public PDFXFAPrimitiveRectangle PrimitiveBorder
        {
            set => _border = value;
            get => _border;
        }

        public string DefaultStyle
        {
            set => m_sDefaultStyle = value;
            get => m_sDefaultStyle;
        }

        /// <summary>
        /// Returns the vertical justification for the rich text control within this
        /// PDFXFAFormFieldText.
        /// </summary>
        public override VerticalAlignmentEnum VJustification
        {
            get
            {
                // Falls back to Top when there is no XFA field, no Para, or a VAlign other than
                // top, middle or bottom.
                if (_xfaTextField != null && _xfaTextField.Para != null)
                {
                    switch (_xfaTextField.Para.VAlign)
                    {
                        case VAlign.top:
                            {
                                return VerticalAlignmentEnum.Top;
                            }
                        case VAlign.middle:
                            {
                                return VerticalAlignmentEnum.Middle;
                            }
                        case VAlign.bottom:
                            {
                                return VerticalAlignmentEnum.Bottom;
                            }
                    }
                }
                return VerticalAlignmentEnum.Top;
            }
        }

        protected override ARTRenderer.DisplayModeEnu DisplayMode => ARTRenderer.DisplayModeEnu.XFAField;

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds the text the field would hold after this keystroke and validates that whole text,
        /// not just the typed characters. For example, pValue "abcd" with selection 1..3 and
        /// pChange "X" first removes "bc" to give "ad", then inserts at 1 to give "aXd". pSelStart
        /// and pSelEnd must lie within pValue, or Remove and Insert throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public override bool ProcessKeystroke(string pValue, IRichTextCopyItem pRichValue, CommitKeyEnu pCommitKey,
                                              bool pShift, bool pCtrl, ref string pChange, ref string pChangeEx,
                                              ref IRichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
        {
            if (_xfaTextField == null)
            {
                return false;
            }

            var check = pValue;
            if (pSelEnd - pSelStart > 0)
            {
                check = check.Remove(pSelStart, pSelEnd - pSelStart);
            }
            // When the caret sits at the end of the remaining text, the change is appended.
            // Otherwise it is inserted at the caret.
            if (pSelStart == check.Length)
            {
                check += pChange;
            }
            else
            {
                check = check.Insert(pSelStart, pChange);
            }

            // Going over the limit fires the XFA exit event before the keystroke is rejected, so
            // the XFA side sees the field being left.
            if (check.Length > _maxChars)
            {
                TriggerFormFieldEvent(EventActivity.exit);
                return false;
            }

            // The XFA field may refuse the candidate text by its own rules, for example a picture
            // clause or its own length limit, in which case nothing reaches the base class.
            if (!_xfaTextField.IsKeyPressAllowed(check))
            {
                return false;
            }

            if (base.ProcessKeystroke(pValue, pRichValue, pCommitKey, pShift, pCtrl, ref pChange, ref pChangeEx,
                                       ref pRichChange, ref pSelStart, ref pSelEnd))
            {
                // Ok to add text to field? Cool, lets call PASSEVENT
                if (!string.IsNullOrWhiteSpace(pChange))
                {
                    // pChange is tested after the base call because that call may rewrite it by
                    // ref. Empty changes, such as deletions, and whitespace-only changes do not
                    // raise the change event.
                    TriggerFormFieldEvent(EventActivity.change);
                }

                return true;
            }

            return false;
        }


        /// <summary>
        /// Raised only by TryShowDateSelectionDialog, with null event args, and only for date-time
        /// fields that have a subscriber.
        /// </summary>
        public event EventHandler ShowContextMenu;


        /// <summary>
        /// Called when mouse released on the widget
        /// </summary>
        internal override void OnMouseUp()
        {
            // The base handler runs first, then the date dialog may be shown, and only then is the
            // XFA mouseUp event fired.
            base.OnMouseUp();
            TryShowDateSelectionDialog();
            TriggerFormFieldEvent(EventActivity.mouseUp);
        }

        /// <summary>
        /// Called when mouse pressed on the widget
        /// </summary>
        internal override void OnMouseDown()
        {
            base.OnMouseDown();
            TriggerFormFieldEvent(EventActivity.mouseDown);
        }

        /// <summary>
        /// Called when mouse enters the widget
        /// </summary>
        internal override void OnMouseEnter()
        {
            base.OnMouseEnter();
            TriggerFormFieldEvent(EventActivity.mouseEnter);
        }

        /// <summary>
        /// Called when mouse exits the widget
        /// </summary>
        internal override void OnMouseLeave()
        {
            base.OnMouseLeave();
            TriggerFormFieldEvent(EventActivity.mouseExit);
        }

        /// <summary>
        /// If the text field is of DATE type (e.g. ddmmmyyyy), a calendar or
        /// special handling dialog will popup and display
        /// </summary>
        private void TryShowDateSelectionDialog()
        {
            // All three conditions must hold; with no subscriber attached, a date-time field
            // simply does nothing here.
            if (_xfaTextField != null && _xfaTextField.FieldType == FieldType.DateTimeEdit && ShowContextMenu != null)
            {
                ShowContextMenu(this, null);
            }
        }

        internal override void OnFocus()
        {
            // The partial render range cleared here is reapplied by SetSplit in OnFocusLost, so
            // these two steps must stay paired or a split field would keep showing its full or
            // partial text.
            if (m_oRichText != null)
            {
                // Resettting line split
                m_oRichText.SetPartialRender(0, -1);
            }
            base.OnFocus();

            // Plain fields linked to XFA show the raw input value while focused and the formatted
            // display value once focus is lost.
            if (SupportRichText == false && _xfaTextField != null)
            {
                // The value is only rewritten when it differs, so refocusing an unchanged field
                // does not commit again.
                if (m_sValue != _xfaTextField.InputValue)
                {
                    SetValue(CommitKeyEnu.CommittedTab, _xfaTextField.InputValue, null, m_sDefaultStyle);
                }
            }

            TryShowDateSelectionDialog();
            TriggerFormFieldEvent(EventActivity.enter);
        }

        internal override void OnFocusLost()
        {
            // The split range is restored before the base focus-lost handling and before the
            // display value is loaded.
            SetSplit();
            base.OnFocusLost();

            if (SupportRichText == false && _xfaTextField != null)
            {
                if (m_sValue != _xfaTextField.DisplayValue)
                {
                    SetValue(CommitKeyEnu.CommittedTab, _xfaTextField.DisplayValue, null, m_sDefaultStyle);
                }
            }

            TriggerFormFieldEvent(EventActivity.exit);
        }

        /// <summary>
        /// Pushes the editor's current content to the XFA field and stores the result locally only
        /// if XFA accepts it. The rich path compares the saved XML with the XFA rich value. The
        /// plain path compares the flat text with m_sValue, which must be non-null, and then stores
        /// the XFA DisplayValue rather than the typed text, so formatting applied by XFA shows at
        /// once. It returns true when nothing changed or XFA refused the value. It returns false
        /// only when no XFA field is bound or the inner SetValue fails.
        /// </summary>
        public override bool SetValue(CommitKeyEnu pCommitKey)
        {
            if (_xfaTextField == null)
            {
                return false;
            }

            if (SupportRichText == true)
            {
                var pdfRichValue = m_oRichText.SaveXML();
                if (!pdfRichValue.Equals(_xfaTextField.RichTextValue) && _xfaTextField.PassValueToXFA(pdfRichValue))
                {
                    var flatValue = m_oRichText.GetFlatText();
                    string richValue = null;
                    var sDefaultStyle = m_sDefaultStyle;
                    // Within the rich branch, richValue stays null and the stored default style is
                    // kept unless m_bSupportRichText is also set.
                    if (m_bSupportRichText)
                    {
                        richValue = m_oRichText.SaveXML();
                        sDefaultStyle = m_oRichText.BuildDefaultStyle();
                    }
                    // Split fields fire indexChange before the new value is stored.
                    if (_xfaTextField.IsSplit)
                    {
                        ((IPDFXFAFormField)this).TriggerFormFieldEvent(EventActivity.indexChange);
                    }
                    return SetValue(pCommitKey, flatValue, richValue, sDefaultStyle);
                }
            }
            else
            {
                var pdfValue = m_oRichText.GetFlatText();
                if (!m_sValue.Equals(pdfValue) && _xfaTextField.PassValueToXFA(pdfValue))
                {
                    if (_xfaTextField.IsSplit)
                    {
                        ((IPDFXFAFormField)this).TriggerFormFieldEvent(EventActivity.indexChange);
                    }
                    return SetValue(CommitKeyEnu.CommittedTab, _xfaTextField.DisplayValue, null, m_sDefaultStyle);
                }
                else
                {
                    // An unchanged or refused plain value reloads the editor from Value,
                    // discarding what was typed.
                    m_oRichText.LoadFlatText(Value);
                }
            }
            return true;
        }

        /// <summary>
        /// In rich mode newValue must be well-formed XML, or XElement.Parse throws XmlException.
        /// The flat text is the concatenated text content, so
        /// "&lt;p&gt;a&lt;b&gt;c&lt;/b&gt;&lt;/p&gt;" is stored with flat value "ac". In plain mode
        /// newValue is stored as given, not replaced by the XFA display value. In both modes
        /// nothing is stored if PassValueToXFA refuses it.
        /// </summary>
        public override void SetValue(string newValue)
        {
            if (_xfaTextField == null)
            {
                return;
            }

            if (SupportRichText == true)
            {
                if (_xfaTextField.PassValueToXFA(newValue))
                {
                    var parsedValue = XElement.Parse(newValue);
                    string flatValue = parsedValue.Value;
                    SetValue(CommitKeyEnu.CommittedTab, flatValue, newValue, m_sDefaultStyle);
                }
            }
            else
            {
                if (_xfaTextField.PassValueToXFA(newValue))
                {
                    SetValue(CommitKeyEnu.CommittedTab, newValue, null, m_sDefaultStyle);
                }
            }
        }

        protected override void SetUpRichText()
        {
            // Rich markup is parsed only when rich text is supported and some markup exists.
            // Otherwise a plain editor is built and seeded with m_sValue, or left empty when that
            // is null.
            if (SupportRichText == true && !string.IsNullOrEmpty(m_sRichText))
            {
                m_oRichText = new PDFRichText(m_oWidget, m_sRichText, m_sDefaultStyle, true);
            }
            else
            {
                m_oRichText = new PDFRichText(m_oWidget, m_sDefaultStyle, true, m_bSupportRichText);
                if (m_sValue != null)
                {
                    m_oRichText.Add(m_sValue);
                }
            }
        }

        internal override void AttachWidget(AnnotationWidget pWidget)
        {
            base.AttachWidget(pWidget);
            // SetSplit does nothing while m_oRichText is null, so it is applied again once the
            // widget is attached.
            SetSplit();
        }

        /// <summary>
        /// Handles the ValueChanged subscription made in Initialize. It takes the display and rich
        /// values straight from the XFA field instead of going through the SetValue overloads
        /// above, which would offer the value back to XFA.
        /// </summary>
        private void OnUnderlyingValueChanged(Object sender, ValueChangedEventArgs e)
        {
            if (_xfaTextField == null)
            {
                return;
            }

            SetValue(CommitKeyEnu.CommittedTab, _xfaTextField.DisplayValue,
                     _xfaTextField.RichTextValue, m_sDefaultStyle);
        }

        internal override bool IsHighlight(APDFGraphics pGraphics)
        {
            if (pGraphics.IsPrinting)
                return false;

            if (m_oWidget == null)
                return false;

            // Highlighting is never used for printing or without a widget. Otherwise it follows
            // the global forms-highlight preference and applies only while the widget's activation
            // state is None.
            return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
        }

        public void TriggerFormFieldEvent(EventActivity pActivity)
        {
            // Does nothing when no XFA field is bound.
            _xfaTextField?.Event(pActivity);
        }

        #region IPDFXFAFormField

        IXFAContent IPDFXFAFormField.XFAContent => _xfaTextField;

        /// <summary>
        /// Throws InvalidOperationException unless the owning form is a PDFXFAForm. The lookup by
        /// NameFull runs only when no XFA field was assigned beforehand. If it fails, a debug
        /// message is logged and the field stays unbound. Access other than open forces ReadOnly
        /// on, but never turns it off. Each call adds another ValueChanged subscription.
        /// </summary>
        void IPDFXFAFormField.Initialize()
        {
            if (!(m_oAcroForm is PDFXFAForm))
            {
                throw new InvalidOperationException();
            }

            if (_xfaTextField == null)
            {
                _xfaTextField =
                       (m_oAcroForm as PDFXFAForm).XFAForm.GetCorrespondingXFAFormField(NameFull) as IXFATextEditField;
                if (_xfaTextField == null)
                {
                    PDFUtil.Report.Debug(string.Format("XFA Correspondence failed for text field {0}", NameFull));
                }
            }
            if (_xfaTextField != null)
            {
                // Field set to Read Only in XFA Source                
                if (_xfaTextField.FieldAccess != Access.open)
                {
                    ReadOnly = true;
                }

                m_sDefaultStyle = PDFXFAFormFieldsHelper.BuildTextDefaultStyle(_xfaTextField.Font, _xfaTextField.Para);

                var flatValue = _xfaTextField.DisplayValue;
                var richValue = _xfaTextField.RichTextValue;

                // The split is applied before the value is loaded, so the first render already
                // uses the partial character range and split justification.
                SetSplit();

                // Only the flat value is sanitized; the rich value is passed through unchanged.
                SetValue(CommitKeyEnu.CommittedTab, SanitizeTextValue(flatValue), richValue, m_sDefaultStyle);


                _xfaTextField.ValueChanged += OnUnderlyingValueChanged;
            }
        }

        private string SanitizeTextValue(string input)
        {
            return input.Replace((Char)0x2029, '\n');
        }

        /// <summary>
        /// Null when unbound, and "field" when the bound XFA field has no name.
        /// </summary>
        string IPDFXFAFormField.FieldName => _xfaTextField == null ? null : _xfaTextField.Name ?? "field";

        string IPDFXFAFormField.Value => _xfaTextField == null ? null : Value;

        ISOMExpression IPDFXFAFormField.SOMExpression => _xfaTextField?.SOMExpression;

        /// <summary>
        /// Text fields always report themselves as unsigned.
        /// </summary>
        bool IPDFXFAFormField.IsSigned => false;

        /// <summary>
        /// Only acts when a split type other than SPLIT_NONE is set and the rich text exists. It
        /// limits rendering to the XFA character range SplitCharStart..SplitCharStop and, when Para
        /// is present, adjusts vertical justification for each piece. A top piece is pushed to the
        /// bottom unless the paragraph is top-aligned. A middle piece is always centred. A bottom
        /// piece becomes bottom-justified only for bottom-aligned paragraphs. In every other case
        /// the body justification is left as it was.
        /// </summary>
        public void SetSplit()
        {
            if (_xfaTextField != null)
            {
                var field = _xfaTextField as IXFATextEditField;
                if (field != null &&
                    field.SplitType != LayoutContentSplitType.SPLIT_NONE &&
                    m_oRichText != null)
                {
                    m_oRichText.SetPartialRender(field.SplitCharStart, field.SplitCharStop);

                    if (field.Para != null)
                    {
                        switch (field.SplitType)
                        {
                            case LayoutContentSplitType.SPLIT_TOP:
                                {
                                    if (field.Para.VAlign != VAlign.top)
                                    {
                                        m_oRichText.Body.VJustification = VerticalAlignmentEnum.Bottom;
                                    }
                                    break;
                                }
                            case LayoutContentSplitType.SPLIT_MIDDLE:
                                {
                                    m_oRichText.Body.VJustification = VerticalAlignmentEnum.Middle;
                                    break;
                                }
                            case LayoutContentSplitType.SPLIT_BOTTOM:
                                {
                                    if (field.Para.VAlign == VAlign.bottom)
                                    {
                                        m_oRichText.Body.VJustification = VerticalAlignmentEnum.Bottom;
                                    }
                                    break;
                                }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Null when no XFA field is bound.
        /// </summary>
        public override string ToolTipText => _xfaTextField?.ToolTip;

        #endregion Methods
    }
}

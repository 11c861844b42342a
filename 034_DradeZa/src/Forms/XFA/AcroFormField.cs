using Mirilix.Core.Logger;
using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes;
using DradeZa.Security;
using DradeZa.Util;
using System;
using System.Collections.Generic;

namespace DradeZa.Forms.XFA
{
    /// <summary>
    /// XFA Field
    /// </summary>
    internal class PDFXFAFormField : AcroFormField, IPDFXFAFormField
    {
        Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAContent xfaFormField = null;

        Primitives.PDFXFAPrimitiveText _caption;
        Primitives.PDFXFAPrimitiveRectangle _border;

        /// <summary>
        /// Constructor.
        /// Overloaded in all subclasses.
        /// </summary>
        internal PDFXFAFormField( Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags ) : base( pDoc, pAcroForm, pDict, pParent, pFlags )
        {
        }

        /// <summary>
        /// This function initializes the form data of the XFA acro form this annot resides on.
        /// This initialization should occur after this anotation has been constructed and the XFA form has been initized.
        /// Call this function from inside AcroForm.FromPDFDict
        /// </summary>
        public void Initialize()
        {
            //Need to call Initialize XFA Data at higher level
            if (!(m_oAcroForm is PDFXFAForm))
            {
                throw new InvalidOperationException();
            }

            if (xfaFormField == null)
            {
                xfaFormField = ((PDFXFAForm)m_oAcroForm).XFAForm.GetCorrespondingXFAFormField(NameFull);
            }

            // A failed lookup is only logged; members then return null through the null checks
            // below.
            if (xfaFormField == null)
            {
                PDFUtil.Report.Debug(string.Format("XFA Correspondence failed for generic XFA Field {0}", NameFull));
            }
        }

        /// <summary>
        /// Gets or sets the Caption Primitive
        /// </summary>
        public Primitives.PDFXFAPrimitiveText PrimitiveCaption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Gets or sets the Border Primitive
        /// </summary>
        public Primitives.PDFXFAPrimitiveRectangle PrimitiveBorder
        {
            get { return _border; }
            set { _border = value; }
        }

        #region IPDFXFAFormField Members

        /// <summary>
        /// Gets the wrapped XFA Content
        /// </summary>
        public Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAContent XFAContent
        {
            get { return xfaFormField; }
        }

        /// <summary>
        /// This function obtains the XFA Field Name
        /// </summary>
        /// <returns></returns>
        public string FieldName
        {
            get
            {
                if (xfaFormField == null)
                    return null;

                // An unnamed XFA node reports "field" so callers always get a name once the node
                // is bound.
                if (xfaFormField.Name == null)
                    return "field";

                return xfaFormField.Name;
            }
        }

        /// <summary>
        /// This function gets the SOM Expression for the corresponding XFA field.
        /// </summary>
        Mirilix.Core.XFA.SOM.ISOMExpression IPDFXFAFormField.SOMExpression
        {
            get
            {
                if (xfaFormField == null)
                    return null;

                return xfaFormField.SOMExpression;
            }
        }

        /// <summary>
        /// This function gets the tool tip text from XFA with the caption element text
        /// </summary>
        public override string ToolTipText
        {
            get
            {
                if (xfaFormField == null)
                    return null;
                return xfaFormField.ToolTip;
            }
        }

        /// <summary>
        /// This function triggers the Event Activity
        /// </summary>
        /// <param name="EventActivity"></param>
        public void TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity EventActivity)
        {
            //Do Nothing
        }

        /// <summary>
        /// Gets the value of the field.
        /// </summary>
        string IPDFXFAFormField.Value
        {
            get { return null; }
        }

        /// <summary>
        /// Check if there are any descendents of this field are with a PDF Signature.
        /// </summary>
        bool IPDFXFAFormField.IsSigned
        {
            get
            {
                if (Dict == null)
                    return false;

                return HasSigFieldRecur(this);
            }
        }

        /// <summary>
        /// A field counts as signed if it or any descendant has a "V" entry; the search returns at
        /// the first match.
        /// </summary>
        private bool HasSigFieldRecur(AcroFormField fld)
        {
            if (fld == null)
            {
                return false;
            }

            // Check if this field has a signature
            if (fld.Dict["V"] != null)
            {
                return true;
            }

            // If there are no kids, return false directly
            if (fld.Kids == null)
            {
                return false;
            }

            // Iterate through the kids, calling this function recursively
            foreach (AcroFormField kid in fld.Kids)
            {
                if (HasSigFieldRecur(kid))
                { return true; }
            }

            return false;
        }

        #endregion

    }

    /// <summary>
    /// This is the XFA equivalent of AcroFormFieldButtonCheckBox. It is used with XFA forms.
    /// </summary>
    internal class PDFXFAFormFieldButtonCheckBox : AcroFormFieldButtonCheckBox, IPDFXFAFormField
    {
        internal Mirilix.Core.XFA.DOMLayout.Interfaces.IXFACheckBoxField _xfaCheckBoxField = null;
        internal Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup _xfaExclusionGroup = null;
        Primitives.PDFXFAPrimitiveText _caption;
        Primitives.PDFXFAPrimitiveRectangle _border;
        string exportOn = "1";
        string exportOff = "0";
        string exportNeutral = "2";
        protected string m_neutralValue = "Neutral";

        /// <summary>
        /// Constructor.
        /// </summary>
        internal PDFXFAFormFieldButtonCheckBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, AcroFormField.FormFieldFlagsEnum pFlags) : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {

        }

        /// <summary>
        /// Overloaded version indicating if XFA is dynamic.
        /// </summary>
        internal override bool CanReuseAppearanceStreams
        {
            get
            {
                // Static XFA forms always reuse appearance streams; dynamic forms defer to the
                // base rule.
                if (!m_oAcroForm.IsDynamicXFA)
                {
                    return true;
                }

                return base.CanReuseAppearanceStreams;
            }
        }


        /// <summary>
        /// Whether or not we allow the user to mark the check box as neutral. This is a PDF 2.0 feature.
        /// However, toggling this on seems to produce undesirable results with some forms, so we're hiding
        /// the feature behind this flag. This can be removed in the future in the future if we determine that our
        /// current system is flawed and we should migrate to the PDF 2.0 standards.
        /// </summary>
        protected bool AllowNeutral
        {
            get
            {
                // Neutral never applies to radio buttons, nor before the XFA checkbox is bound.
                return _xfaCheckBoxField != null && !Radio && _xfaCheckBoxField.AllowNeutral;
            }
        }


        /// <summary>
        /// Returns true if neutral values are allowed and the value equals the neutral value
        /// </summary>
        protected override bool IsNeutral
        {
            get
            {
                if (AllowNeutral)
                {
                    return m_sValue == m_neutralValue;
                }
                else
                {
                    return false;
                }
            }
        }

        #region IPDFXFAFormField Members


        /// <summary>
        /// Gets or sets the Caption Primitive
        /// </summary>
        public Primitives.PDFXFAPrimitiveText PrimitiveCaption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Gets or sets the Border Primitive
        /// </summary>
        public Primitives.PDFXFAPrimitiveRectangle PrimitiveBorder
        {
            get { return _border; }
            set { _border = value; }
        }

        /// <summary>
        /// Using the XFA allows for duplicates in the Option Array but since we build XFA Check Boxes as Radio
        /// we cannot allow this. so check for those here.
        /// </summary>
        private bool IsOptValid
        {
            get
            {
                if (this.Options != null)
                {
                    var opts = new List<string>(this.Options.Count);

                    foreach (string str in Options)
                    {
                        // Duplicate options invalidate the set; a null option list is also
                        // invalid.
                        if (opts.Contains(str))
                        {
                            return false;
                        }

                        opts.Add(str);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Allows to set the actual state of the radio button or checkbox.
        /// </summary>
        public override bool Checked
        {
            set
            {
                // If we allow the user to set the neutral state, we need to make sure to call set with skipEvents
                //  set to true, or else our support of the neutral state will break down.
                if (AllowNeutral)
                {
                    SetChecked(value, false);
                }
                else
                {
                    // Preserve existing behavior 
                    if (this.Checked != value)
                    {
                        SetChecked(value, false);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles to the next state.
        /// </summary>
        protected override void ToggleChecked()
        {
            if (AllowNeutral)
            {
                // In the newer way, we will toggle through three states: radio button on, radio button off, and neutral
                string onValue = m_oWidget.GetASONValue();
                // The three states cycle as off, neutral, on, off. Only the off to neutral step is
                // handled here; the other two steps are left to the base toggle.
                if (m_sValue == "Off")
                {
                    Checked = false;            // off -> neutral
                    // The neutral value is stored after Checked = false, because that setter would
                    // otherwise overwrite it. Rebuild then clears "V" so no appearance is shown.
                    m_sValue = m_neutralValue;
                    Rebuild();
                }
                else if (m_sValue == onValue || m_sValue == "Yes")      // on -> off
                {
                    base.ToggleChecked();
                }
                else if (m_sValue == m_neutralValue)        // neutral -> on
                {
                    base.ToggleChecked();
                }
                else if (m_sValue == null)
                {
                    Checked = false;            // Put to Neutral - this is sometimes the off state in forms without neutral states
                }
            }
            else
            {
                // In the older way, we will just toggle between checked and off, as before
                base.ToggleChecked();
            }

            if (Radio)
            {
                // An exclusion group value with duplicate options is not passed on, since the
                // radio on-value would be ambiguous.
                if (IsOptValid)
                {
                    if (_xfaExclusionGroup != null)
                    {
                        _xfaExclusionGroup.PassValueToXFA(this.Value);
                    }
                    else
                    {
                        _xfaCheckBoxField?.PassValueToXFA(this.Value);
                    }
                }
            }
            else
            {
                // Plain checkboxes map the PDF state back to the XFA export strings; any on value
                // other than "Off" or neutral is sent as exportOn.
                if (Value == "Off")
                {
                    _xfaCheckBoxField?.PassValueToXFA(exportOff);
                }
                else if (Value == m_neutralValue)
                {
                    _xfaCheckBoxField?.PassValueToXFA(exportNeutral);
                }
                else
                {
                    _xfaCheckBoxField?.PassValueToXFA(exportOn);
                }
            }

            // A parent checkbox gets its click and change events before this field gets its own.
            if (this.Parent is PDFXFAFormFieldButtonCheckBox)
            {
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.click);
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.change);
            }

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.click);
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.change);
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Mouse Up
        /// </summary>
        internal override void OnMouseUp()
        {
            base.OnMouseUp();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseUp);

            if (this.Parent is PDFXFAFormFieldButtonCheckBox)
            {
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseUp);
            }
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Mouse Down
        /// </summary>
        internal override void OnMouseDown()
        {
            base.OnMouseDown();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseDown);

            if (this.Parent is PDFXFAFormFieldButtonCheckBox)
            {
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseDown);
            }
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Mouse Enter
        /// </summary>
        internal override void OnMouseEnter()
        {

            base.OnMouseEnter();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseEnter);

            if (this.Parent is PDFXFAFormFieldButtonCheckBox)
            {
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseEnter);
            }
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Mouse Leave
        /// </summary>
        internal override void OnMouseLeave()
        {
            base.OnMouseLeave();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseExit);

            if (this.Parent is PDFXFAFormFieldButtonCheckBox)
            {
                (this.Parent as PDFXFAFormFieldButtonCheckBox).TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseExit);
            }
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Focus
        /// </summary>
        internal override void OnFocus()
        {
            base.OnFocus();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.enter);
        }

        /// <summary>
        /// This function triggers the Event Activity and is called on Focus Lost
        /// </summary>
        internal override void OnFocusLost()
        {
            base.OnFocusLost();
            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.exit);
        }

        /// <summary>
        /// Sets the new value of the check box. This is the Acro Form equivalent of ToggleChecked.
        /// </summary>
        /// <param name="newValue"></param>
        public override void SetValue(string newValue)
        {
            if (Radio)
            {
                if (_xfaExclusionGroup != null)
                {
                    _xfaExclusionGroup.PassValueToXFA(newValue);
                }
                else
                {
                    _xfaCheckBoxField?.PassValueToXFA(newValue);
                }
            }
            else if (newValue == exportOff || newValue == exportOn || (AllowNeutral && newValue == exportNeutral))
            {
                _xfaCheckBoxField?.PassValueToXFA(newValue);
            }
            else
            {
                throw new ArgumentException(String.Format("Invalid Excl Group Value {0}", newValue));
            }
        }


        /// <summary>
        /// Handles when the Underlying check box data is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Mirilix.Core.XFA.DOMForm.ValueChangedEventArgs"/> instance containing the event data.</param>
        private void OnUnderlyingValueChanged(object sender, Mirilix.Core.XFA.DOMForm.ValueChangedEventArgs e)
        {
            if (this.Radio && _xfaExclusionGroup != null)
            {
                this.Value = _xfaExclusionGroup.RadioValue;
            }
            else if (_xfaCheckBoxField != null)
            {
                string val = _xfaCheckBoxField.DisplayValue;
                // "Off" is accepted as well as the export off value, so a value already in PDF
                // form maps correctly.
                if (val == exportOff || val == "Off")
                {
                    this.Value = "Off";
                    return;
                }
                else if (val == exportOn)
                {
                    // With no widget attached there is no appearance dictionary to read the
                    // on-name from, so "1" is used instead.
                    if (m_oWidget == null)
                    {
                        this.Value = "1";
                    }
                    else
                    {
                        this.Value = DradeZa.Annotations.AnnotationWidget.GetASOnValue(m_oDoc, m_oWidget.m_oDict, null);
                    }
                    return;
                }
                else if (val == exportNeutral)
                {
                    this.Value = m_neutralValue;
                    return;
                }

                // Otherwise, its invalid and we return.
                this.Value = null;
                return;
            }
        }

        /// <summary>
        /// We Draw a border for XFA Fields to indicate to the user that it is a form field.
        /// </summary>
        internal override bool IsHighlight(APDFGraphics pGraphics)
        {
            if (pGraphics.IsPrinting)
            {
                return false;
            }

            if (m_oWidget == null)
            {
                return false;
            }
            return APreferences.Keg.FormsHighlight && (m_oWidget.ActivationState == Annotations.Annotation.ActivationStateEnu.None);
        }

        /// <summary>
        /// Rebuilds the field and removes the value if it is the neutral value
        /// </summary>
        public override void Rebuild()
        {
            base.Rebuild();
            // The "V" entry is removed only after base.Rebuild. If it were removed first, the
            // rebuild could still produce a mark for the neutral value.
            if (AllowNeutral && m_sValue == m_neutralValue)
            {
                // AppearanceRebuilder does not work on XFA forms since XFA doesn't really do appearances. 
                // So we need to remove the value if it's neutral to ensure that the form shows up without 
                //  any mark on it.
                m_oDict.Remove("V");
            }
        }

        /// <summary>
        /// Override of Draw top that draws a neutral value if needed
        /// </summary>
        /// <param name="g"></param>
        /// <param name="pRectangle"></param>
        /// <param name="pRotation"></param>
        /// <param name="pScale"></param>
        /// <param name="pBaseScale"></param>
        /// <param name="pDim"></param>
        /// <returns></returns>
        internal override bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pDim)
        {
            // The neutral mark is drawn only when the base draw reported success, on top of what
            // it drew.
            bool ret = base.Draw(g, pRectangle, pRotation, pScale, pBaseScale, pDim);
            if (ret)
            {
                if (AllowNeutral && m_sValue == m_neutralValue)
                {
                    // Our job is to draw a - in the check box. That - is generally either 4 or l. 
                    //  If we know what it is, great. Else, we'll guess.
                    string capCharacter = m_oWidget.CaptionNormal;

                    BBMatrix trans = g.Transform;
                    BBRectangleF widgetRect = m_oWidget.Rect;
                    BBPointF center = GraphicUtil.FindCenter(m_oWidget.Rect);
                    float width = widgetRect.Width;
                    float height = widgetRect.Height;

                    // Swap the dimensions on rotated pages
                    int rotate = m_oWidget.Page.Rotate % 360;
                    if (rotate == 90 || rotate == 270)
                    {
                        float swap = width;
                        width = height;
                        height = swap;
                    }

                    BBRectangleF rect = new BBRectangleF(center.X - width / 2f, center.Y - height / 2f, width, height);
                    BBMatrix mtx = BBMatrix.Identity;
                    // Rotation and the y flip both pivot on the widget center, so the center of
                    // the box stays fixed under the transform.
                    mtx.RotateAt((float)m_oWidget.Page.Rotate, center);
                    // Flip the y axis around the center of the widget
                    mtx.MultiplyPrepend(new BBMatrix(1f, 0f, 0f, -1f, 0f, 2f * center.Y));
                    g.MultiplyTransform(mtx);
                    
                    float borderWidth = m_oWidget.BorderWidth;

                    // Following the antiquated logic in the widget that makes no sense but keeps everyone else as they are.
                    if (capCharacter == null)
                    {
                        if (m_bRadio)
                        {
                            capCharacter = "l";
                        }
                        else
                        {
                            capCharacter = "4";
                        }
                    }

                    // The mark uses the standard 14 "Zapf" font; "4" and "l" are the defaults for
                    // checkbox and radio when the widget has no caption.
                    Fonts.Cache.FontItem.AFontItem standard14 = PDFFactory.Worker.GetFontCache().GetStandard14FromDeprecatedResourceName("Zapf");

                    float lineHeight = standard14.BBoxUpperRightY - standard14.BBoxLowerLeftY;

                    // Glyph box height per unit of font size; font metrics are in thousandths of
                    // text space, so a 1000-unit line height gives 1.0 here.
                    float vertustatint = lineHeight / 1000.0f;
                    // Descent is negative in font metrics, so this is the fraction of the line
                    // height that sits below the baseline; it lifts the baseline so the glyph
                    // stays centered.
                    float cf = -standard14.Descent / lineHeight;
                    float txx = 0f;
                    foreach (char c in capCharacter)
                    {
                        txx += (float)(standard14.Font.GetWidthFromWindows(c));
                    }

                    // Font size is the largest that fits the mark inside the border on both axes.
                    // For example, a 20x20 rect with border 1 and a glyph width sum of 0.8 with a
                    // line height of 1.0 gives min(18/0.8, 18/1.0) = 18.
                    float fs = (float)Math.Min((rect.Width - borderWidth * 2f) / txx, (rect.Height - borderWidth * 2f) / vertustatint);

                    // Now, we just need it to be in the center, which we can do by doing some simply subtraction. After all, we do center rotations.
                    float pdfTx = (rect.Width - borderWidth * 2f - txx * fs) / 2f + borderWidth;
                    // Vertical offset from the top of the rect to the baseline: half the spare
                    // height, plus the descender share, plus the border.
                    float pdfTy = (rect.Height - borderWidth * 2f - vertustatint * fs) / 2f + cf * fs + borderWidth;

                    // Moves to the baseline origin. The y flip applied above means the offset is
                    // measured down from the top edge of the rect.
                    g.TranslateTransform(rect.X + pdfTx, rect.Y + rect.Height - pdfTy);

                    g.ScaleTransform(fs, fs);

                    // Draw text
                    BBColor textColor = BBColor.FromArgb(m_oWidget.TextColor.A / 2, m_oWidget.TextColor);
                    IPDFBrush pdfBrushText = g.CreateBrush(textColor);
                    FontRenderer.DrawString(g, standard14.Font, pdfBrushText, capCharacter, (int)fs);
                    pdfBrushText.Dispose();

                    // Restores the transform saved before the rotation, flip, translate and scale,
                    // so later drawing is unaffected.
                    g.Transform = trans;
                }
            }
            return ret;
        }

        /// <summary>
        /// Gets the underlying XFA Element
        /// </summary>
        Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAContent IPDFXFAFormField.XFAContent
        {
            get
            {
                if (_xfaCheckBoxField != null)
                    return _xfaCheckBoxField;
                else
                    return _xfaExclusionGroup;
            }
        }

        /// <summary>
        /// This function obtains the XFA Field Name
        /// </summary>
        /// <returns></returns>
        string IPDFXFAFormField.FieldName
        {
            get
            {
                if (_xfaCheckBoxField == null)
                    return null;

                if (_xfaCheckBoxField.Name == null)
                    return "field";

                return _xfaCheckBoxField.Name;
            }
        }

        /// <summary>
        /// This function gets the SOM Expression for the corresponding XFA field.
        /// </summary>
        Mirilix.Core.XFA.SOM.ISOMExpression IPDFXFAFormField.SOMExpression
        {
            get
            {
                if (_xfaCheckBoxField != null)
                    return _xfaCheckBoxField.SOMExpression;

                if (_xfaExclusionGroup != null)
                    return _xfaExclusionGroup.SOMExpression;

                return null;
            }
        }

        /// <summary>
        /// Gets the value of the check box.
        /// </summary>
        string IPDFXFAFormField.Value
        {
            get
            {
                // The exclusion group value takes priority over the checkbox value.
                if (_xfaExclusionGroup != null)
                    return _xfaExclusionGroup.RadioValue;

                if (_xfaCheckBoxField != null)
                    return _xfaCheckBoxField.DisplayValue;

                return null;
            }
        }

        bool IPDFXFAFormField.IsSigned
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// Set export values of checkbox. Default values are (on, 1), (off, 0) and (neutral, 2).
        /// </summary>
        /// <param name="on">On Caption</param>
        /// <param name="off">Off Caption</param>
        /// <param name="neutral">Neutral Caption</param>
        public void SetExportValues(string on, string off, string neutral)
        {
            exportOn = on;
            exportOff = off;
            exportNeutral = neutral;
            // The neutral PDF value follows the neutral export string, so IsNeutral and Draw
            // compare against the configured value rather than "Neutral".
            m_neutralValue = exportNeutral;
        }

        /// <summary>
        /// Attaches the Widget. This is used to check the neutral state of the form
        /// </summary>
        internal override void AttachWidget(AnnotationWidget pWidget)
        {
            m_oWidget = pWidget;

            // Radio and neutral fields are skipped; this only repairs the appearance key of
            // two-state boxes whose checked state disagrees with their widget.
            if (!m_bRadio && !IsNeutral)
            {
                // Maybe our state doesn't match up with our widget's state. Our button was off with checked state for some reason
                if (Checked == true && m_oWidget.AppearanceStreamManager.ASKey == "Off")
                {
                    string apKey = String.Empty;
                    m_oWidget.TrySetAS(true, "Yes", out apKey);
                    m_oWidget.AppearanceStreamManager.SetASKeyName(new PDFName(apKey, false));
                }
                else if (Checked == false && m_oWidget.AppearanceStreamManager.ASKey == m_oWidget.GetASONValue())
                {
                    string newAPKey = String.Empty;
                    m_oWidget.TrySetAS(false, "Yes", out newAPKey);
                    m_oWidget.AppearanceStreamManager.SetASKeyName(new PDFName(newAPKey, false));
                }
            }
        }


        /// <summary>
        /// This function initializes the form data of the XFA acro form this annot resides on.
        /// This initialization should occur after this anotation has been constructed and the XFA form has been initized.
        /// Call this function from inside AcroForm.FromPDFDict
        /// </summary>
        void IPDFXFAFormField.Initialize()
        {
            //Need to call Initialize XFA Data at higher level
            if( !( m_oAcroForm is PDFXFAForm ) )
            {
                throw new InvalidOperationException();
            }

            //If _xfaCheckBoxField Has Already Been Instantiated, Don't Do This
            if (this._xfaCheckBoxField == null && this._xfaExclusionGroup == null)
            {
                var field = ((PDFXFAForm)m_oAcroForm).XFAForm.GetCorrespondingXFAFormField(this.NameFull);

                if (field is Mirilix.Core.XFA.DOMLayout.Interfaces.IXFACheckBoxField)
                {
                    this._xfaCheckBoxField = field as Mirilix.Core.XFA.DOMLayout.Interfaces.IXFACheckBoxField;
                }
                else if (field is Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup)
                {
                    this._xfaExclusionGroup = field as Mirilix.Core.XFA.DOMLayout.Interfaces.IXFAExclusionGroup;
                }

                if (_xfaCheckBoxField == null && _xfaExclusionGroup == null)
                {
                    PDFUtil.Report.Debug(String.Format("XFA Correspondence failed for check box {0}", NameFull));
                }
            }

            if (_xfaCheckBoxField != null)
            {
                // Any XFA access other than open makes the PDF field read-only.
                if (_xfaCheckBoxField.FieldAccess != Mirilix.Core.XFA.DOMHierarchy.Access.open)
                {
                    this.ReadOnly = true;
                }

                //Set appearance states on check boxes ONLY.
                //Radio Buttons are handled down into AcroFormFieldButtonRadio
                if (!this.Radio && _xfaCheckBoxField != null)
                {
                    // The export values are read from the XFA checkbox field; if not set, default values are used
                    string on = String.IsNullOrEmpty(_xfaCheckBoxField.ItemValOn) ? "1" : _xfaCheckBoxField.ItemValOn;
                    string off = String.IsNullOrEmpty(_xfaCheckBoxField.ItemValOff) ? "0" : _xfaCheckBoxField.ItemValOff;
                    string neutral = String.IsNullOrEmpty(_xfaCheckBoxField.ItemValNeutral) ? "2" : _xfaCheckBoxField.ItemValNeutral;

                    SetExportValues(on, off, neutral);

                    string val = _xfaCheckBoxField.DisplayValue;
                    if (val == exportOff || val == "Off")
                    {
                        this.Value = "Off";
                    }
                    else if (val == exportOn)
                    {
                        // "1" is the fallback on-name when the widget dictionary has none.
                        this.Value = AnnotationWidget.GetASOnValue(m_oDoc, m_oDict, "1");
                    }
                    else if (val == exportNeutral)
                    {
                        this.Value = m_neutralValue;
                    }

                    // The return skips the exclusion group branch; the handler is attached once
                    // per Initialize call, so repeated calls add more handlers.
                    _xfaCheckBoxField.ValueChanged += OnUnderlyingValueChanged;
                    return;
                }
            }
            else if (_xfaExclusionGroup != null)
            {
                if (_xfaExclusionGroup.FieldAccess != Mirilix.Core.XFA.DOMHierarchy.Access.open)
                {
                    this.ReadOnly = true;
                }

                // A null group value leaves the current PDF value as it is.
                if (_xfaExclusionGroup.RadioValue != null)
                {
                    this.Value = _xfaExclusionGroup.RadioValue;
                }

                _xfaExclusionGroup.ValueChanged += OnUnderlyingValueChanged;
            }
        }



        /// <summary>
        /// This function triggers the Event Activity
        /// </summary>
        /// <param name="pActivity"></param>
        public void TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity pActivity)
        {
            if (_xfaCheckBoxField != null)
                _xfaCheckBoxField.Event(pActivity);
            else if (_xfaExclusionGroup != null)
            {
                _xfaExclusionGroup.Event(pActivity);
            }
        }
               
        /// <summary>
        /// This function gets the tool tip text from XFA with the caption element text
        /// </summary>
        public override string ToolTipText
        {
            get
            {

                if (_xfaExclusionGroup != null)
                    return _xfaExclusionGroup?.ToolTip;
                                
                return _xfaCheckBoxField?.ToolTip;
            }
        }

        #endregion
    }
}

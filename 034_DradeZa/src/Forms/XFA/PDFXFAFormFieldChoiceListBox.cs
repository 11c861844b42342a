/*
 * A list box form field that mirrors an XFA choice-list field. Initialize finds the matching XFA
 * field by the full field name, copies its access and its newline-separated display value into the
 * local selection, and subscribes to its value changes. SetValue goes the other way: it sends a
 * newline-joined value to the XFA field and updates the local selection only if the XFA field
 * accepts it. Mouse and focus overrides run the base handling and then raise the matching XFA
 * event activity. While no XFA field is bound, the XFA-backed members return null and SetValue
 * returns false.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.XFA;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using DradeZa.Forms.XFA.Primitives;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.JavaScript;

namespace DradeZa.Forms.XFA
{
    internal class PDFXFAFormFieldChoiceListBox : AcroFormFieldChoiceListBox, IPDFXFAFormField
    {
        /// <summary>
        /// Bound XFA field; stays null when Initialize finds no matching XFA field.
        /// </summary>
        internal IXFAChoiceListField _xfaChoiceListBox;

        PDFXFAPrimitiveText _caption;
        PDFXFAPrimitiveRectangle _border;
        internal PDFXFAFormFieldChoiceListBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
        }
        public PDFXFAPrimitiveText PrimitiveCaption { get { return _caption; } set { _caption = value; } }
        public PDFXFAPrimitiveRectangle PrimitiveBorder { get { return _border; } set { _border = value; } }

        #region IPDFXFAFormField Members

        IXFAContent IPDFXFAFormField.XFAContent { get { return _xfaChoiceListBox; } }

        string IPDFXFAFormField.FieldName
        {
            get
            {
                if (_xfaChoiceListBox == null)
                    return null;

                // A bound XFA field with no name reports "field"; null is returned only when
                // nothing is bound.
                return _xfaChoiceListBox.Name == null ? "field" : _xfaChoiceListBox.Name;
            }
        }

        Mirilix.Core.XFA.SOM.ISOMExpression IPDFXFAFormField.SOMExpression
        {
            get
            {
                if (_xfaChoiceListBox == null)
                    return null;

                return _xfaChoiceListBox.SOMExpression;
            }
        }

        string IPDFXFAFormField.Value
        {
            get
            {
                if (_xfaChoiceListBox == null)
                    return null;

                return _xfaChoiceListBox.DisplayValue;
            }
        }

        void IPDFXFAFormField.Initialize()
        {
            // The XFA field lookup comes from the owning PDFXFAForm, so any other form type is
            // rejected.
            if (!(m_oAcroForm is PDFXFAForm))
                throw new InvalidOperationException();

            // The lookup runs only while unbound, so a field that is already bound keeps its XFA
            // field.
            if (_xfaChoiceListBox == null)
            {
                _xfaChoiceListBox = (m_oAcroForm as PDFXFAForm).XFAForm.GetCorrespondingXFAFormField(NameFull) as IXFAChoiceListField;

                if (_xfaChoiceListBox == null)
                {
                    // A failed match is only logged, and the field stays unbound.
                    PDFUtil.Report.Debug(String.Format("XFA Correspondence failed for listbox {0}", NameFull));
                }
            }

            if (_xfaChoiceListBox != null)
            {
                // Any access other than open makes the field read-only; this code never sets
                // ReadOnly back to false.
                if (_xfaChoiceListBox.FieldAccess != Access.open)
                    ReadOnly = true;

                _xfaChoiceListBox.ValueChanged += OnUnderlyingValueChanged;

                if (!string.IsNullOrEmpty(_xfaChoiceListBox.DisplayValue))
                {
                    // For example, "A\r\nB\n\nC" becomes ["A","B","C"] because empty lines are
                    // dropped. Calling base.SetValue stores the selection locally without passing
                    // it back to the XFA field or raising a change event.
                    List<string> displayValues = new List<string>(_xfaChoiceListBox.DisplayValue.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries));
                    base.SetValue(DradeZa.JavaScript.CommitKeyEnu.CommittedEnter, displayValues, true, false);
                }
            }
        }

        void OnUnderlyingValueChanged(object sender, Mirilix.Core.XFA.DOMForm.ValueChangedEventArgs e)
        {
            // Uses the same split and the base setter as Initialize, so a change coming from the
            // XFA field is not sent back to it.
            List<string> displayValues = new List<string>(_xfaChoiceListBox.DisplayValue.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries));
            base.SetValue(DradeZa.JavaScript.CommitKeyEnu.CommittedEnter, displayValues, true, false);
        }

        bool IPDFXFAFormField.IsSigned
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Does nothing while no XFA field is bound.
        /// </summary>
        public void TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity pActivity)
        {
            if (_xfaChoiceListBox != null)
                _xfaChoiceListBox.Event(pActivity);
        }
        
        #endregion

        public override string ToolTipText
        {
            get
            {
                return _xfaChoiceListBox?.ToolTip;
            }
        }

        #region XFA Events

        internal override void OnMouseUp()
        {
            base.OnMouseUp();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseUp);
        }

        internal override void OnMouseDown()
        {
            base.OnMouseDown();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseDown);
        }

        internal override void OnMouseEnter()
        {
            base.OnMouseEnter();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseEnter);
        }

        internal override void OnMouseLeave()
        {
            base.OnMouseLeave();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.mouseExit);
        }

        internal override void OnFocus()
        {
            base.OnFocus();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.enter);
        }

        internal override void OnFocusLost()
        {
            base.OnFocusLost();

            TriggerFormFieldEvent(Mirilix.Core.XFA.EventActivity.exit);
        }

        #endregion // XFA Events

        #region Rendering

        /// <summary>
        /// <see cref="AcroFormField.IsHighlight(APDFGraphics)"/>
        /// </summary>
        /// <param name="pGraphics"></param>
        /// <returns></returns>
        internal override bool IsHighlight(APDFGraphics pGraphics)
        {
            // Printed output never shows the form highlight.
            if (pGraphics.IsPrinting)
                return false;

            if (m_oWidget == null)
                return false;

            // Otherwise the field is highlighted when the preference is on and the widget's
            // activation state is None.
            return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
        }

        #endregion // Rendering

        /// <summary>
        /// Sets the value for the field, passing the value on to the XFA Field
        /// </summary>
        /// <param name="pCommitKey">The type of commit to do</param>
        /// <param name="pValue">The value to set</param>
        /// <param name="pProcessIndicies">Whether this is a set by index</param>
        /// <param name="pCascaded">Whether this set call was cascaded down through child fields</param>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
        {
            // Rejects an unbound field, a null or empty list, or a null first entry; later null
            // entries add only a newline.
            if (_xfaChoiceListBox == null || pValue==null || pValue.Count < 1 || pValue[0]==null)
                return false;

            try
            {
                // Set a newline delimited version of the field value
                string strValue = null;
                foreach(string entry in pValue)
                {
                    // For example, ["A","B"] builds "A" + NewLine + "B" + NewLine.
                    strValue += (entry + Environment.NewLine);
                }
                // TrimEnd removes every trailing newline character, so trailing empty entries
                // vanish too; ["A",""] ends up as "A".
                strValue = strValue.TrimEnd(Environment.NewLine.ToCharArray());

                // The local selections are updated and the change event fired only when the XFA
                // field accepts the value; a rejected value is reported as not set.
                if (_xfaChoiceListBox.PassValueToXFA(strValue))
                {
                    // The local selection keeps the list as passed, not the joined string.
                    base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded);

                    // The XFA change event fires only after both the XFA field and the local
                    // selection have taken the value.
                    TriggerFormFieldEvent(EventActivity.change);
                }
                else
                {
                    return false;
                }
            }
            catch (ValidationFailedException ex) // Failed Validation exception thrown from XFA
            {
                // A validation warning or error from the XFA field is shown to the user, and the
                // local value is left unchanged.
                if (ex.ValidationFailedType == ValidationFailedType.warning)
                    m_oDoc.Documents.DoWarning(ex.Message);
                else
                    m_oDoc.Documents.DoError(ex.Message);
                return false;
            }
            return true;
        }
    }
}

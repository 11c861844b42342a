/*
 * Connects a PDF combo box to the XFA choice-list field found by its full name and keeps the two
 * values in step. A user choice goes to XFA first through SetValue and reaches the base list only
 * when XFA accepts it, while XFA-side changes are copied into the base list by
 * OnUnderlyingValueChanged without going back to XFA. Mouse and focus hooks become XFA events, and
 * the field registers itself as the XFA field's item collection so XFA can read the option count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa.Properties;
using DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.JavaScript;
using Mirilix.Core.XFA.DOMForm;
using Mirilix.Core.XFA.Common;
using Mirilix.Core.XFA.DOMLayout;
using Mirilix.Core.XFA.DOMHierarchy;
using Mirilix.Core.XFA.DOMLayout.Interfaces;
using Mirilix.Core.XFA.SOM;
using Mirilix.Core.XFA.Localization;
using Mirilix.Core.XFA;
using DradeZa.Util;
using DradeZa.Forms.XFA.Primitives;

namespace DradeZa.Forms.XFA
{
    internal class PDFXFAFormFieldChoiceComboBox : AcroFormFieldChoiceComboBox, IPDFXFAFormField, IXFAItemCollection
    {
        /// <summary>
        /// Set by Initialize; while null, SetValue refuses values and events are dropped.
        /// </summary>
        internal IXFAChoiceListField _xfaComboBox = null;
        private PDFXFAPrimitiveText _caption;
        private PDFXFAPrimitiveRectangle _border;

        internal PDFXFAFormFieldChoiceComboBox(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags) : 
            base(pDoc, pAcroForm, pDict, pParent, pFlags) { }

        public PDFXFAPrimitiveText PrimitiveCaption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public PDFXFAPrimitiveRectangle PrimitiveBorder
        {
            get { return _border; }
            set { _border = value; }
        }

        internal override bool IsHighlight(DradeZa.PDFGraphics.Rendering.APDFGraphics pGraphics)
        {
            // Don't worry about highlighting when printing.															
            if (pGraphics.IsPrinting)
            {
                return false;
            }

            // Bail out if widget doesn't exist																			
            if (m_oWidget == null)
            {
                return false;
            }

            // Highlight only if the user preference is enabled and when there is no activation state. 
            return APreferences.Keg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
        }

        internal override void OnMouseUp()
        {
            base.OnMouseUp();
            this.TriggerFormFieldEvent(EventActivity.mouseUp);
        }

        internal override void OnMouseDown()
        {
            base.OnMouseDown();
            // mouseDown is followed by preOpen, so scripts run in that order before the list
            // opens.
            this.TriggerFormFieldEvent(EventActivity.mouseDown);
            this.TriggerFormFieldEvent(EventActivity.preOpen);
        }

        internal override void OnMouseEnter()
        {
            base.OnMouseEnter();
            this.TriggerFormFieldEvent(EventActivity.mouseEnter);
        }
        internal override void OnMouseLeave()
        {
            base.OnMouseLeave();
            this.TriggerFormFieldEvent(EventActivity.mouseExit);
        }

        internal override void OnFocus()
        {
            base.OnFocus();
            this.TriggerFormFieldEvent(EventActivity.enter);
        }

        internal override void OnFocusLost()
        {
            base.OnFocusLost();
            this.TriggerFormFieldEvent(EventActivity.exit);
        }

        /// <summary>
        /// Only the first entry of pValue goes to XFA. Returns false when no XFA field is bound,
        /// the list is null or empty, its first item is null, XFA rejects the value, or validation
        /// fails.
        /// </summary>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<String> pValue, bool pProcessIndicies,
            bool pCascaded)
        {
            if (_xfaComboBox == null || pValue == null || pValue.Count < 1 || pValue[0] == null)
            {
                return false;
            }
            try
            {
                // The base list is updated only after XFA accepts the value, so the two never
                // disagree. A rejected value raises no Change and is reported as not set.
                if (_xfaComboBox.PassValueToXFA(pValue[0]))
                {
                    base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded);
                    this.TriggerFormFieldEvent(EventActivity.change);
                }
                else
                {
                    return false;
                }
            }
            catch (ValidationFailedException vfe)
            {
                // A validation warning and an error both end with false; only the kind of message
                // shown differs.
                if (vfe.ValidationFailedType == ValidationFailedType.warning)
                {
                    m_oDoc.Documents.DoWarning(vfe.Message);
                }
                else
                {
                    m_oDoc.Documents.DoError(vfe.Message);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Calls the base SetValue directly, so the value is not passed back to XFA and no change
        /// event is raised; the list holds just the single display value and indices are processed.
        /// </summary>
        private void OnUnderlyingValueChanged(object sender, ValueChangedEventArgs e)
        {
            List<String> resultList = new List<string>() { _xfaComboBox.DisplayValue };
            base.SetValue(CommitKeyEnu.CommittedEnter, resultList, true, false);
        }

        /* implements IPDFXFAFormField */

        IXFAContent IPDFXFAFormField.XFAContent
        {
            get { return _xfaComboBox; }
        }

        String IPDFXFAFormField.FieldName
        {
            get
            {
                if (_xfaComboBox == null)
                {
                    return null;
                }
                return _xfaComboBox.Name == null ? "field" : _xfaComboBox.Name;
            }
        }

        ISOMExpression IPDFXFAFormField.SOMExpression
        {
            get
            {
                if (_xfaComboBox == null)
                {
                    return null;
                }
                return _xfaComboBox.SOMExpression;
            }
        }

        String IPDFXFAFormField.Value
        {
            get
            {
                if (_xfaComboBox == null)
                {
                    return null;
                }
                return _xfaComboBox.DisplayValue;
            }
        }

        /// <summary>
        /// Throws unless the form is an XFA form. Binding happens only while no field is bound; a
        /// failed lookup is logged and leaves the field unbound, with no read-only flag, handler or
        /// value set.
        /// </summary>
        void IPDFXFAFormField.Initialize()
        {
            if (!(m_oAcroForm is PDFXFAForm))
            {
                throw new InvalidOperationException();
            }

            if (_xfaComboBox == null)
            {
                _xfaComboBox = (m_oAcroForm as PDFXFAForm).XFAForm.GetCorrespondingXFAFormField(this.NameFull) as IXFAChoiceListField;
                if (_xfaComboBox == null)
                {
                    PDFUtil.Report.Debug(String.Format("XFA Correspondence failed for combobox {0}", NameFull));
                    return;
                }
                // Set the item collection for the correponding XFA Field so we can do some callbacks
                _xfaComboBox.XFAItemCollection = this;
            }

            if (_xfaComboBox != null)
            {
                if (_xfaComboBox.FieldAccess != Access.open)
                {
                    ReadOnly = true;
                }

                _xfaComboBox.ValueChanged += OnUnderlyingValueChanged;
                // An empty display value leaves the base list as it is.
                if (!String.IsNullOrEmpty(_xfaComboBox.DisplayValue))
                {
                    List<String> resultList = new List<string>() { _xfaComboBox.DisplayValue };
                    // Seeds the base list from XFA without passing the value back, the same way
                    // OnUnderlyingValueChanged does.
                    base.SetValue(CommitKeyEnu.CommittedEnter, resultList, true, false);
                }
            }
        }

        Boolean IPDFXFAFormField.IsSigned
        {
            get { return false; }
        }

        public void TriggerFormFieldEvent(EventActivity pActivity)
        {
            if (_xfaComboBox != null)
            {
                _xfaComboBox.Event(pActivity);
            }
        }
        /** IXFAItemCollection **/
        public Int32 OptionCount
        {
            // Reports the base field's option count to the XFA field that holds this object as its
            // item collection.
            get { return m_oOptions.Count; }
        }

        public override string ToolTipText
        {
            get
            {
                // Null when no XFA field is bound.
                return _xfaComboBox?.ToolTip;
            }
        }
    }
}

/*
 * Binds AcroForm widgets (a list box, a text field and a generic field) to nodes of the form's XFA
 * data DOM, and routes values, scripts and form activities between the two. Each wrapper keeps the
 * IStaticXFAForm it was constructed with and, after Initialize, the XFA node found under the
 * widget's full name; until that node is found, most members return null or do nothing. Edits made
 * in a widget are pushed into the XFA node. For the text field, value changes on the XFA node are
 * copied back into the native widget. The shared static helper filters activities by what the XFA
 * node supports and runs calculation and validation scripts, running the form's named scripts
 * before each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.Redline;
using Mirilix.JavaScript;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Common;
using DradeZa.Devices;
using DradeZa.Fonts.RichText;
using DradeZa.Forms;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.PDFForms.Populating;
using DradeZa.Tools.Markup;
using DradeZa.Util;
using DradeZa.XFA.AdvancedControls;
using DradeZa.XFA.Persistance;
using Mirilix.Preferences;
using Mirilix.Graphics2D;
using Mirilix.XFA;
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.SOM;

#pragma warning disable 1591

namespace DradeZa.XFA.StaticXFA
{
    /// <summary>
    /// List box widget backed by an XFA node. Values flow out of the widget into the node through
    /// the SetValue override. The node's formatted value is copied into the widget once, during
    /// Initialize.
    /// </summary>
    internal class StaticXFAFormChoiceListBoxField : AcroFormFieldChoiceListBox, IStaticXFAFormField
    {
        #region Members

        /// <summary>
        /// Set only in the constructor, which throws when it would be null, so it is non-null for
        /// the object's lifetime.
        /// </summary>
        private IStaticXFAForm m_parentForm;
        /// <summary>
        /// Null until Initialize finds an XFA node under NameFull, and stays null if that lookup
        /// fails; every null check below depends on it.
        /// </summary>
        private XFAFormField m_correspondingField;

        /// <summary>
        /// Backing delegates for the explicit add/remove accessors below; they are raised only from
        /// the IStaticXFAFormField notification methods.
        /// </summary>
        private event EventHandler<FieldEventActivity> formFieldEventTriggered;
        private event EventHandler formFieldValueChanged;

        #endregion

        #region Construction

        /// <summary>
        /// Requires pAcroForm to implement IStaticXFAForm; otherwise it throws ArgumentException,
        /// whose message is the parameter name.
        /// </summary>
        internal StaticXFAFormChoiceListBoxField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_parentForm = pAcroForm as IStaticXFAForm;
            if (m_parentForm == null)
            {
                throw new ArgumentException("pAcroForm");
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Handlers are combined into the private backing delegate. Delegate.Remove returns the
        /// list unchanged when the handler was never added, so a stray remove is harmless.
        /// </summary>
        public event EventHandler<FieldEventActivity> FormFieldEventTriggered
        {
            add
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Combine(formFieldEventTriggered, value);
            }
            remove
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Remove(formFieldEventTriggered, value);
            }
        }

        public event EventHandler FormFieldValueChanged
        {
            add
            {
                formFieldValueChanged = (EventHandler)Delegate.Combine(formFieldValueChanged, value);
            }
            remove
            {
                formFieldValueChanged = (EventHandler)Delegate.Remove(formFieldValueChanged, value);
            }
        }

        #endregion

        #region IStaticXFAFormField

        /// <summary>
        /// Null before Initialize or when no XFA node matched NameFull; otherwise the node's own
        /// name, which can differ from the AcroForm full name.
        /// </summary>
        string IStaticXFAFormField.FieldName
        {
            get
            {
                if(m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.Name;
            }
        }

        /// <summary>
        /// The constructor already rejects a null form, so this getter returns the instance
        /// captured there.
        /// </summary>
        IStaticXFAForm IStaticXFAFormField.ParentForm
        {
            get
            {
                if (m_parentForm == null)
                {
                    throw new InvalidOperationException();
                }
                return m_parentForm;
            }
        }

        /// <summary>
        /// List boxes expose no raw value: both the getter and the setter throw
        /// NotSupportedException, so callers must go through Value.
        /// </summary>
        string IStaticXFAFormField.RawValue
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        SOMExpression IStaticXFAFormField.SOMAddress 
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.SOMAddress;
            }
        }

        /// <summary>
        /// The getter returns the XFA node's formatted value rather than the widget's selection.
        /// The setter is a no-op before Initialize and passes flags true, true, whereas the
        /// widget-commit path passes false, true.
        /// </summary>
        string IStaticXFAFormField.Value
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.FormattedValue;
            }
            set
            {
                if (m_correspondingField == null)
                {
                    return;
                }
                m_correspondingField.SetIntermediateValue(value, true, true);
            }
        }

        /// <summary>
        /// Both Calculate and the next method are no-ops until Initialize has bound an XFA node.
        /// </summary>
        void IStaticXFAFormField.Calculate()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Calculate();
        }

        void IStaticXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Event(fieldEventActivity);
        }

        /// <summary>
        /// Returns null rather than an empty sequence when unbound, so callers must check for null
        /// before enumerating.
        /// </summary>
        IEnumerable<IStaticXFAFormField> IStaticXFAFormField.GetFields(SOMExpression somAddress)
        {
            if (m_correspondingField == null)
            {
                return null;
            }
            return StaticXFAFormFieldsHelper.GetFields(m_parentForm, m_correspondingField, somAddress);
        }

        /// <summary>
        /// Needs the concrete StaticXFAForm because the data DOM comes from its XFADataDomDocument.
        /// A failed lookup is only logged at debug level, leaving the field unbound instead of
        /// throwing.
        /// </summary>
        void IStaticXFAFormField.Initialize()
        {
            if (!(m_oAcroForm is StaticXFAForm))
            {
                throw new InvalidOperationException();
            }
            m_correspondingField = XFAFormField.GetCorrespondingXFAFormField(((StaticXFAForm)m_oAcroForm).XFADataDomDocument, NameFull);

            if (m_correspondingField == null)
            {
                PDFUtil.Report.Debug(string.Format("XFA Correspondence failed for listbox {0}", NameFull));
            }

            // Handlers are attached before the Initialize activity is raised, so anything
            // listening for that activity sees a fully wired field. Calculation-order bookkeeping
            // runs last, once the subscriptions exist.
            if (m_correspondingField != null)
            {
                if (!m_correspondingField.IsNull)
                {
                    // Calls base.SetValue directly to skip this class's override, which would
                    // write the same value back into the XFA node and raise a Change activity. The
                    // value is applied as a mouse commit, wrapped in a one-item list.
                    base.SetValue(CommitKeyEnu.CommittedMouse, new List<string> { m_correspondingField.FormattedValue }, true, false);
                }

                m_correspondingField.ValueChanged += this.OnXFAFormFieldValueChanged;
                m_correspondingField.JavaSriptCalculationTriggered += this.OnJavaScriptCalculateTriggered;
                m_correspondingField.ResolveNode += this.OnException;
                ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Initialize);
                m_correspondingField.UpdateCalculationOrderRelatedFormFields();
            }
        }

        /// <summary>
        /// Resolve-node errors from the XFA node are passed on to the shared helper together with
        /// this field.
        /// </summary>
        private void OnException(object sender, IEnumerable<string> errors)
        {
            StaticXFAFormFieldsHelper.HandleResolveNodeErrors(this, errors);
        }

        /// <summary>
        /// The Initialize and Change activities raised from this class pass through here. The
        /// helper drops any activity the XFA node does not support before subscribers see it.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
        {
            if (m_correspondingField == null)
            {
                return;
            }
            StaticXFAFormFieldsHelper.OnFormFieldEventTriggered(this, m_correspondingField, fieldEventActivity, this.formFieldEventTriggered);
        }

        /// <summary>
        /// Re-raises FormFieldValueChanged with the caller's sender and arguments unchanged, so
        /// subscribers may see a sender other than this field.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
        {
            if (formFieldValueChanged != null)
            {
                formFieldValueChanged(sender, e);
            }
        }

        void IStaticXFAFormField.Reset()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Reset();
        }

        void IStaticXFAFormField.Validate()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Validate();
        }

        #endregion

        #region Methods

        /// <summary>
        /// A plain string goes through the Value setter into the XFA node rather than straight into
        /// the widget, so before Initialize it is silently ignored.
        /// </summary>
        public override void SetValue(string newValue)
        {
            ((IStaticXFAFormField)this).Value = newValue;
        }

        /// <summary>
        /// Never highlighted while printing or without a widget. Otherwise it follows the
        /// forms-highlight preference, but only while the widget's activation state is None.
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
            return PreferenceKeg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
        }

        /// <summary>
        /// Applies the selection to the widget first, then mirrors only the first entry into the
        /// XFA node. It returns false when the base call fails, the list is null or empty, the
        /// field is unbound, the first entry is null, or validation throws. In most of those false
        /// cases the base change has already been applied.
        /// </summary>
        internal override bool SetValue(CommitKeyEnu pCommitKey, List<string> pValue, bool pProcessIndicies, bool pCascaded)
        {
            var result = base.SetValue(pCommitKey, pValue, pProcessIndicies, pCascaded);
            if (result && pValue != null && pValue.Count > 0)
            {
                if (m_correspondingField == null || pValue[0] == null)
                {
                    return false;
                }
                // With pValue ["A", "B"], only "A" reaches the XFA node. Change is raised only
                // after SetIntermediateValue returns without throwing.
                try
                {
                    m_correspondingField.SetIntermediateValue(pValue[0], false, true);
                    ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
                }
                catch (ValidationFailedException ex)
                {
                    // A warning and an error are shown through different dialogs, but both make
                    // the commit report false.
                    if (ex.ValidationFailedType == ValidationFailedType.Warning)
                    {
                        Core.DoWarningMessage(ex.Message);
                    }
                    else
                    {
                        Core.DoErrorMessage(ex.Message);
                    }
                    return false;
                }
                return true;
            }
            return false;
        }

        private void OnXFAFormFieldValueChanged(object sender, ValueChangedEventArgs e)
        {
        }

        /// <summary>
        /// The helper runs the form's named scripts and then this event's script; the script's
        /// string result is discarded here.
        /// </summary>
        private void OnJavaScriptCalculateTriggered(object sender, EventArgs e)
        {
            StaticXFAFormFieldsHelper.OnJavaScriptCalculateTriggered(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_parentForm as StaticXFAForm);
        }

        /// <summary>
        /// Asks the bound XFA node to recalculate the fields that depend on it; does nothing when
        /// unbound.
        /// </summary>
        void IStaticXFAFormField.CalculateDependentFields()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.CalculateDependentFields();
        }

        #endregion
    }

    /// <summary>
    /// Generic field for widget types without a dedicated XFA wrapper. Initialize only looks up the
    /// node and subscribes to nothing. Value reads null and ignores assignments, so this wrapper
    /// carries identity, reset and lookup but no data.
    /// </summary>
    internal class StaticXFAFormField : AcroFormField, IStaticXFAFormField
    {
        #region Members

        /// <summary>
        /// Null until Initialize succeeds; FieldName, GetFields, Reset, SOMAddress and
        /// CalculateDependentFields all check it first.
        /// </summary>
        private XFAFormField m_correspondingField;
        private IStaticXFAForm m_parentForm;

        private event EventHandler<FieldEventActivity> formFieldEventTriggered;
        private event EventHandler formFieldValueChanged;

        #endregion

        #region Construction

        /// <summary>
        /// Like the other wrappers, throws ArgumentException when pAcroForm is not an
        /// IStaticXFAForm.
        /// </summary>
        internal StaticXFAFormField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_parentForm = pAcroForm as IStaticXFAForm;
            if (m_parentForm == null)
            {
                throw new ArgumentException("pAcroForm");
            }
        }

        /// <summary>
        /// The constructor rejects a null form, so this returns the instance captured there.
        /// </summary>
        IStaticXFAForm IStaticXFAFormField.ParentForm
        {
            get
            {
                if (m_parentForm == null)
                {
                    throw new InvalidOperationException();
                }
                return m_parentForm;
            }
        }

        /// <summary>
        /// Binds the XFA node by full name, but unlike the list box and text field it copies no
        /// value and attaches no handlers. It raises no Initialize activity either.
        /// </summary>
        void IStaticXFAFormField.Initialize()
        {
            if (!(m_oAcroForm is StaticXFAForm))
            {
                throw new InvalidOperationException();
            }
            m_correspondingField = XFAFormField.GetCorrespondingXFAFormField(((StaticXFAForm)m_oAcroForm).XFADataDomDocument, NameFull);

            if (m_correspondingField == null)
            {
                PDFUtil.Report.Debug(string.Format("XFA Correspondence failed for generic XFA Field {0}", NameFull));
            }
        }

        void IStaticXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
        {
        }

        void IStaticXFAFormField.Calculate()
        {
        }

        void IStaticXFAFormField.Validate()
        {
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Handlers accumulate in the private backing delegate; removing a handler that was never
        /// added changes nothing.
        /// </summary>
        public event EventHandler<FieldEventActivity> FormFieldEventTriggered
        {
            add
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Combine(formFieldEventTriggered, value);
            }
            remove
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Remove(formFieldEventTriggered, value);
            }
        }

        public event EventHandler FormFieldValueChanged
        {
            add
            {
                formFieldValueChanged = (EventHandler)Delegate.Combine(formFieldValueChanged, value);
            }
            remove
            {
                formFieldValueChanged = (EventHandler)Delegate.Remove(formFieldValueChanged, value);
            }
        }

        #endregion

        #region IStaticXFAFormField

        /// <summary>
        /// Unlike the other two wrappers, this raises the activity without checking SupportsEvent
        /// and even when no XFA node is bound.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
        {
            if (this.formFieldEventTriggered != null)
            {
                this.formFieldEventTriggered(this, fieldEventActivity);
            }
        }

        /// <summary>
        /// Re-raises FormFieldValueChanged with the caller's sender and arguments.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
        {
            if (formFieldValueChanged != null)
            {
                formFieldValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Null when Initialize found no XFA node; otherwise that node's name.
        /// </summary>
        string IStaticXFAFormField.FieldName
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.Name;
            }
        }

        /// <summary>
        /// Null when unbound; otherwise the form fields matching the SOM expression relative to the
        /// bound node.
        /// </summary>
        IEnumerable<IStaticXFAFormField> IStaticXFAFormField.GetFields(SOMExpression somAddress)
        {
            if (m_correspondingField == null)
            {
                return null;
            }
            return StaticXFAFormFieldsHelper.GetFields(m_parentForm, m_correspondingField, somAddress);
        }

        /// <summary>
        /// Reading gives null whether or not the field is bound; assigning throws
        /// NotSupportedException.
        /// </summary>
        string IStaticXFAFormField.RawValue
        {
            get
            {
                return null;
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        string IStaticXFAFormField.Value
        {
            get
            {
                return null;
            }
            set {}
        }

        /// <summary>
        /// Reset is delegated to the XFA node so XFA defaults apply; it does nothing when unbound.
        /// </summary>
        void IStaticXFAFormField.Reset()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Reset();
        }

        /// <summary>
        /// Null when unbound; otherwise the SOM address of the bound node.
        /// </summary>
        SOMExpression IStaticXFAFormField.SOMAddress
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.SOMAddress;
            }
        }
        /// <summary>
        /// Delegates to the XFA node; does nothing when unbound.
        /// </summary>
        void IStaticXFAFormField.CalculateDependentFields()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.CalculateDependentFields();
        }
        #endregion
    }

    /// <summary>
    /// Logic shared by the field wrappers: SOM lookups, activity filtering, and running JavaScript
    /// against the document's context.
    /// </summary>
    internal static class StaticXFAFormFieldsHelper
    {
        /// <summary>
        /// Evaluates the SOM expression against the node, then maps each match back to a form
        /// field. Matches with no field implementing IStaticXFAFormField are dropped, so the result
        /// is an empty list, not null, when nothing resolves.
        /// </summary>
        internal static IEnumerable<IStaticXFAFormField> GetFields(IStaticXFAForm staticXFAForm, XFAFormField node, SOMExpression somAddress)
        {
            List<IStaticXFAFormField> result = new List<IStaticXFAFormField>();
            var foundSomAddresses = node[somAddress];
            foreach(var someAddress in foundSomAddresses)
            {
                // GetField is called on the concrete StaticXFAForm, and results that don't
                // implement IStaticXFAFormField are skipped.
                IStaticXFAFormField corrField = (staticXFAForm as StaticXFAForm).GetField(someAddress) as IStaticXFAFormField;
                if (corrField != null)
                {
                    result.Add(corrField);
                }
            }
            return result;
        }

        /// <summary>
        /// Activities the XFA node does not support are dropped silently, and so are activities
        /// with no subscribers.
        /// </summary>
        internal static void OnFormFieldEventTriggered(IStaticXFAFormField eventSender, XFAFormField correspondingFormField, FieldEventActivity fieldEventActivity, EventHandler<FieldEventActivity> eventHandler)
        {
            if (!correspondingFormField.SupportsEvent(fieldEventActivity))
            {
                return;
            }
            if (eventHandler != null)
            {
                eventHandler(eventSender, fieldEventActivity);
            }
        }

        /// <summary>
        /// Runs the form's named scripts before the field's own script so that it can call them. e
        /// must be a JavaSriptActionTriggeredEventArgs, since its JavaScript text is what gets
        /// executed. The returned string is the script result that the text field's validation
        /// checks.
        /// </summary>
        internal static string OnJavaScriptCalculateTriggered(object sender, IStaticXFAFormField staticXFAField, EventArgs e, JavaScriptContext context, string fieldName, StaticXFAForm parentForm)
        {
            parentForm.RunNamedScripts();

            JavaSriptActionTriggeredEventArgs args = e as JavaSriptActionTriggeredEventArgs;
            return ExecuteJS(sender, staticXFAField, args.JavaScript, context, fieldName);
        }

        /// <summary>
        /// Without a JavaScript context no script runs and the result is the empty string.
        /// Otherwise the script runs under an XFA-typed event that carries the original sender,
        /// with the field wrapper and its name passed to the context.
        /// </summary>
        private static string ExecuteJS(object sender, IStaticXFAFormField staticXFAField, string function, JavaScriptContext context, string fieldName)
        {
            if (context == null)
            {
                return string.Empty;
            }
            string result;
            var handle = new XFAJavaScriptEvent(EventTypeEnu.XFA);
            handle.SenderObj = sender;
            context.Run(handle, staticXFAField, function, fieldName, out result);
            return result;
        }

        internal static void HandleResolveNodeErrors(IStaticXFAFormField sender, IEnumerable<string> errors)
        {
        }
    }

    /// <summary>
    /// Text field backed by an XFA node, with two-way syncing. Typing and focus loss write into the
    /// node, and the node's ValueChanged event refreshes the widget. Date fields also pop up a
    /// month calendar when focused.
    /// </summary>
    public class StaticXFAFormTextField : AcroFormFieldText, IStaticXFAFormField
    {
        #region Members

        private event EventHandler<FieldEventActivity> formFieldEventTriggered;
        private event EventHandler formFieldValueChanged;
        /// <summary>
        /// Internal, not private, so other code in the assembly can reach the bound node; null
        /// until Initialize succeeds.
        /// </summary>
        internal XFAFormField m_correspondingField;
        private IStaticXFAForm m_parentForm;

        /// <summary>
        /// Each text field creates its own calendar menu up front, even though it is only shown for
        /// date fields.
        /// </summary>
        MonthCalendarContextMenuStrip monthCalendarContextMenuStrip = new MonthCalendarContextMenuStrip();

        #endregion

        #region Construction

        /// <summary>
        /// Throws when the form is not an IStaticXFAForm. Both calendar events are subscribed here,
        /// so picking a date works once Initialize has bound a node.
        /// </summary>
        internal StaticXFAFormTextField(Document pDoc, AcroForm pAcroForm, PDFDictionary pDict, AcroFormField pParent, FormFieldFlagsEnum pFlags)
            : base(pDoc, pAcroForm, pDict, pParent, pFlags)
        {
            m_parentForm = pAcroForm as IStaticXFAForm;
            if (m_parentForm == null)
            {
                throw new ArgumentException("pAcroForm");
            }
            monthCalendarContextMenuStrip.DateChanged += monthCalendarContextMenuStrip_DateChanged;
            monthCalendarContextMenuStrip.DateSelected += monthCalendarContextMenuStrip_DateSelected;
        }

        /// <summary>
        /// Writes the chosen start date as yyyy-MM-dd with the invariant culture, so the stored
        /// text does not depend on the user's locale. It then closes the calendar.
        /// </summary>
        void monthCalendarContextMenuStrip_DateSelected(object sender, DateRangeEventArgs e)
        {
            if (m_correspondingField != null)
            {
                this.m_correspondingField.SetRawValue(e.Start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), true);
            }
            monthCalendarContextMenuStrip.Close();
        }

        /// <summary>
        /// Same write as DateSelected but leaves the calendar open, so moving through dates updates
        /// the field as the user browses.
        /// </summary>
        void monthCalendarContextMenuStrip_DateChanged(object sender, DateRangeEventArgs e)
        {
            if (m_correspondingField != null)
            {
                this.m_correspondingField.SetRawValue(e.Start.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture), true);
            }
        }

        #endregion

        #region Public Events

        public event EventHandler<FieldEventActivity> FormFieldEventTriggered
        {
            add
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Combine(formFieldEventTriggered, value);
            }
            remove
            {
                formFieldEventTriggered = (EventHandler<FieldEventActivity>)Delegate.Remove(formFieldEventTriggered, value);
            }
        }

        public event EventHandler FormFieldValueChanged
        {
            add
            {
                formFieldValueChanged = (EventHandler)Delegate.Combine(formFieldValueChanged, value);
            }
            remove
            {
                formFieldValueChanged = (EventHandler)Delegate.Remove(formFieldValueChanged, value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Validates a user keystroke (when they are editing the field).
        /// </summary>
        /// <param name="pValue">When the method returns, contains the current value of the field.</param>
        /// <param name="pRichValue">The current value of the field.</param>
        /// <param name="pCommitKey">The key that is causing contains the value of the field when the field commits the user's change.</param>
        /// <param name="pShift">True if the shift key is being held.</param>
        /// <param name="pCtrl">True if the ctrl key is being held.</param>
        /// <param name="pChange">When the method returns, contains the change that is being made to the field.</param>
        /// <param name="pChangeEx">When the method returns, contains the change to the field, as it would be exported via the field's native exporting function.</param>
        /// <param name="pRichChange">The change being made to the rich text field.</param>
        /// <param name="pSelStart">The character position where the text selection begins, this may also be the text insertion point.</param>
        /// <param name="pSelEnd">The character position where the text selection ends or where the text insertion point is.</param>
        /// <returns>True if an update needs to be made to the field to undo the change or if the annotation needs to be removed.</returns>
        public override bool ProcessKeystroke(string pValue, RichTextCopyItem pRichValue, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl, ref string pChange, ref string pChangeEx, ref RichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
        {
            // Rejects a change before the base editor sees it when the field is unbound or the XFA
            // node disallows the text. In both cases it returns false without running base
            // processing.
            if (m_correspondingField == null)
            {
                return false;
            }

            if (!m_correspondingField.IsValueAllowed(pChange))
            {
                return false;
            }

            // Change is raised only when base processing succeeded and the change is not blank. A
            // change of a single space, for example, is accepted but raises no Change activity.
            if (base.ProcessKeystroke(pValue, pRichValue, pCommitKey, pShift, pCtrl, ref pChange, ref pChangeEx, ref pRichChange, ref pSelStart, ref pSelEnd))
            {
                if (!string.IsNullOrWhiteSpace(pChange))
                {
                    ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Change);
                }
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// Enter is raised after base focus handling. The calendar is shown only when the bound
        /// node is a date field.
        /// </summary>
        internal override void OnFocus()
        {
            base.OnFocus();
            ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Enter);
            if (m_correspondingField != null && m_correspondingField.IsDateField)
            {
                ShowCalendarControl();
            }
        }

        /// <summary>
        /// Places the calendar at the mouse pointer: screen coordinates are converted into the
        /// active document canvas's client coordinates before showing it there.
        /// </summary>
        private void ShowCalendarControl()
        {
            Point screenPoint = Cursor.Position;
            Point clientPoint = Core.ActiveDocumentCanvas.PointToClient(screenPoint);
            this.monthCalendarContextMenuStrip.Show(Core.ActiveDocumentCanvas, clientPoint);
        }

        /// <summary>
        /// Commits the widget's text into the XFA node only when it differs from the node's raw
        /// value. Rich text is compared when supported, plain text otherwise. Validation failures
        /// are shown to the user instead of propagating.
        /// </summary>
        internal override void OnFocusLost()
        {
            base.OnFocusLost();
            try
            {
                if (m_correspondingField == null)
                {
                    return;
                }
                // Comparing against RawValue before calling SetValue avoids rewriting an unchanged
                // value, and with it any work SetValue would start in the XFA node.
                if (this.SupportRichText)
                {
                    if (m_correspondingField.RawValue == this.m_sRichText)
                    {
                        return;
                    }
                    SetValue(this.m_sRichText);
                }
                else
                {
                    if (m_correspondingField.RawValue == this.m_sValue)
                    {
                        return;
                    }
                    SetValue(this.m_sValue);
                }
            }
            catch (ValidationFailedException ex)
            {
                // A warning and an error use different message dialogs; in either case the focus
                // change still completes.
                if (ex.ValidationFailedType == ValidationFailedType.Warning)
                {
                    Core.DoWarningMessage(ex.Message);
                }
                else
                {
                    Core.DoErrorMessage(ex.Message);
                }
            }
            finally
            {
                ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Exit);
            }
        }

        /// <summary>
        /// Every Enter, Change, Exit and Initialize activity raised by this class goes through
        /// here. It is dropped when the field is unbound or the XFA node does not support it.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldEventTriggered(FieldEventActivity fieldEventActivity)
        {
            if (m_correspondingField == null)
            {
                return;
            }
            StaticXFAFormFieldsHelper.OnFormFieldEventTriggered(this, m_correspondingField, fieldEventActivity, this.formFieldEventTriggered);
        }

        #endregion

        #region IStaticXFAFormField

        IStaticXFAForm IStaticXFAFormField.ParentForm
        {
            get
            {
                if (m_parentForm == null)
                {
                    throw new InvalidOperationException();
                }
                return m_parentForm;
            }
        }

        /// <summary>
        /// Needs the concrete StaticXFAForm for its data DOM; a failed lookup is only logged,
        /// leaving the field unbound.
        /// </summary>
        void IStaticXFAFormField.Initialize()
        {
            if (!(m_oAcroForm is StaticXFAForm))
            {
                throw new InvalidOperationException();
            }
            m_correspondingField = XFAFormField.GetCorrespondingXFAFormField(((StaticXFAForm)m_oAcroForm).XFADataDomDocument, NameFull);

            if (m_correspondingField == null)
            {
                PDFUtil.Report.Debug(string.Format("XFA Correspondence failed for text field {0}", NameFull));
            }

            // Subscribes to error reports and validation scripts as well as the list box's events.
            // The Initialize activity is raised after all handlers are attached, and calculation
            // order is refreshed last.
            if (m_correspondingField != null)
            {
                if (!m_correspondingField.IsNull)
                {
                    // Fills the widget from the node's formatted and rich-text values as a Tab
                    // commit, without writing anything back into the node.
                    UpdateNativeField(CommitKeyEnu.CommittedTab, m_correspondingField.FormattedValue, m_correspondingField.RichTextValue, string.Empty);
                }

                m_correspondingField.ValueChanged += this.OnXFAFormFieldValueChanged;
                m_correspondingField.UpwardErrorReportTriggered += this.OnUpwardErrorReport;
                m_correspondingField.JavaSriptCalculationTriggered += this.OnJavaScriptCalculateTriggered;
                m_correspondingField.JavaSriptValidationTriggered += this.OnJavaScriptValidateTriggered;
                m_correspondingField.ResolveNode += this.OnException;
                ((IStaticXFAFormField)this).OnFormFieldEventTriggered(FieldEventActivity.Initialize);
                m_correspondingField.UpdateCalculationOrderRelatedFormFields();
            }
        }

        /// <summary>
        /// Resolve-node errors from the XFA node are passed on to the shared helper with this field
        /// as sender.
        /// </summary>
        private void OnException(object sender, IEnumerable<string> errors)
        {
            StaticXFAFormFieldsHelper.HandleResolveNodeErrors(this, errors);
        }

        /// <summary>
        /// Error reports sent up from the XFA node are only written to the debug log, not shown to
        /// the user.
        /// </summary>
        private void OnUpwardErrorReport(object sender, UpwardErrorReportEventArgs e)
        {
            PDFUtil.Report.Debug(e.Message);
        }
        
        /// <summary>
        /// A validation script fails only when its result is exactly the string "false", and then
        /// it throws an Error-level ValidationFailedException carrying the event's message. Any
        /// other result passes, including an empty string when no JavaScript context exists.
        /// </summary>
        private void OnJavaScriptValidateTriggered(object sender, EventArgs e)
        {
            JavaSriptActionTriggeredEventArgs args = e as JavaSriptActionTriggeredEventArgs;
            string result = StaticXFAFormFieldsHelper.OnJavaScriptCalculateTriggered(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_parentForm as StaticXFAForm);
            if (result == "false")
            {
                throw new ValidationFailedException(args.Message, ValidationFailedType.Error);
            }
        }

        /// <summary>
        /// The calculation result is discarded; only the side effects of the named scripts and the
        /// field's own script matter here.
        /// </summary>
        private void OnJavaScriptCalculateTriggered(object sender, EventArgs e)
        {
            StaticXFAFormFieldsHelper.OnJavaScriptCalculateTriggered(sender, this, e, m_oDoc.JavaScriptContext, NameFull, m_parentForm as StaticXFAForm);
        }
        
        /// <summary>
        /// Handler for XFAFormField.ValueChanged
        /// </summary>
        private void OnXFAFormFieldValueChanged(object sender, ValueChangedEventArgs e)
        {
            // The widget is refreshed on every change so it shows the node's current formatted or
            // rich text.
            if (m_correspondingField == null)
            {
                return;
            }
            UpdateNativeField(CommitKeyEnu.CommittedTab, m_correspondingField.FormattedValue, m_correspondingField.RichTextValue, string.Empty);
            // Subscribers are notified only when the change is flagged for broadcast, and then
            // with null event arguments.
            if (e.BroadcastChange)
            {
                ((IStaticXFAFormField)this).OnFormFieldValueChanged(this, null);
            }
        }

        /// <summary>
        /// Asks the XFA node to recalculate; does nothing before Initialize has bound one.
        /// </summary>
        void IStaticXFAFormField.Calculate()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Calculate();
        }

        /// <summary>
        /// Runs the XFA node's validation. A failing validation script can throw through
        /// OnJavaScriptValidateTriggered.
        /// </summary>
        void IStaticXFAFormField.Validate()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Validate();
        }

        /// <summary>
        /// Passes the activity to the XFA node for execution; does nothing when unbound.
        /// </summary>
        void IStaticXFAFormField.ExecuteEvent(FieldEventActivity fieldEventActivity)
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Event(fieldEventActivity);
        }

        /// <summary>
        /// Re-raises FormFieldValueChanged with the given sender and arguments.
        /// OnXFAFormFieldValueChanged calls it with this field and null arguments.
        /// </summary>
        void IStaticXFAFormField.OnFormFieldValueChanged(object sender, EventArgs e)
        {
            if (formFieldValueChanged != null)
            {
                formFieldValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Null when Initialize found no XFA node; otherwise that node's name.
        /// </summary>
        string IStaticXFAFormField.FieldName
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.Name;
            }
        }

        /// <summary>
        /// Null when unbound; otherwise the form fields matched by the SOM expression relative to
        /// the bound node.
        /// </summary>
        IEnumerable<IStaticXFAFormField> IStaticXFAFormField.GetFields(SOMExpression somAddress)
        {
            if (m_correspondingField == null)
            {
                return null;
            }
            return StaticXFAFormFieldsHelper.GetFields(m_parentForm, m_correspondingField, somAddress);
        }

        /// <summary>
        /// Reads the node's unformatted value. The setter passes flags false, false, unlike
        /// SetValue, which passes true, true.
        /// </summary>
        string IStaticXFAFormField.RawValue
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.RawValue;
            }
            set
            {
                if (m_correspondingField == null)
                {
                    return;
                }
               m_correspondingField.SetIntermediateValue(value, false, false);
            }
        }

        /// <summary>
        /// Both directions go through the public Value and SetValue members, so rich-text support
        /// decides which representation is read or written.
        /// </summary>
        string IStaticXFAFormField.Value
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return Value;
            }
            set
            {
                SetValue(value);
            }
        }

        /// <summary>
        /// Writes only into the XFA node: rich text when the widget supports it, the plain value
        /// otherwise. The widget itself is refreshed later by OnXFAFormFieldValueChanged, not here.
        /// </summary>
        public override void SetValue(string newValue)
        {
            if (m_correspondingField == null)
            {
                return;
            }
            if (this.SupportRichText)
            {
                m_correspondingField.SetRichTextValue(newValue, true, true);
            }
            else
            {
                m_correspondingField.SetIntermediateValue(newValue, true, true);
            }
        }

        /// <summary>
        /// The XFA node, not the widget's own text, is the source of Value, so it reads null before
        /// Initialize even if the widget shows text.
        /// </summary>
        public override string Value
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                if (this.SupportRichText)
                {
                    return m_correspondingField.RichTextValue;
                }
                else
                {
                    return m_correspondingField.FormattedValue;
                }
            }
        }

        void IStaticXFAFormField.Reset()
        {
            if (m_correspondingField == null)
            {
                return;
            }
            m_correspondingField.Reset();
        }

        SOMExpression IStaticXFAFormField.SOMAddress
        {
            get
            {
                if (m_correspondingField == null)
                {
                    return null;
                }
                return m_correspondingField.SOMAddress;
            }
        }

        /// <summary>
        /// Never highlighted while printing or without a widget. Otherwise it follows the
        /// forms-highlight preference, but only while the widget's activation state is None.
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
            return PreferenceKeg.FormsHighlight && m_oWidget.ActivationState == Annotation.ActivationStateEnu.None;
        }

        /// <summary>
        /// Triggers recalculation of the fields that depend on this one through the XFA node; does
        /// nothing when unbound.
        /// </summary>
        void IStaticXFAFormField.CalculateDependentFields()
        {
            if (this.m_correspondingField == null)
            {
                return;
            }
            this.m_correspondingField.CalculateDependentFields();
        }

        #endregion
    }
}

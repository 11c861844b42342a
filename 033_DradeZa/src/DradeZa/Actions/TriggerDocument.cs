/*
 * Wraps the trigger (additional-actions) dictionaries of a PDF document, its form fields and its
 * pages. Each entry is turned into an action object once, at construction, and run later through
 * the document's Documents.Process when the matching event fires. A Process method builds a
 * JavaScriptEvent only when the action is JavaScript and the document has a JavaScript context;
 * otherwise it passes a null event. Field triggers also write actions back into their dictionary,
 * creating and registering it on first use. They pass keystroke, rich text and calculation values
 * to and from the script engine through raw context pointers.
 */
using System;
using System.Windows.Forms;

using DradeZa.PDFTypes;
using DradeZa.Forms;
using DradeZa.Fonts.RichText;
using DradeZa.Util;
using Mirilix.JavaScript;

namespace DradeZa.Actions
{
	/// <summary>
	/// Document-level triggers: the open action plus the will-close, will-save, did-save,
	/// will-print and did-print actions. Each is read once by the constructor and run by the
	/// matching Process method.
	/// </summary>
	public class TriggerDocument
	{
		#region Fields (8) 

		private Document _doc; //Document

        /// <summary>
        /// Trigger dictionary dereferenced from the constructor's pObj. It is null when that object
        /// is not a dictionary, and then only the open action can be set.
        /// </summary>
        private PDF.PDFTypes.PDFDictionary _dict;

		/// <summary>
		/// The open action comes from the separate pOpenAction object, not from _dict.
		/// SetActionOpen can replace it and TrimFirstPage can clear it.
		/// </summary>
		private AAction _actionOpen; //AAction
		private AAction _actionBeforeClose; //AAction
		private AAction _actionBeforeSave; //AAction
		private AAction _actionAfterSave; //AAction
		private AAction _actionBeforePrint; //AAction
        private AAction _actionAfterPrint; //AAction

		#endregion Fields 

		#region Constructors (1) 

		/// <summary>
		/// The open action and the trigger dictionary are passed separately, so either may be
		/// missing without affecting the other.
		/// </summary>
		internal TriggerDocument(Document pDoc, PDFObject pObj, PDFObject pOpenAction)
		{
			_doc = pDoc;
            _dict = _doc.Dereference(pObj) as PDFDictionary;

			_actionOpen = null;
			_actionBeforeClose = null;
			_actionBeforeSave = null;
			_actionAfterSave = null;
			_actionBeforePrint = null;
			_actionAfterPrint = null;

			// Runs after _dict is resolved because ParseDictionary reads the close, save and print
			// entries from it.
			ParseDictionary(pOpenAction);
		}

		#endregion Constructors 
        #region Methods (8) 

		private void ParseDictionary(PDFObject a)
		{
            if (a != null)
            {
                // The open-action object is cloned before an action is built from it, and it is
                // handled before the null check on _dict so it is kept even without a trigger
                // dictionary.
                _actionOpen = AAction.CreateAction(_doc, a.Clone());
            }

			if (_dict == null)
			{
				return ;
			}

			// "WC" is tried first; "DC" is read only when "WC" is not a dictionary, so a document
			// with both entries uses "WC".
			PDFDictionary d = _doc.Dereference(_dict["WC"]) as PDFDictionary;
			if (d != null)
			{
				_actionBeforeClose = AAction.CreateAction(_doc, d);
			}
			else
			{
				d = _doc.Dereference(_dict["DC"]) as PDFDictionary;
				if (d != null)
				{
					_actionBeforeClose = AAction.CreateAction(_doc, d);
				}
			}

		    // Each remaining entry maps to exactly one field. Entries that are missing or are not
		    // dictionaries leave their field null, which the Process methods treat as "nothing to
		    // run".
		    d = _doc.Dereference(_dict["WS"]) as PDFDictionary;
			if (d != null)
			{
				_actionBeforeSave = AAction.CreateAction(_doc, d);
			}

			d = _doc.Dereference(_dict["DS"]) as PDFDictionary;
			if (d != null)
			{
				_actionAfterSave = AAction.CreateAction(_doc, d);
			}

			d = _doc.Dereference(_dict["WP"]) as PDFDictionary;
			if (d != null)
			{
				_actionBeforePrint = AAction.CreateAction(_doc, d);
			}

            d = _doc.Dereference(_dict["DP"]) as PDFDictionary;
			if (d != null)
			{
				_actionAfterPrint = AAction.CreateAction(_doc, d);
			}
		} //end ParseDictionary

		/// <summary>
		/// Replaces the open action after construction without touching the trigger dictionary.
		/// </summary>
		internal void SetActionOpen(AAction a)
		{
			_actionOpen = a;
		}

        #endregion Methods 

		#region Properties (7) 

		public AAction ActionOpen //AAction
		{
			get { return _actionOpen; }
		}

		public AAction ActionBeforeClose //AAction
		{
			get { return _actionBeforeClose; }
		}

		public AAction ActionBeforeSave //AAction
		{
			get { return _actionBeforeSave; }
		}

		public AAction ActionAfterSave //AAction
		{
			get { return _actionAfterSave; }
		}

		public AAction ActionBeforePrint //AAction
		{
			get { return _actionBeforePrint; }
		}

        public AAction ActionAfterPrint //AAction
		{
			get { return _actionAfterPrint; }
		}

		#endregion Properties 

        #region Internal Methods (4)

        /// <summary>
        /// Runs the open action, if any, and then the document-level JavaScript. Returns true if
        /// either ran; ProcessDocumentJavaScript's result is OR-ed in. Exceptions from either step
        /// are reported, not thrown, and rt keeps whatever was set before the failure.
        /// </summary>
        internal bool ProcessOpen()
        {
            bool rt = false;
            try
            {
                if (_actionOpen != null)
                {
                    string s = _doc.LocalFileName;

                    JavaScriptEvent pEvent = null;
                    if (_actionOpen.IsJavaScript)
                    {
                        // Every page's annotations are loaded (passing false) before a JavaScript
                        // open action runs, whether or not a context exists.
                        foreach (Page page in _doc.DocCatalog.Pages)
                            page.LoadAnnotations(false);

                        JavaScriptContext jsCtx = _doc.JavaScriptContext;
                        if (jsCtx != null)
                        {
                            // The event targets the script-side document object, and TargetName
                            // carries the local file name read above. RC starts true.
                            pEvent = new JavaScriptEvent(EventTypeEnu.Doc_Open);
                            pEvent.Target = jsCtx.JSDoc.Pointer;
                            pEvent.TargetName = s;
                            pEvent.RC = true;
                        }
                    }
                    // The extra true argument is passed only for open actions (here and in
                    // TriggerPage.ProcessOpen). pEvent may still be null for non-JavaScript
                    // actions or when no context exists.
                    _doc.Documents.Process(_actionOpen, pEvent, true);
                    rt = true;
                }
                // Runs even when there is no open action, so the document's own scripts are still
                // processed.
                rt |= _doc.ProcessDocumentJavaScript();
            } 
            catch (Exception e) 
            { 
                PDFUtil.Report.Err(e); 
            }
            
			return rt;
        } //end ProcessOpen

        /// <summary>
        /// Returns false only when no before-close action was parsed. Once one exists it returns
        /// true even if running it threw, since the exception is only reported. The save and print
        /// methods below follow the same pattern with their own event type.
        /// </summary>
        internal bool ProcessWillClose()
        {
            if (_actionBeforeClose == null)
            {
                return false;
            }

            try
            {
                JavaScriptEvent pEvent = null;
                if (_actionBeforeClose.IsJavaScript)
                {
                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx != null)
                    {
                        pEvent = new JavaScriptEvent(EventTypeEnu.Doc_WillClose);
                        pEvent.Target = jsCtx.JSDoc.Pointer;
                        pEvent.RC = true;
                    }
                }
                _doc.Documents.Process(_actionBeforeClose, pEvent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            
            return true;
        } //end ProcessWillClose

        /// <summary>
        /// Same shape as ProcessWillClose, with a Doc_WillSave event and no TargetName set.
        /// </summary>
        internal bool ProcessWillSave()
        {
            if (_actionBeforeSave == null)
			{
				return false;
			}

            try
            {
                JavaScriptEvent pEvent = null;
                if (_actionBeforeSave.IsJavaScript)
                {
                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx != null)
                    {
                        pEvent = new JavaScriptEvent(EventTypeEnu.Doc_WillSave);
                        pEvent.Target = jsCtx.JSDoc.Pointer;
                        pEvent.RC = true;
                    }
                }
                _doc.Documents.Process(_actionBeforeSave, pEvent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return true;
        } //end ProcessWillSave

        /// <summary>
        /// Same shape as ProcessWillClose, with a Doc_DidSave event.
        /// </summary>
        internal bool ProcessDidSave()
        {
            if (_actionAfterSave == null)
            {
                return false;
            }

            try
            {
                JavaScriptEvent pEvent = null;
                if (_actionAfterSave.IsJavaScript)
                {
                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx != null)
                    {
                        pEvent = new JavaScriptEvent(EventTypeEnu.Doc_DidSave);
                        pEvent.Target = jsCtx.JSDoc.Pointer;
                        pEvent.RC = true;
                    }
                }
                _doc.Documents.Process(_actionAfterSave, pEvent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return true;
        } //end ProcessDidSave

        /// <summary>
        /// Print triggers may be raised off the UI thread. When a control is given and needs
        /// marshalling, the call is replayed on that control's thread and its boxed bool result is
        /// unboxed.
        /// </summary>
        internal bool ProcessWillPrint(Control pInvokingControl)
        {
            if (pInvokingControl != null && pInvokingControl.InvokeRequired)
            {
                // On the control's thread InvokeRequired is false, so the re-entered call falls
                // through to the normal path instead of invoking again.
                return (bool)pInvokingControl.Invoke(new ProcessInvokeDel(ProcessWillPrint), pInvokingControl);
            }

            if (_actionBeforePrint == null)
            {
                return false;
            }

            try
            {
                JavaScriptEvent pEvent = null;
                if (_actionBeforePrint.IsJavaScript)
                {
                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx != null)
                    {
                        pEvent = new JavaScriptEvent(EventTypeEnu.Doc_WillPrint);
                        pEvent.Target = jsCtx.JSDoc.Pointer;
                        pEvent.RC = true;
                    }
                }
                _doc.Documents.Process(_actionBeforePrint, pEvent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return true;
        } //end ProcessWillPrint

        /// <summary>
        /// Mirrors ProcessWillPrint for the after-print action and a Doc_DidPrint event, including
        /// the marshalling to the control's thread.
        /// </summary>
        internal bool ProcessDidPrint(Control pInvokingControl)
        {
            if (pInvokingControl != null && pInvokingControl.InvokeRequired)
            {
                return (bool)pInvokingControl.Invoke(new ProcessInvokeDel(ProcessDidPrint), pInvokingControl);
            }

            if (_actionAfterPrint == null)
            {
                return false;
            }

            try
            {
                JavaScriptEvent pEvent = null;
                if (_actionAfterPrint.IsJavaScript)
                {
                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx != null)
                    {
                        pEvent = new JavaScriptEvent(EventTypeEnu.Doc_DidPrint);
                        pEvent.Target = jsCtx.JSDoc.Pointer;
                        pEvent.RC = true;
                    }
                }
                _doc.Documents.Process(_actionAfterPrint, pEvent);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }

            return true;
        } //end ProcessDidPrint
        #endregion Internal Methods

        #region Private Methods (1) 

        /// <summary>
        /// Clears the open action and returns true, unless it is a GoTo whose destination page is
        /// null, or whose page index is 0 while deleteFirstPage is false; those cases return false
        /// and keep it. For example, a GoTo to page index 3 is cleared, and so is any non-GoTo
        /// action. A GoTo to page 0 is cleared only when deleteFirstPage is true.
        /// </summary>
        internal bool TrimFirstPage(bool deleteFirstPage)
        {
            if ((_actionOpen != null) && (_actionOpen is ActionGoTo))
            {
                ActionGoTo actionGoTo = _actionOpen as ActionGoTo;
                Page page = actionGoTo.Destination.Page;
                if (page == null)
                    return false;
                else if (page.Index == 0 && !deleteFirstPage)
                    return false;
            }

            _actionOpen = null;
            return true;
        }
        #endregion Private Methods 

        #region InProcInvoke
        /// <summary>
        /// Delegate shape shared by ProcessWillPrint and ProcessDidPrint so Control.Invoke can call
        /// them back with the same control argument.
        /// </summary>
        delegate bool ProcessInvokeDel(Control pInvokingControl);

        #endregion
    }

/// <summary>
/// Form-field triggers: keystroke ("K"), format ("F"), validate ("V") and calculate ("C"). Each is
/// held as a JavaScript action, runs with a field-targeted event and can be set or removed, which
/// keeps the dictionary entry in step with the field.
/// </summary>
internal class TriggerFormField
{
    #region Fields (5) 
    
            private Document _doc;  //Document
            private AcroFormField _field;   //AcroFormField

            /// <summary>
            /// The field's trigger dictionary. It may start null and is then created lazily by
            /// CreateTriggerDict the first time an action is set.
            /// </summary>
            private PDF.PDFTypes.PDFDictionary _dict;

            private ActionJavaScript _actionFormatField;    //ActionJavaScript
            private ActionJavaScript _actionCalculateField; //ActionJavaScript
            private ActionJavaScript _actionValidateField;  //ActionJavaScript
            private ActionJavaScript _actionKeystroke;     //ActionJavaScript

            /// <summary>
            /// True only while ProcessFormat is running. A nested ProcessFormat call on the same
            /// field then returns false at once instead of running the format script again.
            /// </summary>
            private bool guard_ProcessKeystroke = false;

    #endregion Fields 
            public PDFDictionary Dict { get { return _dict; } }

            /// <summary>
            /// Parses the existing entries immediately, so the Get methods reflect the dictionary
            /// as loaded.
            /// </summary>
            public TriggerFormField(Document pDoc, PDFObject pObj, AcroFormField pField)
            {
                _doc = pDoc;
                _dict = _doc.Dereference(pObj) as PDFDictionary; 
                _field = pField;

                _actionFormatField = null;
                _actionCalculateField = null;
                _actionValidateField = null;
                _actionKeystroke = null;

                guard_ProcessKeystroke = false;
                ParseDictionary();
            }

    #region Internal Methods (12) 

            internal ActionJavaScript GetCalculate()
            {
                return _actionCalculateField;
            }

            /// <summary>
            /// CreateTriggerDict must run before _dict is touched, because _dict can still be null
            /// here. Passing null removes the "C" entry; otherwise the action's PDF object is
            /// stored under "C". The previous action is replaced without being deleted.
            /// </summary>
            internal void SetCalculate(ActionJavaScript a)
            {
                _actionCalculateField = a;
                CreateTriggerDict();
                if (a == null)
                    _dict.Remove("C");
                else
                    _dict["C"] = a.ToPDFObject();
            }

            /// <summary>
            /// Drops the calculate action and its "C" entry. The action object itself is deleted
            /// only when makeIndirect is false. _dict is null-checked because this overload never
            /// creates the dictionary.
            /// </summary>
            internal void SetCalculate(bool makeIndirect)
            {
                if (_actionCalculateField != null && !makeIndirect)
                    _actionCalculateField.Delete();
                _actionCalculateField = null;

                if (_dict != null)
                    _dict.Remove("C");
            }

            internal ActionJavaScript GetValidate()
            {
                return _actionValidateField;
            }

            /// <summary>
            /// Same pattern as SetCalculate(ActionJavaScript) for the "V" entry.
            /// </summary>
            internal void SetValidate(ActionJavaScript a)
            {
                _actionValidateField = a;
                CreateTriggerDict();
                if (a == null)
                    _dict.Remove("V");
                else
                    _dict["V"] = a.ToPDFObject();
            }

            /// <summary>
            /// Same pattern as SetCalculate(bool) for the validate action and the "V" entry.
            /// </summary>
            internal void SetValidate(bool makeIndirect)
            {
                if (_actionValidateField != null && !makeIndirect)
                    _actionValidateField.Delete();
                _actionValidateField = null;

                if (_dict != null)
                    _dict.Remove("V");
            }

            internal ActionJavaScript GetKeystroke()
            {
                return _actionKeystroke;
            }

            /// <summary>
            /// Same pattern as SetCalculate(ActionJavaScript) for the "K" entry.
            /// </summary>
            internal void SetKeystroke(ActionJavaScript a)
            {
                _actionKeystroke = a;
                CreateTriggerDict();
                if (a == null)
                    _dict.Remove("K");
                else
                    _dict["K"] = a.ToPDFObject();
            }

            /// <summary>
            /// Same pattern as SetCalculate(bool) for the keystroke action and the "K" entry.
            /// </summary>
            internal void SetKeystroke(bool makeIndirect)
            {
                if (_actionKeystroke != null && !makeIndirect)
                    _actionKeystroke.Delete();
                _actionKeystroke = null;

                if (_dict != null)
                    _dict.Remove("K");
            }

            internal ActionJavaScript GetFormat()
            {
                return _actionFormatField;
            }

            /// <summary>
            /// Unlike the other setters, this one deletes the previous format action when a
            /// different one is given. Re-setting the same instance keeps it.
            /// </summary>
            internal void SetFormat(ActionJavaScript a)
            {
                if (_actionFormatField != null && _actionFormatField != a)
                    _actionFormatField.Delete();
                _actionFormatField = a;
                CreateTriggerDict();
                if (a == null)
                    _dict.Remove("F");
                else
                    _dict["F"] = a.ToPDFObject();
            }

            /// <summary>
            /// Same pattern as SetCalculate(bool) for the format action and the "F" entry.
            /// </summary>
            internal void SetFormat(bool makeIndirect)
            {
                if (_actionFormatField != null && !makeIndirect)
                    _actionFormatField.Delete();
                _actionFormatField = null;

                if (_dict != null)
                    _dict.Remove("F");
            }

    #endregion Internal Methods 

    #region Protected Methods (1) 

            /// <summary>
            /// Ensures _dict exists before a setter writes to it. A new dictionary is registered as
            /// an indirect object with the document and, when the field has a widget, with the
            /// widget too. An existing dictionary is passed to _doc.Exp instead.
            /// </summary>
            protected void CreateTriggerDict()
            {
                if (_dict == null)
                {
                    _dict = new PDF.PDFTypes.PDFDictionary();

                    _doc.AddIndirectObject(_dict);

                    if (_field != null && _field.Widget != null)
                        _field.Widget.AddIndirectObject(_dict);
                }
                else
                    _doc.Exp(_dict);
            }

            #endregion Protected Methods 
            #region Private Methods (9) 

            /// <summary>
            /// Converts rich text into a script array with one span object per group, at the same
            /// index as the group. A null item gives IntPtr.Zero, which callers use to leave the
            /// rich property unset.
            /// </summary>
            private IntPtr RichTextCopyToJavaScript(IntPtr ctx, RichTextCopyItem item)
            {
                if (item != null)
                {
                    IntPtr array = JavaScriptEngine.JS_NewArrayObject(ctx, 0, IntPtr.Zero);
                    for (int i = 0; i < item.Groups.Count; i++)
                    {
                        RichTextCopyItem.RichTextCopyItemItem group = item.Groups[i];
                        
                        // The span's script object is created first and then filled from the
                        // group, so CopyFrom has an object to write into.
                        JSSpan span = new JSSpan();
                        IntPtr obj = span.JSNewObject(ctx, IntPtr.Zero, IntPtr.Zero);
                        span.CopyFrom(ctx, group);

                        IntPtr val = JavaScriptEngine.OBJECT_TO_JSVAL(obj);
                        JavaScriptEngine.JS_SetElement(ctx, array, i, ref val);
                    }
                    return array;
                }
                return IntPtr.Zero;
            }

            /// <summary>
            /// Reverse of RichTextCopyToJavaScript. Each array element must be an object that
            /// JSSpan.CopyTo can read. Returns null if the value is not an array, its length cannot
            /// be read, or any element fails; an empty array gives an empty item.
            /// </summary>
            private RichTextCopyItem JavaScriptToRichTextCopy(IntPtr ctx, IntPtr val)
            {
                if (JavaScriptEngine.JS_IsArrayObject(ctx, val))
                {
                    uint length = 0;
                    if ((JavaScriptEngine.JS_GetArrayLength(ctx, val, ref length)) && (length >= 0))
                    {
                        RichTextCopyItem item = new RichTextCopyItem();

                        bool conversionError = false;

                        for (int i = 0; i < length; i++)
                        {
                            IntPtr element = IntPtr.Zero;
                            // Elements that JS_GetElement cannot fetch are skipped rather than
                            // treated as an error.
                            if (JavaScriptEngine.JS_GetElement(ctx, val, i, ref element))
                            {
                                if (!JavaScriptEngine.JSVAL_IS_OBJECT(element))
                                {
                                    conversionError = true;
                                    break;
                                }
                                IntPtr obj = JavaScriptEngine.JSVAL_TO_OBJECT(element);
                                RichTextCopyItem.RichTextCopyItemItem rtcItem;
                                if (JSSpan.CopyTo(ctx, obj, out rtcItem))
                                    item.AddGroup(rtcItem);
                                else
                                {
                                    conversionError = true;
                                    break;
                                }
                            }
                        }

                        if (!conversionError)
                            return item;
                    }
                }
                return null;
            }

            /// <summary>
            /// Runs the keystroke script for this field and returns its RC, which is true when the
            /// change is accepted. With no keystroke action or no script context, the change is
            /// accepted as-is and none of the ref values are touched.
            /// </summary>
            internal bool ProcessKeyStroke(String currentValue, RichTextCopyItem currentRichValue, CommitKeyEnu commitKey, Boolean shouldShift, Boolean ignoreModifier, 
                ref String changeValue, ref String willInsertValue, ref RichTextCopyItem richChange, ref Int32 selectionStart, ref Int32 selectionEnd)
            {
                if (_actionKeystroke == null)
                    return true;

                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx == null)
                    return true;

                IntPtr ctx = jsCtx.Context;

                JavaScriptEvent pEvent = new JavaScriptEvent(EventTypeEnu.Field_Keystroke);

                string szField = _field.NameFull;

                // The target is looked up by the field's full name, so the script sees the same
                // field object that its own getField calls would return.
                pEvent.Target = jsCtx.JSDoc.GetField(szField);

                pEvent.CommitKey = commitKey;
                pEvent.Change = changeValue;
                pEvent.ChangeEx = willInsertValue;
                // Rich change and rich value are attached only when rich text was supplied;
                // otherwise those event properties keep their defaults.
                IntPtr rich = RichTextCopyToJavaScript(ctx, richChange);
                if (rich != IntPtr.Zero)
                    pEvent.RichChange = rich;
                pEvent.KeyDown = false;
                pEvent.Modifier = ignoreModifier;
                pEvent.SelEnd = selectionEnd;
                pEvent.SelStart = selectionStart;
                pEvent.Shift = shouldShift;
                pEvent.TargetName = szField;
                pEvent.Value = currentValue;
                IntPtr richValue = RichTextCopyToJavaScript(ctx, currentRichValue);
                if (richValue != IntPtr.Zero)
                    pEvent.RichValue = richValue;
                // Any commit key other than NotCommitted marks the keystroke as committing.
                // ProcessValidate relies on this to run the final keystroke check.
                pEvent.WillCommit = (commitKey != CommitKeyEnu.NotCommitted);    
                pEvent.RC = true;

                {   //scope
                    _doc.Documents.Process(_actionKeystroke, pEvent);
                }

                // Only Change, the rich change (when the script flagged it as updated) and the
                // selection bounds are copied back. If the script's rich array fails to convert,
                // richChange becomes null.
                changeValue = pEvent.Change;
                if (pEvent.RichChange != IntPtr.Zero && pEvent.RichChangedUpdated)
                    richChange = JavaScriptToRichTextCopy(ctx, pEvent.RichChange);
                selectionStart = pEvent.SelStart;
                selectionEnd = pEvent.SelEnd;

                return pEvent.RC;
            }
            
            /// <summary>
            /// Validation runs in two stages: first a committing keystroke with the full value and
            /// empty change, then the validate script. A rejection from the keystroke stage returns
            /// false without running the validate script.
            /// </summary>
            internal bool ProcessValidate(CommitKeyEnu commitKey, String currentValue) 
            {
                String changeValue = "", willInsertValue = "";
                RichTextCopyItem richChange = null;
                // -1 is passed for both selection bounds because no text selection applies to a
                // commit-time check.
                Int32 selectionStart = -1, selectionEnd = -1;
                if (!ProcessKeyStroke(currentValue, null, commitKey, false, false, ref changeValue, ref willInsertValue, ref richChange, ref selectionStart, ref selectionEnd))
                    return false;

                // A passed keystroke check with no validate action, or with no context, counts as
                // valid.
                if (_actionValidateField == null)
                    return true;

                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx == null)
                    return true;

                JavaScriptEvent pEvent = new JavaScriptEvent(EventTypeEnu.Field_Validate);

                string szField = _field.NameFull;

                pEvent.Target = jsCtx.JSDoc.GetField(szField);

                pEvent.Change = "";
                pEvent.ChangeEx = "";
                pEvent.KeyDown = false;
                pEvent.Modifier = false;
                pEvent.Shift = false;
                pEvent.TargetName = szField;
                pEvent.Value = currentValue;
                pEvent.RC = true;

                {   //scope
                    _doc.Documents.Process(_actionValidateField, pEvent);
                }

                return pEvent.RC;
            }

            /// <summary>
            /// Recalculates this field from within its own document. referenceField, when given,
            /// becomes the event's Source. The calculation is skipped when there is no calculate
            /// action, the document has calculation turned off, or the global Documents.CALCULATE
            /// switch is off.
            /// </summary>
            internal void ProcessCalculate(AcroFormField referenceField)
            {
                if ((_actionCalculateField == null) || (!_doc.Calculate) || (!Documents.CALCULATE))
                    return;

                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx == null)
                    return;

                JavaScriptEvent pEvent = new JavaScriptEvent(EventTypeEnu.Field_Calculate);

                string szField = _field.NameFull;

                pEvent.Target = jsCtx.JSDoc.GetField(szField);


                if (referenceField != null)
                {
                    pEvent.Source = jsCtx.JSDoc.GetField(referenceField.NameFull);
                }

                pEvent.TargetName = szField;
                pEvent.RC = true;

                // The current value is kept so the field is written only when the script both
                // accepts (RC) and produces a different value.
                var oldValue = _field.GetCalculationValue();
                pEvent.Value = oldValue;

                {   //scope
                    _doc.Documents.Process(_actionCalculateField, pEvent);
                }

                if (pEvent.RC && pEvent.Value != oldValue)
                    _field.SetCalculatedValue(pEvent.Value);
            }

            /// <summary>
            /// Calculation run on behalf of another document. The event's Source is a plain script
            /// object with forReal, stampName and source properties, and the script runs through
            /// source.Documents rather than this field's document.
            /// </summary>
            internal void ProcessCalculate(bool forReal, string stamp, Document source)
            {
                if ((_actionCalculateField == null) || (!_doc.Calculate) || (!Documents.CALCULATE))
                    return;

                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx == null)
                    return;

                IntPtr ctx = jsCtx.Context;

                JavaScriptEvent pEvent = new JavaScriptEvent(EventTypeEnu.Field_Calculate);

                string szField = _field.NameFull;

                pEvent.Target = jsCtx.JSDoc.GetField(szField);

                var obj = JavaScriptEngine.JS_NewObject(ctx, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
                // forReal and the stamp name are copied into engine values before being set as
                // properties. JS_NewStringCopyZ copies the string into the engine.
                var boolValueComarision = JavaScriptEngine.BOOLEAN_TO_JSVAL(forReal);
                JavaScriptEngine.JS_SetUCProperty(ctx, obj, "forReal", ref boolValueComarision);
                var stampVal = JavaScriptEngine.JS_NewStringCopyZ(ctx, stamp);
                var stampValue = JavaScriptEngine.STRING_TO_JSVAL(stampVal);
                JavaScriptEngine.JS_SetUCProperty(ctx, obj, "stampName", ref stampValue);

                // The source document gets its own JSDoc wrapper in this context, exposed to the
                // script as the "source" property.
                var sourceJSDoc = new JSDoc(ctx, source);
                var jsSource = sourceJSDoc.JSNewObject(ctx, IntPtr.Zero, IntPtr.Zero);
                var jsSourceValue = JavaScriptEngine.OBJECT_TO_JSVAL(jsSource);
                JavaScriptEngine.JS_SetUCProperty(ctx, obj, "source", ref jsSourceValue);

                pEvent.Source = obj;

                // The source's context must be created before it is read and pushed onto this
                // document's context; without it, PushAddedContext would receive whatever
                // JavaScriptContext holds before creation.
                source.AddJavaScriptContext();
                jsCtx.PushAddedContext(source.JavaScriptContext);

                pEvent.TargetName = szField;
                pEvent.RC = true;
                var oldValue = _field.GetCalculationValue();
                pEvent.Value = oldValue;

                {   //scope
                    source.Documents.Process(_actionCalculateField, pEvent);
                }

                // As in the other overload, the field is updated only when the script accepts and
                // changes the value.
                if (pEvent.RC && pEvent.Value != oldValue)
                    _field.SetCalculatedValue(pEvent.Value);
            }

            internal bool HasFormat
            {
                get { return (_actionFormatField != null); }
            }

            //format
            internal bool ProcessFormat(CommitKeyEnu commitKey, String value, out string returnValue)
            {
                // Returns true with the formatted text in returnValue only when the format script
                // actually ran. Re-entry, a missing format action or a missing context give false
                // with a null returnValue.
                returnValue = null;
                // Checked before the try so a nested call cannot clear the guard that the outer
                // call set.
                if (guard_ProcessKeystroke)
                    return false;
                try
                {
                    guard_ProcessKeystroke = true;
                    if (_actionFormatField == null)
                        return false;

                    JavaScriptContext jsCtx = _doc.JavaScriptContext;
                    if (jsCtx == null)
                        return false;

                    JavaScriptEvent pEvent = new JavaScriptEvent(EventTypeEnu.Field_Format);

                    string szField = _field.NameFull;

                    pEvent.Target = jsCtx.JSDoc.GetField(szField);

                    pEvent.WillCommit = (commitKey != CommitKeyEnu.NotCommitted); 
                    pEvent.TargetName = szField;
                    pEvent.Value = value;
                    pEvent.RC = true;

                    {   //scope
                        _doc.Documents.Process(_actionFormatField, pEvent);
                    }
                    // The format script's Value is returned even if it set RC to false; RC is not
                    // consulted here.
                    returnValue = pEvent.Value;
                    return true;

                }
                finally
                {
                    // Reset in finally so early returns and exceptions from the script never leave
                    // the field locked.
                    guard_ProcessKeystroke = false;
                }
            }

            #endregion Private Methods 

            /// <summary>
            /// Builds each action only when its entry dereferences to a dictionary. The "as
            /// ActionJavaScript" cast means any entry that is not a JavaScript action leaves its
            /// field null and is ignored by the Process methods.
            /// </summary>
            private void ParseDictionary()
            {
                if (_dict == null)
                {
                    return;
                }

                PDFDictionary d = _doc.Dereference(_dict["K"]) as PDFDictionary;
                if (d != null)
                {
                    _actionKeystroke = AAction.CreateAction(_doc, d) as ActionJavaScript;
                }

                d = _doc.Dereference(_dict["F"]) as PDFDictionary;
                if (d != null)
                {
                    _actionFormatField = AAction.CreateAction(_doc, d) as ActionJavaScript;
                }

                d = _doc.Dereference(_dict["V"]) as PDFDictionary;
                if (d != null)
                {
                    _actionValidateField = AAction.CreateAction(_doc, d) as ActionJavaScript;
                }

                d = _doc.Dereference(_dict["C"]) as PDFDictionary;
                if (d != null)
                {
                    _actionCalculateField = AAction.CreateAction(_doc, d) as ActionJavaScript;
                }
            } //end ParseDictionary
        }
}


namespace DradeZa.Actions
{
    /// <summary>
    /// A wrapper class providing easier access to Trigger Events Javascript Actions for Page Objects.
    /// </summary>
    public class TriggerPage
    {
        #region Fields 

        private Document _doc;                  //Document

        /// <summary>
        /// Page trigger dictionary. It is null when the constructor's object is not a dictionary,
        /// and then neither action is set.
        /// </summary>
        private PDF.PDFTypes.PDFDictionary _dict;

        /// <summary>
        /// Read from the "O" entry of _dict.
        /// </summary>
        private AAction _actionBeforeOpen;      //AAction
        /// <summary>
        /// Read from the "C" entry of _dict.
        /// </summary>
        private AAction _actionBeforeClose;     //AAction

        #endregion Fields   

        #region Constructors

        /// <summary>
        /// Resolves the page's trigger dictionary and parses both actions immediately.
        /// </summary>
        internal TriggerPage(Document pDoc, PDFObject pObj)
        {
            _doc = pDoc;
            _dict = _doc.Dereference(pObj) as PDFDictionary;

            _actionBeforeOpen = null;
            _actionBeforeClose = null;

            ParseDictionary();
        }

        #endregion Constructors

        #region Methods 

        private void ParseDictionary()
        {
            if (_dict == null)
            {
                return;
            }

            PDFDictionary d = _doc.Dereference(_dict["C"]) as PDFDictionary;
            if (d != null)
            {
                _actionBeforeClose = AAction.CreateAction(_doc, d);
            }
            d = _doc.Dereference(_dict["O"]) as PDFDictionary;
            if (d != null)
            {
                _actionBeforeOpen = AAction.CreateAction(_doc, d);
            }
        } //end ParseDictionary

        #endregion Methods 

        #region Public Methods (2) 

        /// <summary>
        /// Returns false when there is no page-open action, true once it has been handed to
        /// Process. Unlike the document-level methods there is no try/catch, so exceptions reach
        /// the caller.
        /// </summary>
        public bool ProcessOpen()
        {
            if (_actionBeforeOpen == null)
            {
                //Nothing to do
                return false;
            }

            JavaScriptEvent pEvent = null;
            if (_actionBeforeOpen.IsJavaScript)
            {
                // As with the document open action, all pages in the catalog load their
                // annotations before a JavaScript page-open action runs.
                foreach (Page page in _doc.DocCatalog.Pages)
                    page.LoadAnnotations(false);

                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx != null)
                {
                    pEvent = new JavaScriptEvent(EventTypeEnu.Page_Open);
                    pEvent.Target = jsCtx.JSDoc.Pointer;
                    pEvent.RC = true;
                }
            }
            // Uses the same extra true argument as the document open action; pEvent is null for
            // non-JavaScript actions or when there is no context.
            _doc.Documents.Process(_actionBeforeOpen, pEvent, true);

            return true;
        } //end ProcessOpen

        /// <summary>
        /// Same shape as ProcessOpen for the "C" action, with a Page_Close event and without
        /// loading annotations or passing the extra argument.
        /// </summary>
        public bool ProcessClose()
        {
            if (_actionBeforeClose == null)
            {
                return false;
            }

            JavaScriptEvent pEvent = null;
            if (_actionBeforeClose.IsJavaScript)
            {
                JavaScriptContext jsCtx = _doc.JavaScriptContext;
                if (jsCtx != null)
                {
                    pEvent = new JavaScriptEvent(EventTypeEnu.Page_Close);
                    pEvent.Target = jsCtx.JSDoc.Pointer;
                    pEvent.RC = true;
                }
            }
            _doc.Documents.Process(_actionBeforeClose, pEvent);

            return true;
        } //end ProcessClose

        #endregion Public Methods
    }
}

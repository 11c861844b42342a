using System;

using Microsoft.ClearScript;
using Mirilix.JavaScript;

using DradeZa.PDFTypes;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.Fonts.RichText;
using DradeZa.Forms;

namespace DradeZa.Actions
{
	/// <summary>
	/// NOT Public
	/// The field entries of a form field's additional-actions (AA) dictionary: keystroke (K),
	/// format (F), validate (V) and calculate (C). Each is a JavaScript action, run through the
	/// document's script context with the matching field event.
	/// </summary>
	internal class TriggerFormField
	{
		#region Fields

		private Document m_oDoc;
		private PDFDictionary m_oTriggerDict;
		private AcroFormField m_oField;

		private ActionJavaScript m_oActionKeyStroke;	//K
		private ActionJavaScript m_oActionFormat;		//F
		private ActionJavaScript m_oActionValidate;		//V
		private ActionJavaScript m_oActionCalculate;	//C

		// set while a format script runs: it guards against re-entry and, when asked for, makes
		// script changes to the field's widgets be ignored (the format runs while drawing)
		private bool m_bInFormat;
		private bool m_bIgnoringFieldUpdates;

		private const string KEY_K = "K";
		private const string KEY_F = "F";
		private const string KEY_V = "V";
		private const string KEY_C = "C";
		private const string KEY_AA = "AA";

		#endregion

		#region Constructors

		public TriggerFormField(Document pDoc, PDFObject pObj, AcroFormField pField)
		{
			m_oDoc = pDoc;
			m_oField = pField;
			UpdateDictionary(pObj);
		}

		#endregion

		#region Properties

		internal PDFDictionary Dict
		{
			get { return m_oTriggerDict; }
			set { UpdateDictionary(value); }
		}

		/// <summary>True while a format script runs for display: scripts may not change the field's widgets then.</summary>
		internal bool IsIgnoringFieldUpdates
		{
			get { return m_bIgnoringFieldUpdates; }
		}

		internal bool HasFormat
		{
			get { return m_oActionFormat != null; }
		}

		#endregion

		#region Dictionary

		private void UpdateDictionary(PDFObject pObj)
		{
			m_oTriggerDict = m_oDoc.GetXRefItem(pObj) as PDFDictionary;

			m_oActionKeyStroke = null;
			m_oActionFormat = null;
			m_oActionValidate = null;
			m_oActionCalculate = null;

			if (m_oTriggerDict == null)
				return;

			// Every field trigger is a script action; any other action type counts as absent.
			m_oActionKeyStroke = ParseAction(KEY_K);
			m_oActionFormat = ParseAction(KEY_F);
			m_oActionValidate = ParseAction(KEY_V);
			m_oActionCalculate = ParseAction(KEY_C);
		}

		private ActionJavaScript ParseAction(string pKey)
		{
			PDFDictionary pD = m_oDoc.GetXRefItem(m_oTriggerDict[pKey]) as PDFDictionary;
			if (pD == null)
				return null;
			return AAction.FromObject(m_oDoc, pD) as ActionJavaScript;
		}

		/// <summary>
		/// Ensures a trigger dictionary exists. A new one is set as the field's AA entry (and handed
		/// to its widget); an existing one is marked as edited.
		/// </summary>
		private void CreateTriggerDict()
		{
			if (m_oTriggerDict == null)
			{
				m_oTriggerDict = new PDFDictionary();
				if (m_oField != null)
				{
					m_oDoc.Edit(m_oField.m_oDict);
					m_oField.m_oDict[KEY_AA] = m_oTriggerDict;
					if (m_oField.Widget != null)
						m_oField.Widget.SynchronizeTriggerDict(m_oTriggerDict);
				}
			}
			else
				m_oDoc.Edit(m_oTriggerDict);
		}

		private void SetAction(string pKey, ActionJavaScript pAction)
		{
			CreateTriggerDict();
			if (pAction == null)
				m_oTriggerDict.Remove(pKey);
			else
				m_oTriggerDict[pKey] = pAction.PDFXRefPtr;
		}

		/// <summary>
		/// Removes the entry. With pKeepAction the action object stays in the document (a caller may
		/// still use it), otherwise it is deleted.
		/// </summary>
		private void DeleteAction(string pKey, ActionJavaScript pAction, bool pKeepAction)
		{
			if (pAction != null && !pKeepAction)
				pAction.Delete();

			if (m_oTriggerDict != null)
			{
				m_oDoc.Edit(m_oTriggerDict);
				m_oTriggerDict.Remove(pKey);
			}
		}

		#endregion

		#region Calculate
		internal ActionJavaScript GetActionFieldCalculate()
		{
			return m_oActionCalculate;
		}
		internal void SetActionFieldCalculate(ActionJavaScript pAction)
		{
			m_oActionCalculate = pAction;
			SetAction(KEY_C, pAction);
		}
		internal void DeleteActionFieldCalculate(bool pKeepAction)
		{
			DeleteAction(KEY_C, m_oActionCalculate, pKeepAction);
			m_oActionCalculate = null;
		}
		#endregion

		#region Validate
		internal ActionJavaScript GetActionFieldValidate()
		{
			return m_oActionValidate;
		}
		internal void SetActionFieldValidate(ActionJavaScript pAction)
		{
			m_oActionValidate = pAction;
			SetAction(KEY_V, pAction);
		}
		internal void DeleteActionFieldValidate(bool pKeepAction)
		{
			DeleteAction(KEY_V, m_oActionValidate, pKeepAction);
			m_oActionValidate = null;
		}
		#endregion

		#region Format
		internal ActionJavaScript GetActionFieldFormat()
		{
			return m_oActionFormat;
		}
		internal void SetActionFieldFormat(ActionJavaScript pAction)
		{
			// the replaced format action is deleted, unless it is the same one
			if (m_oActionFormat != null && m_oActionFormat != pAction)
				m_oActionFormat.Delete();
			m_oActionFormat = pAction;
			SetAction(KEY_F, pAction);
		}
		internal void DeleteActionFieldFormat(bool pKeepAction)
		{
			DeleteAction(KEY_F, m_oActionFormat, pKeepAction);
			m_oActionFormat = null;
		}
		#endregion

		#region KeyStroke
		internal ActionJavaScript GetActionFieldKeyStroke()
		{
			return m_oActionKeyStroke;
		}
		internal void SetActionFieldKeyStroke(ActionJavaScript pAction)
		{
			m_oActionKeyStroke = pAction;
			SetAction(KEY_K, pAction);
		}
		internal void DeleteActionFieldKeyStroke(bool pKeepAction)
		{
			DeleteAction(KEY_K, m_oActionKeyStroke, pKeepAction);
			m_oActionKeyStroke = null;
		}
		#endregion

		#region Events

		/// <summary>A field event aimed at this field, or null when the document has no script context.</summary>
		private JavaScriptEvent ConstructEvent(AJavaScriptContext pScript, EventTypeEnu pEventType)
		{
			if (pScript == null)
				return null;

			JavaScriptEvent oEvent = new JavaScriptEvent(pScript, pEventType);
			string sField = m_oField.NameFull;
			if (pScript.JSDoc != null)
				oEvent.Target = pScript.JSDoc.GetField(sField);
			oEvent.TargetName = sField;
			oEvent.RC = true;
			return oEvent;
		}

		/// <summary>
		/// Runs the keystroke script. Without a script (or a script context) every keystroke is
		/// accepted and the ref arguments stay as passed. The change, the rich change (when the
		/// script set it) and the selection are read back.
		/// </summary>
		internal bool ProcessKeystroke(string pValue, IRichTextCopyItem pRichValue, CommitKeyEnu pCommitKey, bool pShift, bool pCtrl,
			ref string pChange, ref string pChangeEx, ref IRichTextCopyItem pRichChange, ref int pSelStart, ref int pSelEnd)
		{
			if (m_oActionKeyStroke == null)
				return true;

			AJavaScriptContext oScript = m_oDoc.JavaScriptContext;
			JavaScriptEvent oEvent = ConstructEvent(oScript, EventTypeEnu.Field_Keystroke);
			if (oEvent == null)
				return true;

			oEvent.CommitKey = pCommitKey;
			oEvent.Change = pChange;
			oEvent.ChangeEx = pChangeEx;
			object oRich = RichTextToScript(oScript, pRichChange);
			if (oRich != null)
				oEvent.RichChange = oRich;
			oEvent.KeyDown = false;
			oEvent.Modifier = pCtrl;
			oEvent.SelEnd = pSelEnd;
			oEvent.SelStart = pSelStart;
			oEvent.Shift = pShift;
			oEvent.Value = pValue;
			object oRichValue = RichTextToScript(oScript, pRichValue);
			if (oRichValue != null)
				oEvent.RichValue = oRichValue;
			oEvent.WillCommit = (pCommitKey != CommitKeyEnu.NotCommitted);

			m_oDoc.Documents.DoAction(m_oActionKeyStroke, oEvent);

			pChange = oEvent.Change;
			if (oEvent.RichChange != null && oEvent.RichChangedUpdated)
				pRichChange = ScriptToRichText(oEvent.RichChange);
			pSelStart = oEvent.SelStart;
			pSelEnd = oEvent.SelEnd;

			return oEvent.RC;
		}

		/// <summary>
		/// Runs the keystroke script as a commit of the whole value (as when the field is left) and
		/// hands back the value the script made of it. False when there is no script, the script
		/// rejected the value or left it as it was.
		/// </summary>
		internal bool ProcessSpecialKeystrokeFormat(string pValue, out string pNewValue)
		{
			pNewValue = pValue;
			if (m_oActionKeyStroke == null)
				return false;

			JavaScriptEvent oEvent = ConstructEvent(m_oDoc.JavaScriptContext, EventTypeEnu.Field_Keystroke);
			if (oEvent == null)
				return false;

			oEvent.CommitKey = CommitKeyEnu.CommittedMouse;
			oEvent.Change = string.Empty;
			oEvent.ChangeEx = string.Empty;
			oEvent.KeyDown = false;
			oEvent.Modifier = false;
			oEvent.Shift = false;
			oEvent.SelStart = -1;
			oEvent.SelEnd = -1;
			oEvent.Value = pValue;
			oEvent.WillCommit = true;

			m_oDoc.Documents.DoAction(m_oActionKeyStroke, oEvent);

			if (!oEvent.RC || oEvent.Value == null || oEvent.Value == pValue)
				return false;

			pNewValue = oEvent.Value;
			return true;
		}

		/// <summary>
		/// Validation first replays the keystroke script as a commit; if that rejects the value the
		/// validate script is not run.
		/// </summary>
		internal bool ProcessValidate(CommitKeyEnu pCommitKey, string pValue)
		{
			string sChange = string.Empty, sChangeEx = string.Empty;
			IRichTextCopyItem oRichChange = null;
			int iSelStart = -1, iSelEnd = -1;
			if (!ProcessKeystroke(pValue, null, pCommitKey, false, false, ref sChange, ref sChangeEx, ref oRichChange, ref iSelStart, ref iSelEnd))
				return false;

			if (m_oActionValidate == null)
				return true;

			JavaScriptEvent oEvent = ConstructEvent(m_oDoc.JavaScriptContext, EventTypeEnu.Field_Validate);
			if (oEvent == null)
				return true;

			oEvent.Change = string.Empty;
			oEvent.ChangeEx = string.Empty;
			oEvent.KeyDown = false;
			oEvent.Modifier = false;
			oEvent.Shift = false;
			oEvent.Value = pValue;

			m_oDoc.Documents.DoAction(m_oActionValidate, oEvent);

			return oEvent.RC;
		}

		/// <summary>
		/// Runs the calculate script with pSource as the event source; a changed value that the
		/// script accepted is written back to the field.
		/// </summary>
		internal void ProcessCalculate(AcroFormField pSource)
		{
			if (m_oActionCalculate == null || !m_oDoc.Calculate)
				return;

			AJavaScriptContext oScript = m_oDoc.JavaScriptContext;
			JavaScriptEvent oEvent = ConstructEvent(oScript, EventTypeEnu.Field_Calculate);
			if (oEvent == null)
				return;

			if (pSource != null && oScript.JSDoc != null)
				oEvent.Source = oScript.JSDoc.GetField(pSource.NameFull);

			string sOldValue = m_oField.GetCalculationValue();
			oEvent.Value = sOldValue;

			m_oDoc.Documents.DoAction(m_oActionCalculate, oEvent);

			if (oEvent.RC && oEvent.Value != sOldValue)
				m_oField.SetCalculatedValue(oEvent.Value);
		}

		/// <summary>
		/// Runs the calculate script for a stamp: the event source is a plain object carrying
		/// forReal, stampName and the document (pTarget) that the stamp is placed on, whose script
		/// context is pushed for the run.
		/// </summary>
		internal void ProcessCalculateStamp(bool pForReal, string pStampName, Document pTarget)
		{
			if (m_oActionCalculate == null || !m_oDoc.Calculate)
				return;

			AJavaScriptContext oScript = m_oDoc.JavaScriptContext;
			JavaScriptEvent oEvent = ConstructEvent(oScript, EventTypeEnu.Field_Calculate);
			if (oEvent == null)
				return;

			ScriptObject oSource = oScript.CreateNativeObject();
			oSource.SetProperty("forReal", pForReal);
			oSource.SetProperty("stampName", pStampName);

			Documents oDocuments = m_oDoc.Documents;
			if (pTarget != null)
			{
				// the target document is wrapped for this context, and its own context (loaded
				// here when it has none yet) is pushed for the run
				JSDoc oTargetJSDoc = new JSDoc(oScript, pTarget);
				oTargetJSDoc.Proxy = oScript.BuildProxy(oTargetJSDoc);
				oSource.SetProperty("source", oTargetJSDoc.Proxy);

				AJavaScriptContext oTargetScript = pTarget.JavaScriptContext;
				if (oTargetScript != null)
					oScript.PushAddedContext(oTargetScript);
				oDocuments = pTarget.Documents;
			}
			oEvent.Source = oSource;

			string sOldValue = m_oField.GetCalculationValue();
			oEvent.Value = sOldValue;

			// the script runs through the target document's processor; the event target is still
			// this document's field
			oDocuments.DoAction(m_oActionCalculate, oEvent);

			if (oEvent.RC && oEvent.Value != sOldValue)
				m_oField.SetCalculatedValue(oEvent.Value);
		}

		/// <summary>
		/// Runs the format script on pValue and hands back the text to show. With
		/// pIgnoreFieldUpdates the script may not change the field's widgets (it runs while
		/// drawing). A nested format of the same field returns false at once.
		/// </summary>
		internal bool ProcessFormat(CommitKeyEnu pCommitKey, string pValue, out string pReturnValue, bool pIgnoreFieldUpdates)
		{
			pReturnValue = null;
			if (m_bInFormat || m_oActionFormat == null)
				return false;

			JavaScriptEvent oEvent = ConstructEvent(m_oDoc.JavaScriptContext, EventTypeEnu.Field_Format);
			if (oEvent == null)
				return false;

			bool bIgnoring = m_bIgnoringFieldUpdates;
			try
			{
				m_bInFormat = true;
				m_bIgnoringFieldUpdates = pIgnoreFieldUpdates;

				oEvent.WillCommit = (pCommitKey != CommitKeyEnu.NotCommitted);
				oEvent.CommitKey = pCommitKey;
				oEvent.Value = pValue;

				m_oDoc.Documents.DoAction(m_oActionFormat, oEvent);

				pReturnValue = oEvent.Value;
				return true;
			}
			finally
			{
				m_bInFormat = false;
				m_bIgnoringFieldUpdates = bIgnoring;
			}
		}

		#endregion

		#region Rich text

		/// <summary>One span per rich text group, as an array for the script; null for no item.</summary>
		private static object RichTextToScript(AJavaScriptContext pScript, IRichTextCopyItem pItem)
		{
			if (pItem == null || pScript == null)
				return null;

			JavaScriptEngine.JSArray oArray = pScript.CreateArrayWrapper();
			for (int i = 0; i < pItem.Groups.Count; i++)
				oArray.Push(new JSSpan(pScript, pItem.Groups[i]));
			return oArray.ScriptObject;
		}

		/// <summary>The spans of a script array as a rich text item; null when any element is not a span.</summary>
		private static IRichTextCopyItem ScriptToRichText(object pValue)
		{
			ScriptObject oArrayObject = pValue as ScriptObject;
			if (oArrayObject == null)
				return null;

			JavaScriptEngine.JSArray oArray = new JavaScriptEngine.JSArray(oArrayObject);
			IRichTextCopyItem oItem = PDFFactory.Internal.CreateRichTextCopyItem(null);
			for (int i = 0; i < oArray.Length; i++)
			{
				object oElement = oArray[i];
				if (oElement == null)
					continue;

				JSSpan oSpan = oElement as JSSpan;
				if (oSpan == null && oElement is ScriptObject)
					oSpan = new JSSpan((ScriptObject)oElement);
				if (oSpan == null)
					return null;

				IRichTextCopyItemItem oGroup;
				if (!oSpan.TryCreateCopyItemItem(out oGroup))
					return null;
				oItem.AddGroup(oGroup);
			}
			return oItem;
		}

		#endregion
	}
}

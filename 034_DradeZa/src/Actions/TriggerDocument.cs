#pragma warning disable 108

using System;


using Mirilix.Core.Utilities;

using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.JavaScript;
using DradeZa.Dependencies;

namespace DradeZa.Actions
{
	/// <summary>
	/// This class encapsulates the available document AA dictionary entries that Mirilix utilizes
	/// </summary>
	public class TriggerDocument
	{
		#region Fields

		private Document m_oDoc;
		private PDFDictionary m_oTriggerDict;

		// Actions
		private AAction m_oActionOpen;

		private AAction m_oActionBeforeClose;
		private AAction m_oActionBeforeSave;
		private AAction m_oActionAfterSave;
		private AAction m_oActionBeforePrint;
		private AAction m_oActionAfterPrint;

		// Keys
		private const string KEY_DC = "DC";
		private const string KEY_WC = "WC";
		private const string KEY_WS = "WS";
		private const string KEY_DS = "DS";
		private const string KEY_WP = "WP";
		private const string KEY_DP = "DP";

		private delegate bool ProcessInvokeDel(IMainThreadInvoker pInvokingControl);

		#endregion

		#region Constructors

		/// <summary>
		/// Open comes from pOpenAction, which is separate from the additional-actions dictionary.
		/// It is parsed even when that dictionary is missing.
		/// </summary>
		internal TriggerDocument(Document pDoc, PDFObject pObj, PDFObject pOpenAction)
		{
			m_oDoc = pDoc;
			m_oTriggerDict = m_oDoc.GetXRefItem(pObj) as PDFDictionary;

			m_oActionOpen = null;
			m_oActionBeforeClose = null;
			m_oActionBeforeSave = null;
			m_oActionAfterSave = null;
			m_oActionBeforePrint = null;
			m_oActionAfterPrint = null;

			ParseData(pOpenAction);
		}

		#endregion

		#region Public Methods

        internal void UpdateActionOpen(AAction pAction)
        {
            m_oActionOpen = pAction;
        }

		private void ParseData(PDFObject pOpenAction)
		{
			if (pOpenAction != null)
				m_oActionOpen = AAction.FromObject(m_oDoc, pOpenAction.Clone());

			if (m_oTriggerDict == null)
				return;

			PDFDictionary pD;

			//	WillClose has precidence over DidClose
			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_WC]) as PDFDictionary;
			if (pD != null)
				m_oActionBeforeClose = AAction.FromObject(m_oDoc, pD);
			else
			{
				pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_DC]) as PDFDictionary;
				if (pD != null)
					m_oActionBeforeClose = AAction.FromObject(m_oDoc, pD);
			}

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_WS]) as PDFDictionary;
			if (pD != null)
				m_oActionBeforeSave = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_DS]) as PDFDictionary;
			if (pD != null)
				m_oActionAfterSave = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_WP]) as PDFDictionary;
			if (pD != null)
				m_oActionBeforePrint = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_DP]) as PDFDictionary;
			if (pD != null)
				m_oActionAfterPrint = AAction.FromObject(m_oDoc, pD);
		}

		#region DO Open		-	DocOpen
		public AAction ActionOpen
		{
			get { return m_oActionOpen; }
		}
		#endregion

		#region WC -	WillClose
		public AAction ActionBeforeClose
		{
			get { return m_oActionBeforeClose; }
		}
		#endregion

		#region WS -	WillSave
		public AAction ActionBeforeSave
		{
			get { return m_oActionBeforeSave; }
		}
		#endregion

		#region DS -	DidSave
		public AAction ActionAfterSave
		{
			get { return m_oActionAfterSave; }
		}
		#endregion

		#region WP -	WillPrint
		public AAction ActionBeforePrint
		{
			get { return m_oActionBeforePrint; }
		}
		#endregion

		#region DP -	DidPrint
		public AAction ActionAfterPrint
		{
			get { return m_oActionAfterPrint; }
		}
		#endregion

		/// <summary>
		/// Returns true if an open action ran or document scripts reported work. Exceptions are
		/// reported and swallowed, so a failing script returns the flags gathered so far.
		/// </summary>
		internal bool ProcessOpen(bool pRunDocumentJavaScript = true)
		{
			bool bReturn = false;
			try
			{
				if (m_oActionOpen != null)
				{
					string sFileName = m_oDoc.LocalFileName;

					JavaScript.JavaScriptEvent pEventObj = null; ;

					//Bug 12976 - Ensure all annotations are loaded before Open JavaScript
					if (m_oActionOpen.IsJavaScript)
					{
						// For a script open action, every page's annotations are loaded first so
						// the script can reach all fields.
						foreach (Page oPage in m_oDoc.DocCatalog.Pages)
						{
							oPage.Annotations.Load(false, true);
						}

						//Bug 18416 Move 'JS.Open' and 'JS.Calculate' events to after page operations are completed
						AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
						if (pJSContext != null)
						{
							pEventObj = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_Open);
							pEventObj.Target = pJSContext.JSDoc.Proxy;
							pEventObj.TargetName = sFileName;
							pEventObj.RC = true;
						}
					}

					// Non-script actions, or a missing script context, run with a null event.
					m_oDoc.Documents.DoAction(m_oActionOpen, pEventObj, true); // Bug7208
					bReturn = true;
				}
				if (pRunDocumentJavaScript)
				{
					bReturn |= m_oDoc.ProcessDocumentJavaScript();
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return bReturn;
		}

		internal bool ProcessBeforeClose()
		{
			// False means there was no action. True means an action was attempted, even if it
			// threw.
			if (m_oActionBeforeClose == null)
				return false;
			try
			{
				JavaScript.JavaScriptEvent evt = null;
				if (m_oActionBeforeClose.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_WillClose);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionBeforeClose, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
		internal bool ProcessBeforeSave()
		{
			if (m_oActionBeforeSave == null)
				return false;
			try
			{
				JavaScript.JavaScriptEvent evt = null;
				if (m_oActionBeforeSave.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_WillSave);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionBeforeSave, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
		internal bool ProcessAfterSave()
		{
			if (m_oActionAfterSave == null)
				return false;
			try
			{
				JavaScript.JavaScriptEvent evt = null;
				if (m_oActionAfterSave.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_DidSave);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionAfterSave, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
		/// <summary>
		/// There is a check before calling this method to see if an invoke is needed.
		/// However because the CalculateNow method requires the invoke. The check to see
		/// if a script action is invalid, occurs in the JS Execute method. A developer adding
		/// a new method and calling it from another thread should be careful about using this
		/// behavior, because to cause an event action on another thread would likely cause an
		/// Invalid Cross Thread Exception.
		/// </summary>
		/// <param name="pInvokingControl">The pInvokingControl.</param>
		/// <returns>true or false</returns>
		public bool ProcessBeforePrint(IMainThreadInvoker pInvokingControl)
		{
			// Re-runs itself on the main thread through the invoker and returns that call's
			// result. A null invoker runs on the current thread.
			if (pInvokingControl != null && pInvokingControl.InvokeRequired)
			{
				return (bool)pInvokingControl.Invoke(new ProcessInvokeDel(ProcessBeforePrint), new object[] { pInvokingControl });
			}
			if (m_oActionBeforePrint == null)
				return false;

			try
			{
				JavaScript.JavaScriptEvent evt = null;

				if (m_oActionBeforePrint.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_WillPrint);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}

				m_oDoc.Documents.DoAction(m_oActionBeforePrint, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
		/// <summary>
		/// There is a check before calling this method to see if an invoke is needed.
		/// However because the CalculateNow method requires the invoke. The check to see
		/// if a script action is invalid, occurs in the JS Execute method. A developer adding
		/// a new method and calling it from another thread should be careful about using this
		/// behavior, because to cause an event action on another thread would likely cause an
		/// Invalid Cross Thread Exception.
		/// </summary>
		/// <param name="pInvokingControl">The pInvokingControl.</param>
		/// <returns>true or false</returns>
		public bool ProcessAfterPrint(IMainThreadInvoker pInvokingControl)
		{
			if (pInvokingControl != null && pInvokingControl.InvokeRequired)
			{
				return (bool)pInvokingControl.Invoke(new ProcessInvokeDel(ProcessAfterPrint), new object[] { pInvokingControl });
			}

			if (m_oActionAfterPrint == null)
				return false;

			try
			{
				JavaScript.JavaScriptEvent evt = null;

				if (m_oActionAfterPrint.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Doc_DidPrint);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionAfterPrint, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
		/// <summary>
		/// Checks the remove open action.
		/// </summary>
		/// <param name="pForceDelete">if set to <c>true</c> [p force delete].</param>
		/// <returns></returns>
		internal bool CheckRemoveOpenAction(bool pForceDelete)
		{
			if (m_oActionOpen != null)
				if (m_oActionOpen is ActionGoTo)
				{
					Page pPg = (m_oActionOpen as ActionGoTo).Destination.Page;
					if (pPg == null)
						return false;
					if (pPg.Index == 0 && !pForceDelete)
						return false;
				}
			m_oActionOpen = null;
			return true;
		}
		#endregion
	}
}

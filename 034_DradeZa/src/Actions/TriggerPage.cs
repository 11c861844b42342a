using System;

using DradeZa.Util;
using DradeZa.PDFTypes;
using DradeZa.JavaScript;

namespace DradeZa.Actions
{
	/// <summary>
	/// The page's additional-actions (AA) entries: O runs when the page opens, C when it closes,
	/// through Documents.DoAction and a JavaScriptEvent with its context, as TriggerDocument and
	/// TriggerAnnotation do it.
	/// </summary>
	public class TriggerPage
	{
		private Document m_oDoc;
		private PDFDictionary m_oTriggerDict;

		private AAction m_oActionOpen;		//O
		private AAction m_oActionClose;		//C

		private const string KEY_O = "O";
		private const string KEY_C = "C";

		internal TriggerPage(Document pDoc, PDFObject pObj)
		{
			m_oDoc = pDoc;
			m_oTriggerDict = m_oDoc.GetXRefItem(pObj) as PDFDictionary;

			if (m_oTriggerDict == null)
				return;

			PDFDictionary pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_C]) as PDFDictionary;
			if (pD != null)
				m_oActionClose = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_O]) as PDFDictionary;
			if (pD != null)
				m_oActionOpen = AAction.FromObject(m_oDoc, pD);
		}

		/// <summary>
		/// Runs the page-open action; false when the page has none.
		/// </summary>
		public bool ProcessOpen()
		{
			if (m_oActionOpen == null)
				return false;

			try
			{
				JavaScriptEvent evt = null;
				if (m_oActionOpen.IsJavaScript)
				{
					// The script may reach any field, so every page's annotations are loaded first.
					foreach (Page oPage in m_oDoc.DocCatalog.Pages)
						oPage.Annotations.Load(false, true);

					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Page_Open);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionOpen, evt, true);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}

		/// <summary>
		/// Runs the page-close action; false when the page has none.
		/// </summary>
		public bool ProcessClose()
		{
			if (m_oActionClose == null)
				return false;

			try
			{
				JavaScriptEvent evt = null;
				if (m_oActionClose.IsJavaScript)
				{
					AJavaScriptContext pJSContext = m_oDoc.JavaScriptContext;
					if (pJSContext != null)
					{
						evt = new JavaScriptEvent(pJSContext, EventTypeEnu.Page_Close);
						evt.Target = pJSContext.JSDoc.Proxy;
						evt.RC = true;
					}
				}
				m_oDoc.Documents.DoAction(m_oActionClose, evt);
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}
	}
}

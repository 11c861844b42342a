/*
 * Gives scripts a handle on one document template, found by name or by index, with its hidden flag
 * and name passed straight through. spawn refuses to run without edit rights. It then marks the
 * document for rebuild and script refresh and runs the template's Spawn inside a document
 * transaction.
 */
using Mirilix.JavaScript;
using static Mirilix.JavaScript.JavaScriptEngine;
using System;

namespace DradeZa.JavaScript
{
    public class JSTemplate
    {
        private JSDoc m_oJSDoc = null;
        private Template m_oTemplate = null;

        internal JSTemplate(JSDoc pJSDoc, String pName)
        {
            m_oJSDoc = pJSDoc;
            m_oTemplate = new Template(pJSDoc.Document, pName);
        }

        internal JSTemplate(JSDoc pJSDoc, Int32 pIndex)
        {
            m_oJSDoc = pJSDoc;
            m_oTemplate = new Template(pJSDoc.Document, pIndex);
        }

        public bool hidden
        {
            get { return m_oTemplate.Hidden; }
            set { m_oTemplate.Hidden = value; }
        }

        public String name
        {
            get { return m_oTemplate.Name; }
        }

        public void spawn(Int32? nPage = null, Boolean bRename = true, Boolean bOverlay = false, Object oXObject = null)
        {
            if (!m_oJSDoc.Document.DocSecurityFlags.CanEdit)
            {
                // Thrown before any document state is touched.
                throw new JSError(JSErrorEnum.ERR_C_NOT_ALLOWED);
            }

            m_oJSDoc.Document.TransactionSetRebuildDoc();
            m_oJSDoc.Document.JavaScriptContext.RefreshDocument = true;
            if (null == nPage)
            {
                // With no page given, the current page count is used; a three-page document gives
                // 3.
                nPage = m_oJSDoc.Document.DocCatalog.Pages.Count;
            }

            try
            {
                m_oJSDoc.Document.TransactionStart("*");
                this.m_oTemplate.Spawn(nPage.Value, bRename, bOverlay, oXObject);
            }
            finally
            {
                // Runs even when Spawn throws, so the transaction started above is always closed.
                m_oJSDoc.Document.TransactionEnd();
            }
        }
    }
}

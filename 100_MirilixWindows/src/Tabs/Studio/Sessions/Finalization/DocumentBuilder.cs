/*
 * Applies remote views, sequences, markup resources and markups to a single StudioRemoteDocument
 * and saves the result to a file. Each Apply method checks the application's invoker and, when
 * called off the UI thread, re-invokes itself through it and blocks until the boolean result
 * returns, so the document is only changed on the UI thread. SaveDocumentTo does not marshal and
 * runs on the calling thread.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Framework;
using Mirilix.Studio.Client;
using DradeZa;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Sessions.Finalization;
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Sessions.Finalization
{
    /// <summary>
    /// Builds a document from a studio remote document by applying its remote content.
    /// </summary>
    public class DocumentBuilder : IDocumentBuilder
    {
        #region Constructors

        /// <summary>
        /// Creates an instance of the <see cref="DocumentBuilder"/> class.
        /// </summary>
        /// <param name="pStudioRemoteDocument">StudioRemoteDocument</param>
        public DocumentBuilder(StudioRemoteDocument pStudioRemoteDocument)
        {
            // The wrapped document is fixed for the builder's lifetime; every method operates on
            // it.
            m_StudioRemoteDocument = pStudioRemoteDocument;
        }
        #endregion

        #region Public Methods

        public bool ApplyView(StudioRemoteView value)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // The re-entrant call runs on the invoker's thread, where InvokeRequired is false,
                // so it falls through to the direct call below and its boolean is unboxed here.
                return (bool)Revu.Application.GetInvoker().Invoke((Func<StudioRemoteView, bool>)ApplyView, value);
            }

            return this.m_StudioRemoteDocument.ApplyView(value);
        }

        public bool ApplySequence(StudioRemoteSequences value)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                return (bool)Revu.Application.GetInvoker().Invoke((Func<StudioRemoteSequences, bool>)ApplySequence, value);
            }

            return this.m_StudioRemoteDocument.ApplySequence(value);
        }

        /// <summary>
        /// Applies the specified markup resource to the document.
        /// </summary>
        public bool ApplyMarkupResource(StudioRemoteMarkupResource value)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                return (bool)Revu.Application.GetInvoker().Invoke((Func<StudioRemoteMarkupResource, bool>)ApplyMarkupResource, value);
            }

            return this.m_StudioRemoteDocument.ApplyResource(value);
        }

        public bool ApplyMarkup(StudioRemoteMarkup value)
        {
            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                return (bool)Revu.Application.GetInvoker().Invoke((Func<StudioRemoteMarkup, bool>)ApplyMarkup, value);
            }

            // Passes true as the second argument to AddMarkup on every markup applied through this
            // builder.
            return this.m_StudioRemoteDocument.AddMarkup(value, true);
        }

        public bool SaveDocumentTo(string pFilePath, ISet<string> pUserSet)
        {
            // The user set is copied into a new HashSet before saving, and the save mode comes
            // from application preferences.
            return this.m_StudioRemoteDocument.Document.SaveAs(pFilePath,
                new HashSet<string>(pUserSet), APreferences.Keg.DocumentSaveMode, -1);
        }

        #endregion

        #region Private Members

        private readonly StudioRemoteDocument m_StudioRemoteDocument;

        #endregion
    }
}

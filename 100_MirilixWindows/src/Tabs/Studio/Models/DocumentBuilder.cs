/*
 * Applies views, sequences, markup resources and markups received for a remote document to the
 * wrapped StudioRemoteDocument, and saves its underlying document to a path. Each Apply method
 * first checks whether it is running off the application's UI thread. If it is, the method calls
 * itself again through Revu.Application.Invoke with the same argument, and that nested call takes
 * the direct branch. SaveDocumentTo does not marshal this way.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Remote;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class DocumentBuilder : IDocumentBuilder
    {
        #region Fields

        private readonly StudioRemoteDocument _MStudioRemoteDocument;

        #endregion

        #region Constructors

        public DocumentBuilder(StudioRemoteDocument pStudioRemoteDocument)
        {
            _MStudioRemoteDocument = pStudioRemoteDocument;
        }

        #endregion

        #region Methods

        public void ApplyView(StudioRemoteView value)
        {
            // The re-entered call runs where InvokeRequired is false, so the view is applied on
            // that thread and not on the calling one.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<StudioRemoteView>(ApplyView), value);
            }
            else
            {
                _MStudioRemoteDocument.ApplyView(value);
            }
        }

        public void ApplySequence(StudioRemoteSequences value)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<StudioRemoteSequences>(ApplySequence), value);
            }
            else
            {
                _MStudioRemoteDocument.ApplySequence(value);
            }
        }

        public void ApplyMarkupResource(StudioRemoteMarkupResource value)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<StudioRemoteMarkupResource>(ApplyMarkupResource), value);
            }
            else
            {
                // Resources go through ApplyResource on the remote document, while markups below
                // go through AddMarkup.
                _MStudioRemoteDocument.ApplyResource(value);
            }
        }

        public void ApplyMarkup(StudioRemoteMarkup value)
        {
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new Action<StudioRemoteMarkup>(ApplyMarkup), value);
            }
            else
            {
                _MStudioRemoteDocument.AddMarkup(value);
            }
        }

        public void SaveDocumentTo(string pFilePath, System.Collections.Generic.ISet<string> pUserSet)
        {
            // The caller's user set is copied into a new HashSet, so SaveAs gets its own set
            // instance.
            _MStudioRemoteDocument.Document.SaveAs(pFilePath, new HashSet<string>(pUserSet), PreferenceKeg.DocumentSaveMode, -1);
        }

        #endregion
    }
}

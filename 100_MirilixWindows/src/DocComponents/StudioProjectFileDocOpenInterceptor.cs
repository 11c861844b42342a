/*
 * Decides whether an open Studio project document claims a request to open a file. Both overloads
 * compare the request's key with the URI built from the document's remote file path. They answer
 * true only when the document states also fit, and an empty URI never matches.
 */
using System;
using DradeZa;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using DMSManager = Mirilix.Framework.DMS.DMSManager;

namespace Mirilix.Windows.DocComponents
{
    public class StudioProjectFileDocOpenInterceptor : DradeZa.Dependencies.DocComponents.DefaultDocOpenInterceptor
    {
        public StudioProjectFileDocOpenInterceptor(Document pTargetDoc) : base(pTargetDoc)
        {

        }

        /// <summary>
        /// Matches on the file key alone. The key is compared with the lower-cased URI and the
        /// lower-cased local file name, so it must already be lower case to match. On a match,
        /// project and revision copies answer false and every other state answers true.
        /// </summary>
        public override bool OfferOpenEventInterception(string pFilenameKey)
        {
            DMSStudioProjectDocument doc = this.Document.DMSDocument as DMSStudioProjectDocument;
            if (doc != null)
            {
                string uri = DMSManager.GetURI(doc.RemoteFilePath);
                if (string.IsNullOrEmpty(uri) == false)
                {
                    if (uri.ToLower() == pFilenameKey || this.Document.LocalFileName.ToLower() == pFilenameKey)
                    {
                        switch (doc.DocumentState)
                        {
                            case DMSStudioProjectDocument.DocType.ProjectCopy:
                                return false;
                            case DMSStudioProjectDocument.DocType.RevisionCopy:
                                return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches when the opening source is also a Studio project document with the same URI,
        /// ignoring case. A project copy matches only a project copy. A revision copy matches only
        /// a revision copy with the same Revision. Any other opening state matches when this
        /// document is NotADMS, VersionHistory, UploadedTemplate or RevisionShared.
        /// </summary>
        public override bool OfferOpenEventInterception(string pFilenameKey, DradeZa.Dependencies.IDocumentSource pOpeningDMSDoc)
        {
            // Any other kind of opening source is never claimed.
            if (!(pOpeningDMSDoc is DMSStudioProjectDocument))
                return false;
            var projectDocument = this.Document.DMSDocument as DMSStudioProjectDocument;
            var openingDocument = pOpeningDMSDoc as DMSStudioProjectDocument;
            string uri = DMSManager.GetURI(projectDocument.RemoteFilePath);
            if (string.IsNullOrEmpty(uri) == false)
            {
                if (uri.Equals(pFilenameKey, StringComparison.OrdinalIgnoreCase))
                {
                    if(openingDocument.DocumentState == DMSStudioProjectDocument.DocType.ProjectCopy)
                    {
                        return projectDocument.DocumentState == DMSStudioProjectDocument.DocType.ProjectCopy;

                    }
                    else if(openingDocument.DocumentState == DMSStudioProjectDocument.DocType.RevisionCopy)
                    {
                        return projectDocument.DocumentState == DMSStudioProjectDocument.DocType.RevisionCopy
                            && projectDocument.Revision == openingDocument.Revision;
                    }
                    else
                    {
                        switch (projectDocument.DocumentState)
                        {
                            case DMSStudioProjectDocument.DocType.NotADMS:
                            case DMSStudioProjectDocument.DocType.VersionHistory:
                            case DMSStudioProjectDocument.DocType.UploadedTemplate:
                            case DMSStudioProjectDocument.DocType.RevisionShared:
                                return true;
                        }
                    }

                }
            }
            return false;
        }

    }
}

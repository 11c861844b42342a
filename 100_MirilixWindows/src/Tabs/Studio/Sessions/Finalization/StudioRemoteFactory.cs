using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Studio.Data.ResponseObjects;
using DradeZa;
using DradeZa.Remote;
using DradeZa.Util;
using System;
using StudioContainer = Mirilix.Windows.Tabs.Studio.Models.StudioContainer;
using MarkupResource = Mirilix.Studio.Data.ResponseObjects.MarkupResource;
using Sequence = Mirilix.Studio.Data.ResponseObjects.Sequence;

namespace Mirilix.Windows.Tabs.Studio.Sessions.Finalization
{
    /// <summary>
    /// Factory for creating various studio remotes
    /// </summary>
    public class StudioRemoteFactory : IStudioRemoteFactory
    {
        #region Constructors

        /// <summary>
        /// Creats an instance of the <see cref="StudioRemoteFactory"/> class.
        /// </summary>
        /// <param name="pDocuments">Documents.</param>
        /// <param name="pSession">Studio session.</param>
        public StudioRemoteFactory(Documents pDocuments, IStudioSession pSession)
        {
            this.m_Documents = pDocuments;
            this.m_Session = pSession;
        }

        #endregion

        #region Public Methods

        public StudioRemoteDocument CreateDocument(FileProperty response)
        {
            // The attendee's user ID and name identify this user on the document; the host-check
            // permission is passed through.
            StudioRemoteDocument doc = new StudioRemoteDocument(this.m_Documents, response,
                this.m_Session.ActiveAttendee.UserID.ToString(), this.m_Session.AttendeeName,
                this.m_Session.SessionPermissions.PermissionsHostCheck);

            // 3D markup views are set only for the 2013 R2 (off) and 2014 (on) server versions;
            // any other version leaves the document's default.
            switch (this.m_Session.Version)
            {
                case StudioServerVersions._2013_R2:
                    doc.Enable3DMarkupViews = false;
                    break;
                case StudioServerVersions._2014:
                    doc.Enable3DMarkupViews = true;
                    break;
            }

            return doc;
        }

        public StudioRemoteMarkup CreateMarkup(int documentID, Markup response)
        {
            // The server URL is resolved on each call, so markups pick up the provider current at
            // creation time.
            return new StudioRemoteMarkup(documentID,
                this.m_Session.SessionID, ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider().URL, response);
        }

        public StudioRemoteMarkupResource CreateMarkupResource(int documentID, int markupID, MarkupResource response)
        {
            // Modified is read as DateTime ticks; the user ID is formatted with PDFUtil.NFI so the
            // string does not depend on the current culture.
            return new StudioRemoteMarkupResource(markupID, documentID,
                ((IStudioContainerInternal)StudioContainer.Instance).ResolveServerProvider().URL, this.m_Session.SessionID,
                response.MarkupResourceID, response.Size, response.CRC,
                new DateTime(response.Modified), response.Name, response.UserID.ToString(PDFUtil.NFI));
        }

        public StudioRemoteSequences CreateSequence(Sequence response)
        {
            // The user ID uses the same fixed number format as markup resources so IDs match as
            // strings.
            return new StudioRemoteSequences(response.SequenceID, response.UserID.ToString(PDFUtil.NFI), response.Data);
        }

        public StudioRemoteView CreateView(Annotation3DView response)
        {
            // Links the 3D view to its page, annotation and document within this session.
            return new StudioRemoteView(response.PageIndex, response.AnnotationXRef, response.ID, this.m_Session.SessionID, response.DocumentID, response.Size);
        }

        #endregion

        #region Private Members

        private readonly Documents m_Documents;
        private readonly IStudioSession m_Session;

        #endregion
    }
}

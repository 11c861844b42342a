/*
 * Turns response objects from the studio web service into remote document, markup, markup
 * resource, sequence and 3D view models. Documents and markups are built from string property
 * dictionaries whose numeric values are formatted with PDFUtil.NFI, while the other models take
 * typed values directly. The session given to the constructor supplies the session ID, the active
 * attendee and the server version that these objects use.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    using DradeZa;
    using System;
    using DradeZa.Remote;
    using DradeZa.Util;
    using Mirilix.Studio.Data.ResponseObjects;
    using Mirilix.Utilities.Collaboration;
    using System.Collections.Generic;

    public class StudioRemoteFactory : IStudioRemoteFactory
    {
        readonly Documents docs;
        readonly ISession session;

        public StudioRemoteFactory(Documents pDocuments, ISession pSession)
        {
            this.docs = pDocuments; this.session = pSession;
        }
        /// <summary>
        /// The document also receives the active attendee's user ID and name and the session's host
        /// permission check.
        /// </summary>
        public StudioRemoteDocument CreateDocument(FileProperty response)
        {
            var props = new Dictionary<String, String>();
            props["ID"] = response.DocumentID.ToString(PDFUtil.NFI);
            props["Name"] = response.Name;
            props["Uploaded"] = response.Uploaded.ToString(PDFUtil.NFI);
            props["Size"] = response.Size.ToString(PDFUtil.NFI);
            props["Location"] = response.Location;
            props["CRC"] = response.CRC;
            props["Source"] = response.Source;
            props["RSize"] = response.RSize.ToString(PDFUtil.NFI);

            StudioRemoteDocument doc = new StudioRemoteDocument(this.docs, props, this.session.ActiveAttendee.UserID.ToString(), this.session.AttendeeName, this.session.PermissionsHostCheck);

            // The server version decides 3D markup views. The BFD version turns them off, the 3D
            // markup version turns them on, and any other version leaves the document's own
            // default.
            switch (this.session.Version)
            {
                case StudioServerVersions.STUDIO_SERVER_BFD_VERSION:
                    doc.Enable3DMarkupViews = false;
                    break;

                case StudioServerVersions.STUDIO_SERVER_3D_MARKUP_VERSION:
                    doc.Enable3DMarkupViews = true;
                    break;
                default:
                    break;
            }

            return doc;
        }

        public StudioRemoteMarkup CreateMarkup(int documentID, Markup response)
        {
            var props = new Dictionary<String, String>();
            props["ID"] = response.MarkupID.ToString(PDFUtil.NFI);
            props["PN"] = response.PageNumber.ToString(PDFUtil.NFI);
            props["S"] = response.Size.ToString(PDFUtil.NFI);
            props["CRC"] = response.CRC;
            // The modified time is stored as its tick count, the same form that
            // CreateMarkupResource turns back into a DateTime.
            props["Mod"] = response.Modified.Ticks.ToString(PDFUtil.NFI);
            props["UID"] = response.UserID.ToString(PDFUtil.NFI);
            props["T"] = response.Type.ToString(PDFUtil.NFI);
            props["RC"] = response.ResourceCount.ToString(PDFUtil.NFI);
            props["SK"] = response.SortKey.ToString(PDFUtil.NFI);
            return new StudioRemoteMarkup(documentID, this.session.SessionID, props);
        }

        public StudioRemoteMarkupResource CreateMarkupResource(Int32 documentID, Int32 markupID, MarkupResource response)
        {
            // The single-argument DateTime constructor reads response.Modified as a tick count.
            return new StudioRemoteMarkupResource(markupID, documentID, this.session.SessionID, response.MarkupResourceID, response.Size, response.CRC, new DateTime(response.Modified), response.Name, response.UserID.ToString(PDFUtil.NFI));
        }

        public StudioRemoteSequences CreateSequence(Sequence response)
        {
            return new StudioRemoteSequences(response.SequenceID, response.UserID.ToString(PDFUtil.NFI), response.Data);
        }

        public StudioRemoteView CreateView(Annotation3DView response)
        {
            // Unlike the markup builders, the view takes its document ID from the response itself
            // rather than from a parameter.
            return new StudioRemoteView(response.PageIndex, response.AnnotationXRef, response.ID, this.session.SessionID, response.DocumentID, response.Size);
        }
    }
}

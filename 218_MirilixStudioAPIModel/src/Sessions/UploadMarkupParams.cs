/*
 * Bundles what uploading one markup needs: the session, the document, the markup, its content
 * bytes, an optional sort key and any resources to send, each paired with its bytes.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model.Sessions
{
    public class UploadMarkupParams
    {
        public MarkupRestDto Markup;
        public String SessionID;
        public Int32 DocumentID;
        public List<Tuple<MarkupResourceRestDto, Byte[]>> ResourcesToUpload;
        public Byte[] Blob;
        /// <summary>
        /// Null when no sort key was supplied.
        /// </summary>
        public Double? ProvidedSortKey;

        public UploadMarkupParams(String pSessionID, Int32 pDocumentID, MarkupRestDto pMarkup, Double? pSortKey, Byte[] pMarkupBlob=null, List<Tuple<MarkupResourceRestDto, Byte[]>> pResourcesToUpload=null)   //optionally include listing of attachments to upload)
        {
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            // Stores a copy of the struct, so later changes to the caller's variable don't reach
            // these getters.
            Markup = pMarkup;
            Blob = pMarkupBlob;
            ProvidedSortKey = pSortKey;
            // Blob and ResourcesToUpload stay null when they aren't passed.
            ResourcesToUpload = pResourcesToUpload;
        }

        public Int32 PageNumber { get { return Markup.PageNumber; } }
        public Int32 Size { get { return Markup.Size; } }
        public String CRC { get { return Markup.CRC; } }
        public String Type { get { return Markup.Type; } }
        public Int32 MarkupID { get { return Markup.MarkupID; } }
        public String IconType { get { return Markup.IconType; } }
    }
}

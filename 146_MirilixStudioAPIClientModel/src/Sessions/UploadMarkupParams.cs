/*
 * Bundles what one markup upload needs: the target session and document, the markup metadata and
 * its blob, an optional sort key, and resource metadata paired with bytes. Its read-only
 * properties forward to the held MarkupRestDto.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Studio.API.Client.Model.Sessions
{
    public class UploadMarkupParams
    {
        /// <summary>
        /// MarkupRestDto is a struct, so this field holds its own copy. Later changes to the
        /// caller's variable are not seen here, although its MarkupResources list is still shared.
        /// </summary>
        public MarkupRestDto Markup;
        public string SessionID;
        public int DocumentID;
        /// <summary>
        /// Each tuple pairs a resource's metadata with its bytes. The list is stored as passed in,
        /// not copied.
        /// </summary>
        public List<Tuple<MarkupResourceRestDto, byte[]>> ResourcesToUpload;
        public byte[] Blob;
        /// <summary>
        /// The constructor always assigns this field, so the null initializer is replaced by the
        /// value passed in.
        /// </summary>
        public double? ProvidedSortKey = null;

        public UploadMarkupParams(string pSessionID,
            int pDocumentID,
            MarkupRestDto pMarkup,
            double? pSortKey,
            byte[] pMarkupBlob,
            List<Tuple<MarkupResourceRestDto, byte[]>> pResourcesToUpload)
        {
            SessionID = pSessionID;
            DocumentID = pDocumentID;
            Markup = pMarkup;
            Blob = pMarkupBlob;
            ProvidedSortKey = pSortKey;
            ResourcesToUpload = pResourcesToUpload;
        }
        public int PageNumber
        {
            get { return Markup.PageNumber; }
        }

        public int Size
        {
            get { return Markup.Size; }
        }

        public string CRC
        {
            get { return Markup.CRC; }
        }

        public string Type
        {
            get { return Markup.Type; }
        }
        public long MarkupID
        {
            get { return Markup.MarkupID; }
        }

        public string IconType
        {
            get { return Markup.IconType; }
        }
    }
}

/*
 * Plain data carriers for a markup upload: the request names a session, document and page along
 * with the markup bytes, size, CRC and type, and the response returns a markup ID and sort key.
 */
using System;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class UploadMarkupRequest
    {
        public String UserToken { get; set; }

        public String PublicSessionID { get; set; }

        public Int32 DocumentID { get; set; }

        public byte[] Blob { get; set; }

        public Int32 PageNumber { get; set; }

        public Int32 Size { get; set; }

        public String CRC { get; set; }

        public String Type { get; set; }

        public Int32 MarkupID { get; set; }

        /// <summary>
        /// This is nullable here, but the response's SortKey is not, so a response always carries a
        /// value.
        /// </summary>
        public double? SortKey { get; set; }

        public string IconType { get; set; }
    }

    public class UploadMarkupResponse
    {
        public Int32 MarkupID { get; set; }

        public double SortKey { get; set; }
    }
}

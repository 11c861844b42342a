/*
 * Wraps one session markup resource's metadata together with its downloaded, compressed content,
 * and writes that content into the document set's global resources. Update replaces the metadata
 * but keeps the stored bytes. SetResourceData must supply the bytes before LoadResource can write
 * anything. LoadResource writes only when the global resources report that the named entry needs
 * updating for this CRC. It logs failures instead of throwing them.
 */
using System;
using System.Diagnostics;
using DradeZa.Util;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.API.Client.Model.SessionMarkupResources;
using Mirilix.Studio.Client.SDK.Sessions;

namespace DradeZa.Remote
{
    public class StudioRemoteMarkupResource
    {
        public void Update(SessionMarkupResource pSessionMarkupResource)
        {
            metadata = pSessionMarkupResource.data;
        }

        private SessionMarkupResourceDto metadata;
        private byte[] blob;

        public StudioRemoteMarkupResource(SessionMarkupResource pSessionMarkupResource)
        {
            this.metadata = pSessionMarkupResource.data;
        }

        public long ResourceID { get { return this.metadata.MarkupResourceID; } }  

        public Int32 Size
        {
            get { return this.metadata.Size; }
        }

        public String CRCString
        {
            get { return this.metadata.CRC; }
        }

        public Int32 CRC
        {
            // Hex parse of the CRC text; throws on null or non-hex text.
            get { return Int32.Parse(this.CRCString, System.Globalization.NumberStyles.HexNumber); }
        }

        public String Name
        {
            get { return this.metadata.Name; }
        }

        public DateTime Modified
        {
            // The stored Modified value is read as ticks.
            get { return new DateTime(this.metadata.Modified); }
        }

        public Int64 MarkupID
        {
            get { return this.metadata.MarkupID; }
        }

        public int RemoteDocumentID
        {
            get { return this.metadata.DocumentID; }
        }

        internal void LoadResource(Document pDocument)
        {
            try
            {
                var resources = pDocument.Documents.GlobalPDFRes;

                // pDocument.Documents.GlobalPDFRes can be null when the document is closing.
                if (resources != null)
                {
                    // The lock is per instance, so it serializes checks and updates only for this
                    // object. Other instances that carry the same Name are not held back by it.
                    lock (_lockObj)
                    {
                        if (resources.RequiresUpdate(Name, CRCString))
                        {
                            if (blob != null)
                            {
                                var content = PDFUtil.ZippedByteArrayToString(blob);
                                // Content that decompresses to an empty string is not written.
                                if (!string.IsNullOrEmpty(content))
                                {
                                    resources.UpdateCheckCRC(Name, content,  CRCString);
                                }
                            }
                            else
                            {
                                PDFUtil.Report.Debug("StudioRemoteMarkupResource.LoadResource data is null");
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Errors are reported and swallowed, so one failing resource does not stop the
                // loop in StudioRemoteMarkup.LoadResources.
                PDFUtil.Report.Err(err);
            }
        }

        private readonly object _lockObj = new object();

        public void SetResourceData(byte[] bytes)
        {
            blob = bytes;
        }
    }
}

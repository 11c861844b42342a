/*
 * Template content element for external data, with each XML attribute mapped onto a typed field
 * that has a default. The class exposes these and its content directly, and through the IExData
 * interface as strings. There, the CData attributes are converted with ToString, the content comes
 * from the inherited content field and the inner XML from the inherited PCDataInnerXML.
 */
using Mirilix.XFA.Common;
using Mirilix.XFA.DOMAbstractFactory;
using Mirilix.XFA.DOMData;
using Mirilix.XFA.DOMForm;
using Mirilix.XFA.DOMRoots;
using Mirilix.XFA.Interfaces;
using System;

namespace Mirilix.XFA.DOMTemplate
{
    [DOMXFAName("exData")]
    internal class ExData : Content, IExData
    {
        /// <summary>
        /// Attribute fields start as empty strings (maxLength as -1, transferEncoding as None), so
        /// the getters return those when the XML omits them.
        /// </summary>
        [XFAXMLProperty("contentType")]
        private CData contentType = String.Empty;
        [XFAXMLProperty("href")]
        private CData href = String.Empty;
        [XFAXMLProperty("maxLength")]
        private Integer maxLength = new Integer(-1);
        [XFAXMLProperty("rid")]
        private CData rid = String.Empty;
        [XFAXMLProperty("transferEncoding")]
        private TransferEncoding transferEncoding = TransferEncoding.None;

        /// <summary>
        /// Passes a null string to the base constructor.
        /// </summary>
        public ExData() : base((string)null)
        {
        }

        public CData ContentType
        {
            get { return contentType; }
        }

        public CData HRef
        {
            get { return href; }
        }

        public Integer MaxLength
        {
            get { return maxLength; }
        }

        public CData Rid
        {
            get { return rid; }
        }

        public TransferEncoding TransferEncoding
        {
            get { return transferEncoding; }
        }

        public string Content
        {
            get { return this.content; }
        }

        #region IExData members
        String IExData.Content
        {
            get { return Content; }
        }

        String IExData.ContentType
        {
            // Missing CData attributes convert to empty strings here, since they default to empty.
            get { return ContentType.ToString(); }
        }

        String IExData.HRef
        {
            get { return HRef.ToString(); }
        }

        IInteger IExData.MaxLength
        {
            get { return MaxLength; }
        }

        String IExData.Rid
        {
            get { return Rid.ToString(); }
        }

        TransferEncoding IExData.TransferEncoding
        {
            get { return TransferEncoding; }
        }

        String IExData.ContentInnerXML
        {
	        // Unlike Content, which returns the inherited content field, this returns the
	        // inherited PCDataInnerXML.
	        get { return PCDataInnerXML; }
        }
        #endregion
    }
}

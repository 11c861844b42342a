using System;
using System.IO;

using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Class representing a request to begin an upload to S3.
    /// </summary>
    public class BeginS3AddSessionDocumentRequest
    {
        /// <summary>
        /// Request to begin uploading a session document to S3.
        /// </summary>
        private string _userToken;

        /// <summary>
        /// User token given to the client when it begins a session.
        /// </summary>
        public string UserToken
        {
            get
            {
                return this._userToken;
            }
            set
            {
                this._userToken = value;
            }
        }

        private string _publicSessionID;

        /// <summary>
        /// Public session identifier.
        /// </summary>
        public string PublicSessionID
        {
            get
            {
                return this._publicSessionID;
            }
            set
            {
                this._publicSessionID = value;
            }
        }

        private string _fileName;

        /// <summary>
        /// File name for the uploaded file.
        /// </summary>
        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                this._fileName = value;
            }
        }

        /// <summary>
        /// Becomes part of the comment on the upload's history entry.
        /// </summary>
        private string _source;

        /// <summary>
        /// String indicating the source of the uploaded file.
        /// This is part of the comment on the history entry associated with the upload.
        /// </summary>
        public string Source
        {
            get
            {
                return this._source;
            }
            set
            {
                this._source = value;
            }
        }

        /// <summary>
        /// Expected to match the HTTP request's ContentLength; it is not checked here.
        /// </summary>
        private long _size;

        /// <summary>
        /// Size of the file.  Should equal HttpContext.Request.ContentLength.
        /// </summary>
        public long Size
        {
            get
            {
                return this._size;
            }
            set
            {
                this._size = value;
            }
        }

        /// <summary>
        /// Supplied by the client; nothing here compares it with the uploaded bytes.
        /// </summary>
        private int _crc;

        /// <summary>
        /// CRC of the uploaded file.
        /// </summary>
        public int CRC
        {
            get
            {
                return this._crc;
            }
            set
            {
                this._crc = value;
            }
        }
    }
}

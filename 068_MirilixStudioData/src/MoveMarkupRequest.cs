using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.ResponseObjects;
using log4net;
using System;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The object that is send to the operation for the server to process
    /// </summary>
    public class MoveMarkupRequest
    {
        /// <summary>
        /// The caller's token, as the HTTP service hands it on; the move itself reads no user.
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// This is the markup being moved.
        /// </summary>
        private Int32 _MarkupID;
        public Int32 MarkupID
        {
            get { return _MarkupID; }
            set { _MarkupID = value; }
        }

        /// <summary>
        /// This is the markup that the moved one is to follow.
        /// </summary>
        private Int32 _AfterMarkupID;
        public Int32 AfterMarkupID
        {
            get { return _AfterMarkupID; }
            set { _AfterMarkupID = value; }
        }

    }
}

/*
 * Extends StudioHttpResponse with four plain get and set values, serialized under an empty XML
 * namespace; nothing here computes or checks them.
 */
using System.Runtime.Serialization;

using Mirilix.Studio.Data;
using System;

namespace Mirilix.Studio.HttpServices
{
    /// <summary>
    /// Reply to Chat. Its properties carry data-member attributes.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ChatResponse : StudioHttpResponse
    {
        /// <summary>
        /// Stays 0 unless the service assigns it.
        /// </summary>
        private int mChatID;
        [DataMember]
        public int ChatID
        {
            get { return mChatID; }
            set { mChatID = value; }
        }

        /// <summary>
        /// Serialized as DateTime.MinValue when never set, because DateTime is a value type.
        /// </summary>
        private DateTime mTimeStamp;
        [DataMember]
        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        private bool mDuplicate;
        [DataMember]
        public bool Duplicate
        {
            get { return mDuplicate; }
            set { mDuplicate = value; }
        }

        /// <summary>
        /// The data member takes the property's name, so the wire name is IconType, not Icon; it is
        /// null when unset.
        /// </summary>
        private string mIcon;
        [DataMember]
        public string IconType
        {
            get { return mIcon; }
            set { mIcon = value; }
        }
        public ChatResponse() : base()
        {
        }
    }
}

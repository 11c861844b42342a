using System.Runtime.Serialization;

using Mirilix.Studio.Data;
using System;

namespace Mirilix.Studio.HttpServices
{
    /// <summary>
    /// Reply to Chat. Its properties carry no data-member attribute.
    /// </summary>
    [DataContract(Namespace = "")]
    public class ChatResponse : StudioHttpResponse
    {
        private int mChatID;
        public int ChatID
        {
            get { return mChatID; }
            set { mChatID = value; }
        }

        private DateTime mTimeStamp;
        public DateTime TimeStamp
        {
            get { return mTimeStamp; }
            set { mTimeStamp = value; }
        }

        private bool mDuplicate;
        public bool Duplicate
        {
            get { return mDuplicate; }
            set { mDuplicate = value; }
        }

        /// <summary>
        /// The property is named IconType, but its backing field is mIcon.
        /// </summary>
        private string mIcon;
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

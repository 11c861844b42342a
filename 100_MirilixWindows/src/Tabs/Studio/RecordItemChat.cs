/*
 * A session chat record that can carry a document ID plus page and 3D positions, shown with the
 * chat image.
 */
using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using System;
using System.Drawing;

namespace Mirilix.Windows.Tabs.Studio
{
    public class RecordItemChat : ARecordItem
    {
        private static Bitmap mImageChat = null;

        public override Bitmap Image
        {
            get
            {
                // The image is cached in a static field on first read and shared by all chat
                // records. If the resource were null, it would be fetched again on each read.
                if (mImageChat == null)
                    mImageChat = Resources.chat;

                return mImageChat;
            }
        }

        public RecordItemChat(
            ISession pSession, 
            DateTime pTimeStamp, 
            Int32 pUserID, 
            Int32 pChatID, 
            String pMessage, 
            String pDocumentID, 
            String pPagePosition,
            String p3DPosition)
            : base(pSession, pTimeStamp, pUserID, pChatID, pMessage, pDocumentID, pPagePosition, p3DPosition)
        {
        }
    }
}

/*
 * Event arguments that carry the file attachment to the FileAttachment.Save handler, which
 * extracts or saves it through AttachmentFile.
 */
using DradeZa;
using System;

namespace Mirilix.Viewer
{
    class SaveAttachmentEventArgs : EventArgs
    {
        private FileAttachment attachmentFile;
        public FileAttachment AttachmentFile
        {
            get
            {
                return this.attachmentFile;
            }
            set
            {
                this.attachmentFile = value;
            }
        }
    }
}

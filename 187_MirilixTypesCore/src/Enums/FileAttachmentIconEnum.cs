namespace Mirilix.Types.Core.Enums
{
    /// <summary>
    /// FileAttachmentIcon
    /// </summary>
    public enum FileAttachmentIconEnum
    {
        /// <summary>
        /// Graph
        /// </summary>
        Graph = 0,

        /// <summary>
        /// Paperclip
        /// </summary>
        Paperclip = 1,

        /// <summary>
        /// PushPin
        /// </summary>
        PushPin = 2,

        /// <summary>
        /// Tag
        /// </summary>
        Tag = 3,

        /// <summary>
        /// File
        /// </summary>
        FileIcon = 4,

        /// <summary>
        /// Capture
        /// </summary>
        Capture = 5,

        /// <summary>
        /// Caption
        /// </summary>
        Caption = 6,

        /// <summary>
        /// Attachment
        /// </summary>
        Attachment = 7
    }
}

using System;

namespace Mirilix.Studio.Client.Sessions
{
    /// <summary>
    /// One entry in the session record view, such as a chat message or a document event.
    /// </summary>
    public interface IARecordItem
    {
        /// <summary>
        /// Progress shown for the entry while it has a transfer running.
        /// </summary>
        ProgessStateEnum ProgressState { get; }    
        float ProgressValue { get; }

        DateTime TimeStamp { get; }
        int ChatID { get; }
        int Index { get; }
        /// <summary>
        /// Held as text, unlike the integer document IDs used elsewhere.
        /// </summary>
        string DocumentID { get; }
        string PagePosition { get; }
        string ThreeDPosition { get; }
        int LabelWidth { get; }
        string ToolTip { get; }
        string Label { get; }
        string Message { get; }
        /// <summary>
        /// The message split into the lines shown for the entry.
        /// </summary>
        string[] Lines { get; }

        /// <summary>
        /// True if the item is a duplicate and will not be shown in the docs list.
        /// </summary>
        bool GrayedOut { get; }
    }
}

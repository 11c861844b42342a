namespace SelviDex.Batch
{
#pragma warning disable CS1591
    /// <summary>
    /// Status of the batch command processor
    /// </summary>
    public enum BatchCommandState
    {
        /// <summary>
        /// Not busy; ready to start new command
        /// </summary>
        CMD_IDLE = 0,

        /// <summary>
        /// Starting a new command
        /// </summary>
        CMD_START = 1,

        /// <summary>
        /// Busy executing a command
        /// </summary>
        CMD_PROCESSING = 2,

        /// <summary>
        /// Completed ended with success
        /// </summary>
        CMD_FINISH = 3,

        /// <summary>
        /// Completed aborted
        /// </summary>
        CMD_CANCEL = 4,

        /// <summary>
        /// Completed finished with errors
        /// </summary>
        CMD_ERROR = 5
    }


    /// <summary>
    /// Display status of a document in the batch list
    /// </summary>
    public enum BatchIconStatus
    {
        /// <summary>
        /// Invalid
        /// </summary>
        Invalid = -1,

        /// <summary>
        /// Normal.  No special display.
        /// </summary>
        Normal = 0,

        /// <summary>
        /// Document is currently open in Batch
        /// </summary>
        Opened = 0x40000000,

        /// <summary>
        /// Missing, Converted, BatchError and ClosedConverted are single bits (2, 4, 8, 0x10).
        /// Invalid is -1, which has all bits set, so bit tests against any flag also match Invalid.
        /// </summary>
        Missing = 2,

        Converted = 4,

        BatchError = 8,

        /// <summary>
        /// Opened is the high bit 0x40000000, and the Opened* members add it to a base status. For
        /// example, OpenedConverted = 0x40000004 is Opened plus Converted (4).
        /// </summary>
        OpenedConverted = 0x40000000 + 4,

        OpenBatchError = 0x40000000 + 8,

        ClosedConverted = 0x10
    }
}

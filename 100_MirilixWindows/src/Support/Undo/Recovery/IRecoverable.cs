namespace Mirilix.Windows.Support.Undo.Recovery
{
    /// <summary>
    /// Status for documents when asked to recover.
    /// </summary>
    public enum RecoverDocumentStatus
    {
        /// <summary>
        /// No information.
        /// </summary>
        None = 0,

        /// <summary>
        /// The document is okay and has been closed by the user.
        /// </summary>
        Closed = 1,

        /// <summary>
        /// The file has been found, but is unable to be recovered.
        /// </summary>
        Invalid = 2,

        /// <summary>
        /// The document was opened after revu crashed.
        /// </summary>
        New = 3,

        /// <summary>
        /// The document has been located and is ready to be recovered.
        /// </summary>
        Found = 4,

        /// <summary>
        /// The file can not be found.
        /// </summary>
        NotFound = 5,

        /// <summary>
        /// The document should be removed as recoverable.
        /// </summary>
        Remove = 6,

        /// <summary>
        /// The document should be not recovered now, but a later time.
        /// </summary>
        Later = 7
    }

    /// <summary>
    /// Interface to allow context-specific recoverability.
    /// </summary>
    public interface IRecoverable
    {
        /// <summary>
        /// Status of the current document.
        /// </summary>
        RecoverDocumentStatus Status { get; set; }

        /// <summary>
        /// Forces a reset of the required status.
        /// </summary>
        void ResetStatus();
    }
}

namespace Mirilix.Redline.Dialogs
{
    /// <summary>
    /// The batch dialog that reduces the file size of its documents; a document it refuses is
    /// reported with its own message (IDM_ERROR_FILE_SIZE_IS_ZERO) by DialogBatchDocumentBase.
    /// </summary>
    public class DialogReduceFileSize : DialogBatchDocumentBase
    {
    }
}

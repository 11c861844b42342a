namespace SelviDex.Batch
{
    /// <summary>
    /// What command is the batch command processor currently doing
    /// </summary>
    public enum BatchCommandEnum
    {
        /// <summary>
        /// Nothing, command processor is inactive
        /// </summary>
        BATCH_NOTHING = 0,

        /// <summary>
        /// Opening a file
        /// </summary>
        BATCH_OPEN = 1,

        /// <summary>
        /// Closing a file
        /// </summary>
        BATCH_CLOSE = 2,

        /// <summary>
        /// Calling the API beginSaveAs
        /// </summary>
        BATCH_BEGIN_SAVE = 3,

        /// <summary>
        /// Plotting the open file
        /// </summary>
        BATCH_PLOT_DOC = 4,

        /// <summary>
        /// Calling the API endSaveAs
        /// </summary>
        BATCH_END_SAVE = 5,

        /// <summary>
        /// Calling beginSaveAs in distillery mode
        /// </summary>
        BATCH_BEGIN_SAVE_DISTILLERY = 6,

        /// <summary>
        /// Plotting the open file to the distiller.
        /// </summary>
        BATCH_PLOT_DOC_DISTILLERY = 7,

        /// <summary>
        /// Signal the distiller to compile the saved PDFs
        /// </summary>
        BATCH_END_SAVE_DISTILLERY = 8
    }
}

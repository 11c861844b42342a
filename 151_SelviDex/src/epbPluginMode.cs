namespace SelviDex
{
    /// <summary>
    /// The plugin mode
    /// </summary>
    public enum epbPluginMode
    {
        /// <summary>
        /// Normal operation
        /// </summary>
        NORMAL,

        /// <summary>
        /// It was running linear batch
        /// </summary>
        BATCH,
    }
}

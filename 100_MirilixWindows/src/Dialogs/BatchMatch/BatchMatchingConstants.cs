namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Indicates the match type.
    /// </summary>
    public enum BatchMatchTypeEnu
    {
        /// <summary>
        /// File Name
        /// </summary>
        FileName,
        /// <summary>
        /// Page Label 
        /// </summary>
        PageLabel,
        /// <summary>
        /// Page Region
        /// </summary>
        PageRegion,
        /// <summary>
        /// Manaul Correlation.
        /// </summary>
        ManualCorrelation
    }

    /// <summary>
    /// Indicates the batch slipsheet opperation. Prepand Current Revisions will prepand the batch slipsheet before the current
    /// revision document. Replace Current Revisions will replace the current revision document with the batch slipsheet.
    /// </summary>
    public enum BatchSlipSheetModeEnu
    {
        /// <summary>
        /// First member, so it is value 0 and the default for an unset field.
        /// </summary>
        PrependCurrentRevisions,
        /// <summary>
        /// Value 1; reordering these members changes the meaning of any stored or cast integer.
        /// </summary>
        ReplaceCurrentRevisions,
    }
}

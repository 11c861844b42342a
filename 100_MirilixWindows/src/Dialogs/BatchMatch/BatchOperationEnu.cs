namespace Mirilix.Windows.Dialogs.BatchMatch
{
    /// <summary>
    /// Batch operation types
    /// </summary>
	public enum BatchOperationEnu
	{
        /// <summary>
        /// Explicit values 0 to 2; adding a member elsewhere does not renumber these.
        /// </summary>
        SlipSheet = 0,
        Overlay = 1,
        Compare = 2
	}
}

namespace DradeZa.JavaScript
{
    /// <summary>
    /// The values are implicit, from OK = 0 to Yes_No_Cancel = 3; reordering changes them.
    /// </summary>
    public enum AlertButtonTypeEnum
    {
        /// <summary>
        /// OK button
        /// </summary>
        OK,

        /// <summary>
        /// OK and Cancel button
        /// </summary>
        OK_Cancel,

        /// <summary>
        /// Yes and No button
        /// </summary>
        Yes_No,

        /// <summary>
        /// Yes, No and Cancel buttons.
        /// </summary>
        Yes_No_Cancel
    }
}

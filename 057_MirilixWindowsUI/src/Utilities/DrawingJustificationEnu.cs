namespace Mirilix.Windows.UI.Utilities
{
    /// <summary>
    /// Represents text alignments that can override general alignment
    /// </summary>
    public enum DrawingJustificationEnu
    {
        Left = 0,
        /// <summary>
        /// Numbered out of order: Right is 1 and Center is 2, so integer casts must use these
        /// values.
        /// </summary>
        Center = 2,
        Right = 1
    }
}

namespace Mirilix.Core.Application.Rendering.PDFPrinting
{
    /// <summary>
    /// Types of cut marks
    /// </summary>
    public enum CutMarks
    {
        /// <summary>
        /// No Cut Mark (default, relevant for web printing)
        /// </summary>
        None,
        /// <summary>
        /// Western Style Cut Marks
        /// </summary>
        WesternStyle,
        /// <summary>
        /// Eastern Style Cut Marks
        /// </summary>
        EasternStyle
    }
}

namespace Mirilix.WelvoDor.Dialogs
{
    /// <summary>
    /// Units that are supported for 3D PDF export
    /// </summary>
    public enum UnitsEnu
    {
        /// <summary>
        /// Inches
        /// </summary>
        Inches,

        /// <summary>
        /// Centimeters
        /// </summary>
        Centimeters
    }
}

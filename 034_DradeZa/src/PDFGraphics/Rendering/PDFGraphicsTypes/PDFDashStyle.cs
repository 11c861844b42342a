namespace DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes
{
    /// <summary>
    /// Values 0–8 are built-in patterns; the GDI_ ones start at 100 to keep them apart.
    /// </summary>
    public enum PDFDashStyle
    {
        Solid = 0,

        Dash3On3Off = 1,

        Dash1On2Off2On = 2,

        Dash2On1Off = 3,

        Dash2Off3On = 4,

        Dash1On3Off2On = 5,

        Custom = 6,

        /// <summary>
        /// The calibration line, drawn like GDI_Dash.
        /// </summary>
        Calibration = 7,

        /// <summary>
        /// Dash-dot repeated, drawn like GDI_DashDot.
        /// </summary>
        PDFDashStyleDashDotDashDot = 8,

        /// <summary>
        /// GDI_ values come from System.Drawing dash styles.
        /// </summary>
        GDI_Dash = 100,

        GDI_DashDot = 101,

        GDI_DashDotDot = 102,

        GDI_Dot = 103
    }
}

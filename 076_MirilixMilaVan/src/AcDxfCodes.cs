namespace Mirilix.MilaVan
{
    /// <summary>
    /// DXF group codes of the extended data the plug-in stores in the drawing's dictionaries.
    /// </summary>
    internal enum AcDxfCodes : short
    {
        Text = 1,
        XDataApplicationName = 1001
    }
}

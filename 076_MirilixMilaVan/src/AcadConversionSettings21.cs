namespace Mirilix.MilaVan
{
    /// <summary>
    /// Each AutoCAD release gets its own settings subclass; only the plugin version number differs.
    /// </summary>
    public class AcadConversionSettings21 : AcadConversionSettings
    {
        /// <summary>
        /// Gets the plugin version.  This is overridden by each plugin version.
        /// </summary>
        internal override int PluginVersion
        {
            get { return 21; }
        }
    }
}

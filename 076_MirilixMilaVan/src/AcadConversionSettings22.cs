namespace Mirilix.MilaVan
{
    /// <summary>
    /// Matches AcadConversionSettings21 except that the plugin version is 22.
    /// </summary>
    public class AcadConversionSettings22 : AcadConversionSettings
    {
        /// <summary>
        /// Gets the plugin version.  This is overridden by each plugin version.
        /// </summary>
        internal override int PluginVersion
        {
            get { return 22; }
        }
    }
}

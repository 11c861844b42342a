/*
 * Conversion settings for this plugin that report plugin version 243.
 */
namespace Mirilix.MilaVan
{
    public class AcadConversionSettings243 : AcadConversionSettings
    {
        internal override int PluginVersion
        {
            get { return 243; }
        }
    }
}

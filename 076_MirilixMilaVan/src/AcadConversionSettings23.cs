/*
 * Reports plugin version 23 through the overridden PluginVersion property.
 */
namespace Mirilix.MilaVan
{
    public class AcadConversionSettings23 : AcadConversionSettings
    {
        internal override int PluginVersion
        {
            get { return 23; }
        }
    }
}

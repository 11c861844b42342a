/*
 * Reports plugin version 17 to the shared AcadConversionSettings base class.
 */
namespace Mirilix.MilaVan
{
    public class AcadConversionSettings17 : AcadConversionSettings
    {
        internal override int PluginVersion
        {
            get { return 17; }
        }
    }
}

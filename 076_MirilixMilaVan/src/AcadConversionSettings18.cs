/*
 * Reports plugin version 18 to the shared AcadConversionSettings base class.
 */
namespace Mirilix.MilaVan
{
    public class AcadConversionSettings18 : AcadConversionSettings
    {
        internal override int PluginVersion
        {
            get { return 18; }
        }
    }
}

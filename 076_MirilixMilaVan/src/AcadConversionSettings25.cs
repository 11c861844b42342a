
/*
 * Conversion settings that report plugin version 25 to the shared base class.
 */
namespace Mirilix.MilaVan
{
    public class AcadConversionSettings25 : AcadConversionSettings
    {
        internal override int PluginVersion => 25;
    }
}

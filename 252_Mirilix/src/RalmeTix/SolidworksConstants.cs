/*
 * Holds constant event names; the settings tab passes SAVE_SETTINGS to analytics tracking.
 */
namespace Mirilix.RalmeTix
{
    public class SolidworksConstants
    {
        public const string BEGIN_GENERATE_PDF = "BeginGenerate3DPDFFile";
        public const string SAVE_SETTINGS = "SaveSettings";
    }
}

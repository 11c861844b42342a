/*
 * Names the three places a CRC value can be taken from.
 */
namespace Mirilix.Studio.Client
{
    public enum CRCSource
    {
        PROJECT_COPY_PHYSICAL_FILE = 0,
        PROJECT_FILE_METADATA = 1,
        OVERRIDE = 2
    }
}

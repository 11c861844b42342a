/*
 * Seven members numbered from zero by declaration order: Letter 0, Color 6.
 */
namespace Mirilix.Studio.Client
{
    public enum PageSizeEnum
    {
        Letter,
        Tabloid,
        Legal,
        Executive,
        A4,
        A3,
        Color
    }
}

/*
 * Declares the two option sets for batch hyperlink settings: a three-way filter choice and a
 * combinable bit-flag scan mode.
 */
namespace Mirilix.Windows.Dialogs.BatchHyperlink
{
    public enum FilterMode
    {
        FirstFromStart = 0,
        FirstFromEnd,
        NoFilter
    }
    [System.Flags]
    public enum AutoScanMode
    {
        PageRegion = (int)0x1,
        SetSettings = (int)0x2,
        PageLabel = (int)0x4,
        Filename = (int)0x8,
        /// <summary>
        /// Combined value 0x4 | 0x8 = 0xC, so HasFlag(PageLabelOrFilename) is true only when both
        /// bits are set.
        /// </summary>
        PageLabelOrFilename = PageLabel | Filename
    }
}

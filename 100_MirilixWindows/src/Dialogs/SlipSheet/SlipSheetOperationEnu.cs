/*
 * Numbers slip sheet operations explicitly from 0 to 3, so stored values stay fixed.
 */
namespace Mirilix.Windows.Dialogs.SlipSheet
{
    public enum SlipSheetOperationEnu
    {
        Prepend = 0,
        Append = 1,
        Replace = 2,
        SetsCopyStamp = 3
    }
}

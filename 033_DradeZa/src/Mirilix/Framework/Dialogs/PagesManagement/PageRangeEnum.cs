/*
 * Page-range choices as single-bit flags in one byte, so several combine, e.g. 0x1|0x2 = 0x3.
 */
using System;

namespace Mirilix.Framework.Dialogs.PagesManagement
{
    [Flags]
    public enum PageRangeEnum : byte
    {
        AllPages = 0x1,
        CurrentPage = 0x2,
        SelectedPages = 0x4,
        Custom = 0x8,
        CurrentView = 0x10,
        /// <summary>
        /// 0x80 is the top bit a byte holds, so no higher flag fits.
        /// </summary>
        PageRange = 0x80
    }
}

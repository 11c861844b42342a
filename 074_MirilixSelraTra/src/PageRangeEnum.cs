/*
 * Defines page-range choices as byte-sized bit flags, each a distinct power of two, so members
 * combine with bitwise OR.
 */
using Mirilix.SelraTra.Properties;
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace Mirilix.SelraTra
{
    [Flags]
    public enum PageRangeEnum : byte
    {
        AllPages = 1,
        CurrentPage = 2,
        SelectedPages = 4,
        Custom = 8
    }
}

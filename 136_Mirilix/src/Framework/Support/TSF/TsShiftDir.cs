/*
 * Shift directions with implicit values: backward is 0 and forward is 1.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("898E19DF-4FB4-4AF3-8DAF-9B3C1145C79D")]
    public enum TsShiftDir
    {
        TS_SD_BACKWARD,
        TS_SD_FORWARD
    }
}

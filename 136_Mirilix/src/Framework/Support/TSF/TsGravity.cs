/*
 * Two-value enum with implicit values: backward is 0 and forward is 1.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("DAA8601E-7695-426F-9BB7-498A6AA64B68")]
    public enum TsGravity
    {
        TS_GR_BACKWARD,
        TS_GR_FORWARD
    }
}

/*
 * Run types numbered 0, 1 and 2 in declaration order, so reordering changes the marshaled values.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("033B0DF0-F193-4170-B47B-141AFC247878")]
    public enum TsRunType
    {
        TS_RT_PLAIN,
        TS_RT_HIDDEN,
        TS_RT_OPAQUE
    }
}

/*
 * Sequential lattice element with 4-byte packing: three unsigned fields, a signed value and a
 * string, all internal to this assembly.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_LMLATTELEMENT (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("1B646EFE-3CE3-4CE2-B41F-35B93FE5552F")]
    public struct TF_LMLATTELEMENT
    {
        /// <summary/>
        internal uint uType;
        /// <summary/>
        internal uint uAttrIndex;
        /// <summary/>
        internal uint uCount;
        /// <summary/>
        internal int iValue;

        /// <summary>
        /// Marshaled as a BSTR, a length-prefixed COM string.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)]
        internal string bstr;
    }
}

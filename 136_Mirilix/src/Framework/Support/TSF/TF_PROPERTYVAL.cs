/*
 * Pairs a property GUID with a value, using 8-byte packing.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_PROPERTYVAL (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 8), Guid("D678C645-EB6A-45C9-B4EE-0F3E3A991348")]
    public struct TF_PROPERTYVAL
    {
        public Guid guidId;

        /// <summary>
        /// UnmanagedType.Struct marshals this object as a VARIANT.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public object varValue;
    }
}

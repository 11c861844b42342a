/*
 * Sequential layouts with 4-byte packing for a TSF selection: a range interface pointer paired
 * with a style that holds the active end and an interim-character flag.
 */
namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TF_SELECTION (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("75EB22F2-B0BF-46a8-8006-975A3B6EFCF1")]
    public struct TF_SELECTION
    {
        /// <summary>
        /// Marshaled as a COM interface pointer inside the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.Interface)]
        public ITfRange range;

        /// <summary/>
        public TF_SELECTIONSTYLE style;
    }

    /// <remarks>
    /// TF_SELECTIONSTYLE (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("36AE42A4-6989-4bdc-B48A-6137B7BF2E42")]
    public struct TF_SELECTIONSTYLE
    {
        [ComAliasName("TSF.TfActiveSelEnd")]
        public TfActiveSelEnd ase;

        /// <summary>
        /// UnmanagedType.Bool makes this a 4-byte Win32 BOOL, keeping the native field size.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fInterimChar;
    }
}

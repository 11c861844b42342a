namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TS_SELECTIONSTYLE (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("7ECC3FFA-8F73-4D91-98ED-76F8AC5B1600")]
    public struct TS_SELECTIONSTYLE
    {
        /// <summary/>
        [ComAliasName("TSF.TsActiveSelEnd")]
        public TsActiveSelEnd ase;

        /// <summary/>
        [MarshalAs(UnmanagedType.Bool)]
        public bool fInterimChar;
    }

    /// <remarks>
    /// TS_SELECTION_ACP (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("C4B9C33B-8A0D-4426-BEBE-D444A4701FE9")]
    public struct TS_SELECTION_ACP
    {
        /// <summary/>
        public int acpStart;

        /// <summary/>
        public int acpEnd;

        /// <summary/>
        public TS_SELECTIONSTYLE style;
    }

    /// <remarks>
    /// TS_SELECTION_ANCHOR (C)
    /// </remarks>
    [StructLayout(LayoutKind.Sequential, Pack = 4), Guid("B03413D2-0723-4C4E-9E08-2E9C1FF3772B")]
    public struct TS_SELECTION_ANCHOR
    {
        /// <summary/>
        [MarshalAs(UnmanagedType.Interface)]
        public IAnchor paStart;

        /// <summary/>
        [MarshalAs(UnmanagedType.Interface)]
        public IAnchor paEnd;

        /// <summary/>
        public TS_SELECTIONSTYLE style;
    }
}

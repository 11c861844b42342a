namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TfActiveSelEnd (CS)
    /// TfAnchor (CS)
    /// TfCandidateResult (CS)
    /// TfGravity (CS)
    /// TfLayoutCode (CS)
    /// TfSapiObject (CS)
    /// TfShiftDir (CS)
    /// </remarks>
    [Guid("1690BE9B-D3E9-49F6-8D8B-51B905AF4C43")]
    public enum TfActiveSelEnd
    {
        /// <summary/>
        TF_AE_NONE,
        /// <summary/>
        TF_AE_START,
        /// <summary/>
        TF_AE_END
    }

    /// <remarks>
    /// TsActiveSelEnd (CS)
    /// TsGravity (CS)
    /// TsLayoutCode (CS)
    /// TsRunType (CS)
    /// TsShiftDir (CS)
    /// </remarks>
    [Guid("05FCF85B-5E9C-4C3E-AB71-29471D4F38E7")]
    public enum TsActiveSelEnd
    {
        /// <summary/>
        TS_AE_NONE,
        /// <summary/>
        TS_AE_START,
        /// <summary/>
        TS_AE_END
    }

    /// <summary>
    /// Implicit ordinals 0, 1 and 2 are the native values. Reordering or inserting members changes
    /// what is sent to native code.
    /// </summary>
    [Guid("BAA898F2-0207-4643-92CA-F3F7B0CF6F80")]
    public enum TfCandidateResult
    {
        /// <summary/>
        CAND_FINALIZED,
        /// <summary/>
        CAND_SELECTED,
        /// <summary/>
        CAND_CANCELED
    }
}

namespace Mirilix.Framework.Support.TSF
{
    using System;
    using System.Runtime.InteropServices;

    /// <remarks>
    /// TfAnchor (CS)
    /// </remarks>
    [Guid("5A886226-AE9A-489b-B991-2B1E25EE59A9")]
    public enum TfAnchor
    {
        /// <summary/>
        TF_ANCHOR_START,
        /// <summary/>
        TF_ANCHOR_END
    }

    /// <remarks>
    /// TfGravity (CS)
    /// </remarks>
    [Guid("CF610F06-2882-46f6-ABE5-298568B664C4")]
    public enum TfGravity
    {
        /// <summary/>
        TF_GRAVITY_BACKWARD,
        /// <summary/>
        TF_GRAVITY_FORWARD
    }

    /// <remarks>
    /// TfLayoutCode (CS)
    /// </remarks>
    [Guid("603553CF-9EDD-4CC1-9ECC-069E4A427734")]
    public enum TfLayoutCode
    {
        /// <summary/>
        TF_LC_CREATE,
        /// <summary/>
        TF_LC_CHANGE,
        /// <summary/>
        TF_LC_DESTROY
    }

    /// <remarks>
    /// TfSapiObject (CS)
    /// </remarks>
    [Guid("36ADB6D9-DA1F-45D8-A499-86167E0F936B")]
    public enum TfSapiObject
    {
        /// <summary/>
        GETIF_RESMGR,
        /// <summary/>
        GETIF_RECOCONTEXT,
        /// <summary/>
        GETIF_RECOGNIZER,
        /// <summary/>
        GETIF_VOICE,
        /// <summary/>
        GETIF_DICTGRAM,
        /// <summary/>
        GETIF_RECOGNIZERNOINIT
    }

    /// <remarks>
    /// TfShiftDir (CS)
    /// </remarks>
    [Guid("1E512533-BBDC-4530-9A8E-A1DC0AF67468")]
    public enum TfShiftDir
    {
        /// <summary/>
        TF_SD_BACKWARD,
        /// <summary/>
        TF_SD_FORWARD
    }
}

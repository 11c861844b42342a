namespace Mirilix.Framework.Support.TSF
{
    using Microsoft.Ink;
    using System.Security;
    using System.Windows.Forms;

    /// <summary>
    /// Members are HRESULTs. Values with the high bit set need unchecked to fit an int, so raw int
    /// results can be compared directly. TS_S_ASYNC has the high bit clear, so it is a
    /// success-class code.
    /// </summary>
    public enum TextStoreReturnValues
    {
        /// <summary/>
        TS_E_FORMAT = unchecked((int)0x8004020A),

        /// <summary>The requested position is invalid.</summary>
        TS_E_INVALIDPOINT = unchecked((int)0x80040207),

        /// <summary>The position is invalid.</summary>
        TS_E_INVALIDPOS = unchecked((int)0x80040200),

        /// <summary>The requested interface is not available.</summary>
        TS_E_NOINTERFACE = unchecked((int)0x80040204),

        /// <summary/>
        TS_E_NOLAYOUT = unchecked((int)0x80040206),

        /// <summary>No lock.</summary>
        TS_E_NOLOCK = unchecked((int)0x80040201),

        /// <summary>The object is required, but not provided.</summary>
        TS_E_NOOBJECT = unchecked((int)0x80040202),

        /// <summary>The text store has no selection.</summary>
        TS_E_NOSELECTION = unchecked((int)0x80040205),

        /// <summary>The specified service is not in the text store.</summary>
        TS_E_NOSERVICE = unchecked((int)0x80040203),

        /// <summary>Text store is read only.</summary>
        TS_E_READONLY = unchecked((int)0x80040209),

        /// <summary>Can not call the requested item synchronously right now. Try calling it asynchronously.</summary>
        TS_E_SYNCHRONOUS = unchecked((int)0x80040208),

        /// <summary>Lock was granted. Operation will occur asynchronously.</summary>
        TS_S_ASYNC = 0x00040300,
    }

    /// <summary>
    /// Return values from various COM calls
    /// </summary>
    public enum Win32Error
    {
        /// <summary>Success.</summary>
        S_OK = 0,

        /// <summary/>
        S_FALSE = 0x01,

        /// <summary/>
        E_FAIL = unchecked((int)0x80004005),

        /// <summary/>
        E_INVALIDARG = unchecked((int)0x80070057), /* Invalid parameter */

        /// <summary/>
        E_NOTIMPL = unchecked((int)0x80004001), /* Not implemented */

        /// <summary/>
        E_PENDING = unchecked((int)0x8000000A),

        /// <summary/>
        STG_E_MEDIUMFULL = unchecked((int)0x80030070),

        /// <summary/>
        STG_E_REVERTED = unchecked((int)0x80030102), /* indicates an operation was prevented by an outstanding Revert. */

        /// <summary/>
        CONNECT_E_ADVISELIMIT = unchecked((int)0x80040201), /* It was not possible to establish any more connections. The maximum number of connections has been reached. */
    }
}

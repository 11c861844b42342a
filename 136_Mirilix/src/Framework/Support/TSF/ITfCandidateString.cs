namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives
    using System.Runtime.InteropServices;
    #endregion
    /// <summary>
    /// Encapsulates a string stored in a candidate list. This interface is exposed objects created by TF_CreateCandidateChain. 
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("581F317E-FD9D-443F-B972-ED00467C5D40")]

    public interface ITfCandidateString
    {
        /// <summary>Gets a candidate string stored in the ITfCandidateString interface.  </summary>
        /// <param name="pbstr">The candidate string at the current index.  </param>
        void GetString([MarshalAs(UnmanagedType.BStr)] out string pbstr);

        /// <summary>Gets the index of the candidate string in ITfCandidateString. </summary>
        /// <param name="pnIndex">The index of the candidate string.  </param>
        void GetIndex(out uint pnIndex);
    }
}

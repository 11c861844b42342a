namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives

    using System.Runtime.InteropServices;

    #endregion

    /// <summary>
    /// Represents a list of candidate strings provided by an input method editor (IME) in input processors. This 
    /// interface can be obtained by successfully calling the ITfCandidateListUIElementBehavior::GetCandidateList method. 
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("A3AD50FB-9BDB-49E3-A843-6C76520FBF5D")]

    public interface ITfCandidateList
    {
        /// <summary>Gets an enumerator for the list of the candidates.  </summary>
        /// <param name="ppEnum">
        /// The enumerator for the list of the candidates. The application can use this enumerator to obtain the 
        /// candidate strings in the candidate list. 
        /// </param>
        void EnumCandidates([MarshalAs(UnmanagedType.Interface)] out IEnumTfCandidates ppEnum);

        /// <summary>Gets the string value for the candidate associated with the specified index.  </summary>
        /// <param name="nIndex">The index of the string for which to retrieve.  </param>
        /// <param name="ppCand">
        /// A pointer to an ITfCandidateString interface. The ITfCandidateString specifies the candidate string 
        /// obtained by successfully calling the ITfCandidateList::GetCandidate method. 
        /// </param>
        void GetCandidate([In] uint nIndex, [MarshalAs(UnmanagedType.Interface)] out ITfCandidateString ppCand);

        /// <summary>Gets the number of candidates in the candidate list.  </summary>
        /// <param name="pnCnt">
        /// The number of candidates that exist in the list. The candidates are in strings obtained by 
        /// successfully calling the ITfCandidateList::GetCandidate method. 
        /// </param>
        void GetCandidateNum(out uint pnCnt);

        /// <summary>
        /// Called by an application to notify the input processor of the result of how the application processed the candidate list.  
        /// </summary>
        /// <param name="nIndex">The index into the candidate list of the selected candidate. </param>
        /// <param name="imcr">The result of candidate processing as defined in TfCandidateResult Enumaration. </param>
        void SetResult([In] uint nIndex, [In, ComAliasName("TSF.TfCandidateResult")] TfCandidateResult imcr);
    }
}

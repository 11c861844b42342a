namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>This interface is used to expand the design of ITfCandidateListUIElement. </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

    [Guid("85FAD185-58CE-497A-9460-355366B64B9A")]
    public interface ITfCandidateListUIElementBehavior : ITfCandidateListUIElement
    {
        #region Public Members

        /// <summary>Gets the description of this candidate list UI element.  </summary>
        /// <param name="pbstrDescription">The description of this candidate list UI element.  </param>
        new void GetDescription([MarshalAs(UnmanagedType.BStr)] out string pbstrDescription);

        /// <summary>Gets the GUID of this candidate list UI element.  </summary>
        /// <param name="pguid">The GUID of this candidate list UI element.  </param>
        new void GetGUID(out System.Guid pguid);
        
        /// <summary>Shows or hides the UI element.  </summary>
        /// <param name="bShow">A Boolean value that takes either TRUE or FALSE. If TRUE, the element is shown. If FALSE the element is hidden. </param>
        new void Show([In] int bShow);

        /// <summary>
        /// Used by a candidate window client to check whether the UI element is visible.  
        /// </summary>
        /// <param name="pbShow">If the element is visible, returns TRUE, otherwise returns FALSE. </param>
        new void IsShown([MarshalAs(UnmanagedType.Bool)] out bool pbShow);

        /// <summary>Gets the flags indicating what this UI element chooses to update.  </summary>
        /// <param name="pdwFlags">A pointer to flags that may be set if the client is to update.  </param>
        new void GetUpdatedFlags(out TF_CLUIE pdwFlags);

        /// <summary>Gets the document manager object that owns the context containing this candidate list object.  </summary>
        /// <param name="ppdim">A pointer to a ITfDocumentMgr interface object.  </param>
        new void GetDocumentMgr([MarshalAs(UnmanagedType.Interface)] out ITfDocumentMgr ppdim);

        /// <summary>Retrieves the number of candidates in the candidate list.  </summary>
        /// <param name="puCount">The number of candidates in the candidate list.  </param>
        new void GetCount(out uint puCount);

        /// <summary>Retrieves the index of the current selection in the candidate list.  </summary>
        /// <param name="puIndex">The index of the current selection.  </param>
        new void GetSelection(out uint puIndex);

        /// <summary>Retrieves the candidate string at the specified position in the candidate list.  </summary>
        /// <param name="uIndex">The index of the candidate in the candidate list.  </param>
        /// <param name="pstr">The string value of the candidate.  </param>
        new void GetString([In] uint uIndex, [MarshalAs(UnmanagedType.BStr)] out string pstr);

        /// <summary>
        /// Gets the page indices for the current candidate list content. The 
        /// candidate list is divided into pages; each page is comprised of a group of 
        /// candidates. The number of candidates per page is based on the vertical 
        /// dimension of the display.  
        /// </summary>
        /// <param name="pIndex">
        /// An array of integer indices. The array size must equal the number of 
        /// elements returned by the uPageCnt parameter value.  
        /// </param>
        /// <param name="uSize">The size of pIndex.  </param>
        /// <param name="puPageCnt">The number of result pages returned.  </param>
        new void GetPageIndex([Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] uint[] pIndex, [In] uint uSize, out uint puPageCnt);

        /// <summary>
        /// Sets the page indices to use in the current candidate list. If the UI 
        /// element is changing the number of pages rather than adjust the page 
        /// indices, the ITfUIElementMgr::OnUpdate TF_CLUIE_PAGEINDEX mask will be 
        /// returned.  
        /// </summary>
        /// <param name="pIndex">The array of page indices.  </param>
        /// <param name="uPageCnt">
        /// The number of page indices in the array, which must be equal 
        /// to the number of returned by the GetPageIndex method.  
        /// </param>
        new void SetPageIndex([In] ref uint pIndex, [In] uint uPageCnt);

        /// <summary>
        /// Gets the index of the page that contains the currently selected candidate 
        /// string.  
        /// </summary>
        /// <param name="puPage">
        /// The index of the page containing the current selection. A value of -1 is 
        /// returned for an empty list.  
        /// </param>
        new void GetCurrentPage(out uint puPage);
        #endregion
        /// <summary>
        /// Used to override the highlight given to a candidate in the list when the 
        /// list is finished being built  
        /// </summary>
        /// <param name="nIndex">
        /// The item to select. If negative, no item will be selected. This does not 
        /// clear the current selection; it must be called as if GetSelection returned -1. 
        /// </param>
        void SetSelection([In] uint nIndex);


        /// <summary>The list of candidates is finished being built.  </summary>
        void Finalize();

        /// <summary>Inform the candidate list user interface (UI) element to abort list preparation.  </summary>
        void Abort();
    }
}

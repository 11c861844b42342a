namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>This interface provides anchor-based text content access and modification for the text services framework. </summary>
    [ComImport]
    [ComConversionLoss]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("9B2077B0-5F18-4DEC-BEE9-3CC722F5DFE0")]

    public interface ITextStoreAnchor
    {
        /// <summary>
        /// Registers an advisory sink with the text store. The sink is used to send events such as TS_AS_TEXT_CHANGE, TS_AS_SELECTION_CHANGE, 
        /// TS_AS_DISCONNECT, etc.  
        /// </summary>
        /// <param name="riid">The IID of the sink being advised. It is passed in riid. Upon returning from this method, an advise of the 
        /// text store is established. </param>
        ///<param name="punk">The advisory sink requesting notification. </param>
        void AdviseSink([In] ref System.Guid riid, [In, MarshalAs(UnmanagedType.IUnknown)] object punk, [In] TS_AS dwMask);

        /// <summary>
        /// Removes the previously installed advisory sink. Once the text services client shuts down, it should call the 
        /// ITextStoreAnchor::UnadviseSink to remove the installed sink from the ITextStore object.  
        /// </summary>
        /// <param name="punk">Points to the IUnknown implementation of the sink being unadvised.  </param>
        void UnadviseSink([In, MarshalAs(UnmanagedType.IUnknown)] object punk);

        /// <summary>
        /// Requests a lock on the document. It is only possible to change the locks within a ITextStoreACPSink::OnLockGranted call. 
        /// Only one lock can be granted to a text services client at a time.  
        /// </summary>
        /// <param name="dwLockFlags">
        /// Specifies the type of lock being requested. One of the TS_LF_READ, 
        /// TS_LF_READWRITE, and TS_LF_SYNC values should be used. 
        /// </param>
        /// <param name="phrSession">Returns the resulting HRESULT from the ITextStoreACPSink::OnLockGranted method call. </param>
        void RequestLock([In] TS_LF dwLockFlags, [Out, MarshalAs(UnmanagedType.Error)] out TextStoreReturnValues phrSession);

        /// <summary>Gets the document status flags. </summary>
        /// <param name="pdcs">
        /// Receives a TS_STATUS structure that contains the dynamic flags of this ITextStore object. This can include TS_SD_READONLY. 
        /// </param>
        void GetStatus(out TS_STATUS pdcs);

        /// <summary>Determines if a text insertion is valid at the specified range. </summary>
        /// <param name="paTestStart">Points to the anchor where insertion is to be tested.  </param>
        /// <param name="paTestEnd">An anchor where the text will be inserted (no additional characters inserted). </param>
        /// <param name="cch">
        /// The number of characters to be inserted at the proposed position specified by paTestStart.  
        /// </param>
        /// <param name="ppaResultStart">The resulting start position reference value if the proposed insertion was malleable.  </param>
        /// <param name="ppaResultEnd">The resulting end position reference value if the proposed insertion was malleable.  </param>
        void QueryInsert(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paTestStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paTestEnd, 
            [In] uint cch, 
            [MarshalAs(UnmanagedType.Interface)] out IAnchor ppaResultStart, 
            [MarshalAs(UnmanagedType.Interface)] out IAnchor ppaResultEnd);

        /// <summary>Returns the current selection(s). </summary>
        /// <param name="ulIndex">
        /// The index of the first selection that the calling text services client wants to  retrieve. If the value in pulCount is bigger
        /// than the number of selections, the last index can be used to determine the maximum number of selections. 
        /// </param>
        /// <param name="ulCount">
        /// The maximum number of selections in pSelection. Set this value to 
        /// TF_DEFAULT_SELECTION to retrieve the default selection. 
        /// </param>
        /// <param name="pSelection">A pointer to a TS_SELECTION structure that includes the anchor objects of the selected range. </param>
        /// <param name="pcFetched">
        /// The resulting number of selections. This parameter cannot be NULL, and 
        /// the value of *pulCount must be at least 1. 
        /// </param>
        void GetSelection([In] uint ulIndex, [In] uint ulCount, out TS_SELECTION_ANCHOR pSelection, out uint pcFetched);

        /// <summary>Sets the document selection. </summary>
        /// <param name="ulCount">
        /// The value from TS_SELECTION_ANCHOR ulCount indicating the number of members of the array 
        /// pointed to by the pSelection parameter. The maximum number of selections allowed by the text 
        /// service is defined by the TF_MAX_SELECTIONANCHOR value. 
        /// </param>
        /// <param name="pSelection">A pointer to a TS_SELECTION_ANCHOR structure that includes the anchor objects of the selected range.  
        /// </param>
        void SetSelection([In] uint ulCount, [In] ref TS_SELECTION_ANCHOR pSelection);

        /// <summary>Retrieves text contents, start and end anchors, and attributes from the store. </summary>
        /// <param name="dwFlags">
        /// Can be 0 or TS_GT_HIDDENTEXT. TS_GT_HIDDENTEXT specifies that the start and end anchors can be moved over hidden text. If this
        /// flag is not set, the start must be a non-hidden character position. The start anchor is always set to be at a non-hidden 
        /// character after hidden text. 
        /// </param>
        /// <param name="paStart">
        /// Points to an anchor at the start of the text range.  This value must not be NULL. The method returns TS_E_INVALIDPOS if NULL.  
        /// </param>
        /// <param name="paEnd">
        /// Points to an anchor at the end of the text range.  This value cannot be NULL. The method returns TS_E_INVALIDPOS if NULL.  
        /// </param>
        /// <param name="pchText">
        /// A pointer to a WCHAR array that contains all Unicode-encoded text between the paStart and paEnd 
        /// values. 
        /// </param>
        /// <param name="cchReq">
        /// The maximum wide characters that can be retrieved. The pchText array must have the same 
        /// number of wide characters. 
        /// </param>
        /// <param name="pcch">Points to a count of wide characters that have been written to pchText.  </param>
        /// <param name="fUpdateAnchor">
        /// Indicates whether the start anchor is to be moved past the retrieved text. 
        /// </param>
        void GetText(
            [In] uint dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, 
            out ushort pchText, 
            [In] uint cchReq, 
            out uint pcch, 
            [In] int fUpdateAnchor);

        /// <summary>Sets text contents into the range between the two anchors. </summary>
        /// <param name="dwFlags">
        /// Can be 0 or TS_ST_CORRECTION. TS_ST_CORRECTION indicates that the text range being 
        /// changed (paStart - paEnd) contains incorrect text that the user has corrected. It allows an ambiguity 
        /// engine to understand when text is being corrected. 
        /// </param>
        /// <param name="paStart">This value is set to the anchor at the start of the new range containing the text. </param>
        /// <param name="paEnd">This value is set to the anchor at the end of the new range containing the text. </param>
        /// <param name="pchText">Points to an array of Unicode characters to be stored in the range.  </param>
        /// <param name="cch">The number of wide characters in pchText to write to the text store.  </param>
        void SetText(
            [In] TS_ST dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, 
            [In] ref ushort pchText, 
            [In] uint cch);

        /// <summary>
        /// Copies a range of text, including metadata, such as attribute values anchors, and embedded object, as an 
        /// ITextStoreAnchor object.  
        /// </summary>
        /// <param name="paStart">This value is set to the anchor at the start of the range being retrieved.  </param>
        /// <param name="paEnd">This value is set to the anchor at the end of the range being retrieved.  </param>
        /// <param name="ppDataObject">
        /// Receives a pointer to the requested data range as a data object with the interface 
        /// IOleCache. 
        /// </param>
        void GetFormattedText(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, 
            [MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IDataObject ppDataObject);

        /// <summary>Retrieves an embedded object at a specified position. </summary>
        /// <param name="dwFlags">
        /// A flag indicating the status of the embedded object. It can be TS_GEA_HIDDEN to specify that the start and end positions can be 
        /// moved over hidden text, or HFNB_DEFAULT to indicate that more information is not taken from 
        /// the client of the embedded object we are retrieving.  
        /// </param>
        /// <param name="paPos">Points to an anchor into the text store identifying the position to be changed.  </param>
        /// <param name="rguidService">
        /// The service GUID that identifies the type of embedded object being 
        /// requested at the specified position. This value cannot be GUID_NULL. 
        /// </param>
        /// <param name="riid">The IID of the requested object. </param>
        /// <param name="ppunk">Receives a pointer to the requested object. </param>
        void GetEmbedded(
            [In] uint dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paPos, 
            [In] ref System.Guid rguidService, 
            [In] ref System.Guid riid, 
            [Out, MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

        /// <summary>Inserts an embedded object into the text store starting at the position specified by the paStart and paEnd anchors. </summary>
        /// <param name="dwFlags">
        /// Can be TS_IE_CORRECTION; indicates that the text range being changed contains incorrect text 
        /// that the user has corrected. This flag allows an ambiguity engine to understand when an embedded 
        /// object is being corrected. 
        /// </param>
        /// <param name="paStart">
        /// This value is set to the anchor at the start of the new range in which the embedded object resides. 
        /// </param>
        /// <param name="paEnd">This value is unused and must be set to NULL.  </param>
        /// <param name="pDataObject">
        /// Points to the embedded object in the form of a data object with the 
        /// IOleCache interface. 
        /// </param>
        void InsertEmbedded(
            [In] TS_IE dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, 
            [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject);

        /// <summary>Returns a list of attributes that the text store supports. Not all attributes are supported in all stores. For example, 
        /// some applications could require proofing information that is not supported by others. As such, this method indicates which 
        /// attributes are valid for the context of the text store. 
        /// </summary>
        /// <param name="dwFlags">This method is reserved for future use. Set this value to 0. </param>
        /// <param name="cFilterAttrs">The number of attribute values in paFilterAttrs. </param>
        /// <param name="paFilterAttrs">
        /// Specifies a list of requested attributes in this position. Attributes that need 
        /// a value must be registered before. If only attributes with values are of interest, the top-level layer 
        /// must filter the attributes. Use this parameter to indicate whether all supported attributes are 
        /// requested (cFilterAttrs = 0). 
        /// </param>
        void RequestSupportedAttrs([In] uint dwFlags, [In] uint cFilterAttrs, [In, ComAliasName("TSF.TS_ATTRID")] ref System.Guid paFilterAttrs);

        /// <summary>Provides a list of all attributes and their specified values from the text store.  </summary>
        /// <param name="paPos">
        /// Points to an anchor object containing the position in the text store containing the attribute values.  
        /// </param>
        /// <param name="cFilterAttrs">
        /// The number of attribute values in paFilterAttrs , or zero if all supported 
        /// attributes are requested. 
        /// </param>
        /// <param name="paFilterAttrs">
        /// Tags identifying the attribute values, indicating the requested 
        /// attributes in the specified position.  
        /// </param>
        /// <param name="dwFlags">
        /// This method is reserved for future use and must be set to zero. This typically is noted by specifying TF_RAAP_NOFILTER. 
        /// </param>
        void RequestAttrsAtPosition(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paPos, 
            [In] uint cFilterAttrs, 
            [In, ComAliasName("TSF.TS_ATTRID")] ref System.Guid paFilterAttrs, 
            [In] uint dwFlags);

        /// <summary>Retrieves the requested attributes whose values are set either before, inside, or after a content range.  </summary>
        /// <param name="paPos">
        /// Points to an anchor object containing the position in the text store containing the attribute values.  
        /// </param>
        ///<param name="cFilterAttrs">
        /// The number of attribute values in paFilterAttrs , or zero if all supported attributes are 
        /// requested. 
        /// </param>
        ///<param name="paFilterAttrs">
        /// Tags identifying the attribute values, indicating the requested attributes in the specified 
        /// position.  
        /// </param>
        /// <param name="dwFlags">
        /// Indicates whether to look for enter or leave transitions before or after a content position. The text 
        /// store must support both flags. 
        /// </param>
        void RequestAttrsTransitioningAtPosition(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paPos, 
            [In] uint cFilterAttrs, 
            [In, ComAliasName("TSF.TS_ATTRID")] ref System.Guid paFilterAttrs, 
            [In] TS_ATTR_FIND dwFlags);

        /// <summary>
        /// Finds the next position where the value of the requested attributes is either initiating or terminating, starting at paStart up to and 
        /// not including paHalt.  
        /// </summary>
        /// <param name="paStart">Points to the new text position, a total of cFilterAttrs  or greater available attribute are used. </param>
        /// <param name="paHalt">Points to the inclusive last position in the text store to look for attribute value transition points.  </param>
        /// <param name="cFilterAttrs">
        /// The number of attribute values in the paFilterAttrs array, or zero if all supported 
        /// attributes are requested. 
        /// </param>
        /// <param name="paFilterAttrs">
        /// Tags identifying the attribute values, indicating the requested attributes in the 
        /// specified position. 
        /// </param>
        /// <param name="dwFlags">
        /// Indicates whether to look for enter or leave transitions before or after a content position. The text store 
        /// must support both flags. 
        /// </param>
        /// <param name="pfFound">
        /// Returns TRUE if a value for the requested attributes was located before a halt position. The method always returns a position 
        /// from where to start the next search, if any. It always returns FALSE when nothing was found before 
        /// halt position. 
        /// </param>
        /// <param name="plFoundOffset">
        /// Points to the number of text positions advanced following the search. For example, when entering into a range of identical attribute 
        /// value, the value is 1. 
        /// </param>
        void FindNextAttrTransition(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paHalt, 
            [In] uint cFilterAttrs, 
            [In, ComAliasName("TSF.TS_ATTRID")] ref System.Guid paFilterAttrs, 
            [In] uint dwFlags, 
            [MarshalAs(UnmanagedType.Bool)] out bool pfFound, 
            out int plFoundOffset);

        /// <summary>
        /// Retrieves the value of the attributes requested through the 
        /// ITextStoreAnchor::RequestAttrsAtPosition and 
        /// ITextStoreAnchor::RequestAttrsTransitioningAtPosition methods.
        /// </summary>
        /// <param name="ulCount">The number of attribute values in paAttrVals.  </param>
        /// <param name="paAttrVals">
        /// This parameter specifies the retrieved attribute values. The range of each attribute 
        /// that is returned from a text store is independent. It does not always equal the range requested by the 
        /// caller. 
        /// </param>
        /// <param name="pcFetched">This parameter specifies the number of attribute values retrieved. This value must be greater than 0. </param>
        void RetrieveRequestedAttrs([In] uint ulCount, out TS_ATTRVAL paAttrVals, out uint pcFetched);

        /// <summary>Provides an anchor to the start of the text store document.  </summary>
        /// <param name="ppaStart">Receives a reference to the start of the text store.  </param>
        void GetStart([MarshalAs(UnmanagedType.Interface)] out IAnchor ppaStart);

        /// <summary>Provides an anchor to the end of the text store document.  </summary>
        /// <param name="ppaEnd">Receives a reference to the end of the text store.  </param>
        void GetEnd([MarshalAs(UnmanagedType.Interface)] out IAnchor ppaEnd);

        /// <summary>Returns the current default view for the text store object.  </summary>
        /// <param name="pvcView">Receives the default view for the text store. Multi-view text stores are outside the scope of this document. </param>
        void GetActiveView([ComAliasName("TSF.TsViewCookie")] out uint pvcView);

        /// <summary>Returns an anchor object for a screen point within a certain view.  </summary>
        /// <param name="vcView">The view cookie where the search is conducted.  </param>
        /// <param name="ptScreen">The screen point where the search is conducted.  </param>
        /// <param name="dwFlags">
        /// Can be TH_GAFP_UPDATELAYOUT to force any pending layout in a view before performing the requested coordinate resolution. 
        /// If set to 0, layout need not be updated before performing 
        /// the requested operation. 
        /// </param>
        /// <param name="ppaSite">Receives an anchor object for the screen point found within the specified view.  </param>
        void GetAnchorFromPoint([In, ComAliasName("TSF.TsViewCookie")] uint vcView, [In] ref POINT ptScreen, [In] uint dwFlags, [MarshalAs(UnmanagedType.Interface)] out IAnchor ppaSite);

        /// <summary>Returns the screen coordinates of a content range within a certain view.  </summary>
        /// <param name="vcView">Specifies a document view to use for processing.  </param>
        /// <param name="paStart">Points to the start anchor for the range to read.  </param>
        /// <param name="paEnd">Points to the last anchor for the range to read.  </param>
        /// <param name="prc">The top-left point in prc is ignored. The rectangle that is returned is the text.  Includes embedded objects. </param>
        /// <param name="pfClipped">
        /// Whether the rectangular area was clipped to the visible window portion or not. To test whether 
        /// a rectangular area is occluded and non visible, check to see if the output of this parameter is NULL. If 
        /// prcClip becomes an empty rectangle (prcClip == {0, 0, 0, 0}), then the rectangular area is not 
        /// visible at all because it got clipped (occlusion test is performed only for rectangular and Rgn window samples). 
        /// </param>
        void GetTextExt([In, ComAliasName("TSF.TsViewCookie")] uint vcView, [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, out RECT prc, [MarshalAs(UnmanagedType.Bool)] out bool pfClipped);

        /// <summary>
        /// Returns the screen coordinates of the entire visible content area of the specified window.  
        /// </summary>
        /// <param name="vcView">Specifies the document view to process.  </param>
        /// <param name="prc">prc is set to the screen coordinates that contain the content of the window.  </param>
        void GetScreenExt([In, ComAliasName("TSF.TsViewCookie")] uint vcView, out RECT prc);

        /// <summary>Retrieves the window handle of the specified text store window. </summary>
        /// <param name="vcView">Specifies the document window view to process.  </param>
        /// <param name="phwnd">Receives the window handle of vcView.  </param>
        void GetWnd([In, ComAliasName("TSF.TsViewCookie")] uint vcView, [Out, ComAliasName("TSF.wireHWND")] IntPtr phwnd);

        /// <summary>Tests whether an embedded object can be inserted at the current position.  </summary>
        /// <param name="pguidService">The Service ID for which to query the text store for support.  </param>
        /// <param name="pformatetc">The current clipboard format being queried for.  </param>
        /// <param name="pfInsertable">Indicates if the embedded object can be inserted at the current position.  </param>
        void QueryInsertEmbedded(
            [In] ref Guid pguidService, 
            [In] ref System.Runtime.InteropServices.ComTypes.FORMATETC pformatetc, 
            [Out, MarshalAs(UnmanagedType.Bool)] out bool pfInsertable);

        /// <summary>Instructs the TSF enabled edit control to insert text at the selection ranges.  </summary>
        /// <param name="dwFlags">
        /// Indicates whether to use the default insertion styles and whether the insertion 
        /// should be correction. This parameter can be any combination of the TF_IAS_NOQUERY and 
        /// TF_IAS_QUERYONLY flags, and the TF_IAS_CORRECTION value. 
        /// </param>
        /// <param name="pchText">A pointer to an Unicode text to be inserted.  </param>
        /// <param name="cch">The number of wide characters in pchText that hold insertion contents.  </param>
        /// <param name="ppaStart">Points to the start of inserted text.  </param>
        /// <param name="ppaEnd">Points to the end of inserted text.  </param>
        void InsertTextAtSelection([In] TF_IAS dwFlags, [In] ref ushort pchText, [In] uint cch, [Out, MarshalAs(UnmanagedType.Interface)] out IAnchor ppaStart, [Out, MarshalAs(UnmanagedType.Interface)] out IAnchor ppaEnd);

        /// <summary>Inserts an embedded object at the selection. </summary>
        /// <param name="dwFlags">This parameter must be set to 0; the introduction of other flags is expected in later TSF components.  </param>
        /// <param name="pDataObject">Points to an embedded data object to be inserted.  </param>
        /// <param name="ppaStart">Points to the start of the inserted embedded data.  </param>
        /// <param name="ppaEnd">Points to the end of the inserted embedded data.  </param>
        void InsertEmbeddedAtSelection(
            [In] TF_IAS dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, 
            [Out, MarshalAs(UnmanagedType.Interface)] out IAnchor ppaStart, 
            [Out, MarshalAs(UnmanagedType.Interface)] out IAnchor ppaEnd);
    }
}

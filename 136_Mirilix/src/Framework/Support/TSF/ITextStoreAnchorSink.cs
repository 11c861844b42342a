namespace Mirilix.Framework.Support.TSF
{
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;

    #endregion

    /// <summary>Text store anchor events are sent in the context of this object. </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("AA80E905-2021-11D2-93E0-0060B067B86E")]

    public interface ITextStoreAnchorSink
    {
        /// <summary>Called by the text store when the document contents have changed.  </summary>
        /// <param name="dwFlags">
        /// The reason for the change.  
        /// This parameter can be TS_TC_CORRECTION whenever a recognition document detects that the document 
        /// contents to notify are corrected or refined. 
        /// </param>
        /// <param name="paStart">An anchor to the start of the altered range.  </param>
        /// <param name="paEnd">An anchor to the end of the altered range.  </param>
        void OnTextChange(
            [In] TS_TC dwFlags, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd);

        /// <summary>Called by the text store when the user position has changed and the position is locked against the client application.  </summary>
        void OnSelectionChange();

        /// <summary>Called by the text store when the layout for a particular view has changed. </summary>
        /// <param name="lcode">A value that indicates the type of layout change that has occurred.  </param>
        /// <param name="vcView">Specifies the view whose layout was changed.  </param>
        void OnLayoutChange([In, ComAliasName("TSF.TsLayoutCode")] TsLayoutCode lcode, [In, ComAliasName("TSF.TsViewCookie")] uint vcView);

        /// <summary>Called by the text store when the document status has changed. </summary>
        /// <param name="dwFlags">
        /// A flag describing the document status as TS_SD_READONLY or TS_SD_LOADING. 
        /// The TS_SD_LOADING flag is set when a loading process is pending in the text store; 
        /// otherwise, the flag is cleared. The TS_SD_READONLY flag is set when the document 
        /// is read-only; otherwise, the flag is 0.  
        /// </param>
        void OnStatusChange([In] uint dwFlags);

        /// <summary>Called by the text store when one or more attribute values have changed.  </summary>
        /// <param name="paStart">
        /// The beginning of the range containing the attribute that changed, inclusive. 
        /// <note type="note">The acpStart value must be either &quot;document boundary&quot; where offset == 0 or acpStart == acpEnd, or it must be &quot;character boundary&quot; where 0 &lt; offset &lt;= number of characters .  </note>
        /// </param>
        /// <param name="paEnd">The end of the range containing the attribute that has changed, exclusive.  </param>
        /// <param name="cAttrs">The number of ID values in pIDs.  </param>
        /// <param name="paAttrs">Specifies the attribute values that have had their contents changed.  </param>
        void OnAttrsChange(
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paStart, 
            [In, MarshalAs(UnmanagedType.Interface)] IAnchor paEnd, 
            [In] uint cAttrs, 
            [In, ComAliasName("TSF.TS_ATTRID")] ref System.Guid paAttrs);

        /// <summary>Called by the text store when a lock is granted.  </summary>
        /// <param name="dwLockFlags">
        /// A flag that indicates the type of lock required. One of the TS_LF_READ, 
        /// TS_LF_READWRITE, or TS_LF_SYNC flags.  
        /// </param>
        void OnLockGranted([In] uint dwLockFlags);

        /// <summary>Called by the text store when an edit transaction is being started. </summary>
        void OnStartEditTransaction();

        /// <summary>Called by the text store when an edit transaction is about to be completed. </summary>
        void OnEndEditTransaction();
    }
}

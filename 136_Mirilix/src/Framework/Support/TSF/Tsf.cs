/*
 * Declares managed views of Windows Text Services Framework COM interfaces, so the runtime can
 * call through native TSF objects, plus a plain managed ITextEditor contract. The IEnumTf*
 * enumerators each return one item per Next call together with a fetched count. ITextStoreACP and
 * ITextStoreACPServices describe the text-store protocol, in which positions are int character
 * offsets into the document. Every COM declaration uses InterfaceIsIUnknown, so the order of
 * members in each interface fixes its native vtable layout.
 */
using System;
using Mirilix.Core.Utilities;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ComTypes = System.Runtime.InteropServices.ComTypes;
namespace Mirilix.Framework.Support.TSF
{
    /// <summary>
    /// The Guid is the interface ID used by QueryInterface when a native pointer is cast to this
    /// type, so it must equal the native IID. With InterfaceIsIUnknown, the methods below take
    /// vtable slots in declaration order right after the three IUnknown methods, so reordering or
    /// inserting members would call the wrong native function.
    /// </summary>
    [ComImport, Guid("E4B24DB0-0990-11D3-8DF0-00105A2799B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfFunctionProviders
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfFunctionProviders ppEnum);
		/// <summary>
		/// Interface methods without PreserveSig turn a failing HRESULT into an exception, but
		/// S_FALSE is a success code. Reaching the end of the enumeration therefore shows only as
		/// pcFetch being below ulCount, which is 0 when nothing is left. The single out parameter
		/// has room for one provider.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfFunctionProvider ppCmdobj, out uint pcFetch);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In]uint ulCount);
	}
    
	[ComImport, Guid("3D61BF11-AC5F-42C8-A4CB-931BCC28C744"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfLanguageProfiles
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLanguageProfiles ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_LANGUAGEPROFILE pProfile, out uint pcFetch);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In]uint ulCount);
	}
    
	[ComImport, Guid("71C6E74D-0F28-11D8-A82A-00065B84435C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfInputProcessorProfiles
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfInputProcessorProfiles ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In] uint ulCount, out TF_INPUTPROCESSORPROFILE pProfile, out uint pcFetch);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In]uint ulCount);
	}
    
	[ComImport, Guid("56988052-47DA-4A05-911A-E3D941F17145"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfLatticeElements
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLatticeElements ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In]uint ulCount, out TF_LMLATTELEMENT rgsElements, out uint pcFetched);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In]uint ulCount);
	}
    
	[ComImport, Guid("8ED8981B-7C10-4D7D-9FB3-AB72E9C75F72"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IEnumTfPropertyValue
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfPropertyValue ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In]uint ulCount, out TF_PROPERTYVAL rgValues, out uint pcFetched);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In]uint ulCount);
	}
    
    [ComImport, Guid("19188CB0-ACA9-11D2-AFC5-00105A2799B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfProperties
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfProperties ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In]uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfProperty ppProp, out uint pcFetched);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In]uint ulCount);
	}
    
	[ComImport, Guid("F99D3F40-8E32-11D2-BF46-00105A2799B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfRanges
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfRanges ppEnum);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In]uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange, out uint pcFetched);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		/// <summary>
		/// Leaving out [In] here changes nothing, because a by-value uint is only ever marshalled
		/// inward.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip(uint ulCount);
	}
    
    [ComImport, Guid("583F34D0-DE25-11D2-AFDD-00105A2799B5"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfLangBarItems
    {
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfLangBarItems ppEnum);
		/// <summary>
		/// Unlike the other enumerators, pcFetched is ref, so C# requires the caller to initialise
		/// it before the call. The value the native side writes back replaces it.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Next([In]uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfLangBarItem ppItem, [In, Out]ref uint pcFetched);
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Reset();
		[MethodImpl(MethodImplOptions.InternalCall)]
        void Skip([In]uint ulCount);
    }
    
    [Guid("AA80E808-2021-11D2-93E0-0060B067B86E"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComImport]
    public interface IEnumTfDocumentMgrs
    {
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfDocumentMgrs ppEnum);
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Next([In]uint ulCount, [MarshalAs(UnmanagedType.Interface)]out ITfDocumentMgr rgDocumentMgr, out uint pcFetched);
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Reset();
    	[MethodImpl(MethodImplOptions.InternalCall)]
		void Skip([In] uint ulCount);
    }

    [ComImport, Guid("887AA91E-ACBA-4931-84DA-3C5208CF543F"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IEnumTfUIElements
    {
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Clone([MarshalAs(UnmanagedType.Interface)] out IEnumTfUIElements ppEnum);
    	/// <summary>
    	/// Yields one UI element wrapper per call and uses the same fetched-count convention.
    	/// </summary>
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Next([In] uint ulCount, [MarshalAs(UnmanagedType.Interface)] out ITfUIElement ppElement, out uint pcFetched);
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Reset();
    	[MethodImpl(MethodImplOptions.InternalCall)]
    	void Skip([In] uint ulCount);
    }

    /// <summary>
    /// Plain managed interface with no COM attributes, so its member order carries no layout
    /// meaning. It gathers identity and focus state, character count, cursor and selection
    /// positions, screen geometry, per-character reads, text insertion and trimming, undo and
    /// spelling hooks, and formatting setters.
    /// </summary>
    public interface ITextEditor
    {
    	uint ID { get; }
    	bool IsFocused { get; }
    	int CharacterCount { get; }
    	int SelectionPos { get; }
    	int CursorPos { get; }
    	bool IsInterimSelection { get; }
    	Mirilix.Core.Graphics.BBRectangle ScreenBounds { get; }
    	IntPtr Handle { get; }
    	bool Enabled { get; set; }

    	char GetChar(int pIndex);
    	/// <summary>
    	/// Takes a point in PDF coordinates and returns a screen point, going by the parameter
    	/// name.
    	/// </summary>
    	Mirilix.Core.Graphics.BBPoint GetScreenPoint(Mirilix.Core.Graphics.BBPoint pPDFPoint);
    	DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath GetSelectionPath(int pSelectionStart, int pSelectionEnd, bool pAccountForUnderline);
    	Mirilix.Core.Graphics.BBPointF[] GetCursorPoints(bool pAllowUpdating);
    	void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pDoUpdateSpelling);
    	/// <summary>
    	/// This overload takes three more flags than the one above: pIsCursorOnNextLine, pIsFromTSF
    	/// and pIsInterimChar.
    	/// </summary>
    	void UpdateCursor(int pCursorPos, int pSelectionStartPos, bool pIsCursorOnNextLine, bool pDoUpdateSpelling, bool pIsFromTSF, bool pIsInterimChar);
    	void PostKeyPress(bool pUpdateActiveElements);
    	/// <summary>
    	/// pEnd is passed by ref, so an implementation can hand back a changed end position.
    	/// pOldEnd carries the prior end, and the bool result reports whether the insert happened.
    	/// </summary>
    	bool InsertText(string pText, uint pTextLength, int pStart, ref int pEnd, int pOldEnd);
    	bool TransformText(int pStart, int pLength);
    	bool TrimExtraText();
    	void CheckSpelling();
    	void TakeUndoSnapshot();
    	void UpdateLanguage(LanguageID pLanguage);
    	void BeforeAnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation);
    	void AnnotationUpdated(DradeZa.Annotations.Annotation pAnnotation);
    	void ForceUnregister();
    	/// <summary>
    	/// RefreshRequested is an Action with no arguments, so subscribers learn only that a
    	/// refresh is wanted, not what area is affected.
    	/// </summary>
    	event Action RefreshRequested;
    	void SetTextColor(Mirilix.Core.Graphics.BBColor pColor);
    	void SetFont(DradeZa.Fonts.Cache.FontItem.AFontItem pFontItem);
    	void SetFontStyle(DradeZa.Fonts.Type1.Standard14.Standard14.FontStyleEnu pFontStyle);
    	void SetFontSize(float pFontSize);
    	void SetFontUnderline(bool pUnderline);
    	void SetFontStrikeThrough(bool pStrikeThrough);
    	void SetSubscript(bool pSubscript);
    	void SetSuperscript(bool pSuperscript);
    	void SetJustification(Mirilix.Types.Core.Enums.HorizontalAlignmentEnum pJustification);
    	void SetLineHeight(float pLineHeight);
    	void FocusJump();
    }

    #region Raw interfaces
    #region Raw TSF Interfaces

		#region ITextStoreACP
		[Guid("AA80E901-2021-11D2-93E0-0060B067B86E"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		public interface ITextStoreACPServices
		{
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Serialize([MarshalAs(UnmanagedType.Interface), In]ITfProperty pProp, [MarshalAs(UnmanagedType.Interface), In] ITfRange pRange, out TF_PERSISTENT_PROPERTY_HEADER_ACP pHdr, [MarshalAs(UnmanagedType.Interface), In] ComTypes.IStream pStream);

			/// <summary>
			/// pHdr is passed in by reference here, while Serialize fills the same header type as
			/// an out value. The stream and the loader are handed through as interface pointers.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void Unserialize([MarshalAs(UnmanagedType.Interface), In] ITfProperty pProp, [In] ref TF_PERSISTENT_PROPERTY_HEADER_ACP pHdr, [MarshalAs(UnmanagedType.Interface), In] ComTypes.IStream pStream, [MarshalAs(UnmanagedType.Interface), In] ITfPersistentPropertyLoaderACP pLoader);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void ForceLoadProperty([MarshalAs(UnmanagedType.Interface), In] ITfProperty pProp);

			/// <summary>
			/// Builds a range object spanning acpStart to acpEnd and returns it as ITfRangeACP.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void CreateRange([In] int acpStart, [In] int acpEnd, [MarshalAs(UnmanagedType.Interface)] out ITfRangeACP ppRange);
		}
        
        /// <summary>
        /// Besides text reads and writes, this interface covers sink registration, locking,
        /// selection, embedded objects, attribute queries and view geometry keyed by a view cookie.
        /// </summary>
        [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), ComConversionLoss, Guid("28888FE3-C2A0-483A-A3EA-8CB1CE51FF3D")]
		public interface ITextStoreACP
		{
			/// <summary>
			/// riid names the sink interface that punk implements, and dwMask selects which
			/// notifications the sink receives.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void AdviseSink([In] ref Guid riid, [In, MarshalAs(UnmanagedType.IUnknown)] object punk, [In] TS_AS dwMask);

            [MethodImpl(MethodImplOptions.InternalCall)]
			void UnadviseSink([In, MarshalAs(UnmanagedType.IUnknown)] object punk);

            /// <summary>
            /// The call's own HRESULT becomes an exception on failure. phrSession is marshalled as
            /// an HRESULT (UnmanagedType.Error) and carries the session result as a
            /// TextStoreReturnValues value, so callers must check both.
            /// </summary>
            [MethodImpl(MethodImplOptions.InternalCall)]
            void RequestLock(
				[In] TS_LF dwLockFlags,
				[Out, MarshalAs(UnmanagedType.Error)] out TextStoreReturnValues phrSession);

			/// <summary>
			/// pdcs is ref, so the status struct is passed in and filled on return.
			/// </summary>
			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetStatus(ref TS_STATUS pdcs);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void QueryInsert(
                [In] int acpTestStart,
				[In] int acpTestEnd,
				[In] uint cch, //ULONG
				out int pacpResultStart,
				out int pacpResultEnd);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetSelection(
				[In] uint ulIndex,
				[In] uint ulCount,
				[Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] TS_SELECTION_ACP[] pSelection,
				out uint pcFetched); //ULONG

			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetSelection(
				[In] uint ulCount,
				[In] ref TS_SELECTION_ACP pSelection);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetText(
				[In]  int acpStart,
				[In]  int acpEnd,
				IntPtr pchPlain, //char* out
				[In]  uint cchPlainReq, //ULONG
				out uint pcchPlainRet, //ULONG
				ref TS_RUNINFO prgRunInfo,
				[In]  uint cRunInfoReq, //ULONG
				out uint pcRunInfoRet, //ULONG
				out int pacpNext);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void SetText(
				TS_ST flags,
				int start,
				int end,
				[In] IntPtr text, //const WCHAR*
				int cch, //ULONG
				ref TS_TEXTCHANGE change);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetFormattedText(
				[In] int acpStart,
				[In] int acpEnd,
				[MarshalAs(UnmanagedType.Interface)] out ComTypes.IDataObject ppDataObject);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetEmbedded(
				[In] int acpPos,
				[In] ref Guid rguidService,
				[In] ref Guid riid,
				[MarshalAs(UnmanagedType.IUnknown)] out object ppunk);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void QueryInsertEmbedded(
                [In] ref Guid pguidService,
                [In] ref System.Runtime.InteropServices.ComTypes.FORMATETC pformatetc,
				[MarshalAs(UnmanagedType.Bool)] out bool pfInsertable);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void InsertEmbedded(
				[In] TS_IE dwFlags,
				[In] int acpStart,
				[In] int acpEnd,
				[MarshalAs(UnmanagedType.Interface), In] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject,
				out TS_TEXTCHANGE pChange) ;

			[MethodImpl(MethodImplOptions.InternalCall)]
			void InsertTextAtSelection(
                [In]  TF_IAS dwFlags,
				[In]  IntPtr pchText,
				[In]  uint cch, //ULONG
				out int pacpStart,
				out int pacpEnd,
				ref TS_TEXTCHANGE pChange);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void InsertEmbeddedAtSelection(
				[In] TF_IAS dwFlags,
				[In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject,
				out int pacpStart,
				out int pacpEnd,
				out TS_TEXTCHANGE pChange);
            
            [MethodImpl(MethodImplOptions.InternalCall)]
            void RequestSupportedAttrs(
				[In]  uint dwFlags, //DWORD
				[In]  uint cFilterAttrs, //ULONG
				[In, ComAliasName("TSF.TS_ATTRID")] ref Guid paFilterAttrs);
                
			[MethodImpl(MethodImplOptions.InternalCall)]
			void RequestAttrsAtPosition(
				[In]  int acpPos,
				[In]  uint cFilterAttrs, //ULONG
				[In, ComAliasName("TSF.TS_ATTRID")] ref Guid paFilterAttrs,
				[In]  uint dwFlags); //DWORD
            
			[MethodImpl(MethodImplOptions.InternalCall)]
			void RequestAttrsTransitioningAtPosition(
				[In]  int acpPos,
				[In]  uint cFilterAttrs, //ULONG
				[In,  ComAliasName("TSF.TS_ATTRID")] ref Guid paFilterAttrs,
				[In]  TS_ATTR_FIND dwFlags);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void FindNextAttrTransition(
				[In]  int acpStart,
				[In]  int acpHalt,
				[In]  uint cFilterAttrs, //ULONG
				[In, ComAliasName("TSF.TS_ATTRID")] ref Guid paFilterAttrs,
				[In]  TS_ATTR_FIND dwFlags,
				out int pacpNext,
				out int pfFound,
				out int plFoundOffset);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void RetrieveRequestedAttrs(
				[In]  uint ulCount, //ULONG
				ref TS_ATTRVAL paAttrVals,
				out uint pcFetched); //ULONG

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetEndACP(out int pacp);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetActiveView([ComAliasName("TSF.TsViewCookie")] out uint pvcView);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetACPFromPoint(
				[In, ComAliasName("TSF.TsViewCookie")] uint vcView,
				[In] ref POINT ptScreen,
				[In] uint dwFlags,
				out int pacp);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetTextExt(
                [In, ComAliasName("TSF.TsViewCookie")] uint vcView,
				[In]  int acpStart,
				[In]  int acpEnd,
				out RECT prc,
				[MarshalAs(UnmanagedType.Bool)] out bool pfClipped);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetScreenExt([In, ComAliasName("TSF.TsViewCookie")] uint vcView, out RECT prc);

			[MethodImpl(MethodImplOptions.InternalCall)]
			void GetWnd(
				[In, ComAliasName("TSF.TsViewCookie")] uint vcView,
				[ComAliasName("TSF.wireHWND")] out IntPtr phwnd);
		}
		#endregion
    #endregion

    #endregion
}

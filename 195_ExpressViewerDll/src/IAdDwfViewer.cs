/*
 * Declares the managed view of a dual COM interface so .NET code can drive a native viewer object
 * through a runtime-callable wrapper. No member has a managed body: each call goes through the
 * interop marshaller, which converts strings to BSTRs, object values to VARIANT, IDispatch or
 * IUnknown pointers, and bool to VARIANT_BOOL, then calls the native slot. The interface is
 * obtained by casting a COM object to it, and that cast runs QueryInterface with the GUID below.
 * Member declaration order fixes the vtable layout, and each DispId fixes the late-bound dispatch
 * identifier, so both must match the native type library exactly.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace ExpressViewerDll
{
    /// <summary>
    /// The Guid is the interface IID that a cast to this type sends to QueryInterface; an object
    /// that does not answer to it makes the cast throw InvalidCastException. TypeLibType 4160 is
    /// the sum of the FDual (0x40) and FDispatchable (0x1000) flags. With no InterfaceType
    /// attribute the runtime treats the interface as dual, so calls through it use the vtable:
    /// seven IUnknown and IDispatch slots, then the members here in declaration order. Members of
    /// IAdViewer are not part of this vtable unless they are declared again here.
    /// </summary>
    [ComImport]
    [Guid("8A5E1971-62C6-4EA0-B943-6F2833F7AC2C")]
    [TypeLibType(4160)]
    public interface IAdDwfViewer : IAdViewer
    {
        /// <summary>
        /// Stock back-colour property, since -501 is the standard DISPID_BACKCOLOR. The value is a
        /// raw OLE_COLOR in 0x00BBGGRR order, so pure red RGB(255,0,0) is 0x000000FF and pure blue
        /// is 0x00FF0000. ComAliasName only records the type-library alias and converts nothing, so
        /// a System.Drawing.Color has to be turned into this form first, for example with
        /// ColorTranslator.ToOle and a cast to uint.
        /// </summary>
        [DispId(-501)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint BackColor
        {
            [DispId(-501)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(-501)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// A bool with no MarshalAs in a COM interface crosses as VARIANT_BOOL, so the native side
        /// sees -1 for true and 0 for false, and any nonzero value read back becomes true.
        /// </summary>
        [DispId(3)]
        bool EmbedSourceDocument
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(3)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// The string crosses as a BSTR: a null string is sent as a null BSTR and an empty string
        /// as a zero-length one, which native code may treat differently. On get, the marshaller
        /// copies the returned BSTR into a managed string and frees the native copy.
        /// </summary>
        [DispId(1)]
        string SourcePath
        {
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// Read-only. The returned IDispatch pointer is wrapped in a runtime-callable wrapper typed
        /// only as object, so its members can be reached only through late binding such as dynamic
        /// or InvokeMember, because no interface type is given for it here.
        /// </summary>
        [DispId(2)]
        object Viewer
        {
            [DispId(2)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// No PreserveSig is set, so a failing HRESULT from any method in this interface is thrown
        /// rather than returned, as a mapped exception type or as COMException carrying the
        /// HRESULT. Callers that must keep going after a native failure need a try block around
        /// these calls.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ShowPrintDialog();

        /// <summary>
        /// The URL is marshalled into a BSTR that lives only for the duration of the call, and the
        /// [In] direction means nothing is copied back.
        /// </summary>
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void NavigateToUrl([In][MarshalAs(UnmanagedType.BStr)] string bstrUrl);

        /// <summary>
        /// The command text is passed through unchanged, and this declaration neither checks nor
        /// parses it, so the set of accepted values is whatever the native side handles.
        /// ExecuteCommandEx at DispId 108 takes the same string plus an int.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ExecuteCommand([In][MarshalAs(UnmanagedType.BStr)] string bstrCommand);

        /// <summary>
        /// All five arguments are 32-bit ints passed by value. The four edges go as separate values
        /// in the order left, top, right, bottom, not as a RECT structure.
        /// </summary>
        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void DrawToDC([In] int nDc, [In] int nLeft, [In] int nTop, [In] int nRight, [In] int nBottom);

        /// <summary>
        /// Read-only VARIANT. The marshaller turns it into a boxed managed value by its type tag:
        /// VT_I4 becomes a boxed int, VT_BSTR a string, and VT_EMPTY null. Callers must therefore
        /// test the runtime type before casting. _ClientWindow below follows the same pattern.
        /// </summary>
        [DispId(200)]
        object _ActiveWindow
        {
            [DispId(200)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(202)]
        object _ClientWindow
        {
            [DispId(202)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// _DocumentParams, _HistoryParams and _LocalFilePath are get-only BSTR strings. A null
        /// BSTR coming back from native code reads as null, not as an empty string.
        /// </summary>
        [DispId(203)]
        string _DocumentParams
        {
            [DispId(203)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(204)]
        string _HistoryParams
        {
            [DispId(204)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(205)]
        string _LocalFilePath
        {
            [DispId(205)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Set-only, so the value cannot be read back through this interface. The assigned object
        /// is passed as an IUnknown pointer. A runtime-callable wrapper hands over its underlying
        /// native pointer, while a plain managed object gets a COM-callable wrapper created for it.
        /// </summary>
        [DispId(206)]
        object _SourceStream
        {
            [DispId(206)]
            [param: In]
            [param: MarshalAs(UnmanagedType.IUnknown)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// Declared after DispId 206 even though its id is 201. Vtable slots follow declaration
        /// order, not DispId, so these members must not be re-sorted by id. The same holds for
        /// DocumentHandler and DocumentType further down.
        /// </summary>
        [DispId(201)]
        string _ViewerParams
        {
            [DispId(201)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(201)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// _GoBack, _GoForward and _SaveHistory take no arguments and return nothing. Their only
        /// observable failure is the exception raised from a failing HRESULT.
        /// </summary>
        [DispId(300)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void _GoBack();

        [DispId(301)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void _GoForward();

        [DispId(302)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void _SaveHistory();

        [DispId(303)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void _ShowHelp([In][MarshalAs(UnmanagedType.BStr)] string bstrTopic);

        /// <summary>
        /// Read-only IDispatch like Viewer. It has id 106 but sits after the 300-range members, and
        /// moving it would shift every later vtable slot.
        /// </summary>
        [DispId(106)]
        object DocumentHandler
        {
            [DispId(106)]
            [return: MarshalAs(UnmanagedType.IDispatch)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        [DispId(107)]
        string DocumentType
        {
            [DispId(107)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
        }

        /// <summary>
        /// Adds a second int argument, passed by value, to the ExecuteCommand call shape. The
        /// command string is marshalled the same way.
        /// </summary>
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ExecuteCommandEx([In][MarshalAs(UnmanagedType.BStr)] string bstrCommand, [In] int lVal);

        /// <summary>
        /// Another raw OLE_COLOR, with the same 0x00BBGGRR layout as BackColor. For example, mid
        /// grey RGB(128,128,128) is 0x00808080.
        /// </summary>
        [DispId(401)]
        [ComAliasName("stdole.OLE_COLOR")]
        uint GradientBackgroundColor
        {
            [DispId(401)]
            [return: ComAliasName("stdole.OLE_COLOR")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(401)]
            [param: In]
            [param: ComAliasName("stdole.OLE_COLOR")]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// Crosses as VARIANT_BOOL, like EmbedSourceDocument.
        /// </summary>
        [DispId(402)]
        bool GradientBackgroundEnabled
        {
            [DispId(402)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(402)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// ReservedProperty03 to ReservedProperty20 take consecutive ids 403 through 420, and each
        /// fills a getter slot and a setter slot typed as VARIANT. Keeping all eighteen in place
        /// and in this order keeps SaveAs and _SetDirty at the vtable positions the native
        /// interface expects. Removing or reordering one would send every later call to the wrong
        /// native method.
        /// </summary>
        [DispId(403)]
        object ReservedProperty03
        {
            [DispId(403)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(403)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(404)]
        object ReservedProperty04
        {
            [DispId(404)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(404)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(405)]
        object ReservedProperty05
        {
            [DispId(405)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(405)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(406)]
        object ReservedProperty06
        {
            [DispId(406)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(406)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(407)]
        object ReservedProperty07
        {
            [DispId(407)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(407)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(408)]
        object ReservedProperty08
        {
            [DispId(408)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(408)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(409)]
        object ReservedProperty09
        {
            [DispId(409)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(409)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(410)]
        object ReservedProperty10
        {
            [DispId(410)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(410)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(411)]
        object ReservedProperty11
        {
            [DispId(411)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(411)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(412)]
        object ReservedProperty12
        {
            [DispId(412)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(412)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(413)]
        object ReservedProperty13
        {
            [DispId(413)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(413)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(414)]
        object ReservedProperty14
        {
            [DispId(414)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(414)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(415)]
        object ReservedProperty15
        {
            [DispId(415)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(415)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(416)]
        object ReservedProperty16
        {
            [DispId(416)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(416)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(417)]
        object ReservedProperty17
        {
            [DispId(417)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(417)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(418)]
        object ReservedProperty18
        {
            [DispId(418)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(418)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(419)]
        object ReservedProperty19
        {
            [DispId(419)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(419)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        [DispId(420)]
        object ReservedProperty20
        {
            [DispId(420)]
            [return: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(420)]
            [param: In]
            [param: MarshalAs(UnmanagedType.Struct)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }

        /// <summary>
        /// ReservedMethod01 to ReservedMethod20 use ids 421 through 440, with one argumentless slot
        /// each. Like the reserved properties, they hold the layout for the members declared after
        /// them.
        /// </summary>
        [DispId(421)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod01();

        [DispId(422)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod02();

        [DispId(423)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod03();

        [DispId(424)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod04();

        [DispId(425)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod05();

        [DispId(426)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod06();

        [DispId(427)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod07();

        [DispId(428)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod08();

        [DispId(429)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod09();

        [DispId(430)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod10();

        [DispId(431)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod11();

        [DispId(432)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod12();

        [DispId(433)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod13();

        [DispId(434)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod14();

        [DispId(435)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod15();

        [DispId(436)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod16();

        [DispId(437)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod17();

        [DispId(438)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod18();

        [DispId(439)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod19();

        [DispId(440)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void ReservedMethod20();

        /// <summary>
        /// DispId 1005 breaks from the 400-range numbering, but its vtable slot still comes from
        /// declaration order, directly after ReservedMethod20. The path goes in as a BSTR and
        /// nothing is returned, so a failed save shows up only as an exception.
        /// </summary>
        [DispId(1005)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void SaveAs([In][MarshalAs(UnmanagedType.BStr)] string newPathName);

        /// <summary>
        /// Last declared member, so it holds the final vtable slot. A member inserted anywhere
        /// above it would shift this slot and every slot between the insertion point and here.
        /// </summary>
        [DispId(1006)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void _SetDirty();
    }
}

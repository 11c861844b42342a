/*
 * Forwards each extern member to a COM coclass by DispId and keeps no managed state. AddRevision
 * takes a BSTR and returns an int, and several members take an int RevisionId to delete a revision
 * or read its string, row number and symbols. Custom properties are addressed by column Index or
 * fetched all at once, either as a VARIANT or, in the I-prefixed form, as one BSTR for a Count.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("1A19C5DC-3113-447C-9CAA-2CEE14A1D7BA"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RevisionTableAnnotationClass : IRevisionTableAnnotation, RevisionTableAnnotation
    {
        /// <summary>
        /// Returns a typed Sheet interface pointer, not an IDispatch object.
        /// </summary>
        [DispId(196610), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Sheet GetSheet();
        [DispId(196611), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int AddRevision([In, MarshalAs(UnmanagedType.BStr)] string Revision);
        /// <summary>
        /// Both arguments are plain values, DeleteSymbols is passed through unchanged, and the bool
        /// result comes from the COM member.
        /// </summary>
        [DispId(196612), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool DeleteRevision([In] int RevisionId, [In] bool DeleteSymbols);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(196614), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual string GetRevisionForId([In] int RevisionId);
        [DispId(196615), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetRowNumberForId([In] int RevisionId);
        /// <summary>
        /// The reverse shape of GetRowNumberForId: an int RowIndex goes in and an int comes out.
        /// </summary>
        [DispId(196616), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetIdForRowNumber([In] int RowIndex);
        [DispId(196617), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetRevisionSymbolCount([In] int RevisionId);
        [DispId(196618), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetRevisionSymbols([In] int RevisionId);
        /// <summary>
        /// Takes both a RevisionId and a Count, yet returns a single typed Note pointer rather than
        /// an array.
        /// </summary>
        [return: MarshalAs(UnmanagedType.Interface)]
        [DispId(196619), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual Note IGetRevisionSymbols([In] int RevisionId, [In] int Count);
        [return: MarshalAs(UnmanagedType.BStr)]
        [DispId(196620), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual string GetColumnCustomProperty([In] int Index);
        /// <summary>
        /// CustomProp goes across as a BSTR for the column at Index.
        /// </summary>
        [DispId(196621), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual bool SetColumnCustomProperty([In] int Index, [In, MarshalAs(UnmanagedType.BStr)] string CustomProp);
        [DispId(196622), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetAllCustomPropertiesCount();
        [DispId(196623), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetAllCustomProperties();
        [DispId(196624), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public extern virtual string IGetAllCustomProperties([In] int Count);
    }
}

/*
 * Forwards each extern member to a COM coclass by DispId and keeps no managed state. GetFeature
 * returns a typed Feature pointer. Table annotations can be counted, read as a VARIANT, or read
 * through the I-prefixed form with an int Count.
 */
namespace Mirilix.Interop.sldworks
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.CompilerServices;
    using Mirilix.Interop.sldworks;

    [ComImport, Guid("DA0D8D86-5C82-455F-92DD-223A79C29518"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class RevisionTableFeatureClass : IRevisionTableFeature, RevisionTableFeature
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual Feature GetFeature();
        [DispId(2), MethodImpl(MethodImplOptions.InternalCall)]
        public extern virtual int GetTableAnnotationCount();
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public extern virtual object GetTableAnnotations();
        /// <summary>
        /// Returns one typed RevisionTableAnnotation pointer for the given Count, not a managed
        /// array.
        /// </summary>
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public extern virtual RevisionTableAnnotation IGetTableAnnotations([In] int Count);
    }
}

/*
 * Declares a COM-imported wrapper around the native object created from its Guid. Its extern
 * members return a feature, a count of table annotations, and the annotations either as a VARIANT
 * or through a typed call. The count, VARIANT and typed-interface layout is the same as in
 * TitleBlockClass, with a different element type.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("FC4168D4-9D75-4EAC-ACEC-5BD8BF03FB95")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TitleBlockTableFeatureClass : ITitleBlockTableFeature, TitleBlockTableFeature
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern Feature GetFeature();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        public virtual extern int GetTableAnnotationCount();
        /// <summary>
        /// The annotations arrive wrapped in a VARIANT and come back as a managed object for the
        /// caller to cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Struct)]
        public virtual extern object GetTableAnnotations();
        /// <summary>
        /// Returns one TitleBlockTableAnnotation interface pointer for the int argument, and a null
        /// pointer from the native side arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TitleBlockTableAnnotation IGetTableAnnotations([In()] int Count);
    }
}

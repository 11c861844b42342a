/*
 * Declares a COM-imported wrapper over the native object created under its Guid, with five
 * parameterless extern members that each return another TreeControlItem. Every result has the same
 * interface type as the receiver, so calls can be chained from one item to the next. No position
 * or cursor is kept in managed code.
 */
namespace Mirilix.Interop.sldworks
{
    using ComTypes = System.Runtime.InteropServices.ComTypes;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    [Guid("C87A625C-6DEE-4339-B7E1-0D87D1352018")]
    [ComImport()]
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FCanCreate)]
    public class TreeControlItemClass : ITreeControlItem, TreeControlItem
    {
        /// <summary>
        /// Each result is marshaled as a typed interface pointer and wrapped in a runtime callable
        /// wrapper, and a null pointer comes back as null, so chained calls should check before
        /// continuing.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(1)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeControlItem GetRoot();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(2)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeControlItem GetParent();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(3)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeControlItem GetNext();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(4)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeControlItem GetPrevious();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [DispId(5)]
        [return: MarshalAs(UnmanagedType.Interface)]
        public virtual extern TreeControlItem GetFirstChild();
    }
}

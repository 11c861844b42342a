using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop.Common;

namespace Mirilix.MilaVan.Interfaces25
{
    // Returns if the object is modified
    //
    // Loads object data from a DST file.
    //
    // Stores object data in a DST file.
    //
    // Name of the object
    //
    // Initializes the object with default values
    //
    // Returns the owner
    //
    // Sets the owner
    //
    // Returns the database containing this object reference.
    //
    // Returns an object id  that references this object.
    //
    // Clears all references to AutoCAD objects.
    //
    // Returns the objects owned by this object and all children.
    //
    // Sets the filename to find the object
    //
    // Gets the filename to find the object
    //
    // Returns a resolved filename that can be used to read the object
    //
    // Set the cached Autodesk DWG object handle link
    //
    // Get the cached Autodesk DWG object handle link
    //
    // Get the sheet manager object reference containing this object
    //
    // Sets the AutoCAD object link
    //
    // Search for the Autodesk DWG object Name
    //
    // Set the name of the object
    //
    // Get the name of the object
    //
    // Sets the AutoCAD object handle owner
    //
    // Gets the AutoCAD object handle owner
    //
    [Guid("90D38457-4C19-4E05-A51E-3B8CF4252347")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbBlockRecordReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// On an IUnknown-based interface the runtime calls methods by vtable slot in declaration
        /// order. That is why every inherited member is redeclared with new, in the base
        /// interfaces' order. Moving, adding or dropping a declaration shifts the later slots and
        /// calls the wrong native method. The member list matches IAcSmAcDbLayoutReference slot for
        /// slot; only the IID above tells them apart. Flag 0x0040 hides GetClassID from
        /// type-library browsing, but it keeps its slot.
        /// </summary>
        [TypeLibFunc(0x0040)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        new Guid GetClassID();

        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In()][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In()][MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In()][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In()][MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        /// <summary>
        /// Hands back the owned objects as a SAFEARRAY of IUnknown pointers, surfaced as an Array
        /// of wrappers. The out array is replaced, not filled.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([In()][MarshalAs(UnmanagedType.BStr)] string pValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveFileName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbHandle([In()][MarshalAs(UnmanagedType.BStr)] string handle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetAcDbHandle();
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmAcDbDatabase GetAcSmAcDbDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetAcDbObject([In()][MarshalAs(UnmanagedType.Interface)] AcadObject pAcDbObject);
        /// <summary>
        /// The BSTR result is converted to a .NET string, and a null BSTR arrives as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveAcDbObject([In()][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()][MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwnerAcDbHandle([In()][MarshalAs(UnmanagedType.BStr)] string handle);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string GetOwnerAcDbHandle();
    }
}

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.Interop.Common;

namespace Mirilix.MilaVan.Interfaces25
{
    // Returns if the object is modified;
    //
    // Loads object data from a DST file.;
    //
    // Stores object data in a DST file.;
    //
    // Name of the object;
    //
    // Initializes the object with default values;
    //
    // Returns the owner;
    //
    // Sets the owner;
    //
    // Returns the database containing this object reference.;
    //
    // Returns an object id  that references this object.;
    //
    // Clears all references to AutoCAD objects.;
    //
    // Returns the objects owned by this object and all children.;
    //
    // Sets the filename to find the object;
    //
    // Gets the filename to find the object;
    //
    // Returns a resolved filename that can be used to read the object;
    //
    // Set the cached Autodesk DWG object handle link;
    //
    // Get the cached Autodesk DWG object handle link;
    //
    // Get the sheet manager object reference containing this object;
    //
    // Sets the AutoCAD object link;
    //
    // Search for the Autodesk DWG object Name;
    //
    // Set the name of the object;
    //
    // Get the name of the object;
    //
    // Sets the AutoCAD object handle owner;
    //
    // Gets the AutoCAD object handle owner;
    [Guid("CB75051A-A571-4BE1-B30A-BAFEEE2F825E")]
    [ComImport()]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IAcSmAcDbLayoutReference : IAcSmNamedAcDbObjectReference, IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// Calls go by vtable slot in declaration order, so each inherited member is redeclared
        /// with new in exactly the base interfaces' sequence. Reordering or removing any entry
        /// shifts every later slot and sends calls to the wrong native method. The member list is
        /// identical to IAcSmAcDbBlockRecordReference; the runtime picks this interface only by the
        /// IID above. Flag 0x0040 marks GetClassID hidden in the type library while keeping its
        /// place.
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
        /// Owned objects come back as a SAFEARRAY of IUnknown pointers, exposed as an Array. The
        /// out array is replaced on each call.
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
        new void SetAcDbObject([In()][MarshalAs(UnmanagedType.Interface)]  AcadObject pAcDbObject);
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveAcDbObject([In()][MarshalAs(UnmanagedType.Interface)] AcadDatabase pAcDbDatabase);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetName([In()][MarshalAs(UnmanagedType.BStr)] string name);
        /// <summary>
        /// AcadPlugin25 records the value returned here as an entry's file name, with no layout
        /// name. Strings cross as BSTRs, and a null BSTR arrives as null.
        /// </summary>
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

/*
 * Managed declarations of COM interfaces whose implementations live in native code, so the runtime
 * routes every call through each interface's vtable or IDispatch and none of these types contains
 * logic. IAcSmPersist is the shared contract of stored objects: a class id, dirty flag, owner,
 * database, object id, and Load and Save methods that take a filer. IAcSmFiler is bracketed by
 * Init and Close and moves objects, named properties and raw bytes between objects and a database,
 * tracking a current object through matched push and pop calls. IAcSmObjectId identifies a stored
 * object by handle. The named-reference and publish-options interfaces extend IAcSmPersist with
 * their own getters and setters.
 */
namespace Mirilix.MilaVan.Interfaces20
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComImport with this Guid binds the interface to an existing COM interface by its IID.
    /// InterfaceIsDual exposes it through both the vtable and IDispatch. ComConversionLoss marks
    /// that some native signatures, such as the raw buffer parameters below, could not be fully
    /// expressed in managed types.
    /// </summary>
    [ComConversionLoss, Guid("87DAFEA2-8340-4D71-B02D-A13B6248A326"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComImport]
    public interface IAcSmFiler
    {
        /// <summary>
        /// For ComImport interfaces, declaration order fixes each method's vtable slot, so
        /// reordering, inserting or removing a member calls the wrong native function. pUnk travels
        /// as a bare IUnknown. bForWrite, like the other bool parameters here, is marshaled as a
        /// VARIANT_BOOL by default.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Init([In, MarshalAs(UnmanagedType.IUnknown)] object pUnk, [In, MarshalAs(UnmanagedType.Interface)] AcSmDatabase pDb, [In] bool bForWrite);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Close([In] bool bSuccess);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PushCurrentWriteObject([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);
        /// <summary>
        /// Unlike Close, the success flag here is declared as a 32-bit int rather than bool, so no
        /// boolean conversion takes place and callers pass an integer directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PopCurrentWriteObject([In] int bSuccess);
        /// <summary>
        /// The read pair mirrors the write pair with the same parameter types, each taking the
        /// IAcSmPersist object to push.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PushCurrentReadObject([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PopCurrentReadObject([In] int bSuccess);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetCurrentObject();
        /// <summary>
        /// Both arrays come back as SAFEARRAYs of BSTR surfaced as System.Array, so each element is
        /// a string that the caller reads by index or cast.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurrentObjectHeaderInfo([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out Array names, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_BSTR)] out Array values);
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetRevisionNumber();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist ReadObject();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReadProperty([MarshalAs(UnmanagedType.BStr)] out string ppPropname, [MarshalAs(UnmanagedType.Struct)] out object pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReadRawData([Out] IntPtr p, out int count);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteObject([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pObj);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteProperty([In, MarshalAs(UnmanagedType.BStr)] string pPropname, [In, MarshalAs(UnmanagedType.Struct)] ref object pVal);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void WriteRawData([In] ref byte p, [In] int count);
        /// <summary>
        /// TypeLibFunc(0x41) combines the FRestricted (0x1) and FHidden (0x40) flags, so these
        /// typed read and write helpers are hidden and restricted for type-library consumers. They
        /// remain callable through this vtable declaration.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        Guid ReadGuid();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        int ReadInt();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        double ReadDouble();
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)] [return: MarshalAs(UnmanagedType.BStr)]
        string ReadString();
        /// <summary>
        /// count is [In, Out] by ref: the caller's value is marshaled in and the value set by the
        /// native side is copied back.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void ReadBytes([Out] IntPtr p, [In, Out] ref int count);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void WriteGuid([In] Guid id);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void WriteInt([In] int pInt);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void WriteDouble([In] double pDbl);
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void WriteString([In, MarshalAs(UnmanagedType.BStr)] string s);
        /// <summary>
        /// The same pointer rule as WriteRawData applies: the byte passed by ref must begin a
        /// buffer holding at least count bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x41)]
        void WriteBytes([In] ref byte p, [In] int count);
    }

    /// <summary>
    /// A derived COM interface in .NET does not inherit its bases' vtable slots, so inherited
    /// members are re-declared below with new, in slot order, before this interface's own members.
    /// </summary>
    [Guid("69D5216E-FD74-494F-B539-3FB6166FEE22"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComImport]
    public interface IAcSmNamedAcDbObjectReference : IAcSmAcDbObjectReference, IAcSmFileReference, IAcSmPersist
    {
        /// <summary>
        /// TypeLibFunc(0x40) is FHidden alone, so GetClassID is hidden but not restricted, unlike
        /// the filer's typed helpers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)]
        new Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// These three file-name members are also re-declared with new and continue the inherited
        /// slots after the IAcSmPersist block.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetFileName([In, MarshalAs(UnmanagedType.BStr)] string pValue);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        new string GetFileName();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        new string ResolveFileName();
        /// <summary>
        /// Members from here on carry no new modifier and take the slots after every re-declared
        /// member. Handles travel as BSTR strings, not numbers.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetAcDbHandle();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmAcDbDatabase GetAcSmAcDbDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadObject pAcDbObject);
        /// <summary>
        /// ResolveAcDbObject takes a database interface from the separate interop namespace and
        /// returns its result as a BSTR string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string ResolveAcDbObject([In, MarshalAs(UnmanagedType.Interface)] Mirilix.Interop.acad.AcadDatabase pAcDbDatabase);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetName([In, MarshalAs(UnmanagedType.BStr)] string name);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwnerAcDbHandle([In, MarshalAs(UnmanagedType.BStr)] string handle);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetOwnerAcDbHandle();
    }

    /// <summary>
    /// Equality of ids is a native call through IsEqual; managed == on two IAcSmObjectId references
    /// only compares the wrapper references.
    /// </summary>
    [Guid("17C3304A-FD7F-4244-A609-FF247E38BAF8"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComImport]
    public interface IAcSmObjectId
    {
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetHandle();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetPersistObject();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsEqual([In, MarshalAs(UnmanagedType.Interface)] IAcSmObjectId pId);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsValid();
    }

    /// <summary>
    /// Both derived interfaces in this file repeat all twelve of these members in this exact order,
    /// so any change here must be mirrored in theirs to keep the slots aligned.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("91161A2B-99DA-47C6-88DC-005BC7E41A84")]
    [ComImport]
    public interface IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)]
        Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetIsDirty();
        /// <summary>
        /// Load and Save take an AcSmDSTFiler rather than the IAcSmFiler declared above, so a filer
        /// must be passed as that type.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Clear();
        /// <summary>
        /// objects is a SAFEARRAY of IUnknown surfaced as Array. Casting an element to a wanted
        /// interface performs a QueryInterface and throws InvalidCastException if the object lacks
        /// it.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
    }

    /// <summary>
    /// The twelve IAcSmPersist members are re-declared first, in the base order, before the option
    /// accessors that follow.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual), Guid("3FE03EA2-56C4-4BCA-898B-FD17809E4C64")]
    [ComImport]
    public interface IAcSmPublishOptions : IAcSmPersist
    {
        [MethodImpl(MethodImplOptions.InternalCall), TypeLibFunc(0x40)]
        new Guid GetClassID();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new bool GetIsDirty();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Load([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Save([In, MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.BStr)]
        new string GetTypeName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void InitNew([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmPersist GetOwner();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetOwner([In, MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new AcSmDatabase GetDatabase();
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        new IAcSmObjectId GetObjectId();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Clear();
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType=VarEnum.VT_UNKNOWN)] out Array objects);
        /// <summary>
        /// Each option is read with a Get method and written with a matching Set method. The
        /// boolean options pass as VARIANT_BOOL, and the output directory is an IAcSmFileReference
        /// object rather than a string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        IAcSmFileReference GetDefaultOutputdir();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefaultOutputdir([In, MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pValue);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetDwfType();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDwfType([In] bool value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForName();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForName([In] bool value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetUsePassword();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetUsePassword([In] bool value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetPromptForPassword();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetPromptForPassword([In] bool value);
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetLayerInfo();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLayerInfo([In] bool value);
        /// <summary>
        /// Unrecognized data and unrecognized sections are handled as whole AcSmCustomPropertyBag
        /// objects, not as individual values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetUnrecognizedData();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetUnrecognizedData([In, MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag bag);
        [MethodImpl(MethodImplOptions.InternalCall)] [return: MarshalAs(UnmanagedType.Interface)]
        AcSmCustomPropertyBag GetUnrecognizedSections();
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetUnrecognizedSections([In, MarshalAs(UnmanagedType.Interface)] AcSmCustomPropertyBag sectionArray);
    }
}

/*
 * Declares a COM interface whose vtable order follows the declaration order, reached by casting a
 * COM object wrapper so the runtime queries for the Guid's IID. Beyond the shared component
 * members at the top, it adds property pairs, sheet and subset creation, insertion, removal and
 * notification calls. All arguments cross the boundary as BSTRs, interface pointers, booleans or
 * an enum value. A failing HRESULT from any call surfaces as an exception instead of a return
 * code. Inserting, removing or reordering any member moves every later slot, so calls would reach
 * the wrong native function.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.MilaVan.Interfaces231
{
  /// <summary>
  /// This IID drives QueryInterface when a wrapper is cast to the interface; a mismatch makes the
  /// cast fail with InvalidCastException.
  /// </summary>
  [Guid("0B9E243B-83EA-46C6-AAB0-5F36EB6BB39B"), ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IAcSmSubset : IAcSmComponent, IAcSmPersist
  {
    /// <summary>
    /// Being hidden affects only type-library browsing; the slot still counts in the vtable layout.
    /// </summary>
    [TypeLibFunc(TypeLibFuncFlags.FHidden)]
    [MethodImpl(MethodImplOptions.InternalCall)]
    Guid GetClassID();

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetIsDirty();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Load([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Save([In] [MarshalAs(UnmanagedType.Interface)] AcSmDSTFiler pFiler);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetTypeName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void InitNew([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmPersist GetOwner();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetOwner([In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist pOwner);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmDatabase GetDatabase();

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmObjectId GetObjectId();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void Clear();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void GetDirectlyOwnedObjects([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_UNKNOWN)] out Array objects);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetName();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetName([In] [MarshalAs(UnmanagedType.BStr)] string name);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.BStr)]
    string GetDesc();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDesc([In] [MarshalAs(UnmanagedType.BStr)] string desc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmCustomPropertyBag GetCustomPropertyBag();

    /// <summary>
    /// Get and set here form an adjacent pair, so their order sets two consecutive vtable slots.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmFileReference GetNewSheetLocation();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetNewSheetLocation([In] [MarshalAs(UnmanagedType.Interface)] IAcSmFileReference pFileRef);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmAcDbLayoutReference GetDefDwtLayout();

    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetDefDwtLayout([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

    [MethodImpl(MethodImplOptions.InternalCall)]
    bool GetPromptForDwt();

    /// <summary>
    /// The managed bool is marshaled across as the flag value; the native side receives the value
    /// itself, not a reference to it.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void SetPromptForDwt([In] bool askForDwt);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmEnumComponent GetSheetEnumerator();

    /// <summary>
    /// Both strings are BSTRs passed in declared order, and since both are strings, swapping
    /// parameters would compile and silently exchange name and description.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmSheet AddNewSheet([In] [MarshalAs(UnmanagedType.BStr)] string name, 
      [In] [MarshalAs(UnmanagedType.BStr)] string desc);

    /// <summary>
    /// Both arguments share the same interface type, so only their position tells the native side
    /// which component is the one being placed and which is the reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void InsertComponent([In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, 
      [In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent beforeComp);

    /// <summary>
    /// Same two-argument shape as the previous method, in its own slot right after it, so mixing up
    /// the two calls still compiles.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void InsertComponentAfter([In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent newSheet, 
      [In] [MarshalAs(UnmanagedType.Interface)] IAcSmComponent afterComp);

    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    AcSmSheet ImportSheet([In] [MarshalAs(UnmanagedType.Interface)] AcSmAcDbLayoutReference pLayoutRef);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveSheet([MarshalAs(UnmanagedType.Interface)] AcSmSheet sheet);

    /// <summary>
    /// Returns this same interface type, so a result can be used for further nested calls through
    /// the same vtable.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    [return: MarshalAs(UnmanagedType.Interface)]
    IAcSmSubset CreateSubset([In] [MarshalAs(UnmanagedType.BStr)] string name, 
      [In] [MarshalAs(UnmanagedType.BStr)] string desc);

    [MethodImpl(MethodImplOptions.InternalCall)]
    void RemoveSubset([In] [MarshalAs(UnmanagedType.Interface)] IAcSmSubset subset);

    /// <summary>
    /// ComAliasName only records the type-library name of the enum; the value crosses as its
    /// underlying integer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void NotifyRegisteredEventHandlers([In] [ComAliasName("ACSMCOMPONENTS19Lib.AcSmEvent")] AcSmEvent eventcode, 
      [In] [MarshalAs(UnmanagedType.Interface)] IAcSmPersist comp);

    /// <summary>
    /// Takes no arguments and returns nothing, so only an exception from a failing HRESULT reports
    /// trouble.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall)]
    void UpdateInMemoryDwgHints();
  }
}

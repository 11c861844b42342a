/*
 * Declares managed views of the Windows Sensor API and Portable Devices COM interfaces, plus a
 * public orientation enum. Every method carries PreserveSig, so each returns the native HRESULT as
 * an int instead of throwing; callers must check it, treating negative values as failures, before
 * trusting any out value. Data moves by property key: ISensor.GetProperties takes a key collection
 * and fills an IPortableDeviceValues, whose entries can hold further key, value or variant
 * collections. As with any vtable binding, member order and signatures must match the native
 * layout exactly.
 */
namespace Mirilix.Windows.Utilities.SensorAPI
{
  using System;
  using System.Runtime.InteropServices;
  using System.Security;

  /// <summary>
  /// Members take implicit values 0 to 4, so default(DeviceOrientation) is Orientation_Unknown and
  /// each 90-degree step adds one, for example Orientation_180 is 3.
  /// </summary>
  public enum DeviceOrientation
  {
    Orientation_Unknown,
    Orientation_0,
    Orientation_90,
    Orientation_180,
    Orientation_270,
  }

  /// <summary>
  /// With no access modifier these interfaces are internal to the assembly while the enum is
  /// public; SuppressUnmanagedCodeSecurity on each interface skips the unmanaged-code permission
  /// stack walk per call.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [SuppressUnmanagedCodeSecurity]
  [Guid("5FA08F80-2657-458E-AF75-46F73FA6AC5C")]
  interface ISensor
  {
    [PreserveSig]
    int GetID(out Guid pID);
    [PreserveSig]
    int GetCategory(out Guid pCategory);
    /// <summary>
    /// The out Guid parameter keeps this apart from the parameterless object.GetType during
    /// overload resolution.
    /// </summary>
    [PreserveSig]
    int GetType(out Guid pType);
    [PreserveSig]
    int GetFriendlyName([MarshalAs(UnmanagedType.LPWStr)] out string pFriendlyName);

    [PreserveSig]
    int GetProperty([In] PropertyKey pKey, out object pProperty);
    /// <summary>
    /// Pass the keys to read; on success pProperties holds an IPortableDeviceValues with their
    /// values, read through its GetCount and GetAt.
    /// </summary>
    [PreserveSig]
    int GetProperties(IPortableDeviceKeyCollection pKeys, out IPortableDeviceValues pProperties);
    [PreserveSig]
    int GetSupportedDataFields(out IPortableDeviceKeyCollection pDataFields);
    [PreserveSig]
    int SetProperties(IPortableDeviceValues pProperties, out IPortableDeviceValues pResults);
    [PreserveSig]
    int SupportsDataField(PropertyKey pKey, out bool pIsSupported);

    [PreserveSig]
    int GetState(out SensorState pState);
    [PreserveSig]
    int GetData(out ISensorDataReport pDataReport);
    [PreserveSig]
    int SupportsEvent(Guid pEventGuid, out bool pIsSupported);
    /// <summary>
    /// pValues is a raw pointer, so the caller allocates, fills and frees the memory it addresses,
    /// and pCount gives the number of elements there.
    /// </summary>
    [PreserveSig]
    int GetEventInterest(System.IntPtr pValues, out ulong pCount);
    [PreserveSig]
    int SetEventInterest(System.IntPtr pValues, ulong pCount);
    /// <summary>
    /// A managed object passed here is exposed to the native side as a COM object implementing
    /// ISensorEvents.
    /// </summary>
    [PreserveSig]
    int SetEventSink(ISensorEvents pEvents);
  }

  /// <summary>
  /// Key-to-value store whose typed Set and Get methods come in adjacent pairs; that pairing is
  /// also the vtable order, so adding a member in the middle shifts every later slot.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [SuppressUnmanagedCodeSecurity]
  [Guid("6848f6f2-3155-4f86-b6f5-263eeeab3143")]
  interface IPortableDeviceValues
  {
    /// <summary>
    /// pCelt is declared out, so the count comes back through it.
    /// </summary>
    [PreserveSig]
    int GetCount([Out] out int pCelt);
    /// <summary>
    /// Valid indexes run from 0 to the GetCount result minus one; with a count of 3, indexes 0, 1
    /// and 2.
    /// </summary>
    [PreserveSig]
    int GetAt([In] int pIndex, [Out] out PropertyKey pKey, [Out] out object pValue);
    [PreserveSig]
    int SetValue([In] PropertyKey pKey, [In] object pValue);
    [PreserveSig]
    int GetValue([In] PropertyKey pKey, [Out] out object pValue);
    [PreserveSig]
    int SetStringValue([In] PropertyKey pKey, [In][MarshalAs(UnmanagedType.LPWStr)] string pValue);
    [PreserveSig]
    int GetStringValue([In] PropertyKey pKey, [Out][MarshalAs(UnmanagedType.LPWStr)] out string pValue);
    [PreserveSig]
    int SetUnsignedIntegerValue([In] PropertyKey pKey, [In] System.UInt64 pValue);
    [PreserveSig]
    int GetUnsignedIntegerValue([In] PropertyKey pKey, [Out] out System.UInt64 pValue);
    [PreserveSig]
    int SetSignedIntegerValue([In] PropertyKey pKey, [In] System.Int32 pValue);
    [PreserveSig]
    int GetSignedIntegerValue([In] PropertyKey pKey, [Out] out System.Int32 pValue);
    [PreserveSig]
    int SetUnsignedLargeIntegerValue([In] PropertyKey pKey, [In] System.UInt64 pValue);
    [PreserveSig]
    int GetUnsignedLargeIntegerValue([In] PropertyKey pKey, [Out] out System.UInt64 pValue);
    [PreserveSig]
    int SetSignedLargeIntegerValue([In] PropertyKey pKey, [In] System.Int64 pValue);
    /// <summary>
    /// This parameter has an out modifier, so the value is read back.
    /// </summary>
    [PreserveSig]
    int GetSignedLargeIntegerValue([In] PropertyKey pKey, [Out] out System.Int64 pValue);
    [PreserveSig]
    int SetFloatValue([In] PropertyKey pKey, [In] float pValue);
    [PreserveSig]
    int GetFloatValue([In] PropertyKey pKey, [Out] out float pValue);
    [PreserveSig]
    int SetErrorValue([In] PropertyKey pKey, [In] System.Int32 pValue);
    [PreserveSig]
    int GetErrorValue([In] PropertyKey pKey, [Out] out System.Int32 pValue);
    [PreserveSig]
    int SetKeyValue([In] PropertyKey pKey, [In] PropertyKey pValue);
    [PreserveSig]
    int GetKeyValue([In] PropertyKey pKey, [Out] out PropertyKey pValue);
    [PreserveSig]
    int SetBoolValue([In] PropertyKey pKey, [In] bool pValue);
    [PreserveSig]
    int GetBoolValue([In] PropertyKey pKey, [Out] out bool pValue);
    [PreserveSig]
    int SetIUnknownValue([In] PropertyKey pKey, [In] [MarshalAs(UnmanagedType.IUnknown)] object pValue);
    [PreserveSig]
    int GetIUnknownValue([In] PropertyKey pKey, [Out][MarshalAs(UnmanagedType.IUnknown)] out object pValue);
    [PreserveSig]
    int SetGuidValue([In] PropertyKey pKey, [In] System.Guid pValue);
    [PreserveSig]
    int GetGuidValue([In] PropertyKey pKey, [Out] out System.Guid pValue);
    /// <summary>
    /// pcbValue is the byte count of pValue, so a 16-byte array is passed with 16.
    /// </summary>
    [PreserveSig]
    int SetBufferValue([In] PropertyKey pKey, [In] [MarshalAs(UnmanagedType.LPArray)] byte[] pValue, [In] Int32 pcbValue);
    /// <summary>
    /// The buffer and the size are both returned, so the returned length is visible to the
    /// caller.
    /// </summary>
    [PreserveSig]
    int GetBufferValue([In] PropertyKey pKey, [Out] [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] out byte[] pValue, [Out] out Int32 pcbValue);
    /// <summary>
    /// These setters and getters nest whole collections under one key, letting a value tree hold
    /// further values, variant or key collections.
    /// </summary>
    [PreserveSig]
    int SetIPortableDeviceValuesValue([In] PropertyKey pKey, [In] IPortableDeviceValues pValue);
    [PreserveSig]
    int GetIPortableDeviceValuesValue([In] PropertyKey pKey, [Out] out IPortableDeviceValues pValue);
    [PreserveSig]
    int SetIPortableDevicePropVariantCollectionValue([In] PropertyKey pKey, [In] IPortableDevicePropVariantCollection pValue);
    [PreserveSig]
    int GetIPortableDevicePropVariantCollectionValue([In] PropertyKey pKey, [Out] out IPortableDevicePropVariantCollection pValue);
    [PreserveSig]
    int SetIPortableDeviceKeyCollectionValue([In] PropertyKey pKey, [In] IPortableDeviceKeyCollection pValue);
    [PreserveSig]
    int GetIPortableDeviceKeyCollectionValue([In] PropertyKey pKey, [Out] out IPortableDeviceKeyCollection pValue);
    [PreserveSig]
    int SetIPortableDeviceValuesCollectionValue([In] PropertyKey pKey, [In] IPortableDeviceValuesCollection pValue);
    [PreserveSig]
    int GetIPortableDeviceValuesCollectionValue([In] PropertyKey pKey, [Out] out IPortableDeviceValuesCollection pValue);
    [PreserveSig]
    int RemoveValue([In] PropertyKey pKey);
    [PreserveSig]
    int CopyValuesFromPropertyStore(IPropertyStore pStore);
    [PreserveSig]
    int CopyValuesToPropertyStore(IPropertyStore pStore);
    [PreserveSig]
    int Clear();
  }

  /// <summary>
  /// Indexed store of property keys and values; changes made with SetValue are written out only
  /// when Commit is called.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [Guid("886d8eeb-8cf2-4446-8d02-cdba1dbdcf99")]
  [SuppressUnmanagedCodeSecurity]
  interface IPropertyStore
  {
    [PreserveSig]
    int GetCount([Out] out int pProps);

    [PreserveSig]
    int GetAt([In] int pProp, [Out] out PropertyKey pkey);
    [PreserveSig]
    int GetValue([In] PropertyKey pKey, [Out] out object pValue);
    [PreserveSig]
    int SetValue([In] PropertyKey pKey, [In] object pValue);
    [PreserveSig]
    int Commit();
  }

  /// <summary>
  /// Ordered list of property keys, the form GetProperties and GetSupportedDataFields use; RemoveAt
  /// takes an index from 0 to count minus one.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [SuppressUnmanagedCodeSecurity]
  [Guid("dada2357-e0ad-492e-98db-dd61c53ba353")]
  interface IPortableDeviceKeyCollection
  {
    /// <summary>
    /// pElems is declared out, so the count is read back through it.
    /// </summary>
    [PreserveSig]
    int GetCount(out int pElems);
    [PreserveSig]
    int GetAt([In] int dwIndex, [Out] out PropertyKey pKey);
    [PreserveSig]
    int Add([In] PropertyKey pKey);
    [PreserveSig]
    int Clear();
    [PreserveSig]
    int RemoveAt([In] int dwIndex);
  }

  /// <summary>
  /// GetAt and Add exchange raw pointers to caller-managed variant memory, and GetType and
  /// ChangeType carry the element type as a 16-bit ushort.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [SuppressUnmanagedCodeSecurity]
  [Guid("89b2e422-4f1b-4316-bcef-a44afea83eb3")]
  interface IPortableDevicePropVariantCollection
  {
    [PreserveSig]
    int GetCount(out int pcElems);
    [PreserveSig]
    int GetAt(int pIndex, System.IntPtr pValue);
    [PreserveSig]
    int Add(System.IntPtr pValue);
    [PreserveSig]
    int GetType(out ushort pType);
    [PreserveSig]
    int ChangeType(ushort pType);
    [PreserveSig]
    int Clear();
    [PreserveSig]
    int RemoveAt(int pIndex);
  }

  /// <summary>
  /// Ordered list of IPortableDeviceValues, indexed from 0 to the GetCount result minus one.
  /// </summary>
  [ComImport]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  [SuppressUnmanagedCodeSecurity]
  [Guid("6e3f2d79-4e07-48c4-8208-d8c2e5af4a99")]
  interface IPortableDeviceValuesCollection
  {
    [PreserveSig]
    int GetCount(out int pcElems);
    [PreserveSig]
    int GetAt(int pIndex, out IPortableDeviceValues pValues);
    [PreserveSig]
    int Add(IPortableDeviceValues pValues);
    [PreserveSig]
    int Clear();
    [PreserveSig]
    int RemoveAt(int pIndex);
  }
}
#pragma warning restore

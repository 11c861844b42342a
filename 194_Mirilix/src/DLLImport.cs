/*
 * Declares COM interop definitions for the Windows Sensor API: a sensor manager that finds sensors
 * by category, type or ID, sensor collections, individual sensors, their data reports, event
 * callbacks, and the property key and value containers they exchange. Every interface is bound by
 * its Guid to the native interface ID and derives from IUnknown, so the runtime maps methods to
 * native vtable slots in declaration order. Every method uses PreserveSig, so callers receive the
 * native HRESULT as an int and must check it themselves instead of catching exceptions. A typical
 * path starts at ISensorManager, reaches ISensor through ISensorCollection, and reads values
 * through ISensorDataReport.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using Mirilix.Utilities.SensorAPI; using Mirilix.Windows.Utilities.SensorAPI;

/// <summary>
/// Eight sequential 16-bit fields in the same order as the Win32 SYSTEMTIME structure, filled by
/// ISensorDataReport.GetTimestamp; reordering or resizing any field would shift every later value.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
internal struct TimeStamp 
{
    internal short Year;
    internal short Month;
    internal short DayOfWeek;
    internal short Day;
    internal short Hour;
    internal short Minute;
    internal short Second;
    internal short Millisecond;
}

/// <summary>
/// SuppressUnmanagedCodeSecurity removes the unmanaged-code permission stack walk on each call;
/// because slots follow declaration order, methods must not be reordered, inserted or removed.
/// </summary>
[ComImport, SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("5FA08F80-2657-458E-AF75-46F73FA6AC5C")]
internal interface ISensor 
{
    [PreserveSig]
    int GetID(out Guid pID);

    [PreserveSig]
    int GetCategory(out Guid pCategory);

    [PreserveSig]
    int GetType(out Guid pType);

    /// <summary>
    /// The marshaler turns the returned native wide string into a managed string and frees the
    /// native buffer with the COM task allocator.
    /// </summary>
    [PreserveSig]
    int GetFriendlyName([MarshalAs(UnmanagedType.LPWStr)] out string pFriendlyName);

    [PreserveSig]
    int GetProperty([In] PropertyKey pKey, out object pProperty);

    [PreserveSig]
    int GetProperties(IPropertyKeyCollection pKeys, out IDeviceValues pProperties);

    [PreserveSig]
    int GetSupportedDataFields(out IPropertyKeyCollection pDataFields);

    [PreserveSig]
    int SetProperties(IDeviceValues pProperties, out IDeviceValues pResults);

    [PreserveSig]
    int SupportsDataField(PropertyKey pKey, out bool pIsSupported);

    [PreserveSig]
    int GetState(out int pState);

    [PreserveSig]
    int GetData(out ISensorDataReport pDataReport);

    [PreserveSig]
    int SupportsEvent(Guid pEventGuid, out bool pIsSupported);

    /// <summary>
    /// pValues is passed as a raw pointer, so the caller handles the native array of event GUIDs
    /// itself, with pCount giving its length.
    /// </summary>
    [PreserveSig]
    int GetEventInterest(IntPtr pValues, out UInt64 pCount);

    [PreserveSig]
    int SetEventInterest(IntPtr pValues, UInt64 pCount);

    /// <summary>
    /// The passed object receives OnDataUpdated, OnEvent and OnLeave calls from native code while
    /// it is registered.
    /// </summary>
    [PreserveSig]
    int SetEventSink(ISensorEvents pEvents);
}

[ComImport, SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("BD77DB67-45A8-42DC-8D00-6DCF15F8377A")]
internal interface ISensorManager 
{
    [PreserveSig]
    int GetSensorsByCategory([In] Guid pSensorCategory, out ISensorCollection pSensorsFound);

    [PreserveSig]
    int GetSensorsByType([In] Guid pSensorType, out ISensorCollection pSensorsFound);

    [PreserveSig]
    int GetSensorByID([In] Guid pSensorID, out ISensor pSensorsFound);

    [PreserveSig]
    int SetEventSink(ISensorManagerEvents pEvents);

    /// <summary>
    /// pHWnd is the owner window for any permission dialog; the bool is marshaled with the default
    /// four-byte Win32 BOOL layout.
    /// </summary>
    [PreserveSig]
    int RequestPermissions([In] System.IntPtr pHWnd, [In] ISensorCollection pSensors, [In] bool pModal);
}

[ComImport, SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("23571E11-E545-4DD8-A337-B89BF44B10DF")]
internal interface ISensorCollection 
{
    /// <summary>
    /// Index-based access; GetCount gives the number of entries to iterate.
    /// </summary>
    [PreserveSig]
    int GetAt(UInt64 pIndex, out ISensor pSensor);

    [PreserveSig]
    int GetCount(out UInt64 pCount);

    [PreserveSig]
    int Add(ISensor pSensor);

    [PreserveSig]
    int Remove(ISensor pSensor);

    [PreserveSig]
    int RemoveByID(Guid pSensorID);

    [PreserveSig]
    int Clear();
}

[ComImport, SuppressUnmanagedCodeSecurity]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
[Guid("0AB9DF9B-C4B5-4796-8898-0470706A2E1D")]
internal interface ISensorDataReport 
{
    [PreserveSig]
    int GetTimestamp(out TimeStamp pTimeStamp);

    /// <summary>
    /// The PropVariant is passed by reference in both directions so native code writes the value
    /// into caller-supplied storage.
    /// </summary>
    [PreserveSig]
    int GetSensorValue(PropertyKey pKey, [In, Out] ref PropVariant pValue);

    [PreserveSig]
    int GetSensorValues(IPropertyKeyCollection pKeys, [In, Out] ref IDeviceValues pValues);
}

/// <summary>
/// Implemented on the managed side and handed to ISensor.SetEventSink; native code calls these
/// methods and reads each returned int as an HRESULT.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
[Guid("5D8DCC91-4641-47E7-B7C3-B74F48A6C391")]
internal interface ISensorEvents 
{
    [PreserveSig]
    int OnDataUpdated(ISensor pSensor, ISensorDataReport pNewData);

    [PreserveSig]
    int OnEvent(ISensor pSensor, Guid eventID, IDeviceValues pEventData);

    /// <summary>
    /// Receives only the ID of the sensor that left, since the sensor object itself is no longer
    /// reachable.
    /// </summary>
    [PreserveSig]
    int OnLeave(Guid pID);
}

/// <summary>
/// Ordered list of PropertyKey values indexed from zero up to GetCount minus one, used to name the
/// data fields or properties a call should cover.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
[Guid("dada2357-e0ad-492e-98db-dd61c53ba353")]
internal interface IPropertyKeyCollection 
{
    [PreserveSig]
    int GetCount(out int pElems);

    [PreserveSig]
    int GetAt([In] int dwIndex, out PropertyKey pKey);

    [PreserveSig]
    int Add([In] PropertyKey pKey);

    [PreserveSig]
    int Clear();

    [PreserveSig]
    int RemoveAt([In] int dwIndex);
}

/// <summary>
/// Key/value bag of PropertyKey entries used for sensor properties, event data and SetProperties
/// results; it offers typed Get/Set pairs plus untyped GetValue, SetValue and GetAt.
/// </summary>
[ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), SuppressUnmanagedCodeSecurity]
[Guid("6848f6f2-3155-4f86-b6f5-263eeeab3143")]
internal interface IDeviceValues 
{
    [PreserveSig]
    int GetCount(out int pCelt);

    /// <summary>
    /// Enumerates entries by position, returning both the key and the value so a caller can walk
    /// the whole bag without knowing its keys.
    /// </summary>
    [PreserveSig]
    int GetAt(int pIndex, out PropertyKey pKey, out object pValue);

    [PreserveSig]
    int SetValue(PropertyKey pKey, object pValue);

    [PreserveSig]
    int GetValue(PropertyKey pKey, out object pValue);

    [PreserveSig]
    int SetStringValue(PropertyKey pKey, [In, MarshalAs(UnmanagedType.LPWStr)] string pValue);

    [PreserveSig]
    int GetStringValue(PropertyKey pKey, [MarshalAs(UnmanagedType.LPWStr)] out string pValue);

    [PreserveSig]
    int SetUnsignedIntegerValue(PropertyKey pKey, UInt64 pValue);

    [PreserveSig]
    int GetUnsignedIntegerValue(PropertyKey pKey, out UInt64 pValue);

    [PreserveSig]
    int SetSignedIntegerValue(PropertyKey pKey, Int32 pValue);

    [PreserveSig]
    int GetSignedIntegerValue(PropertyKey pKey, out Int32 pValue);

    [PreserveSig]
    int SetUnsignedLargeIntegerValue(PropertyKey pKey, UInt64 pValue);

    [PreserveSig]
    int GetUnsignedLargeIntegerValue(PropertyKey pKey, out UInt64 pValue);

    [PreserveSig]
    int SetSignedLargeIntegerValue(PropertyKey pKey, Int64 pValue);

    [PreserveSig]
    int GetSignedLargeIntegerValue(PropertyKey pKey, out Int64 pValue);

    [PreserveSig]
    int SetFloatValue(PropertyKey pKey, System.Single pValue);

    [PreserveSig]
    int GetFloatValue(PropertyKey pKey, out System.Single pValue);

    [PreserveSig]
    int SetErrorValue(PropertyKey pKey, Int32 pValue);

    [PreserveSig]
    int GetErrorValue(PropertyKey pKey, out Int32 pValue);

    [PreserveSig]
    int SetKeyValue(PropertyKey pKey, PropertyKey pValue);

    [PreserveSig]
    int GetKeyValue(PropertyKey pKey, out PropertyKey pValue);

    [PreserveSig]
    int SetBoolValue(PropertyKey pKey, Boolean pValue);

    [PreserveSig]
    int GetBoolValue(PropertyKey pKey, out Boolean pValue);

    [PreserveSig]
    int SetIUnknownValue(PropertyKey pKey,
    [In, MarshalAs(UnmanagedType.IUnknown)] Object pValue);

    /// <summary>
    /// Marshaled as raw IUnknown so the caller can cast the returned object to whatever COM
    /// interface it expects.
    /// </summary>
    [PreserveSig]
    int GetIUnknownValue(PropertyKey pKey,
    [MarshalAs(UnmanagedType.IUnknown)] out Object pValue);

    [PreserveSig]
    int SetGuidValue(PropertyKey pKey, Guid pValue);

    [PreserveSig]
    int GetGuidValue(PropertyKey pKey, out Guid pValue);

    /// <summary>
    /// The byte count is passed separately so native code knows how many bytes of the array to
    /// copy.
    /// </summary>
    [PreserveSig]
    int SetBufferValue(PropertyKey pKey, [In, MarshalAs(UnmanagedType.LPArray)] Byte[] pValue, [In] int pcbValue);

    /// <summary>
    /// SizeParamIndex 2 names pcbValue as the length the marshaler uses when building the managed
    /// byte array from the native buffer.
    /// </summary>
    [PreserveSig]
    int GetBufferValue(PropertyKey pKey, [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] out Byte[] pValue, out int pcbValue);

    [PreserveSig]
    int SetIPortableDeviceValuesValue(PropertyKey pKey, [In] IDeviceValues pValue);

    [PreserveSig]
    int GetIPortableDeviceValuesValue(PropertyKey pKey, out IDeviceValues pValue);

    [PreserveSig]
    int SetIPortableDevicePropVariantCollectionValue(PropertyKey pKey, IValueCollection pValue);

    [PreserveSig]
    int GetIPortableDevicePropVariantCollectionValue(PropertyKey pKey, out IValueCollection pValue);

    [PreserveSig]
    int SetIPortableDeviceKeyCollectionValue(PropertyKey pKey, IPropertyKeyCollection pValue);

    [PreserveSig]
    int GetIPortableDeviceKeyCollectionValue(PropertyKey pKey, out IPropertyKeyCollection pValue);

    [PreserveSig]
    int SetIPortableDeviceValuesCollectionValue(PropertyKey pKey, IItemCollection pValue);

    [PreserveSig]
    int GetIPortableDeviceValuesCollectionValue(PropertyKey pKey, out IItemCollection pValue);

    [PreserveSig]
    int RemoveValue(PropertyKey pKey);

    /// <summary>
    /// Copies between this bag and a shell property store; the two methods run in opposite
    /// directions.
    /// </summary>
    [PreserveSig]
    int CopyValuesFromPropertyStore(IPropertyStore pStore);

    [PreserveSig]
    int CopyValuesToPropertyStore(IPropertyStore pStore);

    [PreserveSig]
    int Clear();
}

/*
 * Declares the managed view of the Text Services Framework input processor profiles interface with
 * a display-name call added, so code can register text service classes and add, remove, pick
 * default, activate, enable and enumerate language profiles through COM. Each method is a
 * runtime-implemented stub that the CLR forwards to the native vtable slot matching its position
 * here, so the members must stay in this order. The methods return void without PreserveSig, so a
 * failing HRESULT surfaces as an exception.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Mirilix.Framework.Support.TSF;

/// <summary>
/// The GUID is the interface ID used in QueryInterface; casting a COM object to this type throws
/// InvalidCastException if the object does not expose it.
/// </summary>
[Guid("892F230F-FE00-4A41-A98E-FCD6DE0D35EF")]
[ComImport]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface ITfInputProcessorProfilesEx : ITfInputProcessorProfiles
{
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Register([In] ref Guid rclsid);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void Unregister([In] ref Guid rclsid);

    /// <summary>
    /// SizeParamIndex counts parameters from zero, so 4 names cchDesc and 6 names cchFile; both
    /// arrays go out as 16-bit UTF-16 units, and each count tells the native side how many units to
    /// read.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void AddLanguageProfile(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 4)] char[] pchDesc,
        [In] uint cchDesc,
        [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 6)] char[] pchIconFile,
        [In] uint cchFile,
        [In] uint uIconIndex);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void RemoveLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnumInputProcessorInfo([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid catid, out Guid pclsid, out Guid pguidProfile);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid rclsid, [In] ref Guid guidProfiles);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ActivateLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfiles);

    /// <summary>
    /// The language comes back as a raw ushort rather than LanguageID, so callers convert it if
    /// they need the other type.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetActiveLanguageProfile([In] ref Guid rclsid, out ushort plangid, out Guid pguidProfile);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetLanguageProfileDescription(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [MarshalAs(UnmanagedType.BStr)] out string pbstrProfile);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetCurrentLanguage(out ushort plangid);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void ChangeCurrentLanguage([In] LanguageID langid);

    /// <summary>
    /// The IntPtr is passed by value, so the caller supplies the address of a pointer-sized slot;
    /// the native side writes the array pointer there, and pulCount receives how many entries the
    /// array holds.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void GetLanguageList([Out] IntPtr ppLangId, out uint pulCount);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnumLanguageProfiles([In] LanguageID langid, [MarshalAs(UnmanagedType.Interface)] out IEnumTfLanguageProfiles ppEnum);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnableLanguageProfile(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [In] [MarshalAs(UnmanagedType.Bool)] bool fEnable);

    /// <summary>
    /// The bool is marshalled as a 4-byte Win32 BOOL, matching the by-value flag in
    /// EnableLanguageProfile.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void IsEnabledLanguageProfile(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [MarshalAs(UnmanagedType.Bool)] out bool pfEnable);

    /// <summary>
    /// The flag is passed by value and sets whether the profile is enabled by default.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void EnableLanguageProfileByDefault(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [In] [MarshalAs(UnmanagedType.Bool)] bool fEnable);

    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SubstituteKeyboardLayout([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In] [ComAliasName("TSF.HKL")] uint HKL);

    /// <summary>
    /// Declared last, so it maps to the final vtable slot; SizeParamIndex 4 ties the pchFile array
    /// to cchFile (rclsid counts as 0), and uResId is passed alongside as a plain number.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
    void SetLanguageProfileDisplayName(
        [In] ref Guid rclsid,
        [In] LanguageID langid,
        [In] ref Guid guidProfile,
        [In] [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.U2, SizeParamIndex = 4)] char[] pchFile,
        [In] uint cchFile,
        [In] uint uResId);
}

/*
 * Declares managed views of several Text Services Framework COM interfaces so .NET code can insert
 * text or data at the selection, read input scope hints, and register, enable, activate and query
 * text-service language profiles. Each interface is bound to its native IID and dispatched through
 * an IUnknown-based vtable, so the order of methods in each declaration is the order of native
 * call slots. The extended interfaces restate every base method with new, in base order, before
 * their own additions, because interop interfaces do not inherit base slots. Methods return void,
 * so a failing HRESULT surfaces as a COMException instead of a return code.
 */
namespace Mirilix.Windows.Support.TSF
{
    using Mirilix.Core.Utilities;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Both methods need an edit cookie ec granted to the caller during an edit session. dwFlags
    /// takes TF_IAS values, and the range covering the inserted content comes back in ppRange.
    /// </summary>
    [ComImport, Guid("55CE16BA-3014-41C1-9CEB-FADE1446AC6C"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfInsertAtSelection
    {
        /// <summary>
        /// pchText is passed by reference to its first UTF-16 unit, so the caller passes ref
        /// buffer[0] of a ushort buffer and gives the unit count in cch. For "hi" that is a
        /// reference to the first of two units, with cch set to 2.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertTextAtSelection([In, ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_IAS dwFlags, [In] ref ushort pchText, [In] int cch, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);
        /// <summary>
        /// The embedded content is passed as the standard COM IDataObject, so any object exposing
        /// that interface can be supplied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertEmbeddedAtSelection([In, ComAliasName("TSF.TfEditCookie")] uint ec, [In] TF_IAS dwFlags, [In, MarshalAs(UnmanagedType.Interface)] System.Runtime.InteropServices.ComTypes.IDataObject pDataObject, [MarshalAs(UnmanagedType.Interface)] out ITfRange ppRange);
    }

    /// <summary>
    /// ComConversionLoss marks that some native pointer-to-pointer parameters are exposed only as
    /// IntPtr, so callers must read those buffers by hand.
    /// </summary>
    [ComImport, Guid("FDE1EAEE-6924-4CDF-91E7-DA38CFF5559D"), ComConversionLoss, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfInputScope
    {
        /// <summary>
        /// The IntPtr is passed by value, so it must already hold an address where the native side
        /// writes the array pointer. pcCount reports how many entries that array holds, and each
        /// entry has to be read manually from the returned pointer.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetInputScopes([Out, ComAliasName("TSF.InputScope")] IntPtr pprgInputScopes, out uint pcCount);
        /// <summary>
        /// Same shape as GetInputScopes, but the returned array holds BSTR pointers, and each one
        /// needs its own manual conversion.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetPhrase([Out] IntPtr ppbstrPhrases, out uint pcCount);
        /// <summary>
        /// This and the two getters below return a BSTR that the marshaler converts into a managed
        /// string.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetRegularExpression([MarshalAs(UnmanagedType.BStr)] out string pbstrRegExp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSRGS([MarshalAs(UnmanagedType.BStr)] out string pbstrSRGS);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetXML([MarshalAs(UnmanagedType.BStr)] out string pbstrXML);
    }

    /// <summary>
    /// The five base methods are restated in their base order so that EnumWordList lands in the
    /// sixth slot. Reordering or dropping any of them would shift the vtable and call the wrong
    /// native method.
    /// </summary>
    [ComImport, Guid("5731EAA0-6BC2-4681-A532-92FBB74D7C41"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfInputScope2 : ITfInputScope
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetInputScopes([Out, ComAliasName("TSF.InputScope")] IntPtr pprgInputScopes, out uint pcCount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetPhrase([Out] IntPtr ppbstrPhrases, out uint pcCount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetRegularExpression([MarshalAs(UnmanagedType.BStr)] out string pbstrRegExp);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetSRGS([MarshalAs(UnmanagedType.BStr)] out string pbstrSRGS);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetXML([MarshalAs(UnmanagedType.BStr)] out string pbstrXML);
        /// <summary>
        /// The word list comes back as the standard IEnumString and is read with its Next method.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumWordList([MarshalAs(UnmanagedType.Interface)] out System.Runtime.InteropServices.ComTypes.IEnumString ppEnumString);
    }

    /// <summary>
    /// Most methods identify a profile by the triple of text-service CLSID, language id and profile
    /// GUID, and Register has to come before profiles are added for that CLSID.
    /// </summary>
    [ComImport, Guid("1F02B6C5-7842-4EE6-8A0B-9A24183A95CA"), ComConversionLoss, InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfInputProcessorProfiles
    {
        /// <summary>
        /// Guids are passed by ref, so the native side receives a pointer to the caller's Guid,
        /// which matches a REFCLSID parameter.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Register([In] ref Guid rclsid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Unregister([In] ref Guid rclsid);
        /// <summary>
        /// Strings go in as a ref to their first UTF-16 unit, each followed by its count. The Ex
        /// interface redeclares this same slot with char arrays, so which form applies depends on
        /// the interface the object is cast to.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In] ref ushort pchDesc, [In] uint cchDesc, [In] ref ushort pchIconFile, [In] uint cchFile, [In] uint uIconIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RemoveLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumInputProcessorInfo([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid catid, out Guid pclsid, out Guid pguidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid rclsid, [In] ref Guid guidProfiles);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ActivateLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfiles);
        /// <summary>
        /// The language id comes back as a raw ushort here rather than as LanguageID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetActiveLanguageProfile([In] ref Guid rclsid, out ushort plangid, out Guid pguidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLanguageProfileDescription([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [MarshalAs(UnmanagedType.BStr)] out string pbstrProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetCurrentLanguage(out LanguageID plangid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ChangeCurrentLanguage([In] LanguageID langid);
        /// <summary>
        /// The IntPtr needs the same manual handling as in GetInputScopes. pulCount gives the
        /// number of language ids written to the returned array.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetLanguageList([Out] IntPtr ppLangId, out uint pulCount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumLanguageProfiles([In] LanguageID langid, [MarshalAs(UnmanagedType.Interface)] out IEnumTfLanguageProfiles ppEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.Bool)] bool fEnable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void IsEnabledLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [MarshalAs(UnmanagedType.Bool)] out bool pfEnable);
        /// <summary>
        /// fEnable is a plain int here, while the Ex interface marshals it as Bool. A Win32 BOOL is
        /// four bytes, so both pass a 32-bit value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnableLanguageProfileByDefault([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In] int fEnable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SubstituteKeyboardLayout([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, ComAliasName("TSF.HKL")] uint HKL);
    }

    /// <summary>
    /// All eighteen base methods are restated in order, so SetLanguageProfileDisplayName occupies
    /// the next slot after them.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("892F230F-FE00-4A41-A98E-FCD6DE0D35EF")]
    public interface ITfInputProcessorProfilesEx : ITfInputProcessorProfiles
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Register([In] ref Guid rclsid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void Unregister([In] ref Guid rclsid);
        /// <summary>
        /// SizeParamIndex counts parameters from zero: rclsid 0, langid 1, guidProfile 2, pchDesc
        /// 3, cchDesc 4, pchIconFile 5, cchFile 6. Each array's marshaled length is therefore read
        /// from the count right after it. For a description of six characters, cchDesc must be 6.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void AddLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U2, SizeParamIndex=4)] char[] pchDesc, [In] uint cchDesc, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U2, SizeParamIndex=6)] char[] pchIconFile, [In] uint cchFile, [In] uint uIconIndex);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void RemoveLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void EnumInputProcessorInfo([MarshalAs(UnmanagedType.Interface)] out IEnumGUID ppEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid catid, out Guid pclsid, out Guid pguidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SetDefaultLanguageProfile([In] LanguageID langid, [In] ref Guid rclsid, [In] ref Guid guidProfiles);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ActivateLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfiles);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetActiveLanguageProfile([In] ref Guid rclsid, out ushort plangid, out Guid pguidProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetLanguageProfileDescription([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [MarshalAs(UnmanagedType.BStr)] out string pbstrProfile);
        /// <summary>
        /// Through this interface the current language arrives as a ushort, while the base
        /// declaration of the same slot yields LanguageID.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetCurrentLanguage(out ushort plangid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void ChangeCurrentLanguage([In] LanguageID langid);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void GetLanguageList([Out] IntPtr ppLangId, out uint pulCount);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void EnumLanguageProfiles([In] LanguageID langid, [MarshalAs(UnmanagedType.Interface)] out IEnumTfLanguageProfiles ppEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void EnableLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.Bool)] bool fEnable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void IsEnabledLanguageProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [MarshalAs(UnmanagedType.Bool)] out bool pfEnable);
        /// <summary>
        /// Unlike the base declaration, this bool is marshaled as a four-byte Win32 BOOL. That
        /// keeps the native parameter width identical to the base int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void EnableLanguageProfileByDefault([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.Bool)] bool fEnable);
        [MethodImpl(MethodImplOptions.InternalCall)]
        new void SubstituteKeyboardLayout([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, ComAliasName("TSF.HKL")] uint HKL);
        /// <summary>
        /// Here pchFile sits at index 3 and cchFile at index 4, so SizeParamIndex 4 takes the array
        /// length from cchFile.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetLanguageProfileDisplayName([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U2, SizeParamIndex=4)] char[] pchFile, [In] uint cchFile, [In] uint uResId);
    }

    /// <summary>
    /// Profiles are addressed by a TF_PROFILETYPE plus language id, CLSID, profile GUID and HKL.
    /// Each flag parameter takes its own enum type.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIUnknown), Guid("71C6E74C-0F28-11D8-A82A-00065B84435C")]
    public interface ITfInputProcessorProfileMgr
    {
        /// <summary>
        /// Activation and deactivation take the same identifying arguments. TF_IPPMF flags adjust
        /// how the change is applied.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ActivateProfile([In] TF_PROFILETYPE dwProfileType, [In] LanguageID langid, [In] ref Guid clsid, [In] ref Guid guidProfile, [In, ComAliasName("TSF.HKL")] uint HKL, [In] TF_IPPMF dwFlags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeactivateProfile([In] TF_PROFILETYPE dwProfileType, [In] LanguageID langid, [In] ref Guid clsid, [In] ref Guid guidProfile, [In, ComAliasName("TSF.HKL")] uint HKL, [In] TF_IPPMF dwFlags);
        /// <summary>
        /// The matching profile is copied into a TF_INPUTPROCESSORPROFILE struct returned by value.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetProfile([In] TF_PROFILETYPE dwProfileType, [In] LanguageID langid, [In] ref Guid clsid, [In] ref Guid guidProfile, [In, ComAliasName("TSF.HKL")] uint HKL, out TF_INPUTPROCESSORPROFILE pProfile);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void EnumProfiles([In] LanguageID langid, [MarshalAs(UnmanagedType.Interface)] out IEnumTfInputProcessorProfiles ppEnum);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReleaseInputProcessor([In] ref Guid rclsid, [In] TF_RIP_FLAG dwFlags);
        /// <summary>
        /// The array and count parameters keep the same indexes as in AddLanguageProfile, 3 and 4
        /// and then 5 and 6, with the extra registration options after them. Inserting a parameter
        /// before index 6 would require updating both SizeParamIndex values.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void RegisterProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U2, SizeParamIndex=4)] char[] pchDesc, [In] uint cchDesc, [In, MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U2, SizeParamIndex=6)] char[] pchIconFile, [In] uint cchFile, [In] uint uIconIndex, [In, ComAliasName("TSF.HKL")] uint hklSubstitute, [In] uint dwPreferredLayout, [In, MarshalAs(UnmanagedType.Bool)] bool bEnabledByDefault, [In] TF_RP dwFlags);
        [MethodImpl(MethodImplOptions.InternalCall)]
        void UnregisterProfile([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [In] TF_URP dwFlags);
        /// <summary>
        /// The lookup is by category GUID rather than by CLSID, and it returns whichever profile is
        /// active for that category.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetActiveProfile([In] ref Guid catid, out TF_INPUTPROCESSORPROFILE pProfile);
    }

    /// <summary>
    /// The single method takes the same CLSID, language id and profile GUID triple used elsewhere,
    /// and returns the keyboard layout handle as a uint through phKL.
    /// </summary>
    [ComImport, Guid("4FD67194-1002-4513-BFF2-C0DDF6258552"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface ITfInputProcessorProfileSubstituteLayout
    {
        [MethodImpl(MethodImplOptions.InternalCall)]
        void GetSubstituteKeyboardLayout([In] ref Guid rclsid, [In] LanguageID langid, [In] ref Guid guidProfile, [ComAliasName("TSF.HKL")] out uint phKL);
    }
}

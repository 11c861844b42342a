using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    // The Win32 structures that Crypt32.CertCreateSelfSignCertificate takes (by pointer, hence
    // classes), with the field names CertUtil sets.

    [StructLayout(LayoutKind.Sequential)]
    public class CRYPTOAPI_BLOB
    {
        public int cbData;
        public IntPtr pbData;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class CRYPT_KEY_PROV_INFO
    {
        [MarshalAs(UnmanagedType.LPWStr)] public string ContainerName;
        [MarshalAs(UnmanagedType.LPWStr)] public string ProviderName;
        public ProviderTypes ProviderType;
        public int Flags;
        public int ProviderParameterCount;
        public IntPtr ProviderParameters;
        public AlgorithmTypes KeySpec;
    }

    [StructLayout(LayoutKind.Sequential)]
    public class SYSTEMTIME
    {
        public ushort wYear;
        public ushort wMonth;
        public ushort wDayOfWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMinute;
        public ushort wSecond;
        public ushort wMilliseconds;
    }
}

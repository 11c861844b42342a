using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop;
public static class Wininet
{
    [Flags]
    public enum CookieDataFlagEnum
    {
        INTERNET_COOKIE_HTTPONLY = 0x00002000,
        INTERNET_COOKIE_THIRD_PARTY = 0x00000010,
        INTERNET_FLAG_RESTRICTED_ZONE = 0x00020000
    }

    private const string WININET_DLL = "wininet.dll";

    /// <summary>
    /// Call with a null buffer first to learn the size, then again with a buffer that large.
    /// INTERNET_COOKIE_HTTPONLY is needed to read HttpOnly cookies.
    /// </summary>
    [DllImport(WININET_DLL, CharSet = CharSet.Ansi, SetLastError = true)]
    public static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, Int32 flags, IntPtr pReserved);
}

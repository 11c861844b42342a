/*
 * Reads the cookies for a URL. Pass the buffer capacity in size; if the buffer is too small, the
 * call fails and size is updated for a retry.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Utilities.Interop
{
  public static class Wininet
  {
    [System.Flags]
    public enum CookieDataFlagEnum
    {
      INTERNET_COOKIE_HTTPONLY = 0x00002000,
      INTERNET_COOKIE_THIRD_PARTY = 0x00000010,
      INTERNET_FLAG_RESTRICTED_ZONE = 0x00020000,
    }

    [DllImport(@"wininet.dll", SetLastError = true)]
    public static extern bool InternetGetCookieEx(string url, string cookieName,
      StringBuilder cookieData, ref int size, int flags,
      System.IntPtr pReserved);
  }
}

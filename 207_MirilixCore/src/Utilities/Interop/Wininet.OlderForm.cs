/*
 * Reads cookies for a URL through InternetGetCookieEx; CookieDataFlagEnum values select which
 * cookies are included, and size is passed in and out.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Wininet
	{
		const string WININET_DLL = "wininet.dll";

		public enum CookieDataFlagEnum
		{
			INTERNET_COOKIE_HTTPONLY = 0x2000,
			INTERNET_COOKIE_THIRD_PARTY = 0x10,
			INTERNET_FLAG_RESTRICTED_ZONE = 0x00020000
		};

		/// <summary>
		/// When the buffer is too small the call fails and size reports the length needed, so a
		/// caller can query with a null buffer first.
		/// </summary>
		[DllImport(WININET_DLL, SetLastError = true)]
		public static extern bool InternetGetCookieEx(string url, string cookieName, StringBuilder cookieData, ref int size, int flags, IntPtr pReserved);
	}
}

using System.Text;
using System.Runtime.InteropServices;
using System.IO;
using System;
using Microsoft.Win32;
using Mirilix.Core.Logger;
using System.Net.Http;

namespace Mirilix.Core.Utilities
{
	/// <summary>
	/// Defines and implements properties and methods pertaining to interacting with the local machine.
	/// </summary>
	public static class WebUtilInfo
	{
		/// <summary>
		/// WNetGetConnection maps a local device name such as "Z:" to its remote name. It returns a
		/// Win32 error code instead of throwing, and length is a character count that the call can
		/// update.
		/// </summary>
		[DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int WNetGetConnection([MarshalAs(UnmanagedType.LPTStr)] string localName, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName, ref int length);

		private const string MPR_DLL = "mpr.dll";

		public const int NO_ERROR = 0;
		public const int ERROR_BAD_DEVICE = 1200;
		public const int ERROR_NOT_CONNECTED = 2250;
		public const int ERROR_MORE_DATA = 234;
		public const int ERROR_CONNECTION_UNAVAIL = 1201;
		public const int ERROR_NO_NETWORK = 1222;
		public const int ERROR_EXTENDED_ERROR = 1208;
		public const int ERROR_NO_NET_OR_BAD_PATH = 1203;

		private const string REGISTRY_KEY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
		private const string PROXY_ENABLE_KEY = "ProxyEnable";
		private const string PROXY_CONFIG_FILE_KEY = "AutoConfigURL";

		/// <summary>
		/// This runs once, on first use of any static member of this class. WebUtil's proxy hook
		/// stays unset until then.
		/// </summary>
		static WebUtilInfo()
		{
			WebUtil.OnProxyRequiredCheck = CheckProxyRequired;
		}

		/// <summary>
		/// Checks whether manual or automatic proxy configuration is enabled
		/// This is done by reading the required values from the currently logged-in user's registry
		/// </summary>
		/// <returns>True if manual or automatic proxy configuration is enabled, false otherwise</returns>
		public static bool CheckProxyRequired()
		{
			// Assume no proxy settings
			//
			try
			{
				// Open the key where all proxy configuration is stored
				//
				using RegistryKey registry = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY);

				// A missing key, or any failure while reading it, ends in the final return false.
				if (registry != null)
				{
					// Read the values from the registry
					//
					bool autoConfig = false;
					// The unboxing cast throws if ProxyEnable is absent or not a DWORD, and the
					// catch below turns that into false.
					int manualConfig = (int)registry.GetValue(PROXY_ENABLE_KEY);

					// If manual configuration is disabled then
					// It is an auto configuration
					//
					if (manualConfig == 0)
					{
						// AutoConfigURL is read only when manual proxy is off, and any non-empty
						// string value counts as enabled.
						autoConfig = !string.IsNullOrEmpty(
							registry.GetValue(PROXY_CONFIG_FILE_KEY) as string);
					}

					// Signal if some proxy settings are on
					//
					return manualConfig != 0 || autoConfig;
				}
			}
			catch {}

			return false;
		}

		/// <summary>
		/// Converts the drive-based path of a folder on a network drive to its UNC equivalent
		/// </summary>
		/// <param name="pOriginalPath">The original drive-based path as a string - if this is not a network drive, the original path is returned</param>
		/// <returns>The UNC path of the folder on the network drive</returns>
		public static string GetUNCPath(string pOriginalPath)
		{
			// The buffer holds 512 characters, and size tells the call how many characters it may
			// write.
			StringBuilder sb = new StringBuilder(512);
			int size = sb.Capacity;
			// Only "X:..." paths with an ASCII drive letter are looked up. A bare "C:" (length 2)
			// and UNC paths come back unchanged.
			if (pOriginalPath.Length > 2 && pOriginalPath[1] == ':')
			{
				char c = pOriginalPath[0];
				if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
				{
                    // Any non-zero result, such as for a local drive, falls through to return the
                    // original path.
                    if (WNetGetConnection(pOriginalPath.Substring(0, 2), sb, ref size) == NO_ERROR)
                    {
                        var path = new DirectoryInfo(pOriginalPath);
                        // For example, "Z:\Docs\a.pdf" with Z: mapped to "\\srv\share" gives trim
                        // "Docs\a.pdf" and the result "\\srv\share\Docs\a.pdf".
                        string trim = System.IO.Path.GetFullPath(pOriginalPath).Substring(System.IO.Path.GetPathRoot(pOriginalPath).Length);
                        // Combine the base path with the trim
                        return System.IO.Path.Combine(sb.ToString().TrimEnd(), trim);
                    }
				}
			}

			return pOriginalPath;
		}

		/// <summary>
		/// Builds an appropriate User-Agent string for web requests made on behalf of the user
		/// </summary>
		/// <param name="pForWebService"></param>
		/// <param name="productName"></param>
		/// <param name="majorVersion"></param>
		/// <param name="minorVersion"></param>
		/// <returns>A user-agent string appropriate for the current OS, running Revu</returns>
		public static string GetUserAgentString(bool pForWebService, string productName, int majorVersion, int minorVersion)
		{
			// For example, "Foo Bar x64", 21, 3 gives "Foo-Bar/21.3". With pForWebService it also
			// appends " (compatible; ... Protocol <runtime version>)".
			StringBuilder str = new StringBuilder();

			string strName = productName;

			//Remove the x64 if present.
			strName = strName.Replace(" x64", string.Empty);

			// Spaces are replaced only after " x64" has been removed, because that match relies on
			// its leading space.
			strName = strName.Replace(' ', '-');
			str.Append(strName);
			str.Append('/');

			str.Append(majorVersion);

			str.Append('.');

			str.Append(minorVersion);

			if (pForWebService)
			{
				str.Append(" (compatible; MSIE 6.0; MS Web Services Client Protocol ");
				str.Append(Environment.Version);
				str.Append(')');
			}

			return str.ToString();
		}
	}
}

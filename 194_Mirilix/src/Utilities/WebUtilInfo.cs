/*
 * Web helpers: the static constructor registers the proxy check with WebUtil, GetUNCPath rewrites
 * a mapped-drive path onto its network share, and the user-agent builders compose a name/version
 * string, choosing the product name from the installer-variant registry value.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

using Mirilix.Core.Utilities;
using WebUtil = Mirilix.Core.Utilities.WebUtil;
using Mirilix.Utilities.Brand;


namespace Mirilix.Utilities {
public static class WebUtilInfo { 
	/// <summary>
	/// Runs before the first use of any member here, so WebUtil gets this callback only once this
	/// class has been touched.
	/// </summary>
	static WebUtilInfo() {
        WebUtil.OnProxyRequiredCheck = new WebUtil.HandlerProxyRequired(CheckProxyRequired);
	}
    public static bool CheckProxyRequired()
    {
        try
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Mirilix\Studio\5.0\HTTPProxy"))
            {
                if (key != null)
                {
                    bool hasPassword = false;
                    // A missing or non-integer value throws here; the outer catch then returns
                    // false.
                    int enabled = (int)key.GetValue("ProxyEnabled");
                    if (enabled == 0)
                    {
                        string enablePasswordAuth = key.GetValue("proxyuid") as string;
                        hasPassword = !string.IsNullOrEmpty(enablePasswordAuth);
                    }
                    // Required when the proxy is enabled, or when it is disabled but a non-empty
                    // user id is stored.
                    return enabled != 0 || hasPassword;
                }
            }
        }
        catch { }
        return false;	
    }
    public static string GetUNCPath(string pOriginalPath)
    {
        System.Text.StringBuilder sb = new StringBuilder(512);

        int size = sb.Capacity;
        // Needs a drive-letter path longer than two characters, such as "Z:\docs\a.pdf"; anything
        // else is returned unchanged.
        if (pOriginalPath.Length > 2 && pOriginalPath[1] == ':')
        {
            // Get the drive letter
            char c = pOriginalPath[0];
            if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z'))
            {
                // WNetGetConnection fills sb with the remote name of the mapped drive, within the
                // 512-character capacity; an unmapped drive falls through to the unchanged path.
                int error = Mirilix.Utilities.Interop.Mpr.WNetGetConnection(pOriginalPath.Substring(0, 2), sb, ref size);
                if (error == Mirilix.Utilities.Interop.Mpr.NO_ERROR)
                {
                    DirectoryInfo di = new DirectoryInfo(pOriginalPath);
                    // Strips the root: "Z:\docs\a.pdf" has root "Z:\" of length 3, leaving
                    // "docs\a.pdf", which is then joined onto the share name.
                    string localPath = Path.GetFullPath(pOriginalPath).Substring(Path.GetPathRoot(pOriginalPath).Length);

                    return Path.Combine(sb.ToString().TrimEnd(), localPath);
                }
            }
        }
        return pOriginalPath;
    }


    public static string GetUserAgentString(bool pForWebService)
    {
        bool oemed = false;
        try
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix\Mirilix PDF");
            if (key != null)
            {
                // Only the value 98 selects the reader product name; a non-integer value throws
                // and leaves the default.
                int checkOEM = (int)key.GetValue("InstallerVariant", 0);
                oemed = checkOEM == 98;
                key.Close();
            }
        }
        catch { }
        return GetUserAgentString(oemed, pForWebService);
    }

    public static string GetUserAgentString(bool pReader, bool pForWebService)
    {
        StringBuilder sb = new StringBuilder();

        string name = (pReader ? BrandManager.ProductNameShortReader : BrandManager.ProductNameShort);
        name = name.Replace(LookupStrings.DecodeString("ᒉᓡᒟᒝ"), string.Empty);
        name = name.Replace(' ', '-'); // Remove any white space which might exist in our product name
        sb.Append(name);
        sb.Append('/');
        sb.Append(VersionUtil.MajorVersion);
        sb.Append('.');
        sb.Append(VersionUtil.MinorVersion);

        // The web-service form adds a parenthesized contact section and the runtime version from
        // Environment.Version.
        if (pForWebService)
        {
            sb.Append(" (http://www.vendor.example; info@vendor.example; ");
            sb.Append(System.Environment.Version);
            sb.Append(')');
        }

        return sb.ToString();
    }
}
}

/*
 * Gathers Windows-specific helpers: network and proxy lookups in WebUtilInfo; path, registry,
 * shortcut, browser and process-tree helpers in Win32Util; and thin adapters that expose
 * Stopwatch, a Windows Forms timer and a raw window handle through the core's IStopwatch,
 * ISynchronousTimer and IWindow interfaces. The static constructor of WebUtilInfo sets
 * CheckProxyRequired as WebUtil.OnProxyRequiredCheck, so the hook is installed the first time any
 * WebUtilInfo member is used. In Win32Util, the SYNC_ROOT lock serialises GetFullPath's changes to
 * the process-wide current directory, and the product data folder is cached after its first
 * lookup. Many helpers catch their own exceptions and return false, null, an empty string or their
 * input instead of throwing.
 */
using System;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Linq;
using System.Reflection;

using System.ComponentModel;
using System.Management;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Core.Utilities
{
    public static class WebUtilInfo
    {
        const string MPR_DLL = "mpr.dll";

        /// <summary>
        /// Win32 result codes from WNetGetConnection; only NO_ERROR is tested in this file.
        /// </summary>
        public const int NO_ERROR = 0;
        public const int ERROR_BAD_DEVICE = 1200;
        public const int ERROR_NOT_CONNECTED = 2250;
        public const int ERROR_MORE_DATA = 234;
        public const int ERROR_CONNECTION_UNAVAIL = 1201;
        public const int ERROR_NO_NETWORK = 1222;
        public const int ERROR_EXTENDED_ERROR = 1208;
        public const int ERROR_NO_NET_OR_BAD_PATH = 1203;

        /// <summary>
        /// Reads the remote name behind a mapped local device such as "Z:"; length holds the buffer
        /// size in characters on entry.
        /// </summary>
        [DllImport(MPR_DLL, CharSet =CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
                        [MarshalAs(UnmanagedType.LPTStr)] string localName,
                        [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
                        ref int length);

        /// <summary>
        /// Runs once, before the first use of any WebUtilInfo member, and installs
        /// CheckProxyRequired as WebUtil's proxy callback.
        /// </summary>
        static WebUtilInfo()
        {
            WebUtil.OnProxyRequiredCheck = new WebUtil.HandlerProxyRequired(CheckProxyRequired);
        }

        const string REGISTRY_KEY = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";
        const string PROXY_ENABLE_KEY = "ProxyEnable";
        const string PROXY_CONFIG_FILE_KEY = "AutoConfigURL";

        /// <summary>
        /// Reads the current user's Internet Settings key. A nonzero ProxyEnable means a proxy is
        /// needed. With ProxyEnable 0, a non-empty AutoConfigURL string also counts. A missing key
        /// gives false, and a missing or non-integer ProxyEnable makes the cast throw, which the
        /// catch turns into false.
        /// </summary>
        public static bool CheckProxyRequired()
        {
            // check for proxy
            try
            {
                using RegistryKey oProxyKey = Registry.CurrentUser.OpenSubKey(REGISTRY_KEY);
                if (oProxyKey != null)
                {
                    bool bConfigFileFound = false;
                    int iEnable = (int)oProxyKey.GetValue(PROXY_ENABLE_KEY);
                    if (iEnable == 0)
                    {
                        //only check for config file if proxy enable key is set to 0 (1 overrides file)
                        bConfigFileFound = !string.IsNullOrEmpty(oProxyKey.GetValue(PROXY_CONFIG_FILE_KEY) as string);
                    }
                    // Example: ProxyEnable 0 with an AutoConfigURL gives true; ProxyEnable 1 gives
                    // true without reading AutoConfigURL; ProxyEnable 0 without it gives false.
                    return iEnable != 0 | bConfigFileFound;
                }
            }
            catch
            {

            }
            return false;
        }

        /// <summary>
        /// Rewrites a path on a mapped drive into its network form: "Z:\docs\a.pdf", with Z: mapped
        /// to \\server\share, becomes \\server\share\docs\a.pdf. A path shorter than three
        /// characters, one without a letter drive, a drive that is not mapped, or any lookup error
        /// returns the path unchanged.
        /// </summary>
        public static string GetUNCPath(string pOriginalPath)
        {
            StringBuilder sb = new StringBuilder(512);
            int iSize = sb.Capacity;

            // look for the {LETTER}:
            if (pOriginalPath.Length > 2 && pOriginalPath[1] == ':')
            {
                char cDriveLetter = pOriginalPath[0];
                // if the extracted letter is between A and Z
                if ((cDriveLetter >= 'a' && cDriveLetter <= 'z') || cDriveLetter >= 'A' && cDriveLetter <= 'Z')
                {
                    // Only the two-character drive spec is passed. A remote name that does not fit
                    // the 512-character buffer makes the call report ERROR_MORE_DATA, so the path
                    // stays as given.
                    int iResult = WNetGetConnection(pOriginalPath.Substring(0, 2), sb, ref iSize);
                    if (iResult == NO_ERROR)
                    {
                        // Path.GetFullPath minus the GetPathRoot length strips the leading "Z:\",
                        // leaving only the part after the root to join to the remote name; TrimEnd
                        // removes trailing whitespace from the buffer text.
                        DirectoryInfo dirInfo = new DirectoryInfo(pOriginalPath); // assert no exception

                        // get current path after drive
                        string strPathAfter = Path.GetFullPath(pOriginalPath).Substring(Path.GetPathRoot(pOriginalPath).Length);

                        //remove any trailing whitespace

                        return Path.Combine(sb.ToString().TrimEnd(), strPathAfter);
                    }
                }
            }

            return pOriginalPath;
        }

        /// <summary>
        /// Builds "Name/major.minor" after removing " x64" from the product name and turning spaces
        /// into hyphens: "Foo Bar x64" with 20 and 3 gives "Foo-Bar/20.3".
        /// </summary>
        public static String GetUserAgentString(bool pForWebService, string productName, int majorVersion, int minorVersion)
        {
            StringBuilder userAgent = new StringBuilder();
            string strProductName = productName;
            strProductName = strProductName.Replace(" x64", string.Empty);
            strProductName = strProductName.Replace(' ', '-');
            userAgent.Append(strProductName);
            userAgent.Append('/');
            userAgent.Append(majorVersion);
            userAgent.Append('.');
            userAgent.Append(minorVersion);

            // if its a web service request
            if (pForWebService)
            {
                // Note the 'compatible' indicator here.  This signals
                // to mscorsvw.exe that it should attempt to generate
                // native assemblies for the associated web service
                // proxy assembly when it is installed in the GAC.
                // This is *very* important for performance.  A missing
                // 'compatible' here will result in JIT'ign.
                userAgent.Append(" (compatible; MSIE 6.0; MS Web Services Client Protocol ");
                // Environment.Version is the version of the running common language runtime,
                // written in its four-part form.
                userAgent.Append(Environment.Version);
                userAgent.Append(')');
            }

            return userAgent.ToString();
        }

    }

    public class Win32Util
    {
        /// <summary>
        /// True in a 64-bit process, where pointers are 8 bytes; a 32-bit process on a 64-bit
        /// system gives false.
        /// </summary>
        public static bool IsX64
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        /// <summary>
        /// Cache for ProgramDataProductFolder; once set it is kept for the life of the process, so
        /// later changes to IsQ or the brand year are not seen.
        /// </summary>
        static string s_ProgramDataProductFolder;

        /// <summary>
        /// The common application data folder plus a fixed vendor folder; when IsQ is false, a
        /// product subfolder and the brand's ProductYear are added as well.
        /// </summary>
        public static string ProgramDataProductFolder
        {
            get
            {
                if (string.IsNullOrEmpty(s_ProgramDataProductFolder))
                {
                    string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    if (IsQ())
                    {
                        s_ProgramDataProductFolder = Path.Combine(strPath, "Mirilix Software");
                    }
                    else
                    {
                        s_ProgramDataProductFolder = Path.Combine(strPath, String.Format(@"Mirilix Software\Mirilix Revu\{0}", UtilitiesFactory.Worker.GetBrand().ProductYear));
                    }
                }
                return s_ProgramDataProductFolder;
            }
        }

        /// <summary>
        /// True only when the Plugins subkey under the brand's ProductYear key exists and its
        /// PrimaryCode value equals 400. A missing key or value, or any exception such as a
        /// non-integer value, gives false.
        /// </summary>
        public static bool IsQ()
        {
            bool bIsQ = false;

            try
            {
                RegistryKey oRegKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins", false);
                if (oRegKey != null)
                {
                    // A missing PrimaryCode reads as 0 through the default argument, which gives
                    // false.
                    int iPrimaryCode = (int)oRegKey.GetValue("PrimaryCode", 0);
                    oRegKey.Close();
                    bIsQ = (iPrimaryCode == 400);
                }
            }
            catch
            {
            }

            return bIsQ;
        }

        /// <summary>
        /// Reads InstallFolder from the year's key under HKLM and appends a fixed DLL subfolder.
        /// "C:\App\" and "C:\App" both give "C:\App\" followed by that subfolder. A null or empty
        /// year falls back to the brand's ProductYear. A missing key, an empty value, or any
        /// exception such as a non-string value returns "".
        /// </summary>
        public static string GetAlternateSystem32DllFolder(string revuYear)
        {
            if (String.IsNullOrEmpty(revuYear))
            {
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            }

            string path = "";

            try
            {
                string strDllFolder = @"Revu";

                string strKeyBase = String.Format(@"Software\Mirilix Software\{0}", revuYear);

                RegistryKey oRegInstall = Registry.LocalMachine.OpenSubKey(strKeyBase, false);
                if (oRegInstall != null)
                {
                    // A missing or empty value leaves the result "".
                    path = (string)oRegInstall.GetValue("InstallFolder", "");
                    oRegInstall.Close();

                    if (path.EndsWith(@"\"))
                    {
                        path += strDllFolder;
                    }
                    else if (path.Length > 0)
                    {
                        path = path + @"\" + strDllFolder;
                    }
                }
            }
            catch
            {
            }
            return path;
        }

        /// <summary>
        /// Points the process DLL search at the folder from GetAlternateSystem32DllFolder through
        /// SetDllDirectory. It returns "" on success and a diagnostic text otherwise; a failed
        /// first call still produces a message even when the single retry succeeds.
        /// </summary>
        public static string SetAlternateSystem32DllFolder()
        {
            string result = string.Empty;
            string path = GetAlternateSystem32DllFolder(null);

            if (!string.IsNullOrEmpty(path))
            {
                if (!Kernel32.SetDllDirectory(path))
                {
                    // The error code is read straight after the failed call, before Sleep and the
                    // retry can replace it.
                    int error = Marshal.GetLastWin32Error();
                    Win32Exception e = new Win32Exception(error);
                    Thread.Sleep(5);  // Docs suggest sleeping for as little as 5ms occasionally helps Win32 call to succeed.
                    bool bnewSuccess = Kernel32.SetDllDirectory(path);

                    result = String.Format("Kernel32.SetDllDirectory() failed.  Error code: {0}, Message: {1}, Retry worked: {2}", error, e.Message, bnewSuccess ? "yes" : "no");
                }
                else
                {
                    Thread.Sleep(5);  // Docs suggest sleeping for as little as 5ms occasionally helps Win32 call to succeed.
                    Kernel32.SetDllDirectory(path);
                }
            }
            else
            {
                result = "Kernel32.SetDllDirectory() failed.  InstallFolder key could not be read from registry.";
            }

            return result;
        }

        /// <summary>
        /// Builds a relative path between two folders through Uri.MakeRelativeUri. Both inputs get
        /// a trailing separator, so their last segment counts as a folder. Example: from C:\a\b to
        /// C:\a\c gives ..\c\. Returns null when either path is not an absolute URI, or on any
        /// exception.
        /// </summary>
        public static string PathRelativePathTo(string pPathFrom, string pPathTo)
        {
            // Using Uri to create relative paths because PathRelativePathTo has some nasty
            // rules that can cause it to fail if it is dealing with long paths.  For example,
            // it returns failure if the src and dest paths have different roots.  And it becomes
            // very unstable if you change the data on disk while a rel path is being created.
            // PathRelativePathTo does not even seem to handle UNC paths.

            try
            {
                char chDirSep = System.IO.Path.DirectorySeparatorChar;
                string strDirSep = new string((char)chDirSep, 1);

                if (!pPathFrom.EndsWith(strDirSep))
                {
                    pPathFrom += strDirSep;
                }

                if (!pPathTo.EndsWith(strDirSep))
                {
                    pPathTo += strDirSep;
                }

                Uri uriFrom;
                if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out uriFrom))
                {
                    return null;
                }

                Uri uriTo;
                if (!Uri.TryCreate(pPathTo, UriKind.Absolute, out uriTo))
                {
                    return null;
                }

                Uri uriRelative = uriFrom.MakeRelativeUri(uriTo);

                // The relative URI text uses '/' separators and escaped characters; the slashes
                // become backslashes and the text is passed through WebUtil.BBUrlDecode.
                string strRelPath = WebUtil.BBUrlDecode(uriRelative.OriginalString.Replace('/', '\\'));

                // When the result text still starts with a file: scheme, only those five
                // characters are removed.
                if (strRelPath.ToLower().StartsWith(@"file:\"))
                {
                    strRelPath = strRelPath.Substring(5);
                }

                return strRelPath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in a file name with '_' and reports whether
        /// anything changed. On Windows the set includes '\', '/' and ':', so a whole path is
        /// flattened too: "C:\a\b?.txt" becomes "C__a_b_.txt".
        /// </summary>
        public static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
        {
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            string original = pFilePath;
            pFilePath = new string(pFilePath.Select((c, i) => invalidChars.Contains(c) ? '_' : c).ToArray());
            return pFilePath != original;
        }

        /// <summary>
        /// Resolves pPath against the folder pPathFrom. Null or empty input, or invalid path
        /// characters in either argument, gives null, and a rooted pPath is returned as it is.
        /// Otherwise the process current directory is switched to pPathFrom so Path.GetFullPath can
        /// resolve "." and "..", and then it is restored: when C:\docs exists, "C:\docs" with
        /// "..\img\a.png" gives "C:\img\a.png".
        /// </summary>
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            if (string.IsNullOrEmpty(pPathFrom) || string.IsNullOrEmpty(pPath) ||
                pPathFrom.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || pPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return null;
            }

            if (Path.IsPathRooted(pPath))
            {
                return pPath;
            }

            // We are setting the current directory as a convenient way to get the full path
            // from a possibly relative path.  This won't work if multiple threads do it
            // simultaneously.  Hence the lock here.
            lock (SYNC_ROOT)
            {
                string strCurrentPath = Directory.GetCurrentDirectory();

                try
                {
                    string cleanedPath = pPath.Replace('\\', '/'); // help out Uri's parsing
                    Uri uri = null;
                    if (Uri.TryCreate(cleanedPath, UriKind.Absolute, out uri) && !uri.IsFile)
                    {
                        return cleanedPath;
                    }

                    string localPath = (uri != null && uri.IsFile) ? uri.LocalPath : pPath;

                    // SetCurrentDirectory throws when pPathFrom is not an existing folder, which
                    // sends control to the URI-based fallback in the catch.
                    Directory.SetCurrentDirectory(pPathFrom);
                    string strFullPath = Path.GetFullPath(localPath);
                    Directory.SetCurrentDirectory(strCurrentPath);

                    return strFullPath;
                }
                catch
                {
                    try
                    {
                        if (!pPathFrom.EndsWith(@"\"))
                        {
                            pPathFrom = pPathFrom + @"\";
                        }

                        // The fallback gives the base a trailing backslash so its last segment
                        // stays a folder. It combines the base with pPath as a relative URI,
                        // prefixes \\host for UNC results, and turns the result back into a
                        // decoded backslash path. Any parse failure returns pPath unchanged.
                        Uri uriFrom;
                        if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out uriFrom))
                        {
                            return pPath;
                        }

                        Uri uriTo;
                        if (!Uri.TryCreate(pPath, UriKind.Relative, out uriTo))
                        {
                            return pPath;
                        }

                        Uri uriAbosolute = new Uri(uriFrom, uriTo);

                        string strAnswer = uriAbosolute.AbsolutePath;
                        if (uriAbosolute.IsUnc)
                        {
                            StringBuilder builder = new StringBuilder();
                            builder.Append(@"\\");
                            builder.Append(uriAbosolute.Host);
                            builder.Append(strAnswer);
                            strAnswer = builder.ToString();
                        }

                        return WebUtil.BBUrlDecode(strAnswer.Replace('/', '\\'));
                    }
                    catch
                    {
                        return pPath;
                    }
                }
                finally
                {
                    // The finally runs on every exit, including the early URI return and both
                    // fallback paths, so the current directory is always put back before the lock
                    // is released.
                    if (Directory.GetCurrentDirectory() != strCurrentPath)
                    {
                        Directory.SetCurrentDirectory(strCurrentPath);
                    }
                }
            }
        }

        /// <summary>
        /// Makes pPath absolute with GetFullPath, makes its folder relative to pPathFrom with
        /// PathRelativePathTo, and joins the file name back on. Example: "C:\a\b" with
        /// "C:\a\c\f.txt" gives "..\c\f.txt".
        /// </summary>
        public static string GetRelativePath(string pPathFrom, string pPath) // can be absolute or UNC
        {
            string fullPath = GetFullPath(pPathFrom, pPath);
            if (fullPath == null)  // GetFullPath can fail if paths given to it are not valid.
            {
                return null;
            }

            string fileName = System.IO.Path.GetFileName(fullPath);

            string dirName = System.IO.Path.GetDirectoryName(fullPath);

            // find relative dir
            string strRelativeDir = PathRelativePathTo(pPathFrom, dirName);
            if (strRelativeDir == null)  // PathRelativePathTo can fail if paths given to it are not valid.
            {
                return null;
            }

            // return the relative path
            return System.IO.Path.Combine(strRelativeDir, fileName);
        }

        public static bool IsRelative(string pFileName)
        {
            if (String.IsNullOrEmpty(pFileName))
            {
                return false;
            }

            // test if the file name is a rooted and fully qualified path (i.e. c:\xxxx... or something like that)
            if (System.IO.Path.IsPathRooted(pFileName))
            {
                if (pFileName.Length > 2 && pFileName[1] == ':' && pFileName[2] != '\\' && pFileName[2] != '/')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            try
            {
                Uri uri = new Uri(pFileName, UriKind.RelativeOrAbsolute);

                if (uri.IsAbsoluteUri)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks only for a leading \\, so //server/share gives false; a null argument throws.
        /// </summary>
        public static bool IsUNCPath(string pPath)
        {
            return pPath.StartsWith(@"\\");
        }

        /// <summary>
        /// Compares case-insensitively after appending a dummy segment, so a trailing separator
        /// does not matter: "C:\Dir\" and "c:\dir" both become "c:\dir\x". No "..", '/' or
        /// mapped-drive normalisation is done.
        /// </summary>
        public static bool ComparePaths(string pPath1, string pPath2)
        {
            // we will not worry about comparing UNC addresses, just make sure that the strings are the same
            string strPath1 = System.IO.Path.Combine(pPath1.ToLower(), "x");
            string strPath2 = System.IO.Path.Combine(pPath2.ToLower(), "x");

            return (strPath1 == strPath2);
        }

        /// <summary>
        /// mailto links go straight to the shell. Other URLs are opened by the executable of the
        /// user's chosen http handler, taken from the UserChoice ProgId and its shell\open\command,
        /// with the URL as its argument; this path returns true. Any failure on the way, such as a
        /// missing key or value, lets the shell open the URL and returns false. An exception from
        /// that last call reaches the caller.
        /// </summary>
        public static bool LaunchURLInNewWindow(string pURL)
        {
            try
            {
                if (pURL.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                {
                    Process.Start(new ProcessStartInfo(pURL));
                    return true;
                }

                RegistryKey userChoice = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", false);
                string progId = userChoice.GetValue("Progid", null) as string;
                userChoice.Close();

                RegistryKey key = Registry.ClassesRoot.OpenSubKey(progId + @"\shell\open\command", false);
                string strCommand = key.GetValue(null, null) as string;
                key.Close();
                // The command is split on quotes and its first non-empty piece is kept:
                // "\"C:\b\browser.exe\" %1" gives C:\b\browser.exe.
                string strBrowserExec = strCommand.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries)[0];
                Process.Start(new ProcessStartInfo(strBrowserExec, pURL));
                return true;
            }
            catch (Exception)
            {
                Process.Start(new ProcessStartInfo(pURL));
                return false;
            }
        }

        /// <summary>
        /// Forwards with no arguments and no custom icon.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, null, null);
        }

        /// <summary>
        /// Forwards with no custom icon.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, pArgs, null);
        }

        /// <summary>
        /// Writes a .lnk through the late-bound WScript.Shell COM object. The working directory is
        /// set to the shortcut's own folder, and Arguments and IconLocation are set only when
        /// given. Any failure, including a missing COM class or an unwritable location, returns
        /// false.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs, string pIconLocation)
        {
            try
            {
                // this is a dynamic late-bound VBJScript call, i hate doing it, but we can't reference com libs in this version, so here it is
                object objShell = null;
                object objShortcut = null;
                objShell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                string strPath = System.IO.Path.GetDirectoryName(pShortcutLocation);

                string strFileName = System.IO.Path.GetFileName(pShortcutLocation);
                // Makes the name end in exactly one .lnk: "Desk\App.LNK" and "Desk\App" both
                // become "Desk\App.lnk".
                if (System.IO.Path.GetExtension(strFileName).ToLower() == ".lnk")
                {
                    strFileName = System.IO.Path.GetFileNameWithoutExtension(strFileName);
                }
                strFileName = strFileName + ".lnk";

                string strSaveLoc = System.IO.Path.Combine(strPath, strFileName);

                // The shell's CreateShortcut only builds the shortcut object in memory; nothing
                // reaches disk until Save is invoked.
                objShortcut = objShell.GetType().InvokeMember("CreateShortcut", System.Reflection.BindingFlags.InvokeMethod, null, objShell, new object[] { strSaveLoc });
                objShortcut.GetType().InvokeMember("TargetPath", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { pShortcutTo });
                objShortcut.GetType().InvokeMember("WindowStyle", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { 1 }); // Set WindowStyle to normal, just like explorer right-click menu
                objShortcut.GetType().InvokeMember("Description", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { pShortcutDescription });
                objShortcut.GetType().InvokeMember("WorkingDirectory", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { strPath });
                if (!String.IsNullOrEmpty(pArgs))
                {
                    objShortcut.GetType().InvokeMember("Arguments", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { pArgs });
                }
                if (!string.IsNullOrEmpty(pIconLocation))
                {
                    objShortcut.GetType().InvokeMember("IconLocation", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { pIconLocation });
                }
                objShortcut.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, objShortcut, null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the shortcut through WScript.Shell's CreateShortcut, replaces only IconLocation
        /// (given as "path,index") and saves it; any failure returns false.
        /// </summary>
        public static bool ModifyShortcutIcon(string pShortcutPath, string pIconPathWithIndex)
        {
            try
            {
                // Load the shortcut
                object objShell = null;
                object objShortcut = null;
                objShell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                objShortcut = objShell.GetType().InvokeMember("CreateShortcut", System.Reflection.BindingFlags.InvokeMethod, null, objShell, new object[] { pShortcutPath });

                // Modify the icon and save
                objShortcut.GetType().InvokeMember("IconLocation", System.Reflection.BindingFlags.SetProperty, null, objShortcut, new object[] { pIconPathWithIndex });
                objShortcut.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, objShortcut, null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the shortcut's TargetPath read through WScript.Shell, or null on any failure.
        /// </summary>
        public static string ReadShortcut(string pShortcutPath)
        {
            try
            {
                object objShell = null;
                object objShortcut = null;
                objShell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                objShortcut = objShell.GetType().InvokeMember("CreateShortcut", System.Reflection.BindingFlags.InvokeMethod, null, objShell, new object[] { pShortcutPath });
                return objShortcut.GetType().InvokeMember("TargetPath", System.Reflection.BindingFlags.GetProperty, null, objShortcut, null) as string;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Lock held by GetFullPath for as long as it changes the process-wide current directory.
        /// </summary>
        private static object SYNC_ROOT = new object();

        public static void TerminateProcessTree(Process pProcess)
        {
            TerminateProcessTree(pProcess, null);
        }

        /// <summary>
        /// Kills a process tree depth-first. Each candidate process, either all processes or only
        /// those named pChildProcToKill, has its parent ID read through NtQueryInformationProcess
        /// with class 0, basic information. Each child of pProcess is handled by recursion before
        /// pProcess is killed, so with a name given only descendants reached through same-named
        /// processes are found. Processes that cannot be queried are skipped. An exception from
        /// pProcess.Kill, for example when the process has already exited, reaches the caller.
        /// </summary>
        public static void TerminateProcessTree(Process pProcess, string pChildProcToKill)
        {
            Process[] procs = null;

            // If the specific child process name is null, check all.
            if (pChildProcToKill == null)
                procs = Process.GetProcesses();
            // Otherwise, only check the specific name.
            else
            {
                try { procs = Process.GetProcessesByName(pChildProcToKill); }
                catch { }
            }

            if (procs != null)
            {
                foreach (Process oChildProcess in procs)
                {
                    // Check if this is a parent of our spawned renderer
                    Ntdll.PROCESS_BASIC_INFORMATION pbi = new Ntdll.PROCESS_BASIC_INFORMATION();

                    try
                    {
                        uint uiRetSize;
                        Ntdll.NtQueryInformationProcess(oChildProcess.Handle, 0, ref pbi, (uint)Marshal.SizeOf(pbi), out uiRetSize);  // Crashes when trying to read invalid process (Adobe Acrobat is the culprit)
                        if ((int)pbi.InheritedFromUniqueProcessId == pProcess.Id)
                        {
                            Win32Util.TerminateProcessTree(oChildProcess, pChildProcToKill);    // Recursive
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Every listed process object is disposed after its check, including one
                        // that was just passed to the recursive call and killed there.
                        oChildProcess.Dispose();
                    }
                }
            }

            // Parent's dead, and all of its children are as well.  Note that the parent
            // may not have been our spawned renderer, in which case this function
            // was called recursively by TerminateProcessTree via NtQueryInformationProcess
            pProcess.Kill();
        }


    }

    /// <summary>
    /// Adapts System.Diagnostics.Stopwatch to IStopwatch by forwarding each member; a new instance
    /// starts stopped at zero.
    /// </summary>
    public class WinStopwatch : IStopwatch
    {
        private Stopwatch _stopwatch;

        public WinStopwatch()
        {
            _stopwatch = new Stopwatch();
        }

        public long ElapsedMilliseconds
        {
            get { return _stopwatch.ElapsedMilliseconds; }
        }

        public void Start()
        {
            _stopwatch.Start();
        }

        public void Stop()
        {
            _stopwatch.Stop();
        }

        public void Reset()
        {
            _stopwatch.Reset();
        }

        public void Restart()
        {
            _stopwatch.Restart();
        }
    }


    /// <summary>
    /// Adapts a Windows Forms timer to ISynchronousTimer; its ticks arrive through the message loop
    /// of the thread that created it, so a thread without a message loop gets no Tick.
    /// </summary>
    public class WinSynchronousTimer : ISynchronousTimer, IDisposable
    {
        public event EventHandler Tick;
        private System.Windows.Forms.Timer m_oTimer;
        private bool m_bDisposed;

        public WinSynchronousTimer()
        {
            m_oTimer = new System.Windows.Forms.Timer();
            m_oTimer.Tick += new EventHandler(m_oTimer_Tick);
            m_bDisposed = false;
        }

        /// <summary>
        /// Raises Tick again with this wrapper as sender; with no subscribers it does nothing.
        /// </summary>
        void m_oTimer_Tick(object sender, EventArgs e)
        {
            if (Tick != null)
                Tick(this, e);
        }

        /// <summary>
        /// Disposes the inner timer at finalization when Dispose was not called first.
        /// </summary>
        ~WinSynchronousTimer()
        {
            if (!m_bDisposed)
                Dispose();
        }

        /// <summary>
        /// Milliseconds between ticks, passed straight to the Forms timer, which rejects values
        /// below 1.
        /// </summary>
        public int Interval
        {
            get { return m_oTimer.Interval; }
            set { m_oTimer.Interval = value; }
        }

        public object Tag
        {
            get { return m_oTimer.Tag; }
            set { m_oTimer.Tag = value; }
        }

        public bool Enabled
        {
            get { return m_oTimer.Enabled; }
            set { m_oTimer.Enabled = value; }
        }

        public void Start()
        {
            m_oTimer.Start();
        }

        public void Stop()
        {
            m_oTimer.Stop();
        }

        /// <summary>
        /// Sets the flag first so the finalizer skips its own Dispose call.
        /// </summary>
        public void Dispose()
        {
            m_bDisposed = true;
            m_oTimer.Dispose();
        }
    }

    /// <summary>
    /// Exposes a raw window handle as both a Windows Forms IWin32Window and the core's IWindow; the
    /// wrapper only stores the handle and never destroys the window.
    /// </summary>
    public class WinWrapper : IWin32Window, IWindow
    {
        IntPtr hwnd;
        public WinWrapper(IntPtr handle)
        {
            hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return hwnd; }
        }
    }
}

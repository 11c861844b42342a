#region Using directives

using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.AccessControl;
using System.Security.Permissions;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Windows.Utilities.Interop;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Interop;
using TreeNodeExplorer = Mirilix.Utilities.Windows.TreeNodeExplorer;

#endregion

namespace Mirilix.Windows.Utilities
{
    public class Win32Util
    {
        public static bool IsX64
        {
            get
            {
                // The following is a little indirect but works since 64-bit applications
                // require a 64-bit platform to run:
                return (IntPtr.Size == 8);
            }
        }
        /// <summary>
        /// Cached for the process lifetime; the product folder is read once and not recomputed if
        /// the registry changes later.
        /// </summary>
        private static string s_ProgramDataProductFolder = null;

        public static string ProgramDataProductFolder
        {
            get
            {
                // A null or empty cache triggers the lookup, so a registry read only happens until
                // a non-empty path has been stored.
                if (string.IsNullOrEmpty(s_ProgramDataProductFolder))
                {
                    // You can use CommonApplicationData for both Vista and XP
                    string commonAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // IsQ decides the layout: when true, the folder is the company folder alone;
                    // otherwise it carries the product name and the "2019" year segment.
                    if (IsQ())
                        s_ProgramDataProductFolder = Path.Combine(commonAppDataFolder, "Mirilix Software");
                    else
                        s_ProgramDataProductFolder = Path.Combine(commonAppDataFolder, string.Format("Mirilix Software\\Mirilix Revu\\{0}", "2019"));
                }
                return s_ProgramDataProductFolder;
            }
        }

        /// <summary>
        /// Returns true only when the 2019 Plugins key exists and its PrimaryCode value equals 400;
        /// a missing key, a missing value (defaulting to 0) or any read or cast failure gives
        /// false.
        /// </summary>
        public static bool IsQ()
        {
            bool b = false;

            try
            {
                RegistryKey rkSettings = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\2019\\Plugins", false);
                if (rkSettings != null)
                {
                    // The cast throws if PrimaryCode is stored as something other than a DWORD;
                    // the catch below turns that into false, and the key is then left unclosed.
                    int iPrimaryCode = (int)rkSettings.GetValue("PrimaryCode", 0);
                    rkSettings.Close();
                    b = ((int)(iPrimaryCode) == 400);
                }
            }
            catch
            {
            }

            return b;
        }
    
        /// <summary>
        /// Builds the "Revu" subfolder of the InstallFolder recorded for the given year, e.g.
        /// "C:\Prog\Zal\" becomes "C:\Prog\Zal\Revu". Returns an empty string when the key is
        /// absent or reading fails.
        /// </summary>
        public static string GetAlternateSystem32DllFolder(string revuYear = "2019")
        {
            string revuAlternateFolder = "";
            try
            {
                string revSysFolder = "Revu";
                string alternateDllFolder = string.Format("Software\\Mirilix Software\\{0}", revuYear);
                RegistryKey rkSettings = Registry.LocalMachine.OpenSubKey(alternateDllFolder, false);
                if (rkSettings != null)
                {
                    // An absent or empty InstallFolder value leaves the result "".
                    revuAlternateFolder = (string)rkSettings.GetValue("InstallFolder", "");
                    rkSettings.Close();
                    // The separator check keeps exactly one backslash between the install folder
                    // and "Revu" whether or not the registry value ends with one.
                    if (revuAlternateFolder.EndsWith("\\"))
                        revuAlternateFolder = revuAlternateFolder + revSysFolder;
                    else if (revuAlternateFolder.Length > 0)
                        revuAlternateFolder = revuAlternateFolder + "\\" + revSysFolder;
                }
            }               
            catch { }

            return revuAlternateFolder;
        }

        /// <summary>
        /// Returns an empty string on success and a diagnostic message on failure; it never throws
        /// for a failed SetDllDirectory call.
        /// </summary>
        public static string SetAlternateSystem32DllFolder()
        {
            // NOTE: Calling this method is required to access dlls in an alternate folder, the
            // Revu system folder of the installed version; otherwise dlls may be loaded from an
            // older install's folder.

            string revuAlternateFolder = GetAlternateSystem32DllFolder("2019");
            // An empty folder means the registry key or its InstallFolder could not be read, so the
            // DLL directory is left unchanged and the message below is returned.
            if (!string.IsNullOrEmpty(revuAlternateFolder))
            {   
                // .NET already internally sets the dll search order:
                // ----------------------------------------------------
                //    1. The directory from which the application loaded.
                //    2. The current directory.
                //    3. The system directory. Use the GetSystemDirectory function to get the path of this directory.
                //    4. The 16-bit system directory. There is no function that obtains the path of this directory, but it is searched.
                //    5. The Windows directory. Use the GetWindowsDirectory function to get the path of this directory.
                //    6. The directories that are listed in the PATH environment variable.
                //
                // Therefore, we make a Kernel32.SetDllDirectory() call to add the folder:
                if(!Kernel32.SetDllDirectory(revuAlternateFolder))
                {
                    // The error code must be read right after the failed call, before any other
                    // interop call can overwrite the last Win32 error.
                    int errorCode = Marshal.GetLastWin32Error();
                    string errorMessage = new Win32Exception(errorCode).Message;

                    // Do it a second time in case the first call did not take effect:
                    Thread.Sleep(5);

                    // The message reports the first call's error even when the retry succeeds, so
                    // a non-empty return does not by itself mean the directory is unset.
                    bool retryGood = Kernel32.SetDllDirectory(revuAlternateFolder);
                    return  string.Format("Kernel32.SetDllDirectory() failed.  Error code: {0}, Message: {1}, Retry worked: {2}", errorCode, errorMessage, retryGood ? "yes" : "no");
                }
                else
                {
                    // Do it a second time in case the first call did not take effect:
                    Thread.Sleep(5);
                    // The second call's result is ignored; the first call already succeeded.
                    Kernel32.SetDllDirectory(revuAlternateFolder);
                }
            }
            else
            {
                return "Kernel32.SetDllDirectory() failed.  InstallFolder key could not be read from registry.";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the path from one folder to another as a backslash-separated relative path, or
        /// null if either argument is not an absolute URI or anything throws. Both inputs are
        /// treated as folders.
        /// </summary>
        public static string PathRelativePathTo(string pPathFrom, string pPathTo)
        {
            // The System.IO.Path built in class can't help us here,
            // so we turn to Uri to do the dirty work.
            try
            {
                Uri pathFrom;
                Uri pathTo;

                // Adding a trailing separator makes MakeRelativeUri treat the last segment as a
                // folder rather than a file, which changes how the relative path is computed.
                string strDelimiter = new string(Path.DirectorySeparatorChar, 1);
                if (!pPathFrom.EndsWith(strDelimiter))
                    pPathFrom += strDelimiter;

                if (!pPathTo.EndsWith(strDelimiter))
                    pPathTo += strDelimiter;

                if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out pathFrom))
                    return null;

                if (!Uri.TryCreate(pPathTo, UriKind.Absolute, out pathTo))
                    return null;

                // MakeRelativeUri produces percent-escaped, slash-separated text; the slashes are
                // turned into backslashes and the text decoded so names with spaces come back
                // readable.
                string retVal = WebUtil.BBUrlDecode(pathFrom.MakeRelativeUri(pathTo).OriginalString.Replace('/', '\\'));
                // When the two paths share no root, such as different drives, the relative URI is
                // a full file URI; stripping the five characters of "file:" leaves the remaining
                // backslash path.
                if (retVal.ToLower().StartsWith("file:\\"))
                    retVal = retVal.Substring(5);
                return retVal;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces each invalid file name character with '_' in place and returns true if anything
        /// changed. Path separators are among the invalid characters, so this is meant for single
        /// names, not full paths.
        /// </summary>
        public static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
        {
            char[] invalidChars = Path.GetInvalidFileNameChars();
            string origPath = pFilePath;

            pFilePath = new string((from c in pFilePath
                                    select (invalidChars.Contains(c)) ? '_' : c
                              ).ToArray());

            return (pFilePath != origPath);
        }

        /// <summary>
        /// Resolves pPath against the base folder pPathFrom. A rooted pPath is returned as given,
        /// and a non-file absolute URI comes back with backslashes turned into slashes. Null is
        /// returned for empty input or input with invalid path characters.
        /// </summary>
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            if (string.IsNullOrEmpty(pPathFrom) ||
                string.IsNullOrEmpty(pPath) ||
                pPathFrom.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
                pPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return null;
            }

            if (System.IO.Path.IsPathRooted(pPath))
            {
                return pPath;
            }

            // Syncronize access to the directory so we don't have the working
            // directory thrown off by a parallel operation
            lock (SYNC_ROOT)
            {
                // The current directory is process-wide, so it is saved here and restored in the
                // finally block even when resolution fails.
                string origPath = Directory.GetCurrentDirectory();
                try
                {
                    // Check to see if we already have a URI
                    string strAdjustedPath = pPath.Replace('\\', '/');
                    Uri relFileURI = null;
                    // Backslashes are swapped for slashes first so an absolute URI written with
                    // backslashes is still recognised.
                    if (Uri.TryCreate(strAdjustedPath, UriKind.Absolute, out relFileURI))
                    {
                        if (!relFileURI.IsFile)
                        {
                            return strAdjustedPath;
                        }
                    }

                    // For file URIs the local path is resolved instead of the URI text, so escaped
                    // characters are decoded.
                    string strFileName = (relFileURI != null && relFileURI.IsFile) ? relFileURI.LocalPath : pPath;
                    
                    // GetFullPath resolves against the current directory, so it is pointed at the
                    // base folder for this one call. This throws when the folder does not exist,
                    // which sends control to the URI fallback.
                    Directory.SetCurrentDirectory(pPathFrom);

                    string fullPath = System.IO.Path.GetFullPath(strFileName);
                    Directory.SetCurrentDirectory(origPath);
                    return fullPath;
                }
                catch
                {
                    try
                    {
                        // Without a trailing backslash, the Uri combine below would replace the
                        // base's last segment instead of appending to it.
                        if (!pPathFrom.EndsWith("\\"))
                        {
                            pPathFrom += "\\";
                        }
                        Uri baseUri = null;
                        if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out baseUri))
                        {
                            return pPath;
                        }

                        // Using UriKind.Relative rather than UriKind.RelativeOrAbsolute since
                        // we already checked for fully qualified URL above and network share
                        // locations are CASE SENSITIVE within the URI class.
                        Uri relURI = null;
                        // Any path that is not a valid relative URI is handed back unchanged, as
                        // are all failures in this fallback.
                        if (!Uri.TryCreate(pPath, UriKind.Relative, out relURI))
                        {
                            return pPath;
                        }

                        Uri retVal = new Uri(baseUri, relURI);
                        // AbsolutePath omits the host, so UNC results are rebuilt with "\\" plus
                        // the host in front.
                        string path = retVal.AbsolutePath;

                        // If we are a UNC path, we need to add our host dude
                        if (retVal.IsUnc)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(@"\\");
                            sb.Append(retVal.Host);
                            sb.Append(path);
                            path = sb.ToString();
                        }
                        return WebUtil.BBUrlDecode(path.Replace('/', '\\'));
                    }
                    catch
                    {
                        return pPath;
                    }
                }
                finally
                {
                    // Restores the directory only when it differs, which covers the early return
                    // and the exception paths.
                    if (Directory.GetCurrentDirectory() != origPath)
                        Directory.SetCurrentDirectory(origPath);
                }
            }
        }

        /// <summary>
        /// Takes an absolute path or file name based on the base directory and converts it into a
        /// relative path.
        /// </summary>
        /// <param name="pPathFrom">The base directory to path relative to</param>
        /// <param name="pPath">The absolute path or file to convert</param>
        /// <returns>The relative path</returns>
        public static string GetRelativePath(string pPathFrom, string pPath)
        {
            string fullPath = GetFullPath(pPathFrom, pPath);
            if (fullPath == null)
            {
                return null;
            }

            // Now convert the full path to relative
            string fileName = Path.GetFileName(fullPath);
            string dirName = Path.GetDirectoryName(fullPath);
            string pathRelative = PathRelativePathTo(pPathFrom, dirName);
            if (pathRelative == null)
            {
                return null;
            }

            return Path.Combine(pathRelative, fileName);
        }

        /// <summary>
        /// Determines whether a path is relative or not.  This function will check the format of the URL
        /// to determine whether it is indeed an absolute or a relative path without needing to know the
        /// working directory of the code.
        /// </summary>
        /// <param name="pFileName">The path to evaluate</param>
        /// <returns>True when the path is relative, false otherwise</returns>
        public static bool IsRelative(string pFileName)
        {
            if (string.IsNullOrEmpty(pFileName))
                return false;

            if (Path.IsPathRooted(pFileName))
            {
                // The Path.IsPathRooted function returns true for all the following:
                //      ["C:\\"] [true]
                //      ["C:"] [true]
                //
                // and false for all the following:
                //      ["\\"] [false]
                //      [""] [false]
                //
                // We need more explicit results, so we will include the first condition like follows:
                const int driveLetterPos = 1;
                const int slashPos = 2;
                // A rooted path like "C:foo" (drive with no backslash or slash) is drive-relative,
                // so it counts as relative. "C:" alone, "C:\x", "C:/x" and "\x" count as absolute.
                if (pFileName.Length > slashPos)
                {
                    if (pFileName[driveLetterPos] == ':')
                    {
                        if (pFileName[slashPos] != '\\' && pFileName[slashPos] != '/')
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            try
            {
                // First evaluate using the System
                Uri fileURI = new Uri(pFileName, UriKind.RelativeOrAbsolute);
                if (fileURI.IsAbsoluteUri)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        public static bool IsUNCPath(string pPath)
        {
            // Throws if pPath is null. Only the leading "\\" is checked, so "\\?\" device paths
            // also count.
            return pPath.StartsWith("\\\\");
        }

        /// <summary>
        /// Compares two paths - normalizes forward and backslashes, case insensitive
        /// and will handle specail cases like root directories
        /// </summary>
        public static bool ComparePaths(string pPath1, string pPath2)
        {
            // Normalize our file paths and convert to lowercase
            string path1 = Path.Combine(pPath1.ToLower().Replace('/', '\\'), "x");
            string path2 = Path.Combine(pPath2.ToLower().Replace('/', '\\'), "x");

            return (path1 == path2);
        }

        public static bool LaunchURLInNewWindow(string pURL)
        {
            try
            {
                // mailto links go to the shell's registered handler directly instead of being
                // passed to the browser.
                if (pURL.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                {
                    Process.Start(new ProcessStartInfo(pURL));
                    return true;
                }

                // The user's chosen http handler ProgId leads to its open command; any missing key
                // or value throws a NullReferenceException that falls into the shell fallback
                // below.
                RegistryKey rkDefaultApp = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", false);
                string strProgId = rkDefaultApp.GetValue("Progid") as string;
                rkDefaultApp.Close();

                rkDefaultApp = Registry.ClassesRoot.OpenSubKey(strProgId + @"\shell\open\command", false);
                string strCommand = rkDefaultApp.GetValue(null) as string;
                rkDefaultApp.Close();

                // Takes the first quote-delimited piece of the command, which is the executable
                // path when the command starts with a quoted path. The URL is passed as its only
                // argument.
                string path = strCommand.Split(new char[] { '"' }, StringSplitOptions.RemoveEmptyEntries)[0];
                Process.Start(new ProcessStartInfo(path, pURL));
                return true;
            }
            catch (Exception)
            {
                // reverting to old method of creating new window.
                Process.Start(new ProcessStartInfo(pURL));
                return false;
            }
        }

        #region Shortcuts
        /// <summary>
        /// Creates a shortcut within the given folder.
        /// </summary>
        /// <param name="pShortcutDescription">The description of the shortcut.</param>
        /// <param name="pShortcutLocation">The shortcut filename (including .lnk).</param>
        /// <param name="pShortcutTo">The target of the shortcut.</param>
        /// <returns>True if successful.</returns>
        public static bool CreateShortcut(
            string pShortcutDescription,
            string pShortcutLocation,
            string pShortcutTo)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, null, null);
        }

        // Overload with pArgs provided
        public static bool CreateShortcut(
            string pShortcutDescription,
            string pShortcutLocation,
            string pShortcutTo,
            string pArgs)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, pArgs, null);
        }

        /// <summary>
        /// Drives the WScript.Shell COM object through late binding, so no interop assembly is
        /// needed. Any failure, including a missing folder or a null location, returns false with
        /// no detail.
        /// </summary>
        public static bool CreateShortcut(
            string pShortcutDescription,
            string pShortcutLocation,
            string pShortcutTo,
            string pArgs,
            string pIconLocation)
        {
            try
            {
                object shell_obj = null;
                object shortcut_obj = null;

                // Create a new Shell instance
                shell_obj = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                // Separate the filename and the path - from this point on CreateShortcut expects a path.
                string shortcutDir = Path.GetDirectoryName(pShortcutLocation);
                string shortcutFile = Path.GetFileName(pShortcutLocation);

                // Get the shortcut name without the .lnk extension.
                if (Path.GetExtension(shortcutFile).ToLower() == ".lnk")
                {
                    shortcutFile = Path.GetFileNameWithoutExtension(shortcutFile);
                }

                // Build shortcut name, append .lnk extension (even if it is already removed).
                string shortcutName = shortcutFile + ".lnk";

                // Combine Directory and shortcut file name.
                string shortcutPath = Path.Combine(shortcutDir, shortcutName);


                // Invoke method and return our Shortcut object
                shortcut_obj = shell_obj.GetType().InvokeMember("CreateShortcut",
                                                                BindingFlags.InvokeMethod,
                                                                null,
                                                                shell_obj,
                                                                new object[] { shortcutPath });

                // Set App to be launched
                shortcut_obj.GetType().InvokeMember("TargetPath",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    shortcut_obj,
                                                    new object[] { pShortcutTo });

                // Normal window when launched
                shortcut_obj.GetType().InvokeMember("WindowStyle",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    shortcut_obj,
                                                    new object[] { 1 });
                // Set shortcut description
                shortcut_obj.GetType().InvokeMember("Description",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    shortcut_obj,
                                                    new object[] { pShortcutDescription });

                // Set the working directory to the directory for the shortcut.
                shortcut_obj.GetType().InvokeMember("WorkingDirectory",
                                                BindingFlags.SetProperty,
                                                null,
                                                shortcut_obj,
                                                new object[] { shortcutDir });

                // If command line args specified then set.
                if (!string.IsNullOrEmpty(pArgs))
                {
                    // Set command line args for App
                    shortcut_obj.GetType().InvokeMember("Arguments",
                                                        BindingFlags.SetProperty,
                                                        null,
                                                        shortcut_obj,
                                                        new object[] { pArgs });
                }

                // If Icon to be used to specified then set.
                if (!string.IsNullOrEmpty(pIconLocation))
                {
                    // Set the icon for the shortcut.
                    shortcut_obj.GetType().InvokeMember("IconLocation",
                                                        BindingFlags.SetProperty,
                                                        null,
                                                        shortcut_obj,
                                                        new object[] { pIconLocation });
                }

                // Call Save method to save the shortcut to filesystem
                shortcut_obj.GetType().InvokeMember("Save",
                                                    BindingFlags.InvokeMethod,
                                                    null,
                                                    shortcut_obj,
                                                    null);
                return true;
            }
            catch { }

            return false;
        }

        /// <summary>
        /// pIconPathWithIndex takes the shell's "path,index" form. Opening with CreateShortcut
        /// loads the existing link, and an absent file is created on Save.
        /// </summary>
        public static bool ModifyShortcutIcon(
            string pShortcutPath,
            string pIconPathWithIndex)
        {
            try
            {
                object shell_obj = null;
                object shortcut_obj = null;

                // Create a new Shell instance
                shell_obj = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                // Invoke method and return our Shortcut object
                shortcut_obj = shell_obj.GetType().InvokeMember("CreateShortcut",
                                                                BindingFlags.InvokeMethod,
                                                                null,
                                                                shell_obj,
                                                                new object[] { pShortcutPath });

                // Set the icon for the shortcut.
                shortcut_obj.GetType().InvokeMember("IconLocation",
                                                    BindingFlags.SetProperty,
                                                    null,
                                                    shortcut_obj,
                                                    new object[] { pIconPathWithIndex });

                // Call Save method to save the shortcut to filesystem
                shortcut_obj.GetType().InvokeMember("Save",
                                                    BindingFlags.InvokeMethod,
                                                    null,
                                                    shortcut_obj,
                                                    null);
                return true;
            }
            catch { }

            return false;
        }

        public static string ReadShortcut(
            string pShortcutPath)
        {
            try
            {
                object shell_obj = null;
                object shortcut_obj = null;

                // Create a new Shell instance
                shell_obj = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                // Invoke method and return our Shortcut object
                shortcut_obj = shell_obj.GetType().InvokeMember("CreateShortcut",
                                                                BindingFlags.InvokeMethod,
                                                                null,
                                                                shell_obj,
                                                                new object[] { pShortcutPath });

                // Get the target of the shortcut.
                return shortcut_obj.GetType().InvokeMember("TargetPath",
                                                    BindingFlags.GetProperty,
                                                    null,
                                                    shortcut_obj,
                                                    null) as string;
            }
            catch { }
            return null;
        }
        #endregion // Shortcuts

        #region Processes
        /// <summary>
        /// Kills the given process and all child processes.
        /// </summary>
        public static void TerminateProcessTree(Process pProcess)
        {
            TerminateProcessTree(pProcess, null);
        }

        /// <summary>
        /// Scans every process, or only those with the given name, reading each one's parent id
        /// through NtQueryInformationProcess. Matching children are killed depth-first before
        /// pProcess itself.
        /// </summary>
        public static void TerminateProcessTree(Process pProcess, string pChildProcToKill)
        {
            Process[] procs = null;

            // All
            if (pChildProcToKill == null)
            {
                procs = Process.GetProcesses();
            }
            // Gets all the processes but isn't completely reliable
            else
            {
                try
                {
                    // With a name filter, only descendants carrying that name are found. A
                    // matching child's own differently-named children are not, since the recursion
                    // keeps the same filter.
                    procs = Process.GetProcessesByName(pChildProcToKill);
                }
                catch { }
            }

            // Tries to kill all children of the process
            if (procs != null)
            {
                foreach (Process child in procs)
                {
                    Ntdll.PROCESS_BASIC_INFORMATION pbi = new Ntdll.PROCESS_BASIC_INFORMATION();

                    try
                    {
                        uint kk;
                        // Information class 0 is basic information; child.Handle throws for
                        // protected or exited processes, and those are skipped by the catch.
                        Ntdll.NtQueryInformationProcess(child.Handle, 0, ref pbi, (uint)Marshal.SizeOf(pbi), out kk);

                        // Parent ids can be reused after the parent exits, so an unrelated process
                        // whose recorded parent id matches may also be killed.
                        if ((int)pbi.InheritedFromUniqueProcessId == pProcess.Id)
                        {
                            TerminateProcessTree(child, pChildProcToKill);
                        }
                    }
                    catch (Exception)
                    {
                        // In case of access denied or something, keep on going
                    }
                    finally
                    {
                        child.Dispose();
                    }
                }
            }

            // Kills the main process
            pProcess.Kill();
        }
        #endregion // Processes

        /// <summary>
        /// Serialises GetFullPath's changes to the process-wide current directory. Code outside
        /// this class that changes the directory is not covered.
        /// </summary>
        private static object SYNC_ROOT = new object();
    }

    #region AddressItem Class

    /// <summary>
    /// Address item
    /// </summary>
    internal class AddressItem
    {
        private TreeNodeExplorer m_oTne;
        private int m_iIndent;
        private bool m_bIsMyComputer;

        public AddressItem(TreeNodeExplorer pTne, int pIndent)
        {
            m_oTne = pTne;
            m_iIndent = pIndent;
            m_bIsMyComputer = false;
        }

        public int Indent
        {
            set { m_iIndent = value; }
        }
        /// <summary>
        /// Returns true if it is, false if it's not
        /// </summary>
        public bool IsMyComputer
        {
            get { return m_bIsMyComputer; }
            set { m_bIsMyComputer = value; }
        }

        public string TreePath
        {
            get { return m_oTne.FullPath; }
        }

        public string FolderPath
        {
            get { return m_oTne.FolderPath; }
        }

        public string FormatedName
        {
            // Two spaces per indent level, e.g. Indent 3 gives six leading spaces.
            get { return new string(' ', m_iIndent * 2) + m_oTne.Text; }
        }

        public string Name
        {
            get { return m_oTne.Text; }
        }

        public TreeNodeExplorer Node
        {
            get { return m_oTne; }
        }

        public override string ToString()
        {
            return ((m_oTne.FullPath) + " - " + m_oTne.Text);
        }
    }
    #endregion
}

using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Mirilix.Core.Utilities.Interop;
using Microsoft.Win32;
using SharedUtilities = Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities
{
    #region Win32Util Fields and Initialization

    /// <summary>
    /// Static helpers for paths, shortcuts, process trees, browser launch and the DLL search
    /// folder. Most methods swallow exceptions and report failure through a null, empty or false
    /// result instead.
    /// </summary>
    public class Win32Util
    {
        // Used for thread synchronization
        private static object SYNC_ROOT = new object();

        // Cached storage for the ProgramDataProductFolder property
        private static string s_ProgramDataProductFolder;

        #region Properties

        /// <summary>
        /// Uses IntPtr.Size to determine if the current process is 64-bit
        /// </summary>
        public static bool IsX64 => IntPtr.Size == 8;

        /// <summary>
        /// Get the folder under ProgramData for this product
        /// </summary>
        public static string ProgramDataProductFolder =>
            string.IsNullOrEmpty(s_ProgramDataProductFolder)
                ? s_ProgramDataProductFolder = IsQ()
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Mirilix Software")
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        $@"Mirilix Software\Mirilix Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}")
                : s_ProgramDataProductFolder;

        /// <summary>
        /// determines if the editionn is Q brand or not.
        /// </summary>
        /// <returns>true if the edition is Q brand.</returns>
        public static bool IsQ()
        {
            // Stays false when the key is missing, the value is absent or any registry call
            // throws, so a read failure counts as not Q.
            bool lbIsQ = false;

            // Check for custom data (Q specific)
            try
            {
                var regKeyPlugins = Registry.LocalMachine.OpenSubKey(
                    "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins",
                    false);
                if (regKeyPlugins != null)
                {
                    // The cast assumes a DWORD value; a value of another type throws
                    // InvalidCastException, which the empty catch turns into false.
                    var lProductCode = (int) regKeyPlugins.GetValue("PrimaryCode", 0);

                    regKeyPlugins.Close();
                    // Only the exact PrimaryCode 400 marks the Q edition.
                    lbIsQ = lProductCode == 400;
                }
            }
            catch
            {
            }

            return lbIsQ;
        }

        #endregion

        #region SetAlternateSystem32DllFolder - Change where Windows first goes to find DLLs

        /// <summary>
        /// Get the alternate System32 DLL folder path from the registry.
        /// </summary>
        /// <param name="revuYear">
        /// Revu year like "14.2".
        /// Pass null if this is a product to read the install path for its own year.</param>
        /// <returns>System32 DLL folder or "" if the key can't be read</returns>
        public static string GetAlternateSystem32DllFolder(string revuYear)
        {
            // Null or empty falls back to this product's own year from the brand worker.
            if (string.IsNullOrEmpty(revuYear))
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;

            string lsAppPath = "";

            try
            {
                string lsAppName = "Revu";

                string lsRevuRegPath = $@"Software\Mirilix Software\{revuYear}";

                // A missing key leaves lsAppPath as "", which callers read as failure.
                RegistryKey regKeyThisRevuYear = Registry.LocalMachine.OpenSubKey(lsRevuRegPath, false);

                if (regKeyThisRevuYear != null)
                {
                    // A non-string InstallFolder value throws on the cast and also ends with "".
                    lsAppPath = (string) regKeyThisRevuYear.GetValue("InstallFolder", "");
                    regKeyThisRevuYear.Close();

                    // Appends the app folder with exactly one separator, so "C:\Prog\" and
                    // "C:\Prog" both give "C:\Prog\Revu".
                    if (lsAppPath.EndsWith("\\"))
                        lsAppPath += lsAppName;
                    else if (lsAppPath.Length > 0)
                        lsAppPath = lsAppPath + "\\" + lsAppName;
                }
            }
            catch
            {
            }

            return lsAppPath;
        }


        /// <summary>
        /// This is a popular security-related feature. Instead of letting Windows check the current directory
        /// and the PATH for DLLs, it first looks in the specified directory (W7 or greater). This is most valuable
        /// for DLLs that can't be verified because they lack a digital signature or a manifest.
        /// </summary>
        /// <returns>An empty string if the API call was successful, otherwise an error message</returns>
        public static string SetAlternateSystem32DllFolder()
        {
            // Returns "" for success and an error message for every failure, so callers test with
            // string.IsNullOrEmpty.
            string lsAppPath = GetAlternateSystem32DllFolder(null);

            if (!string.IsNullOrEmpty(lsAppPath))
            {
                if (!Kernel32.SetDllDirectory(lsAppPath))
                {
                    // Get a friendly error message, then wait a tiny bit and retry the API call
                    int iErrorCode = Marshal.GetLastWin32Error();
                    // The error code is read straight after the failing call, before Sleep or the
                    // retry can overwrite the last Win32 error.
                    string sErrorMessage = new Win32Exception(iErrorCode).Message;
                    Thread.Sleep(5);

                    // The retry result is only reported; the method still returns an error message
                    // even when the retry works.
                    bool bRetry = Kernel32.SetDllDirectory(lsAppPath);

                    return
                        $"Kernel32.SetDllDirectory() failed.  Error code: {iErrorCode}, Message: {sErrorMessage}, Retry worked: {(bRetry ? "yes" : "no")}";
                }

                // Give the thread a bit of a rest
                Thread.Sleep(5);

                // After a successful call the same folder is set a second time; the result of this
                // call is not checked.
                Kernel32.SetDllDirectory(lsAppPath);
            }
            else
            {
                // Reached when the registry read gave "", including when the key is missing or the
                // read throws.
                return "Kernel32.SetDllDirectory() failed.  InstallFolder key could not be read from registry.";
            }

            return string.Empty;
        }

        #endregion

        #region PathRelativePathTo - Converts an absolute path to a path relative to a specified path

        /// <summary>
        /// Converts an absolute path to a path relative to a specified path.
        /// The From path must exist either on file or web server for this to work.
        /// </summary>
        /// <param name="pPathFrom">Path from which you want to see relative path</param>
        /// <param name="pPathTo">Path to which you want to see relative path</param>
        /// <returns>The relative path string or null if an error occurs</returns>
        public static string PathRelativePathTo(string pPathFrom, string pPathTo)
        {
            // Any exception, including a null argument, gives null rather than propagating.
            try
            {
                // Only the platform separator is appended, so both inputs are treated as folders
                // when the Uris are built.
                char separator = new string(Path.DirectorySeparatorChar, 1).ToCharArray()[0];

                // MakeRelativeUri resolves against the last segment, so without the trailing
                // separator the final folder of pPathFrom would be dropped.
                if (!pPathFrom.EndsWith(separator.ToString())) pPathFrom += separator;

                if (!pPathTo.EndsWith(separator.ToString())) pPathTo += separator;

                // MakeRelativionUri returns the relative path.
                if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out var sourceUri)) return null;
                // Relative inputs fail TryCreate with UriKind.Absolute and give null.
                if (!Uri.TryCreate(pPathTo, UriKind.Absolute, out var targetUri)) return null;

                // Targets on another drive or host give an absolute "file:" Uri, not a relative
                // one.
                var relativeUri = sourceUri.MakeRelativeUri(targetUri);

                // Converts Uri slashes back to Windows separators and undoes percent-encoding,
                // such as %20 to a space.
                var relativeString =
                    SharedUtilities.WebUtil.BBUrlDecode(relativeUri.OriginalString.Replace('/', '\\'));

                //Fix our UNC path
                if (relativeString.ToLower().StartsWith("file:\\"))
                    relativeString = relativeString.Substring(5);

                // The result keeps the trailing separator added above, for example "..\Other\".
                return relativeString;
            }
            catch
            {
                return null;
            }
        }

        #endregion

        #region RemoveInvalidFilenameCharacters - Replace any invalid file name characters with underscore.

        /// <summary>
        ///     Replace any invalid file name characters from the file name with underscore.
        ///     Returns true if any characters were replaced.
        ///     This works with all characters supported by Windows, including Unicode
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        public static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
        {
            // Keeps the input so the return value reports whether any character changed.
            var oldFilePath = pFilePath;

            // get a list of invalid characters
            var invalidChars = Path.GetInvalidFileNameChars();

            // Replaces one for one, so the length is unchanged; separators and ':' are in the
            // invalid set, so pass a name, not a full path.
            pFilePath = new string(pFilePath.Select((c, i) => invalidChars.Contains(c) ? '_' : c).ToArray());

            return pFilePath != oldFilePath;
        }

        #endregion

        #region GetFullPath - Returns an absolute path given a relative

        /// <summary>
        /// Returns an absolute path given a relative
        /// </summary>
        /// <param name="pPathFrom">Path from which you want to see absolute path</param>
        /// <param name="pPath">File system or web path to be converted to absolute path.</param>
        /// <returns></returns>
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            // Null, empty or invalid-character input gives null; later failures return pPath
            // unchanged instead.
            if (string.IsNullOrEmpty(pPathFrom) ||
                string.IsNullOrEmpty(pPath) ||
                pPathFrom.IndexOfAny(Path.GetInvalidPathChars()) >= 0 ||
                pPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return null;

            // Rooted paths are returned as given, without normalisation.
            if (Path.IsPathRooted(pPath))
                return pPath;

            // The current directory is process wide, so the lock keeps two callers from changing
            // it at the same time. Code that does not take this lock can still see the temporary
            // change.
            lock (SYNC_ROOT)
            {
                // Saved so the finally block can restore the original directory on every exit
                // path.
                var lsCwd = Directory.GetCurrentDirectory();
                try
                {
                    // Forward slashes let inputs such as "http:\\host" parse as web Uris.
                    string incoming_path = pPath.Replace('\\', '/');

                    Uri original_uri = null;

                    // Absolute non-file Uris, such as http links, come back with slashes, not
                    // resolved against pPathFrom.
                    if ((Uri.TryCreate(incoming_path, UriKind.Absolute, out original_uri)) && (!original_uri.IsFile))
                        return incoming_path;
                    string path_to_use = ((original_uri != null) && (original_uri.IsFile)) ? original_uri.LocalPath : pPath;

                    // Path.GetFullPath resolves relative paths against the current directory, so
                    // it is pointed at pPathFrom first. This throws if pPathFrom does not exist.
                    Directory.SetCurrentDirectory(pPathFrom);

                    var lsFullPath = Path.GetFullPath(path_to_use);

                    Directory.SetCurrentDirectory(lsCwd);

                    return lsFullPath;
                }
                catch
                {
                    // Fallback when the directory switch fails, for example on a missing folder,
                    // by combining Uris without touching the disk.
                    try
                    {
                        // Without the trailing separator the Uri combine would replace the last
                        // folder of pPathFrom instead of descending into it.
                        if (!pPathFrom.EndsWith("\\")) pPathFrom += "\\";

                        if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out var outSpecifiedPath))
                            return pPath;

                        if (!Uri.TryCreate(pPath, UriKind.Relative, out var outRelativePath))
                            return pPath;

                        var fileURI = new Uri(outSpecifiedPath, outRelativePath);
                        var absolutePath = fileURI.AbsolutePath;

                        // AbsolutePath leaves out the host of a UNC Uri, so "\\host" is put back
                        // in front.
                        if (fileURI.IsUnc)
                        {
                            var result = new StringBuilder();

                            result.Append(@"\\");
                            result.Append(fileURI.Host);
                            result.Append(absolutePath);

                            absolutePath = result.ToString();
                        }

                        // Decodes escapes such as %20 that the Uri added and restores backslashes.
                        return SharedUtilities.WebUtil.BBUrlDecode(absolutePath.Replace('/', '\\'));
                    }
                    catch
                    {
                        return pPath;
                    }
                }
                finally
                {
                    // Runs on every exit, including the early return of a web Uri, which happens
                    // before the directory is changed.
                    if (Directory.GetCurrentDirectory() != lsCwd) Directory.SetCurrentDirectory(lsCwd);
                }
            }
        }

        #endregion

        #region GetRelativePath - Returns a path relative to another path

        /// <summary>
        /// Returns a path relative to another path.
        /// pPath must exist.
        /// </summary>
        /// <param name="pPathFrom"></param>
        /// <param name="pPath"></param>
        /// <returns></returns>
        public static string GetRelativePath(string pPathFrom, string pPath)
        {
            // calculate absolute paths
            var lsTmpAbsolutePath = GetFullPath(pPathFrom, pPath);
            // Null only for empty or invalid input; an unresolvable path comes back as pPath and
            // goes on from here.
            if (lsTmpAbsolutePath == null)
                return null;

            // The file name is split off because PathRelativePathTo treats both of its arguments
            // as folders.
            var lsFileName = Path.GetFileName(lsTmpAbsolutePath);
            var lsNewAbsolutePath = Path.GetDirectoryName(lsTmpAbsolutePath);

            // remove the filename from the absolute paths
            var lsRelativePath = PathRelativePathTo(pPathFrom, lsNewAbsolutePath);
            // Null when either folder path is not absolute or the conversion throws.
            if (lsRelativePath == null)
                return null;

            return Path.Combine(lsRelativePath, lsFileName);
        }

        #endregion

        #region IsRelative - Converts from absolute or relative URLs to full relative file names

        /// <summary>
        /// Convert from absolute or relative URLs to full relative file names
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public static bool IsRelative(string pFileName)
        {
            // Returns true for plain relative paths and for drive-relative paths such as
            // "C:file.txt"; false for empty input, full paths and absolute Uris.
            if (string.IsNullOrEmpty(pFileName)) return false;

            if (Path.IsPathRooted(pFileName))
            {
                // "C:foo" is rooted but relative to that drive's current folder, so it counts as
                // relative; "C:\foo" does not.
                if ((pFileName.Length > 2) && (pFileName[1] == ':') && (pFileName[2] != '\\') && (pFileName[2] != '/')) return true;

                return false;
            }

            try
            {
                var lUri = new Uri(pFileName, UriKind.RelativeOrAbsolute);

                if (lUri.IsAbsoluteUri) return false;
            }
            catch
            {
                // Text the Uri parser rejects counts as not relative.
                return false;
            }

            return true;
        }

        #endregion

        #region IsUNCPath - Check if a file path is a UNC path

        /// <summary>
        /// Check if a file path is a UNC path - the assumption is that the path is already a verified
        /// absolute file path - so that no checking is done to ensure that the path points to a real file name.
        /// </summary>
        /// <param name="pPath"></param>
        /// <returns></returns>
        public static bool IsUNCPath(string pPath)
        {
            // Throws on null; "\\?\" device paths also match.
            return pPath.StartsWith(@"\\");
        }

        #endregion Utility Methods

        #region ComparePaths - Check if two paths point to the same location

        /// <summary>
        /// Compares two paths to see if they point to the same file/directory.
        /// </summary>
        /// <param name="pPath1"></param>
        /// <param name="pPath2"></param>
        /// <returns></returns>
        public static bool ComparePaths(string pPath1, string pPath2)
        {
            // Appending a file name makes "C:\a" and "C:\a\" combine to the same string. The
            // comparison is lower-case text only, so "C:\a\..\a" and a mapped drive do not match
            // their equivalents.
            var file1 = Path.Combine(pPath1.ToLower().Replace('/', '\\'), "x");
            var file2 = Path.Combine(pPath2.ToLower().Replace('/', '\\'), "x");

            return file1 == file2;
        }

        #endregion

        #region LaunchURLInNewWindow - Try to launch in non-IE browser (slow method)

        /// <summary>
        /// Returns true when a browser or mail client was started. False means the URL went to the
        /// shell as a last resort, which can still throw.
        /// </summary>
        public static bool LaunchURLInNewWindow(string pURL)
        {
            // This method launches the configured shell browser and navigates to the URL

            try
            {
                // mailto links go straight to the shell so the default mail client handles them.
                if (pURL.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                {
                    // this should launch mail clients
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(pURL));
                    return true;
                }

                // current user first
                RegistryKey oBaseKey1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(
                        @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice"
                        , false);
                // Throws NullReferenceException if the UserChoice key is missing, which sends
                // control to the shell fallback.
                string sName1 = oBaseKey1.GetValue("Progid", null) as String;
                oBaseKey1.Close();

                // The ProgId's open command gives the browser executable to launch.
                RegistryKey oBaseKey2 = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(sName1 + @"\shell\open\command", false);
                // Reads the key's default value, which holds the command line.
                string lFileName = oBaseKey2.GetValue(null, null) as string;
                oBaseKey2.Close();

                // Splits file in .exe and argument part. If exe is inside quotes, remove them.
                string[] values = lFileName.Split(new Char[] { '"' }, StringSplitOptions.RemoveEmptyEntries);
                // For "\"C:\b\x.exe\" -url \"%1\"" this gives C:\b\x.exe. An unquoted command
                // keeps its arguments attached here.
                lFileName = values[0];

                // the URL is passed as one quoted argument
                string lArguments = "\"" + pURL.Replace("\"", "%22") + "\"";

                //launch it
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lFileName, lArguments));

                //leave this at the end of this function.
                return true;
            }
            catch (Exception)
            {
            }

            // last resort - try to launch IE or something as a last measure
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(pURL));

            // Reached only after the registry route threw, so false tells callers the fallback was
            // used.
            return false;
        }

        #endregion LaunchURLInNewWindow

        #region CreateShortcut - Create a shortcut in the file system

        /// <summary>
        /// Creates the shortcut with no arguments and no custom icon.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation,
            string pShortcutTo)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, null,
                null);
        }

        /// <summary>
        /// Creates the shortcut with arguments but no custom icon.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation,
            string pShortcutTo, string pArgs)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, pArgs,
                null);
        }

        /// <summary>
        /// Any failure, including a missing WScript.Shell, gives false. The ".lnk" extension is
        /// added when it is missing.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation,
            string pShortcutTo, string pArgs, string pIconLocation)
        {
            try
            {
                // Using reflection instead of referencing IWshRuntimeLibrary.IWshShortcut
                // because the automatically generated IWshRuntimeLibrary class does not
                // function correctly.  Automatically generated code specifies WshShortcut.CreateShortcut
                // function as a property (error) rather than a method (correct).

                object shell = null;
                object shortcut = null;

                shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                var shortcutFolder = Path.GetDirectoryName(pShortcutLocation);
                var shortcutName = Path.GetFileName(pShortcutLocation);

                // Strips an existing ".lnk" in any case so the name never ends up as "x.lnk.lnk".
                if (Path.GetExtension(shortcutName).ToLower() == ".lnk")
                    shortcutName = Path.GetFileNameWithoutExtension(shortcutName);

                var lnkFileName = shortcutName + ".lnk";
                var fullShortcutName = Path.Combine(shortcutFolder, lnkFileName);

                // CreateShortcut loads the file if it exists or starts a new one; nothing is
                // written until Save.
                shortcut = shell.GetType().InvokeMember("CreateShortcut",
                    System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[]
                        {fullShortcutName});
                shortcut.GetType().InvokeMember("TargetPath", System.Reflection.BindingFlags.SetProperty, null,
                    shortcut, new object[] {pShortcutTo});
                // 1 is the normal window style.
                shortcut.GetType().InvokeMember("WindowStyle", System.Reflection.BindingFlags.SetProperty, null,
                    shortcut, new object[] {1});
                shortcut.GetType().InvokeMember("Description", System.Reflection.BindingFlags.SetProperty, null,
                    shortcut, new object[] {pShortcutDescription});
                // The working directory is the shortcut's own folder, not the target's.
                shortcut.GetType().InvokeMember("WorkingDirectory", System.Reflection.BindingFlags.SetProperty, null,
                    shortcut, new object[] {shortcutFolder});

                if (!string.IsNullOrEmpty(pArgs))
                    shortcut.GetType().InvokeMember("Arguments", System.Reflection.BindingFlags.SetProperty, null,
                        shortcut, new object[] {pArgs});

                if (!string.IsNullOrEmpty(pIconLocation))
                    shortcut.GetType().InvokeMember("IconLocation", System.Reflection.BindingFlags.SetProperty, null,
                        shortcut, new object[] {pIconLocation});

                // Nothing reaches disk before this call; an exception before it leaves any
                // existing shortcut unchanged.
                shortcut.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, shortcut,
                    null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion Shortcuts

        #region ModifyShortcutIcon - Change the icon of an existing shortcut

        /// <summary>
        /// Change the icon of an existing shortcut
        /// </summary>
        /// <param name="pShortcutPath">
        /// Shortcut file path
        /// </param>
        /// <param name="pIconPathWithIndex">
        /// Icon file path.
        /// Must include icon index, such as: "C:\Windows\System32\imageres.dll,69" or "C:\SomePath\Executable.exe,0"
        /// or just reference a .ico file since .ico files don't contain multiple icons.
        /// For my Windows machine, imageres.dll,69 is the folder tree image.
        /// </param>
        /// <returns></returns>
        public static bool ModifyShortcutIcon(string pShortcutPath, string pIconPathWithIndex)
        {
            // Returns false on any failure, including when the shortcut file cannot be saved.
            try
            {
                // Using reflection instead of referencing IWshRuntimeLibrary.IWshShortcut
                // because the automatically generated IWshRuntimeLibrary class does not
                // function correctly.  Automatically generated code specifies WshShortcut.CreateShortcut
                // function as a property (error) rather than a method (correct).
                object shell = null;
                object shortcut = null;

                shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                // CreateShortcut here opens the existing shortcut, so its other settings are kept
                // when it is saved.
                shortcut = shell.GetType().InvokeMember("CreateShortcut",
                    System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[]
                        {pShortcutPath});

                shortcut.GetType().InvokeMember("IconLocation", System.Reflection.BindingFlags.SetProperty, null,
                    shortcut, new object[] {pIconPathWithIndex});

                shortcut.GetType().InvokeMember("Save", System.Reflection.BindingFlags.InvokeMethod, null, shortcut,
                    null);

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region ReadShortcut - Read details from an existing shortcut

        /// <summary>
        /// Read details from an existing shortcut.  Currently this just gets the TargetPath parameter, but more could
        /// be added later as needed.
        /// </summary>
        /// <param name="pShortcutPath"></param>
        /// <returns></returns>
        public static string ReadShortcut(string pShortcutPath)
        {
            // Returns null on any failure or when TargetPath is not a string.
            try
            {
                // Using reflection instead of referencing IWshRuntimeLibrary.IWshShortcut
                // because the automatically generated IWshRuntimeLibrary class does not
                // function correctly.  Automatically generated code specifies WshShortcut.CreateShortcut
                // function as a property (error) rather than a method (correct).

                object shell = null;
                object shortcut = null;

                shell = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                // By using InvokeMethod here, we shouldn't have to use IFileIsInUse and trick the Shell app into
                // releasing the shortcut.
                shortcut = shell.GetType().InvokeMember("CreateShortcut",
                    System.Reflection.BindingFlags.InvokeMethod, null, shell, new object[]
                        {pShortcutPath});

                return shortcut.GetType()
                    .InvokeMember("TargetPath", System.Reflection.BindingFlags.GetProperty, null, shortcut, null) as
                    string;
            }
            catch
            {
            }

            return null;
        }

        #endregion

        #region TerminateProcessTree - Kill a process and all of its child processes

        /// <summary>
        /// Force termination of a process tree.
        /// This should only be needed for the rare processes which are created from other processes without verifying that
        /// the executable is properly signed.
        /// </summary>
        /// <param name="pProcess"></param>
        public static void TerminateProcessTree(System.Diagnostics.Process pProcess)
        {
            // Without a name filter, every running process is checked as a possible child.
            TerminateProcessTree(pProcess, null);
        }

        /// <summary>
        /// Force termination of a process tree.
        /// This should only be needed for the rare processes which are created from other processes without verifying that
        /// the executable is properly signed.
        /// </summary>
        /// <param name="pProcess"></param>
        /// <param name="pChildProcToKill">Optional child process name to also kill.</param>
        public static void TerminateProcessTree(System.Diagnostics.Process pProcess, string pChildProcToKill)
        {
            // With a name, only processes with that name are checked, so children with other names
            // are left running.
            System.Diagnostics.Process[] lProcessArray = null;
            if (pChildProcToKill == null)
            {
                lProcessArray = System.Diagnostics.Process.GetProcesses();
            }
            else
            {
                try
                {
                    lProcessArray = System.Diagnostics.Process.GetProcessesByName(pChildProcToKill);
                }
                catch
                {
                } //ignore exceptions
            }

            // Stays null when GetProcessesByName threw, and then only pProcess itself is killed.
            if (lProcessArray != null)
            {
                foreach (var lProcess in lProcessArray)
                {
                    // Processes whose handle can't be opened throw, and the catch skips them.
                    var lProcInfo = new Ntdll.PROCESS_BASIC_INFORMATION();
                    try
                    {
                        uint lReturnLength;

                        // Class 0 is ProcessBasicInformation, which holds the parent process id.
                        Ntdll.NtQueryInformationProcess(lProcess.Handle, 0, ref lProcInfo,
                            (uint) Marshal.SizeOf(lProcInfo), out lReturnLength);

                        // Parent ids can be reused once a parent exits, so an unrelated process
                        // with a recycled id can match. Children are killed before the parent.
                        if ((int) lProcInfo.InheritedFromUniqueProcessId == pProcess.Id)
                            TerminateProcessTree(lProcess, pChildProcToKill);
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        lProcess.Dispose();
                    }
                }
            }

            // Throws if pProcess has already exited; this is outside any catch.
            pProcess.Kill();
        }

        #endregion
    }

    #endregion

    /// <summary>
    ///     A class which implments the IStopwatch interface to track elapsed times.
    /// </summary>
    public class WinStopwatch : IStopwatch
    {
        #region Fields and Constructor (public)

        /// <summary>
        ///     A system stopwatch that does all of the dirty work
        /// </summary>
        private System.Diagnostics.Stopwatch _stopwatch;

        /// <summary>
        ///     Constructs an IStopwatch based on the platform-specific implementations of stopwatches.
        /// </summary>
        public WinStopwatch()
        {
            // Created stopped; ElapsedMilliseconds stays 0 until Start.
            _stopwatch = new System.Diagnostics.Stopwatch();
        }

        #endregion

        #region IStopwatch Members

        public long ElapsedMilliseconds => _stopwatch.ElapsedMilliseconds;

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

        #endregion
    }

    /// <summary>
    ///     Generic timer class. This wraps the Winforms timer.
    /// </summary>
    public class WinSynchronousTimer : ISynchronousTimer, IDisposable
    {
        // use this rather than WPF timer - error handling is superior
        #region Fields and Constructor (public)

        private System.Windows.Forms.Timer m_oTimer;
        private bool m_bDisposed;

        /// <summary>
        /// Wraps a Windows Forms timer, so Tick runs on the UI thread's message loop and needs a
        /// running message pump.
        /// </summary>
        public WinSynchronousTimer()
        {
            m_oTimer = new System.Windows.Forms.Timer();

            m_oTimer.Tick += m_oTimer_Tick;

            m_bDisposed = false;
        }

        #endregion

        #region ISynchronousTimer Members

        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_oTimer_Tick(object sender, EventArgs e)
        {
            // Raised with this wrapper as the sender so handlers never see the inner timer.
            Tick?.Invoke(this, e);
        }


        /// <summary>
        ///     Deconstructor
        /// </summary>
        ~WinSynchronousTimer()
        {
            // Disposes the inner timer from the finalizer thread when Dispose was never called.
            if (!m_bDisposed) Dispose();
        }

        public event EventHandler Tick;

        public int Interval
        {
            get => m_oTimer.Interval;

            // Windows Forms rejects values below 1 with an ArgumentOutOfRangeException.
            set => m_oTimer.Interval = value;
        }

        public object Tag
        {
            get => m_oTimer.Tag;

            set => m_oTimer.Tag = value;
        }

        public bool Enabled
        {
            get => m_oTimer.Enabled;

            set => m_oTimer.Enabled = value;
        }

        /// <summary>
        ///     Start the timer
        /// </summary>
        public void Start()
        {
            m_oTimer.Start();
        }

        /// <summary>
        ///     Stop the timer
        /// </summary>
        public void Stop()
        {
            m_oTimer.Stop();
        }

        /// <summary>
        ///     Dispose of the timer
        /// </summary>
        public void Dispose()
        {
            // The flag only keeps the finalizer from disposing again; repeated Dispose calls still
            // reach the inner timer.
            m_bDisposed = true;
            m_oTimer.Dispose();
        }

        #endregion
    }

    /// <summary>
    ///     Wraps a IntPtr based window object to make it implement the IWin32Window and IWindow interfaces.
    /// </summary>
    public class WinWrapper : System.Windows.Forms.IWin32Window, GUI.IWindow
    {
        /// <summary>
        /// Ownership of the handle stays with the caller; this wrapper never closes or destroys it.
        /// </summary>
        private IntPtr hwnd;

        /// <summary>
        ///     Constructs a Winodw wrapper for an IntPtr that represents the handle of a window.
        /// </summary>
        /// <param name="handle">The IntPtr object to be used as the window handle.</param>
        public WinWrapper(IntPtr handle)
        {
            hwnd = handle;
        }

        #region IWin32Window Members

        public IntPtr Handle => hwnd;

        #endregion
    }
}

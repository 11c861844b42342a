using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Interop;
using System.Threading;
using System.ComponentModel;
using System.Text;
using Mirilix.Core.Utilities.Dependencies;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Defines and implements properties and methods pertaining to interacting with the local machine.
    /// This class is at the granularity of the Revu process or at the machine level.
    /// </summary>
    public class Win32Util
    {
        /// <summary>
        /// This reflects the pointer size of the current process, not the bitness of the OS.
        /// </summary>
        public static bool IsX64
        {
            get
            {
                return IntPtr.Size == 8;
            }
        }

        private static string s_ProgramDataProductFolder;
        public static string ProgramDataProductFolder
        {
            get
            {
                // The folder is computed on first read and then cached, so later registry changes
                // don't alter the result.
                if (string.IsNullOrEmpty(s_ProgramDataProductFolder))
                {
                    string strProgramDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

					if (IsQ())
					{
                        s_ProgramDataProductFolder = System.IO.Path.Combine(strProgramDataFolder, @"Mirilix Software");
                    }
                    else
                    {
						s_ProgramDataProductFolder = System.IO.Path.Combine(strProgramDataFolder, string.Format(@"Mirilix Software\Mirilix Revu\{0}", UtilitiesFactory.Worker.GetBrand().ProductYear));
					}
                }
                return s_ProgramDataProductFolder;
            }
        }

        /// <summary>
        /// This is true only when PrimaryCode under the year's Plugins key equals 400. A missing
        /// key, a missing value (default 0) or a non-int value all give false.
        /// </summary>
        public static bool IsQ()
        {
            bool isQ = false;
            try
            {
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins", false);
                if (regkey != null)
                {
                    int value = (int)regkey.GetValue("PrimaryCode", 0);
                    regkey.Close();
                    isQ = (value == 400);
                }
            }
            catch { }

            return isQ;
        }

        public static string GetAlternateSystem32DllFolder(string revuYear)
        {
            // A null or empty year falls back to the brand's ProductYear.
            if (string.IsNullOrEmpty(revuYear)) {
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            }
            string alternateFolder = "";
            try
            {
                string revuSubDir = "Revu";
                string primaryRevuRegKey = string.Format(@"Software\Mirilix Software\{0}", revuYear);
                RegistryKey key = Registry.LocalMachine.OpenSubKey(primaryRevuRegKey);

                if (key != null)
                {
                    // Example: "C:\Prog\X\" becomes "C:\Prog\X\Revu". An absent or empty
                    // InstallFolder stays "".
                    alternateFolder = (string)key.GetValue("InstallFolder", "");
                    key.Close();
                    if (alternateFolder.EndsWith("\\"))
                        alternateFolder += revuSubDir;
                    else if (alternateFolder.Length > 0)
                        alternateFolder += "\\" + revuSubDir;
                }
            }
            catch { }
            return alternateFolder;
        }

        public static string SetAlternateSystem32DllFolder()
        {
            // Returns an empty string on success. Otherwise it returns a diagnostic message.
            string alternateFolder = GetAlternateSystem32DllFolder(null);
            // kernel32's DLL search path exists on Windows only
            if (!string.IsNullOrEmpty(alternateFolder) && Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                if (!Kernel32.SetDllDirectory(alternateFolder))
                {
                    // The error code is read straight after the failing call, before Sleep or
                    // another call can replace it. The message reports that first code and whether
                    // one retry after 5 ms succeeded.
                    int lastError = Marshal.GetLastWin32Error();
                    string sErrMessage = new Win32Exception(lastError).Message;

                    Thread.Sleep(5);
                    bool status = Kernel32.SetDllDirectory(alternateFolder);
                    return string.Format("Kernel32.SetDllDirectory() failed.  Error code: {0}, Message: {1}, Retry worked: {2}", lastError, sErrMessage, status ? "yes" : "no");
                }
                else
                {
                    Thread.Sleep(5);
                    Kernel32.SetDllDirectory(alternateFolder);
                }
            }
            else
            {
                return "Kernel32.SetDllDirectory() failed.  InstallFolder key could not be read from registry.";
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds a relative path from one absolute path to another absolute path
        /// </summary>
        /// <param name="pPathFrom">The path from which to build the relative path</param>
        /// <param name="pPathTo">The path to which to find the relative path</param>
        /// <returns>A relative path representing how to get from one path to the other</returns>
        public static string PathRelativePathTo(string pPathFrom, string pPathTo)
        {
            try
            {
                // Both paths get a trailing separator so that Uri treats them as folders. Without
                // it, MakeRelativeUri would drop the last segment of the from-path. Example:
                // "C:\a\b" to "C:\a\c\d" gives "..\c\d\".
                string separator = new string(System.IO.Path.DirectorySeparatorChar, 1);
                if (!pPathFrom.EndsWith(separator)) pPathFrom += separator;
                if (!pPathTo.EndsWith(separator)) pPathTo += separator;

                Uri ptFrom;
                // A null argument throws inside the try, and that also gives null.
                if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out ptFrom))
                    return null;

                Uri ptTo;
                if (!Uri.TryCreate(pPathTo, UriKind.Absolute, out ptTo))
                    return null;

                // The Uri form escapes characters such as spaces as %20, so the result goes
                // through WebUtil.BBUrlDecode. For unrelated roots the result stays absolute. For
                // example, "file:\\srv\share\x\" loses 5 characters to keep "\\srv\share\x\".
                string newPath = WebUtil.BBUrlDecode(ptFrom.MakeRelativeUri(ptTo).OriginalString.Replace('/', '\\'));

                //In case this is handling a full UNC path, this gets rid of the "file:\" string at the beginning.
                if (newPath.ToLower().StartsWith("file:\\"))
                    newPath = newPath.Substring(5);
                return newPath;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces any invalid characters in a String full path with underscores ("_")
        /// </summary>
        /// <param name="pFilePath"></param>
        /// <returns></returns>
        public static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
        {
            // These are file-name characters, so a path's '\', '/' and ':' are replaced too:
            // "C:\a?b" becomes "C__a_b". Returns true only if something changed. A null input
            // throws.
            char[] invalidChars = System.IO.Path.GetInvalidFileNameChars();
            var original = pFilePath;
            pFilePath = new string(pFilePath.Select((c, i) => invalidChars.Contains(c) ? '_' : c).ToArray());
            return pFilePath!=original;
        }

        /// <summary>
        /// The current directory is process-wide. This lock serialises GetFullPath's
        /// set-and-restore, and the finally block restores it even after an exception. Code outside
        /// this method isn't covered.
        /// </summary>
        private static object SYNC_ROOT = new object();

        /// <summary>
        /// Creates an absolute path or URI given a relative path for the specified working directory :  
        /// if a relative path is given for pPath, that relative path will be added to pPathFrom to create an absolute path
        /// if an absolute path is given, it will be returned intact
        /// </summary>
        /// <param name="pPathFrom">The first of the absolute paths from which to determine the absolute path to pPath</param>
        /// <param name="pPath"></param>
        /// <returns></returns>
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            // Returns null for null, empty or invalid-character input. A rooted pPath, including
            // "D:x", comes back unchanged.
            if (string.IsNullOrEmpty(pPathFrom) || string.IsNullOrEmpty(pPath) || pPathFrom.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0 || pPath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
                return null;

            if (System.IO.Path.IsPathRooted(pPath)) return pPath;
           
            lock (SYNC_ROOT)
            {
                string strCurDir = Directory.GetCurrentDirectory();
                try
                {
                    // first convert a '\\' to the '/'
                    var convertedPath = pPath.Replace('\\', '/');
                    // now try to create an absolute uri
                    Uri uri = null;
                    if (Uri.TryCreate(convertedPath, UriKind.Absolute, out uri) && !uri.IsFile)
                    {
                        // this is some kind of resource identifier, not a path, so just return it as is
                        return convertedPath;
                    }
                    // for correct file uri, get the local path
                    var path = uri != null && uri.IsFile ? uri.LocalPath : pPath;

                    // try the original way - set the directory, get the full path
                    Directory.SetCurrentDirectory(pPathFrom);
                    // Path.GetFullPath resolves against the current directory, hence the temporary
                    // switch. A missing pPathFrom makes SetCurrentDirectory throw, and the catch
                    // then takes over.
                    string strRes = System.IO.Path.GetFullPath(path);
                    Directory.SetCurrentDirectory(strCurDir);
                    return strRes;
                }
                catch
                {
                    // In the fallback, pPath is returned unchanged when either part can't be
                    // parsed as a Uri.
                    try
                    {
                        if (!pPathFrom.EndsWith(@"\"))
                            pPathFrom += @"\";

                        Uri ptFrom;
                        if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out ptFrom))
                            return pPath;

                        Uri ptAdd;
                        if (!Uri.TryCreate(pPath, UriKind.Relative, out ptAdd))
                            return pPath;

                        Uri ptExistingRelative = new Uri(ptFrom, ptAdd);
                        string path = ptExistingRelative.AbsolutePath;
                        // AbsolutePath omits the host of a UNC path. Example: "\\srv\share\docs\"
                        // plus "a.pdf" gives "/share/docs/a.pdf", which is rebuilt as
                        // "\\srv\share\docs\a.pdf".
                        if (ptExistingRelative.IsUnc)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append(@"\\");
                            sb.Append(ptExistingRelative.Host);
                            sb.Append(path);
                            path = sb.ToString();
                        }
                        //When creating a Uri from a full path, it escapes the characters so the lines that create the Uri will change spaces to %20 for example.  This fixes that on
                        //converting back to the full path.
                        return WebUtil.BBUrlDecode(path.Replace('/', '\\'));
                    }
                    catch
                    {
                        return pPath;
                    }
                }
                finally
                {
                    // safety check to make sure the current directory is reset
                    if (Directory.GetCurrentDirectory() != strCurDir)
                    {
                        Directory.SetCurrentDirectory(strCurDir);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the relative path for a file.
        /// </summary>
        /// <param name="pPathFrom">The first of the absolute paths from which to determine the relative path to pPath.</param>
        /// <param name="pPath">A relative or absolute path.</param>
        /// <returns>The relative path of the specified path.</returns>
        public static string GetRelativePath(string pPathFrom, string pPath)
        {
            // Example: from "C:\a\b", the path "C:\a\c\f.pdf" goes through folder "..\c\" to give
            // "..\c\f.pdf". Returns null if either step fails.
            string fullPath = GetFullPath(pPathFrom, pPath);
            if (fullPath == null)
                return null;

            string fileName = System.IO.Path.GetFileName(fullPath);
            string dirName = System.IO.Path.GetDirectoryName(fullPath);
            string relativePath = PathRelativePathTo(pPathFrom, dirName);
            
            if (relativePath == null)
                return null;

            return System.IO.Path.Combine(relativePath, fileName);
        }

        /// <summary>
        /// Returns a Boolean detailing whether a given filename is a relative filename
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns></returns>
        public static bool IsRelative(string pFileName)
        {
            // A drive-relative "D:hello.txt" counts as relative, while "\foo" and "D:" do not.
            // Absolute URIs and unparsable text give false.
            if (string.IsNullOrEmpty(pFileName)) return false;

            if (System.IO.Path.IsPathRooted(pFileName))
            {
                //The "D:hello.txt" case
                if (pFileName.Length > 2 && pFileName[1] == ':' && pFileName[2] != '\\' && pFileName[2] != '/')
                    return true;

                return false;
            }
            try
            {
                Uri ptTest = new Uri(pFileName, UriKind.RelativeOrAbsolute);
                if (ptTest.IsAbsoluteUri) return false;
            }
            catch { return false; }
            return true;
        }

		public static bool IsUNCPath(string pPath)
		{
            // Only the prefix is checked, and a null path throws.
            return pPath.StartsWith("\\\\");
		}

		// Compare two paths, return whether they are the same or not
		public static bool ComparePaths(string pPath1, string pPath2)
        {
            if (pPath1 == null && pPath2 == null)
                return true;
            else if (pPath1 == null || pPath2 == null)
                return false;
            // Appending "x" makes "C:\a" and "C:\a\" compare equal. Case is ignored and '/' is
            // read as '\', but ".." isn't normalised.
            pPath1 = System.IO.Path.Combine(pPath1.ToLower().Replace('/', '\\'), "x");
            pPath2 = System.IO.Path.Combine(pPath2.ToLower().Replace('/', '\\'), "x");
            return pPath1 == pPath2;
        }

        public static bool LaunchURLInNewWindow(string pURL)
        {
            try
            {
                // mailto links go straight to the shell handler.
                if (pURL.StartsWith("mailto", StringComparison.OrdinalIgnoreCase))
                {
                    Process.Start(new ProcessStartInfo(pURL) { UseShellExecute = true });
                    return true;
                }
                RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\http\UserChoice", false);
                string sProgId = key.GetValue("Progid", null) as string;
                key.Close();
                key = Registry.ClassesRoot.OpenSubKey(sProgId + @"\shell\open\command", false);
                string sCommand = key.GetValue(null, null) as string;
                key.Close();

                // This takes the first quote-delimited token as the program. For example,
                // "\"C:\B\b.exe\" -- \"%1\"" gives "C:\B\b.exe", and the URL is the only argument.
                Process.Start(new ProcessStartInfo(sCommand.Split(new[] { '"' }, StringSplitOptions.RemoveEmptyEntries)[0], pURL) { UseShellExecute = true });
                return true;
            }
            catch (Exception)
            {
                // Any failure, such as a missing UserChoice key, falls back to shell-executing the
                // URL and returns false. Exceptions thrown here propagate.
                Process.Start(new ProcessStartInfo(pURL) { UseShellExecute = true });
                return false;
            }
        }

        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, null, null);
        }

        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, pArgs, null);
        }

        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs, string pIconLocation)
        {
            try
            {
                object shellAppType = null;
                object doesNotMatterObj = null;

                // WScript.Shell is used through late binding, so member names aren't checked until
                // run time.
                shellAppType = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));

                string strDir = System.IO.Path.GetDirectoryName(pShortcutLocation);
                string strName = System.IO.Path.GetFileName(pShortcutLocation);
                // The name ends with exactly one ".lnk", whatever the case: "x.LNK" and "x" both
                // give "x.lnk".
                if (System.IO.Path.GetExtension(strName).ToLower() == ".lnk")
                    strName = System.IO.Path.GetFileNameWithoutExtension(strName);
                string strNameWithExt = strName + ".lnk";
                string fullPath = System.IO.Path.Combine(strDir, strNameWithExt);

                doesNotMatterObj = shellAppType.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shellAppType, new object[] { fullPath });
                doesNotMatterObj.GetType().InvokeMember("TargetPath", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { pShortcutTo });
                doesNotMatterObj.GetType().InvokeMember("WindowStyle", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { 1 });
                doesNotMatterObj.GetType().InvokeMember("Description", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { pShortcutDescription });
                // The working directory is the shortcut's folder, not the target's.
                doesNotMatterObj.GetType().InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { strDir });

                if (!string.IsNullOrEmpty(pArgs))
                    doesNotMatterObj.GetType().InvokeMember("Arguments", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { pArgs });
                if (!string.IsNullOrEmpty(pIconLocation))
                    doesNotMatterObj.GetType().InvokeMember("IconLocation", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { pIconLocation });

                // Nothing is written to disk before Save. Any failure returns false.
                doesNotMatterObj.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, doesNotMatterObj, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool ModifyShortcutIcon(string pShortcutPath, string pIconPathWithIndex)
        {
            try
            {
                object shellAppType = null;
                object doesNotMatterObj = null;

                shellAppType = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                // On an existing path this loads the shortcut, so only IconLocation changes.
                doesNotMatterObj = shellAppType.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shellAppType, new object[] { pShortcutPath });
                doesNotMatterObj.GetType().InvokeMember("IconLocation", BindingFlags.SetProperty, null, doesNotMatterObj, new object[] { pIconPathWithIndex });
                doesNotMatterObj.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, doesNotMatterObj, null);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static string ReadShortcut(string pShortcutPath)
        {
            try
            {
                object shellAppType = null;
                object doesNotMatterObj = null;

                shellAppType = Activator.CreateInstance(Type.GetTypeFromProgID("WScript.Shell"));
                doesNotMatterObj = shellAppType.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shellAppType, new object[] { pShortcutPath });
                // Returns null if any step fails.
                return doesNotMatterObj.GetType().InvokeMember("TargetPath", BindingFlags.GetProperty, null, doesNotMatterObj, null) as string;
            }
            catch
            {
                return null;
            }
        }

        public static void TerminateProcessTree(Process pProcess)
        {
            TerminateProcessTree(pProcess, null);
        }

        public static void TerminateProcessTree(Process pProcess, string pChildProcToKill)
        {
            Process[] processes = null;
            // With a name given, only processes of that name are scanned. Descendants with other
            // names are then neither found nor traversed.
            if (pChildProcToKill == null)
             processes = Process.GetProcesses();
            else
            {
                try
                {
                    processes = Process.GetProcessesByName(pChildProcToKill);
                }
                catch { }
            }
            if (processes != null)
            {
                foreach (Process thisProc in processes)
                {
                    Ntdll.PROCESS_BASIC_INFORMATION pbi = new Ntdll.PROCESS_BASIC_INFORMATION();

                    try
                    {
                        uint returned;
                        Ntdll.NtQueryInformationProcess(thisProc.Handle,
                            0, ref pbi, (uint)Marshal.SizeOf(pbi), out returned);
                        // InheritedFromUniqueProcessId holds the parent's id. Matches are ended
                        // depth-first, so children die before their parent.
                        if ((int)pbi.InheritedFromUniqueProcessId == pProcess.Id)
                        {
                            TerminateProcessTree(thisProc, pChildProcToKill);
                        }
                    }
                    catch (Exception) { }
                    finally { thisProc.Dispose(); }
                }
            }

            pProcess.Kill();
        }
    }
}

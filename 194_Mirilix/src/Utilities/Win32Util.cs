/*
 * Static Windows helpers that resolve and relate file paths, create and read shortcuts through the
 * late-bound WScript.Shell COM object, open URLs through the registered http handler, and end a
 * process together with its descendants. GetRelativePath makes a path absolute with GetFullPath,
 * then relates its directory to the base with PathRelativePathTo. GetFullPath briefly changes the
 * process-wide current directory, so it holds sPathLock for that time and restores the directory
 * before it returns. ProgramDataProductFolder is worked out once, using IsRegistryFlagSet, and
 * then cached.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using Mirilix.Core.Utilities;
using Mirilix.Utilities.Interop;

using System.Drawing;
using System.Linq.Expressions;
using Microsoft.Win32;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
	public class Win32Util
	{
        /// <summary>
        /// Serializes GetFullPath's temporary change of the current directory. The directory
        /// belongs to the whole process, so only callers that take this lock are kept from seeing
        /// each other's change.
        /// </summary>
        private static object sPathLock = new object();

        #region Public Properties

        /// <summary>
        /// An 8-byte pointer means this process runs as 64-bit, whatever the operating system is.
        /// </summary>
        public static bool IsX64
        {
            get { return IntPtr.Size == 8; }
        }

        /// <summary>
        /// Cache for ProgramDataProductFolder; an empty or null value counts as not yet computed.
        /// </summary>
        private static string sProgramDataProductFolder;
        public static string ProgramDataProductFolder
        {
            get
            {
                if (string.IsNullOrEmpty(sProgramDataProductFolder))
                {
                    string user_apps = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    // When the registry flag is set, the shorter folder is used; otherwise the
                    // deeper "User Apps" subfolder is used.
                    if (Win32Util.IsRegistryFlagSet())
                    {
                        sProgramDataProductFolder = Path.Combine(user_apps, "Mirilix Software\\Mirilix Q");
                    }
                    else
                    {
                        sProgramDataProductFolder = Path.Combine(user_apps, "Mirilix Software\\Mirilix Q\\Mirilix Q User Apps");
                    }
                }

                return sProgramDataProductFolder;
            }
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Reads BuildType from the HKLM key read-only and is true only when the value equals 400.
        /// A missing value gives the default 0, so the result is false. A missing key makes
        /// OpenSubKey return null, and a value that is not an int fails the cast; both exceptions
        /// are swallowed, so the result is false.
        /// </summary>
        public static bool IsRegistryFlagSet()
        {
            bool lRet = false;
            try
            {
                RegistryKey lTempKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Mirilix Q\\Mirilix Q Build Info", false);
                int lBuild = (int)lTempKey.GetValue("BuildType", 0);
                lTempKey.Close();
                lRet = lBuild == 400;
            }
            catch { }
            return lRet;
        }

        // returns relative path to pFileName.
        // returns input if pFileName path cannot be made relative to pPathFrom
        public static string PathRelativePathTo(string pPathFrom, string pPathTo)
        {
            try
            {
                // a directory strign seeminlgy needs to end with a separator
                string chDirSepar = new String(Path.DirectorySeparatorChar, 1);
                if (!(pPathFrom.EndsWith(chDirSepar)))
                    pPathFrom += chDirSepar;
                if (!(pPathTo.EndsWith(chDirSepar)))
                    pPathTo += chDirSepar;

                Uri lUriFrom;
                if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out lUriFrom))
                    return null;

                Uri lUriTo;
                if (!Uri.TryCreate(pPathTo, UriKind.Absolute, out lUriTo))
                    return null;

                Uri lRelativeUri = lUriFrom.MakeRelativeUri(lUriTo);

                // convert to file-system path
                string lRet = WebUtil.BBUrlDecode(lRelativeUri.OriginalString.Replace('/', '\\'));

                // When no relative form exists, MakeRelativeUri gives back an absolute file URI.
                // The lowercased check also matches "FILE:", and Substring(5) removes exactly
                // "file:" and keeps the separator after it.
                if (lRet.ToLower().StartsWith("file:" + Path.DirectorySeparatorChar))
                    lRet = lRet.Substring(5);

                return lRet;
            }
            catch (Exception)
            {
            }
            return null;
        }
        
        // removes invalid filename characters from the given path string, returns true if it removed chars
        public static bool RemoveInvalidFilenameCharacters(ref string pFilePath)
        {
            // Each character from GetInvalidFileNameChars becomes '_', so the length never
            // changes. On Windows that set includes '\' and '/', so the separators of a full path
            // are replaced as well. The result is compared with the original by value to report
            // whether anything changed.
            char[] invalidChars = Path.GetInvalidFileNameChars();
            string lBeforeStr = pFilePath;

            // remove invalid files name characters
            var chars = pFilePath.Select((c, i) =>
                invalidChars.Contains(c) ? '_' : c);

            pFilePath = new string(chars.ToArray());
            return pFilePath != lBeforeStr;
        }

        // returns abolsute version of pPath using pPathFrom as start of path resolution.  returns empty path if failed
        public static string GetFullPath(string pPathFrom, string pPath)
        {
            // check for invalid characters and null input args
            if (string.IsNullOrEmpty(pPathFrom) || string.IsNullOrEmpty(pPath) || pPathFrom.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || pPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                return null;

            // already rooted?
            if (Path.IsPathRooted(pPath))
                return pPath;

            // At this point the inputs are non-empty, contain no invalid path characters, and
            // pPath is not rooted. The lock covers the whole sequence of resolvers, because the
            // second resolver changes the current directory.
            lock (sPathLock)
            {
                // The original directory is kept so it can be restored on success, on failure, and
                // in the finally block.
                string lPWD = Directory.GetCurrentDirectory();
                try
                {
                    // Turn all backslashes into slashes so we can check for absolute URLs
                    string lPath = pPath.Replace('\\', '/');
                    Uri lUri;

                    // Is this actually an absolute UNC Path?
                    if (Uri.TryCreate(lPath, UriKind.Absolute, out lUri) && lUri.IsFile == false)
                        return lPath;
                        

                    // resolve against pPathFrom as the working directory
                    try
                    {
                        // SetCurrentDirectory throws when pPathFrom does not exist, which falls
                        // through to the Uri resolver. Otherwise Path.GetFullPath resolves against
                        // it: C:\proj with ..\lib\x.dll gives C:\lib\x.dll.
                        Directory.SetCurrentDirectory(pPathFrom);

                        string lRet = Path.GetFullPath(pPath);
                        Directory.SetCurrentDirectory(lPWD);
                        return lRet;
                    }
                    catch { }

                    // otherwise use Uri's resolver
                    try
                    {
                        // The trailing slash keeps the last base segment as a directory when the
                        // relative part is combined. If either URI fails to parse, pPath comes
                        // back unchanged.
                        if (!pPathFrom.EndsWith("/"))
                            pPathFrom += "/";

                        Uri lUriFrom;
                        if (!Uri.TryCreate(pPathFrom, UriKind.Absolute, out lUriFrom))
                            return pPath;

                        Uri lUriRelative;
                        if (!Uri.TryCreate(pPath, UriKind.Relative, out lUriRelative))
                            return pPath;

                        Uri lUri1 = new Uri(lUriFrom, lUriRelative);
                        string lNewPath = lUri1.AbsolutePath;
                        // AbsolutePath has no host part, so for UNC URIs "//host" is put in front;
                        // after slash conversion this gives \\host\share\....
                        if (lUri1.IsUnc)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("//");
                            sb.Append(lUri1.Host);
                            sb.Append(lNewPath);
                            lNewPath = sb.ToString();
                        }

                        return WebUtil.BBUrlDecode(lNewPath.Replace('/', '\\'));
                    }
                    catch { }
                    // Reached only when the Uri resolver threw; the unresolved input is returned.
                    return pPath;
                }
                finally
                {
                    // always restore our working dir
                    if (Directory.GetCurrentDirectory() != lPWD)
                        Directory.SetCurrentDirectory(lPWD);
                }
            }
        }

        // returns relative version of pPath using pPathFrom as start of path resolution.  returns null if failed
        public static string GetRelativePath(string pPathFrom, string pPath)
        {
            // Example: base C:\a\b and ..\c\f.txt give C:\a\c\f.txt, split into C:\a\c and f.txt;
            // the directory becomes ..\c\, and the joined result is ..\c\f.txt. A null from
            // GetFullPath makes PathRelativePathTo throw inside its own catch, so null is
            // returned.
            string lPath = GetFullPath(pPathFrom, pPath);

            string lFileName = Path.GetFileName(lPath);
            string lPathOnly = Path.GetDirectoryName(lPath);
            string lRelPathName = PathRelativePathTo(pPathFrom, lPathOnly);

            if (lRelPathName == null)
                return null;

            return Path.Combine(lRelPathName, lFileName);
        }

        public static bool IsRelative(string pFileName)
        {
            // Null or empty input counts as not relative.
            if (string.IsNullOrEmpty(pFileName))
                return false;

            
            // handle "local" relative paths
            if (Path.IsPathRooted(pFileName))
            {
                // on windows "c:a.txt"
                if (pFileName.Length > 2 && pFileName[1] == ':' && pFileName[2] != '\\' && pFileName[2] != '/')
                {
                    return true;
                }
                return false;
            }

            try
            {
                Uri lUri = new Uri(pFileName, UriKind.RelativeOrAbsolute);
                if (lUri.IsAbsoluteUri)
                    return false; // absolute like C:\temp.txt or http://google.com/temp.txt
            }
            catch
            {
                return false; // unknown
            }

            return true;

        }

        public static bool ComparePaths(string pPath1, string pPath2)
        {
            // ensure no trailing slash
            string lPath1 = Path.Combine(pPath1.ToLower().Replace('/', '\\'), "_");
            string lPath2 = Path.Combine(pPath2.ToLower().Replace('/', '\\'), "_");

            return lPath1 == lPath2;
        }

        public static bool LaunchURLInNewWindow(string pURL)
        {
            try
            {
                ProcessStartInfo processStartInfo = null;
                // file: URLs go straight to the shell and do not use the registry lookup.
                if (pURL.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    processStartInfo = new ProcessStartInfo(pURL);
                    Process.Start(processStartInfo);
                    return true;
                }

                // The HKCU http command key yields a class name, whose own open command is then
                // read from HKCR. A missing key or value throws here and leads to the fallback.
                RegistryKey lRegKey = Registry.CurrentUser.OpenSubKey("Software\\Classes\\http\\shell\\open\\command", false);
                string lApp = lRegKey.GetValue(LookupStrings.DecodeString("ᒹᓛᓘᓐᓒᓍ"), null) as string;

                lRegKey.Close();

                lRegKey = Registry.ClassesRoot.OpenSubKey(lApp + "\\shell\\open\\command", false);
                String lPath = lRegKey.GetValue(null, null) as string;
                lRegKey.Close();

                // Splitting on quotes with empty parts removed makes a command such as
                // "C:\B\b.exe" -- "%1" give C:\B\b.exe as its first part. An unquoted command
                // stays whole, arguments included.
                string[] lPathParts = lPath.Split(new char[] { '"' }, System.StringSplitOptions.RemoveEmptyEntries);
                lPath = lPathParts[0];

                processStartInfo = new ProcessStartInfo(lPath, pURL);
                Process.Start(processStartInfo);
                return true;

            }
            catch (Exception)
            {
                // The fallback hands the URL to the shell, yet the method still returns false. An
                // exception thrown here reaches the caller.
                ProcessStartInfo processStartInfo = new ProcessStartInfo(pURL);
                Process.Start(processStartInfo);
            }
            return false;
        }

        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo)
        {
            // Null arguments and a null icon are skipped by the full overload, so those shortcut
            // properties are never set.
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, null, null);
        }

        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs)
        {
            return CreateShortcut(pShortcutDescription, pShortcutLocation, pShortcutTo, pArgs, null);
        }

        /// <summary>
        /// WScript.Shell is used through late binding. An unregistered ProgID leaves shellType
        /// null, and CreateInstance throws, which ends in false, as does any other failure.
        /// </summary>
        public static bool CreateShortcut(string pShortcutDescription, string pShortcutLocation, string pShortcutTo, string pArgs, string pIconLocation)
        {
            try
            {
                object shell = null;
                object shortcut = null;
                Type shellType = null;
                shellType = Type.GetTypeFromProgID("WScript.Shell");

                shell = Activator.CreateInstance(shellType);

                string folder = Path.GetDirectoryName(pShortcutLocation);
                string fileName = Path.GetFileName(pShortcutLocation);
                // strip .lnk extension  - createshortcut just adds it
                if (Path.GetExtension(fileName).ToLower() == ".lnk")
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                
                // ".lnk" is always put back, so "C:\d\App", "C:\d\App.lnk" and "C:\d\App.LNK" all
                // give C:\d\App.lnk.
                string lnkPath = fileName + ".lnk";
                string fullPath = Path.Combine(folder, lnkPath);
                shortcut = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { fullPath });
                shortcut.GetType().InvokeMember("TargetPath", BindingFlags.SetProperty, null, shortcut, new object[] { pShortcutTo });
                shortcut.GetType().InvokeMember("WindowStyle", BindingFlags.SetProperty, null, shortcut, new object[] { 1 }); //1 = Normal window
                shortcut.GetType().InvokeMember("Description", BindingFlags.SetProperty, null, shortcut, new object[] { pShortcutDescription });
                // The working directory is the folder holding the shortcut, not the target's
                // folder.
                shortcut.GetType().InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, shortcut, new object[] { folder });

                if (!string.IsNullOrEmpty(pArgs))
                    shortcut.GetType().InvokeMember("Arguments", BindingFlags.SetProperty, null, shortcut, new object[] { pArgs });
                if (!string.IsNullOrEmpty(pIconLocation))
                    shortcut.GetType().InvokeMember("IconLocation", BindingFlags.SetProperty, null, shortcut, new object[] { pIconLocation });

                // Nothing is written to disk until Save runs; the property assignments above only
                // set values on the COM object.
                shortcut.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
                return true;
            }
            catch { }
            return false;
        }

        /// <summary>
        /// CreateShortcut opens the shortcut at pShortcutPath, only IconLocation is replaced, and
        /// the file is saved. The icon string is passed through unchanged, for example
        /// "C:\x.dll,3".
        /// </summary>
        public static bool ModifyShortcutIcon(string pShortcutPath, string pIconPathWithIndex)
        {
            try
            {
                object shell = null;
                object shortcut = null;
                Type shellType = null;
                shellType = Type.GetTypeFromProgID("WScript.Shell");

                shell = Activator.CreateInstance(shellType);

                shortcut = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { pShortcutPath });
                shortcut.GetType().InvokeMember("IconLocation", BindingFlags.SetProperty, null, shortcut, new object[] { pIconPathWithIndex });
                shortcut.GetType().InvokeMember("Save", BindingFlags.InvokeMethod, null, shortcut, null);
                return true;
            }
            catch { }
            return false;
        }

        // reads and returns the target path of a shortcut (i.e. .lnk) file
        public static string ReadShortcut(string pShortcutPath)
        {
            // Returns the TargetPath property as a string, or null if any COM step throws.
            try
            {
                object shell = null;
                object shortcut = null;
                Type shellType = null;
                shellType = Type.GetTypeFromProgID("WScript.Shell");

                shell = Activator.CreateInstance(shellType);

                shortcut = shell.GetType().InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { pShortcutPath });
                return shortcut.GetType().InvokeMember("TargetPath", BindingFlags.GetProperty, null, shortcut, null) as string;
            }
            catch { }
            return null;
        }

        public static void TerminateProcessTree(Process pProcess)
        {
            TerminateProcessTree(pProcess, null);
        }

        /// <summary>
        /// Walks the tree depth-first: processes whose parent id matches pProcess are terminated
        /// first, and pProcess is killed last. With a name filter, only processes of that name are
        /// checked at every level, so a child with another name hides its own descendants.
        /// </summary>
        public static void TerminateProcessTree(Process pProcess, string pChildProcToKill)
        {
            // now traverse all of the other processes to look for children
            Process[] lAllProcs = null;
            if (pChildProcToKill == null)
                lAllProcs = Process.GetProcesses();
            else
            {
                try
                {
                    lAllProcs = Process.GetProcessesByName(pChildProcToKill);
                }
                catch { }
            }
            if (lAllProcs != null)
            {
                foreach (Process proc in lAllProcs)
                {
                    Ntdll.PROCESS_BASIC_INFORMATION lProcInfo = new Ntdll.PROCESS_BASIC_INFORMATION();
                    try
                    {
                        uint bytesWritten;
                        // proc.Handle throws for processes that cannot be opened; the empty catch
                        // skips them.
                        Ntdll.NtQueryInformationProcess(proc.Handle, (int)Ntdll.PROCESSINFOCLASS.ProcessBasicInformation,
                            ref lProcInfo, (uint)Marshal.SizeOf(lProcInfo), out bytesWritten);

                        if ((int)lProcInfo.InheritedFromUniqueProcessId == pProcess.Id)
                        {
                            // found a child
                            Win32Util.TerminateProcessTree(proc, pChildProcToKill);
                        }
                    }
                    catch (Exception lEx)
                    {
                    }
                    finally
                    {
                        // Each enumerated Process is disposed, including a child, after its
                        // recursive call has returned. The caller's pProcess is not disposed here.
                        proc.Dispose();
                    }
                }
            }
            // kill this process after killing children
            pProcess.Kill();
        }

        #endregion
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.Win32;
using System.IO;
using System.Diagnostics;
using System.Threading;

namespace Mirilix.Utilities.Stamp
{
    /// <summary>
    /// Static helpers that locate and migrate the stamp folder, list stamp files and convert older
    /// markup files through one helper process that stays alive between calls.
    /// </summary>
    public static class StampUtil
    {
        /// <summary>
        /// Cached after the first call and never reset, so a later change of UI culture or of the
        /// InstallerVariant value takes effect only after a restart.
        /// </summary>
        private static string defaultStampFolder = null;
        private static string oldStampFolder = null;
        /// <summary>
        /// Each pattern is searched separately, so GetStampList returns all .bax files before any
        /// .pdf files.
        /// </summary>
        private static string[] stampExtensions = new string[] { "*.bax", "*.pdf" };
        public delegate void StampHandler(string pFileName);
        private static StampHandler stampDirectoryChanged;
        /// <summary>
        /// Guards migrationProcess and keeps each request and its reply together, so two callers
        /// never read each other's response.
        /// </summary>
        private static object migrationLock = new object();

        public static string GetDefaultStampFolder()
        {
            // Not locked, so two threads calling this for the first time may both compute the
            // path; both get the same value and the last write stays.
            if (defaultStampFolder == null)
            {
                // Check to see if this manager is OEMed. If it is, the settings are local machine wide with BBPDF key otherwise per user under Mirilix.
                bool oemed = false;
                RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix\Mirilix PDF");
                if (key != null)
                {
                    // The cast throws InvalidCastException if InstallerVariant exists but is not a
                    // DWORD.
                    int checkOEM = (int)key.GetValue("InstallerVariant", 0);
                    // Only the value 98 selects the "Mirilix PDF" settings folder; any other
                    // value, or a missing key, selects the other one.
                    oemed = checkOEM == 98;
                    key.Close();
                }
                string commonApp = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string folder;
                if (oemed)
                {
                    folder = Path.Combine(commonApp, @"Mirilix\Mirilix PDF\Settings");
                }
                else
                {
                    folder = Path.Combine(commonApp, @"Mirilix\Mirilix\Settings");
                }
                if (LocalizationUtil.IsInternational)
                {
                    // "cs" and "cz" both map to the folder name "cz". English adds no subfolder,
                    // and any other language adds its two-letter code, e.g. a de-DE UI culture
                    // gives ...\Settings\de.
                    string ld = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
                    switch (ld.ToLower())
                    {
                        case "cs":
                        case "cz":
                        {
                            ld = "cz";
                        } break;
                    }
                    if (ld != "en")
                    {
                        // Request is for a non-English localization.
                        folder = Path.Combine(folder, ld);
                    }
                }
                defaultStampFolder = folder;
            }

            return defaultStampFolder;
        }

        private static string GetOldStampFolder()
        {
            if (oldStampFolder == null)
            {
                // Legacy location, used only as the source for migration and to recognise an old
                // StampDir value.
                oldStampFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).ToString() + @"\Mirilix\Mirilix\Settings\Stamps";
                if (LocalizationUtil.IsInternational)
                {
                    string ld = System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName.ToLower();
                    switch (ld.ToLower())
                    {
                        case "cs":
                        case "cz":
                        {
                            ld = "cz";
                        } break;
                    }
                    if (ld != "en")
                    {
                        // Request is for a non-English localization.
                        oldStampFolder = Path.Combine(oldStampFolder, ld);
                    }
                }
            }
            return oldStampFolder;
        }

        public static string GetStampFolder()
        {
            // CreateSubKey creates the key when it is absent, so in practice the key is non-null
            // and the branch below runs.
            RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix\Mirilix PDF\DocTransfer");

            string val = null;

            string defaultStamp = GetDefaultStampFolder();
            string oldStamp = GetOldStampFolder();
            
            if (key != null)
            {
                bool migrate = false;
                val = (string)key.GetValue("StampDir", null);
                // No StampDir stored: use the default folder, and migrate only when
                // InstallerVersion has never been written for this user.
                if (val == null)
                {
                    val = defaultStamp;
                    string installerversion = (string)key.GetValue("InstallerVersion", null);
                    if (string.IsNullOrEmpty(installerversion))
                    {
                        migrate = true;
                    }
                }
                else if (val.Equals(oldStamp, StringComparison.OrdinalIgnoreCase))
                {
                    // A StampDir equal to the legacy folder (case-insensitive) is redirected to
                    // the default and migrated; the stored StampDir value itself is left as it is.
                    val = defaultStamp;
                    migrate = true;
                }
                // If a custom folder cannot be created, fall back to the default; a failure to
                // create the default propagates to the caller.
                if (!Directory.Exists(val))
                {
                    try
                    {
                        Directory.CreateDirectory(val);
                    }
                    catch (Exception)
                    {
                        // The folder could not be created. Revert to the default folder before continuing this operation.
                        val = defaultStamp;
                        if (!Directory.Exists(val))
                        {
                            try
                            {
                                Directory.CreateDirectory(val);
                            }
                            catch
                            {
                                key.Close();
                                throw;
                            }
                        }
                    }
                }
                if (migrate)
                {
                    try
                    {
                        // Existing files in the destination are never overwritten, so stamps
                        // already in the new folder take priority. Errors on one file are ignored,
                        // so the remaining files are still copied.
                        if (Directory.Exists(oldStamp) && Directory.Exists(val))
                        {
                            // Copy the stamps of the old folder that don't already exist in the new folder.
                            string[] files = Directory.GetFiles(oldStamp, "*.*");
                            if (files != null && files.Length > 0)
                            {
                                foreach (string file in files)
                                {
                                    string destination = Path.Combine(val, Path.GetFileName(file));
                                    try
                                    {
                                        if (!File.Exists(destination))
                                        {
                                            File.Copy(file, destination);
                                        }
                                    }
                                    catch { }
                                }
                            }
                        }
                    }
                    catch { }

                    // Written even if copying failed, so migration runs at most once for each user
                    // unless this value is removed.
                    key.SetValue("InstallerVersion", "15.5.5701.27755");
                }

                key.Close();
            }

            // Null only when the registry key could not be opened or created.
            return val;
        }

        /// <summary>
        /// The registry write and the notification share one try block: a failed write skips the
        /// notification, and exceptions thrown by handlers are swallowed.
        /// </summary>
        public static void SetStampFolder(string pFolder)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix\Mirilix PDF\DocTransfer");
                if (key != null)
                using (key)
                {
                    key.SetValue("StampDir", pFolder);
                }

                if (stampDirectoryChanged != null)
                {
                    // Handlers run synchronously on the caller's thread.
                    stampDirectoryChanged(pFolder);
                }
            }
            catch (Exception)
            {
                //do nothing
            }
        }

        [Obsolete]
        public static string GetStampEditorPath()
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix\Mirilix PDF\InstalledFolders");
            string installDir = null;
            if (key != null)
            {
                installDir = (string)key.GetValue("InstallDir", null);
                key.Close();
            }
            return installDir;
        }

        public static string GetRevuPath()
        {
            return Mirilix.Utilities.Redline.QuickLaunchUtil.GetRevuPath();
        }

        /// <summary>
        /// Lock-free add and remove: CompareExchange retries until no other thread replaced the
        /// delegate between the read and the swap, so concurrent subscriptions are not lost.
        /// </summary>
        public static event StampHandler OnStampDirectoryChange {
            add {
                StampHandler oldValue;
                StampHandler newValue;

                do {
                    oldValue = stampDirectoryChanged;
                    newValue = (StampHandler)System.Delegate.Combine(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange<StampHandler>(ref stampDirectoryChanged, newValue, oldValue) != oldValue);
            }
            remove {
                StampHandler oldValue;
                StampHandler newValue;

                do {
                    oldValue = stampDirectoryChanged;
                    newValue = (StampHandler)System.Delegate.Remove(oldValue, value);
                } while (System.Threading.Interlocked.CompareExchange<StampHandler>(ref stampDirectoryChanged, newValue, oldValue) != oldValue);
            }
        }

        /// <summary>
        /// Prefers default.bax in the current folder. Otherwise it takes the first listed file,
        /// which is a .bax whenever one exists. Returns null when the folder has no stamps.
        /// </summary>
        public static string GetDefaultStamp()
        {
            string stampdir = GetStampFolder();
            string defstamp = Path.Combine(stampdir, "default.bax");
            if (System.IO.File.Exists(defstamp))
            {
                return defstamp;
            }
            else
            {
                List<string> files = GetStampList();
                if (files.Count > 0)
                {
                    return files[0];
                }
            }
            return null;
        }

        public static List<string> GetStampList()
        {
            string pathName = GetStampFolder();
            return GetStampList(pathName);
        }

        /// <summary>
        /// Never returns null; an empty folder gives an empty list, and a missing folder throws
        /// DirectoryNotFoundException.
        /// </summary>
        public static List<string> GetStampList(string pPath)
        {
            List<string> files = new List<string>();
            string[] temp;
            foreach( string t in stampExtensions){
                temp = System.IO.Directory.GetFiles(pPath,"*"+t);
                if (temp != null && temp.Length > 0)
                { 
                    files.AddRange(temp);
                }
            }
            return files;
        }

        /// <summary>
        /// Converts the specified Mirilix PDF Enterprise 9 BRX to a 10 PDF.
        /// </summary>
        /// <param name="pBRXFilename">The filename of BRX to migrate.</param>
        /// <param name="pOutputFile">The filename of the output file.</param>
        /// <param name="pFileNameField">The custom field name for the filename (minus path).</param>
        /// <param name="pPathNameField">The custom field name for the full path and filename.</param>
        /// <param name="pUserNameField">The custom field name for the name of the user currently logged into the system.</param>
        /// <param name="pCustomFields">A dictionary of key/value pairs to associate with the filename, path+filename and username.</param>
        /// <returns>True if the conversion succeeded, otherwise false.</returns>
        public static bool MigrateBRXToPDF(string pBRXFilename, string pOutputFile,
            string pFileNameField, string pPathNameField, string pUserNameField,
            Dictionary<string, string> pCustomFields)
        {
            // The JSON object is built by hand on one line, e.g.
            // {"brxFile":"a.brx","pdfFile":"a.pdf",...,"customFields":{"k":"v"}}. A null argument
            // or a null pCustomFields throws NullReferenceException.
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            // brxFile
            AppendKV(sb, "brxFile", pBRXFilename);
            sb.Append(',');
            AppendKV(sb, "pdfFile", pOutputFile);
            sb.Append(',');
            // fileNameField
            AppendKV(sb, "fileNameField", pFileNameField);
            sb.Append(',');
            // pathNameField
            AppendKV(sb, "pathNameField", pPathNameField);
            sb.Append(',');
            // userNameField
            AppendKV(sb, "userNameField", pUserNameField);
            // The customFields member is left out entirely when the dictionary is empty.
            if (pCustomFields.Count > 0)
            {
                // customFields
                sb.Append(',');
                AppendString(sb, "customFields");
                sb.Append(':');
                sb.Append('{');
                List<string> keyNames = new List<string>(pCustomFields.Keys);
                for (int i = 0; i < keyNames.Count; i++)
                {
                    // key/value ','-delimited pairs
                    string keyName = keyNames[i];
                    AppendKV(sb, keyName, pCustomFields[keyName]);
                    if (i < keyNames.Count - 1)
                    {
                        sb.Append(',');
                    }
                }
                sb.Append('}');
            }
            sb.Append('}');
            // JSON version of the migration options we just assembled
            string operation = sb.ToString();

            // Locate the migration executable
            string migrationCLI = string.Empty;
            // If the key or InstallDir is missing, migrationCLI stays empty and starting the
            // process throws.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software, Inc.\DradeZa");
            if (key != null)
            {
                string installDir = key.GetValue("InstallDir") as string;
                key.Close();
                if (!string.IsNullOrEmpty(installDir))
                {
                    migrationCLI = Path.Combine(installDir, @"Mirilix PDF Settings Migration.exe");
                }
            }

            // We use the same migration process so we don't have to load it every time for every migration request.
            // This means we'll serialize migration requests in the operating system.
            // Locate or launch the migration process.
            string response = null;
            // The whole exchange runs under the lock, so only one request at a time is in flight
            // to the helper.
            lock (migrationLock)
            {
                if (migrationProcess == null)
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo(migrationCLI);
                    startInfo.UseShellExecute = false;
                    startInfo.CreateNoWindow = true;
                    startInfo.RedirectStandardInput = true;
                    startInfo.RedirectStandardOutput = true;
                    migrationProcess = new Process();
                    // Required for the Exited event to fire at all.
                    migrationProcess.EnableRaisingEvents = true;
                    migrationProcess.StartInfo = startInfo;
                    // Null out the process field when it exits so it gets respawned
                    migrationProcess.Exited += new EventHandler(OnMigrationProcessExited);
                    try
                    {
                        migrationProcess.Start();
                    }
                    catch
                    {
                        migrationProcess.Dispose();
                        migrationProcess = null;
                        throw;
                    }
                    // get the first stdout line as it should be READY, this probably isn't needed
                    string st = migrationProcess.StandardOutput.ReadLine();
                }
                // send the current request to the process
                migrationProcess.StandardInput.WriteLine(operation);
                // and flush
                migrationProcess.StandardInput.Flush();
                // In theory, multple lines can come out but,
                // hopefully because we're serializing and wait for a reply before sending the next,
                // there'll only be one line with the result we're interested in.
                do
                {
                    // Lines before the "Converted" reply are skipped. If the helper closes its
                    // output, ReadLine returns null and StartsWith throws.
                    response = migrationProcess.StandardOutput.ReadLine();
                }
                while (!response.StartsWith("Converted"));
            }
            // response is '|'-delimited and the second field is 0 or 1
            string[] split = response.Split(new char[] { '|' });
            // "Converted|1" gives true and "Converted|0" gives false. A missing second field
            // throws IndexOutOfRangeException, and a non-number throws FormatException.
            int result = int.Parse(split[1]);
            return result == 1;
        }

        // Attempts to hold the migration process around to service future migrations
        static Process migrationProcess;

        /// <summary>
        /// Raised on a thread-pool thread. Clearing the field under the lock makes the next request
        /// start a new helper.
        /// </summary>
        static void OnMigrationProcessExited(object pSender, EventArgs pArgs)
        {
            // handle the process exited function and make sure we null out our references
            lock (migrationLock)
            {
                migrationProcess = null;
            }
            Process exited = pSender as Process;
            if (exited != null)
            {
                exited.Dispose();
            }
        }

        static void AppendKV(StringBuilder pSB, string pKey, string pValue)
        {
            AppendString(pSB, pKey);
            pSB.Append(':');
            AppendString(pSB, pValue);
        }

        /// <summary>
        /// Escapes quote and backslash and turns CR and LF into spaces, so the request stays on the
        /// single line the helper reads. Tabs and other control characters pass through unescaped.
        /// Example: a"b\c becomes "a\"b\\c".
        /// </summary>
        static void AppendString(StringBuilder pSB, string pValue)
        {
            pSB.Append('\"');
            foreach (char ch in pValue)
            {
                // assume valid UTF8 chars or escape them
                switch (ch)
                {
                    case '\"':
                        // escape our delimiter
                        pSB.Append("\\\"");
                        break;
                    case '\\':
                        pSB.Append("\\\\");
                        break;
                    case '\n':
                    case '\r':
                        // replace these with a space
                        pSB.Append(' ');
                        break;
                    default:
                        pSB.Append(ch);
                        break;
                };
            }
            pSB.Append('\"');
        }

        /// <summary>
        /// The stamp files of the folder, each once; with onlyPDFStamps only the PDF stamps (the
        /// extension compared without regard to case), the other stamp formats left out.
        /// </summary>
        public static HashSet<string> GetStampList(string pPath, bool onlyPDFStamps)
        {
            HashSet<string> result = new HashSet<string>();
            foreach (string file in GetStampList(pPath))
            {
                if (!onlyPDFStamps || string.Equals(Path.GetExtension(file), ".pdf", StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(file);
                }
            }
            return result;
        }
    }
}

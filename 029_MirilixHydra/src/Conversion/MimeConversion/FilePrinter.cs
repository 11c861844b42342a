/*
 * Prints a file by asking the Windows shell to run a verb on it through one shared ProcessHandler.
 * Print first sets the default printer, then PrintByMime looks up the extension's file class under
 * HKEY_CLASSES_ROOT and that class's open command, trims the command to the executable path and
 * starts the verb. Print returns null when printing started, when no process came back, or on any
 * exception. It returns a message string when the file name is null or a registry lookup fails.
 */
using System;
using System.IO;
using Demeanor;
using Microsoft.Win32;

namespace Mirilix.Hydra.Conversion.MimeConversion
{
    internal class FilePrinter
    {
        /// <summary>
        /// Created once and shared by all calls; Dispose releases it and nothing here creates a new
        /// one.
        /// </summary>
        static private ProcessHandler processHandler = new ProcessHandler();

        // a public property instead of an exposed field
        static public int ProcessCount
        {
            get
            {
                return processHandler.Count;
            }
        }

        /// <summary>
        /// These hold details of the most recent print, are shared by all callers and are
        /// overwritten only when a process was returned.
        /// </summary>
        static public System.Diagnostics.Process LastProcess;
        static public string LastExeName;
        static public string LastTitle;
        static public IntPtr LastHwnd;

        static public void Dispose()
        {
            processHandler.Dispose();
        }

        static public string Print(string filename)
        { // file to print, must be full and exist.
            string tResult = null;
            try
            {
                MirilixPrinterSetter.SetMiriLixDefault();
                tResult = PrintByMime(filename);
            }
            catch (Exception)
            {
            }
            return tResult;
        }


        /// <summary>
        /// Returns false, with pResult null, when the key is missing or anything throws, including
        /// a value that is not a string. It returns true with pResult null when the key exists but
        /// the value does not.
        /// </summary>
        private static bool GetKeyValueAsString(string pKey, string pValue, out string pResult)
        {
            pResult = null;
            try
            {   // we might not have the key under HKEY_CLASSES_ROOT. assume no output then
                RegistryKey tSubKey = Registry.ClassesRoot.OpenSubKey(pKey);
                if (tSubKey == null)
                    return false;
                pResult = (string) tSubKey.GetValue(pValue);
                tSubKey.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }





        static private string PrintByMime(string pFileName)
        {
            //HKEY_CLASSES_ROOT\.txt = txtfile
            //HKEY_CLASSES_ROOT\txtfile = Text Document
            string tLSearch = null;
            string tLFilenameExtension = null;
            string tLExecStrHolder = null;
            string tLTempString = null;

            // A null name gives a message string instead of an exception.
            if (pFileName == null)
                return StringEncryptor.Decrypt(@"_______________________________");


            // The extension keeps its leading dot, so "C:\a\report.txt" gives ".txt", which is the
            // subkey name under HKEY_CLASSES_ROOT.
            tLFilenameExtension = Path.GetExtension(pFileName);
            try
            {
                // lookup HKEY_CLASSES_ROOT\.txt = txtfile
                // the default value of the key is read
                if (!GetKeyValueAsString(tLFilenameExtension, StringEncryptor.Decrypt(@""), out tLSearch))
                {
                    return StringEncryptor.Decrypt(@"Temp Print:_Signs HKCR of .__CrimesnLies_") + tLFilenameExtension;
                }


                // lookup the command registered for the file type
                if (!GetKeyValueAsString(tLSearch + StringEncryptor.Decrypt(@"\Shell\Open"),
                                                                          StringEncryptor.Decrypt(@""),
                                                                          out tLExecStrHolder))
                {
                    return StringEncryptor.Decrypt(@"Could not find HKCR\TxtFile_to_BOOGIE_TONIGHT") + pFileName + StringEncryptor.Decrypt(@"___REMEMBER_OUTSIDE") + tLSearch;
                }

                // For a quoted command such as "C:\a b\p.exe" /x, the closing quote is at index
                // 13, and Substring(1, 12) gives C:\a b\p.exe. For an unquoted command such as
                // notepad.exe %1, the space is at 11, and Substring(0, 11) gives notepad.exe. A
                // null command skips both branches.
                int x, y;

                // get the exe name only
                // exe names look like this:
                //Firewalker.exe
                //"c:\progra~1\common~1\micros~1\web server extensions\50\bin\owsadmin.exe"  -o install someoption
                if (!string.IsNullOrEmpty(tLExecStrHolder) && tLExecStrHolder[0] == '"')
                {
                    x = tLExecStrHolder.IndexOf('"', 1);
                    tLExecStrHolder = tLExecStrHolder.Substring(1, x - 1);
                }
                else if (tLExecStrHolder != null)
                {
                    y = tLExecStrHolder.IndexOf(' ', 0);
                    if (y >= 0)
                        tLExecStrHolder = tLExecStrHolder.Substring(0, y);
                }

                // Recorded even if no process starts; the verb below runs on the file itself, so
                // the shell picks the application, not this parsed name.
                LastExeName = tLExecStrHolder;

                // get the process, add to the handler's collection. true indicates hidden, false visible
                System.Diagnostics.Process tLProc = processHandler.StartVerb(pFileName, StringEncryptor.Decrypt(@"printto"), false);

                if (tLProc != null)
                {
                    LastProcess = tLProc;
                    // Reading the window handle or title of an exited process throws, so on an
                    // early exit LastHwnd and LastTitle keep their earlier values.
                    if (!tLProc.HasExited)
                    {
                        LastHwnd = tLProc.MainWindowHandle;
                        LastTitle = tLProc.MainWindowTitle;
                    }

                    return null;
                }
            }
            catch (Exception lpE)
            {
                // After logging, control falls through to return null, the same result as success.
                Logger.SysLog.Error(StringEncryptor.Decrypt(@"Shell:_Problem_executing_shell_print.__"), StringEncryptor.Decrypt(@"https://mirilix.sharepoint.com/sites/DevWiki/_layouts/15/guestaccess.aspx?guestaccesstoken=ZzuCufeHTXEnvUQhfkGyJOD9VP4PVbkzERDSueCbm2K%3d&docid=0b6edf521f7df46308c576fd7f1a24d3f&rev=1&e=c5Er4z"), lpE);
            }

            return null;
        }
    }


}

/*
 * Prints a file by looking up its registered print command under the registry's ClassesRoot and
 * recording the program that command names. It then starts the file with the shell "print" verb
 * through one shared ProcessHandler. Print first calls MirilixPrinterSetter.SetMiriLixDefault and
 * then PrintByMime. PrintByMime reports lookup failures as text in PrintData.ret and returns the
 * started process, with its main window handle and title when they can be read. Dispose and
 * ProcessCount pass through to the shared handler.
 */
using System;
using System.Diagnostics;
using Mirilix.Core.Brand.Utilities;
using Mirilix.Core.Brand.SKModel;
using Mirilix.Core.Logger;
using SelviDex;

namespace Mirilix.Converters
{
    /// <summary>
    /// Prints a file root to the Explorer like a file could be
    /// </summary>
    static class FilePrinter
    {
        /// <summary>
        /// One instance serves every caller, so ProcessCount and Dispose act on the handler used by
        /// all prints.
        /// </summary>
        private static ProcessHandler processHandler = new ProcessHandler();
        public static void Dispose()
        {
            processHandler.Dispose();
        }
        public static int ProcessCount
        {
            get { return processHandler.Count; }
        }

        /// <summary>
        /// Any exception from setting the printer or printing is logged and swallowed, and
        /// default(PrintData) is returned in its place.
        /// </summary>
        public static PrintData Print(string filename, bool sleep = true)
        {
            try
            {
                MirilixPrinterSetter.SetMiriLixDefault();
                return PrintByMime(filename, sleep);
            }
            catch (Exception e)
            {
                SysLog.Error("FilePrinter", nameof(Print), e);
            }

            return default(PrintData);
        }

        /// <summary>
        /// An empty value name reads the key's default value. Returns false for a missing key, a
        /// missing value or any exception; a value that is not a string fails the cast and is
        /// logged.
        /// </summary>
        private static bool GetKeyValueAsString(string pKey, string pValue, out string pResult)
        {
            pResult = null;
            try
            {
                IBBRegistryKey key = BBRegistryFactory.GetRegistry().ClassesRoot.OpenSubKey(pKey);
                if (key == null)
                    return false;
                // A missing value comes back null and the method then returns false.
                pResult = (string)key.GetValue(pValue);
                key.Close();
                return pResult != null;
            }
            catch (Exception e)
            {
                SysLog.Error("FilePrinter", nameof(GetKeyValueAsString), e);
            }
            return false;
        }


        private static PrintData PrintByMime(string pFileName, bool sleep = true)
        {
            string exeName = null;
            string extension = null;
            string command = null;
            string mimeType = null;
            PrintData ret = new PrintData();

            if (pFileName == null)
            {
                ret.ret = "No file name send to PrintByMime Function";
                return ret;
            }

            //Mime Type
            extension = System.IO.Path.GetExtension(pFileName);
            try
            {
                // The first lookup maps the extension, such as ".pdf", to the class name held in
                // its default value; the second uses that name to find shell\print\command and,
                // failing that, shell\printto\command.
                if (!GetKeyValueAsString(extension, "", out mimeType))
                {
                    ret.ret = "Unknown File Extension: " + extension;
                    return ret;
                }

                if (!GetKeyValueAsString(mimeType + "\\shell\\print\\command", "", out command))
                    if (!GetKeyValueAsString(mimeType + "\\shell\\printto\\command", "", out command))
                    {
                        ret.ret = "Cant find print command.  File:" + pFileName + " MIME_TYPE:" + mimeType;
                        return ret;
                    }

                // Takes the executable from the command line. A quoted path runs up to the closing
                // quote; an unquoted one runs up to the first space, and with no space the whole
                // command is the path.
                if (command[0] == 0x22)
                {
                    // Example: for "C:\Tools\app.exe" /p "%1" the closing quote is at index 17,
                    // and Substring(1, 16) yields C:\Tools\app.exe.
                    int k = command.IndexOf((char)0x22, 1);
                    command = command.Substring(1, k - 1);
                }
                else
                {
                    // Example: for notepad.exe /p %1 the first space is at index 11, giving
                    // notepad.exe.
                    int k = command.IndexOf((char)0x20/*Space*/, 0);
                    if (k >= 0)
                        command = command.Substring(0, k);
                }

                // The parsed path is only recorded in exename; the process is started from the
                // file itself through the "print" verb, whichever command key was found.
                ret.exename = command;
                Process proc = processHandler.StartVerb(pFileName, "print", false, sleep);
                if (proc != null)
                {
                    ret.process = proc;
                    try
                    {
                        // Reading HasExited or the window properties can throw once the process
                        // has ended or cannot be queried; such failures are ignored and the
                        // process is still returned.
                        if (!proc.HasExited)
                        {
                            ret.hwnd = proc.MainWindowHandle;
                            ret.title = proc.MainWindowTitle;
                        }
                    }
                    catch
                    {

                    }
                    ret.ret = null;
                    return ret;
                }
            }
            catch (Exception e)
            {
                SysLog.Error("FilePrinter", "PrintMyMime", e);
            }

            // ret.ret is null here as well as on success, so a null ret.ret alone does not mean a
            // process started; ret.process is set only when StartVerb returned one.
            ret.ret = null;
            return ret;
        }
    }
}
